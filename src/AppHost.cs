/// <summary>
/// The running program as the dialogs see it.
/// </summary>
public sealed class AppHost
{
  public static readonly AppHost AppContext = new AppHost();

  /// <summary>
  /// The text of the control called name in the current language. Only the program's own
  /// language ships, so this is text itself.
  /// </summary>
  public string GetText(string text, string name)
  {
    return text;
  }
}
