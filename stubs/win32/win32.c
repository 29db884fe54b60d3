/*
 * Stand-in for the user32 and kernel32 entry points that the client calls, for a machine without
 * Windows. The window calls do the plain thing and drive no window manager. LoadLibraryEx maps an
 * executable as a data file, and LoadString reads its Win32 string table from the PE resources.
 */
#define _GNU_SOURCE
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/syscall.h>

#define LOAD_LIBRARY_AS_DATAFILE 2
#define RT_STRING 6

struct module { long size; unsigned char *data; char *name; struct module *next; };

/* Like Windows, a file already mapped is not read again: its handle is handed back. */
static struct module *loaded;

int SetForegroundWindow(void *hwnd) { return hwnd != NULL; }

void *GetForegroundWindow(void) { return NULL; }

/* Every window belongs to the calling thread of this process; no window gives 0. */
int GetWindowThreadProcessId(void *hwnd, int *processId)
{
    if (processId) *processId = hwnd ? getpid() : 0;
    return hwnd ? (int)syscall(SYS_gettid) : 0;
}

int AttachThreadInput(int idAttach, int idAttachTo, int fAttach) { return idAttach != 0 && idAttachTo != 0; }

void *GetCurrentProcess(void) { return (void *)(intptr_t)-1; }

int SetProcessWorkingSetSize(void *process, int minimum, int maximum) { return 1; }

void *LoadLibraryEx(const char *fileName, void *file, unsigned flags)
{
    if (!(flags & LOAD_LIBRARY_AS_DATAFILE) || !fileName) return NULL;
    for (struct module *m = loaded; m; m = m->next)
        if (strcmp(m->name, fileName) == 0) return m;
    FILE *f = fopen(fileName, "rb");
    if (!f) return NULL;
    struct module *m = calloc(1, sizeof *m);
    fseek(f, 0, SEEK_END);
    m->size = ftell(f);
    rewind(f);
    m->data = malloc(m->size > 0 ? m->size : 1);
    if (fread(m->data, 1, m->size, f) != (size_t)m->size) { free(m->data); free(m); m = NULL; }
    fclose(f);
    if (m) { m->name = strdup(fileName); m->next = loaded; loaded = m; }
    return m;
}

static uint32_t u16(const struct module *m, long at) { return at >= 0 && at + 2 <= m->size ? m->data[at] | m->data[at + 1] << 8 : 0; }
static uint32_t u32(const struct module *m, long at) { return u16(m, at) | u16(m, at + 2) << 16; }

/* The file offset of a relative virtual address, through the section table; -1 if none holds it. */
static long fileOffset(const struct module *m, long sections, int count, uint32_t rva)
{
    for (int i = 0; i < count; i++) {
        long s = sections + 40L * i;
        uint32_t address = u32(m, s + 12), size = u32(m, s + 16);
        if (rva >= address && rva < address + size) return u32(m, s + 20) + (rva - address);
    }
    return -1;
}

/* The entry with this id in a resource directory (the first one when id is 0), as an offset in the
   resources; -1 if there is none. */
static long findEntry(const struct module *m, long resources, long directory, uint32_t id)
{
    long at = resources + directory;
    int entries = u16(m, at + 12) + u16(m, at + 14);
    for (int i = 0; i < entries; i++) {
        long entry = at + 16 + 8L * i;
        if (id == 0 || u32(m, entry) == id) return u32(m, entry + 4) & 0x7fffffff;
    }
    return -1;
}

int LoadString(void *instance, unsigned id, char *buffer, int bufferMax)
{
    const struct module *m = instance;
    int written = 0;
    if (bufferMax <= 0) return 0;
    buffer[0] = 0;
    if (!m || u16(m, 0) != 0x5a4d) return 0;
    long pe = u32(m, 0x3c), optional = pe + 24;
    if (u32(m, pe) != 0x4550) return 0;
    int sectionCount = u16(m, pe + 6);
    long sections = optional + u16(m, pe + 20);
    long directories = optional + (u16(m, optional) == 0x20b ? 112 : 96);
    long resources = fileOffset(m, sections, sectionCount, u32(m, directories + 16));
    if (resources < 0) return 0;

    long type = findEntry(m, resources, 0, RT_STRING);
    long block = type < 0 ? -1 : findEntry(m, resources, type, (id >> 4) + 1);
    long language = block < 0 ? -1 : findEntry(m, resources, block, 0);
    if (language < 0) return 0;
    long data = fileOffset(m, sections, sectionCount, u32(m, resources + language));
    if (data < 0) return 0;

    /* A block holds 16 strings, each a length in UTF-16 units and then the units. */
    for (unsigned i = 0; i < (id & 15); i++) data += 2 + 2L * u16(m, data);
    int length = u16(m, data);
    for (int i = 0; i < length; i++) {
        uint32_t c = u16(m, data + 2 + 2L * i);
        if (c >= 0xd800 && c < 0xdc00 && i + 1 < length)
            c = 0x10000 + ((c - 0xd800) << 10) + (u16(m, data + 4 + 2L * i++) - 0xdc00);
        char utf8[4];
        int n = c < 0x80 ? 1 : c < 0x800 ? 2 : c < 0x10000 ? 3 : 4;
        if (n == 1) utf8[0] = c;
        else {
            for (int k = n - 1; k > 0; k--, c >>= 6) utf8[k] = 0x80 | (c & 0x3f);
            utf8[0] = (0xf0 << (4 - n)) | c;
        }
        if (written + n >= bufferMax) break;
        memcpy(buffer + written, utf8, n);
        written += n;
    }
    buffer[written] = 0;
    return written;
}
