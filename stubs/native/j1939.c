/*
 * Stand-in for the USB-CAN adapter's native J1939 library ("j1939"): only the 19 entry points that
 * 003's CanMaster.Can calls, acting on a simulated bus read from the text file named by the
 * environment variable J1939_SIM (format in README.md). Callbacks run on the thread that calls
 * coLibCommTask; cam21 read data is written into the caller's buffer before j1939Lib_cam21Read
 * returns. The bus file reading, the event queue and the adapter entry points it shares with
 * canopen.c are in simbus.c.
 */
#include <stdlib.h>
#include <string.h>
#include "simbus.h"

#define PGN_ADDRESS_CLAIMED 0xEE00u
#define ADDR_GLOBAL 0xFF
#define OWN_ADDRESS 0xF9
#define CLAIM_TRIES 8

#define CAM_TIMEOUT 0xFFFFu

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

typedef struct
{
    uint8_t addr;
    J1939_DEVICE_NAME name;
    int nobj;
    obj_t obj[MAX_OBJS];
} node_t;

enum { EV_CAN_STATE, EV_CLAIM, EV_REC_CLAIM, EV_CAM_READ, EV_CAM_WRITE };

typedef uint8_t (*claim_fn)(int, uint8_t);
typedef void (*can_state_fn)(int);
typedef void (*pgn_fn)(uint32_t, uint8_t, int);
typedef void (*cam_read_fn)(uint8_t, uint16_t, uint8_t, uint32_t, uint32_t);
typedef void (*cam_write_fn)(uint8_t, uint16_t, uint8_t, uint32_t);
typedef void (*rec_claim_fn)(uint8_t, J1939_DEVICE_NAME);

static node_t g_nodes[MAX_NODES];
static int g_claimTries;

static claim_fn g_claim;
static can_state_fn g_canState;
static pgn_fn g_pgn;
static cam_read_fn g_camRead;
static cam_write_fn g_camWrite;
static rec_claim_fn g_recClaim;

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

/* The lines the J1939 bus file adds: "node" and "obj". */
static void sim_line(char *key, char **save)
{
    if (strcmp(key, "node") == 0 && g_nnodes < MAX_NODES)
    {
        char *addr = strtok_r(NULL, " \t", save);
        char *name = strtok_r(NULL, " \t", save);
        if (addr && name)
        {
            node_t *n = &g_nodes[g_nnodes++];
            memset(n, 0, sizeof(*n));
            n->addr = (uint8_t)strtoul(addr, NULL, 0);
            decode_name(strtoull(name, NULL, 0), &n->name);
        }
    }
    else if (strcmp(key, "obj") == 0 && g_nnodes > 0)
        add_obj(save, g_nodes[g_nnodes - 1].obj, &g_nodes[g_nnodes - 1].nobj, OBJ_DATA);
}

static node_t *find_node(uint8_t addr)
{
    int i;
    for (i = 0; i < g_nnodes; i++)
        if (g_nodes[i].addr == addr)
            return &g_nodes[i];
    return NULL;
}

/* Our own claim fails while a node of the file holds the address. */
static void queue_claim(uint8_t addr)
{
    queue_event(EV_CLAIM, 0, find_node(addr) == NULL, addr, 0, 0, 0, NULL, 0);
}

void j1939LibdrvHardwareInit(void)
{
    hardware_init("J1939_SIM", sim_line);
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
    queue_event(EV_CAN_STATE, 0, 1, 0, 0, 0, 0, NULL, 0);
    queue_claim(OWN_ADDRESS);
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
}

/* A request for the address claim PGN is answered by every node it is sent to. */
int j1939LibRequestPgn(uint32_t pgn, uint8_t destination)
{
    int i;
    if (!lock_enabled())
        return RET_NOT_INITIALIZED;
    if (pgn == PGN_ADDRESS_CLAIMED)
        for (i = 0; i < g_nnodes; i++)
            if (destination == ADDR_GLOBAL || destination == g_nodes[i].addr)
                queue_event(EV_REC_CLAIM, 0, (uint32_t)i, g_nodes[i].addr, 0, 0, 0, NULL, 0);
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
    if (!lock_enabled())
        return RET_NOT_INITIALIZED;
    n = find_node(dstNode);
    if (n == NULL)
        queue_event(EV_CAM_READ, timeout, sdoNr, idx, sub, 0, CAM_TIMEOUT, NULL, 0);
    else
    {
        abort = find_value(n->obj, n->nobj, idx, sub, &o);
        if (abort == 0)
        {
            len = o->len < bufLen ? o->len : bufLen;
            memcpy(buf, o->data, len);
        }
        queue_event(EV_CAM_READ, 0, sdoNr, idx, sub, len, abort, NULL, 0);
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
    if (!lock_enabled())
        return RET_NOT_INITIALIZED;
    n = find_node(dstNode);
    if (n == NULL)
        queue_event(EV_CAM_WRITE, timeout, sdoNr, idx, sub, 0, CAM_TIMEOUT, NULL, 0);
    else
    {
        abort = find_value(n->obj, n->nobj, idx, sub, &o);
        if (abort == 0)
        {
            o->len = len < OBJ_DATA ? len : OBJ_DATA;
            memcpy(o->data, data, o->len);
        }
        queue_event(EV_CAM_WRITE, 0, sdoNr, idx, sub, 0, abort, NULL, 0);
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
    pthread_mutex_lock(&g_lock);
    if (!take_event(&e))
    {
        pthread_mutex_unlock(&g_lock);
        return 0;
    }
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
    return events_due();
}
