using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace Caching
{
    /// <summary>
    /// Bridge to the functions of a native library ("dll.&lt;lib&gt;.&lt;func&gt;" in a script):
    /// each function is declared on first call as a P/Invoke method of an emitted type, with the
    /// parameter types of the arguments it gets and an Int (int) result.
    /// </summary>
    partial class DllEmitter
    {
        private Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        private void Initialize()
        {
            AssemblyName name = new AssemblyName("PTLImport_" + System.IO.Path.GetFileNameWithoutExtension(dllFile));
            AssemblyBuilder assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Run);
            moduleBuilder = assemblyBuilder.DefineDynamicModule(name.Name);
        }

        /// <summary>
        /// Calls the native function with the given arguments.
        /// </summary>
        internal object Invoke(string funcName, object[] args)
        {
            Type[] types = new Type[args.Length];
            string key = funcName;
            for (int i = 0; i < args.Length; i++)
            {
                types[i] = args[i] != null ? args[i].GetType() : typeof(IntPtr);
                key += "." + types[i].Name;
            }
            MethodInfo method;
            lock (methods)
            {
                if (!methods.TryGetValue(key, out method))
                {
                    typeBuilder = moduleBuilder.DefineType("Import" + methods.Count, TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed);
                    MethodBuilder pinvoke = typeBuilder.DefinePInvokeMethod(funcName, dllFile,
                        MethodAttributes.Public | MethodAttributes.Static | MethodAttributes.PinvokeImpl,
                        CallingConventions.Standard, typeof(int), types, CallingConvention.Winapi, CharSet.Auto);
                    pinvoke.SetImplementationFlags(pinvoke.GetMethodImplementationFlags() | MethodImplAttributes.PreserveSig);
                    builtType = typeBuilder.CreateType();
                    method = builtType.GetMethod(funcName);
                    methods[key] = method;
                }
            }
            return method.Invoke(instance, args);
        }
    }
}
