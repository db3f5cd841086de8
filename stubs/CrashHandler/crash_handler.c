/* Stand-in for the crash handler native plugin (CrashHandlerDll) that LogManager sets up: there is no crash reporter
   here, so it keeps the settings it is given (app, room, platform, user, log folder, current log, auto upload) in
   crash_handler.txt of the log folder it is given, where a crash report would go. The strings come as UTF-16
   (LPTStr). VRMeeting.csproj builds it with gcc. */
#include <stdint.h>
#include <stdio.h>

static void Utf8(const uint16_t *text, char *out, size_t size)
{
    size_t n = 0;
    for (; text != NULL && *text != 0 && n + 4 < size; text++)
    {
        uint32_t c = *text;
        if (c >= 0xD800 && c < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + (text[1] - 0xDC00);
            text++;
        }
        if (c < 0x80)
        {
            out[n++] = (char)c;
        }
        else if (c < 0x800)
        {
            out[n++] = (char)(0xC0 | (c >> 6));
            out[n++] = (char)(0x80 | (c & 0x3F));
        }
        else if (c < 0x10000)
        {
            out[n++] = (char)(0xE0 | (c >> 12));
            out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            out[n++] = (char)(0xF0 | (c >> 18));
            out[n++] = (char)(0x80 | ((c >> 12) & 0x3F));
            out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[n] = 0;
}

void InitCrashHandler(const uint16_t *appName, const uint16_t *roomId, const uint16_t *platform, const uint16_t *userId,
                      const uint16_t *logFolder, const uint16_t *currentLog, int isAutoUpload)
{
    char folder[4096], path[4200], app[512], room[512], plat[512], user[512], log[4096];
    FILE *file;
    Utf8(logFolder, folder, sizeof(folder));
    if (folder[0] == 0)
    {
        return;
    }
    snprintf(path, sizeof(path), "%s/crash_handler.txt", folder);
    file = fopen(path, "w");
    if (file == NULL)
    {
        return;
    }
    Utf8(appName, app, sizeof(app));
    Utf8(roomId, room, sizeof(room));
    Utf8(platform, plat, sizeof(plat));
    Utf8(userId, user, sizeof(user));
    Utf8(currentLog, log, sizeof(log));
    fprintf(file, "app=%s\nroom=%s\nplatform=%s\nuser=%s\nlog=%s\nautoUpload=%d\n", app, room, plat, user, log, isAutoUpload);
    fclose(file);
}
