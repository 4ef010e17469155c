/* Stand-in for the Windows DLL shell32.dll, built as libshell32.so so that Mono finds it on
 * Linux. Only the functions that the code calls; Mono passes strings as UTF-8, but SHFILEOPSTRUCT's
 * as UTF-16, so that its NUL-separated lists pass whole. The shell's windows
 * and its art are not rebuilt: ShellExecuteEx only reports what it was asked for, and
 * SHGetFileInfo gives a blank icon. */
#include <dirent.h>
#include <errno.h>
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

typedef struct {
  void *hIcon;
  int iIcon;
  uint32_t dwAttributes;
  char szDisplayName[260];
  char szTypeName[80];
} SHFILEINFO;

typedef struct {
  void *hwnd;
  uint32_t wFunc;
  const uint16_t *pFrom;
  const uint16_t *pTo;
  uint16_t fFlags;
  int fAnyOperationsAborted;
  void *hNameMappings;
  const uint16_t *lpszProgressTitle;
} SHFILEOPSTRUCT;

typedef struct {
  uint32_t cbSize;
  uint32_t fMask;
  void *hwnd;
  const char *lpVerb;
  const char *lpFile;
  const char *lpParameters;
  const char *lpDirectory;
  int nShow;
  void *hInstApp;
  void *lpIDList;
  const char *lpClass;
  void *hkeyClass;
  uint32_t dwHotKey;
  void *hIcon;
  void *hProcess;
} SHELLEXECUTEINFO;

typedef struct {
  uint32_t GdiplusVersion;
  void *DebugEventCallback;
  int SuppressBackgroundThread;
  int SuppressExternalCodecs;
} GdiplusStartupInput;

extern int GdiplusStartup(uintptr_t *token, const GdiplusStartupInput *input, void *output);
extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0,
    void **bitmap);
extern int GdipCreateHICONFromBitmap(void *bitmap, void **icon);
extern int GdipDisposeImage(void *image);

#define FO_MOVE 1
#define FO_COPY 2
#define FO_DELETE 3
#define SHGFI_SMALLICON 0x1
#define SHGFI_ICON 0x100
#define PIXEL_FORMAT_32BPP_ARGB 0x26200A

/* With SHGFI_ICON, a blank icon: 16 px with SHGFI_SMALLICON, else 32 px. On Mono an icon handle
 * is a GDI+ image; DestroyIcon in user32 disposes it. */
uintptr_t SHGetFileInfo(const char *path, uint32_t attributes, SHFILEINFO *info,
    uint32_t size, uint32_t flags)
{
  static uintptr_t token;
  GdiplusStartupInput input = { 1, NULL, 0, 0 };
  void *bitmap = NULL;
  int side = (flags & SHGFI_SMALLICON) ? 16 : 32;

  if (!(flags & SHGFI_ICON))
    return 0;
  info->hIcon = NULL;
  if (token == 0 && GdiplusStartup(&token, &input, NULL) != 0)
    return 0;
  if (GdipCreateBitmapFromScan0(side, side, 0, PIXEL_FORMAT_32BPP_ARGB, NULL, &bitmap) != 0)
    return 0;
  GdipCreateHICONFromBitmap(bitmap, &info->hIcon);
  GdipDisposeImage(bitmap);
  return info->hIcon != NULL;
}

static int remove_path(const char *path)
{
  struct stat st;
  DIR *dir;
  struct dirent *entry;
  char child[4096];
  int ok = 1;

  if (lstat(path, &st) != 0)
    return 0;
  if (!S_ISDIR(st.st_mode))
    return unlink(path) == 0;
  if ((dir = opendir(path)) == NULL)
    return 0;
  while ((entry = readdir(dir)) != NULL) {
    if (strcmp(entry->d_name, ".") == 0 || strcmp(entry->d_name, "..") == 0)
      continue;
    snprintf(child, sizeof child, "%s/%s", path, entry->d_name);
    ok = remove_path(child) && ok;
  }
  closedir(dir);
  return rmdir(path) == 0 && ok;
}

static int copy_file(const char *source, const char *target, mode_t mode)
{
  char chunk[65536];
  size_t count;
  int ok = 1;
  FILE *in = fopen(source, "rb"), *out;

  if (in == NULL)
    return 0;
  if ((out = fopen(target, "wb")) == NULL) {
    fclose(in);
    return 0;
  }
  while (ok && (count = fread(chunk, 1, sizeof chunk, in)) > 0)
    ok = fwrite(chunk, 1, count, out) == count;
  ok = !ferror(in) && ok;
  fclose(in);
  ok = fclose(out) == 0 && ok;
  chmod(target, mode);
  return ok;
}

/* Copies a file, or a folder with its contents, to the path target. */
static int copy_path(const char *source, const char *target)
{
  struct stat st;
  DIR *dir;
  struct dirent *entry;
  char from[4096], to[4096];
  int ok = 1;

  if (stat(source, &st) != 0)
    return 0;
  if (!S_ISDIR(st.st_mode))
    return copy_file(source, target, st.st_mode);
  if (mkdir(target, st.st_mode) != 0 && errno != EEXIST)
    return 0;
  if ((dir = opendir(source)) == NULL)
    return 0;
  while ((entry = readdir(dir)) != NULL) {
    if (strcmp(entry->d_name, ".") == 0 || strcmp(entry->d_name, "..") == 0)
      continue;
    snprintf(from, sizeof from, "%s/%s", source, entry->d_name);
    snprintf(to, sizeof to, "%s/%s", target, entry->d_name);
    ok = copy_path(from, to) && ok;
  }
  closedir(dir);
  return ok;
}

/* One NUL-ended UTF-16 string as UTF-8 in out; gives its length in UTF-16 units. */
static size_t to_utf8(const uint16_t *text, char *out, size_t size)
{
  size_t units = 0, left, room = size - 1;
  char *in = (char *) text;
  iconv_t converter = iconv_open("UTF-8", "UTF-16LE");

  while (text[units] != 0)
    units++;
  left = units * 2;
  iconv(converter, &in, &left, &out, &room);
  iconv_close(converter);
  *out = '\0';
  return units;
}

/* Moves, copies or deletes each path of pFrom (NUL-ended paths, a second NUL ending the list)
 * into the folder pTo. There is no UI, so the confirmation flags are taken as given, and a delete
 * is final, for there is no recycle bin. Returns 0, or 1 when one path failed; with no UI the user
 * aborts nothing, so fAnyOperationsAborted stays false. */
int SHFileOperation(SHFILEOPSTRUCT *operation)
{
  const uint16_t *source;
  const char *name;
  char path[4096], folder[4096] = "", target[8200];
  size_t units;
  int ok, failed = 0;

  if (operation->pTo != NULL)
    to_utf8(operation->pTo, folder, sizeof folder);
  for (source = operation->pFrom; source != NULL && *source != 0; source += units + 1) {
    units = to_utf8(source, path, sizeof path);
    name = strrchr(path, '/') ? strrchr(path, '/') + 1 : path;
    if (operation->wFunc != FO_DELETE)
      snprintf(target, sizeof target, "%s/%s", folder, name);
    switch (operation->wFunc) {
    case FO_MOVE:
      ok = rename(path, target) == 0
          || (errno == EXDEV && copy_path(path, target) && remove_path(path));
      break;
    case FO_COPY:
      ok = copy_path(path, target);
      break;
    case FO_DELETE:
      ok = remove_path(path);
      break;
    default:
      ok = 0;
    }
    failed = failed || !ok;
  }
  operation->fAnyOperationsAborted = 0;
  return failed;
}

/* The shell's open and properties windows are not rebuilt: one line to stderr names what was
 * asked for. Fails, as the shell does, when the file is missing. */
int ShellExecuteEx(SHELLEXECUTEINFO *info)
{
  fprintf(stderr, "ShellExecuteEx: verb \"%s\" file \"%s\" fMask %u nShow %d\n",
      info->lpVerb ? info->lpVerb : "", info->lpFile ? info->lpFile : "", info->fMask,
      info->nShow);
  return info->lpFile != NULL && access(info->lpFile, F_OK) == 0;
}
