/* Stand-in for the Windows DLL kernel32.dll, built as libkernel32.so so that Mono finds it on
 * Linux. Only the function that the code calls: CopyFileEx (Mono passes strings as UTF-8). */
#include <stdint.h>
#include <stdio.h>

typedef uint32_t (*CopyProgressRoutine)(int64_t total, int64_t transferred, int64_t stream_size,
    int64_t stream_transferred, uint32_t stream_number, uint32_t callback_reason,
    void *source_file, void *destination_file, void *data);

#define PROGRESS_CONTINUE 0
#define PROGRESS_QUIET 3

/* Copies in chunks and reports after each one; stops when *cancel is set or the callback answers
 * other than PROGRESS_CONTINUE, and reports no more after PROGRESS_QUIET. None of the flags is
 * read: the ones the code passes (10) do not forbid overwriting. */
int CopyFileEx(const char *source, const char *destination, CopyProgressRoutine progress,
    void *data, int *cancel, uint32_t flags)
{
  char chunk[65536];
  size_t count;
  int64_t total, transferred = 0;
  uint32_t reply;
  int ok = 1;
  FILE *in = fopen(source, "rb"), *out;

  if (in == NULL)
    return 0;
  fseek(in, 0, SEEK_END);
  total = ftell(in);
  rewind(in);
  out = fopen(destination, "wb");
  if (out == NULL) {
    fclose(in);
    return 0;
  }
  while ((count = fread(chunk, 1, sizeof chunk, in)) > 0) {
    if (fwrite(chunk, 1, count, out) != count) {
      ok = 0;
      break;
    }
    transferred += count;
    if (progress != NULL) {
      reply = progress(total, transferred, total, transferred, 1, 0, NULL, NULL, data);
      if (reply == PROGRESS_QUIET)
        progress = NULL;
      else if (reply != PROGRESS_CONTINUE)
        ok = 0;
    }
    if (!ok || (cancel != NULL && *cancel)) {
      ok = 0;
      break;
    }
  }
  if (ferror(in))
    ok = 0;
  fclose(in);
  if (fclose(out) != 0)
    ok = 0;
  if (!ok)
    remove(destination);
  return ok;
}
