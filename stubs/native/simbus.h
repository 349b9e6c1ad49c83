/*
 * Shared part of the stand-ins for the USB-CAN adapter's native libraries (canopen.c, j1939.c), compiled
 * into each: the simulated bus file with its adapters, the lock, the event queue and its timing. Its
 * helpers stay hidden, so each library exports only the entry points its C# code calls.
 */
#include <pthread.h>
#include <stddef.h>
#include <stdint.h>

#define RET_OK 0
#define RET_INVALID_PARAMETER 10
#define RET_NOT_INITIALIZED 12
#define RET_DRV_ERROR 61

#define MAX_NODES 64
#define MAX_OBJS 64
#define MAX_EVENTS 512
#define EVENT_DATA 64
#define OBJ_DATA 400

#define ABORT_NO_OBJECT 0x06020000u
#define ABORT_NO_SUB 0x06090011u

/* A value of a node on the bus: index, subindex and bytes. */
typedef struct { uint16_t idx; uint8_t sub; uint32_t len; uint8_t data[OBJ_DATA]; } obj_t;
typedef struct { int kind; uint64_t due; uint32_t a[5]; uint8_t buf[EVENT_DATA]; } event_t;

/* Takes a bus file line other than "adapter": its key and the strtok_r state for its fields. */
typedef void (*sim_line_fn)(char *key, char **save);

#pragma GCC visibility push(hidden)

extern pthread_mutex_t g_lock;
extern int g_enabled;
extern int g_nevents;
extern int g_nnodes;

uint64_t now_ms(void);
void put_u32(uint8_t *p, uint32_t v);
int parse_value(char *type, char *rest, uint8_t *data, uint32_t *len, uint32_t max);
void add_obj(char **save, obj_t *obj, int *nobj, uint32_t max);
uint32_t find_value(obj_t *obj, int nobj, uint16_t idx, uint8_t sub, obj_t **found);
void hardware_init(const char *variable, sim_line_fn line);
int lock_enabled(void);
void queue_event(int kind, uint64_t delay, uint32_t a0, uint32_t a1, uint32_t a2, uint32_t a3, uint32_t a4,
    const uint8_t *buf, size_t len);
int take_event(event_t *e);
int events_due(void);
int disable_bus(void);

#pragma GCC visibility pop
