/*
 * Holds one shared ResourceManager for DDE resources, which the static constructor builds once
 * over the executing assembly.
 */
using System.Resources;
using System.Reflection;

namespace com.bravoro.zendetro.export.Dde { 
		internal sealed class DdeResource {
    
				private static ResourceManager 
            resourceManager;

				static DdeResource() {
						Assembly assembly = Assembly.GetExecutingAssembly();
						resourceManager = new ResourceManager("dataLayer.Dde.DdeResource", assembly);
				}
		}
}
