/*
 * Measures how long the Windows session has gone without keyboard or mouse input, by subtracting
 * the tick stamp from user32's GetLastInputInfo from the current tick count.
 */
using System;
using System.Management;

namespace QuaviRix
{
    public class LastInput
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);   //api函数
                                                                               //声明一个结构体用来存储上次用户输入到此次用户输入的时间
        private struct LASTINPUTINFO
        {
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
            public int cbSize;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
            public uint dwTime;
        }
        //动态获取用户停止输入的时间
        public long GetLastInputTime()
        {
            LASTINPUTINFO vLastInputInfo = new LASTINPUTINFO();
            // The API needs cbSize set to the struct's size before the call.
            vLastInputInfo.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(vLastInputInfo);
            // A failed call gives 0, the same as input just now. On wrap, TickCount 5 with dwTime
            // 4294967290 still gives 11 ms.
            if (!GetLastInputInfo(ref vLastInputInfo)) return 0;
            // Both counts wrap, so the difference is taken in 32-bit unsigned milliseconds.
            else return unchecked((uint)Environment.TickCount - vLastInputInfo.dwTime);
        }
    }
}
