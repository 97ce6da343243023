/* Stand-in for the native feature-flag library FeatureFlagHelper.dll. Flags come from environment
 * variables, read at each call: a flag key names its variable, and each named export reads the
 * variable named as the export. Strings cross as UTF-16 and BOOLs as 4-byte ints. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include "utf16.h"

enum { FLAG_FOUND, FLAG_NOTFOUND };

/* The value of the variable named by a UTF-16 key, NULL when unset. */
static const char *key_value(const uint16_t *key)
{
    char name[1024];
    name[convert("UTF-8", "UTF-16LE", (char *)key, wide_length(key) * 2, name, sizeof name - 1)] = 0;
    return getenv(name);
}

static int env_int(const char *name)
{
    const char *v = getenv(name);
    return v ? atoi(v) : 0;
}

int isFeatureEnabled(const uint16_t *key, int *status)
{
    const char *v = key_value(key);
    *status = v ? FLAG_FOUND : FLAG_NOTFOUND;
    return v && atoi(v) != 0;
}

int getFeatureFlagStringValue(const uint16_t *key, uint16_t *value, int size)
{
    const char *v = key_value(key);
    size_t n;
    if (!v)
        return FLAG_NOTFOUND;
    n = convert("UTF-16LE", "UTF-8", (char *)v, strlen(v), (char *)value, (size - 1) * 2);
    value[n / 2] = 0;
    return FLAG_FOUND;
}

int getFeatureFlagDwordValue(const uint16_t *key, int *status)
{
    const char *v = key_value(key);
    *status = v ? FLAG_FOUND : FLAG_NOTFOUND;
    return v ? atoi(v) : 0;
}

void getPluginsFeatureFlagStatusForCsharp(int count, const uint16_t **ids, int *statuses, int impersonation)
{
    int i;
    for (i = 0; i < count; i++)
    {
        const char *v = key_value(ids[i]);
        statuses[i] = v && atoi(v) != 0;
    }
}

int isSilentAutoUpdateEnabled(int impersonation)
{
    return env_int("isSilentAutoUpdateEnabled") != 0;
}

int GetUpdaterChannelingConfig(void) { return env_int("GetUpdaterChannelingConfig"); }
int GetSelectedUpdaterChannelFromLD(void) { return env_int("GetSelectedUpdaterChannelFromLD"); }

#define SWITCH(name) int name(void) { return env_int(#name) != 0; }
SWITCH(isAuthmanLiteEnabled)
SWITCH(isLongLivedTokenEnabled)
SWITCH(isConnectionLeaseEnabled)
SWITCH(isSentryCrashReportingEnabled)
SWITCH(isIcaFileInMemoryEnabled)
SWITCH(isSendNetworkInfoToCASEnabled)
SWITCH(isHTTPRedirectionEnabled)
SWITCH(isUserAgentControllerEnabled)
SWITCH(isTokenStoringEnabled)
SWITCH(isConfigAccountFromSelfServiceEnabled)
SWITCH(isSoftwareRenderingEnabledforSelfService)
SWITCH(isEdgeWebviewEnabled)
SWITCH(isAnalyticsBufferingEnabled)
SWITCH(isAccountMigrationEnabled)
SWITCH(isOverLayGreyScreenRemovalEnabled)
SWITCH(UseWorkspaceBrowserAsSystemBrowser)
SWITCH(isJumpListSupportEnabled)
SWITCH(isStartMenuActionsSupportEnabled)
SWITCH(isReconnectionPromptEnabled)
SWITCH(isWorkspaceBrowserSSOEnabled)
SWITCH(isNewLaunchExpEnabled)
SWITCH(isPerformanceInstrumentationEnabled)
SWITCH(isAppProtectionAntiDllInjectionEnabled)
SWITCH(isPolicyDocVerificationEnabled)
SWITCH(isAppProtectionScreenShotToastEnabled)
SWITCH(isQuickDesktopLaunchEnabled)
SWITCH(isWorkspaceBrowserGACSEnabled)
SWITCH(isOpenCWBOutsideCWAEnabled)
SWITCH(isMakeWorkBrowserEnabled)
SWITCH(isLaunchCEBFromWSUIEnabled)
SWITCH(isDesktopViewerPowerSavingEnabled)
SWITCH(isNewLaunchExperienceForSFEnabled)
SWITCH(isCompressedGroupsEnabled)
SWITCH(isDesktopShortcutsViaWSUIEnabled)
SWITCH(isSPAOnPremWithCEBEnabled)
SWITCH(isQuickDesktopLaunchForSFEnabled)
SWITCH(isUnifiedAuthenticationEnabled)
SWITCH(isAADSSOEnabled)
SWITCH(isAMLWithCEBEnabled)
