namespace CReportsWebQuik
{
    /// <summary>
    /// Строго типизированный класс ресурсов (иконки меню сохранения).
    /// </summary>
    internal class Resource1
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("CReportsWebQuik.Resource1", typeof(Resource1).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Icon floppy2 { get { return (System.Drawing.Icon)ResourceManager.GetObject("floppy2"); } }

        internal static System.Drawing.Icon word { get { return (System.Drawing.Icon)ResourceManager.GetObject("word"); } }

        internal static System.Drawing.Icon excel { get { return (System.Drawing.Icon)ResourceManager.GetObject("excel"); } }

        internal static System.Drawing.Icon pdf { get { return (System.Drawing.Icon)ResourceManager.GetObject("pdf"); } }

        internal static System.Drawing.Icon xml { get { return (System.Drawing.Icon)ResourceManager.GetObject("xml"); } }

        internal static System.Drawing.Bitmap Crystal_Report { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Crystal_Report"); } }
    }
}
