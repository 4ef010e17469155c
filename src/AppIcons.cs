/*
 * Supplies three application icons, each loaded once and cached in a static field. Each accessor
 * passes LoadIcon a localized file name and a built-in icon from IconSources as the fallback.
 */
using System.IO;
using System.Windows.Forms;
using System.Drawing;

public sealed class AppIcons
{
  private static Icon primaryIcon;
  private static Icon secondaryIcon;
  private static Icon tertiaryIcon;

  public static Icon PrimaryIcon()
  {
    // The cache is filled only on a null field, so if LoadIcon hands back a null fallback, the
    // next call tries loading again.
    if (AppIcons.primaryIcon == null)
      AppIcons.primaryIcon = AppIcons.LoadIcon(Localizer.GetString(-1085014312), IconSources.Primary());
    return AppIcons.primaryIcon;
  }

  public static Icon SecondaryIcon()
  {
    if (AppIcons.secondaryIcon == null)
      AppIcons.secondaryIcon = AppIcons.LoadIcon(Localizer.GetString(-1085014330), IconSources.Secondary());
    return AppIcons.secondaryIcon;
  }

  public static Icon TertiaryIcon()
  {
    if (AppIcons.tertiaryIcon == null)
      AppIcons.tertiaryIcon = AppIcons.LoadIcon(Localizer.GetString(-1085014290), IconSources.Tertiary());
    return AppIcons.tertiaryIcon;
  }

  /// <summary>
  /// Checks three folders under the startup directory in a fixed order and returns the first file
  /// found. If the file is in none of them, or an exception is thrown while checking or reading,
  /// the fallback is returned.
  /// </summary>
  private static Icon LoadIcon(string fileName, Icon fallback)
  {
    try
    {
      string path = Application.StartupPath + Localizer.GetString(-1085015787) + fileName;
      if (File.Exists(path))
        return new Icon(path);
      string path2 = Application.StartupPath + Localizer.GetString(-1085015801) + fileName;
      if (File.Exists(path2))
        return new Icon(path2);
      string path3 = Application.StartupPath + Localizer.GetString(-1085015755) + fileName;
      if (File.Exists(path3))
        return new Icon(path3);
    }
    catch
    {
    }
    return fallback;
  }
}
