/* Stand-in for the two INI functions of the Windows API's kernel32 that InIHelper calls:
 * GetPrivateProfileString and WritePrivateProfileString, on "[section]" and "key=value" lines. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s)) s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = 0;
    return s;
}

/* The file's lines, or NULL when it can't be read; *count is set to their number. */
static char **read_lines(const char *file, int *count)
{
    FILE *f = fopen(file, "r");
    char line[4096], **lines = NULL;
    *count = 0;
    if (!f) return NULL;
    while (fgets(line, sizeof line, f))
    {
        line[strcspn(line, "\r\n")] = 0;
        lines = realloc(lines, (*count + 1) * sizeof *lines);
        lines[(*count)++] = strdup(line);
    }
    fclose(f);
    return lines;
}

/* Index of the section's header line, or -1. */
static int find_section(char **lines, int count, const char *section)
{
    char buf[4096];
    int i;
    for (i = 0; i < count; i++)
    {
        char *t;
        strncpy(buf, lines[i], sizeof buf - 1);
        buf[sizeof buf - 1] = 0;
        t = trim(buf);
        if (t[0] == '[' && t[strlen(t) - 1] == ']')
        {
            t[strlen(t) - 1] = 0;
            if (strcasecmp(trim(t + 1), section) == 0) return i;
        }
    }
    return -1;
}

/* Index of the key's line within the section that starts at header, or -1; *end is where the section ends. */
static int find_key(char **lines, int count, int header, const char *key, int *end, char **value)
{
    char buf[4096];
    int i;
    for (i = header + 1; i < count; i++)
    {
        char *t, *eq;
        strncpy(buf, lines[i], sizeof buf - 1);
        buf[sizeof buf - 1] = 0;
        t = trim(buf);
        if (t[0] == '[') break;
        eq = strchr(t, '=');
        if (!eq) continue;
        *eq = 0;
        if (strcasecmp(trim(t), key) == 0)
        {
            if (value) *value = trim(strchr(lines[i], '=') + 1);
            *end = i;
            return i;
        }
    }
    *end = i;
    return -1;
}

static void free_lines(char **lines, int count)
{
    int i;
    for (i = 0; i < count; i++) free(lines[i]);
    free(lines);
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buffer, int size, const char *file)
{
    int count, end, header;
    char **lines = read_lines(file, &count);
    const char *value = def ? def : "";
    char *found = NULL;
    if (size <= 0) return 0;
    header = lines ? find_section(lines, count, section) : -1;
    if (header >= 0 && find_key(lines, count, header, key, &end, &found) >= 0) value = found;
    strncpy(buffer, value, size - 1);
    buffer[size - 1] = 0;
    if (lines) free_lines(lines, count);
    return (int)strlen(buffer);
}

int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    int count, i, end, header, at;
    char **lines = read_lines(file, &count);
    char entry[8192];
    FILE *f;
    snprintf(entry, sizeof entry, "%s=%s", key, value ? value : "");
    header = lines ? find_section(lines, count, section) : -1;
    at = header >= 0 ? find_key(lines, count, header, key, &end, NULL) : -1;
    f = fopen(file, "w");
    if (!f)
    {
        if (lines) free_lines(lines, count);
        return 0;
    }
    for (i = 0; i < count; i++)
    {
        if (i == at)
        {
            fprintf(f, "%s\n", entry);
            continue;
        }
        if (header >= 0 && at < 0 && i == end) fprintf(f, "%s\n", entry);
        fprintf(f, "%s\n", lines[i]);
    }
    if (header >= 0 && at < 0 && end == count) fprintf(f, "%s\n", entry);
    if (header < 0) fprintf(f, "[%s]\n%s\n", section, entry);
    fclose(f);
    if (lines) free_lines(lines, count);
    return 1;
}
