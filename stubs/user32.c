/* Stand-in for the Windows DLL user32.dll, built as libuser32.so so that Mono finds it on Linux.
 * Only the function that the code calls: DestroyIcon. On Mono an icon handle is a GDI+ image
 * (see shell32.c), so it is disposed through libgdiplus. */
extern int GdipDisposeImage(void *image);

int DestroyIcon(void *icon)
{
  return icon != 0 && GdipDisposeImage(icon) == 0;
}
