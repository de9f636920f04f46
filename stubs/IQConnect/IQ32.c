/* Stand-in for the native IQ32.dll client library that IQFeedVendor calls through P/Invoke
   (NativeMethods): it keeps the status callback and the auto-login user and password, and on
   RegisterClientApp logs in to the IQConnect stand-in's admin port (127.0.0.1, port 9300 as IQConnect's,
   or $IQCONNECT_ADMIN_PORT), which opens the feed ports only for its user and password. The answer goes
   to the callback as status 0 (connection), value 0 (connected) or 1 (not connected). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <arpa/inet.h>
#include <netinet/in.h>
#include <sys/socket.h>

typedef void (*status_callback)(int type, int value);

static status_callback callback;
static char user[256], password[256];
static int registered;

void SetCallbackFunction(status_callback function) { callback = function; }

void SetAutoLogin(const char *login, const char *pass)
{
    snprintf(user, sizeof(user), "%s", login ? login : "");
    snprintf(password, sizeof(password), "%s", pass ? pass : "");
}

void ClearAutoLogin(void) { user[0] = password[0] = 0; }

/* Sends the login to the admin port and reads the answer line; 1 when it is "S,CONNECTED". */
static int Login(const char *product, const char *version)
{
    const char *env = getenv("IQCONNECT_ADMIN_PORT");
    struct sockaddr_in address;
    char request[1024], answer[256];
    int s, n, got = 0;
    memset(&address, 0, sizeof(address));
    address.sin_family = AF_INET;
    address.sin_port = htons(env ? atoi(env) : 9300);
    address.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if ((s = socket(AF_INET, SOCK_STREAM, 0)) < 0)
        return 0;
    if (connect(s, (struct sockaddr *)&address, sizeof(address)) < 0)
    {
        close(s);
        return 0;
    }
    n = snprintf(request, sizeof(request), "S,REGISTER CLIENT APP,%s,%s\r\nS,SET LOGINID,%s\r\nS,SET PASSWORD,%s\r\nS,CONNECT\r\n",
                 product ? product : "", version ? version : "", user, password);
    if (send(s, request, n, 0) == n)
        while (got < (int)sizeof(answer) - 1 && (n = recv(s, answer + got, sizeof(answer) - 1 - got, 0)) > 0)
        {
            got += n;
            answer[got] = 0;
            if (strchr(answer, '\n'))
                break;
        }
    answer[got] = 0;
    close(s);
    return strncmp(answer, "S,CONNECTED", 11) == 0;
}

int RegisterClientApp(int window, const char *product, const char *key, const char *version)
{
    int connected;
    (void)window; (void)key;
    registered = 1;
    connected = Login(product, version);
    if (callback)
        callback(0, connected ? 0 : 1);
    return 1;
}

void RemoveClientApp(int window)
{
    (void)window;
    registered = 0;
}
