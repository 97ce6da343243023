/* Stand-in for the native app-protection library AppProtectionUtil.dll. Each export answers from
 * the environment variable named after it, read at each call: set and non-zero is 1, else 0. */
#include <stdlib.h>

static int env_flag(const char *name)
{
    const char *v = getenv(name);
    return v != NULL && atoi(v) != 0;
}

int AppPSdkIsAppProtectionRunning(void)
{
    return env_flag("AppPSdkIsAppProtectionRunning");
}

int AppPSdkCommunicateToUpdaterService(void)
{
    return env_flag("AppPSdkCommunicateToUpdaterService");
}
