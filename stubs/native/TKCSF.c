/* Stand-in for TKCSF.dll, the secure keyboard driver PinEntryForm registers its PIN box with
 * (PinEntryForm.TkcsfNative: IsValid, InitializeTKCSF, RegisterHwnd2, ExitTKCSF).
 * This machine has no secure keyboard: the driver reports itself present, keeps the
 * caller's init block and the registered window, and leaves the typed keys to the window,
 * so the PIN typed into the form is what PinEntryForm reads. */
#include <stdint.h>
#include <stddef.h>

typedef struct {
    uint32_t structSize;
    uint32_t version;
    uint32_t flags;
    uint32_t reserved;
    uint32_t bufferSize;
    const char *licensePath;
    void (*readHandler)(void *handle, void *data, int length);
    void (*writeHandler)(void *handle, void *first, int firstLength, void *second, int secondLength, void *third, int thirdLength);
} TkcsfInitInfo;

static TkcsfInitInfo current;
static int initialized;
static void *registeredWindow;

int IsValid(void)
{
    return 1;
}

int InitializeTKCSF(TkcsfInitInfo *info)
{
    if (info == NULL || info->structSize != sizeof(TkcsfInitInfo))
        return 0;
    current = *info;
    initialized = 1;
    return 1;
}

int RegisterHwnd2(void *hwnd, uint32_t options, const char *first, const char *second)
{
    if (!initialized || hwnd == NULL)
        return 0;
    registeredWindow = hwnd;
    return 1;
}

int ExitTKCSF(void)
{
    int was = initialized;
    initialized = 0;
    registeredWindow = NULL;
    return was;
}
