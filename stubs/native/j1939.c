/*
 * Stand-in for the USB-CAN adapter's native J1939 library ("j1939"): only the 19 entry points that
 * 003's CanMaster.Can calls, acting on a simulated bus read from the text file named by the
 * environment variable J1939_SIM (format in README.md). Callbacks run on the thread that calls
 * coLibCommTask; cam21 read data is written into the caller's buffer before j1939Lib_cam21Read
 * returns.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

#define RET_OK 0
#define RET_INVALID_PARAMETER 10
#define RET_NOT_INITIALIZED 12
#define RET_DRV_ERROR 61

#define PGN_ADDRESS_CLAIMED 0xEE00u
#define ADDR_GLOBAL 0xFF
#define OWN_ADDRESS 0xF9
#define CLAIM_TRIES 8

#define CAM_TIMEOUT 0xFFFFu
#define ABORT_NO_OBJECT 0x06020000u
#define ABORT_NO_SUB 0x06090011u

#define MAX_ADAPTERS 16
#define MAX_NODES 64
#define MAX_OBJS 64
#define MAX_DATA 400
#define MAX_EVENTS 512

typedef struct
{
    uint32_t identifyNumber;
    uint16_t manufacturerCode;
    uint8_t ecuInstance;
    uint8_t functionInstance;
    uint8_t function;
    uint8_t vehicleSystem;
    uint8_t vehicleInstance;
    uint8_t industrieGroup;
    uint8_t adressCapable;
} J1939_DEVICE_NAME;

typedef struct { uint16_t idx; uint8_t sub; uint32_t len; uint8_t data[MAX_DATA]; } obj_t;

typedef struct
{
    uint8_t addr;
    J1939_DEVICE_NAME name;
    int nobj;
    obj_t obj[MAX_OBJS];
} node_t;

enum { EV_CAN_STATE, EV_CLAIM, EV_REC_CLAIM, EV_CAM_READ, EV_CAM_WRITE };
typedef struct { int kind; uint64_t due; uint32_t a[5]; } event_t;

typedef uint8_t (*claim_fn)(int, uint8_t);
typedef void (*can_state_fn)(int);
typedef void (*pgn_fn)(uint32_t, uint8_t, int);
typedef void (*cam_read_fn)(uint8_t, uint16_t, uint8_t, uint32_t, uint32_t);
typedef void (*cam_write_fn)(uint8_t, uint16_t, uint8_t, uint32_t);
typedef void (*rec_claim_fn)(uint8_t, J1939_DEVICE_NAME);

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t g_cond = PTHREAD_COND_INITIALIZER;

static char g_adapters[MAX_ADAPTERS][64];
static int g_nadapters, g_nextAdapter;
static node_t g_nodes[MAX_NODES];
static int g_nnodes;
static char g_loadedPath[512];
static time_t g_loadedMtime;
static off_t g_loadedSize;

static int g_enabled;
static int g_claimTries;

static event_t g_events[MAX_EVENTS];
static int g_nevents;

static claim_fn g_claim;
static can_state_fn g_canState;
static pgn_fn g_pgn;
static cam_read_fn g_camRead;
static cam_write_fn g_camWrite;
static rec_claim_fn g_recClaim;

static uint64_t now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (uint64_t)ts.tv_sec * 1000u + (uint64_t)ts.tv_nsec / 1000000u;
}

static void put_u32(uint8_t *p, uint32_t v)
{
    p[0] = (uint8_t)v; p[1] = (uint8_t)(v >> 8); p[2] = (uint8_t)(v >> 16); p[3] = (uint8_t)(v >> 24);
}

/* The 64-bit NAME as J1939-81 lays it out, least significant bit first. */
static void decode_name(uint64_t v, J1939_DEVICE_NAME *n)
{
    n->identifyNumber = (uint32_t)(v & 0x1FFFFF);
    n->manufacturerCode = (uint16_t)((v >> 21) & 0x7FF);
    n->ecuInstance = (uint8_t)((v >> 32) & 0x7);
    n->functionInstance = (uint8_t)((v >> 35) & 0x1F);
    n->function = (uint8_t)((v >> 40) & 0xFF);
    n->vehicleSystem = (uint8_t)((v >> 49) & 0x7F);
    n->vehicleInstance = (uint8_t)((v >> 56) & 0xF);
    n->industrieGroup = (uint8_t)((v >> 60) & 0x7);
    n->adressCapable = (uint8_t)((v >> 63) & 0x1);
}

/* Object values: "u8|u16|u32 <number>", "hex <bytes as hex digits>" or "str <text>". */
static int parse_value(char *type, char *rest, obj_t *o)
{
    if (strcmp(type, "u8") == 0 || strcmp(type, "u16") == 0 || strcmp(type, "u32") == 0)
    {
        o->len = type[1] == '8' ? 1 : type[1] == '1' ? 2 : 4;
        put_u32(o->data, (uint32_t)strtoul(rest, NULL, 0));
        return 1;
    }
    if (strcmp(type, "hex") == 0)
    {
        o->len = 0;
        while (rest[0] && rest[1] && o->len < MAX_DATA)
        {
            char two[3] = { rest[0], rest[1], 0 };
            o->data[o->len++] = (uint8_t)strtoul(two, NULL, 16);
            rest += 2;
        }
        return 1;
    }
    if (strcmp(type, "str") == 0)
    {
        o->len = (uint32_t)strlen(rest);
        if (o->len > MAX_DATA) o->len = MAX_DATA;
        memcpy(o->data, rest, o->len);
        return 1;
    }
    return 0;
}

/* Reads the bus file again only when its name, modification time or size changed, so written values
   last across reconnects while the file stays as it is. */
static void load_sim(void)
{
    const char *path = getenv("J1939_SIM");
    struct stat st;
    FILE *f;
    char line[1024];

    if (path == NULL || stat(path, &st) != 0)
    {
        g_nadapters = 0;
        g_nnodes = 0;
        g_loadedPath[0] = 0;
        return;
    }
    if (strcmp(path, g_loadedPath) == 0 && st.st_mtime == g_loadedMtime && st.st_size == g_loadedSize)
        return;

    g_nadapters = 0;
    g_nnodes = 0;
    f = fopen(path, "r");
    if (f == NULL)
        return;
    snprintf(g_loadedPath, sizeof(g_loadedPath), "%s", path);
    g_loadedMtime = st.st_mtime;
    g_loadedSize = st.st_size;

    while (fgets(line, sizeof(line), f))
    {
        char *key, *save = NULL;
        line[strcspn(line, "\r\n#")] = 0;
        key = strtok_r(line, " \t", &save);
        if (key == NULL)
            continue;
        if (strcmp(key, "adapter") == 0 && g_nadapters < MAX_ADAPTERS)
        {
            char *serial = strtok_r(NULL, " \t", &save);
            if (serial)
                snprintf(g_adapters[g_nadapters++], 64, "%s", serial);
        }
        else if (strcmp(key, "node") == 0 && g_nnodes < MAX_NODES)
        {
            char *addr = strtok_r(NULL, " \t", &save);
            char *name = strtok_r(NULL, " \t", &save);
            if (addr && name)
            {
                node_t *n = &g_nodes[g_nnodes++];
                memset(n, 0, sizeof(*n));
                n->addr = (uint8_t)strtoul(addr, NULL, 0);
                decode_name(strtoull(name, NULL, 0), &n->name);
            }
        }
        else if (strcmp(key, "obj") == 0 && g_nnodes > 0)
        {
            node_t *n = &g_nodes[g_nnodes - 1];
            char *idx = strtok_r(NULL, " \t", &save);
            char *sub = strtok_r(NULL, " \t", &save);
            char *type = strtok_r(NULL, " \t", &save);
            char *rest = save ? save + strspn(save, " \t") : (char *)"";
            if (idx && sub && type && n->nobj < MAX_OBJS)
            {
                obj_t *o = &n->obj[n->nobj];
                o->idx = (uint16_t)strtoul(idx, NULL, 0);
                o->sub = (uint8_t)strtoul(sub, NULL, 0);
                if (parse_value(type, rest, o))
                    n->nobj++;
            }
        }
    }
    fclose(f);
}

static void queue_event(int kind, uint64_t delay, uint32_t a0, uint32_t a1, uint32_t a2, uint32_t a3, uint32_t a4)
{
    event_t *e;
    if (!g_enabled || g_nevents >= MAX_EVENTS)
        return;
    e = &g_events[g_nevents++];
    e->kind = kind;
    e->due = now_ms() + delay;
    e->a[0] = a0; e->a[1] = a1; e->a[2] = a2; e->a[3] = a3; e->a[4] = a4;
    pthread_cond_broadcast(&g_cond);
}

static int next_due(uint64_t t)
{
    int i;
    for (i = 0; i < g_nevents; i++)
        if (g_events[i].due <= t)
            return i;
    return -1;
}

static node_t *find_node(uint8_t addr)
{
    int i;
    for (i = 0; i < g_nnodes; i++)
        if (g_nodes[i].addr == addr)
            return &g_nodes[i];
    return NULL;
}

/* Returns 0 or the abort code for an object the file does not list. */
static uint32_t find_obj(node_t *n, uint16_t idx, uint8_t sub, obj_t **found)
{
    int i, indexKnown = 0;
    for (i = 0; i < n->nobj; i++)
    {
        if (n->obj[i].idx != idx)
            continue;
        indexKnown = 1;
        if (n->obj[i].sub == sub)
        {
            *found = &n->obj[i];
            return 0;
        }
    }
    return indexKnown ? ABORT_NO_SUB : ABORT_NO_OBJECT;
}

/* Our own claim fails while a node of the file holds the address. */
static void queue_claim(uint8_t addr)
{
    queue_event(EV_CLAIM, 0, find_node(addr) == NULL, addr, 0, 0, 0);
}

void j1939LibdrvHardwareInit(void)
{
    pthread_mutex_lock(&g_lock);
    load_sim();
    g_nextAdapter = 0;
    pthread_mutex_unlock(&g_lock);
}

const char *coLibdrvgetNextHardwareID(void)
{
    const char *id = "";
    pthread_mutex_lock(&g_lock);
    if (g_nextAdapter < g_nadapters)
        id = g_adapters[g_nextAdapter++];
    pthread_mutex_unlock(&g_lock);
    return id;
}

int coLibdrvCanDeinit(void)
{
    pthread_mutex_lock(&g_lock);
    g_enabled = 0;
    g_nevents = 0;
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

int coLibdrvCanInitWithDev(const char *dev, uint16_t bitRate)
{
    int i, ret = RET_DRV_ERROR;
    pthread_mutex_lock(&g_lock);
    for (i = 0; i < g_nadapters && dev != NULL; i++)
        if (strcmp(g_adapters[i], dev) == 0)
            ret = RET_OK;
    pthread_mutex_unlock(&g_lock);
    return bitRate == 0 ? RET_INVALID_PARAMETER : ret;
}

int coLibdrvTimerSetup(uint32_t interval)
{
    return interval == 0 ? RET_INVALID_PARAMETER : RET_OK;
}

int j1939LibStackInit(void)
{
    pthread_mutex_lock(&g_lock);
    g_nevents = 0;
    g_claimTries = 0;
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

int j1939LibEventRegister_CLAIM_ADDRESS(claim_fn f) { g_claim = f; return RET_OK; }
int j1939LibEventRegister_CAN_STATE(can_state_fn f) { g_canState = f; return RET_OK; }
int j1939LibEventRegister_RECEIVE_PGN(pgn_fn f) { g_pgn = f; return RET_OK; }
int j1939LibEventRegister_CAM11_CAM21_CLIENT_READ(cam_read_fn f) { g_camRead = f; return RET_OK; }
int j1939LibEventRegister_CAM11_CAM21_CLIENT_WRITE(cam_write_fn f) { g_camWrite = f; return RET_OK; }
int j1939LibEventRegister_REC_ALL_CLAIM_ADDRESS(rec_claim_fn f) { g_recClaim = f; return RET_OK; }

int coLibdrvCanEnable(void)
{
    pthread_mutex_lock(&g_lock);
    g_enabled = 1;
    queue_event(EV_CAN_STATE, 0, 1, 0, 0, 0, 0);
    queue_claim(OWN_ADDRESS);
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

int coLibdrvCanDisable(void)
{
    pthread_mutex_lock(&g_lock);
    g_enabled = 0;
    g_nevents = 0;
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

/* A request for the address claim PGN is answered by every node it is sent to. */
int j1939LibRequestPgn(uint32_t pgn, uint8_t destination)
{
    int i;
    pthread_mutex_lock(&g_lock);
    if (!g_enabled)
    {
        pthread_mutex_unlock(&g_lock);
        return RET_NOT_INITIALIZED;
    }
    if (pgn == PGN_ADDRESS_CLAIMED)
        for (i = 0; i < g_nnodes; i++)
            if (destination == ADDR_GLOBAL || destination == g_nodes[i].addr)
                queue_event(EV_REC_CLAIM, 0, (uint32_t)i, g_nodes[i].addr, 0, 0, 0);
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

int j1939Lib_cam21Read(uint8_t dstNode, uint8_t sdoNr, uint16_t idx, uint8_t sub, uint8_t *buf, uint32_t bufLen,
    uint8_t numeric, uint32_t timeout)
{
    node_t *n;
    obj_t *o = NULL;
    uint32_t abort, len = 0;
    if (buf == NULL)
        return RET_INVALID_PARAMETER;
    pthread_mutex_lock(&g_lock);
    if (!g_enabled)
    {
        pthread_mutex_unlock(&g_lock);
        return RET_NOT_INITIALIZED;
    }
    n = find_node(dstNode);
    if (n == NULL)
        queue_event(EV_CAM_READ, timeout, sdoNr, idx, sub, 0, CAM_TIMEOUT);
    else
    {
        abort = find_obj(n, idx, sub, &o);
        if (abort == 0)
        {
            len = o->len < bufLen ? o->len : bufLen;
            memcpy(buf, o->data, len);
        }
        queue_event(EV_CAM_READ, 0, sdoNr, idx, sub, len, abort);
    }
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

int j1939Lib_cam21Write(uint8_t dstNode, uint8_t sdoNr, uint16_t idx, uint8_t sub, const uint8_t *data, uint32_t len,
    uint8_t numeric, uint32_t timeout)
{
    node_t *n;
    obj_t *o = NULL;
    uint32_t abort;
    if (data == NULL && len > 0)
        return RET_INVALID_PARAMETER;
    pthread_mutex_lock(&g_lock);
    if (!g_enabled)
    {
        pthread_mutex_unlock(&g_lock);
        return RET_NOT_INITIALIZED;
    }
    n = find_node(dstNode);
    if (n == NULL)
        queue_event(EV_CAM_WRITE, timeout, sdoNr, idx, sub, 0, CAM_TIMEOUT);
    else
    {
        abort = find_obj(n, idx, sub, &o);
        if (abort == 0)
        {
            o->len = len < MAX_DATA ? len : MAX_DATA;
            memcpy(o->data, data, o->len);
        }
        queue_event(EV_CAM_WRITE, 0, sdoNr, idx, sub, 0, abort);
    }
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

/* Fires one due event outside the lock; returns 1 while more due events wait. */
int coLibCommTask(void)
{
    event_t e;
    J1939_DEVICE_NAME name;
    uint8_t next;
    int i, more;
    pthread_mutex_lock(&g_lock);
    i = next_due(now_ms());
    if (i < 0)
    {
        pthread_mutex_unlock(&g_lock);
        return 0;
    }
    e = g_events[i];
    memmove(&g_events[i], &g_events[i + 1], (size_t)(g_nevents - i - 1) * sizeof(event_t));
    g_nevents--;
    if (e.kind == EV_REC_CLAIM)
        name = g_nodes[e.a[0]].name;
    pthread_mutex_unlock(&g_lock);

    switch (e.kind)
    {
    case EV_CAN_STATE:
        if (g_canState) g_canState((int)e.a[0]);
        break;
    case EV_CLAIM:
        if (g_claim)
        {
            next = g_claim((int)e.a[0], (uint8_t)e.a[1]);
            pthread_mutex_lock(&g_lock);
            if (!e.a[0] && ++g_claimTries < CLAIM_TRIES)
                queue_claim(next);
            pthread_mutex_unlock(&g_lock);
        }
        break;
    case EV_REC_CLAIM:
        if (g_pgn) g_pgn(PGN_ADDRESS_CLAIMED, (uint8_t)e.a[1], 0);
        if (g_recClaim) g_recClaim((uint8_t)e.a[1], name);
        break;
    case EV_CAM_READ:
        if (g_camRead) g_camRead((uint8_t)e.a[0], (uint16_t)e.a[1], (uint8_t)e.a[2], e.a[3], e.a[4]);
        break;
    case EV_CAM_WRITE:
        if (g_camWrite) g_camWrite((uint8_t)e.a[0], (uint16_t)e.a[1], (uint8_t)e.a[2], e.a[4]);
        break;
    }

    pthread_mutex_lock(&g_lock);
    more = next_due(now_ms()) >= 0;
    pthread_mutex_unlock(&g_lock);
    return more;
}

void coLibdrvWaitForEvent(uint32_t ms)
{
    struct timespec ts;
    pthread_mutex_lock(&g_lock);
    if (next_due(now_ms()) < 0)
    {
        clock_gettime(CLOCK_REALTIME, &ts);
        ts.tv_nsec += (long)(ms % 1000) * 1000000L;
        ts.tv_sec += ms / 1000 + ts.tv_nsec / 1000000000L;
        ts.tv_nsec %= 1000000000L;
        pthread_cond_timedwait(&g_cond, &g_lock, &ts);
    }
    pthread_mutex_unlock(&g_lock);
}
