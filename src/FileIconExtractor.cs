/*
 * Turns a file path into small (16 px) or large (32 px) icons and bitmaps through the Windows
 * shell, and also supplies a generic folder icon. GetFileIcon does the core work: it asks
 * SHGetFileInfo first and, when that yields no handle, uses the icon associated with an existing
 * file. The public bitmap methods convert its result through BitmapConverter and dispose the
 * intermediate icon. Failures are swallowed and surface as null or false.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;

public sealed class FileIconExtractor
{
  private static Icon GetFileIcon(string path, IconSize size, bool linkOverlay)
  {
    try
    {
      ShellApi.ShellFileInfo info = default (ShellApi.ShellFileInfo);
      // GetStockIcon shares these base flags. linkOverlay adds one more bit and Small adds 1, so
      // Large keeps the base value.
      uint flags = 272U;
      if (linkOverlay)
        flags += 32768U;
      if (IconSize.Small == size)
        ++flags;
      // The path is treated as an ordinary file.
      ShellApi.SHGetFileInfo(path, (uint) FileAttributes.Normal, ref info, (uint) Marshal.SizeOf(info), flags);
      if (info.hIcon != IntPtr.Zero)
      {
        // Icon.FromHandle does not own the native handle, so a managed clone is taken before the
        // handle is destroyed.
        Icon icon = (Icon) Icon.FromHandle(info.hIcon).Clone();
        NativeIconMethods.DestroyIcon(info.hIcon);
        return icon;
      }
    }
    catch
    {
    }
    bool exists = false;
    try
    {
      exists = File.Exists(path);
    }
    catch
    {
    }
    // The associated-icon route runs only for a path that exists on disk; otherwise the result is
    // null.
    if (!exists)
      return null;
    try
    {
      Icon icon1 = Icon.ExtractAssociatedIcon(path);
      if (icon1 != null)
      {
        // The extracted icon is rescaled to 16x16 or 32x32. If the resize throws, the unscaled
        // icon is returned instead.
        if (size == IconSize.Small)
        {
          try
          {
            Icon icon2 = new Icon(icon1, new Size(16, 16));
            if (icon2 != null)
            {
              icon1.Dispose();
              return icon2;
            }
          }
          catch
          {
          }
        }
        else if (size == IconSize.Large)
        {
          try
          {
            Icon icon2 = new Icon(icon1, new Size(32, 32));
            if (icon2 != null)
            {
              icon1.Dispose();
              return icon2;
            }
          }
          catch
          {
          }
        }
        return icon1;
      }
    }
    catch
    {
    }
    return null;
  }

  public static bool TryGetFileBitmaps(string path, ref Bitmap smallBitmap, ref Bitmap largeBitmap)
  {
    smallBitmap = null;
    largeBitmap = null;
    try
    {
      Icon icon1 = FileIconExtractor.GetFileIcon(path, IconSize.Small, false);
      Icon icon2 = FileIconExtractor.GetFileIcon(path, IconSize.Large, false);
      if (icon1 != null)
      {
        smallBitmap = BitmapConverter.FromIcon(icon1, 16);
        GC.SuppressFinalize(icon1);
        icon1.Dispose();
      }
      if (icon2 != null)
      {
        largeBitmap = BitmapConverter.FromIcon(icon2, 32);
        GC.SuppressFinalize(icon2);
        icon2.Dispose();
      }
    }
    catch
    {
    }
    // Returns true only when both sizes produced a bitmap. A failure for one size still leaves the
    // other bitmap set in its ref parameter.
    if (smallBitmap == null)
      return false;
    return largeBitmap != null;
  }

  public static Bitmap GetFileBitmap(string path, IconSize size)
  {
    Bitmap bitmap = null;
    try
    {
      Icon icon = FileIconExtractor.GetFileIcon(path, size, false);
      if (icon != null)
      {
        if (size == IconSize.Small)
          bitmap = BitmapConverter.FromIcon(icon, 16);
        else if (size == IconSize.Large)
          bitmap = BitmapConverter.FromIcon(icon, 32);
        GC.SuppressFinalize(icon);
        icon.Dispose();
      }
    }
    catch
    {
    }
    return bitmap;
  }

  public static Icon GetStockIcon(IconSize size, IconVariant variant)
  {
    // Open adds 2 and Small adds 1, so a small open folder uses 272 + 2 + 1 = 275.
    uint flags = (uint) (272 + (variant == IconVariant.Open ? 2 : 0));
    if (IconSize.Small == size)
      ++flags;
    ShellApi.ShellFileInfo info = default (ShellApi.ShellFileInfo);
    // A null path with the directory attribute and SHGFI_USEFILEATTRIBUTES asks for the generic
    // folder icon.
    ShellApi.SHGetFileInfo(null, (uint) FileAttributes.Directory, ref info, (uint) Marshal.SizeOf(info), flags);
    Icon icon = (Icon) Icon.FromHandle(info.hIcon).Clone();
    NativeIconMethods.DestroyIcon(info.hIcon);
    return icon;
  }

  public enum IconSize
  {
    Large,
    Small
  }

  public enum IconVariant
  {
    Open,
    Closed
  }
}
