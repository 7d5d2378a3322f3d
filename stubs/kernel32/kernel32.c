/* stubs/kernel32: a tiny shim for Mono on non-Windows machines, written from its caller (003 DllHelper), not from
 * Windows. It holds the three kernel32 calls DllHelper makes, handed on to the dynamic loader (dlopen with
 * RTLD_NOW, dlsym, dlclose). Lorlevex.Ixrivo.Framework.Base.dll.config maps them here; .NET on Windows ignores it. */
#include <dlfcn.h>

void *LoadLibraryEx(const char *path, void *file, unsigned int flags)
{
    return dlopen(path, RTLD_NOW);
}

void *GetProcAddress(void *library, const char *name)
{
    return dlsym(library, name);
}

/* BOOL: не ноль - успех */
int FreeLibrary(void *library)
{
    return dlclose(library) == 0;
}
