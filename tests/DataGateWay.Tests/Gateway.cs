/*
 * Gives each test a fresh gateway: Open deletes the previous test's database file, creates a new
 * uniquely named one through BaseDataLib.InitSqlData, creates its tables, and resets BaseDataLib's
 * static lists. Those lists outlive a test, so without the reset one test's channels and points
 * would leak into the next. AddChannel saves a channel row and reloads ListPlc, returning the
 * loaded entry that the channel libraries update. Point builds a point that tests adjust before
 * inserting it with Insert.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QuaroZo;
using QuaviRix;

namespace DataGateWay.Tests
{
    /// <summary>A new gateway database in the test's folder, opened as the program opens it, and fresh shared lists.</summary>
    public static class Gateway
    {
        /// <summary>
        /// Null until the first Open; after that, the file of the most recent database, which the
        /// next Open deletes. The last test's file stays.
        /// </summary>
        static string previous;

        public static string Open()
        {
            if (previous != null)
            {
                File.Delete(previous);
            }
            string name = "gateway_" + Guid.NewGuid().ToString("N");
            // The name decides the file: name + ".db" in the current folder, which is the path
            // returned below.
            BaseDataLib.InitSqlData(name);
            // All the tables the gateway reads are created empty, so every lookup starts from no
            // rows.
            BaseDataLib.syscontext.CodeFirst.InitTables(typeof(ProcessList), typeof(PlcList), typeof(PlcPoint), typeof(PlcPointEvent),
                typeof(PlcMsg), typeof(AutoTask), typeof(DbConfig), typeof(SysInfo));
            BaseDataLib.ListPlc = new List<PlcList>();
            BaseDataLib.ListPoint = new List<PlcPoint>();
            BaseDataLib.ListAllPoint = new List<PlcPoint>();
            BaseDataLib.ListMsg = new List<PlcMsg>();
            // SystemInfo is replaced too, so OrderByField set by one test does not change the
            // point order in the next.
            BaseDataLib.SystemInfo = new SysInfo();
            return previous = Path.Combine(Directory.GetCurrentDirectory(), name + ".db");
        }

        /// <summary>A channel row as PlcAdd stores it, saved and loaded into BaseDataLib.ListPlc.</summary>
        public static PlcList AddChannel(string code, string type, string info, string format = "ABCD")
        {
            // MainId is left unset; PlcTag is simply the code.
            var plc = new PlcList { PlcCode = code, FieldCode = code, PlcName = code + "通道", PlcType = type, PlcInfo = info, PlcTag = code, DataFormat = format, DataSources = "0" };
            // Callers rely on the generated Id being on plc after this insert (the Find below, and
            // point Ids such as p10.Id in the tests).
            BaseDataLib.syscontext.Insertable(plc).ExecuteReturnEntity();
            // ListPlc is reloaded in full, so channel objects returned by earlier calls are no
            // longer the entries in ListPlc.
            BaseDataLib.InitPlc();
            // The returned object is the one in ListPlc, so a connect through it updates what the
            // asserts read from ListPlc.
            return BaseDataLib.ListPlc.Find(x => x.Id == plc.Id);
        }

        /// <summary>A point with every stored text filled, as SetPt writes one.</summary>
        public static PlcPoint Point(int devId, string tag, string type, int start, int end = 0, string group = "", string access = "Read")
        {
            // MsgStart and MsgEnd copy the address span. BitStart and BitEnd are left for bit
            // points to set.
            return new PlcPoint
            {
                DevId = devId, PtTag = tag, PtName = tag, PtGroup = group, PtDataType = type, AddressStart = start, AddressEnd = end,
                MsgStart = start, MsgEnd = end, DevCode = "", DevNames = "", PtReadonly = access, FormulaJX = "", RemarksJX = "", FormulaFK = "",
                RemarksFK = "", CreateCondition = "", SimulateMinVal = "", SimulateMaxVal = "", FixedVal = "", SimulateFormula = "",
                SimulateRegister = "", PtTagAlias = "", ExternalKey = "", ExternalVal = ""
            };
        }

        public static void Insert(params PlcPoint[] points)
        {
            foreach (var point in points)
            {
                // Points are inserted in argument order, which fixes their Ids.
                BaseDataLib.syscontext.Insertable(point).ExecuteReturnEntity();
            }
        }
    }
}
