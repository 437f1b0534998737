/*
 * Stand-in for the Windows INI file calls GetPrivateProfileString and WritePrivateProfileString
 * of kernel32.dll, which this machine lacks. The library's project builds it into
 * libkernel32.so beside the assembly, and Automation.EventWatcher.dll.config (beside it too)
 * maps these two entries of DllImport("kernel32.dll") to it, since Mono's own map of
 * kernel32.dll would not look for them elsewhere.
 *
 * Both work on the INI file itself: "[section]" lines and "key=value" lines, names matching in
 * any letter case (ASCII), spaces around names and values left out. The file's bytes are read
 * one byte to one character, as the legacy files are ANSI.
 *  - GetPrivateProfileString takes UTF-16 strings (CharSet.Unicode). With no section it lists
 *    the section names, with no key the key names of the section, each ended by a NUL and the
 *    list by a second NUL; otherwise it gives the key's value, or the default when there is
 *    none (or no file). It answers the number of characters copied, leaving out the last NUL,
 *    cut to fit the buffer.
 *  - WritePrivateProfileString takes UTF-16 strings too (CharSet.Unicode) and only deletes: with
 *    no value it removes the key, with no key the whole section, and answers whether it removed
 *    anything. Any other request fails.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static unsigned char *read_file(const char *path, size_t *len)
{
    FILE *f = fopen(path, "rb");
    unsigned char *data = NULL;
    long n;

    if (!f) return NULL;
    if (fseek(f, 0, SEEK_END) == 0 && (n = ftell(f)) >= 0 && fseek(f, 0, SEEK_SET) == 0
        && (data = malloc(n + 1)) && fread(data, 1, n, f) == (size_t)n)
        *len = n;
    else
    {
        free(data);
        data = NULL;
    }
    fclose(f);
    return data;
}

static void trim(const unsigned char **s, size_t *n)
{
    while (*n && (**s == ' ' || **s == '\t')) { (*s)++; (*n)--; }
    while (*n && ((*s)[*n - 1] == ' ' || (*s)[*n - 1] == '\t')) (*n)--;
}

/* Reads the line starting at *p (up to data_end) and moves *p past its line end. Answers 1 for
   a "[name]" line, 2 for a "name=value" line, 0 for any other. */
static int next_line(const unsigned char **p, const unsigned char *data_end,
                     const unsigned char **name, size_t *nlen, const unsigned char **val, size_t *vlen)
{
    const unsigned char *s = *p, *e = memchr(s, '\n', data_end - s), *c;
    size_t n = (e ? e : data_end) - s;

    *p = e ? e + 1 : data_end;
    if (n && s[n - 1] == '\r') n--;
    trim(&s, &n);
    if (n && s[0] == '[' && (c = memchr(s, ']', n)))
    {
        *name = s + 1;
        *nlen = c - s - 1;
        trim(name, nlen);
        return 1;
    }
    if (!n || s[0] == ';' || !(c = memchr(s, '=', n))) return 0;
    *name = s;
    *nlen = c - s;
    trim(name, nlen);
    *val = c + 1;
    *vlen = n - (c + 1 - s);
    trim(val, vlen);
    return 2;
}

static int fold(int c) { return c >= 'A' && c <= 'Z' ? c + 32 : c; }

/* Whether the UTF-16 string w is the n bytes at s, ASCII letters in any case. */
static int same_w(const uint16_t *w, const unsigned char *s, size_t n)
{
    size_t i;

    for (i = 0; i < n; i++)
        if (!w[i] || fold(w[i]) != fold(s[i])) return 0;
    return w[i] == 0;
}

/* The UTF-16 file name as a UTF-8 path. */
static char *utf8_path(const uint16_t *w)
{
    size_t n = 0, i;
    char *s, *o;

    while (w[n]) n++;
    if (!(s = o = malloc(3 * n + 1))) return NULL;
    for (i = 0; i < n; i++)
    {
        uint32_t c = w[i];

        if (c >= 0xD800 && c < 0xDC00 && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80) *o++ = c;
        else if (c < 0x800) { *o++ = 0xC0 | c >> 6; *o++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *o++ = 0xE0 | c >> 12; *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
        else { *o++ = 0xF0 | c >> 18; *o++ = 0x80 | (c >> 12 & 0x3F); *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
    }
    *o = '\0';
    return s;
}

/* Puts the n bytes at s, one byte to one UTF-16 character, into the buffer as far as it holds
   them, counting them all in *at. */
static void put(uint16_t *buffer, uint32_t size, size_t *at, const unsigned char *s, size_t n)
{
    size_t i;

    for (i = 0; i < n; i++, (*at)++)
        if (*at < size) buffer[*at] = s[i];
}

uint32_t GetPrivateProfileString(const uint16_t *section, const uint16_t *key, const uint16_t *def,
                                 uint16_t *buffer, uint32_t size, const uint16_t *file)
{
    unsigned char *data = NULL;
    const unsigned char *p, *name, *val;
    size_t len = 0, nlen, vlen, n = 0, i;
    int list = !section || !key, in = 0, found = 0, missing, kind;
    char *path;

    if (!buffer || !size) return 0;
    if (file && (path = utf8_path(file)))
    {
        data = read_file(path, &len);
        free(path);
    }

    missing = !data;
    for (p = data; !missing && p < data + len; )
    {
        kind = next_line(&p, data + len, &name, &nlen, &val, &vlen);
        if (kind == 1) in = section && same_w(section, name, nlen);
        if ((kind == 1 && !section) || (kind == 2 && in && !key))
        {
            put(buffer, size, &n, name, nlen);
            put(buffer, size, &n, (const unsigned char *)"", 1);
        }
        else if (kind == 2 && in && !found && same_w(key, name, nlen))
        {
            put(buffer, size, &n, val, vlen);
            found = 1;
        }
    }
    free(data);

    if (!list || missing)
    {
        if (missing || !found)
        {
            n = 0;
            while (def && def[n]) n++;
            while (n && def[n - 1] == ' ') n--;
            for (i = 0; i < n && i < size; i++) buffer[i] = def[i];
        }
        if (n >= size) n = size - 1;
        buffer[n] = 0;
        return n;
    }
    if (n < size)
    {
        buffer[n] = 0;
        return n;
    }
    if (size < 2)
    {
        buffer[0] = 0;
        return 0;
    }
    buffer[size - 2] = buffer[size - 1] = 0;
    return size - 2;
}

int WritePrivateProfileString(const uint16_t *section, const uint16_t *key, const uint16_t *value, const uint16_t *file)
{
    unsigned char *data, *out;
    const unsigned char *p, *line, *name, *val;
    size_t len, nlen, vlen;
    int in = 0, done = 0, kind;
    char *path;
    FILE *f;

    if (!section || value || !file || !(path = utf8_path(file))) return 0;
    if (!(data = read_file(path, &len)))
    {
        free(path);
        return 0;
    }

    /* Keeps the lines that stay, moving them up over those removed. */
    for (p = out = data; p < data + len; )
    {
        line = p;
        kind = next_line(&p, data + len, &name, &nlen, &val, &vlen);
        if (kind == 1) in = same_w(section, name, nlen);
        if (in && (!key || (kind == 2 && same_w(key, name, nlen))))
        {
            done = 1;
            continue;
        }
        memmove(out, line, p - line);
        out += p - line;
    }

    if (done)
    {
        f = fopen(path, "wb");
        done = f && fwrite(data, 1, out - data, f) == (size_t)(out - data);
        if (f && fclose(f) != 0) done = 0;
    }
    free(data);
    free(path);
    return done;
}
