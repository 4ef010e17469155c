/*
 * Checks the helper classes: icon caching, choosing settings files, folder tokens and starting
 * processes, using temp folders and real shell scripts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

public class HelperTests
{
  [Fact]
  public void AppIconIsCachedAndFallsBackWhenNoFileIsFound()
  {
    Assert.NotNull(AppIcons.PrimaryIcon());
    // Two calls give the same object, so the icon is built once and kept.
    Assert.Same(AppIcons.PrimaryIcon(), AppIcons.PrimaryIcon());
  }

  [Fact]
  public void SettingsLocatorPicksFirstOpenableAndPrefersWritable()
  {
    string folder = DialogTests.NewFolder();
    string blocked = Path.Combine(folder, "file");
    File.WriteAllText(blocked, "");
    // first and second lie in folders not yet made; blocked is a file, so paths under it can't be
    // opened.
    string first = Path.Combine(folder, "a/settings.xml");
    string second = Path.Combine(folder, "b/settings.xml");
    string read, write;

    Assert.True(SettingsLocator.TryGetSettingsPaths(new List<string> { blocked + "/x.xml", first, second }, out read, out write));
    // The first usable candidate serves for both reading and writing.
    Assert.Equal(first, read);
    Assert.Equal(first, write);

    // A sysctl file opens for reading but never for writing, even as root.
    Assert.True(SettingsLocator.TryGetSettingsPaths(new List<string> { "/proc/sys/kernel/ostype", second }, out read, out write));
    // Since the sysctl file can't be written, the locator moves on and uses second for both.
    Assert.Equal(second, read);
    Assert.Equal(second, write);

    Assert.False(SettingsLocator.TryGetSettingsPaths(new List<string> { blocked + "/x.xml" }, out read, out write));
    // With no usable candidate, both outputs are empty strings, not null.
    Assert.Equal("", read);
    Assert.Equal("", write);
  }

  [Fact]
  public void FolderTokensRoundTrip()
  {
    string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "notes.txt");
    string tokenized = FolderPathMapper.Tokenize(path);
    Assert.StartsWith("<", tokenized);
    Assert.Equal(path, FolderPathMapper.Expand(tokenized));
  }

  [Fact]
  public void LaunchStartsTheProgramWithAndWithoutArguments()
  {
    string folder = DialogTests.NewFolder();
    string script = Path.Combine(folder, "run.sh");
    // With no argument the script writes plain.txt, and with one it writes that argument plus
    // .txt, both by a relative path. The test expects these files in folder, that is, the program
    // run in its own folder.
    File.WriteAllText(script, "#!/bin/sh\necho ran > \"${1:-plain}.txt\"\n");
    Process.Start("chmod", "+x " + script).WaitForExit();
    ProcessLauncher.Launch(script);
    ProcessLauncher.LaunchWithArguments(script, "given");
    // A bare name, with no folder, is found on the PATH.
    File.WriteAllText(Path.Combine(folder, "desktopkit-bare"), "#!/bin/sh\necho ran > \"" + folder + "/bare.txt\"\n");
    Process.Start("chmod", "+x " + Path.Combine(folder, "desktopkit-bare")).WaitForExit();
    Environment.SetEnvironmentVariable("PATH", folder + ":" + Environment.GetEnvironmentVariable("PATH"));
    ProcessLauncher.Launch("desktopkit-bare");
    // Launch doesn't wait for the program, so the test polls for all three files for up to 10
    // seconds.
    DateTime until = DateTime.Now.AddSeconds(10);
    while (!(File.Exists(Path.Combine(folder, "plain.txt")) && File.Exists(Path.Combine(folder, "given.txt")) && File.Exists(Path.Combine(folder, "bare.txt"))) && DateTime.Now < until)
      Thread.Sleep(50);
    Assert.True(File.Exists(Path.Combine(folder, "plain.txt")));
    Assert.True(File.Exists(Path.Combine(folder, "given.txt")));
    Assert.True(File.Exists(Path.Combine(folder, "bare.txt")));
  }
}
