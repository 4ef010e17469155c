using System;
using System.Windows.Forms;

/// <summary>
/// Shows the About dialog, then the picker over the folder given as the argument (subfolders
/// searched), and prints the checked locations, one a line.
/// </summary>
public static class Program
{
  [STAThread]
  public static void Main(string[] args)
  {
    if (args.Length > 0)
      AppConfig.Preferences.ItemFolder = args[0];
    using (AboutDialog about = new AboutDialog())
    {
      about.ShowDialog();
    }
    using (ImagePickerForm picker = new ImagePickerForm())
    {
      picker.SetSearchSubfolders(true);
      picker.ShowDialog();
      foreach (string location in picker.GetSelectedPaths())
        Console.WriteLine(location);
    }
  }
}
