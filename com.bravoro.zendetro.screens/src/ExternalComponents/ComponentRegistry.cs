/*
 * Discovers external UI components by loading every DLL in a components folder beside the program,
 * keeping one sample instance and the parameterless constructor of each component class it finds.
 * GetInstance hands out a single lazily created registry. LoadComponents must run before
 * FindComponent or toolStripItems are of any use, since until then the map is empty and the item
 * array is null. Each component becomes a menu item tagged with its name; clicking it asks the
 * trade panel to show the panel of that name, while FindComponent builds a fresh instance by the
 * same name.
 */
using System.Collections.Generic;
using com.bravoro.zendetro.commons.external;
using System.Windows.Forms;
using System.Reflection;
using PTLCompilerServices;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.commons;
using PTLRuntime.Shared;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.chart;
namespace ExternalComponents
{
    internal class ComponentRegistry
    {
        /// <summary>
        /// Key is the sample instance built at load time, used only to read ComponentName; the
        /// value is invoked to create new instances on demand.
        /// </summary>
        private Dictionary<IExternalComponent, ConstructorInfo> componentConstructors;
        private static ComponentRegistry instance;
        /// <summary>
        /// Stays null until LoadComponents finishes; after that it is an array, empty when there is
        /// no folder or no component, and its being non-null is what stops a second load.
        /// </summary>
        internal ToolStripItem[] toolStripItems;
        protected ComponentRegistry()
            : base()
        {
            this.componentConstructors = new Dictionary<IExternalComponent, ConstructorInfo>();
        }

        /// <summary>Folder beside the program from which external component assemblies are loaded.</summary>
        internal const string ComponentsFolder = "components";

        /// <summary>
        /// Creates the registry on the first call and returns that same object on every later call.
        /// </summary>
        internal static ComponentRegistry GetInstance()
        {
            if (instance == null)
                instance = new ComponentRegistry();
            return instance;
        }

        /// <summary>
        /// Loads every assembly of the components folder and registers each public class that
        /// implements IExternalComponent and has a public parameterless constructor (one instance
        /// is kept to read its name and icon), then builds the screens menu items. Loading twice
        /// registers nothing new.
        /// </summary>
        internal void LoadComponents()
        {
            if (toolStripItems != null)
                return;
            List<ToolStripItem> items = new List<ToolStripItem>();
            string folder = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, ComponentsFolder);
            if (System.IO.Directory.Exists(folder))
            {
                foreach (string file in System.IO.Directory.GetFiles(folder, "*.dll"))
                {
                    try
                    {
                        Assembly assembly = Assembly.LoadFrom(file);
                        foreach (System.Type type in assembly.GetExportedTypes())
                        {
                            // Reflection reports interfaces as abstract, so this skips interfaces
                            // and abstract classes as well as any type not assignable to
                            // IExternalComponent.
                            if (type.IsAbstract || !typeof(IExternalComponent).IsAssignableFrom(type))
                                continue;
                            ConstructorInfo ctor = type.GetConstructor(System.Type.EmptyTypes);
                            if (ctor == null)
                                continue;
                            // A constructor that throws lands in the catch below, so the remaining
                            // types of that assembly are skipped, though components already added
                            // from it stay registered and keep their menu items.
                            IExternalComponent component = (IExternalComponent)ctor.Invoke(null);
                            componentConstructors[component] = ctor;
                            ToolStripMenuItem item = new ToolStripMenuItem(component.ComponentName);
                            if (component.IconImage != null)
                                item.Image = component.IconImage.ToBitmap();
                            item.Tag = component.ComponentName;
                            item.Click += new System.EventHandler(componentMenuItem_Click);
                            items.Add(item);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // A bad file is logged and skipped, and the loop carries on with the next
                        // DLL.
                        Utils.log("ComponentRegistry::LoadComponents " + file + ": " + ex.Message);
                    }
                }
            }
            toolStripItems = items.ToArray();
        }

        /// <summary>A new instance of the component named name (its panel ID), or null.</summary>
        internal IExternalComponent FindComponent(string name)
        {
            // Linear search by name over the sample instances; a name that no component reports
            // gives null.
            foreach (KeyValuePair<IExternalComponent, ConstructorInfo> pair in componentConstructors)
            {
                if (pair.Key.ComponentName == name)
                    return (IExternalComponent)pair.Value.Invoke(null);
            }
            return null;
        }

        private void componentMenuItem_Click(object sender, System.EventArgs e)
        {
            // Tag holds the component name set at load, which the trade panel takes as the panel
            // ID; with no trade panel instance the click does nothing.
            ToolStripItem item = (ToolStripItem)sender;
            if (com.bravoro.zendetro.controls.panels.TradePanel.TradePanelInstance != null)
                com.bravoro.zendetro.controls.panels.TradePanel.TradePanelInstance.ShowPanelByName((string)item.Tag, true, true);
        }
    }
}
