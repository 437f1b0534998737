/*
 * Stand-in for the Windows sign-in call LogonUser of advapi32.dll, which this machine lacks.
 * The library's project builds it into libadvapi32.so beside the assembly, where Mono finds it
 * for DllImport("advapi32.dll").
 *
 * It checks user, domain and password against the accounts listed in the file named by the
 * environment variable ADVAPI32_ACCOUNTS_FILE, one account a line:
 *     user:domain:password
 * (user and domain match in any letter case, the password exactly; the password is the rest of
 * the line). Logon types 2 (interactive) and 3 (network) are checked alike; any other type,
 * an unset variable or an unreadable file fails. No account is built in.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

int LogonUser(const char *user, const char *domain, const char *password,
              int logonType, int logonProvider, void **token)
{
    const char *path = getenv("ADVAPI32_ACCOUNTS_FILE");
    char line[1024];
    int ok = 0;
    FILE *f;

    if (token) *token = NULL;
    if (!user || !password || (logonType != 2 && logonType != 3) || !path) return 0;
    if (!domain) domain = "";

    f = fopen(path, "r");
    if (!f) return 0;

    while (!ok && fgets(line, sizeof line, f))
    {
        char *d, *p;

        line[strcspn(line, "\r\n")] = '\0';
        d = strchr(line, ':');
        if (!d) continue;
        *d++ = '\0';
        p = strchr(d, ':');
        if (!p) continue;
        *p++ = '\0';

        ok = strcasecmp(line, user) == 0 && strcasecmp(d, domain) == 0 && strcmp(p, password) == 0;
    }
    fclose(f);

    if (ok && token) *token = (void *)1;
    return ok;
}
