namespace ApplicationSuiteLibrary.Properties
{
    /// <summary>
    /// Strongly-typed access to the library's resources (Resources.resx).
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
                    resourceMan = new global::System.Resources.ResourceManager("ApplicationSuiteLibrary.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap Browse
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Browse"); }
        }
    }
}
