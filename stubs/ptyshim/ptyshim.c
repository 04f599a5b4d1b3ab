/*
 * Stand-in for a serial port's modem-control lines: an LD_PRELOAD shim, not part of the program.
 * Mono's SerialPort.Open sets DTR/RTS with the TIOCM* ioctls, which a pseudo-terminal (the socat
 * pty pairs the stand-in modem serves) refuses with ENOTTY. This lets those ioctls succeed, and
 * report no lines set, on a pty; every other ioctl goes through unchanged.
 * Build: gcc -shared -fPIC -o ptyshim.so ptyshim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (real_ioctl == NULL)
    {
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    }
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET && arg != NULL)
        {
            *(int *)arg = 0;
        }
        result = 0;
    }
    return result;
}
