using System.Drawing;

/// <summary>
/// The program's built-in art, which is missing here: every icon and image is a blank placeholder.
/// </summary>
public sealed class IconSources
{
  public static Icon Primary()
  {
    return Icon.FromHandle(new Bitmap(32, 32).GetHicon());
  }

  public static Icon Secondary()
  {
    return Primary();
  }

  public static Icon Tertiary()
  {
    return Primary();
  }

  public static Image GetUncheckAllIcon()
  {
    return new Bitmap(16, 16);
  }

  public static Image GetCheckAllIcon()
  {
    return new Bitmap(16, 16);
  }

  public static Image GetOpenIcon()
  {
    return new Bitmap(16, 16);
  }
}
