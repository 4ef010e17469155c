/*
 * Copies one file with the Win32 CopyFileEx call, which blocks the caller while its progress
 * callback records the running byte counts in two shared fields; other threads can poll those
 * counts through the getters during the copy.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

public sealed class FileCopier
{
  private long bytesTransferred;
  private long totalBytes;

  public long GetBytesTransferred()
  {
    return Interlocked.Read(ref bytesTransferred);
  }

  public long GetTotalBytes()
  {
    return Interlocked.Read(ref totalBytes);
  }

  /// <summary>
  /// CopyFileEx calls this during the copy; the Interlocked writes pair with Interlocked.Read in
  /// the getters so a 64-bit count is never read half-written.
  /// </summary>
  private uint OnProgress(long total, long transferred, long streamSize, long streamTransferred, uint streamNumber, uint callbackReason, IntPtr sourceFile, IntPtr destinationFile, IntPtr data)
  {
    Interlocked.Exchange(ref bytesTransferred, transferred);
    Interlocked.Exchange(ref totalBytes, total);
    // 0 is PROGRESS_CONTINUE.
    return 0;
  }

  public bool Copy(string source, string destination)
  {
    // Resetting the counters makes a poll before the first callback report zero, not the previous
    // copy's figures.
    bytesTransferred = 0;
    totalBytes = 0;
    bool cancel = false;
    return CopyFileNative.CopyFileEx(source, destination, new CopyFileNative.CopyProgressRoutine(OnProgress), IntPtr.Zero, ref cancel, 10);
  }

  protected sealed class CopyFileNative
  {
    [DllImport("kernel32.dll", EntryPoint = "CopyFileEx")]
    public static extern bool CopyFileEx(string source, string destination, CopyProgressRoutine progress, IntPtr data, [In] ref bool cancel, uint flags);

    public delegate uint CopyProgressRoutine(long total, long transferred, long streamSize, long streamTransferred, uint streamNumber, uint callbackReason, IntPtr sourceFile, IntPtr destinationFile, IntPtr data);
  }
}
