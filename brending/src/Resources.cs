using System;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using System.IO;

namespace com.bravoro.zendetro.client
{
    /// <summary>
    /// Summary description for Resources.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Loads an embedded icon named "com.bravoro.zendetro.client." plus name, so name must
        /// include any folder path and extension as embedded. Returns null when the resource is
        /// absent or cannot be read as an icon.
        /// </summary>
        public static Icon getIcon(string name)
        {
            try
            {
                // This seems to work with the Resource names being <project_name>.<file_name>
                Stream iconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("com.bravoro.zendetro.client."+name);
			
                if(iconStream == null)      return null;

                // The stream is not disposed; the icon may still read from it.
                return new Icon(iconStream);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception in GuiHelper.getIcon()");
                Console.WriteLine("Exception is: "+e.Message);
            }

            return null;
        }

        /// <summary>
        /// Same lookup rule as getIcon, but decodes the resource as a bitmap. Failures are written
        /// to the console and yield null, never an exception.
        /// </summary>
        public static Bitmap getBmp(string name)
        {	
            try
            {
                // This seems to work with the Resource names being <project_name>.<file_name>
                Stream iconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("com.bravoro.zendetro.client."+name);
			
                if(iconStream == null)      return null;

                return new Bitmap(iconStream);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return null;
        }
    }
}
