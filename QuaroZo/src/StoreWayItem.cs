/*
 * Gives a grid-edited string property the fixed choices "all" and "once", which turns its editor
 * into a drop-down list.
 */
using SqlSugar;
using System.ComponentModel;

namespace QuaroZo
{
    public class StoreWayItem : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            string[] strs = { "all", "once" };
            return new StandardValuesCollection(strs);
        }
        /// <summary>
        /// Exclusive, so the grid accepts only these two values and no free text.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
