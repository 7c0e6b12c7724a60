namespace DataGateWay.Properties
{
    /// <summary>
    /// 强类型资源类：菜单图标
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("DataGateWay.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap T1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("T1"); }
        }

        internal static global::System.Drawing.Bitmap T3
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("T3"); }
        }

        internal static global::System.Drawing.Bitmap T4
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("T4"); }
        }

        internal static global::System.Drawing.Bitmap T13
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("T13"); }
        }
    }
}
