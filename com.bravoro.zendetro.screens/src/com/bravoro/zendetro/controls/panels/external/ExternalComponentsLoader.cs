/*
 * Static entry point that triggers the component registry's one-time load of external component
 * assemblies.
 */
using com.bravoro.zendetro.commons.external;
using com.bravoro.zendetro.util;
using PTLRuntime;
namespace com.bravoro.zendetro.controls.panels.external
{
    public class ExternalComponentsLoader
    {
        public static void Load()
        {
            ExternalComponents.ComponentRegistry.GetInstance().LoadComponents();
        }
    }
}
