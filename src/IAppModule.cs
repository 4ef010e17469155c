/// <summary>
/// Marks the program's dialogs; nothing is called through it.
/// </summary>
public interface IAppModule
{
}
