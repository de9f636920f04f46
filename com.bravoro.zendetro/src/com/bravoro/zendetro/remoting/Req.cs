/*
 * Serializable record carrying an assembly name, a type name and constructor arguments, all set by
 * its internal constructor.
 */
using System;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Messaging;

namespace com.bravoro.zendetro.remoting {
    [Serializable]
    internal class Req {
        internal string assemblyName, typeName;
        internal object[] ctorArgs;
        internal Req(string assemblyName, string typeName, object[] args) {
            this.assemblyName = assemblyName;
            this.typeName = typeName;
            ctorArgs = args;
        }
    }
}
