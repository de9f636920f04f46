/*
 * Names numeric logon status codes, each pinned to an explicit integer so values survive
 * reordering.
 */
namespace PATSVendor.Modules.Api.Connect.Constants
{
    enum LogonStatus
    {
        ptLogonFailed = 0,
        ptLogonSucceeded = 1,
        ptForcedOut = 2,
        ptObsoleteVers = 3,
        ptWrongEnv = 4,
        ptDatabaseErr = 5,
        ptInvalidUser = 6,
        ptInvalidPwd = 7,
        ptInvalidAppl = 8,
        ptLoggedOn = 9,
        /// <summary>
        /// Sits outside the contiguous 0 to 9 range, so range checks must allow for it.
        /// </summary>
        ptInvalidLogonState = 99
    }
}
