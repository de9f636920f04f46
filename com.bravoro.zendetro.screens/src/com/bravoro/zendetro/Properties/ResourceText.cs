using System.Drawing;
using System.Resources;

namespace com.bravoro.zendetro.Properties
{
    /// <summary>
    /// The images of the screens library's own resources (com.bravoro.zendetro.Properties.ResourceText.resources)
    /// and the report logo, which comes from the branding like the other program images.
    /// </summary>
    internal partial class ResourceText
    {
        private static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("com.bravoro.zendetro.Properties.ResourceText", typeof(ResourceText).Assembly);
                return resourceMan;
            }
        }

        /// <summary>The "back" arrow of the group assignment buttons.</summary>
        internal static Bitmap back
        {
            get { return (Bitmap)ResourceManager.GetObject("back", resourceCulture); }
        }

        /// <summary>The logo shown in report headers.</summary>
        internal static Image GetLogoPicture()
        {
            return util.Resources.getBmp("resources.whitelabel.loginlogo.bmp");
        }
    }
}
