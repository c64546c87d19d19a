/*
 * Stand-in for the web browser, a host this machine lacks.
 *
 * The programs open pages with Process.Start(url). Mono looks the URL up as a program path and
 * finds nothing, so with this library in LD_PRELOAD a path that holds a URL counts as present, and
 * starting it records the URL, one a line, in $BROWSER_STANDIN_LOG (default /tmp/browser-standin.log)
 * instead of running anything: no page leaves the machine.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

static const char *url_in(const char *path)
{
    const char *p;
    if (path == NULL)
        return NULL;
    if ((p = strstr(path, "http:/")) != NULL || (p = strstr(path, "https:/")) != NULL
        || (p = strstr(path, "mailto:")) != NULL)
        return p;
    return NULL;
}

static void record(const char *url)
{
    const char *log = getenv("BROWSER_STANDIN_LOG");
    FILE *f = fopen(log != NULL && *log ? log : "/tmp/browser-standin.log", "a");
    if (f != NULL) {
        fprintf(f, "%s\n", url);
        fclose(f);
    }
}

int access(const char *path, int mode)
{
    static int (*real_access)(const char *, int);
    if (url_in(path) != NULL)
        return 0;
    if (real_access == NULL)
        real_access = (int (*)(const char *, int))dlsym(RTLD_NEXT, "access");
    return real_access(path, mode);
}

/* A URL stands for a regular file, so Mono's check that it is a program to run passes. */
int stat(const char *path, struct stat *buf)
{
    static int (*real_stat)(const char *, struct stat *);
    if (real_stat == NULL)
        real_stat = (int (*)(const char *, struct stat *))dlsym(RTLD_NEXT, "stat");
    return real_stat(url_in(path) != NULL ? "/bin/sh" : path, buf);
}

int execve(const char *path, char *const argv[], char *const envp[])
{
    static int (*real_execve)(const char *, char *const[], char *const[]);
    const char *url = url_in(path);
    if (url != NULL) {
        record(url);
        _exit(0);
    }
    if (real_execve == NULL)
        real_execve = (int (*)(const char *, char *const[], char *const[]))dlsym(RTLD_NEXT, "execve");
    return real_execve(path, argv, envp);
}

int execv(const char *path, char *const argv[])
{
    return execve(path, argv, environ);
}
