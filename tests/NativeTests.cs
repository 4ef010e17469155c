/*
 * Exercises the native-backed helpers: FileCopier, ShellFileOperations and FileIconExtractor. The
 * shell open and properties calls are checked through the line they write to stderr, captured at
 * the file-descriptor level with libc calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

public class NativeTests
{
  [DllImport("libc")]
  private static extern int dup(int fd);

  [DllImport("libc")]
  private static extern int dup2(int fd, int target);

  [DllImport("libc")]
  private static extern int open(string path, int flags);

  [DllImport("libc")]
  private static extern int close(int fd);

  /// <summary>
  /// What the native code writes to stderr while action runs.
  /// </summary>
  private static string CaptureStandardError(Action action)
  {
    // Redirects descriptor 2 itself rather than Console.Error, because native writes go straight
    // to it; dup keeps the old stderr for restoring.
    string file = Path.GetTempFileName();
    int saved = dup(2);
    int fd = open(file, 1);
    dup2(fd, 2);
    // After dup2, descriptor 2 points at the temp file, so the extra descriptor can be closed.
    close(fd);
    try
    {
      action();
    }
    finally
    {
      // Restoring in finally keeps stderr working even when the action's assert fails.
      dup2(saved, 2);
      close(saved);
    }
    return File.ReadAllText(file);
  }

  [Fact]
  public void FileCopierCopiesAndReportsProgress()
  {
    string folder = DialogTests.NewFolder();
    string source = Path.Combine(folder, "source.bin");
    // The source is 300000 zero bytes; after the copy, both byte counters should equal that size.
    File.WriteAllBytes(source, new byte[300000]);
    FileCopier copier = new FileCopier();

    Assert.True(copier.Copy(source, Path.Combine(folder, "copy.bin")));
    Assert.Equal(300000, new FileInfo(Path.Combine(folder, "copy.bin")).Length);
    Assert.Equal(300000, copier.GetTotalBytes());
    Assert.Equal(300000, copier.GetBytesTransferred());
    // A missing source makes Copy return false rather than throw.
    Assert.False(copier.Copy(Path.Combine(folder, "missing.bin"), Path.Combine(folder, "other.bin")));
  }

  [Fact]
  public void ShellFileOperationsCopyMoveDeleteAndOpen()
  {
    string folder = DialogTests.NewFolder();
    string copies = Directory.CreateDirectory(Path.Combine(folder, "copies")).FullName;
    string moved = Directory.CreateDirectory(Path.Combine(folder, "moved")).FullName;
    Directory.CreateDirectory(Path.Combine(folder, "sub"));
    File.WriteAllText(Path.Combine(folder, "sub/inner.txt"), "inner");
    // Two files plus a folder with a file inside, so copy and move must handle folders
    // recursively.
    List<string> paths = new List<string> { Path.Combine(folder, "a.txt"), Path.Combine(folder, "b.txt"), Path.Combine(folder, "sub") };
    File.WriteAllText(paths[0], "a");
    File.WriteAllText(paths[1], "b");
    ShellFileOperations operations = new ShellFileOperations();

    Assert.True(operations.Copy(paths, copies));
    Assert.Equal("b", File.ReadAllText(Path.Combine(copies, "b.txt")));
    Assert.Equal("inner", File.ReadAllText(Path.Combine(copies, "sub/inner.txt")));
    Assert.True(operations.Move(paths, moved));
    Assert.False(File.Exists(paths[0]) || Directory.Exists(paths[2]));
    Assert.True(File.Exists(Path.Combine(moved, "a.txt")) && File.Exists(Path.Combine(moved, "sub/inner.txt")));
    // Deleting a.txt and sub from moved leaves only b.txt.
    Assert.True(operations.Delete(new List<string> { Path.Combine(moved, "a.txt"), Path.Combine(moved, "sub") }, false));
    Assert.Equal(new[] { Path.Combine(moved, "b.txt") }, Directory.GetFileSystemEntries(moved));
    // The sources are already moved away and the named destination doesn't exist. Both the list
    // overloads and the single-path overloads report this with false.
    Assert.False(operations.Copy(paths, Path.Combine(folder, "none")));
    Assert.False(operations.Delete(Path.Combine(folder, "none"), false));
    Assert.False(operations.Copy(Path.Combine(folder, "none"), copies));
    Assert.False(operations.Move(Path.Combine(folder, "none"), moved));

    string kept = Path.Combine(moved, "b.txt");
    string line = CaptureStandardError(() => Assert.True(ShellFileOperations.OpenFile(kept)));
    // The logged arguments differ by call: opening passes fMask 0 and nShow 1, while properties
    // passes fMask 12 and nShow 0.
    Assert.Contains("file \"" + kept + "\" fMask 0 nShow 1", line);
    line = CaptureStandardError(() => Assert.True(ShellFileOperations.ShowProperties(kept)));
    Assert.Contains("file \"" + kept + "\" fMask 12 nShow 0", line);
  }

  [Fact]
  public void FileIconsComeInBothSizes()
  {
    Bitmap small = null, large = null;

    // The path doesn't exist, yet icons still come back at 16 and 32 pixels.
    Assert.Equal(new Size(16, 16), FileIconExtractor.GetFileBitmap("/none/item.ini", FileIconExtractor.IconSize.Small).Size);
    Assert.Equal(new Size(32, 32), FileIconExtractor.GetFileBitmap("/none/item.ini", FileIconExtractor.IconSize.Large).Size);
    // TryGetFileBitmaps fills both ref bitmaps.
    Assert.True(FileIconExtractor.TryGetFileBitmaps("/none/item.ini", ref small, ref large));
    Assert.Equal(new Size(32, 32), large.Size);
    Assert.NotNull(FileIconExtractor.GetStockIcon(FileIconExtractor.IconSize.Small, FileIconExtractor.IconVariant.Open));
    Assert.NotNull(FileIconExtractor.GetStockIcon(FileIconExtractor.IconSize.Large, FileIconExtractor.IconVariant.Closed));
  }
}
