using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The program's preferences, kept in memory for the length of the run.
/// </summary>
public sealed class AppConfig
{
  public static readonly AppConfig Preferences = new AppConfig();

  public Size ImagePickerSize { get; set; }

  /// <summary>
  /// The folder that FileList scans for item files.
  /// </summary>
  public string ItemFolder { get; set; } = Application.StartupPath;
}
