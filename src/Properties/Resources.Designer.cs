namespace AMP.Properties
{
    /// <summary>
    /// A strongly-typed resource class for the images in Resources.resx.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new System.Resources.ResourceManager("AMP.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static System.Drawing.Bitmap arrow_down
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("arrow_down", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap arrow_up
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("arrow_up", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap Symbol_Error_3
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Symbol_Error_3", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap Symbol_Warning_2
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Symbol_Warning_2", resourceCulture))); }
        }
    }
}
