/*
 * Stand-in for the USB-CAN adapter's native CANopen library ("canopen"): only the 32 entry points
 * that 002's CanMaster.Can calls, the TIME consumer and the domain and visible string setters, acting
 * on a simulated bus read from the text file named by the environment variable CANOPEN_SIM (format in
 * README.md and at sim_line). Callbacks run on the thread that calls
 * coLibCommTask; SDO data is written into the caller's buffer before coLibSdoRead returns. An
 * operational node sends its first transmit PDO (0x1800/0x1A00 of its objects) every 100 ms, and
 * its emergency message, if the file gives one, 200 ms after it becomes operational. The bus file
 * reading, the event queue and the adapter entry points it shares with j1939.c are in simbus.c.
 */
#include <stdlib.h>
#include <string.h>
#include "simbus.h"

#define RET_IDX_NOT_FOUND 20

#define NMT_OPERATIONAL 0x05
#define NMT_STOPPED 0x04
#define NMT_PREOP 0x7F
#define NMT_RESET_NODE 0x80
#define NMT_RESET_COMM 0x81

#define ERRCTRL_BOOTUP 0
#define ERRCTRL_NEW_STATE 1

#define LSS_SET_NODEID 1
#define LSS_SET_BITRATE 2
#define LSS_FASTSCAN 3
#define LSS_STORE 4
#define LSS_SWITCH_SELECTIVE 13
#define LSS_WAITING 0
#define LSS_CONFIGURATION 1
#define LSS_NO_ANSWER 0xFFFF

#define SDO_TIMEOUT 0xFFFF
#define ABORT_READ_ONLY 0x06010002u

#define MAX_DATA 64
#define MAX_LOCAL 512
#define MAX_DOMAINS 16
#define PDO_CYCLE_MS 100
#define EMCY_DELAY_MS 200

typedef struct { uint32_t msec; uint16_t days; } co_time_t;

typedef struct
{
    uint8_t id;
    int pendingId;
    uint32_t identity[4];
    int nmt;
    int lss;
    int stored;
    uint16_t bitrate;
    int hasEmcy;
    uint16_t emcyCode;
    uint8_t emcyReg;
    uint8_t emcyData[8];
    int hasTime;
    co_time_t time;
    obj_t *upload;
    int nobj;
    obj_t obj[MAX_OBJS];
} node_t;

typedef struct { uint16_t idx; uint8_t sub; uint32_t val; } local_t;
typedef struct { uint16_t idx; uint8_t sub; const uint8_t *addr; uint32_t size; } domain_t;

enum { EV_CAN_STATE, EV_ERRCTRL, EV_SDO_READ, EV_SDO_WRITE, EV_LSS, EV_PDO, EV_EMCY, EV_TIME };

typedef void (*errctrl_fn)(uint8_t, int, int);
typedef void (*emcy_fn)(uint8_t, uint16_t, uint8_t, const uint8_t *);
typedef void (*sdo_read_fn)(uint8_t, uint16_t, uint8_t, uint32_t, uint32_t);
typedef void (*sdo_write_fn)(uint8_t, uint16_t, uint8_t, uint32_t);
typedef void (*pdo_fn)(uint16_t);
typedef void (*lss_fn)(int, uint16_t, uint8_t, const uint8_t *);
typedef void (*can_state_fn)(int);
typedef void (*time_fn)(co_time_t *);

static node_t g_nodes[MAX_NODES];

static uint8_t g_masterId;
static uint8_t g_sdoNode;
static local_t g_local[MAX_LOCAL];
static int g_nlocal;
static domain_t g_domains[MAX_DOMAINS];
static int g_ndomains;
static uint16_t g_hbTime[128];

static uint64_t g_nextPdo;
static int g_timeConsumer;

static errctrl_fn g_errctrl;
static emcy_fn g_emcy;
static sdo_read_fn g_sdoRead;
static sdo_write_fn g_sdoWrite;
static pdo_fn g_pdo;
static lss_fn g_lss;
static can_state_fn g_canState;
static time_fn g_time;

/* The lines the CANopen bus file adds: "node", "emcy", "obj", "time" (msec and days the node produces) and
   "upload" (index and subindex of the master's object the node reads when it becomes operational). */
static void sim_line(char *key, char **save)
{
    if (strcmp(key, "node") == 0 && g_nnodes < MAX_NODES)
    {
        node_t *n = &g_nodes[g_nnodes++];
        int i;
        memset(n, 0, sizeof(*n));
        n->id = (uint8_t)strtoul(strtok_r(NULL, " \t", save) ?: "255", NULL, 0);
        for (i = 0; i < 4; i++)
            n->identity[i] = (uint32_t)strtoul(strtok_r(NULL, " \t", save) ?: "0", NULL, 0);
        n->pendingId = -1;
        n->nmt = NMT_PREOP;
        n->lss = LSS_WAITING;
    }
    else if (strcmp(key, "emcy") == 0 && g_nnodes > 0)
    {
        node_t *n = &g_nodes[g_nnodes - 1];
        char *code = strtok_r(NULL, " \t", save);
        char *reg = strtok_r(NULL, " \t", save);
        char *data = strtok_r(NULL, " \t", save);
        uint32_t len;
        if (code && reg)
        {
            n->hasEmcy = 1;
            n->emcyCode = (uint16_t)strtoul(code, NULL, 0);
            n->emcyReg = (uint8_t)strtoul(reg, NULL, 0);
            memset(n->emcyData, 0, sizeof(n->emcyData));
            if (data)
                parse_value("hex", data, n->emcyData, &len, sizeof(n->emcyData));
        }
    }
    else if (strcmp(key, "obj") == 0 && g_nnodes > 0)
        add_obj(save, g_nodes[g_nnodes - 1].obj, &g_nodes[g_nnodes - 1].nobj, MAX_DATA);
    else if (strcmp(key, "time") == 0 && g_nnodes > 0)
    {
        node_t *n = &g_nodes[g_nnodes - 1];
        n->hasTime = 1;
        n->time.msec = (uint32_t)strtoul(strtok_r(NULL, " \t", save) ?: "0", NULL, 0);
        n->time.days = (uint16_t)strtoul(strtok_r(NULL, " \t", save) ?: "0", NULL, 0);
    }
    else if (strcmp(key, "upload") == 0 && g_nnodes > 0 && g_nodes[g_nnodes - 1].nobj < MAX_OBJS)
    {
        node_t *n = &g_nodes[g_nnodes - 1];
        n->upload = &n->obj[n->nobj++];
        n->upload->idx = (uint16_t)strtoul(strtok_r(NULL, " \t", save) ?: "0", NULL, 0);
        n->upload->sub = (uint8_t)strtoul(strtok_r(NULL, " \t", save) ?: "0", NULL, 0);
        n->upload->len = 0;
    }
}

static node_t *find_node(uint8_t id)
{
    int i;
    for (i = 0; i < g_nnodes; i++)
        if (g_nodes[i].id == id)
            return &g_nodes[i];
    return NULL;
}

/* The node answers SDO only with a node id and outside the stopped state. */
static node_t *sdo_server(void)
{
    node_t *n = find_node(g_sdoNode);
    if (n == NULL || n->id == 255 || n->nmt == NMT_STOPPED)
        return NULL;
    return n;
}

/* Looks an object up in the node; 0x1018 sub 0..4 come from the node's identity unless the file
   lists them. Returns 0 or the SDO abort code. */
static uint32_t find_obj(node_t *n, uint16_t idx, uint8_t sub, obj_t **found, obj_t *identity)
{
    uint32_t abort = find_value(n->obj, n->nobj, idx, sub, found);
    if (abort == 0 || idx != 0x1018)
        return abort;
    if (sub > 4)
        return ABORT_NO_SUB;
    identity->idx = idx;
    identity->sub = sub;
    identity->len = sub == 0 ? 1 : 4;
    put_u32(identity->data, sub == 0 ? 4 : n->identity[sub - 1]);
    *found = identity;
    return 0;
}

static void boot_node(node_t *n)
{
    if (n->pendingId >= 0)
    {
        n->id = (uint8_t)n->pendingId;
        n->pendingId = -1;
    }
    n->nmt = NMT_PREOP;
    n->lss = LSS_WAITING;
    if (n->id != 255)
        queue_event(EV_ERRCTRL, 0, n->id, ERRCTRL_BOOTUP, NMT_PREOP, 0, 0, NULL, 0);
}

static local_t *local_entry(uint16_t idx, uint8_t sub, int create)
{
    int i;
    for (i = 0; i < g_nlocal; i++)
        if (g_local[i].idx == idx && g_local[i].sub == sub)
            return &g_local[i];
    if (!create || g_nlocal >= MAX_LOCAL)
        return NULL;
    g_local[g_nlocal].idx = idx;
    g_local[g_nlocal].sub = sub;
    g_local[g_nlocal].val = 0;
    return &g_local[g_nlocal++];
}

/* The local object dictionary holds the SDO client, RPDO parameters and mappings, EMCY consumers
   and the 0x2000.. process-data area. */
static int local_index_known(uint16_t idx)
{
    return idx == 0x1280 || idx == 0x1028 || (idx >= 0x1400 && idx <= 0x140F) || (idx >= 0x1600 && idx <= 0x160F) ||
        (idx >= 0x1A00 && idx <= 0x1A0F) || (idx >= 0x2000 && idx <= 0x200F);
}

static int put_local(uint16_t idx, uint8_t sub, uint32_t val)
{
    local_t *e;
    if (!local_index_known(idx))
        return RET_IDX_NOT_FOUND;
    pthread_mutex_lock(&g_lock);
    e = local_entry(idx, sub, 1);
    if (e)
        e->val = val;
    if (idx == 0x1280 && sub == 1)
        g_sdoNode = (uint8_t)(val - 0x600);
    pthread_mutex_unlock(&g_lock);
    return e ? RET_OK : RET_INVALID_PARAMETER;
}

/* The master's domain and visible string objects keep the caller's address; a node's upload reads it. */
static int set_domain(uint16_t idx, uint8_t sub, const uint8_t *addr, uint32_t size)
{
    int i;
    pthread_mutex_lock(&g_lock);
    for (i = 0; i < g_ndomains && (g_domains[i].idx != idx || g_domains[i].sub != sub); i++)
        ;
    if (i < MAX_DOMAINS)
    {
        g_domains[i].idx = idx;
        g_domains[i].sub = sub;
        g_domains[i].addr = addr;
        g_domains[i].size = size;
        g_ndomains += i == g_ndomains;
    }
    pthread_mutex_unlock(&g_lock);
    return i < MAX_DOMAINS ? RET_OK : RET_INVALID_PARAMETER;
}

static void upload(node_t *n)
{
    int i;
    for (i = 0; n->upload && i < g_ndomains; i++)
        if (g_domains[i].idx == n->upload->idx && g_domains[i].sub == n->upload->sub)
        {
            n->upload->len = g_domains[i].size < MAX_DATA ? g_domains[i].size : MAX_DATA;
            memcpy(n->upload->data, g_domains[i].addr, n->upload->len);
        }
}

/* Nodes in LSS configuration state, as the LSS services address them. */
static int lss_selected(node_t **list)
{
    int i, count = 0;
    for (i = 0; i < g_nnodes; i++)
        if (g_nodes[i].lss == LSS_CONFIGURATION)
            list[count++] = &g_nodes[i];
    return count;
}

static obj_t *node_obj(node_t *n, uint16_t idx, uint8_t sub)
{
    obj_t *o;
    return find_value(n->obj, n->nobj, idx, sub, &o) == 0 ? o : NULL;
}

/* Builds each operational node's first transmit PDO from its mapping 0x1A00 over its own objects
   and puts it on the bus (a1 = length, buf = bytes); a TIME producer sends its time while not stopped. */
static void send_pdos(void)
{
    int i, k;
    for (i = 0; i < g_nnodes; i++)
    {
        node_t *n = &g_nodes[i];
        obj_t *cob = node_obj(n, 0x1800, 1), *count = node_obj(n, 0x1A00, 0);
        uint8_t frame[8];
        uint32_t len = 0, cobid;
        if (n->id != 255 && n->hasTime && n->nmt != NMT_STOPPED && g_timeConsumer)
            queue_event(EV_TIME, 0, n->time.msec, n->time.days, 0, 0, 0, NULL, 0);
        if (n->id == 255 || n->nmt != NMT_OPERATIONAL || cob == NULL || count == NULL)
            continue;
        cobid = cob->data[0] | cob->data[1] << 8 | cob->data[2] << 16 | (uint32_t)cob->data[3] << 24;
        if (cobid & 0x80000000u)
            continue;
        for (k = 1; k <= count->data[0]; k++)
        {
            obj_t *entry = node_obj(n, 0x1A00, (uint8_t)k), *value;
            uint32_t bytes;
            if (entry == NULL)
                break;
            value = node_obj(n, (uint16_t)(entry->data[2] | entry->data[3] << 8), entry->data[1]);
            bytes = entry->data[0] / 8;
            if (len + bytes > 8)
                break;
            memset(frame + len, 0, bytes);
            if (value)
                memcpy(frame + len, value->data, value->len < bytes ? value->len : bytes);
            len += bytes;
        }
        queue_event(EV_PDO, 0, cobid, len, 0, 0, 0, frame, len);
    }
}

/* An emergency message is received when the consumer entry 0x1028 sub node holds the node's EMCY
   COB-ID (its object 0x1014, else 0x80 + node id). */
static int receive_emcy(const event_t *e)
{
    node_t *n = find_node((uint8_t)e->a[0]);
    obj_t *cob = n ? node_obj(n, 0x1014, 0) : NULL;
    local_t *consumer = local_entry(0x1028, (uint8_t)e->a[0], 0);
    uint32_t cobid = cob ? (cob->data[0] | cob->data[1] << 8 | cob->data[2] << 16 | (uint32_t)cob->data[3] << 24)
        : 0x80u + e->a[0];
    return consumer != NULL && !(consumer->val & 0x80000000u) && consumer->val == cobid;
}

/* A received PDO goes to the receive PDO n whose 0x1400+n sub 1 holds its COB-ID; the bytes are
   stored through that PDO's mapping 0x1600+n. Returns the 1-based PDO number, or 0. */
static int receive_pdo(const event_t *e)
{
    int n, k, off = 0;
    for (n = 0; n < 16; n++)
    {
        local_t *cob = local_entry((uint16_t)(0x1400 + n), 1, 0), *count;
        if (cob == NULL || cob->val != e->a[0])
            continue;
        count = local_entry((uint16_t)(0x1600 + n), 0, 0);
        for (k = 1; count && k <= (int)count->val; k++)
        {
            local_t *entry = local_entry((uint16_t)(0x1600 + n), (uint8_t)k, 0), *target;
            int bytes, b;
            uint32_t v = 0;
            if (entry == NULL)
                break;
            bytes = (int)(entry->val & 0xFF) / 8;
            if (off + bytes > (int)e->a[1] || bytes > 4)
                break;
            for (b = 0; b < bytes; b++)
                v |= (uint32_t)e->buf[off + b] << (8 * b);
            off += bytes;
            target = local_entry((uint16_t)(entry->val >> 16), (uint8_t)(entry->val >> 8), 1);
            if (target)
                target->val = v;
        }
        return n + 1;
    }
    return 0;
}

void coLibdrvHardwareInit(void)
{
    hardware_init("CANOPEN_SIM", sim_line);
}

void coLibSetNodeID(uint8_t id)
{
    g_masterId = id;
}

int coLibCanOpenStackInit(void *loadParameter)
{
    pthread_mutex_lock(&g_lock);
    g_nlocal = 0;
    g_nevents = 0;
    g_sdoNode = 0;
    g_timeConsumer = 0;
    g_ndomains = 0;
    memset(g_hbTime, 0, sizeof(g_hbTime));
    pthread_mutex_unlock(&g_lock);
    return g_masterId >= 1 && g_masterId <= 127 ? RET_OK : RET_INVALID_PARAMETER;
}

int coLibEventRegister_ERRCTRL(errctrl_fn f) { g_errctrl = f; return RET_OK; }
int coLibEventRegister_EMCY_CONSUMER(emcy_fn f) { g_emcy = f; return RET_OK; }
int coLibEventRegister_SDO_CLIENT_READ(sdo_read_fn f) { g_sdoRead = f; return RET_OK; }
int coLibEventRegister_SDO_CLIENT_WRITE(sdo_write_fn f) { g_sdoWrite = f; return RET_OK; }
int coLibEventRegister_PDO(pdo_fn f) { g_pdo = f; return RET_OK; }
int coLibEventRegister_LSS_MASTER(lss_fn f) { g_lss = f; return RET_OK; }
int coLibEventRegister_CAN_STATE(can_state_fn f) { g_canState = f; return RET_OK; }
int coLibEventRegister_TIME(time_fn f) { g_time = f; return RET_OK; }

int coLibTimeInit(int producer, int consumer)
{
    g_timeConsumer = consumer;
    return RET_OK;
}

int coLibHbConsumerSet(uint8_t node, uint16_t hbTime)
{
    if (node < 1 || node > 127)
        return RET_INVALID_PARAMETER;
    g_hbTime[node] = hbTime;
    return RET_OK;
}

int coLibdrvCanEnable(void)
{
    pthread_mutex_lock(&g_lock);
    g_enabled = 1;
    queue_event(EV_CAN_STATE, 0, 1, 0, 0, 0, 0, NULL, 0);
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

int coLibNmtStateReq(uint8_t node, int state, int master)
{
    int i;
    if (state != NMT_OPERATIONAL && state != NMT_STOPPED && state != NMT_PREOP && state != NMT_RESET_NODE &&
        state != NMT_RESET_COMM)
        return RET_INVALID_PARAMETER;
    pthread_mutex_lock(&g_lock);
    for (i = 0; i < g_nnodes && g_enabled; i++)
    {
        node_t *n = &g_nodes[i];
        if (node != 0 && n->id != node)
            continue;
        if (state == NMT_RESET_NODE || state == NMT_RESET_COMM)
            boot_node(n);
        else if (n->nmt != state)
        {
            n->nmt = state;
            if (n->id != 255)
                queue_event(EV_ERRCTRL, 0, n->id, ERRCTRL_NEW_STATE, (uint32_t)state, 0, 0, NULL, 0);
            if (n->id != 255 && state == NMT_OPERATIONAL)
                upload(n);
            if (n->id != 255 && n->hasEmcy && state == NMT_OPERATIONAL)
                queue_event(EV_EMCY, EMCY_DELAY_MS, n->id, n->emcyCode, n->emcyReg, 0, 0, n->emcyData,
                    sizeof(n->emcyData));
        }
    }
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

int coLibOdPutObj_u8(uint16_t idx, uint8_t sub, uint8_t v)
{
    return put_local(idx, sub, v);
}

int coLibOdPutObj_u32(uint16_t idx, uint8_t sub, uint32_t v)
{
    return put_local(idx, sub, v);
}

int coLibOdSetCobid(uint16_t idx, uint8_t sub, uint32_t cobId)
{
    return put_local(idx, sub, cobId);
}

int coLibOdDomainAddrSet(uint16_t idx, uint8_t sub, const uint8_t *addr, uint32_t size)
{
    return set_domain(idx, sub, addr, size);
}

int coLibOdVisStringSet(uint16_t idx, uint8_t sub, const uint8_t *addr, uint32_t size)
{
    return set_domain(idx, sub, addr, size);
}

int coLibOdGetObj_u8(uint16_t idx, uint8_t sub, uint8_t *out)
{
    local_t *e;
    pthread_mutex_lock(&g_lock);
    e = local_entry(idx, sub, 0);
    *out = e ? (uint8_t)e->val : 0;
    pthread_mutex_unlock(&g_lock);
    return e ? RET_OK : RET_IDX_NOT_FOUND;
}

int coLibSdoRead(uint8_t sdoNr, uint16_t idx, uint8_t sub, uint8_t *buf, uint32_t bufLen, uint16_t numeric,
    uint32_t timeout)
{
    node_t *n;
    obj_t *o = NULL, identity;
    uint32_t abort, len;
    if (sdoNr != 1 || buf == NULL)
        return RET_INVALID_PARAMETER;
    if (!lock_enabled())
        return RET_NOT_INITIALIZED;
    n = sdo_server();
    if (n == NULL)
        queue_event(EV_SDO_READ, timeout, sdoNr, idx, sub, 0, SDO_TIMEOUT, NULL, 0);
    else
    {
        abort = find_obj(n, idx, sub, &o, &identity);
        len = 0;
        if (abort == 0)
        {
            len = o->len < bufLen ? o->len : bufLen;
            memcpy(buf, o->data, len);
        }
        queue_event(EV_SDO_READ, 0, sdoNr, idx, sub, len, abort, NULL, 0);
    }
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

int coLibSdoWrite(uint8_t sdoNr, uint16_t idx, uint8_t sub, const uint8_t *data, uint32_t len, uint16_t numeric,
    uint32_t timeout)
{
    node_t *n;
    obj_t *o = NULL, identity;
    uint32_t abort;
    if (sdoNr != 1 || (data == NULL && len > 0))
        return RET_INVALID_PARAMETER;
    if (!lock_enabled())
        return RET_NOT_INITIALIZED;
    n = sdo_server();
    if (n == NULL)
        queue_event(EV_SDO_WRITE, timeout, sdoNr, idx, sub, 0, SDO_TIMEOUT, NULL, 0);
    else
    {
        abort = find_obj(n, idx, sub, &o, &identity);
        if (abort == 0 && o == &identity)
            abort = ABORT_READ_ONLY;
        if (abort == 0)
        {
            o->len = len < MAX_DATA ? len : MAX_DATA;
            memcpy(o->data, data, o->len);
        }
        queue_event(EV_SDO_WRITE, 0, sdoNr, idx, sub, 0, abort, NULL, 0);
    }
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

int coLibLssFastScan(uint16_t timeOut)
{
    int i;
    uint8_t ident[16];
    pthread_mutex_lock(&g_lock);
    for (i = 0; i < g_nnodes; i++)
    {
        node_t *n = &g_nodes[i];
        if (n->id == 255 && n->lss == LSS_WAITING)
        {
            int k;
            n->lss = LSS_CONFIGURATION;
            for (k = 0; k < 4; k++)
                put_u32(ident + 4 * k, n->identity[k]);
            queue_event(EV_LSS, 0, LSS_FASTSCAN, 0, 0, 0, 0, ident, sizeof(ident));
            pthread_mutex_unlock(&g_lock);
            return RET_OK;
        }
    }
    queue_event(EV_LSS, timeOut, LSS_FASTSCAN, LSS_NO_ANSWER, 0, 0, 0, NULL, 0);
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

int coLibLssSwitchGlobal(int state)
{
    int i;
    pthread_mutex_lock(&g_lock);
    for (i = 0; i < g_nnodes; i++)
        g_nodes[i].lss = state;
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

int coLibLssSwitchSelective(uint32_t vendor, uint32_t product, uint32_t rev, uint32_t serial, uint16_t timeOut)
{
    int i, found = 0;
    pthread_mutex_lock(&g_lock);
    for (i = 0; i < g_nnodes; i++)
    {
        node_t *n = &g_nodes[i];
        if (n->identity[0] == vendor && n->identity[1] == product && n->identity[2] == rev && n->identity[3] == serial)
        {
            n->lss = LSS_CONFIGURATION;
            found = 1;
        }
    }
    queue_event(EV_LSS, found ? 0 : timeOut, LSS_SWITCH_SELECTIVE, found ? 0 : LSS_NO_ANSWER, 0, 0, 0, NULL, 0);
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

/* Set node id answers error code 1 (node id out of range) for ids other than 1..127 and 255. */
int coLibLssSetNodeId(uint8_t nodeId, uint16_t timeOut)
{
    node_t *sel[MAX_NODES];
    int i, count, valid = (nodeId >= 1 && nodeId <= 127) || nodeId == 255;
    pthread_mutex_lock(&g_lock);
    count = lss_selected(sel);
    for (i = 0; i < count && valid; i++)
        sel[i]->pendingId = nodeId;
    queue_event(EV_LSS, count ? 0 : timeOut, LSS_SET_NODEID, count ? (valid ? 0 : 1) : LSS_NO_ANSWER, 0, 0, 0, NULL, 0);
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

int coLibLssSetBitrate(uint16_t bitRate, uint16_t timeOut)
{
    node_t *sel[MAX_NODES];
    int i, count;
    pthread_mutex_lock(&g_lock);
    count = lss_selected(sel);
    for (i = 0; i < count; i++)
        sel[i]->bitrate = bitRate;
    queue_event(EV_LSS, count ? 0 : timeOut, LSS_SET_BITRATE, count ? 0 : LSS_NO_ANSWER, 0, 0, 0, NULL, 0);
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

int coLibLssStoreConfig(uint16_t timeOut)
{
    node_t *sel[MAX_NODES];
    int i, count;
    pthread_mutex_lock(&g_lock);
    count = lss_selected(sel);
    for (i = 0; i < count; i++)
        sel[i]->stored = 1;
    queue_event(EV_LSS, count ? 0 : timeOut, LSS_STORE, count ? 0 : LSS_NO_ANSWER, 0, 0, 0, NULL, 0);
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

/* Fires one due event outside the lock; returns 1 while more due events wait. */
int coLibCommTask(void)
{
    event_t e;
    int receiver = 0;
    pthread_mutex_lock(&g_lock);
    if (g_enabled && now_ms() >= g_nextPdo)
    {
        g_nextPdo = now_ms() + PDO_CYCLE_MS;
        send_pdos();
    }
    if (!take_event(&e))
    {
        pthread_mutex_unlock(&g_lock);
        return 0;
    }
    if (e.kind == EV_PDO)
        receiver = receive_pdo(&e);
    if (e.kind == EV_EMCY)
        receiver = receive_emcy(&e);
    pthread_mutex_unlock(&g_lock);

    switch (e.kind)
    {
    case EV_CAN_STATE:
        if (g_canState) g_canState((int)e.a[0]);
        break;
    case EV_ERRCTRL:
        if (g_errctrl) g_errctrl((uint8_t)e.a[0], (int)e.a[1], (int)e.a[2]);
        break;
    case EV_SDO_READ:
        if (g_sdoRead) g_sdoRead((uint8_t)e.a[0], (uint16_t)e.a[1], (uint8_t)e.a[2], e.a[3], e.a[4]);
        break;
    case EV_SDO_WRITE:
        if (g_sdoWrite) g_sdoWrite((uint8_t)e.a[0], (uint16_t)e.a[1], (uint8_t)e.a[2], e.a[4]);
        break;
    case EV_LSS:
        if (g_lss) g_lss((int)e.a[0], (uint16_t)e.a[1], 0, e.buf);
        break;
    case EV_PDO:
        if (g_pdo && receiver) g_pdo((uint16_t)receiver);
        break;
    case EV_EMCY:
        if (g_emcy && receiver) g_emcy((uint8_t)e.a[0], (uint16_t)e.a[1], (uint8_t)e.a[2], e.buf);
        break;
    case EV_TIME:
        if (g_time)
        {
            co_time_t t = { e.a[0], (uint16_t)e.a[1] };
            g_time(&t);
        }
        break;
    }
    return events_due();
}
