/* Stand-in for the CAN adapter's native library (controlcan.dll / ControlCAN.dll): only the
 * functions CanDataLib calls. It behaves as an adapter in self-test mode: a channel must be
 * opened, initialised and started before it sends, and each frame it sends comes back on that
 * channel's receive queue. Success is 1, failure 0. */
#include <string.h>

#define TYPES 40
#define INDEXES 4
#define CHANNELS 4
#define QUEUE 256

typedef struct {
    unsigned int ID;
    unsigned int TimeStamp;
    unsigned char TimeFlag, SendType, RemoteFlag, ExternFlag, DataLen;
    unsigned char Data[8];
    unsigned char Reserved[3];
} VCI_CAN_OBJ;

typedef struct {
    unsigned int AccCode, AccMask, Reserved;
    unsigned char Filter, Timing0, Timing1, Mode;
} VCI_INIT_CONFIG;

typedef struct {
    int initialised, started, count;
    VCI_CAN_OBJ queue[QUEUE];
} Channel;

static int opened[TYPES][INDEXES];
static Channel channels[TYPES][INDEXES][CHANNELS];

static Channel *channel(unsigned int type, unsigned int index, unsigned int can)
{
    return type < TYPES && index < INDEXES && can < CHANNELS && opened[type][index] ? &channels[type][index][can] : 0;
}

unsigned int VCI_OpenDevice(unsigned int type, unsigned int index, unsigned int reserved)
{
    if (type >= TYPES || index >= INDEXES) return 0;
    if (!opened[type][index]) memset(channels[type][index], 0, sizeof channels[type][index]);
    opened[type][index] = 1;
    return 1;
}

unsigned int VCI_CloseDevice(unsigned int type, unsigned int index)
{
    if (type >= TYPES || index >= INDEXES || !opened[type][index]) return 0;
    opened[type][index] = 0;
    return 1;
}

unsigned int VCI_InitCAN(unsigned int type, unsigned int index, unsigned int can, VCI_INIT_CONFIG *config)
{
    Channel *c = channel(type, index, can);
    if (!c || !config) return 0;
    c->initialised = 1;
    return 1;
}

unsigned int VCI_StartCAN(unsigned int type, unsigned int index, unsigned int can)
{
    Channel *c = channel(type, index, can);
    if (!c || !c->initialised) return 0;
    c->started = 1;
    return 1;
}

unsigned int VCI_ResetCAN(unsigned int type, unsigned int index, unsigned int can)
{
    Channel *c = channel(type, index, can);
    if (!c) return 0;
    c->started = 0;
    c->count = 0;
    return 1;
}

unsigned int VCI_ClearBuffer(unsigned int type, unsigned int index, unsigned int can)
{
    Channel *c = channel(type, index, can);
    if (!c) return 0;
    c->count = 0;
    return 1;
}

/* The reference (baud rate and the like) is accepted for an open device. */
unsigned int VCI_SetReference(unsigned int type, unsigned int index, unsigned int can, unsigned int refType, void *data)
{
    return channel(type, index, can) && data ? 1 : 0;
}

unsigned int VCI_Transmit(unsigned int type, unsigned int index, unsigned int can, VCI_CAN_OBJ *send, unsigned int length)
{
    Channel *c = channel(type, index, can);
    unsigned int i;
    if (!c || !c->started) return 0;
    for (i = 0; i < length && c->count < QUEUE; i++)
    {
        c->queue[c->count] = send[i];
        c->queue[c->count].TimeStamp = (unsigned int)c->count;
        c->count++;
    }
    return i;
}

unsigned int VCI_GetReceiveNum(unsigned int type, unsigned int index, unsigned int can)
{
    Channel *c = channel(type, index, can);
    return c ? (unsigned int)c->count : 0;
}

unsigned int VCI_Receive(unsigned int type, unsigned int index, unsigned int can, VCI_CAN_OBJ *receive, unsigned int length, int waitTime)
{
    Channel *c = channel(type, index, can);
    unsigned int n;
    if (!c || !receive) return 0;
    n = length < (unsigned int)c->count ? length : (unsigned int)c->count;
    memcpy(receive, c->queue, n * sizeof(VCI_CAN_OBJ));
    memmove(c->queue, c->queue + n, (c->count - n) * sizeof(VCI_CAN_OBJ));
    c->count -= n;
    return n;
}
