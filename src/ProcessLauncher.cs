/*
 * Starts a program or document through the shell on a new thread so the caller never waits; Launch
 * and LaunchWithArguments pack the path and optional arguments into an ArrayList that Run unpacks
 * and checks before starting the process.
 */
using System;
using System.Threading;
using System.IO;
using System.Collections;
using System.Diagnostics;

public sealed class ProcessLauncher
{
  private static void Run(Object state)
  {
    // Every failure, including a null or non-string item, ends silently in the catch below, and
    // callers get no result.
    try
    {
      if (state == null || state.GetType() != typeof(ArrayList))
      {
        return;
      }
      ArrayList items = (state as ArrayList);
      if (items == null || items.Count < 1)
      {
        return;
      }

      string path = String.Empty;
      string arguments = String.Empty;
      if (items.Count > 0)
      {
        if (items[0].GetType() != typeof(string))
        {
          return;
        }
        path = (items[0] as string);
        if (path == null)
        {
          path = String.Empty;
        }
      }
      if (items.Count > 1)
      {
        if (items[1].GetType() != typeof(string))
        {
          return;
        }
        arguments = (items[1] as string);
        if (arguments == null)
        {
          arguments = String.Empty;
        }
      }
      if (path.Length < 1)
      {
        return;
      }
      string fileName = path;
      string directory = Path.GetDirectoryName(path);
      // With no separate arguments, the path is rebuilt from its directory and file name, and any
      // trailing characters the rebuilt name lacks become the arguments.
      if (arguments.Length < 1)
      {
        fileName = Path.Combine(directory, Path.GetFileName(path));
        if (fileName.Length < path.Length)
        {
          arguments = path.Substring(fileName.Length);
        }
      }

      Process process = new Process();

      // Shell execution lets documents open in their associated program; the process object is
      // disposed right after Start without waiting.
      process.StartInfo.UseShellExecute = true;
      process.StartInfo.FileName = fileName;
      process.StartInfo.WorkingDirectory = directory;
      process.StartInfo.Arguments = arguments;
      process.Start();
      process.Dispose();
    }
    catch { }
  }

  public static void Launch(string path)
  {
    Thread thread = new Thread(Run);
    ArrayList items = new ArrayList();

    items.Add(path);
    thread.Start(items);
  }

  public static void LaunchWithArguments(string path, string arguments)
  {
    Thread thread = new Thread(Run);
    ArrayList items = new ArrayList();

    items.Add(path);
    // Empty arguments are left out so Run derives arguments from the path itself.
    if (!String.IsNullOrEmpty(arguments))
    {
      items.Add(arguments);
    }
    thread.Start(items);
  }
}
