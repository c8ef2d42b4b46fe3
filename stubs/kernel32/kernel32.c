/* Stand-in for kernel32, which Mono lacks off Windows: the three profile (ini file) functions
 * that user.ini calls, doing their work on the file. Built by 002_user into bin/libkernel32.so.
 * Sections and keys match without regard to case; a backslash in a path is a separator. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

/* The file's text, or NULL when it can't be read. */
static char *load(const char *file, char *path)
{
    size_t n = strlen(file) < 4095 ? strlen(file) : 4095;
    memcpy(path, file, n);
    path[n] = 0;
    for (char *p = path; *p; p++)
        if (*p == '\\') *p = '/';
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long len = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *text = calloc(len + 1, 1);
    if (fread(text, 1, len, f) != (size_t)len) len = 0;
    text[len] = 0;
    fclose(f);
    return text;
}

/* Cuts the next line off *text, with its blanks trimmed. */
static char *next_line(char **text)
{
    char *line = *text, *end = line + strcspn(line, "\n");
    *text = *end ? end + 1 : end;
    *end = 0;
    while (isspace((unsigned char)*line)) line++;
    for (end = line + strlen(line); end > line && isspace((unsigned char)end[-1]); end--) *end = 0;
    *end = 0;
    return line;
}

/* The section's name when the line heads one, else NULL. */
static char *section_of(char *line)
{
    char *close = strchr(line, ']');
    if (line[0] != '[' || !close) return NULL;
    *close = 0;
    return line + 1;
}

/* Splits "key = value"; NULL when the line holds no '='. */
static char *value_of(char *line)
{
    char *eq = strchr(line, '='), *end = eq;
    if (!eq) return NULL;
    while (end > line && isspace((unsigned char)end[-1])) end--;
    *end = 0;
    for (eq++; isspace((unsigned char)*eq); eq++);
    return eq;
}

static int copy_out(char *ret, int size, const char *value)
{
    int n = (int)strlen(value);
    if (size <= 0) return 0;
    if (n > size - 1) n = size - 1;
    memcpy(ret, value, n);
    ret[n] = 0;
    return n;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *file)
{
    char path[4096], *text = load(file, path), *rest = text, *name, *value;
    int inside = 0, n = -1;
    while (text && *rest && n < 0) {
        char *line = next_line(&rest);
        if ((name = section_of(line))) inside = !strcasecmp(name, section);
        else if (inside && (value = value_of(line)) && !strcasecmp(line, key)) n = copy_out(ret, size, value);
    }
    if (n < 0) n = copy_out(ret, size, def ? def : "");
    free(text);
    return n;
}

int GetPrivateProfileSection(const char *section, char *ret, int size, const char *file)
{
    char path[4096], *text = load(file, path), *rest = text, *name;
    int inside = 0, n = 0;
    while (text && *rest) {
        char *line = next_line(&rest);
        int len = (int)strlen(line);
        if ((name = section_of(line))) inside = !strcasecmp(name, section);
        else if (inside && strchr(line, '=') && n + len + 2 <= size) {
            memcpy(ret + n, line, len + 1);
            n += len + 1;
        }
    }
    if (size > n) ret[n] = 0;
    if (size > n + 1) ret[n + 1] = 0;
    free(text);
    return n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *file)
{
    char path[4096], *text = load(file, path), *rest = text, *out = NULL, *name, *value;
    size_t out_len = 0;
    int inside = 0, found = 0, done = 0;
    FILE *mem = open_memstream(&out, &out_len);
    while (text && *rest) {
        char *line = next_line(&rest), copy[4096];
        snprintf(copy, sizeof copy, "%s", line);
        if ((name = section_of(copy))) {
            if (inside && !done) { fprintf(mem, "%s=%s\n", key, val); done = 1; }
            inside = !strcasecmp(name, section);
            found |= inside;
        }
        else if (inside && !done && (value = value_of(copy)) && !strcasecmp(copy, key)) {
            fprintf(mem, "%s=%s\n", copy, val);
            done = 1;
            continue;
        }
        fprintf(mem, "%s\n", line);
    }
    if (!done) {
        if (!found) fprintf(mem, "[%s]\n", section);
        fprintf(mem, "%s=%s\n", key, val);
    }
    fclose(mem);
    free(text);
    FILE *f = fopen(path, "wb");
    int ok = f && fwrite(out, 1, out_len, f) == out_len;
    if (f) fclose(f);
    free(out);
    return ok;
}
