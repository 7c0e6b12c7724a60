/*
 * Checks that PropertyAttribute<T> changes a property's attributes for the type itself, so a new
 * instance seen through TypeDescriptor shows the new values. It also checks the exceptions thrown
 * for a property that lacks the attribute or does not exist.
 */
using System;
using System.ComponentModel;
using QuaviRix;
using Xunit;

namespace DataGateWay.Tests
{
    public class PropertyAttributeTests
    {
        public class Sample
        {
            /// <summary>
            /// Code carries every attribute the test changes. Plain carries none, so changing its
            /// ReadOnly is expected to throw.
            /// </summary>
            [Category("基本信息"), Description("编码"), DisplayName("编码"), ReadOnly(false), Browsable(true)]
            public string Code { get; set; }

            public string Plain { get; set; }
        }

        [Fact]
        public void ChangesAPropertysAttributesForEveryGridThatShowsTheType()
        {
            var attributes = new PropertyAttribute<Sample>();

            attributes.SetReadOnly("Code", true);
            attributes.SetCategory("Code", "连接信息");
            attributes.SetDescription("Code", "不允许修改");
            attributes.SetBrowsable("Code", false);
            attributes.SetDisplayName("Code", "设备编码");

            // A new Sample, not one the helper touched, is inspected, so the change has to apply
            // to the whole type.
            PropertyDescriptor shown = TypeDescriptor.GetProperties(new Sample())["Code"];
            Assert.Equal((true, "连接信息", "不允许修改", false, "设备编码"), (shown.IsReadOnly, shown.Category, shown.Description, shown.IsBrowsable, shown.DisplayName));
            Assert.True(attributes.IsExist<ReadOnlyAttribute>("Code"));
            Assert.False(attributes.IsExist("Missing"));
            // The setters change attributes that already exist and do not add missing ones. Each
            // case has its own message.
            Assert.Equal("Plain不存在ReadOnlyAttribute特性", Assert.Throws<Exception>(() => attributes.SetReadOnly("Plain", true)).Message);
            Assert.Equal("不存在Missing属性", Assert.Throws<Exception>(() => attributes.SetCategory("Missing", "x")).Message);
        }
    }
}
