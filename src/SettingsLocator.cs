using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Picks one settings file path from four fixed candidate folders. The first candidate that can be
/// opened is used.
/// </summary>
public sealed class SettingsLocator {
    /// <summary>
    /// Constructs a new instance of SettingsLocator
    /// </summary>
    public SettingsLocator() { }

    public static bool TryGetSettingsPaths(out string traymenux_file_name,
            out string sighttoolsx_file_name) {
        string temp_string;

        // For product "TrayMenu" run from "TrayMenu.exe", this gives "TrayMenu.exe.xml".
        temp_string = Application.ProductName+
            Path.GetExtension(Application.ExecutablePath)+".xml";

        return TryGetSettingsPaths(temp_string,out traymenux_file_name,out
                sighttoolsx_file_name);
    }
    /// <summary>
    /// Determines the filenames used in the TrayMenu.
    /// The file name is specified in input_file_name.
    /// </summary>
    public static bool TryGetSettingsPaths(string input_file_name,
            out string output_file_name1, out string output_file_name2) {
        // The out values are set before the try block so a caught exception still leaves them
        // empty rather than unassigned.
        output_file_name1 = String.Empty;
        output_file_name2 = String.Empty;

        try {
            // The first path is the one opened read-only and the second is the one opened
            // read/write. They can differ when an earlier folder allows reading but not writing.
            output_file_name1 = BuildCandidatePaths(input_file_name,true);
            output_file_name2 = BuildCandidatePaths(input_file_name,false);

            //so that an existing writable version has priority
            if ((String.Compare(output_file_name1,output_file_name2,true)!=0)
                    && File.Exists(output_file_name2)){
                output_file_name1 = output_file_name2;
            }

            // Returns false if either lookup found no openable candidate. In that case the empty
            // string is passed out.
            return (!String.IsNullOrEmpty(output_file_name1) &&
                    !String.IsNullOrEmpty(output_file_name2));
        }
        catch { }

        return false;
    }
    /// <summary>
    /// Determines the filenames used in the TrayMenu.
    /// The candidate file paths are given in input_strings.
    /// </summary>
    public static bool TryGetSettingsPaths(List<string> input_strings,
            out string output_file_name1, out string output_file_name2) {
        output_file_name1 = String.Empty;
        output_file_name2 = String.Empty;

        try {
            // Same rule as the file-name overload, but the caller supplies the candidate order.
            output_file_name1 = FindWritablePath(input_strings,true);
            output_file_name2 = FindWritablePath(input_strings,false);

            //so that an existing writable version has priority
            if ((String.Compare(output_file_name1,output_file_name2,true)!=0)
                    && File.Exists(output_file_name2)){
                output_file_name1 = output_file_name2;
            }

            return (!String.IsNullOrEmpty(output_file_name1) &&
                    !String.IsNullOrEmpty(output_file_name2));
        }
        catch { }

        return false;
    }
    /// <summary>
    /// Produces a filename for the TrayMenu.
    /// </summary>
    public static string GetSettingsPath() {
        // Unlike the parameterless TryGetSettingsPaths, this uses the bare product name with no
        // ".exe.xml" suffix.
        return BuildCandidatePaths(Application.ProductName,false);
    }
    /// <summary>
    /// Produces a filename for the TrayMenu.
    /// </summary>
    public static string GetSettingsPath(bool local_file) {

        string temp_string;

        temp_string = Path.GetExtension(Application.ExecutablePath);

        return GetSettingsPath(Application.ProductName,
                temp_string+".xml",local_file);
    }
    /// <summary>
    /// Produces a filename for the TrayMenu.
    /// </summary>
    public static string GetSettingsPath(string base_name, string extension,
            bool local_file) {
        return BuildCandidatePaths(base_name+extension,local_file);
    }
    /// <summary>
    /// Produces a filename for the TrayMenu.
    /// </summary>
    public static string GetSettingsPath(string file_name) {
        return BuildCandidatePaths(file_name,false);
    }
    /// <summary>
    /// Produces a filename for the TrayMenu.
    /// TrayMenu looks for configuration files in the local directory
    /// and in the Company\Product\ subdirectories of the common, roaming
    /// and local application data directories, in that order.
    /// </summary>
    public static string BuildCandidatePaths(string file_name,bool local_file) {
        List<string> input_strings;

        input_strings = new List<string>();
        // The order of these candidates is the search order. The program folder wins whenever it
        // can be opened in the requested mode.
        input_strings.Add(Path.GetDirectoryName(
                    Application.ExecutablePath)+@"\"+file_name);
        input_strings.Add(Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData)+
                @"\"+Application.CompanyName+@"\"+Application.ProductName+@"\"+
                    file_name);
        input_strings.Add(Environment.GetFolderPath(
                    Environment.SpecialFolder.ApplicationData)+
                @"\"+Application.CompanyName+@"\"+Application.ProductName+@"\"+
                file_name);
        input_strings.Add(Environment.GetFolderPath(
                    Environment.SpecialFolder.LocalApplicationData)+
                @"\"+Application.CompanyName+@"\"+Application.ProductName+@"\"+
                file_name);
        return FindWritablePath(input_strings,local_file);
    }
    /// <summary>
    /// Produces a generic file name. If the file or file's directory or does
    /// not exist, the method tries to create them. 
    /// </summary>
    public static string FindWritablePath(List<string> input_strings,
                bool local_file) {
        string temp_dir;
        FileAccess file_permission;
        FileStream file;

        // Each failure is swallowed and the next candidate is tried. A folder created for a
        // candidate that then fails to open is left in place.
        foreach (string temp_string in input_strings){
            try {
                //first the directory is created
                temp_dir = Path.GetDirectoryName(temp_string);

                if (!Directory.Exists(temp_dir)){
                    // This runs for read-only lookups too, so even a read lookup can create
                    // folders.
                    Directory.CreateDirectory(temp_dir);
                }

                //the file is created

                file_permission = (local_file==true) ?
                    FileAccess.Read : FileAccess.ReadWrite;

                // OpenOrCreate creates an empty file when none exists, so the returned path exists
                // once the call succeeds.
                file = File.Open(temp_string,FileMode.OpenOrCreate,
                        file_permission);

                if (file!=null){
                    // The file is closed straight away. Only its path is returned.
                    file.Close();
                    return temp_string;
                }
            }
            catch { }
        } //end of foreach

        // Empty means no candidate could be opened.
        return String.Empty;
    }
}
