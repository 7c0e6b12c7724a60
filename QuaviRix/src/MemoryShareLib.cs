/*
 * Works on named memory-mapped regions. The two file methods map a window of length bytes at
 * offset, then read each char and write it back in place. DataWrite writes five integers into a
 * shared region under a named mutex, then waits for a key.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Threading;
namespace QuaviRix
{
    public class MemoryShareLib
    {
        public void DataWriteFile(string fileName, string memoryName, int length, int offset)
        {

            using (MemoryMappedFile mmf = MemoryMappedFile.CreateFromFile(fileName, FileMode.Open, memoryName))
            {

                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor(offset, length))
                {

                    int chSize = sizeof(Char);
                    // Each step covers one two-byte char, so a length of 8 visits offsets 0, 2, 4
                    // and 6 of the view.
                    for (long i = 0; i < length; i += chSize)
                    {
                        Char data = accessor.ReadChar(i);
                        accessor.Write(i, ref data);
                    }

                }

            }
        }
        public void DataReadFile(string memoryName, int length, int offset)
        {
            // This throws if no mapping with this name exists yet.
            using (MemoryMappedFile mmf = MemoryMappedFile.OpenExisting(memoryName))
            {

                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor(offset, length))
                {

                    int chSize = sizeof(Char);
                    for (long i = 0; i < length; i += chSize)
                    {


                        Char data = accessor.ReadChar(i);
                        accessor.Write(i, ref data);
                    }

                }

            }
        }

        public void DataWrite(string shareName, int length, int offset)
        {

            // Null or empty names fall back to "testmap". A newly created region is 1,024,000
            // bytes.
            if (string.IsNullOrEmpty(shareName)) shareName = "testmap";
            using (var mmf = MemoryMappedFile.CreateOrOpen(shareName, 1024 * 1000, MemoryMappedFileAccess.ReadWrite))
            {
                // OpenExisting throws when no mutex with this name exists, so some other code must
                // create it first.
                Mutex mutex = Mutex.OpenExisting("testmapmutex");
                mutex.WaitOne();
                // The stream starts 20 bytes into the region, and a size of 0 extends it to the
                // region's end. The five 4-byte ints 5 through 9 fill bytes 20 to 39.
                using (var accessor = mmf.CreateViewStream(20, 0))  //创建数据流
                {
                    BinaryWriter bw = new BinaryWriter(accessor);


                    for (int i = 5; i < 10; i++)
                    {
                        bw.Write(i);
                        Console.WriteLine("{0}位置写入流:{0}", i);
                    }
                }
                using (var accessor = mmf.CreateViewAccessor(1024, 10 * 1024))
                {
                }
                // The mutex stays held for five seconds after the write.
                Thread.Sleep(5000);
                mutex.ReleaseMutex();
            }
            Console.WriteLine("测试： 我是 即时通讯 - 状态服务 我启动啦！！！");
            Console.ReadKey();
        }
    }
}
