/// <summary>
/// The kinds of wave; Wave reads and writes them by name.
/// </summary>
public enum WaveType
{
    Formation,
    Elite,
    Stalk,
    Free,
    Meteor,
    MiniBoss,
    Boss
}
