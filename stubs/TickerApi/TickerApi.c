/* Stand-in for the native TickerApi.dll (the PRINOBEX feed client library) that PrinobexVendor (its
   QuateNor.TickerApi) calls through P/Invoke: SApiInitialize logs on to the feed server (here the
   stand-in PrinobexFeedServer on 127.0.0.1), TApiReadRecord hands over one record in the feed's layout
   (30-byte header, then 7-byte fields), CApiSymbolRequest and TApiSendCommand pass requests on.
   The server sends each record as a text line: "REC msgType secType exchange symbol id:type:value ...".
   The server's close ends the connection and comes as a record of type 4, security type 7 (connection lost).
   Doubles and strings travel in a record as 32-bit addresses (the library was 32-bit): the stand-in keeps
   them in a ring of memory mapped below 2 GB. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <fcntl.h>
#include <errno.h>
#include <pthread.h>
#include <sys/mman.h>
#include <sys/socket.h>
#include <netinet/in.h>
#include <arpa/inet.h>

#define ARENA_SIZE (1 << 20)

static int sock = -1;
static char line[8192];
static int lineLength;
static unsigned char *arena;
static size_t arenaUsed;
static pthread_mutex_t sendLock = PTHREAD_MUTEX_INITIALIZER;

static void *low_alloc(size_t size)
{
    if (!arena)
    {
        uintptr_t hint;
        for (hint = 0x20000000; hint < 0x7f000000 && !arena; hint += 0x01000000)
        {
            void *p = mmap((void *)hint, ARENA_SIZE, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS, -1, 0);
            if (p == MAP_FAILED)
                continue;
            if ((uintptr_t)p + ARENA_SIZE < 0x80000000u)
                arena = p;
            else
                munmap(p, ARENA_SIZE);
        }
        if (!arena)
            return NULL;
    }
    size = (size + 7) & ~(size_t)7;
    if (arenaUsed + size > ARENA_SIZE)
        arenaUsed = 0;
    void *result = arena + arenaUsed;
    arenaUsed += size;
    return result;
}

static int send_line(const char *text)
{
    if (sock < 0)
        return 0;
    pthread_mutex_lock(&sendLock);
    size_t length = strlen(text);
    int ok = send(sock, text, length, MSG_NOSIGNAL) == (ssize_t)length && send(sock, "\n", 1, MSG_NOSIGNAL) == 1;
    pthread_mutex_unlock(&sendLock);
    return ok;
}

static void close_connection(void)
{
    if (sock >= 0)
        close(sock);
    sock = -1;
    lineLength = 0;
}

int SApiInitialize(const char *account, const char *password, const char *address, int port, int maxBufSize)
{
    struct sockaddr_in to;
    char answer[64];
    int n = 0;
    (void)maxBufSize;
    close_connection();
    memset(&to, 0, sizeof(to));
    to.sin_family = AF_INET;
    to.sin_port = htons((unsigned short)port);
    if (inet_pton(AF_INET, address, &to.sin_addr) != 1)
        return 0;
    sock = socket(AF_INET, SOCK_STREAM, 0);
    if (sock < 0 || connect(sock, (struct sockaddr *)&to, sizeof(to)) != 0)
    {
        close_connection();
        return 0;
    }
    snprintf(line, sizeof(line), "LOGIN %s %s", account, password);
    send_line(line);
    while (n < (int)sizeof(answer) - 1 && recv(sock, answer + n, 1, 0) == 1 && answer[n] != '\n')
        n++;
    answer[n] = 0;
    if (strcmp(answer, "OK") != 0)
    {
        close_connection();
        return 0;
    }
    fcntl(sock, F_SETFL, fcntl(sock, F_GETFL) | O_NONBLOCK);
    return 1;
}

void SApiShutDown(void) { close_connection(); }

/* Quote Speed is a local program that is not on this machine. */
int CApiInitialize(int maxBufSize) { (void)maxBufSize; return 0; }

void CApiShutDown(void) { close_connection(); }

int TApiSendCommand(const char *command)
{
    char text[1024];
    snprintf(text, sizeof(text), "CMD %s", command);
    return send_line(text);
}

/* The caller passes the request's address cut to 32 bits; its upper half is that of this thread's heap. */
void CApiSymbolRequest(int request)
{
    void *probe = malloc(16);
    uintptr_t high = (uintptr_t)probe & ~(uintptr_t)0xffffffffu;
    free(probe);
    const unsigned char *r = (const unsigned char *)(high | (uint32_t)request);
    uint16_t secType;
    uint32_t flags;
    char symbol[21];
    char text[128];
    memcpy(&secType, r, 2);
    memcpy(symbol, r + 4, 20);
    symbol[20] = 0;
    memcpy(&flags, r + 24, 4);
    snprintf(text, sizeof(text), "SUB %s %u %u %u", symbol, secType, r[2], flags);
    send_line(text);
}

double TApiFracToDouble(void **value) { return *(double *)*value; }

/* Reads what the server has sent; when a whole line is there, writes it into buffer as one record. */
int TApiReadRecord(unsigned char *buffer)
{
    char *end;
    while (sock >= 0 && !(end = memchr(line, '\n', lineLength)))
    {
        ssize_t n = recv(sock, line + lineLength, sizeof(line) - 1 - lineLength, 0);
        if (n == 0 || (n < 0 && errno == ECONNRESET))
        {
            close_connection();
            memset(buffer, 0, 30);
            buffer[0] = 4;
            buffer[2] = 7;
            return 1;
        }
        if (n <= 0)
            return 0;
        lineLength += n;
    }
    if (sock < 0)
        return 0;
    *end = 0;
    int used = end - line + 1;
    unsigned msgType, secType, exchange;
    char symbol[64];
    int offset;
    int count = 0;
    if (sscanf(line, "REC %u %u %u %63s%n", &msgType, &secType, &exchange, symbol, &offset) == 4)
    {
        uint16_t m = msgType, s = secType;
        memset(buffer, 0, 30);
        memcpy(buffer, &m, 2);
        memcpy(buffer + 2, &s, 2);
        buffer[4] = exchange;
        buffer[5] = exchange;
        strncpy((char *)buffer + 10, symbol, 20);
        char *field = strtok(line + offset, " ");
        for (; field; field = strtok(NULL, " "), count++)
        {
            unsigned id, type;
            int valueAt;
            unsigned char *f = buffer + 30 + count * 7;
            if (sscanf(field, "%u:%u:%n", &id, &type, &valueAt) < 2)
                break;
            uint16_t fid = id;
            int32_t value = 0;
            memcpy(f, &fid, 2);
            f[2] = type;
            if (type == 10)
            {
                double *d = low_alloc(sizeof(double));
                *d = atof(field + valueAt);
                value = (int32_t)(uintptr_t)d;
            }
            else if (type == 11)
            {
                char *text = low_alloc(strlen(field + valueAt) + 1);
                strcpy(text, field + valueAt);
                value = (int32_t)(uintptr_t)text;
            }
            else
                value = atoi(field + valueAt);
            memcpy(f + 3, &value, 4);
        }
        int32_t fieldCount = count;
        memcpy(buffer + 6, &fieldCount, 4);
    }
    memmove(line, line + used, lineLength - used);
    lineLength -= used;
    return count > 0;
}
