/*
 * Starts the gateway: opens the database and creates its tables, loads system info and channels,
 * then shows MainForm.
 */
using QuaviRix;
using QuaroZo;
using System;
using System.Windows.Forms;

namespace DataGateWay
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点：打开网关数据库，建表，加载通道，显示主窗口
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The database has to be opened here before syscontext is used on the next line.
            BaseDataLib.InitSqlData("DataGateWay");
            BaseDataLib.syscontext.CodeFirst.InitTables(typeof(ProcessList), typeof(PlcList), typeof(PlcPoint), typeof(PlcMsg), typeof(PlcPointEvent), typeof(DbConfig), typeof(AutoTask));
            // Both loaders run before any message appears. A failed Result is only shown, and
            // startup still goes on to MainForm.
            foreach (Result res in new[] { BaseDataLib.GetSystemInfo(), BaseDataLib.InitPlc() })
            {
                if (!res.Success)
                {
                    MessageBox.Show(res.msg, res.title);
                }
            }
            Application.Run(new MainForm());
        }
    }
}
