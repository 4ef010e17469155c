/*
 * UI tests that open the About dialog and the picker modelessly, pump messages until the picker's
 * scan ends, then read its controls and results. The picker test changes the process's current
 * directory and the shared ItemFolder, so tests must not run in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DialogTests
{
  /// <summary>
  /// Makes a random empty folder under the temp path; the other test classes reuse it.
  /// </summary>
  public static string NewFolder()
  {
    string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    Directory.CreateDirectory(path);
    return path;
  }

  /// <summary>
  /// Polls done every 5 ms for up to 10 seconds, running queued events with DoEvents. On timeout it
  /// just returns, and the caller's asserts fail instead.
  /// </summary>
  private static void WaitFor(Func<bool> done)
  {
    DateTime until = DateTime.Now.AddSeconds(10);
    while (!done() && DateTime.Now < until)
    {
      Application.DoEvents();
      Thread.Sleep(5);
    }
  }

  [Fact]
  public void AboutDialogShowsNameAndVersionAndOkCloses()
  {
    AboutDialog about = new AboutDialog();
    about.Show();
    List<Control> controls = about.Controls.Cast<Control>().ToList();
    Assert.Equal("About", about.Text);
    Assert.Contains(controls, c => c.Text == "DesktopKit");
    Assert.Contains(controls, c => c.Text.StartsWith("Version 1.0.0\r"));
    // Closing a form opened with Show disposes it, so the OK click is checked through IsDisposed.
    controls.OfType<Button>().Single().PerformClick();
    Assert.True(about.IsDisposed);
  }

  /// <summary>
  /// Shows a picker over the relative root C: (see the README) and waits for its scan to end.
  /// </summary>
  private static ImagePickerForm ShowPicker()
  {
    ImagePickerForm picker = new ImagePickerForm();
    picker.SetSearchSubfolders(true);
    picker.SetSkipHidden(true);
    picker.Show();
    // The picker is ready once its progress bar hides, or once it has closed itself, as it does
    // over an empty folder.
    WaitFor(() => picker.IsDisposed || !picker.Controls.OfType<ProgressBar>().Single().Visible);
    return picker;
  }

  [Fact]
  public void PickerListsValidItemsAndReturnsCheckedLocations()
  {
    // A fresh working folder makes C: a relative folder inside it.
    Directory.SetCurrentDirectory(NewFolder());
    Directory.CreateDirectory("C:/sub");
    File.WriteAllText("C:/one.ini", "Title=One\nLocation=/bin/sh\n");
    File.WriteAllText("C:/sub/two.ini", "[item]\nTitle = Two\nLocation=<Personal>/two\n");
    File.WriteAllText("C:/untitled.ini", "Location=/bin/ls\n");
    File.WriteAllText("C:/three.txt", "Title=Three\nLocation=/bin/ls\n");
    File.WriteAllText("C:/bots.ini", "Title=Bots\nLocation=/bin/ls\n");
    File.WriteAllText("C:/.hidden.ini", "Title=Hidden\nLocation=/bin/ls\n");
    AppConfig.Preferences.ItemFolder = "C:";

    ImagePickerForm picker = ShowPicker();
    ListView list = picker.Controls.OfType<ListView>().Single();
    Assert.Equal(new[] { "One", "Two" }, list.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t));
    // Items[1] checks every item, so the OK click returns both locations. The second comes back
    // unexpanded, as written in its file.
    picker.Controls.OfType<ToolStrip>().Single().Items[1].PerformClick();
    picker.Controls.OfType<Button>().Single(b => b.Text == "Apstiprināt").PerformClick();
    Assert.Equal(DialogResult.OK, picker.DialogResult);
    Assert.Equal(new[] { "/bin/sh", "<Personal>/two" }, picker.GetSelectedPaths().OrderBy(p => p));

    picker = ShowPicker();
    list = picker.Controls.OfType<ListView>().Single();
    picker.Controls.OfType<ToolStrip>().Single().Items[1].PerformClick();
    // OnKeyDown is protected, so reflection sends Escape to the list. The test expects this to
    // cancel and leave no selection.
    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { new KeyEventArgs(Keys.Escape) });
    Assert.Equal(DialogResult.Cancel, picker.DialogResult);
    Assert.Empty(picker.GetSelectedPaths());

    picker = ShowPicker();
    picker.Controls.OfType<ToolStrip>().Single().Items[1].PerformClick();
    picker.Controls.OfType<Button>().Single(b => b.Text == "Atcelt").PerformClick();
    Assert.Equal(DialogResult.Cancel, picker.DialogResult);
    Assert.Empty(picker.GetSelectedPaths());

    Directory.CreateDirectory("C:/empty");
    AppConfig.Preferences.ItemFolder = "C:/empty";
    picker = ShowPicker();
    // With no items found, the picker closes itself with Cancel.
    Assert.Equal(DialogResult.Cancel, picker.DialogResult);
    Assert.True(picker.IsDisposed);
  }
}
