/*
 * Callback signatures for a critical shutdown notice, an indexed health state change, and messages
 * raised by the permission server.
 */
namespace DalriRia
{
    public delegate void CriticalShutdownDelegate();
    public delegate void HealthDelegate(int index, int state);
    public delegate void MIROLIAPermissionServerMessageEvent(MIROLIAPermissionServer sender, string msgCode, string message);
}
