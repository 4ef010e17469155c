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
    public IntPtr uf;       // hwnd
    public uint ug;         // wFunc
    public string uh;       // pFrom
    public string ui;       // pTo
    public ushort uj;       // fFlags
    public bool uk;         // fAnyOperationsAborted
    public IntPtr ul;       // hNameMappings
    public string um;       // lpszProgressTitle
  }

  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
  public struct ShellExecInfo
  {
    public int un;          // cbSize
    public uint uo;         // fMask
    public IntPtr up;       // hwnd
    public string uq;       // lpVerb
    public string ur;       // lpFile
    public string us;       // lpParameters
    public string ut;       // lpDirectory
    public int uu;          // nShow
    public IntPtr uv;       // hInstApp
    public IntPtr uw;       // lpIDList
    public string ux;       // lpClass
    public IntPtr uy;       // hkeyClass
    public uint uz;         // dwHotKey
    public IntPtr va;       // hIcon
    public IntPtr vb;       // hProcess
  }

  [DllImport("shell32.dll", CharSet = CharSet.Auto)]
  public static extern IntPtr SHGetFileInfo(string path, uint fileAttributes, ref ShellFileInfo info, uint infoSize, uint flags);

  [DllImport("shell32.dll", EntryPoint = "SHFileOperation", CharSet = CharSet.Unicode)]
  public static extern int to(ref FileOpStruct operation);

  [DllImport("shell32.dll", EntryPoint = "ShellExecuteEx", CharSet = CharSet.Auto)]
  public static extern bool to(ref ShellExecInfo info);
}
