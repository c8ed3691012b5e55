/*
 * win32native: stands in for the Windows DLLs (advapi32.dll, user32.dll, wintrust.dll) that the service
 * host calls through P/Invoke (Common.Host Win32PInvoke, BootStrapper). These machines have no Windows;
 * the host's .config maps those DLL names onto this library with Mono <dllmap> entries, so Service and
 * DebugServiceForm run their registration code paths and BootStrapper its signature check instead of
 * failing with DllNotFoundException.
 *
 * Exports, with the entry points and parameter types of the declarations in Win32PInvoke.cs:
 *   advapi32  RegisterServiceCtrlHandlerExW(LPCWSTR, LPHANDLER_FUNCTION_EX, LPVOID) -> SERVICE_STATUS_HANDLE
 *   user32    RegisterPowerSettingNotification(HANDLE, LPCGUID, DWORD)              -> HPOWERNOTIFY
 *   user32    UnregisterPowerSettingNotification(HPOWERNOTIFY)                      -> BOOL
 *   user32    RegisterDeviceNotificationW(HANDLE, LPVOID, DWORD)                     -> HDEVNOTIFY
 *   user32    UnregisterDeviceNotification(HDEVNOTIFY)                              -> BOOL
 *   wintrust  WinVerifyTrust(HWND, GUID *, WINTRUST_DATA *)                         -> LONG
 *
 * Like the real calls, a registration returns a non-zero handle that is unique and stays valid until it
 * is unregistered; the registered service control handler (with its context and service name) and each
 * notification's recipient, setting GUID or device filter are kept. No power, session or device event
 * source exists here, so nothing is ever delivered by itself. The one extra export,
 * win32native_service_control, plays the service control manager's side: it calls the handler that was
 * registered for a service name, as the SCM would when an event arrives.
 * WinVerifyTrust checks a file's Authenticode signature with osslsigncode (verify): the signed digest
 * must match the file and the signer's chain must end in a trusted root. The machine's trusted root
 * store is the PEM file trusted-roots.pem beside this library (start.sh puts its certificate there).
 * Failures return 0/FALSE and set the last error (errno, which Mono's SetLastError reads) to the
 * Windows error code the real call gives.
 *
 * Build: build.sh (gcc -shared -fPIC -O2 -Wall -o bin/libwin32native.so win32native.c -lpthread)
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <pthread.h>
#include <spawn.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/wait.h>
#include <unistd.h>

typedef int32_t BOOL;
typedef uint32_t DWORD;
typedef uint16_t WCHAR;                  /* UTF-16, as Mono marshals CharSet.Unicode strings */
typedef void *HANDLE;

typedef struct { uint32_t Data1; uint16_t Data2; uint16_t Data3; uint8_t Data4[8]; } GUID;

/* HandlerEx (Win32PInvoke.ServiceControlHandlerEx) */
typedef DWORD (*LPHANDLER_FUNCTION_EX)(DWORD control, DWORD eventType, void *eventData, void *context);

/* Header of a DEV_BROADCAST_* filter */
typedef struct { DWORD dbch_size; DWORD dbch_devicetype; DWORD dbch_reserved; } DEV_BROADCAST_HDR;

#define ERROR_INVALID_HANDLE        6
#define ERROR_NOT_ENOUGH_MEMORY     8
#define ERROR_INVALID_DATA          13
#define ERROR_INVALID_PARAMETER     87
#define ERROR_SERVICE_DOES_NOT_EXIST 1060

#define TRUST_E_PROVIDER_UNKNOWN     ((int32_t)0x800B0001)
#define TRUST_E_SUBJECT_FORM_UNKNOWN ((int32_t)0x800B0003)
#define TRUST_E_FAIL                 ((int32_t)0x800B010B)
#define WTD_CHOICE_FILE              1

/* WINTRUST_FILE_INFO and WINTRUST_DATA (wintrust.h), as far as WinVerifyTrust reads them */
typedef struct { DWORD cbStruct; const WCHAR *pcwszFilePath; HANDLE hFile; const GUID *pgKnownSubject; } WINTRUST_FILE_INFO;
typedef struct {
    DWORD cbStruct; void *pPolicyCallbackData; void *pSIPClientData; DWORD dwUIChoice;
    DWORD fdwRevocationChecks; DWORD dwUnionChoice; WINTRUST_FILE_INFO *pFile;
} WINTRUST_DATA;

/* WINTRUST_ACTION_GENERIC_VERIFY_V2 {00AAC56B-CD44-11d0-8CC2-00C04FC295EE} */
static const GUID generic_verify_v2 = { 0x00AAC56B, 0xCD44, 0x11d0, { 0x8C, 0xC2, 0x00, 0xC0, 0x4F, 0xC2, 0x95, 0xEE } };

#define DEVICE_NOTIFY_SERVICE_HANDLE        0x00000001
#define DEVICE_NOTIFY_CALLBACK              0x00000002
#define DEVICE_NOTIFY_ALL_INTERFACE_CLASSES 0x00000004
#define DBT_DEVTYP_DEVICEINTERFACE          0x00000005

#define MAX_SERVICE_NAME 256

enum kind { KIND_SERVICE = 1, KIND_POWER = 2, KIND_DEVICE = 3 };

struct registration {
    struct registration *next;
    uintptr_t handle;
    enum kind kind;
    /* KIND_SERVICE */
    WCHAR name[MAX_SERVICE_NAME + 1];
    LPHANDLER_FUNCTION_EX handler;
    void *context;
    /* KIND_POWER / KIND_DEVICE */
    HANDLE recipient;
    DWORD flags;
    GUID setting;
    void *filter;                        /* copy of the device filter the caller passed */
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct registration *registrations;
/* Handles count up from a base that looks like a Windows handle and never repeat. */
static uintptr_t next_handle = 0x10000;

static size_t wlen(const WCHAR *s)
{
    size_t n = 0;
    while (s[n])
        n++;
    return n;
}

static int wequal(const WCHAR *a, const WCHAR *b)
{
    /* Service names compare case-insensitively (ASCII), as the SCM's do. */
    for (;; a++, b++) {
        WCHAR x = (*a >= 'a' && *a <= 'z') ? *a - 32 : *a;
        WCHAR y = (*b >= 'a' && *b <= 'z') ? *b - 32 : *b;
        if (x != y)
            return 0;
        if (!x)
            return 1;
    }
}

/* Adds r with a fresh handle; called with the lock held. */
static uintptr_t add(struct registration *r)
{
    next_handle += 4;
    r->handle = next_handle;
    r->next = registrations;
    registrations = r;
    return r->handle;
}

/* Unlinks and frees the registration of the given kind; returns 1 if there was one. */
static int remove_handle(uintptr_t handle, enum kind kind)
{
    struct registration **p;
    int found = 0;

    pthread_mutex_lock(&lock);
    for (p = &registrations; *p; p = &(*p)->next) {
        if ((*p)->handle == handle && (*p)->kind == kind) {
            struct registration *r = *p;
            *p = r->next;
            free(r->filter);
            free(r);
            found = 1;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return found;
}

/* advapi32 RegisterServiceCtrlHandlerExW. Registering again for the same service name replaces the
 * handler and returns the same status handle, as the SCM does. */
HANDLE RegisterServiceCtrlHandlerExW(const WCHAR *lpServiceName, LPHANDLER_FUNCTION_EX lpHandlerProc, void *lpContext)
{
    struct registration *r;
    uintptr_t handle = 0;

    if (!lpServiceName || !*lpServiceName || !lpHandlerProc || wlen(lpServiceName) > MAX_SERVICE_NAME) {
        errno = ERROR_INVALID_PARAMETER;
        return NULL;
    }

    pthread_mutex_lock(&lock);
    for (r = registrations; r; r = r->next) {
        if (r->kind == KIND_SERVICE && wequal(r->name, lpServiceName)) {
            r->handler = lpHandlerProc;
            r->context = lpContext;
            handle = r->handle;
            break;
        }
    }
    if (!handle) {
        r = calloc(1, sizeof *r);
        if (r) {
            r->kind = KIND_SERVICE;
            memcpy(r->name, lpServiceName, (wlen(lpServiceName) + 1) * sizeof(WCHAR));
            r->handler = lpHandlerProc;
            r->context = lpContext;
            handle = add(r);
        }
    }
    pthread_mutex_unlock(&lock);

    errno = handle ? 0 : ERROR_NOT_ENOUGH_MEMORY;
    return (HANDLE)handle;
}

/* user32 RegisterPowerSettingNotification */
HANDLE RegisterPowerSettingNotification(HANDLE hRecipient, const GUID *PowerSettingGuid, DWORD Flags)
{
    struct registration *r;
    uintptr_t handle;

    if (!hRecipient || !PowerSettingGuid || Flags > DEVICE_NOTIFY_CALLBACK) {
        errno = ERROR_INVALID_PARAMETER;
        return NULL;
    }

    r = calloc(1, sizeof *r);
    if (!r) {
        errno = ERROR_NOT_ENOUGH_MEMORY;
        return NULL;
    }
    r->kind = KIND_POWER;
    r->recipient = hRecipient;
    r->flags = Flags;
    r->setting = *PowerSettingGuid;

    pthread_mutex_lock(&lock);
    handle = add(r);
    pthread_mutex_unlock(&lock);

    errno = 0;
    return (HANDLE)handle;
}

/* user32 UnregisterPowerSettingNotification */
BOOL UnregisterPowerSettingNotification(HANDLE Handle)
{
    if (!remove_handle((uintptr_t)Handle, KIND_POWER)) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    errno = 0;
    return 1;
}

/* user32 RegisterDeviceNotificationW: the filter starts with a DEV_BROADCAST_HDR whose dbch_size is
 * the size of the whole filter structure. */
HANDLE RegisterDeviceNotificationW(HANDLE hRecipient, void *NotificationFilter, DWORD Flags)
{
    const DEV_BROADCAST_HDR *hdr = NotificationFilter;
    struct registration *r;
    uintptr_t handle;

    if (!hRecipient || !hdr || (Flags & ~(DWORD)(DEVICE_NOTIFY_SERVICE_HANDLE | DEVICE_NOTIFY_ALL_INTERFACE_CLASSES))) {
        errno = ERROR_INVALID_PARAMETER;
        return NULL;
    }
    if (hdr->dbch_size < sizeof *hdr || hdr->dbch_size > 4096) {
        errno = ERROR_INVALID_DATA;
        return NULL;
    }

    r = calloc(1, sizeof *r);
    if (!r || !(r->filter = malloc(hdr->dbch_size))) {
        free(r);
        errno = ERROR_NOT_ENOUGH_MEMORY;
        return NULL;
    }
    memcpy(r->filter, hdr, hdr->dbch_size);
    r->kind = KIND_DEVICE;
    r->recipient = hRecipient;
    r->flags = Flags;

    pthread_mutex_lock(&lock);
    handle = add(r);
    pthread_mutex_unlock(&lock);

    errno = 0;
    return (HANDLE)handle;
}

/* user32 UnregisterDeviceNotification */
BOOL UnregisterDeviceNotification(HANDLE Handle)
{
    if (!remove_handle((uintptr_t)Handle, KIND_DEVICE)) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    errno = 0;
    return 1;
}

/* The service control manager's side (not a Windows export): hands a control to the HandlerEx that
 * was registered for lpServiceName and returns what it returned. ERROR_SERVICE_DOES_NOT_EXIST when no
 * handler is registered for that name. */
DWORD win32native_service_control(const WCHAR *lpServiceName, DWORD control, DWORD eventType, void *eventData)
{
    struct registration *r;
    LPHANDLER_FUNCTION_EX handler = NULL;
    void *context = NULL;

    if (!lpServiceName)
        return ERROR_INVALID_PARAMETER;

    pthread_mutex_lock(&lock);
    for (r = registrations; r; r = r->next) {
        if (r->kind == KIND_SERVICE && wequal(r->name, lpServiceName)) {
            handler = r->handler;
            context = r->context;
            break;
        }
    }
    pthread_mutex_unlock(&lock);

    /* Called outside the lock: the handler may register or unregister notifications itself. */
    return handler ? handler(control, eventType, eventData, context) : ERROR_SERVICE_DOES_NOT_EXIST;
}

/* UTF-16 to UTF-8 into out (size n); returns 0 when it does not fit. */
static int to_utf8(const WCHAR *s, char *out, size_t n)
{
    size_t o = 0;
    for (; *s; s++) {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        int len = c < 0x80 ? 1 : c < 0x800 ? 2 : c < 0x10000 ? 3 : 4;
        if (o + len >= n)
            return 0;
        if (len == 1)
            out[o++] = (char)c;
        else {
            out[o++] = (char)((len == 2 ? 0xC0 : len == 3 ? 0xE0 : 0xF0) | (c >> (6 * (len - 1))));
            while (--len)
                out[o++] = (char)(0x80 | ((c >> (6 * (len - 1))) & 0x3F));
        }
    }
    out[o] = 0;
    return 1;
}

/* wintrust WinVerifyTrust for WINTRUST_ACTION_GENERIC_VERIFY_V2 on a file: 0 when osslsigncode
 * verifies the file's signature against trusted-roots.pem, TRUST_E_FAIL otherwise. */
int32_t WinVerifyTrust(HANDLE hwnd, const GUID *pgActionID, WINTRUST_DATA *pWVTData)
{
    char path[PATH_MAX], roots[PATH_MAX];
    Dl_info self;
    posix_spawn_file_actions_t quiet;
    pid_t pid;
    int status;

    (void)hwnd;
    if (!pgActionID || memcmp(pgActionID, &generic_verify_v2, sizeof(GUID)) != 0)
        return TRUST_E_PROVIDER_UNKNOWN;
    if (!pWVTData || pWVTData->dwUnionChoice != WTD_CHOICE_FILE || !pWVTData->pFile || !pWVTData->pFile->pcwszFilePath
        || !to_utf8(pWVTData->pFile->pcwszFilePath, path, sizeof path))
        return TRUST_E_SUBJECT_FORM_UNKNOWN;
    if (!dladdr((void *)WinVerifyTrust, &self) || strlen(self.dli_fname) + sizeof "trusted-roots.pem" > sizeof roots)
        return TRUST_E_FAIL;
    strcpy(roots, self.dli_fname);
    strcpy(strrchr(roots, '/') ? strrchr(roots, '/') + 1 : roots, "trusted-roots.pem");

    char *argv[] = { "osslsigncode", "verify", "-in", path, "-CAfile", roots, NULL };
    posix_spawn_file_actions_init(&quiet);
    posix_spawn_file_actions_addopen(&quiet, 1, "/dev/null", O_WRONLY, 0);
    posix_spawn_file_actions_addopen(&quiet, 2, "/dev/null", O_WRONLY, 0);
    int verified = posix_spawnp(&pid, "osslsigncode", &quiet, NULL, argv, environ) == 0
        && waitpid(pid, &status, 0) == pid && WIFEXITED(status) && WEXITSTATUS(status) == 0;
    posix_spawn_file_actions_destroy(&quiet);
    return verified ? 0 : TRUST_E_FAIL;
}
