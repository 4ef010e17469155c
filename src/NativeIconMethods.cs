/*
 * Imports user32's DestroyIcon, which frees a native icon handle.
 */
using System;
using System.Runtime.InteropServices;

public sealed class NativeIconMethods
{
  [DllImport("user32.dll")]
  public static extern bool DestroyIcon(IntPtr icon);
}
