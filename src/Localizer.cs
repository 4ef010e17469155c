using System;

/// <summary>
/// Stand-in for the program's hidden-string lookup, whose table is not part of this code: every id
/// gives String.Empty. Callers then use their fallbacks (AppIcons the icons from IconSources, the
/// shell calls the default verb).
/// </summary>
public sealed class Localizer
{
  public static string GetString(int id)
  {
    return String.Empty;
  }
}
