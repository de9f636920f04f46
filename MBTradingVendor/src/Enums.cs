/*
 * Plain enumerations: one header kind for history requests, and the result codes of a login or
 * logout attempt.
 */
namespace DalriRia
{
    public enum HeaderType
    {
        HistoryRequest = 0
    }

    public enum LoginResult
    {
        OK = 0,
        InvalidPassword = 1,
        AlreadyConnected = 2,
        ComObjectNotRegistered = 3,
        LoginInvokeError = 4,
        NotConnected = 5,
        LogoutError = 6
    }

}
