/*
 * Stand-in for winmm.dll's mciSendStringA, the Windows multimedia call that moves a CD tray.
 * It stands in where winmm.dll doesn't exist (off Windows): built as libwinmm.dll.so beside
 * the programs that load it, where .NET's DllImport("winmm.dll") finds it. It understands the
 * three commands its callers send:
 *   open X: type CDAudio alias A   opens drive X under alias A
 *   set A door open|closed         moves the tray of the drive opened as A
 *   close A                        closes the drive opened as A, freeing the alias
 * It returns 0, or an MCI error number for an unknown alias, an alias already open or a
 * command it can't read.
 * When the environment variable MCI_LOG names a file, each command and its result are
 * appended to it, one line each: "<command> => <result>".
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define MCIERR_UNRECOGNIZED_COMMAND 261
#define MCIERR_INVALID_DEVICE_NAME 263
#define MCIERR_DUPLICATE_ALIAS 289
#define MAX_ALIASES 32
#define MAX_NAME 64

struct device
{
    char alias[MAX_NAME];
    char drive;
    int doorOpen;
};

static struct device m_devices[MAX_ALIASES];
static int m_deviceCount = 0;

static struct device *find_device(const char *alias)
{
    for (int i = 0; i < m_deviceCount; i++)
    {
        if (strcasecmp(m_devices[i].alias, alias) == 0)
            return &m_devices[i];
    }
    return NULL;
}

static int open_device(char drive, const char *alias)
{
    if (find_device(alias) != NULL)
        return MCIERR_DUPLICATE_ALIAS;
    if (m_deviceCount == MAX_ALIASES)
        return MCIERR_INVALID_DEVICE_NAME;
    struct device *device = &m_devices[m_deviceCount++];
    snprintf(device->alias, MAX_NAME, "%s", alias);
    device->drive = drive;
    device->doorOpen = 0;
    return 0;
}

static int close_device(const char *alias)
{
    struct device *device = find_device(alias);
    if (device == NULL)
        return MCIERR_INVALID_DEVICE_NAME;
    *device = m_devices[--m_deviceCount];
    return 0;
}

static int run_command(const char *command)
{
    char drive[MAX_NAME], alias[MAX_NAME], type[MAX_NAME], state[MAX_NAME], rest[2];

    if (sscanf(command, "open %63s type %63s alias %63s %1s", drive, type, alias, rest) == 3)
    {
        if (strlen(drive) != 2 || drive[1] != ':' || strcasecmp(type, "CDAudio") != 0)
            return MCIERR_UNRECOGNIZED_COMMAND;
        return open_device(drive[0], alias);
    }
    if (sscanf(command, "set %63s door %63s %1s", alias, state, rest) == 2)
    {
        struct device *device = find_device(alias);
        if (device == NULL)
            return MCIERR_INVALID_DEVICE_NAME;
        if (strcasecmp(state, "open") == 0)
            device->doorOpen = 1;
        else if (strcasecmp(state, "closed") == 0)
            device->doorOpen = 0;
        else
            return MCIERR_UNRECOGNIZED_COMMAND;
        return 0;
    }
    if (sscanf(command, "close %63s %1s", alias, rest) == 1)
        return close_device(alias);
    return MCIERR_UNRECOGNIZED_COMMAND;
}

int mciSendStringA(const char *command, char *returnString, int returnLength, void *hwndCallback)
{
    (void)hwndCallback;
    int result = command == NULL ? MCIERR_UNRECOGNIZED_COMMAND : run_command(command);
    if (returnString != NULL && returnLength > 0)
        returnString[0] = '\0';

    const char *logPath = getenv("MCI_LOG");
    if (logPath != NULL && logPath[0] != '\0')
    {
        FILE *log = fopen(logPath, "a");
        if (log != NULL)
        {
            fprintf(log, "%s => %d\n", command == NULL ? "" : command, result);
            fclose(log);
        }
    }
    return result;
}
