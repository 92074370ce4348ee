/*
 * Holds a host name, a display name and an enabled flag that defaults to true.
 */
#region


#endregion

internal class RecordPart
{
    internal string HostName;
    internal string DisplayName;

    internal bool IsEnabled = true;
}
