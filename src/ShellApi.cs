using System;
using System.Runtime.InteropServices;

/// <summary>
/// The shell32 declarations. FileOpStruct is SHFILEOPSTRUCT and ShellExecInfo is
/// SHELLEXECUTEINFO; their fields stand in the native order, which fixes the layout.
/// </summary>
public sealed class ShellApi
{
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
  public struct ShellFileInfo
  {
    public IntPtr hIcon;
    public int iIcon;
    public uint dwAttributes;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
    public string szDisplayName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
    public string szTypeName;
  }

  // Unicode, not Auto: Mono marshals Auto strings as UTF-8 and cuts them at the first NUL, and
  // pFrom and pTo are NUL-separated lists.
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
  public struct FileOpStruct
  {
    public IntPtr hwnd;
    public uint wFunc;
    public string pFrom;
    public string pTo;
    public ushort fFlags;
    public bool fAnyOperationsAborted;
    public IntPtr hNameMappings;
    public string lpszProgressTitle;
  }

  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
  public struct ShellExecInfo
  {
    public int cbSize;
    public uint fMask;
    public IntPtr hwnd;
    public string lpVerb;
    public string lpFile;
    public string lpParameters;
    public string lpDirectory;
    public int nShow;
    public IntPtr hInstApp;
    public IntPtr lpIDList;
    public string lpClass;
    public IntPtr hkeyClass;
    public uint dwHotKey;
    public IntPtr hIcon;
    public IntPtr hProcess;
  }

  [DllImport("shell32.dll", CharSet = CharSet.Auto)]
  public static extern IntPtr SHGetFileInfo(string path, uint fileAttributes, ref ShellFileInfo info, uint infoSize, uint flags);

  [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
  public static extern int SHFileOperation(ref FileOpStruct operation);

  [DllImport("shell32.dll", CharSet = CharSet.Auto)]
  public static extern bool ShellExecuteEx(ref ShellExecInfo info);
}
