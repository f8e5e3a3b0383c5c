/// <summary>
/// Kind of a LogManager line.
/// </summary>
public enum LogType
{
    Default
}
