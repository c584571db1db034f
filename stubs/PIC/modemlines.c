/*
 * Stand-in for the modem lines of a real serial port, loaded into Quad with LD_PRELOAD.
 * Mono's SerialPort.Open() sets DTR and RTS with TIOCMGET/TIOCMSET, which the pseudo-terminal of
 * the PIC board stand-in lacks ("Inappropriate ioctl for device"). Where the real ioctl() fails so
 * with ENOTTY, these four requests answer success (no line set); everything else is passed on.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    result = real(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
