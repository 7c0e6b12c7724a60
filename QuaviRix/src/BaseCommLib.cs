/*
 * Static helpers for the gateway. They run shell commands and start, stop or detect processes.
 * They read hardware identifiers through WMI and ipconfig to build a serial code, evaluate
 * expressions with DataTable.Compute, and check data table structure in a SqlSugar database.
 * Process helpers report through Result with a title and message, the hardware readers return an
 * empty string on failure, and GetRealVal resolves point tags against BaseDataLib.ListPoint before
 * computing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Sockets;
using QuaroZo;
using SqlSugar;
using HslCommunication;
using HslCommunication.Core;
using HslCommunication.LogNet;
using static QuaviRix.BaseEnum;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using HslCommunication.ModBus;
using StackExchange.Redis;

namespace QuaviRix
{
    public class BaseCommLib
    {
        /// <summary>
        /// Scans ipconfig /all output and collects each Physical Address. It returns the last one
        /// collected when a NetBIOS line containing Enabled follows. A DNS Servers line with "::"
        /// in its value discards the addresses collected so far. With no such NetBIOS line it
        /// returns the first collected address, or null when there is none.
        /// </summary>
        public string GetMacByIpConfig()
        {
            List<string> macs = new List<string>();
            // Switches the console to code page 437 before ipconfig runs; the English label
            // matches below depend on that output.
            string output = BaseCommLib.ExecuteInCmd("chcp 437&&ipconfig/all");
            foreach (string text in from l in output.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries) select l.Trim())
            {
                if (!string.IsNullOrEmpty(text))
                {
                    if (text.StartsWith("Physical Address"))
                    {
                        // Keeps the text from index 36 onward, the value after the dotted label.
                        macs.Add(text.Substring(36));
                    }
                    else if (text.StartsWith("DNS Servers") && text.Length > 36 && text.Substring(36).Contains("::"))
                    {
                        macs.Clear();
                    }
                    else if (macs.Count > 0 && text.StartsWith("NetBIOS") && text.Contains("Enabled"))
                    {
                        return macs.Last<string>();
                    }
                }
            }
            return macs.FirstOrDefault<string>();
        }

        //命令窗口输入命令并返回内容
        public static string ExecuteInCmd(string cmdline)
        {
            string result;
            using (Process process = new Process())
            {
                process.StartInfo.FileName = "cmd.exe";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                //输入要执行的操作，AutoFlush可以使其输入流自动刷新缓冲区
                process.StandardInput.AutoFlush = true;
                process.StandardInput.WriteLine(cmdline + "&exit");//exit  退出cmd窗口，如果没有这玩意就死循环了，
                // Reads until cmd closes its output, so the call blocks for the whole run of the
                // command.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                process.Close();
                result = output;
            }
            return result;
        }

        public static bool ExistProcess(string FileName)
        {
            bool result = false;
            try
            {
                // GetProcessesByName matches the process name without extension; any exception is
                // swallowed and reported as false.
                Process[] processes = Process.GetProcessesByName(FileName);
                if (processes.Length != 0)
                {
                    result = true;
                }
            }
            catch
            {
            }
            return result;
        }

        public static Result StopProcess(string processName)
        {
            Result res = new Result();
            try
            {
                Process[] processes = Process.GetProcessesByName(processName);
                // Kills every process with this name; finding none still reports success.
                foreach (Process process in processes)
                {
                    process.Kill();
                }
                res.Success = true;
                res.title = "消息";
                res.msg = "程序[" + processName + "]关闭成功！";
            }
            catch (Exception ex)
            {
                res.Success = false;
                res.title = "错误";
                res.msg = "程序[" + processName + "]关闭失败：" + ex.Message;
            }
            return res; 
        }

        public static Result StartProcess(string FileName, string path = "")
        {
            Result res = new Result();
            try
            {
                // Starts the program only when no process with this name is running; otherwise
                // Success is false with an already-running message.
                Process[] processes = Process.GetProcessesByName(FileName);
                if (processes.Length == 0)
                {
                    // path is joined directly, so it must end with a separator: path "C:\App\" and
                    // FileName "Svc.exe" give "C:\App\Svc.exe", with working folder "C:\App".
                    ProcessStartInfo psi = new ProcessStartInfo(path + FileName);
                    psi.WorkingDirectory = System.IO.Path.GetDirectoryName(path + FileName);
                    Process.Start(psi);
                    res.title = "消息";
                    res.Success = true;
                    res.msg = "程序[" + FileName + "]启动成功！";
                }
                else
                {
                    res.Success = false;
                    res.title = "提示";
                    res.msg = "程序[" + FileName + "]已经运行！";
                }
            }
            catch (Exception ex)
            {
                res.Success = false;
                res.title = "错误";
                res.msg = "程序[" + FileName + "]打开错误：" + ex.Message;
            }
            return res;
        }

        public static string GetCPUSerialNumber()
        {
            try
            {
                ManagementObjectSearcher win32Proc = new ManagementObjectSearcher("Select * From Win32_Processor");
                string cpuSN = "";
                foreach (ManagementObject mo in win32Proc.Get())
                {
                    // Only the first processor returned is read.
                    cpuSN = mo["ProcessorId"].ToString().Trim();
                    break;
                }
                return cpuSN;
            }
            catch
            {
                return "";
            }
        }

        public static string GetBIOSSerialNumber()
        {
            try
            {
                ManagementObjectSearcher win32Bios = new ManagementObjectSearcher("Select * From Win32_BIOS");
                string biosSN = "";
                ManagementObjectCollection win32Procs = win32Bios.Get();
                // Only the first BIOS entry is read; any WMI error returns an empty string.
                foreach (ManagementObject mo in win32Bios.Get())
                {
                    biosSN = mo.GetPropertyValue("SerialNumber").ToString().Trim();
                    break;
                }
                return biosSN;
            }
            catch
            {
                return "";
            }
        }

        public static string GetHardDiskSerialNumber()
        {
            try
            {
                ManagementObjectSearcher win32Dr = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");
                string driveSN = "";
                foreach (ManagementObject mo in win32Dr.Get())
                {
                    // There is no break, so with several disks the last one listed wins.
                    driveSN = mo["SerialNumber"].ToString().Trim();
                }
                return driveSN;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Builds the activation code from the disk serial plus the CPU id. It removes whitespace,
        /// '+', '-', '.', '_' and '/', keeps the first 40 characters, puts a dash after every four
        /// and upper-cases the result. For example, "ab12-cd34 e5" becomes "AB12-CD34-E5".
        /// </summary>
        public static string GetTheSerialNumber()
        {
            string str = BaseCommLib.GetHardDiskSerialNumber();
            string str2 = BaseCommLib.GetCPUSerialNumber();
            string text = str + " " + str2;
            text = Regex.Replace(text, "[\\s+\\-\\._\\/]", "");
            string text2 = "";
            for (int i = 0; i < text.Length; i++)
            {
                if (i >= 40)//生成40位加密码
                {
                    break;
                }
                if (i > 0 && i % 4 == 0)
                {
                    text2 += "-";
                }
                text2 += text[i].ToString();
            }
            return text2.ToUpper();//得到激活码
        }

        public static bool EvalExpress(string sExpression)
        {
            try
            {
                DataTable table = new DataTable();
                // Evaluates on an empty DataTable with the filter "FALSE", and the result goes
                // through Convert.ToBoolean. So "3>2" gives true, a numeric result is true when
                // non-zero, and a syntax error or a result that can't be converted gives false.
                var row = table.Compute(sExpression, "FALSE");
                return Convert.ToBoolean(row);
            }
            catch
            {
                return false;
            }
        }

        public static bool CheckHls()
        {
            return HslCommunication.Authorization.SetAuthorizationCode("YOUR_HSL_AUTHORIZATION_CODE");
        }

        /// <summary>
        /// Replaces [原] with the raw value PtVal, then each other [tag] with that point's PtVal
        /// from BaseDataLib.ListPoint. It then computes the expression and rounds to DecPoint
        /// places. Example: PtVal "12.345" with formula "[原]*2" and DecPoint 1 gives 24.69, rounded
        /// to "24.7". An empty PtVal returns an empty string, an empty formula means the raw value
        /// alone, and any evaluation failure returns "0".
        /// </summary>
        public static string GetRealVal(string PtVal,string formula,int DecPoint)
        {
            string t = "";
            try
            {
                if (string.IsNullOrEmpty(PtVal)) { return ""; }
                if (formula == ""||formula==null)
                {
                    formula = "[原]";
                }
                formula = formula.Replace("[原]", PtVal);
                int pass = 0;
                while (true)
                {
                    pass++;
                    int start = formula.IndexOf('[');
                    // The 20-pass cap ends the loop when a tag is missing from ListPoint, since
                    // its brackets stay in the formula. The compute below then fails and "0" is
                    // returned.
                    if (start < 0 || pass > 20)
                    {
                        break;
                    }
                    int end = formula.IndexOf("]");
                    string PtTag = formula.Substring(start + 1, end - start - 1);
                    var dr = BaseDataLib.ListPoint.Find(x => x.PtTag == PtTag);
                    if (dr != null)
                    {
                        formula = formula.Replace("[" + PtTag + "]", dr.PtVal);
                    }
                }
                double r = Math.Round(Convert.ToDouble(new DataTable().Compute(formula, "")), DecPoint);
                t = r.ToString();
            }
            catch
            {
                t = "0";
            }
            
            return t;
        }

        /// <summary>
        /// Takes a JSON list of CheckTableModel. For each entry it creates a missing table through
        /// a MappingTables entry and InitTables on PlcData. It records the table name in
        /// TableNameList when that table exists, and adds each key of data that is not yet a column
        /// as a nullable varchar(20) column with an empty default. It returns code "200" on
        /// success; otherwise Success is false, code is "400" and msg holds the exception message.
        /// </summary>
        public static Result CheckTable(SqlSugarScope dbcontext, string msg)
        {
            Result res = new Result() { Success = false, code = "400" };
            try
            {
                var items = JsonConvert.DeserializeObject<List<CheckTableModel>>(msg);
                items.ForEach(item =>
                {
                    string tablename = item.TableName;
                    if (!dbcontext.DbMaintenance.IsAnyTable(tablename, false))
                    {
                        dbcontext.MappingTables.Add(item.TableTemplate, tablename);
                        dbcontext.CodeFirst.InitTables(typeof(PlcData));//初始化新表
                    }
                    if (dbcontext.DbMaintenance.IsAnyTable("TableNameList", false))
                    {
                        // Loads all TableNameList rows and searches them in memory, so each name
                        // is inserted only once.
                        var t = dbcontext.Queryable<TableNameList>().ToList().Find(x => x.TableName == tablename);
                        if (t == null)
                        {
                            dbcontext.Insertable(new TableNameList() { TableName = tablename }).ExecuteCommand();//添加新表记录
                        }
                    }
                    var dic = item.data;
                    foreach (var v in dic)
                    {
                        string columnName = v.Key;
                        if (!dbcontext.DbMaintenance.IsAnyColumn(tablename, columnName, false))
                        {
                            DbColumnInfo column = new DbColumnInfo();
                            column.DbColumnName = columnName;
                            column.DataType = "varchar";
                            column.Length = 20;
                            column.IsNullable = true;
                            dbcontext.DbMaintenance.AddColumn(tablename, column);
                            dbcontext.DbMaintenance.AddDefaultValue(tablename, columnName, "");
                        }
                    }
                });
                res.code = "200";
                res.Success = true;
                res.msg = "数据表结构校验成功！";
            }
            catch (Exception ex)
            {
                res.msg = ex.Message;
            }

            return res;
        }
    }
}
