/*
 * Stand-in for the Windows DLLs the code calls through DllImport (kernel32, user32, shell32,
 * msvcrt), a host this machine lacks. Mono reaches it through a
 * <dllmap dll="i:kernel32.dll" target="libwindows.so"/> (and the same for user32, shell32, msvcrt,
 * with and without ".dll") in the .config of the assembly that holds the DllImport.
 *
 * Only the entry points the code calls, each with the signature its C# declaration gives under Mono:
 * strings arrive as UTF-8 (the declarations use the default or Auto CharSet), bool is a 4-byte int,
 * and the last error is read from errno, so a failing call sets errno to the Windows error code.
 * Files, disks and the machine are real; Windows paths ("C:\dir\x") are taken as MONO_IOMAP takes
 * them. There are no windows of other programs here: none is found and messages reach no one.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <errno.h>
#include <fcntl.h>
#include <fenv.h>
#include <limits.h>
#include <mntent.h>
#include <pthread.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <dirent.h>
#include <spawn.h>
#include <sys/file.h>
#include <sys/stat.h>
#include <sys/statvfs.h>
#include <sys/utsname.h>
#include <sys/wait.h>
#include <unistd.h>
#if defined(__i386__) || defined(__x86_64__)
#include <cpuid.h>
#endif

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_PATH_NOT_FOUND 3
#define ERROR_INVALID_HANDLE 6
#define ERROR_ACCESS_DENIED 5
#define ERROR_SHARING_VIOLATION 32
#define ERROR_FILE_EXISTS 80
#define ERROR_INVALID_PARAMETER 87
#define ERROR_DISK_FULL 112
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_DIR_NOT_ROOT 144
#define ERROR_REQUEST_ABORTED 1235

static int win_error(int e)
{
    switch (e) {
    case ENOENT: return ERROR_FILE_NOT_FOUND;
    case ENOTDIR: case ENAMETOOLONG: return ERROR_PATH_NOT_FOUND;
    case EEXIST: return ERROR_FILE_EXISTS;
    case ENOSPC: case EDQUOT: return ERROR_DISK_FULL;
    case EBUSY: case ETXTBSY: case EWOULDBLOCK: return ERROR_SHARING_VIOLATION;
    case EBADF: return ERROR_INVALID_HANDLE;
    case EINVAL: return ERROR_INVALID_PARAMETER;
    default: return ERROR_ACCESS_DENIED;
    }
}

/* Sets the last error (Mono reads errno after a SetLastError call) and returns FALSE. */
static int fail(int win)
{
    errno = win;
    return 0;
}

/* A Windows path as MONO_IOMAP takes it: the drive letter dropped, backslashes made slashes. */
static char *unix_path(const char *path, char *buf)
{
    size_t i;
    if (isalpha((unsigned char)path[0]) && path[1] == ':')
        path += 2;
    for (i = 0; path[i] != 0 && i < PATH_MAX - 1; i++)
        buf[i] = path[i] == '\\' ? '/' : path[i];
    buf[i] = 0;
    if (i == 0)
        strcpy(buf, "/");
    return buf;
}

/* Finds the mount that holds path. Returns 1 if path is its mount point, 0 if inside it, -1 if none. */
static int find_mount(const char *path, char *dir, char *dev, char *type)
{
    char real[PATH_MAX];
    struct mntent *m;
    size_t n, best = 0;
    FILE *f;
    if (realpath(path, real) == NULL || (f = setmntent("/proc/self/mounts", "r")) == NULL)
        return -1;
    while ((m = getmntent(f)) != NULL) {
        n = strlen(m->mnt_dir);
        if (n >= best && strncmp(real, m->mnt_dir, n) == 0 && (n == 1 || real[n] == '/' || real[n] == 0)) {
            best = n;
            snprintf(dir, PATH_MAX, "%s", m->mnt_dir);
            snprintf(dev, PATH_MAX, "%s", m->mnt_fsname);
            snprintf(type, 64, "%s", m->mnt_type);
        }
    }
    endmntent(f);
    return best == 0 ? -1 : strcmp(real, dir) == 0;
}

/* Whether word is one of the space-separated words of list. */
static int in_list(const char *word, const char *list)
{
    size_t n = strlen(word);
    const char *p;
    for (p = list; (p = strstr(p, word)) != NULL; p += n)
        if ((p == list || p[-1] == ' ') && (p[n] == ' ' || p[n] == 0))
            return 1;
    return 0;
}

/* kernel32 */

#define DRIVE_UNKNOWN 0
#define DRIVE_NO_ROOT_DIR 1
#define DRIVE_REMOVABLE 2
#define DRIVE_FIXED 3
#define DRIVE_REMOTE 4
#define DRIVE_CDROM 5

/* 010 MDriveInfo.cs: int GetDriveType(String path) */
int GetDriveType(const char *root)
{
    char path[PATH_MAX], dir[PATH_MAX], dev[PATH_MAX], type[64], real[PATH_MAX], sys[PATH_MAX + 64];
    struct stat st;
    FILE *f;
    int r, c = 0;
    unix_path(root != NULL ? root : ".", path);
    if (stat(path, &st) != 0 || !S_ISDIR(st.st_mode) || (r = find_mount(path, dir, dev, type)) < 0
        || (r == 0 && root != NULL))
        return DRIVE_NO_ROOT_DIR;
    if (in_list(type, "nfs nfs4 cifs smb3 smbfs ncpfs afs ceph glusterfs 9p fuse.sshfs davfs fuse.davfs"))
        return DRIVE_REMOTE;
    if (in_list(type, "iso9660 udf"))
        return DRIVE_CDROM;
    if (in_list(type, "proc sysfs devpts devtmpfs tmpfs ramfs cgroup cgroup2 mqueue debugfs tracefs securityfs "
                      "pstore bpf configfs hugetlbfs fusectl binfmt_misc autofs nsfs efivarfs rpc_pipefs"))
        return DRIVE_UNKNOWN;
    /* A disk the kernel marks removable; a partition's mark is on its disk, one folder up. */
    if (strncmp(dev, "/dev/", 5) == 0 && realpath(dev, real) != NULL) {
        snprintf(sys, sizeof sys, "/sys/class/block/%s/removable", strrchr(real, '/') + 1);
        if ((f = fopen(sys, "r")) == NULL) {
            snprintf(sys, sizeof sys, "/sys/class/block/%s/../removable", strrchr(real, '/') + 1);
            f = fopen(sys, "r");
        }
        if (f != NULL) {
            c = fgetc(f);
            fclose(f);
        }
    }
    return c == '1' ? DRIVE_REMOVABLE : DRIVE_FIXED;
}

/* 010 MDriveInfo.cs: bool GetDiskFreeSpaceEx(String path, out long lpFreeAvail, out long lpCapacity,
   out long lpFree) */
int GetDiskFreeSpaceEx(const char *path, int64_t *avail, int64_t *total, int64_t *free_bytes)
{
    char buf[PATH_MAX];
    struct statvfs sv;
    if (statvfs(unix_path(path != NULL ? path : ".", buf), &sv) != 0)
        return fail(win_error(errno));
    if (avail != NULL)
        *avail = (int64_t)sv.f_bavail * sv.f_frsize;
    if (total != NULL)
        *total = (int64_t)sv.f_blocks * sv.f_frsize;
    if (free_bytes != NULL)
        *free_bytes = (int64_t)sv.f_bfree * sv.f_frsize;
    return 1;
}

/* 010 MDriveInfo.cs: bool GetVolumeInformation(string rootPathName, [Out]StringBuilder volNameBuffer,
   int volNameSize, out int volSerialNumber, out int maxComponentLength, out int fileSysFlags,
   [Out]StringBuilder fileSystemName, int fileSystemNameSize), CharSet.Auto */
int GetVolumeInformation(const char *root, char *name, int name_size, int *serial, int *max_length,
                         int *flags, char *fs_name, int fs_name_size)
{
    char path[PATH_MAX], dir[PATH_MAX], dev[PATH_MAX], type[64], real[PATH_MAX], link[PATH_MAX + 300], target[PATH_MAX];
    struct statvfs sv;
    struct dirent *e;
    DIR *d;
    const char *p;
    unsigned int x;
    int r, n = 0;
    unix_path(root != NULL ? root : ".", path);
    if ((r = find_mount(path, dir, dev, type)) < 0 || statvfs(path, &sv) != 0)
        return fail(win_error(errno));
    if (r == 0 && root != NULL)
        return fail(ERROR_DIR_NOT_ROOT);
    /* The label is the name under /dev/disk/by-label that leads to the volume's device (\xNN escapes undone). */
    if (name != NULL && name_size > 0) {
        if (realpath(dev, real) != NULL && (d = opendir("/dev/disk/by-label")) != NULL) {
            while ((e = readdir(d)) != NULL) {
                snprintf(link, sizeof link, "/dev/disk/by-label/%s", e->d_name);
                if (e->d_name[0] != '.' && realpath(link, target) != NULL && strcmp(target, real) == 0)
                    break;
            }
            for (p = e != NULL ? e->d_name : ""; *p != 0 && n < name_size - 1; p++, n++)
                if (p[0] == '\\' && p[1] == 'x' && isxdigit((unsigned char)p[2]) && isxdigit((unsigned char)p[3])) {
                    sscanf(p + 2, "%2x", &x);
                    name[n] = (char)x;
                    p += 3;
                } else
                    name[n] = *p;
            closedir(d);
        }
        name[n] = 0;
    }
    if (serial != NULL)
        *serial = (int)sv.f_fsid;
    if (max_length != NULL)
        *max_length = (int)sv.f_namemax;
    /* FILE_CASE_SENSITIVE_SEARCH | FILE_CASE_PRESERVED_NAMES, and FILE_READ_ONLY_VOLUME if mounted so */
    if (flags != NULL)
        *flags = 0x3 | ((sv.f_flag & ST_RDONLY) ? 0x80000 : 0);
    if (fs_name != NULL && fs_name_size > 0)
        snprintf(fs_name, fs_name_size, "%s", type);
    return 1;
}

static int write_all(int fd, const char *p, ssize_t n)
{
    ssize_t k;
    while (n > 0)
        if ((k = write(fd, p, n)) >= 0) {
            p += k;
            n -= k;
        } else if (errno != EINTR)
            return -1;
    return 0;
}

#define COPY_FILE_FAIL_IF_EXISTS 1
#define CALLBACK_CHUNK_FINISHED 0
#define CALLBACK_STREAM_SWITCH 1
#define PROGRESS_CONTINUE 0
#define PROGRESS_CANCEL 1
#define PROGRESS_STOP 2
#define PROGRESS_QUIET 3

typedef int (*CopyProgressRoutine)(int64_t total_size, int64_t total_done, int64_t stream_size, int64_t stream_done,
                                   int stream, int reason, void *source, void *destination, void *data);

/* 010 FileRoutines.cs: bool CopyFileEx(string lpExistingFileName, string lpNewFileName,
   CopyProgressRoutine lpProgressRoutine, IntPtr lpData, ref bool pbCancel, int dwCopyFlags), CharSet.Auto.
   The progress routine hears of the start and of each chunk; Cancel or *cancel drops the copy, Stop
   keeps what was copied. The copy keeps the source's mode and times. COPY_FILE_RESTARTABLE copies
   from the start, as a copy that was not broken off does. */
int CopyFileEx(const char *from, const char *to, CopyProgressRoutine progress, void *data, int *cancel, int flags)
{
    char src[PATH_MAX], dst[PATH_MAX], buf[65536];
    struct stat st, dst_st;
    struct timespec times[2];
    int in, out, err = 0, result = PROGRESS_CONTINUE, reason = CALLBACK_STREAM_SWITCH;
    int64_t done = 0;
    ssize_t n = 1;
    unix_path(from, src);
    unix_path(to, dst);
    if ((in = open(src, O_RDONLY | O_CLOEXEC)) < 0)
        return fail(win_error(errno));
    if (fstat(in, &st) != 0 || S_ISDIR(st.st_mode))
        err = ERROR_ACCESS_DENIED;
    else if (stat(dst, &dst_st) == 0 && dst_st.st_dev == st.st_dev && dst_st.st_ino == st.st_ino)
        err = (flags & COPY_FILE_FAIL_IF_EXISTS) ? ERROR_FILE_EXISTS : ERROR_SHARING_VIOLATION;
    else if ((out = open(dst, O_WRONLY | O_CREAT | O_CLOEXEC | ((flags & COPY_FILE_FAIL_IF_EXISTS) ? O_EXCL : O_TRUNC),
                         st.st_mode & 0777)) < 0)
        err = win_error(errno);
    if (err != 0) {
        close(in);
        return fail(err);
    }
    while (err == 0) {
        if (progress != NULL && result != PROGRESS_QUIET)
            result = progress(st.st_size, done, st.st_size, done, 1, reason,
                              (void *)(intptr_t)in, (void *)(intptr_t)out, data);
        if (result == PROGRESS_CANCEL || result == PROGRESS_STOP || (cancel != NULL && *cancel))
            err = ERROR_REQUEST_ABORTED;
        else if (reason == CALLBACK_CHUNK_FINISHED && (done >= st.st_size || n == 0))
            break;
        else {
            while ((n = read(in, buf, sizeof buf)) < 0 && errno == EINTR)
                ;
            if (n < 0 || write_all(out, buf, n) != 0)
                err = win_error(errno);
            done += n > 0 ? n : 0;
            reason = CALLBACK_CHUNK_FINISHED;
        }
    }
    if (err == 0) {
        times[0] = st.st_atim;
        times[1] = st.st_mtim;
        if (fchmod(out, st.st_mode & 07777) != 0 || futimens(out, times) != 0)
            err = win_error(errno);
    }
    if (close(out) != 0 && err == 0)
        err = win_error(errno);
    close(in);
    if (err != 0 && result != PROGRESS_STOP)
        unlink(dst);
    return err == 0 ? 1 : fail(err);
}

/* 010 FileUtilities.cs: IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode,
   IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile).
   The handle is the file descriptor. A share mode of 0 takes an exclusive flock, so a second
   exclusive opener gets ERROR_SHARING_VIOLATION as on Windows. */
intptr_t CreateFile(const char *name, unsigned int access, unsigned int share, void *security,
                    unsigned int disposition, unsigned int flags, void *template_file)
{
    static const int how[] = { 0, O_CREAT | O_EXCL, O_CREAT | O_TRUNC, 0, O_CREAT, O_TRUNC };
    char path[PATH_MAX];
    int rd = (access & 0x90000001u) != 0, wr = (access & 0x50000006u) != 0, fd, err;
    if (name == NULL || disposition < 1 || disposition > 5)
        err = ERROR_INVALID_PARAMETER;
    else if ((fd = open(unix_path(name, path), (wr ? (rd ? O_RDWR : O_WRONLY) : O_RDONLY) | how[disposition]
                        | O_CLOEXEC, 0666)) < 0)
        err = win_error(errno);
    else if (share == 0 && flock(fd, LOCK_EX | LOCK_NB) != 0) {
        err = win_error(errno);
        close(fd);
    } else
        return fd;
    fail(err);
    return -1; /* INVALID_HANDLE_VALUE */
}

/* 010 FileUtilities.cs: int CloseHandle(IntPtr hObject) */
int CloseHandle(intptr_t handle)
{
    if (handle < 0 || handle > INT_MAX || close((int)handle) != 0)
        return fail(ERROR_INVALID_HANDLE);
    return 1;
}

/* SYSTEM_INFO as 010 MachineInfo.cs and UpdateManager.cs lay it out. */
typedef struct {
    uint16_t wProcessorArchitecture, wReserved;
    uint32_t dwPageSize;
    void *lpMinimumApplicationAddress, *lpMaximumApplicationAddress;
    uintptr_t dwActiveProcessorMask;
    uint32_t dwNumberOfProcessors, dwProcessorType, dwAllocationGranularity;
    uint16_t wProcessorLevel, wProcessorRevision;
} SYSTEM_INFO;

static void system_info(SYSTEM_INFO *si, const char *machine)
{
    long cpus = sysconf(_SC_NPROCESSORS_ONLN), page = sysconf(_SC_PAGESIZE);
#if defined(__i386__) || defined(__x86_64__)
    unsigned int a = 0, b, c, d;
#endif
    memset(si, 0, sizeof *si);
    /* PROCESSOR_ARCHITECTURE_INTEL 0, ARM 5, IA64 6, AMD64 9, ARM64 12, UNKNOWN 0xffff */
    si->wProcessorArchitecture = strcmp(machine, "x86_64") == 0 ? 9
        : (machine[0] == 'i' && strcmp(machine + 2, "86") == 0) ? 0
        : (strcmp(machine, "aarch64") == 0 || strcmp(machine, "arm64") == 0) ? 12
        : strncmp(machine, "arm", 3) == 0 ? 5 : strcmp(machine, "ia64") == 0 ? 6 : 0xffff;
    si->dwProcessorType = si->wProcessorArchitecture == 9 ? 8664 : si->wProcessorArchitecture == 0 ? 586 : 0;
    si->dwPageSize = (uint32_t)page;
    si->dwAllocationGranularity = (uint32_t)page;
    si->lpMinimumApplicationAddress = (void *)(uintptr_t)0x10000;
    si->lpMaximumApplicationAddress = (void *)(uintptr_t)(sizeof(void *) == 8 ? 0x7FFFFFFEFFFFull : 0xBFFEFFFFull);
    si->dwNumberOfProcessors = (uint32_t)(cpus > 0 ? cpus : 1);
    si->dwActiveProcessorMask = si->dwNumberOfProcessors >= sizeof(uintptr_t) * 8
        ? ~(uintptr_t)0 : ((uintptr_t)1 << si->dwNumberOfProcessors) - 1;
#if defined(__i386__) || defined(__x86_64__)
    /* x86: the level is the family, the revision model << 8 | stepping, as cpuid gives them */
    if (__get_cpuid(1, &a, &b, &c, &d)) {
        si->wProcessorLevel = ((a >> 8) & 0xf) == 0xf ? 0xf + ((a >> 20) & 0xff) : (a >> 8) & 0xf;
        si->wProcessorRevision = (((a >> 4) & 0xf) | (((a >> 8) & 0xf) >= 6 ? (a >> 12) & 0xf0 : 0)) << 8 | (a & 0xf);
    }
#endif
}

/* 010 UpdateManager.cs and MachineInfo.cs: void GetSystemInfo(ref SYSTEM_INFO lpSystemInfo):
   the machine as this process sees it. */
void GetSystemInfo(SYSTEM_INFO *si)
{
#if defined(__x86_64__)
    system_info(si, "x86_64");
#elif defined(__i386__)
    system_info(si, "i686");
#elif defined(__aarch64__)
    system_info(si, "aarch64");
#elif defined(__arm__)
    system_info(si, "arm");
#else
    system_info(si, "");
#endif
}

/* 010 MachineInfo.cs: void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo): the machine itself. */
void GetNativeSystemInfo(SYSTEM_INFO *si)
{
    struct utsname u;
    system_info(si, uname(&u) == 0 ? u.machine : "");
}

/* OSVERSIONINFO and OSVERSIONINFOEX as 010 MachineInfo.cs lays them out (Ansi: a 128-byte szCSDVersion). */
typedef struct {
    int32_t dwOSVersionInfoSize, dwMajorVersion, dwMinorVersion, dwBuildNumber, dwPlatformId;
    char szCSDVersion[128];
    int16_t wServicePackMajor, wServicePackMinor, wSuiteMask;
    uint8_t wProductType, wReserved;
} OSVERSIONINFOEX;

/* 010 MachineInfo.cs: short GetVersionEx(ref OSVERSIONINFO o) / (ref OSVERSIONINFOEX o).
   The system is the kernel, given as Mono's Environment.OSVersion gives it: its release numbers
   and platform 4 (Unix). It is no Windows product, so the product type stays 0. */
short GetVersionEx(OSVERSIONINFOEX *info)
{
    struct utsname u;
    int32_t size;
    if (info == NULL)
        return (short)fail(ERROR_INVALID_PARAMETER);
    size = info->dwOSVersionInfoSize;
    if (size != (int32_t)offsetof(OSVERSIONINFOEX, wServicePackMajor) && size != (int32_t)sizeof(OSVERSIONINFOEX))
        return (short)fail(ERROR_INSUFFICIENT_BUFFER);
    memset(info, 0, size);
    info->dwOSVersionInfoSize = size;
    if (uname(&u) == 0)
        sscanf(u.release, "%d.%d.%d", &info->dwMajorVersion, &info->dwMinorVersion, &info->dwBuildNumber);
    info->dwPlatformId = 4;
    return 1;
}

/* msvcrt */

static const struct { unsigned int ms; int fe; } fp_exceptions[] = {
    { 0x10, FE_INVALID }, { 0x08, FE_DIVBYZERO }, { 0x04, FE_OVERFLOW }, { 0x02, FE_UNDERFLOW }, { 0x01, FE_INEXACT },
};

/* 004 ClientShell.cs: int _controlfp(int IN_New, int IN_Mask). In the bits of mask, a set bit of
   value masks that floating-point exception and a clear one makes it trap. Returns the control word:
   the masked exceptions (the denormal one always), and the rounding mode. */
unsigned int _controlfp(unsigned int value, unsigned int mask)
{
    unsigned int i, word = 0x80000;
    int enabled, round = fegetround();
    for (i = 0; i < sizeof fp_exceptions / sizeof fp_exceptions[0]; i++)
        if (mask & fp_exceptions[i].ms) {
            if (value & fp_exceptions[i].ms)
                fedisableexcept(fp_exceptions[i].fe);
            else
                feenableexcept(fp_exceptions[i].fe);
        }
    enabled = fegetexcept();
    for (i = 0; i < sizeof fp_exceptions / sizeof fp_exceptions[0]; i++)
        if (!(enabled & fp_exceptions[i].fe))
            word |= fp_exceptions[i].ms;
    return word | (round == FE_DOWNWARD ? 0x100 : round == FE_UPWARD ? 0x200 : round == FE_TOWARDZERO ? 0x300 : 0);
}

/* user32 */

/* 002 AutoShareShell.cs, 004 ClientShell.cs: bool SetProcessDPIAware() */
int SetProcessDPIAware(void)
{
    return 1;
}

/* 005 PreferencesForm.cs: IntPtr SendMessage(HandleRef hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
   005 DashBoardCtrl.cs: int SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam).
   010 Interop/User32.cs: int SendMessage(int hWnd, uint Msg, int wParam, int lParam), CharSet.Auto.
   The windows are Mono's own, which no native message reaches: nothing handles it, the answer is 0. */
intptr_t SendMessage(void *window, unsigned int message, intptr_t wparam, intptr_t lparam)
{
    return 0;
}

/* 005 Classes/User32Ex.cs: Int32 DestroyIcon(IntPtr hIcon). Icons are Mono's System.Drawing
   objects, which free themselves; nothing is held here. */
int DestroyIcon(void *icon)
{
    return 1;
}

/* 013 Program.cs: int SetForegroundWindow(IntPtr hWnd); 010 SingleInstance.cs: bool
   SetForegroundWindow(IntPtr hWnd). The window manager decides; the call succeeds. */
int SetForegroundWindow(void *window)
{
    return 1;
}

/* 010 SingleInstance.cs: bool ShowWindowAsync(IntPtr hWnd, int nCmdShow): the request is passed on to no one. */
int ShowWindowAsync(void *window, int show)
{
    return 1;
}

/* 010 SingleInstance.cs: bool IsIconic(IntPtr hWnd): no other program's window is seen minimised. */
int IsIconic(void *window)
{
    return 0;
}

/* 010 Interop/User32.cs: int FindWindow(string lpClassName, string lpWindowName), CharSet.Auto:
   no window of another program is found. */
intptr_t FindWindow(const char *class_name, const char *window_name)
{
    return 0;
}

/* 010 Interop/User32.cs: bool ChangeWindowMessageFilter(uint message, int dwFlag): there is no
   message filter; it succeeds. */
int ChangeWindowMessageFilter(unsigned int message, int flag)
{
    return 1;
}

/* 010 Interop/User32.cs: uint RegisterWindowMessage(string lpString), CharSet.Auto: one id in
   0xC000..0xFFFF per name, case-insensitive as on Windows, the same in every process (a hash of the
   name); in this process a second name that meets a taken id moves on to the next free one, so ids
   stay distinct. */
static char *message_names[0x4000];
static pthread_mutex_t message_lock = PTHREAD_MUTEX_INITIALIZER;

unsigned int RegisterWindowMessage(const char *name)
{
    unsigned int hash = 2166136261u, id;
    const char *p;
    if (name == NULL || *name == 0)
        return fail(ERROR_INVALID_PARAMETER);
    for (p = name; *p != 0; p++)
        hash = (hash ^ (unsigned char)tolower((unsigned char)*p)) * 16777619u;
    pthread_mutex_lock(&message_lock);
    for (id = hash % 0x4000; message_names[id] != NULL && strcasecmp(message_names[id], name) != 0;)
        id = (id + 1) % 0x4000;
    if (message_names[id] == NULL)
        message_names[id] = strdup(name);
    pthread_mutex_unlock(&message_lock);
    return 0xC000 + id;
}

/* 010 Win32Util.cs: bool ReleaseCapture(). Mono's windows hold no native capture; nothing to free. */
int ReleaseCapture(void)
{
    return 1;
}

/* 010 Win32Util.cs: IntPtr GetDesktopWindow(): there is no desktop window handle here; 0 stands
   for "no owner". */
intptr_t GetDesktopWindow(void)
{
    return 0;
}

/* 010 Win32Util.cs: bool TrackMouseEvent(ref TRACKMOUSEEVENT). Mono raises its own hover events;
   the request succeeds. */
int TrackMouseEvent(void *track)
{
    return 1;
}

/* 010 Win32Util.cs: bool FlashWindowEx(ref FLASHWINFO). There is no taskbar to flash; the answer
   is "was not active before" (0). */
int FlashWindowEx(void *info)
{
    return 0;
}

/* shell32 */

/* 010 Interop/Shell32.cs: int ShellExecuteA(int hwnd, string lpOperation, string lpFile,
   string lpParameters, string lpDirectory, int nShowCmd), CharSet.Ansi. A program (an executable
   file, or a name found on PATH) is started with the parameters in lpDirectory; a document or a
   folder, or any verb but "open" on a file, goes to the opener named by $WINDOWS_SHELL_OPEN
   (default xdg-open). Returns 42 once started, SE_ERR_FNF (2) when no program has that name, and
   SE_ERR_NOASSOC (31) when there is no opener. */
int ShellExecuteA(int hwnd, const char *verb, const char *file, const char *params, const char *dir, int show)
{
    static const char run_program[] =
        "cd \"$2\" 2>/dev/null; command -v \"$0\" >/dev/null 2>&1 || exit 127; \"$0\" $1 </dev/null >/dev/null 2>&1 &";
    static const char open_document[] =
        "command -v \"$0\" >/dev/null 2>&1 || exit 127; \"$0\" \"$1\" </dev/null >/dev/null 2>&1 &";
    char path[PATH_MAX], folder[PATH_MAX], full[2 * PATH_MAX + 1];
    const char *opener = getenv("WINDOWS_SHELL_OPEN");
    struct stat st;
    pid_t pid;
    int status, found, document;
    if (file == NULL)
        return ERROR_FILE_NOT_FOUND;
    unix_path(file, path);
    unix_path(dir != NULL && *dir != 0 ? dir : ".", folder);
    snprintf(full, sizeof full, "%s%s%s", path[0] == '/' ? "" : folder, path[0] == '/' ? "" : "/", path);
    found = stat(full, &st) == 0;
    document = found && (S_ISDIR(st.st_mode) || !(st.st_mode & S_IXUSR) || (verb != NULL && strcmp(verb, "open") != 0));
    char *program[] = { "/bin/sh", "-c", (char *)run_program, found ? full : path,
                        (char *)(params != NULL ? params : ""), folder, NULL };
    char *opening[] = { "/bin/sh", "-c", (char *)open_document,
                        (char *)(opener != NULL && *opener ? opener : "xdg-open"), full, NULL };
    if (posix_spawn(&pid, "/bin/sh", NULL, NULL, document ? opening : program, environ) != 0)
        return 0;
    while (waitpid(pid, &status, 0) < 0)
        if (errno != EINTR)
            return 42;
    return WIFEXITED(status) && WEXITSTATUS(status) == 0 ? 42 : document ? 31 : ERROR_FILE_NOT_FOUND;
}
