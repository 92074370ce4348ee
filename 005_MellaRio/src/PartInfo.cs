/*
 * Holds five strings that describe a linked part. The parameterless constructor leaves every field
 * null. The four-argument constructor stores its arguments into RelationID, FilePrefix,
 * RelativePath and Moniker, and leaves LinkName null.
 */
using System;

internal class PartInfo
{
    internal string LinkName;
    internal string RelationID;
    internal string FilePrefix;
    internal string RelativePath;
    internal string Moniker;

    internal PartInfo()
    {
        this.RelationID = null;
        this.FilePrefix = null;
        this.RelativePath = null;
        this.Moniker = null;
    }

    internal PartInfo(string LinkName, string RelationID, string FilePrefix, string Moniker)
    {
        this.RelationID = LinkName;
        this.FilePrefix = RelationID;
        // A null Moniker skips the drive-letter check entirely.
        if (Moniker != null)
        {
            // The check needs an empty Moniker and a path longer than three characters with a
            // colon second and a slash or backslash third; for example, "C:\a" qualifies but "C:\"
            // does not.
            if (Moniker.Equals(string.Empty) && (FilePrefix != null) && (FilePrefix.Length > 3) && (FilePrefix[1] == ':') && ((FilePrefix[2] == '/') || (FilePrefix[2] == '\\')))
            {
                char drive = FilePrefix[0];
                // Only ASCII letters count as a drive.
                if (((drive >= 'a') && (drive <= 'z')) || ((drive >= 'A') && (drive <= 'Z')))
                {
                    FilePrefix = string.Empty + FilePrefix;
                }
            }
        }
        this.RelativePath = FilePrefix;
        this.Moniker = Moniker;
    }
}
