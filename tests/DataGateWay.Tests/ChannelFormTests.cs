/*
 * Drives the PlcAdd form for each channel type, with fill setting the property-grid object as a
 * user would. Save then presses the form's save button and reports whether the form raised
 * MyEvent. The tests check what was written: rows read back from the database with Stored, and the
 * reloaded BaseDataLib.ListPlc. They cover new channels, MainId sharing, edit mode (locked codes,
 * renaming propagated to points) and the validation messages collected in Ui.Messages.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using QuaroZo;
using QuaviRix;
using Xunit;

namespace DataGateWay.Tests
{
    public class ChannelFormTests
    {
        /// <summary>Opens PlcAdd, lets fill set the grid's fields as a user would, and saves; true when MyEvent was raised.</summary>
        static bool Save<T>(PlcAdd form, Action<T> fill)
        {
            bool saved = false;
            Ui.Run(() =>
            {
                // The handler is attached before the button is pressed, so a save that succeeds is
                // seen; a refused save leaves saved false.
                form.MyEvent += () => saved = true;
                form.Show();
                // Ui.Grid returns the object the form shows in its grid, so fill changes exactly
                // what the save will read.
                fill(Ui.Grid<T>(form));
                Ui.Press(form, "btnSave");
            });
            return saved;
        }

        /// <summary>
        /// This reads the database rather than ListPlc, so it checks what was persisted; First
        /// throws when no row has that code.
        /// </summary>
        static PlcList Stored(string code) => BaseDataLib.syscontext.Queryable<PlcList>().Where(x => x.PlcCode == code).First();

        [Fact]
        public void AddsAChannelOfEachTypeWithItsInfoTagAndDataSource()
        {
            Gateway.Open();

            // Only the code and name are set; the other stored fields come from the DTO's
            // defaults, as the asserts below show (localhost, admin/admin888, ABCD).
            Assert.True(Save<PlcpSpaceNetDto>(new PlcAdd(0, "pSpace6.Net"), d => (d.PlcCode, d.PlcName) = ("PS", "pSpace")));
            Assert.True(Save<PlcModBusTCPDto>(new PlcAdd(0, "ModBus-TCP"), d => (d.PlcCode, d.PlcName) = ("MT", "TCP")));
            Assert.True(Save<PlcModBusRTUDto>(new PlcAdd(0, "ModBus-RTU"), d => (d.PlcCode, d.PlcName, d.PortName, d.StopBits, d.Parity) = ("MR", "RTU", "/dev/ttyS1", 1, "偶")));
            // The dropdown entry is picked by its text; it is stored as DevType "24", so the shown
            // entry differs from the stored code.
            string offered = new PlcCanDto.DevTypeItem().GetStandardValues(null).Cast<string>().Single(x => x.Contains("9221"));
            Assert.True(Save<PlcCanDto>(new PlcAdd(0, "Can"), d =>
            {
                (d.PlcCode, d.PlcName, d.DevType) = ("CN", "CAN", offered);
                // As the grid sets a value picked from the dropdown: through the property's converter.
                PropertyDescriptor canIndex = TypeDescriptor.GetProperties(d)["CanIndex"];
                // The second offered entry is chosen, and it is stored as CanIndex 1.
                canIndex.SetValue(d, canIndex.Converter.ConvertFromString(canIndex.Converter.GetStandardValues().Cast<object>().ElementAt(1).ToString()));
            }));
            Assert.True(Save<PlcMQTTDto>(new PlcAdd(0, "MQTT"), d => (d.PlcCode, d.PlcName, d.SubTopic) = ("MQ", "MQTT", "a,b")));

            Assert.Equal(("localhost", "{\"IP\":\"localhost\",\"Port\":0,\"LoginName\":\"admin\",\"PassWord\":\"admin888\"}", "ABCD"), (Stored("PS").PlcTag, Stored("PS").PlcInfo, Stored("PS").DataFormat));
            // The TCP tag joins IP and port with ":" and the station with a full-width "＞"; port
            // 502 and station 1 are the defaults.
            Assert.Equal("127.0.0.1:502 ＞ 1", Stored("MT").PlcTag);
            // The parity picked as "偶" is stored as its number, 2, in PlcInfo.
            Assert.Equal(("/dev/ttyS1:9600", 2), (Stored("MR").PlcTag, (int)JObject.Parse(Stored("MR").PlcInfo)["Parity"]));
            // The CAN tag is the device name and baud rate; FilteringWay "1" is a default nobody
            // set.
            Assert.Equal(("VCI_PCIE_9221:500Kbps", "24", "1", 1), (Stored("CN").PlcTag, (string)JObject.Parse(Stored("CN").PlcInfo)["DevType"], (string)JObject.Parse(Stored("CN").PlcInfo)["FilteringWay"], (int)JObject.Parse(Stored("CN").PlcInfo)["CanIndex"]));
            Assert.Equal(("127.0.0.1:1883", "a,b"), (Stored("MQ").PlcTag, (string)JObject.Parse(Stored("MQ").PlcInfo)["SubTopic"]));
            // Each new channel gets DataSources "0" and, here, a MainId equal to its own Id,
            // because no earlier channel shares its connection.
            Assert.All(BaseDataLib.syscontext.Queryable<PlcList>().ToList(), x => Assert.Equal(("0", x.Id), (x.DataSources, x.MainId)));
            // ListPlc is reloaded after each save and stays in insertion order.
            Assert.Equal(new[] { "PS", "MT", "MR", "CN", "MQ" }, BaseDataLib.ListPlc.Select(x => x.PlcCode));
        }

        [Fact]
        public void ASecondChannelOnTheSameConnectionTakesTheFirstsMainId()
        {
            Gateway.Open();
            Save<PlcModBusTCPDto>(new PlcAdd(0, "ModBus-TCP"), d => (d.PlcCode, d.PlcName) = ("M1", "one"));
            Save<PlcModBusTCPDto>(new PlcAdd(0, "ModBus-TCP"), d => (d.PlcCode, d.PlcName) = ("M2", "two"));
            Save<PlcModBusTCPDto>(new PlcAdd(0, "ModBus-TCP"), d => (d.PlcCode, d.PlcName, d.StationNum) = ("M3", "three", 2));

            // M1 and M2 have the same default IP, port and station, so M2 takes M1's Id as MainId.
            // M3's station 2 makes it a new connection with its own Id.
            Assert.Equal(new[] { Stored("M1").Id, Stored("M1").Id, Stored("M3").Id }, new[] { "M1", "M2", "M3" }.Select(code => Stored(code).MainId));
        }

        [Fact]
        public void EditingLocksTheCodesKeepsIndexIdAndRenamesThePoints()
        {
            Gateway.Open();
            // These channels are added directly rather than through the form, so editing loads
            // fields that the test wrote itself.
            PlcList can = Gateway.AddChannel("C1", "Can", "{\"DevType\":\"4\",\"DevIndex\":0,\"CanIndex\":0,\"BaudRate\":\"500Kbps\",\"CheckCode\":\"00000000\",\"MaskCode\":\"FFFFFFFF\",\"FilteringWay\":\"1\",\"RunMode\":\"0\"}");
            PlcList tcp = Gateway.AddChannel("T1", "ModBus-TCP", "{\"IP\":\"localhost\",\"Port\":502,\"StationNum\":1,\"StartWithZero\":false}");
            Gateway.Insert(Gateway.Point(tcp.Id, "T1P", "int", 1));
            bool locked = false;

            // PlcAdd with an existing Id opens that channel for editing.
            Assert.True(Save<PlcModBusTCPDto>(new PlcAdd(tcp.Id), d =>
            {
                // The descriptors are read inside fill, while the form shows the channel, to check
                // that editing makes both codes read-only.
                locked = TypeDescriptor.GetProperties(d)["PlcCode"].IsReadOnly && TypeDescriptor.GetProperties(d)["FieldCode"].IsReadOnly;
                Assert.Equal(("localhost", 502), (d.IP, d.Port));
                d.PlcName = "renamed";
            }));
            Assert.True(locked);
            // T1 keeps IndexID 2, and the count of 1 shows that the edit replaced its ListPlc
            // entry instead of adding a second one.
            Assert.Equal((2, "renamed", 1), (BaseDataLib.ListPlc[1].IndexID, BaseDataLib.ListPlc[1].PlcName, BaseDataLib.ListPlc.Count(x => x.Id == tcp.Id)));
            Assert.Equal(("renamed", tcp.Id), (Stored("T1").PlcName, Stored("T1").MainId));
            // The channel's new name is copied into its points' DevNames.
            Assert.Equal("renamed", BaseDataLib.syscontext.Queryable<PlcPoint>().First().DevNames);

            Assert.True(Save<PlcCanDto>(new PlcAdd(can.Id), d =>
            {
                locked = TypeDescriptor.GetProperties(d)["PlcCode"].IsReadOnly;
                // The stored DevType "4" and FilteringWay "1" are shown by their display names.
                // Saving unchanged writes "4" back, as the next asserts check.
                Assert.Equal(("VCI_USBCAN2", "单滤波"), (d.DevType, d.FilteringWay));
            }));
            Assert.True(locked);
            Assert.Equal("4", (string)JObject.Parse(Stored("C1").PlcInfo)["DevType"]);
        }

        [Fact]
        public void RefusesAnEmptyCodeOrName()
        {
            Gateway.Open();
            // Ui.Messages collects the texts of shown message boxes, so this test sees only its
            // own.
            Ui.Messages.Clear();

            Assert.False(Save<PlcMQTTDto>(new PlcAdd(0, "MQTT"), d => d.PlcName = "no code"));
            Assert.False(Save<PlcCanDto>(new PlcAdd(0, "Can"), d => d.PlcCode = "no name"));

            // Code is checked before name; each refusal shows one message, and no row is saved.
            Assert.Equal(new[] { "设备编码不能为空！", "设备名称不能为空！" }, Ui.Messages);
            Assert.Empty(BaseDataLib.syscontext.Queryable<PlcList>().ToList());
        }
    }
}
