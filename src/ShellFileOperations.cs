using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;

public sealed class ShellFileOperations
{
  public bool Delete(string path, bool confirm)
  {
    List<string> paths = new List<string>();

    paths.Add(path);
    // Wraps the single path in a one-element list so both overloads share one code path.
    return Delete(paths, confirm);
  }

  public bool Delete(List<string> paths, bool confirm)
  {
    if (paths == null || paths.Count < 1)
    {
      return false;
    }

    ShellApi.FileOpStruct op = new ShellApi.FileOpStruct();

    op.ug = 3;
    for (int i = 0; i < paths.Count; i++)
    {
      // Each path ends in a NUL, so the list is a sequence of NUL-terminated strings.
      op.uh += paths[i] + '\0';
    }
    // A second NUL ends the whole list; without it the reader runs past the last path.
    op.uh += '\0';
    if (confirm)
    {
      op.uj = 64;
    }
    else
    {
      op.uj = 84;
    }
    int result = ShellApi.to(ref op);

    // Success means the call returned 0 and the operation was not aborted.
    return result == 0 && !op.uk;
  }

  public bool Copy(string path, string targetDirectory)
  {
    List<string> paths = new List<string>();

    paths.Add(path);
    return Copy(paths, targetDirectory);
  }

  public bool Copy(List<string> paths, string targetDirectory)
  {
    // Empty or null lists and a missing target directory return false before any shell call.
    if (paths == null || paths.Count < 1 || !Directory.Exists(targetDirectory))
    {
      return false;
    }

    ShellApi.FileOpStruct op = new ShellApi.FileOpStruct();

    op.ug = 2;
    for (int i = 0; i < paths.Count; i++)
    {
      op.uh += paths[i] + '\0';
    }
    op.uh += '\0';
    // The target is a single directory, double-NUL-terminated like the source list.
    op.ui = targetDirectory + '\0' + '\0';
    int result = ShellApi.to(ref op);

    return result == 0 && !op.uk;
  }

  public bool Move(string path, string targetDirectory)
  {
    List<string> paths = new List<string>();

    paths.Add(path);
    return Move(paths, targetDirectory);
  }

  public bool Move(List<string> paths, string targetDirectory)
  {
    if (paths == null || paths.Count < 1 || !Directory.Exists(targetDirectory))
    {
      return false;
    }

    ShellApi.FileOpStruct op = new ShellApi.FileOpStruct();

    op.ug = 1;
    for (int i = 0; i < paths.Count; i++)
    {
      op.uh += paths[i] + '\0';
    }
    op.uh += '\0';
    op.ui = targetDirectory + '\0' + '\0';
    int result = ShellApi.to(ref op);

    return result == 0 && !op.uk;
  }

  public static bool OpenFile(string path)
  {
    try
    {
      ShellApi.ShellExecInfo info = new ShellApi.ShellExecInfo();

      // The structure's size field must be set before the call.
      info.un = Marshal.SizeOf(info);
      // nShow is SW_SHOWNORMAL (1), so the opened file's window is shown.
      info.uu = 1;
      info.uq = Localizer.GetString(-1085027350);
      info.ur = path;
      return ShellApi.to(ref info);
    }
    catch { }
    return false;
  }

  public static bool ShowProperties(string path)
  {
    try
    {
      ShellApi.ShellExecInfo info = new ShellApi.ShellExecInfo();

      info.un = Marshal.SizeOf(info);
      info.uq = Localizer.GetString(-1085027819);
      info.ur = path;
      // fMask is SEE_MASK_INVOKEIDLIST (12), without which the shell runs no properties verb.
      info.uo = 12;
      return ShellApi.to(ref info);
    }
    catch { }
    return false;
  }
}
