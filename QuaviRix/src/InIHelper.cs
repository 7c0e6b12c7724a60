/*
 * Reads and writes single values in Windows INI files through the kernel32 profile-string
 * functions; both wrappers are static, hold no state and take the file path on every call.
 */
using Newtonsoft.Json;
using System.Runtime.InteropServices;
namespace QuaviRix
{
    public class InIHelper
    {
            //声明INI文件的读操作函数GetPrivateProfileString()  
            [DllImport("kernel32")]
            private static extern int GetPrivateProfileString(string section, string key, string defval, System.Text.StringBuilder retval, int size, string filepath);

            //声明INI文件的写操作函数WritePrivateProfileString()  
            [DllImport("kernel32")]
            private static extern int WritePrivateProfileString(string section, string key, string val, string filepath);

            //从INI文件中，将指定的Key的值读出,并存放在缓冲区Value 中  
            public static string getString(string section, string key, string def, string filename)
            {
                System.Text.StringBuilder temp = new System.Text.StringBuilder(1024);
                // The 1024-character buffer truncates longer values, and a missing file, section
                // or key yields def.
                GetPrivateProfileString(section, key, def, temp, 1024, filename);
                return temp.ToString();
            }
            //往INI中写入，如果INI不存在则创建它  
            public static void writeString(string section, string key, string val, string filename)
            {
                // Win32 creates the file and section when absent; the returned status is
                // discarded.
                WritePrivateProfileString(section, key, val, filename);
            }

    }
}
