/*
 * Stand-in for a serial line's modem-control lines, so that Mono's SerialPort can open a
 * pseudo-terminal (the stand-in phone's, stubs/phone.py). Preloaded with LD_PRELOAD, it passes every
 * ioctl on, and where asking or setting the modem-control lines (TIOCMGET, TIOCMSET, TIOCMBIS,
 * TIOCMBIC) fails with ENOTTY, as it does on a pseudo-terminal, it reports success with all lines
 * clear. Build: cc -shared -fPIC -o stubs/ptyioctl.so stubs/ptyioctl.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    result = real_ioctl(fd, request, arg);
    if (result < 0 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
