/* Stand-in for the native updater helper ObrotroReceiverUpdaterHelper.dll, with only the exports
 * that the project calls. Answers come from the environment variable named after each export,
 * read at each call; the updater's files are this folder's ObrotroReceiverUpdater.exe. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <limits.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>
#include "utf16.h"

static int env_int(const char *name)
{
    const char *v = getenv(name);
    return v ? atoi(v) : 0;
}

int IsPreviousAdminInstall(void)
{
    return env_int("IsPreviousAdminInstall");
}

int GetAutoUpdatePolicyOwner(void)
{
    return env_int("GetAutoUpdatePolicyOwner");
}

void WriteUILog(const uint16_t *log)
{
    size_t n = wide_length(log), size = n * 4 + 1;
    char *line = malloc(size);
    line[convert("UTF-8", "UTF-16LE", (char *)log, n * 2, line, size - 1)] = 0;
    fprintf(stderr, "%s\n", line);
    free(line);
}

static int copy_file(const char *from, const char *to)
{
    char buffer[65536];
    size_t n;
    FILE *in = fopen(from, "rb"), *out = in ? fopen(to, "wb") : NULL;
    int failed = out == NULL;
    while (!failed && (n = fread(buffer, 1, sizeof buffer, in)) > 0)
        failed = fwrite(buffer, 1, n, out) != n;
    if (in)
        fclose(in);
    if (out && fclose(out) != 0)
        failed = 1;
    return failed;
}

/* Copies the updater into ObrotroAU under the temp folder and writes that folder into
 * tempLocPath (260 characters with the terminator). Returns 0 on success. */
int CopyAUBinariesToTempLoc(uint16_t *tempLocPath)
{
    Dl_info info;
    char self[PATH_MAX], from[PATH_MAX], folder[PATH_MAX], to[PATH_MAX + 32];
    const char *tmp = getenv("TMPDIR");
    if (!dladdr((void *)CopyAUBinariesToTempLoc, &info))
        return 1;
    snprintf(self, sizeof self, "%s", info.dli_fname);
    snprintf(from, sizeof from, "%s/ObrotroReceiverUpdater.exe", dirname(self));
    snprintf(folder, sizeof folder, "%s/ObrotroAU", tmp && *tmp ? tmp : "/tmp");
    snprintf(to, sizeof to, "%s/ObrotroReceiverUpdater.exe", folder);
    if ((mkdir(folder, 0755) != 0 && access(folder, F_OK) != 0) || copy_file(from, to) != 0)
        return 1;
    tempLocPath[convert("UTF-16LE", "UTF-8", folder, strlen(folder), (char *)tempLocPath, 259 * 2) / 2] = 0;
    return 0;
}
