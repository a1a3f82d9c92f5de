/* Stand-in for the few user32 calls Mono lacks: device notification registration. */
#include <string.h>

/* Form1.DeviceBroadcastInterface, passed by address as the DllImport declares it */
struct dbi { int size; int devicetype; int reserved; unsigned char classguid[16]; short name; };

/* Each registration is kept in a slot; its address is the notification handle. */
static struct registration { void *hwnd; struct dbi filter; unsigned flags; int used; } slots[64];

void *RegisterDeviceNotification(void *hwnd, struct dbi *filter, unsigned flags)
{
    for (int i = 0; i < 64; i++)
        if (!slots[i].used) {
            slots[i].hwnd = hwnd; slots[i].filter = *filter; slots[i].flags = flags; slots[i].used = 1;
            return &slots[i];
        }
    return 0;
}

/* The program passes its window handle here, so a handle that is not a slot is accepted too. */
int UnregisterDeviceNotification(void *handle)
{
    for (int i = 0; i < 64; i++)
        if (handle == &slots[i]) memset(&slots[i], 0, sizeof slots[i]);
    return 1;
}
