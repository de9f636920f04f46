/*
 * Keeps a process-wide table of brending assemblies, keyed by lowercased name, and serves toolbar
 * image lists and named values from them. The LoadBrending overloads register brendings, either
 * from local assembly files or, when the file is missing, from a configured server after proxy
 * settings are copied into Utils. They have to run before any lookup: until then every image list
 * getter returns the built-in list and every object lookup returns null. Each image list getter
 * asks the brending's LoadedImageList for a list by field name through Utils.InvokeStaticMethod.
 * It uses the list from the client's builtin ImageLists whenever the branded list is absent,
 * smaller or the lookup throws. GetObjectFromConst and GetObjectFromResources reach a brending's
 * LoadedConsts or LoadedRecources through reflection, and otherwise fall back to the brending's
 * HasObject and GetObject.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Collections;

using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.util
{
    /// <summary>
    /// Resolves toolbar image lists from a loaded brending, falling back to the built-in lists.
    /// Every getter below returns a non-null list as long as the built-in instance provides one.
    /// </summary>
    public class ImageLists
    {
        /// <summary>
        /// Holds no state of its own, since every instance reads the same static brending table, so
        /// several instances give identical results.
        /// </summary>
        public ImageLists()
        {
        }

        /// <summary>
        /// The parameterless properties always look up the brending registered under the name
        /// "brending".
        /// </summary>
        public ImageList imageList_IndicatorsToolBar
        {
            get
            {
                // To reach another registered brending, call the Get_ methods with its name. Names
                // are stored lowercased and Hashtable string keys are case-sensitive, so the name
                // has to be passed in lowercase to match.
                return Get_imageList_IndicatorsToolBar("brending");
            }
        }
        public ImageList imageList_PanelsGroup
        {
            get
            {
                return Get_imageList_PanelsGroup("brending");
            }
        }
        public ImageList imageList_ActionToolbar
        {
            get
            {
                return Get_imageList_ActionToolbar("brending");
            }
        }
        public ImageList imageList_DrawingToolBar
        {
            get
            {
                return Get_imageList_DrawingToolBar("brending");
            }
        }
        public ImageList imageList_PanelsToolBar
        {
            get
            {
                return Get_imageList_PanelsToolBar("brending");
            }
        }
        public ImageList imageList_TicTypeToolBar
        {
            get
            {
                return Get_imageList_TicTypeToolBar("brending");
            }
        }
        public ImageList imageList_ChartTypeToolBar
        {
            get
            {
                return Get_imageList_ChartTypeToolBar("brending");
            }
        }
        public ImageList imageList_WindowsToolBar
        {
            get
            {
                return Get_imageList_WindowsToolBar("brending");
            }
        }
        public ImageList imageList_MainToolBar
        {
            get
            {
                return Get_imageList_MainToolBar("brending");
            }
        }

        public ImageList Get_imageList_IndicatorsToolBar(string brendName)
        {
            // Stays null unless the brending yields a list, and a null at the end selects the
            // built-in list.
            ImageList imglist = null;
            try
            {
                // An unknown name gives null from the Hashtable rather than throwing, which leads
                // to the built-in fallback.
                Brending brend = (Brending)brendings[brendName];
                
                // A registered brending whose LoadedImageList is null leaves imglist null, so the
                // built-in list is used without any reflective call.
                if (brend != null && brend.LoadedImageList != null)
                {
                    // The brending assembly is asked for its list by field name, so the string has
                    // to match the name the assembly exposes.
                    imglist = (ImageList)Utils.InvokeStaticMethod(brend.LoadedImageList, "GetImageList", new object[] { "imageList_IndicatorsToolBar" });
                }

                // If the branded list has fewer images than the built-in one, the built-in list
                // wins. For example, a branded list of 10 images against 12 built-in ones would
                // leave toolbar indexes 10 and 11 without images.
                if (imglist != null && com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_IndicatorsToolBar.Images.Count > imglist.Images.Count)
                    return com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_IndicatorsToolBar;
            }
            catch (Exception e)
            {
                // Any exception is swallowed here and turns into the built-in list. That includes
                // a null brendName rejected by the Hashtable indexer, a failed cast of the
                // returned object and an exception from the reflective call.
                imglist = null;
            }

            // A branded list reaches this point only when it has at least as many images as the
            // built-in one, so with 12 images each the branded list is returned.
            return imglist == null
                    ? com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_IndicatorsToolBar
                    : imglist;
        }
        /// <summary>
        /// Follows the same steps as Get_imageList_IndicatorsToolBar. The name passed to
        /// GetImageList and the built-in member used for both the count check and the fallback all
        /// name the panels group list.
        /// </summary>
        public ImageList Get_imageList_PanelsGroup(string brendName)
        {
            ImageList imglist = null;
            try
            {
                Brending brend = (Brending)brendings[brendName];

                if (brend != null && brend.LoadedImageList != null)
                {
                    imglist = (ImageList)Utils.InvokeStaticMethod(brend.LoadedImageList, "GetImageList", new object[] { "imageList_PanelsGroup" });
                }

                // An empty branded list never wins while the built-in one has images: 0 against 5
                // returns the built-in list.
                if (imglist != null && com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_PanelsGroup.Images.Count > imglist.Images.Count)
                    return com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_PanelsGroup;
            }
            catch (Exception e)
            {
                imglist = null;
            }

            // A null here means no brending, no LoadedImageList, no list from the brending, or an
            // exception caught above.
            return imglist == null
                ? com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_PanelsGroup
                : imglist;
        }
        /// <summary>
        /// Same resolution for the action toolbar. The lowercase "b" in Toolbar is shared by the
        /// name string and the built-in member, so the string has to keep that exact spelling.
        /// </summary>
        public ImageList Get_imageList_ActionToolbar(string brendName)
        {
            ImageList imglist = null;
            try
            {
                Brending brend = (Brending)brendings[brendName];
                
                if (brend != null && brend.LoadedImageList != null)
                {
                    imglist = (ImageList)Utils.InvokeStaticMethod(brend.LoadedImageList, "GetImageList", new object[] { "imageList_ActionToolbar" });
                }

                if (imglist != null && com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_ActionToolbar.Images.Count > imglist.Images.Count)
                    return com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_ActionToolbar;
            }
            catch (Exception e)
            {
                // Resetting to null matters when the exception comes after imglist was assigned,
                // such as during the count comparison, so a branded list that was not fully
                // checked is not returned.
                imglist = null;
            }

            return imglist == null
                    ? com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_ActionToolbar
                    : imglist;
        }
        /// <summary>
        /// Drawing toolbar variant of the same lookup. The brending name is resolved again on every
        /// call, so a brending registered later is picked up by the next call.
        /// </summary>
        public ImageList Get_imageList_DrawingToolBar(string brendName)
        {
            ImageList imglist = null;
            try
            {
                Brending brend = (Brending)brendings[brendName];
                
                if (brend != null && brend.LoadedImageList != null)
                {
                    imglist = (ImageList)Utils.InvokeStaticMethod(brend.LoadedImageList, "GetImageList", new object[] { "imageList_DrawingToolBar" });
                }

                // For a branded list of 20 images against 18 built-in ones this check fails, and
                // the branded list of 20 is returned.
                if (imglist != null && com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_DrawingToolBar.Images.Count > imglist.Images.Count)
                    return com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_DrawingToolBar;
            }
            catch (Exception e)
            {
                imglist = null;
            }

            return imglist == null
                    ? com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_DrawingToolBar
                    : imglist;
        }
        /// <summary>
        /// Panels toolbar variant, separate from Get_imageList_PanelsGroup, which asks the brending
        /// for a different list name.
        /// </summary>
        public ImageList Get_imageList_PanelsToolBar(string brendName)
        {
            ImageList imglist = null;
            try
            {
                Brending brend = (Brending)brendings[brendName];
                
                if (brend != null && brend.LoadedImageList != null)
                {
                    imglist = (ImageList)Utils.InvokeStaticMethod(brend.LoadedImageList, "GetImageList", new object[] { "imageList_PanelsToolBar" });
                }

                if (imglist != null && com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_PanelsToolBar.Images.Count > imglist.Images.Count)
                    return com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_PanelsToolBar;
            }
            catch (Exception e)
            {
                imglist = null;
            }

            return imglist == null
                ? com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_PanelsToolBar
                : imglist;
        }
        /// <summary>
        /// TicType toolbar variant built the same way. The brending supplies the images, and the
        /// built-in list only sets the minimum image count.
        /// </summary>
        public ImageList Get_imageList_TicTypeToolBar(string brendName)
        {
            ImageList imglist = null;
            try
            {
                Brending brend = (Brending)brendings[brendName];

                if (brend != null && brend.LoadedImageList != null)
                {
                    imglist = (ImageList)Utils.InvokeStaticMethod(brend.LoadedImageList, "GetImageList", new object[] { "imageList_TicTypeToolBar" });
                }

                if (imglist != null && com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_TicTypeToolBar.Images.Count > imglist.Images.Count)
                    return com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_TicTypeToolBar;
            }
            catch (Exception e)
            {
                imglist = null;
            }

            return imglist == null
                ? com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_TicTypeToolBar
                : imglist;
        }
        /// <summary>
        /// ChartType toolbar variant with the same lookup, count check and fallback.
        /// </summary>
        public ImageList Get_imageList_ChartTypeToolBar(string brendName)
        {
            ImageList imglist = null;
            try
            {
                Brending brend = (Brending)brendings[brendName];

                if (brend != null && brend.LoadedImageList != null)
                {
                    imglist = (ImageList)Utils.InvokeStaticMethod(brend.LoadedImageList, "GetImageList", new object[] { "imageList_ChartTypeToolBar" });
                }

                if (imglist != null && com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_ChartTypeToolBar.Images.Count > imglist.Images.Count)
                    return com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_ChartTypeToolBar;
            }
            catch (Exception e)
            {
                imglist = null;
            }

            return imglist == null
                ? com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_ChartTypeToolBar
                : imglist;
        }
        /// <summary>
        /// WindowsToolBar variant. Each call goes through reflection again, because nothing here
        /// caches a resolved list.
        /// </summary>
        public ImageList Get_imageList_WindowsToolBar(string brendName)
        {
            ImageList imglist = null;
            try
            {
                Brending brend = (Brending)brendings[brendName];
                
                if (brend != null && brend.LoadedImageList != null)
                {
                    imglist = (ImageList)Utils.InvokeStaticMethod(brend.LoadedImageList, "GetImageList", new object[] { "imageList_WindowsToolBar" });
                }

                if (imglist != null && com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_WindowsToolBar.Images.Count > imglist.Images.Count)
                    return com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_WindowsToolBar;
            }
            catch (Exception e)
            {
                imglist = null;
            }

            return imglist == null
                ? com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_WindowsToolBar
                : imglist;
        }
        /// <summary>
        /// MainToolBar variant, with the same fallback rules as the other list getters.
        /// </summary>
        public ImageList Get_imageList_MainToolBar(string brendName)
        {
            ImageList imglist = null;
            try
            {
                Brending brend = (Brending)brendings[brendName];

                if (brend != null && brend.LoadedImageList != null)
                {
                    imglist = (ImageList)Utils.InvokeStaticMethod(brend.LoadedImageList, "GetImageList", new object[] { "imageList_MainToolBar" });
                }

                if (imglist != null && com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_MainToolBar.Images.Count > imglist.Images.Count)
                    return com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_MainToolBar;
            }
            catch (Exception e)
            {
                imglist = null;
            }

            return imglist == null
                ? com.bravoro.zendetro.client.builtin.ImageLists.Instance.imageList_MainToolBar
                : imglist;
        }

        /// <summary>
        /// Returns null on every failure path, including an unknown brending, a missing member or
        /// an exception thrown by the member itself.
        /// </summary>
        public static object GetObjectFromConst(string brendName, string name, BindingFlags bindFlags, object[] args)
        {
            try
            {
                Brending brend = (Brending)brendings[brendName];

                if (brend != null && brend.LoadedConsts != null)
                {
                    // InvokeMethod and GetProperty are matched only as exact values. Combined
                    // flags go to InvokeMember with the flags unchanged.
                    if(bindFlags == BindingFlags.InvokeMethod)
                    {
                        // A missing method gives null rather than an exception, so a caller cannot
                        // tell it from a method that ran and returned null.
                        MethodInfo method = brend.LoadedConsts.GetMethod(name);
                        if (method != null)
                        {
                            // args is handed over as is, so its length and types must match the
                            // method's parameters. A mismatch throws, and the catch returns null.
                            return method.Invoke(brend.LoadedConsts, args);
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else if (bindFlags == BindingFlags.GetProperty)
                    {
                        PropertyInfo prop = brend.LoadedConsts.GetProperty(name);
                        if (prop != null)
                        {
                            // args is ignored on this path, and the property is read with no index
                            // arguments.
                            return prop.GetValue(brend.LoadedConsts, null);
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        // Any other flag value, such as a combination including InvokeMethod, goes
                        // to InvokeMember unchanged with a null binder, and args become the
                        // member's arguments.
                        return brend.LoadedConsts.InvokeMember(
                            name,
                            bindFlags,
                            null,
                            brend.LoadedConsts,
                            args);
                    }
                }
                else if (brend != null && brend.HasObject(name))
                {
                    // Used only when the brending has no LoadedConsts. bindFlags are ignored, and
                    // name and args go straight to the brending.
                    return brend.GetObject(name, args);
                }
                else
                    return null;
            }
            catch (Exception e)
            {
                return null;
            }
        }
        
        /// <summary>
        /// Mirrors GetObjectFromConst against the brending's LoadedRecources, with one difference
        /// in its fallback: the object key comes from args[0], not from name.
        /// </summary>
        public static object GetObjectFromResources(string brendName, string name, BindingFlags bindFlags, object[] args)
        {
            try
            {
                Brending brend = (Brending)brendings[brendName];

                if (brend != null && brend.LoadedRecources != null)
                {
                    if (bindFlags == BindingFlags.InvokeMethod)
                    {
                        MethodInfo method = brend.LoadedRecources.GetMethod(name);
                        if (method != null)
                        {
                            return method.Invoke(brend.LoadedRecources, args);
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else if (bindFlags == BindingFlags.GetProperty)
                    {
                        PropertyInfo prop = brend.LoadedRecources.GetProperty(name);
                        if (prop != null)
                        {
                            return prop.GetValue(brend.LoadedRecources, null);
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return brend.LoadedRecources.InvokeMember(
                            name,
                            bindFlags,
                            null,
                            brend.LoadedRecources,
                            args);
                    }
                }
                else if (brend != null && brend.HasObject(args[0].ToString()))
                {
                    // On this path name plays no part. A null or empty args throws inside the try
                    // and yields null, and GetObject always receives an empty argument array.
                    return brend.GetObject(args[0].ToString(), new object[] { });
                }
                else
                    return null;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public static Brending GetBrending(string name)
        {
            // Not wrapped in a try, unlike the other lookups. An unknown name returns null, but a
            // null name makes the Hashtable indexer throw to the caller.
            return (Brending)brendings[name];
        }
        /// <summary>
        /// Each key, lowercased, becomes the brending name, and each value is the assembly file
        /// path. A load failure or a duplicate name skips only that entry.
        /// </summary>
        public static void LoadBrending(Dictionary<String, String> brends)
        {
            foreach (string path in brends.Keys)
            {
                try
                {
                    // Assembly.LoadFile needs an absolute path. A relative one throws
                    // ArgumentException, which skips this entry like any other load failure.
                    Assembly assembly = System.Reflection.Assembly.LoadFile(brends[path]);

                    // The assembly is loaded before the name is checked, so a duplicate name still
                    // loads its file even though the entry is not registered.
                    Brending brend = new Brending(assembly,path.ToLower());

                    brendings.Add(brend.Name, brend);
                }
                catch (Exception e)
                {
                }
            }
        }
        /// <summary>
        /// A local file is used first. Otherwise the brending is fetched from the configured
        /// server, and if that fails nothing is registered.
        /// </summary>
        public static void LoadBrending(string path)
        {
            // If the file is missing and no configuration is loaded, brend stays null and the
            // method returns without registering or reporting anything.
            Brending brend = null;
            if (File.Exists(path))
            {
                // Unlike the dictionary overload, a failure to load the file here is not caught
                // and reaches the caller.
                Assembly assembly = System.Reflection.Assembly.LoadFile(path);

                // The name is the file name without its extension, lowercased. For example,
                // "C:\\b\\Brending.dll" is registered as "brending".
                brend = new Brending(assembly, Path.GetFileNameWithoutExtension(path).ToLower());
            }
            else if (BaseApplication.configXML != null)
            {
                if (BaseApplication.configXML != null)
                {
                    try
                    {
                        // These defaults are what Utils receives if GetProgramProxy returns
                        // without assigning some of the ref values.
                        string proxyUrl = "";
                        int proxyPort = 0;
                        string proxyUser = "";
                        string proxyPass = "";
                        bool proxyEnabled = false;
                        bool proxyAuth = false;
                        // Proxy settings are read from proxy.ini under the trader directory in the
                        // user's application data folder and copied into Utils before the server
                        // download. A failure keeps the existing Utils values.
                        ProxyManager.GetProgramProxy(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + BaseApplication.configXML.DefaultDirTrader + "\\proxy.ini", ref proxyUrl, ref proxyPort, ref proxyUser, ref proxyPass, ref proxyEnabled, ref proxyAuth);
                        Utils.proxyServerURL = proxyUrl;
                        Utils.proxyPort = proxyPort;
                        Utils.proxyUser = proxyUser;
                        Utils.proxyPassword = proxyPass;
                        Utils.proxyEnabled = proxyEnabled;
                        Utils.authorizationType = proxyAuth;
                    }
                    catch (System.Exception e)
                    {
                    }
                }

                // A server brending is always named "brending", the name the parameterless image
                // list properties look up.
                brend = new Brending("brending");
                // The server address and key come from the configuration. A false result discards
                // the object, while an exception from LoadFromServer is not caught here and
                // reaches the caller.
                if (!brend.LoadFromServer(BaseApplication.configXML.BrendingServer, BaseApplication.configXML.BrendingKey, null))
                    brend = null;
            }
            // Registering a name that is already present makes Hashtable.Add throw to the caller.
            if (brend != null)
                brendings.Add(brend.Name, brend);
        }

        /// <summary>
        /// Shared by all instances and keyed by brending name.
        /// </summary>
        private static Hashtable brendings = new Hashtable();
    }
}
