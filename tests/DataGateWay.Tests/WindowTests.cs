/*
 * Drives the gateway's WinForms windows end to end against the database: each test seeds rows,
 * opens a window inside Ui.Run, triggers menu items, presses buttons and clicks, and checks list
 * columns, stored rows and the ordered messages. The second delegate given to Ui.Run receives the
 * forms that the actions open, and either fills and saves them or closes them. Ui.Messages
 * collects every message shown, so each test clears it first and compares the whole sequence at
 * the end.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuaroZo;
using QuaviRix;
using Xunit;

namespace DataGateWay.Tests
{
    public class WindowTests
    {
        /// <summary>
        /// Reads the stored row again by code, so asserts check what was saved and not only what
        /// the list shows.
        /// </summary>
        static ProcessList Process(string code) => BaseDataLib.syscontext.Queryable<ProcessList>().Where(x => x.ProcCode == code).First();

        [Fact]
        public void ManagesProcessesAndTellsTheOwnerOnlyAfterAChange()
        {
            Gateway.Open();
            // Ends in a slash because the file names below are joined by plain concatenation and
            // the folder is saved as ProcPath.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
            string name = "dgw" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(folder);
            File.WriteAllText(folder + "idle.c", "#include <unistd.h>\nint main(void) { sleep(60); return 0; }\n");
            // Builds a real executable that sleeps sixty seconds under a random name, so the
            // restart step has a process to find; needs gcc on the path.
            System.Diagnostics.Process.Start("gcc", $"-o {folder}{name} {folder}idle.c").WaitForExit();
            // Counts MyEvent calls across both windows below.
            int told = 0;
            Ui.Messages.Clear();

            // Opening and closing with no change must leave told at zero.
            Ui.Run(() =>
            {
                var quiet = new ProcessMain();
                quiet.MyEvent += () => told++;
                quiet.Show();
                quiet.Close();
            });
            Assert.Equal(0, told);

            Ui.Run(() =>
            {
                var main = new ProcessMain();
                main.MyEvent += () => told++;
                main.Show();
                ListView list = Ui.Get<ListView>(main, "listView1");
                Ui.Menu(main, "TsmAdd");
                Assert.Equal(new[] { "P1" }, Ui.Column(list, 1));
                Ui.Focus(list, 0);
                Ui.Menu(main, "TsmEdit");
                Assert.Equal(new[] { "edited" }, Ui.Column(list, 3));
                Ui.Focus(list, 0);
                Ui.Menu(main, "TsmEnableO");
                Assert.True(Process("P1").IsEnable);
                Ui.Focus(list, 0);
                Ui.Menu(main, "TsmEnableF");
                Ui.Focus(list, 0);
                Ui.Menu(main, "TsmLockO");
                // After enable, disable and lock, columns 4 and 5 hold the status and lock flag of
                // the only row.
                Assert.Equal(new[] { "停止", "是" }, new[] { Ui.Column(list, 4)[0], Ui.Column(list, 5)[0] });
                Ui.Focus(list, 0);
                Ui.Menu(main, "TsmLockF");
                Assert.False(Process("P1").IsLock);
                Ui.Focus(list, 0);
                Ui.Menu(main, "TsmRestart");
                // Waits until a process with the built name exists, then stops it so it does not
                // outlive the test.
                Processes.WaitFor(() => BaseCommLib.ExistProcess(name), "the restarted program");
                BaseCommLib.StopProcess(name);
                Ui.Focus(list, 0);
                Ui.Menu(main, "TsmDel");
                Assert.Empty(list.Items);
                // Still zero while the window is open; the single call counted below arrives only
                // once it closes after these changes.
                Assert.Equal(0, told);
                main.Close();
            }, form =>
            {
                if (!(form is ProcessAdd add))
                {
                    return;
                }
                var row = Ui.Grid<ProcessList>(add);
                // An Id of 0 means the add dialog; otherwise the dialog edits the existing row.
                if (row.Id == 0)
                {
                    // Saving before the fields are filled gives the first message in the expected
                    // list; the fields are then set and saved again below.
                    Ui.Press(add, "btnSave");
                    (row.ProcCode, row.ProcName, row.ProcPath) = ("P1", name, folder);
                }
                else
                {
                    row.ProcDescribe = "edited";
                }
                Ui.Press(add, "btnSave");
            });

            Assert.Equal(1, told);
            // One message per step in order: the blank-code rejection, add, edit, enable, disable,
            // lock, unlock, restart and delete.
            Assert.Equal(new[] { "进程编号不能为空！", "保存成功！", "保存成功！", "开启成功！", "关闭成功！", "锁定成功！", "解锁成功！", "程序[" + name + "]启动成功！", "删除成功！" }, Ui.Messages);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ListsWritePointsAndAddsAndEditsOnlyWritePoints()
        {
            Gateway.Open();
            // Channel C gets no points, so its list stays empty.
            PlcList a = Gateway.AddChannel("A", "ModBus-TCP", "{}"), b = Gateway.AddChannel("B", "Can", "{}"), c = Gateway.AddChannel("C", "MQTT", "{}");
            // A bit range of 8 to 15 on BW, so its row shows 8, 15 and a count of 8.
            PlcPoint bitRange = Gateway.Point(b.Id, "BW", "int", 0, access: "Write");
            (bitRange.BitStart, bitRange.BitEnd) = (8, 15);
            // AR is read-only and must not appear in the list; AW spans 10 to 11, so its count
            // column reads 2.
            Gateway.Insert(Gateway.Point(a.Id, "AW", "int", 10, 11, access: "Write"), Gateway.Point(a.Id, "ARW", "int", 12, access: "ReadWrite"),
                Gateway.Point(a.Id, "AR", "int", 13), bitRange);
            Ui.Messages.Clear();

            Ui.Run(() =>
            {
                // An id of 0 lists the write points of every channel.
                var all = new PtList(0);
                all.Show();
                ListView rows = Ui.Get<ListView>(all, "listView1");
                Assert.Equal(new[] { "AW", "ARW", "BW" }, Ui.Column(rows, 1));
                Assert.Equal(new[] { "10", "11", "2" }, new[] { 3, 4, 5 }.Select(i => rows.Items[0].SubItems[i].Text));
                Assert.Equal(new[] { "8", "15", "8" }, new[] { 3, 4, 5 }.Select(i => rows.Items[2].SubItems[i].Text));

                var empty = new PtList(c.Id);
                empty.Show();
                // Nothing is selected in the empty list, which gives the row-selection message
                // that heads the expected list.
                Ui.Menu(empty, "TsmEditpt");

                var one = new PtList(a.Id);
                one.Show();
                rows = Ui.Get<ListView>(one, "listView1");
                Ui.Menu(one, "TsmAddpt");
                // The new point AN joins channel A's list after AW and ARW.
                Assert.Equal(new[] { "AW", "ARW", "AN" }, Ui.Column(rows, 1));
                Ui.Focus(rows, 0);
                Ui.Menu(one, "TsmEditpt");
                Assert.Equal("edited", rows.Items[0].SubItems[2].Text);
                Ui.Focus(rows, 1);
                // Row 1 is ARW, a ReadWrite point, so the double-click gives the last message and
                // opens no dialog.
                Ui.Click(one, "listView1_DoubleClick");
            }, form =>
            {
                if (!(form is SetPt))
                {
                    return;
                }
                var point = Ui.Grid<PlcPointDto>(form);
                // An Id of 0 marks the add dialog; otherwise only the name is changed.
                if (point.Id == 0)
                {
                    (point.PtTag, point.PtName, point.PtDataType, point.AddressStart) = ("AN", "new", "int", 20);
                }
                else
                {
                    point.PtName = "edited";
                }
                Ui.Press(form, "btnSave");
            });

            PlcPoint added = BaseDataLib.syscontext.Queryable<PlcPoint>().Where(x => x.PtTag == "AN").First();
            // The added point takes channel A's id, code and name, Write access and an empty
            // formula.
            Assert.Equal((a.Id, "A", "A通道", "Write", ""), (added.DevId, added.DevCode, added.DevNames, added.PtReadonly, added.FormulaJX));
            // Editing changed only the name; the start address stays 10.
            Assert.Equal(("edited", 10), (BaseDataLib.syscontext.Queryable<PlcPoint>().Where(x => x.PtTag == "AW").First().PtName, BaseDataLib.syscontext.Queryable<PlcPoint>().Where(x => x.PtTag == "AW").First().AddressStart));
            Assert.Equal(new[] { "请选择需要操作的行！", "保存成功！", "保存成功！", "当前模块只能编辑只写的点位！" }, Ui.Messages);
        }

        [Fact]
        public void TheMainWindowListsTheChannelsAndOpensTheOtherWindows()
        {
            Gateway.Open();
            PlcList first = Gateway.AddChannel("A", "Can", "{\"DevType\":\"4\",\"FilteringWay\":\"0\",\"RunMode\":\"0\"}");
            var opened = new System.Collections.Generic.List<string>();
            Ui.Messages.Clear();

            Ui.Run(() =>
            {
                var main = new MainForm();
                main.Show();
                ListView rows = Ui.Get<ListView>(main, "listView1");
                Assert.Equal(new[] { "A", "A通道", "Can", "A" }, new[] { 1, 2, 3, 4 }.Select(i => rows.Items[0].SubItems[i].Text));
                Ui.Menu(main, "TsmAddTcp");
                Assert.Equal(new[] { "A", "T" }, Ui.Column(rows, 1));
                // With no row selected the point list opens with DevId 0; with row 0 selected it
                // opens for channel A.
                Ui.Menu(main, "TsmPoint");
                Ui.Focus(rows, 0);
                Ui.Menu(main, "TsmPoint");
                Ui.Menu(main, "TsmEdit");
                Ui.Menu(main, "TsmProcess");
                main.Close();
            }, form =>
            {
                // The main window itself also reaches this handler and is left alone.
                if (form is MainForm)
                {
                    return;
                }
                // Records every opened window in order, adding DevId for point lists so the two
                // PtList openings can be told apart.
                opened.Add(form.GetType().Name + (form is PtList ? Ui.Get<int>(form, "DevId").ToString() : ""));
                // Only the ModBus-TCP add dialog is filled and saved, which adds row T; every
                // other dialog is closed unsaved.
                if (form is PlcAdd add && add.Text == "新增ModBus-TCP设备")
                {
                    (Ui.Grid<PlcModBusTCPDto>(add).PlcCode, Ui.Grid<PlcModBusTCPDto>(add).PlcName) = ("T", "tcp");
                    Ui.Press(add, "btnSave");
                }
                else
                {
                    form.Close();
                }
            });

            Assert.Equal(new[] { "PlcAdd", "PtList0", "PtList" + first.Id, "PlcAdd", "ProcessMain" }, opened);
            Assert.Equal(new[] { "保存成功！" }, Ui.Messages);
        }

        [Fact]
        public void StartsWithTheGatewayDatabaseAndShowsTheChannels()
        {
            string database = Path.Combine(Directory.GetCurrentDirectory(), "DataGateWay.db");
            // Removing the file makes InitSqlData start from an empty database.
            File.Delete(database);
            BaseDataLib.InitSqlData("DataGateWay");
            // Only PlcList is created here; the assert below shows the other tables were created
            // by the program's startup.
            BaseDataLib.syscontext.CodeFirst.InitTables(typeof(PlcList));
            BaseDataLib.syscontext.Insertable(new PlcList { PlcCode = "S1", FieldCode = "", PlcName = "start", PlcType = "MQTT", PlcInfo = "{}", PlcTag = "t", DataFormat = "ABCD", DataSources = "0" }).ExecuteCommand();
            // Clearing the cached list means the window can show S1 only by reading it from the
            // database.
            BaseDataLib.ListPlc.Clear();
            string[] shown = null;

            // Runs the program's entry point with no arguments; the handler reads column 1 of the
            // window it opens and then closes it.
            Ui.Run(() => typeof(MainForm).Assembly.EntryPoint.Invoke(null, null), form =>
            {
                shown = Ui.Column(Ui.Get<ListView>(form, "listView1"), 1);
                form.Close();
            });

            Assert.Equal(new[] { "S1" }, shown);
            Assert.True(new[] { "SysInfo", "ProcessList", "PlcPoint" }.All(table => BaseDataLib.syscontext.DbMaintenance.IsAnyTable(table, false)));
            File.Delete(database);
        }
    }
}
