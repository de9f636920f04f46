/* Stand-in for the native IQ32.dll client library that 013 (IQFeed vendor) calls through P/Invoke
   (NativeMethods): it keeps the status callback, the auto-login user and the registration, and reports
   the registration to the callback as status 0 (connected), value 0. */
#include <string.h>

typedef void (*status_callback)(int type, int value);

static status_callback callback;
static char user[256];
static int registered;

void SetCallbackFunction(status_callback function) { callback = function; }

void SetAutoLogin(const char *login, const char *password)
{
    (void)password;
    strncpy(user, login ? login : "", sizeof(user) - 1);
}

void ClearAutoLogin(void) { user[0] = 0; }

int RegisterClientApp(int window, const char *product, const char *key, const char *version)
{
    (void)window; (void)product; (void)key; (void)version;
    registered = 1;
    if (callback)
        callback(0, 0);
    return 1;
}

void RemoveClientApp(int window)
{
    (void)window;
    registered = 0;
}
