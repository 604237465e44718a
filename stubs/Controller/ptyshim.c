/* Serial-cable shim (a stand-in, for tests and tries only): loaded with LD_PRELOAD so that Mono's
 * SerialPort can open a pseudo-terminal made by socat. A pty refuses the modem-line and custom
 * baud-rate ioctls that a real serial port takes; on a pty this shim lets them succeed. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <linux/serial.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, void *);
	va_list args;
	void *arg;
	int result;

	va_start(args, request);
	arg = va_arg(args, void *);
	va_end(args);
	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
	result = real_ioctl(fd, request, arg);
	if (result == -1 && (errno == ENOTTY || errno == EINVAL)) {
		switch (request) {
		case TIOCMGET:
			*(int *)arg = 0;
			return 0;
		case TIOCGSERIAL:
			memset(arg, 0, sizeof(struct serial_struct));
			return 0;
		case TIOCMSET:
		case TIOCMBIS:
		case TIOCMBIC:
		case TIOCSSERIAL:
			return 0;
		}
	}
	return result;
}
