/*
 * Stand-in for the Windows desktop (user32.dll, shell32.dll and powrprof.dll) on a machine without
 * Windows. Built as libuser32.so, libshell32.so and libpowrprof.so; Mono finds them on
 * LD_LIBRARY_PATH for the project's [DllImport("user32.dll")] and the others. Each function only records
 * its call and arguments, one line each, to the file named by STUB_LOG, so a run shows what the
 * desktop was asked to do. The icon calls report that there is no icon.
 */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

static void record(const char *format, ...)
{
    const char *path = getenv("STUB_LOG");
    if (path == NULL || *path == '\0') return;
    FILE *log = fopen(path, "a");
    if (log == NULL) return;
    va_list args;
    va_start(args, format);
    vfprintf(log, format, args);
    va_end(args);
    fputc('\n', log);
    fclose(log);
}

/* user32 */
void keybd_event(uint8_t vk, uint8_t scan, uint32_t flags, intptr_t extra)
{
    record("keybd_event vk=0x%02X scan=%u flags=0x%X", vk, scan, flags);
}

int LockWorkStation(void) { record("LockWorkStation"); return 1; }

int ExitWindowsEx(uint32_t flags, uint32_t reason)
{
    record("ExitWindowsEx flags=0x%X reason=0x%X", flags, reason);
    return 1;
}

/* The foreground window is a fixed pretend handle. */
void *GetForegroundWindow(void) { record("GetForegroundWindow"); return (void *)0x1000; }

int ShowWindow(void *window, int command)
{
    record("ShowWindow hwnd=%p cmd=%d", window, command);
    return 1;
}

int PostMessage(void *window, uint32_t message, intptr_t wparam, intptr_t lparam)
{
    record("PostMessage hwnd=%p msg=0x%X", window, message);
    return 1;
}

int DestroyIcon(void *icon) { record("DestroyIcon %p", icon); return 1; }

/* powrprof */
int SetSuspendState(int hibernate, int force, int disable_wake_event)
{
    record("SetSuspendState hibernate=%d force=%d disable_wake_event=%d", hibernate, force, disable_wake_event);
    return 1;
}

/* shell32: no icons here. */
int ExtractIconEx(const uint16_t *file, int index, void **large, void **small, int count)
{
    record("ExtractIconEx index=%d count=%d", index, count);
    if (large != NULL && count > 0) large[0] = NULL;
    if (small != NULL && count > 0) small[0] = NULL;
    return 0;
}

void *SHGetFileInfo(const uint16_t *path, uint32_t attributes, void *info, uint32_t size, uint32_t flags)
{
    record("SHGetFileInfo attributes=0x%X flags=0x%X", attributes, flags);
    return NULL;
}
