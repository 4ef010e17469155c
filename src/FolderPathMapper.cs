/*
 * Converts between real folder paths and placeholder tokens such as <ProgramFiles>, so paths can
 * be stored with tokens and expanded again on the current machine. A static flat array of token
 * and path pairs is built lazily on first use. Tokenize replaces paths with tokens and Expand
 * replaces tokens with paths, both ignoring case and walking the pairs in list order.
 */
using System;
using System.Collections.Generic;
using System.IO;

public sealed class FolderPathMapper
{
  /// <summary>
  /// Even indexes hold tokens and the next odd index holds the matching path; the field stays null
  /// until EnsureMappings succeeds.
  /// </summary>
  private static string[] mappings;

  private static void AddMapping(string token, Environment.SpecialFolder folder, List<string> list)
  {
    try
    {
      string path = Environment.GetFolderPath(folder);
      // Folders that are unset or absent on this machine get no pair, so Expand leaves their
      // tokens untouched.
      if (String.IsNullOrEmpty(path) || !Directory.Exists(path))
      {
        return;
      }
      list.Add(token);
      list.Add(path);
    }
    catch { }
  }

  private static bool EnsureMappings()
  {
    if (mappings != null)
    {
      return true;
    }

    // If building throws, mappings stays null, false is returned and the next call tries again.
    try
    {
      List<string> list = new List<string>();

      AddMapping("<System>", Environment.SpecialFolder.System, list);
      AddMapping("<ProgramFiles>", Environment.SpecialFolder.ProgramFiles, list);
      AddMapping("<CommonProgramFiles>", Environment.SpecialFolder.CommonProgramFiles, list);
      AddMapping("<CommonApplicationData>", Environment.SpecialFolder.CommonApplicationData, list);
      AddMapping("<MyComputer>", Environment.SpecialFolder.MyComputer, list);
      AddMapping("<MyMusic>", Environment.SpecialFolder.MyMusic, list);
      AddMapping("<MyPictures>", Environment.SpecialFolder.MyPictures, list);
      AddMapping("<Personal>", Environment.SpecialFolder.Personal, list);
      // Two tokens share the Personal folder: Expand resolves both, but Tokenize always yields
      // <Personal> because that path is already replaced when the <MyDocuments> pair is reached.
      AddMapping("<MyDocuments>", Environment.SpecialFolder.Personal, list);
      AddMapping("<Cookies>", Environment.SpecialFolder.Cookies, list);
      AddMapping("<Recent>", Environment.SpecialFolder.Recent, list);
      AddMapping("<StartMenu>", Environment.SpecialFolder.StartMenu, list);
      AddMapping("<Programs>", Environment.SpecialFolder.Programs, list);
      AddMapping("<ApplicationData>", Environment.SpecialFolder.ApplicationData, list);
      AddMapping("<Desktop>", Environment.SpecialFolder.Desktop, list);
      AddMapping("<DesktopDirectory>", Environment.SpecialFolder.DesktopDirectory, list);
      AddMapping("<Favorites>", Environment.SpecialFolder.Favorites, list);
      AddMapping("<History>", Environment.SpecialFolder.History, list);
      AddMapping("<InternetCache>", Environment.SpecialFolder.InternetCache, list);
      AddMapping("<LocalApplicationData>", Environment.SpecialFolder.LocalApplicationData, list);

      mappings = list.ToArray();
      return true;
    }
    catch { }
    return false;
  }

  public static string Tokenize(string text)
  {
    if (!EnsureMappings())
    {
      return text;
    }

    // The first listed pair whose path occurs wins, so when CommonProgramFiles lies under
    // ProgramFiles, C:\Program Files\Common Files\x becomes <ProgramFiles>\Common Files\x; text
    // must not be null.
    for (int i = 0; i < mappings.Length; i += 2)
    {
      string search = mappings[i + 1];
      string replacement = mappings[i];

      int index = text.IndexOf(search, StringComparison.InvariantCultureIgnoreCase);
      while (index >= 0)
      {
        text = text.Remove(index, search.Length);
        text = text.Insert(index, replacement);
        index = text.IndexOf(search, StringComparison.InvariantCultureIgnoreCase);
      }
    }

    return text;
  }

  public static string Expand(string text)
  {
    if (!EnsureMappings())
    {
      return text;
    }

    for (int i = 0; i < mappings.Length; i += 2)
    {
      string search = mappings[i];
      string replacement = mappings[i + 1];

      int index = text.IndexOf(search, StringComparison.InvariantCultureIgnoreCase);
      while (index >= 0)
      {
        text = text.Remove(index, search.Length);
        text = text.Insert(index, replacement);
        index = text.IndexOf(search, StringComparison.InvariantCultureIgnoreCase);
      }
    }

    return text;
  }
}
