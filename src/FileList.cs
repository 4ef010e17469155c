using System.Collections.Generic;
using System.IO;

/// <summary>
/// The files under AppConfig.Preferences.ItemFolder, each path as the file system gives it from
/// that folder.
/// </summary>
public sealed class FileList
{
  private List<string> files = new List<string>();
  private bool searchSubfolders;
  private bool skipHiddenFiles;
  private bool skipHiddenFolders;

  public void SetOptions(bool searchSubfolders, bool skipHiddenFiles, bool skipHiddenFolders)
  {
    this.searchSubfolders = searchSubfolders;
    this.skipHiddenFiles = skipHiddenFiles;
    this.skipHiddenFolders = skipHiddenFolders;
  }

  public List<string> GetFiles()
  {
    return files;
  }

  public void Scan()
  {
    files.Clear();
    Scan(AppConfig.Preferences.ItemFolder);
  }

  /// <summary>
  /// A folder that can't be read is passed over.
  /// </summary>
  private void Scan(string folder)
  {
    try
    {
      foreach (string file in Directory.GetFiles(folder))
      {
        if (!skipHiddenFiles || (File.GetAttributes(file) & FileAttributes.Hidden) == 0)
          files.Add(file);
      }
      if (!searchSubfolders)
        return;
      foreach (string subfolder in Directory.GetDirectories(folder))
      {
        if (!skipHiddenFolders || (File.GetAttributes(subfolder) & FileAttributes.Hidden) == 0)
          Scan(subfolder);
      }
    }
    catch
    {
    }
  }
}
