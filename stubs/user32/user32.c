/* Stand-in for GetLastInputInfo of the Windows API's user32, which LastInput calls. No user input
 * reaches this machine, so the last input is when this library was loaded, in milliseconds on
 * the coarse monotonic clock that Environment.TickCount reads under Mono. */
#include <time.h>

typedef struct {
    unsigned int cbSize;
    unsigned int dwTime;
} LASTINPUTINFO;

static unsigned int loaded;

static unsigned int tick_count(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC_COARSE, &ts);
    return (unsigned int)(ts.tv_sec * 1000ULL + ts.tv_nsec / 1000000);
}

__attribute__((constructor)) static void on_load(void)
{
    loaded = tick_count();
}

int GetLastInputInfo(LASTINPUTINFO *info)
{
    if (!info || info->cbSize != sizeof *info) return 0;
    info->dwTime = loaded;
    return 1;
}
