/*
 * Wraps the Windows shell's SHFileOperation for deleting, copying and moving lists of paths, and
 * ShellExecuteEx for running a localized verb on one file. Single-path overloads wrap the path in
 * a list and call the list versions, which build the shell's null-separated path strings and
 * report success as a bool.
 */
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
    return Delete(paths, confirm);
  }

  public bool Delete(List<string> paths, bool confirm)
  {
    if (paths == null || paths.Count < 1)
    {
      return false;
    }

    ShellApi.FileOpStruct op = new ShellApi.FileOpStruct();

    // Function 3 is FO_DELETE; pFrom must end with two nulls, so paths a and b become a\0b\0\0.
    op.wFunc = 3;
    for (int i = 0; i < paths.Count; i++)
    {
      op.pFrom += paths[i] + '\0';
    }
    op.pFrom += '\0';
    // 64 is FOF_ALLOWUNDO, keeping undo so items can go to the Recycle Bin; 84 adds
    // FOF_NOCONFIRMATION and FOF_SILENT, so no prompt or progress is shown.
    if (confirm)
    {
      op.fFlags = 64;
    }
    else
    {
      op.fFlags = 84;
    }
    int result = ShellApi.SHFileOperation(ref op);

    // Success means the call returned 0 and the operation was not aborted.
    return result == 0 && !op.fAnyOperationsAborted;
  }

  public bool Copy(string path, string targetDirectory)
  {
    List<string> paths = new List<string>();

    paths.Add(path);
    return Copy(paths, targetDirectory);
  }

  public bool Copy(List<string> paths, string targetDirectory)
  {
    // The target must be an existing directory; function 2 is FO_COPY, and pTo, like pFrom, ends
    // in two nulls.
    if (paths == null || paths.Count < 1 || !Directory.Exists(targetDirectory))
    {
      return false;
    }

    ShellApi.FileOpStruct op = new ShellApi.FileOpStruct();

    op.wFunc = 2;
    for (int i = 0; i < paths.Count; i++)
    {
      op.pFrom += paths[i] + '\0';
    }
    op.pFrom += '\0';
    op.pTo = targetDirectory + '\0' + '\0';
    int result = ShellApi.SHFileOperation(ref op);

    return result == 0 && !op.fAnyOperationsAborted;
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

    // Function 1 is FO_MOVE; the list and target are built the same way as in Copy.
    op.wFunc = 1;
    for (int i = 0; i < paths.Count; i++)
    {
      op.pFrom += paths[i] + '\0';
    }
    op.pFrom += '\0';
    op.pTo = targetDirectory + '\0' + '\0';
    int result = ShellApi.SHFileOperation(ref op);

    return result == 0 && !op.fAnyOperationsAborted;
  }

  public static bool OpenFile(string path)
  {
    try
    {
      ShellApi.ShellExecInfo info = new ShellApi.ShellExecInfo();

      info.cbSize = Marshal.SizeOf(info);
      // nShow is SW_SHOWNORMAL (1), so the opened file's window is shown.
      info.nShow = 1;
      // The verb string comes from Localizer by a numeric id; any exception, like a false from
      // ShellExecuteEx, yields false.
      info.lpVerb = Localizer.GetString(-1085027350);
      info.lpFile = path;
      return ShellApi.ShellExecuteEx(ref info);
    }
    catch { }
    return false;
  }

  public static bool ShowProperties(string path)
  {
    try
    {
      ShellApi.ShellExecInfo info = new ShellApi.ShellExecInfo();

      info.cbSize = Marshal.SizeOf(info);
      info.lpVerb = Localizer.GetString(-1085027819);
      info.lpFile = path;
      // fMask is SEE_MASK_INVOKEIDLIST (12), without which the shell runs no properties verb.
      info.fMask = 12;
      return ShellApi.ShellExecuteEx(ref info);
    }
    catch { }
    return false;
  }
}
