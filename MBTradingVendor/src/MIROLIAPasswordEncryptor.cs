/*
 * Turns a user password into the string returned by the COM method mirolia_encryptString, which is
 * activated late-bound by CLSID and invoked through reflection. On Windows, a failed first attempt
 * triggers a direct registration of mbdllcom.dll and one retry. If that also fails, or when not
 * running on Windows NT, the password comes back unchanged. The CLSID lives in a static field that
 * the MIROLIAComServerGuid property reads and replaces.
 */
namespace DalriRia {
    using System;
    using System.Runtime.InteropServices;

    // *****************************************************************************
    //    Encryptor of user passwords for GARRIVIKChannelFZR and GARRIVIKDealerClient
    // *****************************************************************************

    public class MIROLIAPasswordEncryptor {
        /// <summary>
        /// CLSID of the COM server that supplies mirolia_encryptString; the MIROLIAComServerGuid property
        /// can replace it before the next encryption call.
        /// </summary>
        private static string g = "46A75BC3-C93A-4B84-A095-7199004105B3";

        /// <summary>
        /// Private constructor: the class is used only through its static members.
        /// </summary>
        private MIROLIAPasswordEncryptor() {
        }

        // ***************************************************************************
        //  Fix for Vista - RenewDLLRegistration
        // ***************************************************************************

        [DllImport("mbdllcom.dll")]
        private static extern int DllRegisterServer();

        /// <summary>
        /// Re-registers mbdllcom.dll silently with regsvr32 and waits at most 5000 ms; any failure
        /// to start the process is ignored.
        /// </summary>
        private static void RenewDLLRegistration() {
            try {
                System.Diagnostics.ProcessStartInfo startInfo =
                    new System.Diagnostics.ProcessStartInfo("regsvr32.exe", "/s mbdllcom.dll");

                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                proc.StartInfo = startInfo;
                proc.Start();
                proc.WaitForExit(5000);
            }
            catch (Exception) {
            }
        }

        // ***************************************************************************
        //    Fields and properties
        // ***************************************************************************

        public static string MIROLIAComServerGuid {
            get { return g; }
            // The new value is parsed only at the next EncryptPassCOM call; a string that is not a
            // valid GUID makes both attempts fail there, so passwords are returned unchanged.
            set { g = value; }
        }

        // **********************************************************************************************
        //      Service functions
        // **********************************************************************************************

        public static string EncryptPassCOM(string pass) {
            // Without Windows there is no COM server to activate: the password goes as typed.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return pass;
            try {
                // Non-direct call

                Guid serverGuid = new Guid(g);
                // GetTypeFromCLSID yields a type even for an unregistered CLSID; in that case
                // activation fails in CreateInstance, which sends control to the catch block.
                Type type = System.Type.GetTypeFromCLSID(serverGuid);
                object MBObject = System.Activator.CreateInstance(type);
                Type MBType = MBObject.GetType();
                pass = (String) MBType.InvokeMember("mirolia_encryptString", 
                    System.Reflection.BindingFlags.InvokeMethod, null, MBObject, new object[] {pass});
                // The COM reference is released at once rather than left for the garbage
                // collector.
                Marshal.ReleaseComObject(MBObject);
            }
            catch (Exception) {
                try {
                    // Vista - fix.

                    DllRegisterServer();

                    Guid serverGuid = new Guid(g);
                    Type type = System.Type.GetTypeFromCLSID(serverGuid);
                    object MBObject = System.Activator.CreateInstance(type);
                    Type MBType = MBObject.GetType();
                    pass = (String)MBType.InvokeMember("mirolia_encryptString",
                        System.Reflection.BindingFlags.InvokeMethod, null, MBObject, new object[] { pass });
                    Marshal.ReleaseComObject(MBObject);
                }
                catch (Exception) {
                }
            }

            // Holds the encrypted text if either attempt succeeded, otherwise the original
            // argument.
            return pass;
        }
    }
}
