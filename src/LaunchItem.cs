using System;
using System.Drawing;
using System.IO;

/// <summary>
/// An item file: key=value lines, of which Title and Location are read.
/// </summary>
public sealed class LaunchItem
{
  private string filePath = String.Empty;
  private ItemSettings settings = new ItemSettings();

  public string Title { get; private set; } = String.Empty;

  public string Location { get; private set; } = String.Empty;

  public string GetFilePath()
  {
    return filePath;
  }

  public ItemSettings GetSettings()
  {
    return settings;
  }

  /// <summary>
  /// False when the file can't be read. With expand, Location has its folder tokens expanded;
  /// the icon is always that of the expanded location.
  /// </summary>
  public bool Load(string path, bool expand)
  {
    string[] lines;
    try
    {
      lines = File.ReadAllLines(path);
    }
    catch
    {
      return false;
    }
    filePath = path;
    foreach (string line in lines)
    {
      int index = line.IndexOf('=');
      if (index < 0)
        continue;
      string key = line.Substring(0, index).Trim();
      string value = line.Substring(index + 1).Trim();
      if (key.Equals("Title", StringComparison.OrdinalIgnoreCase))
        Title = value;
      else if (key.Equals("Location", StringComparison.OrdinalIgnoreCase))
        Location = value;
    }
    string expanded = FolderPathMapper.Expand(Location);
    if (expand)
      Location = expanded;
    settings.Icon = FileIconExtractor.GetFileBitmap(expanded, FileIconExtractor.IconSize.Small);
    return true;
  }

  public sealed class ItemSettings
  {
    public Bitmap Icon { get; set; }
  }
}
