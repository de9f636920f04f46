/* Stand-in for the native TD Ameritrade API library (TAPILib.dll) that AmeritradeVendor calls
   through DortaDor.TAPILibInvoke: sessions with their callbacks, login site and credentials, start/stop,
   level 1 subscriptions. It talks a plain line protocol to the stand-in AmeritradeServer on 127.0.0.1:
     client: "LOGIN user password", "SUB symbols service", "UNSUB symbols service", "LOGOUT"
     server: "STATUS old new" (StreamStatus codes: 3 login failed, 4 logged in); the server's close of a
             logged-in session closes the socket and gives the status callback 7 (connection died),
             "QUOTE symbol bid ask last high low open prevclose volume bidsize asksize lastsize seconds"
   A quote is handed to the level 1 callback (dictionary id 13) as the record Fun.getL1Message reads.
     client: "ORDER mode request" (the vendor's key=value~ request)
     server: "REPLY text" (the submit reply), then
             "OSTATE account order quantity symbol side kind duration price active" (an order's state,
             handed to the orders callback, dictionary id 6, as the order record OnOrder reads)
     client: "CHART symbol minutes days", "CHARTRANGE symbol yyyyMMdd yyyyMMdd DAILY|WEEKLY|MONTHLY"
     server: "BARS open,high,low,close,volume,second,day;..." (oldest first; the bars become a data map)
     client: "SUB symbols 7" (level 2), "SUB *ALL* 5" (news), "CHAIN symbol" (option chain)
     server: "DEPTH symbol mmid,price,size,ms;...|..." (bids|asks, to the depth callback, id 19),
             "NEWS symbol id seconds source|headline|link" (to the news callback, id 4),
             "CHAINDATA symbol option,C|P,yyyyMMdd,strike;..." (to the option chain callback, id 23)
     client: "ACCOUNTS", "ASTATE account", "AINFO account"   server: "ANSWER ..." (the account list, the
             account's state record, its balance record and positions as a data map)
     client: "BALANCES account", "LASTORDERS account"
     server: "BALANCE account cash longvalue shortvalue" (to the balance callback, id 14),
             "POSITIONS account count symbol,LONG|SHORT,price,quantity;..." (to the positions callback, id 5),
             "OSTATE ..." of each of the account's orders (to the orders callback, id 6) */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include <pthread.h>
#include <sys/socket.h>
#include <netinet/in.h>
#include <arpa/inet.h>

#define MAX_SESSIONS 16
#define MAX_DICT 32
#define MAX_LINE 65536

typedef void (*status_cb)(int dictId, int session, int oldStatus, int newStatus);
typedef void (*record_cb)(int dictId, int session, void *record);
typedef void (*orders_cb)(int dictId, int session, int count, void *orders, int fillCount, void *fills);
typedef void (*depth_cb)(int dictId, int session, const char *symbol, int bidCount, int askCount, void *bids, void *asks, void *imbalance);
typedef void (*news_cb)(int dictId, int session, const char *symbol, int count, void *news, const char *error);
typedef void (*data_cb)(int dictId, int session, const char *name, int count, void *data);
typedef void (*count_cb)(int dictId, int session, int count, void *records);

typedef struct
{
    int used, fd, loggedIn;
    char host[256];
    int port;
    char user[128], password[128];
    void *callbacks[MAX_DICT];
    pthread_mutex_t sendLock;
    pthread_mutex_t replyLock;
    pthread_cond_t replied;
    char reply[1280];
    int hasReply;
    char bars[MAX_LINE];
    int hasBars;
    int mapCount, mapIntraday, mapId;
    double *map;
    char answer[MAX_LINE];
    int hasAnswer;
    pthread_mutex_t askLock;
    unsigned char *positionMap;
    int positionMapId, positionCount;
} session_t;

static session_t sessions[MAX_SESSIONS];
static pthread_mutex_t tableLock = PTHREAD_MUTEX_INITIALIZER;

static session_t *get(int id) { return id > 0 && id < MAX_SESSIONS && sessions[id].used ? &sessions[id] : NULL; }

static int send_line(session_t *s, const char *text)
{
    if (s->fd < 0)
        return -1;
    pthread_mutex_lock(&s->sendLock);
    size_t length = strlen(text);
    int ok = send(s->fd, text, length, MSG_NOSIGNAL) == (ssize_t)length && send(s->fd, "\n", 1, MSG_NOSIGNAL) == 1;
    pthread_mutex_unlock(&s->sendLock);
    return ok ? 0 : -1;
}

int TAPI_New(int version)
{
    (void)version;
    pthread_mutex_lock(&tableLock);
    for (int i = 1; i < MAX_SESSIONS; i++)
        if (!sessions[i].used)
        {
            memset(&sessions[i], 0, sizeof(session_t));
            sessions[i].used = 1;
            sessions[i].fd = -1;
            sessions[i].port = 443;
            pthread_mutex_init(&sessions[i].sendLock, NULL);
            pthread_mutex_init(&sessions[i].replyLock, NULL);
            pthread_mutex_init(&sessions[i].askLock, NULL);
            pthread_cond_init(&sessions[i].replied, NULL);
            pthread_mutex_unlock(&tableLock);
            return i;
        }
    pthread_mutex_unlock(&tableLock);
    return -2;
}

void SetUserName(int session, const char *user) { (void)session; (void)user; }
int TAPI_AddSession(int session, int type, int flags) { (void)type; (void)flags; return get(session) ? 1 : -1; }

void RegisterSubscriber(int session, int handle, int dictId, void *callback)
{
    session_t *s = get(session);
    (void)handle;
    if (s && dictId >= 0 && dictId < MAX_DICT)
        s->callbacks[dictId] = callback;
}

void UnregisterSubscriber(int session, int handle, int dictId)
{
    session_t *s = get(session);
    (void)handle;
    (void)dictId;
    if (s)
        memset(s->callbacks, 0, sizeof(s->callbacks));
}

void TerminateSession(int session)
{
    session_t *s = get(session);
    if (s && s->fd < 0)
        s->used = 0;
}

int SetLoginSite(int session, const char *site)
{
    session_t *s = get(session);
    if (!s)
        return -1;
    snprintf(s->host, sizeof(s->host), "%s", site ? site : "");
    char *colon = strchr(s->host, ':');
    if (colon)
    {
        *colon = 0;
        s->port = atoi(colon + 1);
    }
    return 0;
}

int SetLoginInfo(int session, const char *login, const char *password)
{
    session_t *s = get(session);
    if (!s)
        return -1;
    snprintf(s->user, sizeof(s->user), "%s", login ? login : "");
    snprintf(s->password, sizeof(s->password), "%s", password ? password : "");
    return 0;
}

int SetProxy(int session, const char *httpHost, int httpPort, const char *sslHost, int sslPort, const char *user, const char *password, int ntlm)
{
    (void)httpHost; (void)httpPort; (void)sslHost; (void)sslPort; (void)user; (void)password; (void)ntlm;
    return get(session) ? 0 : -1;
}

static double number(char **fields, int count, int i) { return i < count ? atof(fields[i]) : 0; }

static void on_quote(session_t *s, int session, char **f, int count)
{
    unsigned char record[512];
    int64_t have = 0x01 | 0x02 | 0x04 | 0x08 | 0x10 | 0x20 | 0x40 | 0x800 | 0x1000 | 0x2000 | 0x4000 | 0x80000;
    double prices[7];
    int64_t volume = (int64_t)number(f, count, 9);
    int32_t sizes[3] = { (int32_t)number(f, count, 10), (int32_t)number(f, count, 11), (int32_t)number(f, count, 12) };
    time_t now = count > 13 ? (time_t)atoll(f[13]) : time(NULL);
    int32_t seconds = (int32_t)(now % 86400), days = (int32_t)(now / 86400);
    memset(record, 0, sizeof(record));
    strncpy((char *)record, f[1], 31);
    memcpy(record + 32, &have, 8);
    for (int i = 0; i < 7; i++)
        prices[i] = number(f, count, 2 + i);
    /* bid, ask, last, high, low at 48..80; open and previous close are 96 and 88 */
    memcpy(record + 48, &prices[0], 8);
    memcpy(record + 56, &prices[1], 8);
    memcpy(record + 64, &prices[2], 8);
    memcpy(record + 72, &prices[3], 8);
    memcpy(record + 80, &prices[4], 8);
    memcpy(record + 96, &prices[5], 8);
    memcpy(record + 88, &prices[6], 8);
    memcpy(record + 132, &volume, 8);
    memcpy(record + 140, sizes, 12);
    memcpy(record + 164, &seconds, 4);
    memcpy(record + 172, &days, 4);
    record_cb cb = (record_cb)s->callbacks[13];
    if (cb)
        cb(13, session, record);
}

static void put_text(unsigned char *record, int offset, int size, const char *text)
{
    if (strcmp(text, "-") != 0)
        strncpy((char *)record + offset, text, size - 1);
}

/* "OSTATE account order quantity symbol side kind duration price active filled averageprice": one order
   as the record OnOrder reads (the 768-byte order layout of the global QuoteRecord). */
static void on_order_state(session_t *s, int session, char **f, int count)
{
    unsigned char record[768];
    char updated[32];
    time_t now = time(NULL);
    if (count < 10)
        return;
    double quantity = atof(f[3]), price = atof(f[8]), filled = number(f, count, 10), average = number(f, count, 11);
    int32_t active = atoi(f[9]);
    memset(record, 0, sizeof(record));
    put_text(record, 0, 32, f[1]);
    put_text(record, 32, 32, f[2]);
    memcpy(record + 128, &active, 4);
    memcpy(record + 132, &active, 4);
    memcpy(record + 392, &quantity, 8);
    memcpy(record + 400, &price, 8);
    memcpy(record + 408, &price, 8);
    memcpy(record + 676, &filled, 8);
    put_text(record, 684, 32, f[4]);
    put_text(record, 716, 4, f[5]);
    put_text(record, 720, 4, f[6]);
    put_text(record, 724, 4, f[7]);
    put_text(record, 728, 8, "auto");
    memcpy(record + 736, &average, 8);
    strftime(updated, sizeof(updated), "%Y%m%d%H%M%S", gmtime(&now));
    put_text(record, 744, 20, updated);
    orders_cb cb = (orders_cb)s->callbacks[6];
    if (cb)
        cb(6, session, 1, record, 0, NULL);
}

/* "DEPTH symbol mmid,price,size,ms;...|mmid,price,size,ms;...": the book as two arrays of 20-byte
   entries (4-character market maker, price, size, milliseconds of the day). */
static int book_side(char *text, unsigned char *out, int capacity)
{
    int n = 0;
    char *save = NULL;
    for (char *e = strtok_r(text, ";", &save); e && n < capacity; e = strtok_r(NULL, ";", &save))
    {
        char mmid[8] = { 0 };
        double price;
        int32_t size, ms;
        if (sscanf(e, "%4[^,],%lf,%d,%d", mmid, &price, &size, &ms) != 4)
            continue;
        memset(out + n * 20, 0, 20);
        memcpy(out + n * 20, mmid, 4);
        memcpy(out + n * 20 + 4, &price, 8);
        memcpy(out + n * 20 + 12, &size, 4);
        memcpy(out + n * 20 + 16, &ms, 4);
        n++;
    }
    return n;
}

static void on_depth(session_t *s, int session, char *line)
{
    unsigned char bids[20 * 64], asks[20 * 64];
    char symbol[64];
    int offset = 0;
    if (sscanf(line, "DEPTH %63s %n", symbol, &offset) != 1 || offset == 0)
        return;
    char *bar = strchr(line + offset, '|');
    if (!bar)
        return;
    *bar = 0;
    int bidCount = book_side(line + offset, bids, 64), askCount = book_side(bar + 1, asks, 64);
    depth_cb cb = (depth_cb)s->callbacks[19];
    if (cb)
        cb(19, session, symbol, bidCount, askCount, bids, asks, NULL);
}

/* "NEWS symbol id seconds source|headline|link": one 828-byte news record (id 24, headline 256, time,
   source 32, link 512). */
static void on_news(session_t *s, int session, char *line)
{
    unsigned char record[828];
    char symbol[64], id[64], source[64];
    int32_t seconds;
    int offset = 0;
    if (sscanf(line, "NEWS %63s %63s %d %n", symbol, id, &seconds, &offset) != 3 || offset == 0)
        return;
    char *headline = strchr(line + offset, '|');
    char *link = headline ? strchr(headline + 1, '|') : NULL;
    if (!link)
        return;
    *headline++ = 0;
    *link++ = 0;
    snprintf(source, sizeof(source), "%s", line + offset);
    memset(record, 0, sizeof(record));
    put_text(record, 0, 24, id);
    put_text(record, 24, 256, headline);
    memcpy(record + 280, &seconds, 4);
    put_text(record, 284, 32, source);
    put_text(record, 316, 512, link);
    news_cb cb = (news_cb)s->callbacks[4];
    if (cb)
        cb(4, session, symbol, 1, record, "");
}

/* "CHAINDATA symbol option,C|P,yyyyMMdd,strike;...": the chain as 228-byte option records (symbol 8,
   call/put 4, expiry 12, then the strike at 32). */
static void on_chain(session_t *s, int session, char *line)
{
    static unsigned char records[228 * 256];
    char symbol[64];
    int offset = 0, count = 0;
    if (sscanf(line, "CHAINDATA %63s %n", symbol, &offset) < 1)
        return;
    char *save = NULL;
    for (char *e = offset ? strtok_r(line + offset, ";", &save) : NULL; e && count < 256; e = strtok_r(NULL, ";", &save))
    {
        char option[16], side[4], expiry[16];
        double strike;
        if (sscanf(e, "%15[^,],%3[^,],%15[^,],%lf", option, side, expiry, &strike) != 4)
            continue;
        unsigned char *r = records + count * 228;
        memset(r, 0, 228);
        put_text(r, 0, 8, option);
        put_text(r, 8, 4, side);
        put_text(r, 12, 12, expiry);
        memcpy(r + 32, &strike, 8);
        count++;
    }
    data_cb cb = (data_cb)s->callbacks[23];
    if (cb)
        cb(23, session, symbol, count, records);
}

/* "account cash longvalue shortvalue" as the 772-byte balance record: title, flags, fifty values (cash
   balance 1, long stock 5, account value 15, short stock 23, margin equity 29, cash for withdrawal 43,
   option, stock and day trading buying power 47-49, funds for trading 50), notes. */
static int fill_balance(unsigned char *block, const char *text)
{
    char account[64];
    double cash, longValue, shortValue;
    memset(block, 0, 772);
    if (sscanf(text, "%63s %lf %lf %lf", account, &cash, &longValue, &shortValue) != 4)
        return 0;
    double equity = cash + longValue - shortValue;
    double values[51] = { 0 };
    values[1] = cash;
    values[5] = longValue;
    values[15] = equity;
    values[23] = shortValue;
    values[29] = equity;
    values[43] = cash > 0 ? cash : 0;
    values[47] = equity;
    values[48] = 2 * equity - longValue - shortValue;
    values[49] = 4 * equity - longValue - shortValue;
    values[50] = equity;
    put_text(block, 0, 32, account);
    for (int i = 1; i <= 50; i++)
        memcpy(block + 52 + (i - 1) * 8, &values[i], 8);
    return 1;
}

/* "count symbol,LONG|SHORT,price,quantity;..." as 256-byte position records (account, symbol, side,
   price at 200, quantity at 208); returns the count. */
static int fill_positions(unsigned char **records, const char *account, char *text)
{
    int count = atoi(text), n = 0;
    char *save = NULL, *list = strchr(text, ' ');
    *records = calloc(count > 0 ? count : 1, 256);
    for (char *e = list ? strtok_r(list + 1, ";", &save) : NULL; e && n < count; e = strtok_r(NULL, ";", &save))
    {
        char symbol[32], side[16];
        double price, quantity;
        if (sscanf(e, "%31[^,],%15[^,],%lf,%lf", symbol, side, &price, &quantity) != 4)
            continue;
        unsigned char *r = *records + n * 256;
        put_text(r, 0, 32, account);
        put_text(r, 32, 32, symbol);
        put_text(r, 96, 64, side);
        memcpy(r + 200, &price, 8);
        memcpy(r + 208, &quantity, 8);
        n++;
    }
    return n;
}

static void on_balance(session_t *s, int session, char *line)
{
    unsigned char block[772];
    if (!fill_balance(block, line + 8))
        return;
    count_cb cb = (count_cb)s->callbacks[14];
    if (cb)
        ((void (*)(int, int, void *))cb)(14, session, block);
}

static void on_positions(session_t *s, int session, char *line)
{
    unsigned char *records;
    char account[64];
    int offset = 0;
    if (sscanf(line, "POSITIONS %63s %n", account, &offset) != 1 || offset == 0)
        return;
    int count = fill_positions(&records, account, line + offset);
    count_cb cb = (count_cb)s->callbacks[5];
    if (cb)
        cb(5, session, count, records);
    free(records);
}

static void *reader(void *arg)
{
    int session = (int)(intptr_t)arg;
    session_t *s = &sessions[session];
    int fd = s->fd;
    static __thread char buffer[MAX_LINE];
    int length = 0;
    for (;;)
    {
        char *end;
        while (!(end = memchr(buffer, '\n', length)))
        {
            ssize_t n = recv(fd, buffer + length, sizeof(buffer) - 1 - length, 0);
            if (n <= 0)
            {
                status_cb cb = (status_cb)s->callbacks[10];
                int lost = s->loggedIn;
                s->loggedIn = 0;
                if (lost)
                {
                    s->fd = -1;
                    close(fd);
                    if (cb)
                        cb(10, session, 4, 7);
                }
                return NULL;
            }
            length += n;
        }
        *end = 0;
        if (strncmp(buffer, "REPLY ", 6) == 0)
        {
            pthread_mutex_lock(&s->replyLock);
            snprintf(s->reply, sizeof(s->reply), "%s", buffer + 6);
            s->hasReply = 1;
            pthread_cond_broadcast(&s->replied);
            pthread_mutex_unlock(&s->replyLock);
            buffer[0] = 0;
        }
        else if (strncmp(buffer, "ANSWER", 6) == 0)
        {
            pthread_mutex_lock(&s->replyLock);
            snprintf(s->answer, sizeof(s->answer), "%s", buffer[6] ? buffer + 7 : "");
            s->hasAnswer = 1;
            pthread_cond_broadcast(&s->replied);
            pthread_mutex_unlock(&s->replyLock);
            buffer[0] = 0;
        }
        else if (strncmp(buffer, "DEPTH ", 6) == 0 || strncmp(buffer, "NEWS ", 5) == 0 || strncmp(buffer, "CHAINDATA ", 10) == 0 ||
                 strncmp(buffer, "BALANCE ", 8) == 0 || strncmp(buffer, "POSITIONS ", 10) == 0)
        {
            if (buffer[0] == 'D')
                on_depth(s, session, buffer);
            else if (buffer[0] == 'N')
                on_news(s, session, buffer);
            else if (buffer[0] == 'C')
                on_chain(s, session, buffer);
            else if (buffer[0] == 'B')
                on_balance(s, session, buffer);
            else
                on_positions(s, session, buffer);
            buffer[0] = 0;
        }
        else if (strncmp(buffer, "BARS ", 5) == 0)
        {
            pthread_mutex_lock(&s->replyLock);
            snprintf(s->bars, sizeof(s->bars), "%s", buffer + 5);
            s->hasBars = 1;
            pthread_cond_broadcast(&s->replied);
            pthread_mutex_unlock(&s->replyLock);
            buffer[0] = 0;
        }
        char *fields[16];
        int count = 0;
        char *save = NULL;
        for (char *t = strtok_r(buffer, " ", &save); t && count < 16; t = strtok_r(NULL, " ", &save))
            fields[count++] = t;
        if (count == 3 && strcmp(fields[0], "STATUS") == 0)
        {
            int oldStatus = atoi(fields[1]), newStatus = atoi(fields[2]);
            s->loggedIn = newStatus == 4;
            status_cb cb = (status_cb)s->callbacks[10];
            if (cb)
                cb(10, session, oldStatus, newStatus);
        }
        else if (count >= 2 && strcmp(fields[0], "QUOTE") == 0)
            on_quote(s, session, fields, count);
        else if (count >= 2 && strcmp(fields[0], "OSTATE") == 0)
            on_order_state(s, session, fields, count);
        int used = end - buffer + 1;
        memmove(buffer, buffer + used, length - used);
        length -= used;
    }
}

int Start(int session)
{
    session_t *s = get(session);
    struct sockaddr_in to;
    char line[300];
    pthread_t thread;
    if (!s)
        return -1;
    memset(&to, 0, sizeof(to));
    to.sin_family = AF_INET;
    to.sin_port = htons((unsigned short)s->port);
    if (inet_pton(AF_INET, s->host, &to.sin_addr) != 1)
        return -4;
    s->fd = socket(AF_INET, SOCK_STREAM, 0);
    if (s->fd < 0 || connect(s->fd, (struct sockaddr *)&to, sizeof(to)) != 0)
    {
        if (s->fd >= 0)
            close(s->fd);
        s->fd = -1;
        return -4;
    }
    snprintf(line, sizeof(line), "LOGIN %s %s", s->user, s->password);
    send_line(s, line);
    pthread_create(&thread, NULL, reader, (void *)(intptr_t)session);
    pthread_detach(thread);
    return 0;
}

int IsLoggedIn(int session)
{
    session_t *s = get(session);
    return s && s->loggedIn;
}

int LogoutX(int session)
{
    session_t *s = get(session);
    if (!s)
        return -1;
    s->loggedIn = 0;
    send_line(s, "LOGOUT");
    return 0;
}

int Stop(int session)
{
    session_t *s = get(session);
    if (!s)
        return -1;
    if (s->fd >= 0)
    {
        shutdown(s->fd, SHUT_RDWR);
        close(s->fd);
    }
    s->fd = -1;
    s->loggedIn = 0;
    return 0;
}

static void request(int session, const char *verb, const char *symbols, int service)
{
    session_t *s = get(session);
    char line[1024];
    if (!s)
        return;
    snprintf(line, sizeof(line), "%s %s %d", verb, symbols, service);
    send_line(s, line);
}

void Subscribe(int session, int handle, const char *symbols, int service) { (void)handle; request(session, "SUB", symbols, service); }
void Unsubscribe(int session, int handle, const char *symbols, int service) { (void)handle; request(session, "UNSUB", symbols, service); }

/* The chain comes back through the option chain callback (CHAINDATA). Symbol lists are not kept here. */
void RequestOptionChain(int session, int handle, const char *symbol, const char *options)
{
    session_t *s = get(session);
    char line[256];
    (void)handle; (void)options;
    if (!s)
        return;
    snprintf(line, sizeof(line), "CHAIN %s", symbol);
    send_line(s, line);
}
void RequestSubscribeSymbol(int session, int handle, const char *symbols) { (void)session; (void)handle; (void)symbols; }
void RequestSubscribeSymbolByAccount(int session, const char *account, const char *symbols) { (void)session; (void)account; (void)symbols; }

/* Sends a request and waits (5 s at most) for the server's "ANSWER ..." line, copied into answer.
   Returns 0 when it came. */
static int ask(session_t *s, const char *line, char *answer, int capacity)
{
    struct timespec until;
    int result = -1;
    if (!s || !s->loggedIn)
        return -1;
    pthread_mutex_lock(&s->askLock);
    pthread_mutex_lock(&s->replyLock);
    s->hasAnswer = 0;
    pthread_mutex_unlock(&s->replyLock);
    if (send_line(s, line) == 0)
    {
        clock_gettime(CLOCK_REALTIME, &until);
        until.tv_sec += 5;
        pthread_mutex_lock(&s->replyLock);
        while (!s->hasAnswer && pthread_cond_timedwait(&s->replied, &s->replyLock, &until) == 0)
            ;
        if (s->hasAnswer)
        {
            snprintf(answer, capacity, "%s", s->answer);
            result = 0;
        }
        pthread_mutex_unlock(&s->replyLock);
    }
    pthread_mutex_unlock(&s->askLock);
    return result;
}

/* The accounts of the logged-in user, comma-separated. */
void RequestAccountList(int session, char *accounts, int capacity)
{
    if (capacity > 0)
        accounts[0] = 0;
    ask(get(session), "ACCOUNTS", accounts, capacity);
}

/* The 244-byte account state record: account id, user, authorizations (level 1 and 2, margin, option and
   stock trading, streaming news), timeout, professional code, option level, customer name. */
void RequestAccountStateByAccountID(int session, const char *account, void *state)
{
    unsigned char *r = state;
    char line[128], answer[512], id[64] = "", user[64] = "", customer[64] = "";
    int32_t yes = 1, timeout = 30;
    memset(state, 0, 244);
    snprintf(line, sizeof(line), "ASTATE %s", account);
    if (ask(get(session), line, answer, sizeof(answer)) != 0 || sscanf(answer, "%63s %63s %63s", id, user, customer) != 3)
        return;
    put_text(r, 0, 32, id);
    put_text(r, 32, 64, user);
    memcpy(r + 96, &yes, 4);
    memcpy(r + 116, &yes, 4);
    memcpy(r + 120, &yes, 4);
    memcpy(r + 124, &yes, 4);
    memcpy(r + 144, &timeout, 4);
    memcpy(r + 148, &yes, 4);
    memcpy(r + 156, &yes, 4);
    memcpy(r + 160, &yes, 4);
    put_text(r, 164, 4, "N");
    put_text(r, 168, 8, "L2");
    put_text(r, 176, 32, customer);
}

/* The balance record of the account; its positions become a data map (mapId) read by
   GetCandleDataFromDataMap. Returns the position count, -1 when the account is unknown. */
int RequestAccountInfoByAccountID(int session, const char *account, int *mapId, void *info)
{
    session_t *s = get(session);
    char line[128];
    static char answer[MAX_LINE];
    *mapId = 0;
    memset(info, 0, 772);
    snprintf(line, sizeof(line), "AINFO %s", account);
    if (ask(s, line, answer, sizeof(answer)) != 0 || !fill_balance(info, answer))
        return -1;
    char *positions = strchr(answer, ' ');
    for (int i = 0; positions && i < 3; i++)
        positions = strchr(positions + 1, ' ');
    if (!positions)
        return -1;
    pthread_mutex_lock(&s->replyLock);
    free(s->positionMap);
    int count = s->positionCount = fill_positions(&s->positionMap, account, positions + 1);
    *mapId = s->positionMapId = ++s->mapId;
    pthread_mutex_unlock(&s->replyLock);
    return count;
}

/* Both answer through the callbacks: BALANCE and POSITIONS, then the orders' OSTATE. */
void RequestBalancesAndPositions(int session, const char *account)
{
    session_t *s = get(session);
    char line[128];
    if (!s)
        return;
    snprintf(line, sizeof(line), "BALANCES %s", account);
    send_line(s, line);
}

void RequestLastOrderStatus(int session, const char *account)
{
    session_t *s = get(session);
    char line[128];
    if (!s)
        return;
    snprintf(line, sizeof(line), "LASTORDERS %s", account);
    send_line(s, line);
}

/* Asks the server for bars and waits (5 s at most) for "BARS o,h,l,c,volume,second,day;...": they are
   kept as the session's data map, read out by GetCandleDataFromDataMap. Returns the bar count. */
static int chart(int session, const char *line, int intraday, int *offsetId)
{
    session_t *s = get(session);
    struct timespec until;
    int count = 0;
    *offsetId = 0;
    if (!s || !s->loggedIn)
        return 0;
    pthread_mutex_lock(&s->replyLock);
    s->hasBars = 0;
    pthread_mutex_unlock(&s->replyLock);
    if (send_line(s, line) != 0)
        return 0;
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_sec += 5;
    pthread_mutex_lock(&s->replyLock);
    while (!s->hasBars && pthread_cond_timedwait(&s->replied, &s->replyLock, &until) == 0)
        ;
    if (s->hasBars)
    {
        free(s->map);
        s->map = calloc(MAX_LINE / 8, 7 * sizeof(double));
        char *save = NULL;
        for (char *bar = strtok_r(s->bars, ";", &save); bar && count < MAX_LINE / 8; bar = strtok_r(NULL, ";", &save), count++)
            sscanf(bar, "%lf,%lf,%lf,%lf,%lf,%lf,%lf", &s->map[count * 7], &s->map[count * 7 + 1], &s->map[count * 7 + 2],
                   &s->map[count * 7 + 3], &s->map[count * 7 + 4], &s->map[count * 7 + 5], &s->map[count * 7 + 6]);
        s->mapCount = count;
        s->mapIntraday = intraday;
        *offsetId = ++s->mapId;
    }
    pthread_mutex_unlock(&s->replyLock);
    return count;
}

int SubscribChart(int session, const char *symbol, int days, int period, int *offsetId)
{
    char line[512];
    snprintf(line, sizeof(line), "CHART %s %d %d", symbol, period, days);
    return chart(session, line, 1, offsetId);
}

int SubscribChartByHistoryTime(int session, const char *symbol, const char *from, const char *to, const char *period, int *offsetId)
{
    char line[512];
    snprintf(line, sizeof(line), "CHARTRANGE %s %s %s %s", symbol, from, to, period);
    return chart(session, line, 0, offsetId);
}

/* Writes the data map's bars in the layout GetData reads: intraday 48 bytes (id, open, high, low, close,
   volume, second of day, day number), daily and longer 44 bytes (open, high, low, close, 8-byte volume,
   day number); a position map as its 256-byte position records. */
int GetCandleDataFromDataMap(int session, int dataId, void *data)
{
    session_t *s = get(session);
    unsigned char *out = data;
    if (s && dataId != 0 && dataId == s->positionMapId)
    {
        pthread_mutex_lock(&s->replyLock);
        memcpy(out, s->positionMap, s->positionCount * 256);
        pthread_mutex_unlock(&s->replyLock);
        return 0;
    }
    if (!s || dataId == 0 || dataId != s->mapId || !s->map)
        return -1;
    for (int i = 0; i < s->mapCount; i++)
    {
        double *bar = &s->map[i * 7];
        int32_t id = i, volume = (int32_t)bar[4], second = (int32_t)bar[5], day = (int32_t)bar[6];
        int64_t volume64 = (int64_t)bar[4];
        if (s->mapIntraday)
        {
            unsigned char *r = out + i * 48;
            memcpy(r, &id, 4);
            memcpy(r + 4, bar, 32);
            memcpy(r + 36, &volume, 4);
            memcpy(r + 40, &second, 4);
            memcpy(r + 44, &day, 4);
        }
        else
        {
            unsigned char *r = out + i * 44;
            memcpy(r, bar, 32);
            memcpy(r + 32, &volume64, 8);
            memcpy(r + 40, &day, 4);
        }
    }
    return 0;
}

/* Sends the order request and waits (5 s at most) for the server's reply, which it copies into response. */
int RequestSubmitOrder(int session, int action, int mode, const char *request, unsigned char *response, int capacity)
{
    session_t *s = get(session);
    char line[2048];
    struct timespec until;
    int length = 0;
    (void)action;
    if (!s || !s->loggedIn)
        return 0;
    pthread_mutex_lock(&s->replyLock);
    s->hasReply = 0;
    pthread_mutex_unlock(&s->replyLock);
    snprintf(line, sizeof(line), "ORDER %d %s", mode, request);
    if (send_line(s, line) != 0)
        return 0;
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_sec += 5;
    pthread_mutex_lock(&s->replyLock);
    while (!s->hasReply && pthread_cond_timedwait(&s->replied, &s->replyLock, &until) == 0)
        ;
    if (s->hasReply)
    {
        length = strlen(s->reply);
        if (length > capacity)
            length = capacity;
        memcpy(response, s->reply, length);
    }
    pthread_mutex_unlock(&s->replyLock);
    return length;
}
