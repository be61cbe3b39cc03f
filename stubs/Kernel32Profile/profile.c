/*
 * Stand-in for the Windows kernel32 private profile (INI file) API, for Mono on Linux: only
 * WritePrivateProfileString (Unicode), the entry that ManageCM's IniAPI calls. ManageCM.exe.config
 * maps kernel32.dll's WritePrivateProfileString to this library, libkernel32profile.so.
 * It sets key=value in [section] of the file, adding the file, the section or the key when missing;
 * other lines are kept as they are. The file is read and written as UTF-8.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* UTF-16 (as Mono passes LPWStr) to a new UTF-8 string. */
static char *utf8(const uint16_t *s)
{
    size_t n = 0;
    while (s[n]) n++;
    char *out = malloc(4 * n + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) *p++ = c;
        else if (c < 0x800) { *p++ = 0xC0 | c >> 6; *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | c >> 12; *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | c >> 18; *p++ = 0x80 | (c >> 12 & 0x3F); *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return out;
}

/* Whether the text from s to e, without surrounding blanks, equals name (ignoring case). */
static int same(const char *s, const char *e, const char *name)
{
    while (s < e && (*s == ' ' || *s == '\t')) s++;
    while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r')) e--;
    return (size_t)(e - s) == strlen(name) && strncasecmp(s, name, e - s) == 0;
}

int WritePrivateProfileStringW(const uint16_t *section, const uint16_t *key, const uint16_t *value, const uint16_t *file)
{
    if (!section || !key || !value || !file) return 0;
    char *sec = utf8(section), *k = utf8(key), *v = utf8(value), *path = utf8(file);
    char *text = NULL;
    long size = 0;
    FILE *f = fopen(path, "rb");
    if (f) {
        fseek(f, 0, SEEK_END);
        size = ftell(f);
        fseek(f, 0, SEEK_SET);
        text = malloc(size + 1);
        size = (long)fread(text, 1, size, f);
        fclose(f);
    }
    int ok = 0;
    if ((f = fopen(path, "wb"))) {
        int inSection = 0, done = 0;
        long pos = 0;
        while (pos < size) {
            char *line = text + pos, *end = memchr(line, '\n', size - pos);
            long len = end ? end - line + 1 : size - pos;
            char *close = memchr(line, ']', len);
            if (*line == '[' && close) {
                if (inSection && !done) { fprintf(f, "%s=%s\r\n", k, v); done = 1; }
                inSection = same(line + 1, close, sec);
                fwrite(line, 1, len, f);
            } else {
                char *eq = memchr(line, '=', len);
                if (inSection && !done && eq && same(line, eq, k)) { fprintf(f, "%s=%s\r\n", k, v); done = 1; }
                else fwrite(line, 1, len, f);
            }
            pos += len;
        }
        if (!done) {
            if (size > 0 && text[size - 1] != '\n') fputs("\r\n", f);
            if (!inSection) fprintf(f, "[%s]\r\n", sec);
            fprintf(f, "%s=%s\r\n", k, v);
        }
        ok = fclose(f) == 0;
    }
    free(text); free(sec); free(k); free(v); free(path);
    return ok;
}
