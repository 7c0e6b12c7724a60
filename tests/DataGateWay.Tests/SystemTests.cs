/*
 * Checks the system helpers: INI keys, idle time since the last input, memory-mapped files and
 * shared memory with its named mutex, and starting, finding and stopping a program by name. It
 * also evaluates conditions and point formulas and checks the platform-specific helpers on this
 * host. The process test compiles a small C program that sleeps, so a real executable with a
 * unique name exists. The formula test sets BaseDataLib.ListPoint so that [P2] can be resolved.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading;
using QuaroZo;
using QuaviRix;
using Xunit;

namespace DataGateWay.Tests
{
    public class SystemTests
    {
        [Fact]
        public void ReadsAndWritesIniKeys()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");
            InIHelper.writeString("db", "host", "localhost", file);
            InIHelper.writeString("db", "port", "3306", file);
            InIHelper.writeString("mqtt", "port", "1883", file);
            // Writing an existing key replaces its value in place. Sections stay in the order they
            // were first written, with no blank lines.
            InIHelper.writeString("db", "host", "127.0.0.2", file);

            Assert.Equal("127.0.0.2", InIHelper.getString("db", "host", "", file));
            Assert.Equal("3306", InIHelper.getString("db", "port", "", file));
            Assert.Equal("1883", InIHelper.getString("mqtt", "port", "", file));
            Assert.Equal("none", InIHelper.getString("db", "user", "none", file));
            Assert.Equal(new[] { "[db]", "host=127.0.0.2", "port=3306", "[mqtt]", "port=1883" }, File.ReadAllLines(file));
            File.Delete(file);
        }

        [Fact]
        public void IdleTimeGrowsWithoutInput()
        {
            var input = new LastInput();
            long first = input.GetLastInputTime();
            Thread.Sleep(100);

            Assert.True(first >= 0);
            // The value is in milliseconds. The bound is 90, not 100, to allow for timer slack.
            Assert.True(input.GetLastInputTime() >= first + 90);
        }

        [Fact]
        public void MapsFilesAndWritesSharedMemoryUnderItsMutex()
        {
            string file = Path.GetTempFileName();
            byte[] bytes = { 1, 2, 3, 4, 5, 6, 7, 8 };
            File.WriteAllBytes(file, bytes);
            string name = "map" + Guid.NewGuid().ToString("N");
            var share = new MemoryShareLib();

            share.DataWriteFile(file, name, 8, 0);
            using (MemoryMappedFile.CreateFromFile(file, FileMode.Open, name))
            {
                share.DataReadFile(name, 8, 0);
            }
            // Writing and reading 8 bytes at offset 0 must leave the file unchanged. Once the map
            // is closed, reading by name throws an IOException.
            Assert.Equal(bytes, File.ReadAllBytes(file));
            Assert.ThrowsAny<IOException>(() => share.DataReadFile(name, 8, 0));

            using (var mutex = new Mutex(false, "testmapmutex"))
            using (var map = MemoryMappedFile.CreateOrOpen(name, 1024 * 1000))
            using (var view = map.CreateViewAccessor(20, 20))
            {
                // Five ints, 5 to 9, are expected at byte offset 20, which the view starts at. The
                // named mutex must be released afterwards, because WaitOne(0) takes it without
                // waiting.
                share.DataWrite(name, 0, 0);
                Assert.Equal(new[] { 5, 6, 7, 8, 9 }, new[] { 0, 4, 8, 12, 16 }.Select(i => view.ReadInt32(i)));
                Assert.True(mutex.WaitOne(0));
            }
            File.Delete(file);
        }

        [Fact]
        public void StartsFindsAndStopsAProgramFromItsFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
            string name = "dgw" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(folder);
            File.WriteAllText(folder + "idle.c", "#include <unistd.h>\nint main(void) { sleep(60); return 0; }\n");
            // Compiles a program that sleeps 60 seconds, so there is a real executable with a
            // unique name to find and stop.
            Process.Start("gcc", $"-o {folder}{name} {folder}idle.c").WaitForExit();

            Result started = BaseCommLib.StartProcess(name, folder);
            Processes.WaitFor(() => BaseCommLib.ExistProcess(name), "the program");
            // A second start of a running program fails with a message containing "已经运行".
            Result again = BaseCommLib.StartProcess(name, folder);
            Result stopped = BaseCommLib.StopProcess(name);

            Assert.True(started.Success, started.msg);
            Assert.False(again.Success);
            Assert.Contains("已经运行", again.msg);
            Assert.True(stopped.Success);
            Processes.WaitFor(() => !BaseCommLib.ExistProcess(name), "the program to stop");
            // Starting a name that has no file in the folder fails.
            Assert.False(BaseCommLib.StartProcess("missing" + name, folder).Success);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EvaluatesConditionsAndFormulas()
        {
            // [P2] in a formula is looked up by tag in BaseDataLib.ListPoint, so it resolves to 3.
            BaseDataLib.ListPoint = new System.Collections.Generic.List<PlcPoint> { new PlcPoint { PtTag = "P2", PtVal = "3" } };

            Assert.True(BaseCommLib.EvalExpress("1>0 and 2=2"));
            Assert.False(BaseCommLib.EvalExpress("1>2"));
            // A malformed condition returns false instead of throwing.
            Assert.False(BaseCommLib.EvalExpress("1>>"));
            Assert.Equal("10", BaseCommLib.GetRealVal("5", "[原]*2", 1));
            // [原] is replaced by the raw value: 5 + 3 = 8. The last argument is the number of
            // decimals, so 1/3 with 2 decimals gives 0.33, while 10 with 1 decimal stays "10".
            Assert.Equal("8", BaseCommLib.GetRealVal("5", "[原]+[P2]", 0));
            Assert.Equal("0.33", BaseCommLib.GetRealVal("1", "[原]/3", 2));
            // A null formula returns the raw value, an empty raw value returns "", and a formula
            // that cannot be evaluated returns "0".
            Assert.Equal("7", BaseCommLib.GetRealVal("7", null, 0));
            Assert.Equal("", BaseCommLib.GetRealVal("", "[原]*2", 0));
            Assert.Equal("0", BaseCommLib.GetRealVal("5", "[原]+", 0));
        }

        [Fact]
        public void WindowsOnlyHelpersAndTheLicenceCheckFailHere()
        {
            // On this host the check is expected to return false, the serial number to be empty,
            // and the command run to throw a Win32Exception.
            Assert.False(BaseCommLib.CheckHls());
            Assert.Equal("", BaseCommLib.GetTheSerialNumber());
            Assert.ThrowsAny<Win32Exception>(() => BaseCommLib.ExecuteInCmd("ver"));
        }
    }
}
