/*
 * Shared part of the stand-ins for the USB-CAN adapter's native libraries "canopen" and "j1939"
 * (canopen.c, j1939.c): reads the simulated bus file, lists its adapters, holds the lock and the queue
 * of events their callbacks fire, and the adapter entry points both libraries have alike.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include "simbus.h"

#define MAX_ADAPTERS 16

pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t g_cond = PTHREAD_COND_INITIALIZER;

int g_enabled;
int g_nevents;
int g_nnodes;

static char g_adapters[MAX_ADAPTERS][64];
static int g_nadapters, g_nextAdapter;
static char g_loadedPath[512];
static time_t g_loadedMtime;
static off_t g_loadedSize;

static event_t g_events[MAX_EVENTS];

uint64_t now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (uint64_t)ts.tv_sec * 1000u + (uint64_t)ts.tv_nsec / 1000000u;
}

void put_u32(uint8_t *p, uint32_t v)
{
    p[0] = (uint8_t)v; p[1] = (uint8_t)(v >> 8); p[2] = (uint8_t)(v >> 16); p[3] = (uint8_t)(v >> 24);
}

/* Object values: "u8|u16|u32 <number>", "hex <bytes as hex digits>" or "str <text>". */
int parse_value(char *type, char *rest, uint8_t *data, uint32_t *len, uint32_t max)
{
    if (strcmp(type, "u8") == 0 || strcmp(type, "u16") == 0 || strcmp(type, "u32") == 0)
    {
        *len = type[1] == '8' ? 1 : type[1] == '1' ? 2 : 4;
        put_u32(data, (uint32_t)strtoul(rest, NULL, 0));
        return 1;
    }
    if (strcmp(type, "hex") == 0)
    {
        *len = 0;
        while (rest[0] && rest[1] && *len < max)
        {
            char two[3] = { rest[0], rest[1], 0 };
            data[(*len)++] = (uint8_t)strtoul(two, NULL, 16);
            rest += 2;
        }
        return 1;
    }
    if (strcmp(type, "str") == 0)
    {
        *len = (uint32_t)strlen(rest);
        if (*len > max) *len = max;
        memcpy(data, rest, *len);
        return 1;
    }
    return 0;
}

/* Adds the value of an "obj <index> <sub> <type> <value>" line to a node's objects. */
void add_obj(char **save, obj_t *obj, int *nobj, uint32_t max)
{
    char *idx = strtok_r(NULL, " \t", save);
    char *sub = strtok_r(NULL, " \t", save);
    char *type = strtok_r(NULL, " \t", save);
    char *rest = *save ? *save + strspn(*save, " \t") : (char *)"";
    if (idx && sub && type && *nobj < MAX_OBJS)
    {
        obj_t *o = &obj[*nobj];
        o->idx = (uint16_t)strtoul(idx, NULL, 0);
        o->sub = (uint8_t)strtoul(sub, NULL, 0);
        if (parse_value(type, rest, o->data, &o->len, max))
            (*nobj)++;
    }
}

/* Returns 0 or the abort code for an object the node does not have. */
uint32_t find_value(obj_t *obj, int nobj, uint16_t idx, uint8_t sub, obj_t **found)
{
    int i, indexKnown = 0;
    for (i = 0; i < nobj; i++)
    {
        if (obj[i].idx != idx)
            continue;
        indexKnown = 1;
        if (obj[i].sub == sub)
        {
            *found = &obj[i];
            return 0;
        }
    }
    return indexKnown ? ABORT_NO_SUB : ABORT_NO_OBJECT;
}

/* Reads the bus file again only when its name, modification time or size changed, so what the
   libraries changed on their nodes lasts across reconnects while the file stays as it is. */
static void load_sim(const char *variable, sim_line_fn handle)
{
    const char *path = getenv(variable);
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
        if (strcmp(key, "adapter") == 0)
        {
            char *serial = strtok_r(NULL, " \t", &save);
            if (serial && g_nadapters < MAX_ADAPTERS)
                snprintf(g_adapters[g_nadapters++], 64, "%s", serial);
        }
        else
            handle(key, &save);
    }
    fclose(f);
}

void hardware_init(const char *variable, sim_line_fn line)
{
    pthread_mutex_lock(&g_lock);
    load_sim(variable, line);
    g_nextAdapter = 0;
    pthread_mutex_unlock(&g_lock);
}

/* Takes the lock while the bus is enabled; returns 0, not holding it, otherwise. */
int lock_enabled(void)
{
    pthread_mutex_lock(&g_lock);
    if (g_enabled)
        return 1;
    pthread_mutex_unlock(&g_lock);
    return 0;
}

void queue_event(int kind, uint64_t delay, uint32_t a0, uint32_t a1, uint32_t a2, uint32_t a3, uint32_t a4,
    const uint8_t *buf, size_t len)
{
    event_t *e;
    if (!g_enabled || g_nevents >= MAX_EVENTS)
        return;
    e = &g_events[g_nevents++];
    e->kind = kind;
    e->due = now_ms() + delay;
    e->a[0] = a0; e->a[1] = a1; e->a[2] = a2; e->a[3] = a3; e->a[4] = a4;
    memset(e->buf, 0, sizeof(e->buf));
    if (buf)
        memcpy(e->buf, buf, len);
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

/* Under the lock: takes the first due event off the queue; returns 0 when none is due. */
int take_event(event_t *e)
{
    int i = next_due(now_ms());
    if (i < 0)
        return 0;
    *e = g_events[i];
    memmove(&g_events[i], &g_events[i + 1], (size_t)(g_nevents - i - 1) * sizeof(event_t));
    g_nevents--;
    return 1;
}

int events_due(void)
{
    int due;
    pthread_mutex_lock(&g_lock);
    due = next_due(now_ms()) >= 0;
    pthread_mutex_unlock(&g_lock);
    return due;
}

int disable_bus(void)
{
    pthread_mutex_lock(&g_lock);
    g_enabled = 0;
    g_nevents = 0;
    pthread_mutex_unlock(&g_lock);
    return RET_OK;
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

int coLibdrvCanDeinit(void)
{
    return disable_bus();
}

int coLibdrvCanDisable(void)
{
    return disable_bus();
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
