/*
 * Holds the application's shared runtime state in static fields and loads it from a SQLite file.
 * InitSqlData must run first, because every loader queries through syscontext. Each loader
 * replaces its static list wholesale. Each loader reports its outcome through a Result with
 * Success, a title and a message instead of throwing. InitPoint reuses the previous ListPoint to
 * carry live readings across a reload. The lookup helpers read ListAllPoint and ListPlc, so they
 * only find data after InitPlc and InitPoint have run.
 */
using QuaroZo;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static QuaviRix.BaseEnum;

namespace QuaviRix
{
    public class BaseDataLib
    {
        /// <summary>
        /// Filled by InitPlc, with every row's States set to 0 and a 1-based IndexID in Id order.
        /// </summary>
        public static List<PlcList> ListPlc = new List<PlcList>();

        /// <summary>
        /// Only points that are not write-only and whose device exists. InitPoint rebuilds it and
        /// copies live values from the previous list by Id.
        /// </summary>
        public static List<PlcPoint> ListPoint = new List<PlcPoint>();
        
        public static List<PlcMsg> ListMsg = new List<PlcMsg>();

        public static List<ProcessList> ListProcess = new List<ProcessList>();

        public static SysInfo SystemInfo = new SysInfo();

        public static User LoginUser = new User();

        /// <summary>
        /// Every point, including write-only ones and points whose device row is missing. It is
        /// used by the lookup helpers.
        /// </summary>
        public static List<PlcPoint> ListAllPoint = new List<PlcPoint>();

        /// <summary>
        /// Set only by InitSqlData. If a loader runs before it, the null dereference is caught and
        /// the loader returns a failed Result.
        /// </summary>
        public static SqlSugarScope syscontext;

        public static List<DbConfig> ListDb = new List<DbConfig>();

        public static List<AutoTask> ListAutoTask = new List<AutoTask>();

        /// <summary>
        /// ListPlc grouped by PlcCode, rebuilt on every InitPlc.
        /// </summary>
        public static List<IGrouping<string, PlcList>> SbList = new List<IGrouping<string, PlcList>>();

        public static string linkstr;

        public static bool Isfk;

        public static RedisLib redisLib;

        public static RedisLib redisLibLog;

        public static bool IsReport;

        public static string ServerIP;

        public static int ServerPort;

        public BaseDataLib()
        {
        }

        public static void InitSqlData(string DataBaseName)
        {
            // The path is relative to the current working directory, so the name "data" opens
            // data.db there; another working directory opens another file.
            linkstr = "Data Source=" + System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), DataBaseName + ".db") + ";";
            syscontext = new Dbcontext().GetbyCon(linkstr, SqlSugar.DbType.Sqlite);
        }

        public static Result GetDbConfig()
        {
            Result res = new Result();
            try
            {
                // Keeps only rows with IsUse true. On an exception the assignment is skipped and
                // ListDb keeps its previous contents.
                ListDb = syscontext.Queryable<DbConfig>().Where(x => x.IsUse).ToList();
                res.Success = true;
                res.title = "提示";
                res.msg = "数据转存列表加载完成！";
            }
            catch (Exception ex)
            {
                res.Success = false;
                res.title = "错误";
                res.msg = "数据转存列表初始化错误:" + ex.Message;
            }
            return res;
        }

        public static Result GetSystemInfo()
        {
            Result res = new Result();
            try
            {
                // Only ensures the SysInfo table exists; SystemInfo is not assigned here.
                syscontext.CodeFirst.InitTables(typeof(SysInfo));
                res.Success = true;
                res.title = "提示";
                res.msg = "系统信息加载完成！";
            }
            catch (Exception ex)
            {
                res.Success = false;
                res.title = "错误";
                res.msg = "系统信息初始化错误:" + ex.Message;
            }
            return res;
        }

        public static Result InitPlc()
        {
            Result res = new Result();
            try
            {
                // The query computes IndexID and States rather than reading them; the row with the
                // lowest Id gets IndexID 1.
                string sql = @"select ROW_NUMBER() OVER (ORDER BY a.Id ASC) AS IndexID,0 AS States,a.* from PlcList a ";
                ListPlc = syscontext.Ado.SqlQuery<PlcList>(sql);
                SbList = ListPlc.GroupBy(x => x.PlcCode).ToList();
                res.Success = true;
                res.title = "提示";
                res.msg = "采集通道加载完成！";
            }
            catch (Exception ex)
            {
                res.Success = false;
                res.title = "错误";
                res.msg = "采集通道初始化错误:" + ex.Message;
            }
            return res;
        }

        /// <summary>
        /// The point whose Id equals id takes SimulateRegister from the database; every other
        /// existing point keeps its in-memory value.
        /// </summary>
        public static Result InitPoint(int id)
        {
            Result res = new Result();
            try
            {
                ListMsg = syscontext.Queryable<PlcMsg>().ToList();
                if (string.IsNullOrEmpty(SystemInfo.OrderByField))
                {
                    SystemInfo.OrderByField = "DevCode asc,AddressStart asc";
                }
                string orderBy = "", SortBy = "";
                // Each comma-separated term is rewritten twice: orderBy uses alias a for the
                // ROW_NUMBER window, and SortBy is unqualified for the outer ORDER BY.
                string[] SortList = SystemInfo.OrderByField.Split(',');
                foreach (string sortItem in SortList)
                {
                    // PtTag terms sort numerically on the text after the device's FieldCode. For
                    // FieldCode "AI" and PtTag "AI12", substr from position 3 gives "12", which is
                    // cast to 12, so AI2 sorts before AI12. The rest of the term, such as " desc",
                    // is appended.
                    if (sortItem.IndexOf("PtTag") > -1)
                    {
                        string sortTemp = sortItem.Replace("PtTag", "");
                        orderBy += "cast(substr(a.PtTag, LENGTH(FieldCode) + 1) as int)" + sortTemp + ",";
                        SortBy += "cast(substr(PtTag, LENGTH(FieldCode) + 1) as int)" + sortTemp + ",";
                    }
                    else
                    {
                        orderBy += "a." + sortItem + ",";
                        SortBy += sortItem + ",";
                    }
                }
                // Strips the final comma added by the loop.
                orderBy = orderBy.Substring(0, orderBy.Length - 1);
                SortBy = SortBy.Substring(0, SortBy.Length - 1);
                // The left join supplies FieldCode for the numeric PtTag sort. The DevId filter
                // drops points whose device row is gone, and write-only points are excluded.
                string sql = @"select ROW_NUMBER() OVER (ORDER BY " + orderBy + ") AS IndexID,0 as States,a.* from (select m.*,n.FieldCode from PlcPoint m left JOIN PlcList n on m.DevId=n.Id) a where DevId in(select id from PlcList) and PtReadonly!='Write' order by " + SortBy;
                List<PlcPoint> ListTemp = syscontext.Ado.SqlQuery<PlcPoint>(sql);
                // Same join and order as above but with no filters, and no IndexID or event lists.
                ListAllPoint = syscontext.Ado.SqlQuery<PlcPoint>("select * from (select m.*,n.FieldCode from PlcPoint m left JOIN PlcList n on m.DevId=n.Id) a ORDER BY " + SortBy);
                // Loaded once and matched to each point by PtID below.
                List<PlcPointEvent> eventlist = syscontext.Queryable<PlcPointEvent>().OrderBy(x => x.PtID).OrderBy(x => x.EvntClass).OrderBy(x => x.Orderby).ToList();
                ListTemp.ForEach(item =>
                {
                    item.EventList = eventlist.FindAll(x => x.PtID == item.Id);
                    //刷新采集数据
                    var p = ListPoint.Find(x => x.Id == item.Id);
                    if (p != null)
                    {
                        if (item.Id != id)
                        {
                            item.SimulateRegister = p.SimulateRegister;
                        }
                        item.States = p.States;
                        item.PtDateTime = p.PtDateTime;
                        item.PtRealVal = p.PtRealVal;
                        item.PtVal = p.PtVal;
                    }
                });
                // Swapped only after the loop, so the lookup above reads the old list. On an
                // exception the old list stays in place.
                ListPoint = ListTemp;
                res.Success = true;
                res.title = "提示";
                res.msg = "采集点位加载完成！";
            }
            catch (Exception ex)
            {
                res.Success = false;
                res.title = "错误";
                res.msg = "采集点位初始化错误:" + ex.Message;
            }
            return res;
        }

        /// <summary>
        /// Returns an empty PlcList for an unknown tag. Returns null when the tag exists but its
        /// DevId matches no loaded PLC, since List.Find returns default.
        /// </summary>
        public static PlcList FindPlcByPttag(string Pttag)
        {
            PlcList p = new PlcList();
            var thispt = ListAllPoint.Find(x => x.PtTag == Pttag);
            if (thispt != null)
            {
                p = ListPlc.Find(x => x.Id == thispt.DevId);
            }
            return p;
        }

        public static Result InitAutoTask()
        {
            Result res = new Result();
            try
            {
                // Only enabled rows are loaded. Tasks that fail to parse below get States false
                // and are removed by the final filter.
                ListAutoTask = syscontext.Queryable<AutoTask>().Where(x => x.States).ToList();
                ListAutoTask.ForEach(x =>
                {
                    x.IsExecute = false;
                    // Full-width colons are normalised, so "08：30：00" becomes "08:30:00" before
                    // parsing.
                    x.ExecuteTime = x.ExecuteTime.Replace("：", ":");
                    // With no date the task is recurring and ExecuteTime must have exactly three
                    // parts. "08:30:00" becomes an 8h30m TimeSpan, while "08:30" is rejected even
                    // though TimeSpan could parse it.
                    if (string.IsNullOrEmpty(x.ExecuteDate))
                    {
                        x.IsSingle = false;
                        x.ExecuteTime = x.ExecuteTime.Replace("：", ":");
                        string[] strDateArr = x.ExecuteTime.Split(':');
                        if (strDateArr.Length == 3 && TimeSpan.TryParse(x.ExecuteTime, out TimeSpan timeSpan))
                        {
                            x.timeSpan = timeSpan;
                        }
                        else
                        {
                            x.States = false;
                        }
                    }
                    else
                    {
                        // A one-off task: date and time are joined with a space and parsed as a
                        // single DateTime.
                        x.IsSingle = true;
                        if (DateTime.TryParse(x.ExecuteDate + " " + x.ExecuteTime, out DateTime d))
                        {
                            x.ExecuteFullDate = d;
                        }
                        else
                        {
                            x.States = false;
                        }
                    }
                }
                );
                // Drops the tasks disabled by parse failures above.
                ListAutoTask = ListAutoTask.FindAll(x => x.States);
                res.Success = true;
                res.title = "提示";
                res.msg = "自动化任务加载完成！";
            }
            catch (Exception ex)
            {
                res.Success = false;
                res.title = "错误";
                res.msg = "自动化任务初始化错误:" + ex.Message;
            }
            return res;
        }

        /// <summary>
        /// Uses the first matching point in ListAllPoint order, so a group spread over several
        /// devices resolves to whichever device sorts first. Like FindPlcByPttag, it returns an
        /// empty PlcList when nothing matches, or null when the DevId is not loaded.
        /// </summary>
        public static PlcList FindPlcByPtgroup(string Ptgroup)
        {
            PlcList p = new PlcList();
            var listgroup = ListAllPoint.Where(x => x.PtGroup == Ptgroup).ToList();
            if (listgroup.Count > 0)
            {
                p = ListPlc.Find(x => x.Id == listgroup.First().DevId);
            }
            return p;
        }

        /// <summary>
        /// Any string other than the three named ones, including null, falls back to ABCD.
        /// </summary>
        public static HslCommunication.Core.DataFormat GetDataFormat(string str)
        {
            if (str == "BADC")
            {
                return HslCommunication.Core.DataFormat.BADC;
            }
            else if (str == "CDAB")
            {
                return HslCommunication.Core.DataFormat.CDAB;
            }
            else if (str == "DCBA")
            {
                return HslCommunication.Core.DataFormat.DCBA;
            }
            else
            {
                return HslCommunication.Core.DataFormat.ABCD;
            }
        }
        
    }
}
