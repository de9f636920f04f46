/*
 * Holds the output file name and the builder, built type and instance references; the constructor
 * sets the name before calling Initialize, so it is in place when Initialize runs.
 */
using System;
using System.Reflection.Emit;
using System.Windows.Forms;
using PTLRuntime.Shared;

namespace Caching
{
    partial class DllEmitter
    {
        private string dllFile = null;
        private ModuleBuilder moduleBuilder = null;
        private TypeBuilder typeBuilder = null;
        private Type builtType = null;
        private object instance = null;

        public DllEmitter(string dllFile)
        {
            this.dllFile = dllFile;
            Initialize();
        }
    }
}
