/* Part of the device stand-in: a pseudo-terminal has no modem-control lines, so the ioctl
 * requests for them (which Mono's SerialPort makes when it opens a port) fail with ENOTTY.
 * Preloaded into the process that opens one end of a socat pty pair, this keeps those lines
 * per descriptor, as a serial port would, and passes every other request through. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines[4096];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    int *bits, result;
    va_start(ap, request);
    bits = va_arg(ap, int *);
    va_end(ap);
    if (!real) real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    result = real(fd, request, bits);
    if (result == -1 && errno == ENOTTY && fd >= 0 && fd < 4096 && bits
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET) *bits = lines[fd];
        else if (request == TIOCMSET) lines[fd] = *bits;
        else if (request == TIOCMBIS) lines[fd] |= *bits;
        else lines[fd] &= ~*bits;
        return 0;
    }
    return result;
}
