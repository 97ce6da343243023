/* Stand-in for the Windows loader in kernel32: LoadLibrary and GetProcAddress over dlopen and
 * dlsym, so that code which loads a native library by path runs on Linux. */
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>

void *LoadLibrary(const char *path)
{
    char *p = strdup(path), *c;
    void *handle;
    for (c = p; *c; c++)
        if (*c == '\\')
            *c = '/';
    handle = dlopen(p, RTLD_NOW);
    free(p);
    return handle;
}

void *GetProcAddress(void *handle, const char *name)
{
    return dlsym(handle, name);
}
