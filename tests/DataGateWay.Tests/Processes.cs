/*
 * Starts external programs for tests, finds free loopback ports, and polls for conditions with a
 * fixed time limit. ModbusDevices runs one Python script twice: as a TCP device on a free port,
 * and as an RTU device on one end of a socat pseudo-terminal pair. Both get the same register
 * arguments. Its constructor waits for the pty links and then for the TCP listener before
 * returning, and Dispose stops all three processes before removing their temporary folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DataGateWay.Tests
{
    /// <summary>Starts the stand-in devices and hosts that tests talk to, and stops them.</summary>
    public static class Processes
    {
        /// <summary>
        /// Five directories up from the folder that holds the test assembly. ModbusDevices finds
        /// its script under this root.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Processes).Assembly.Location), "../../../../.."));

        public static Process Start(string file, string arguments)
        {
            // Both output streams are redirected and read in the background with empty handlers.
            // This drains and discards the child's output so it can never block on a full pipe.
            var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        /// <summary>
        /// A null or already exited process is ignored. Otherwise it is killed and given up to five
        /// seconds to exit.
        /// </summary>
        public static void Stop(Process process)
        {
            if (process != null && !process.HasExited)
            {
                process.Kill();
                process.WaitForExit(5000);
            }
        }

        public static int FreePort()
        {
            // Port 0 makes the operating system choose a free port. The listener is stopped at
            // once, so the port is only known to have been free at that moment.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Checks before each sleep, so a condition that already holds returns at once. 100 tries
        /// at 100 ms give about ten seconds before a TimeoutException whose message is the
        /// description.
        /// </summary>
        public static void WaitFor(Func<bool> ready, string what)
        {
            for (int i = 0; i < 100; i++)
            {
                if (ready())
                {
                    return;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException(what);
        }

        public static bool Listening(int port)
        {
            try
            {
                // A successful connect means something is listening. The client is disposed
                // straight away.
                using (new TcpClient("127.0.0.1", port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// The Modbus device stand-in over TCP on loopback, and over RTU on one end of a socat pty pair
    /// whose other end, Port, is for the client.
    /// </summary>
    public sealed class ModbusDevices : IDisposable
    {
        /// <summary>
        /// The same register arguments go to both devices, so TCP and RTU reads must return the
        /// same values.
        /// </summary>
        const string Registers = "--hr 0=0x1234,0x5678,0x4060,0 --hr 100=0xFFFE,0x4142,0x4344,0x0100,0,0x0080 --hr 200=0x5678,0x1234,0,0x4060 --co 5=1";
        /// <summary>
        /// A unique temporary folder holds the two pty links and is deleted in Dispose.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "modbus_" + Guid.NewGuid().ToString("N"));
        readonly Process tcp, socat, rtu;

        public ModbusDevices()
        {
            string script = Path.Combine(Processes.Root, "stubs/ModbusDevice/modbus_device.py");
            Directory.CreateDirectory(folder);
            Port = Path.Combine(folder, "com");
            // socat links two raw pseudo-terminals with echo off. The device opens the dev end,
            // and clients open Port.
            socat = Processes.Start("socat", $"pty,raw,echo=0,link={folder}/dev pty,raw,echo=0,link={Port}");
            // Both links must exist before the RTU device starts, because it opens the dev link by
            // path.
            Processes.WaitFor(() => File.Exists(Port) && File.Exists(folder + "/dev"), "socat pty pair");
            rtu = Processes.Start("/usr/bin/python3", $"{script} rtu {folder}/dev --station 2 {Registers}");
            TcpPort = Processes.FreePort();
            tcp = Processes.Start("/usr/bin/python3", $"{script} tcp 127.0.0.1 {TcpPort} {Registers}");
            // The RTU device started first; once its twin listens, it has had as long to open its end.
            Processes.WaitFor(() => Processes.Listening(TcpPort), "Modbus TCP device");
            Thread.Sleep(500);
        }

        public int TcpPort { get; }

        public string Port { get; }

        /// <summary>
        /// socat is stopped after the RTU process that holds one end of its pair, and the folder
        /// holding the links is removed last.
        /// </summary>
        public void Dispose()
        {
            Processes.Stop(tcp);
            Processes.Stop(rtu);
            Processes.Stop(socat);
            Directory.Delete(folder, true);
        }
    }
}
