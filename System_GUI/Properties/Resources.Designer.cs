namespace System_GUI.Properties
{
    /// <summary>
    /// Strongly-typed access to the main window's resources (Resources.resx): blank placeholder
    /// images.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("System_GUI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap Browse
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Browse"); }
        }

        internal static global::System.Drawing.Bitmap Cancel
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Cancel"); }
        }

        internal static global::System.Drawing.Bitmap Close
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Close"); }
        }

        internal static global::System.Drawing.Bitmap plc
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("plc"); }
        }

        internal static global::System.Drawing.Bitmap ti_hz_2c_pos_rgb_png
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("ti_hz_2c_pos_rgb_png"); }
        }
    }
}
