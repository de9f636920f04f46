using System.Collections.Generic;
using com.bravoro.zendetro.commons.external;
using System.Windows.Forms;
using PTLRuntime.Reasoning;
using System.Reflection;
using PTLCompilerServices;
using com.bravoro.zendetro.gui.component;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.commons;
using com.bravoro.zendetro.csharp;
using PTLRuntime.Shared;
using com.bravoro.zendetro.util;
using PTLCompilerServices.Debugger;
using PTLRuntime.Macros;
using com.bravoro.zendetro.commons.arrayaccess;
using com.bravoro.zendetro.cash.autobroker;
using PTLCompilerServices.DotNetDedugger;
using PTLCompilerServices.Serializers;
using com.bravoro.zendetro.commons.message.arrayaccess;
using com.bravoro.zendetro.cmdoption;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.chart.@lock;
using com.bravoro.zendetro.chart.indicators.gui.param;
using PTLRuntime.Protocol;
using com.bravoro.zendetro.commons.elements.inter;
using com.bravoro.zendetro.csharp.profEngine;
using com.bravoro.zendetro.csharp.profEngine.nativeclr;
using PTLCompilerServices.DotNetDedugger.OldDbg;
using com.bravoro.zendetro.error;
using com.bravoro.zendetro.csharp.profEngine.external;
namespace ExternalComponents
{
    /// <summary>
    /// Registry of external components, each keyed to the constructor used to build it.
    /// </summary>
    internal class ComponentRegistry
    {
        private Dictionary<IExternalComponent, ConstructorInfo> componentConstructors;
        /// <summary>
        /// Single shared registry, reached through GetInstance rather than by constructing one.
        /// </summary>
        private static ComponentRegistry instance;
        internal ToolStripItem[] toolStripItems;
        /// <summary>
        /// Protected so that callers go through GetInstance, and the constructor map exists before
        /// any component is registered.
        /// </summary>
        protected ComponentRegistry()
            : base()
        {
            this.componentConstructors = new Dictionary<IExternalComponent, ConstructorInfo>();
        }
    }
}
