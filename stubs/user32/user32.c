/*
 * Stand-in for Windows' user32 device-notification calls (RegisterDeviceNotification,
 * UnregisterDeviceNotification), built as libuser32.so so that Mono resolves
 * DllImport("user32.dll") to it. Linux sends no device broadcasts, so a registration only
 * records the recipient, the flags and a copy of the filter, and hands back a handle to it.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct
{
    void *recipient;
    uint32_t flags;
    uint32_t filter_size;
    unsigned char filter[];
} registration;

void *RegisterDeviceNotification(void *recipient, const void *notification_filter, uint32_t flags)
{
    uint32_t size;
    registration *reg;

    if (recipient == NULL || notification_filter == NULL)
        return NULL;

    /* Every DEV_BROADCAST_* header starts with its own size. */
    memcpy(&size, notification_filter, sizeof(size));
    if (size < 3 * sizeof(uint32_t))
        return NULL;

    reg = malloc(sizeof(registration) + size);
    if (reg == NULL)
        return NULL;

    reg->recipient = recipient;
    reg->flags = flags;
    reg->filter_size = size;
    memcpy(reg->filter, notification_filter, size);
    return reg;
}

int UnregisterDeviceNotification(void *handle)
{
    if (handle == NULL)
        return 0;

    free(handle);
    return 1;
}
