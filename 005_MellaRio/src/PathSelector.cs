/*
 * Decides whether a path is a directory or a file and whether that kind should be present or
 * absent. Kind must be set to "D" or "F". The mode then returns the kind check as it is for
 * Exists, or inverted otherwise. One Matches overload asks the Argument; the other queries the
 * file system.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class PathSelector : SelectorBase
{
    private char kind;
    internal PathMode mode;

    internal override bool Matches(Argument argument)
    {
        // Any kind other than 'D', including the unset default character, takes the file branch.
        bool result = this.kind == 'D' ? argument.IsDirectory() : !argument.IsDirectory();
        if (this.mode == PathMode.Exists)
        {
            return result;
        }
        return !result;
    }

    internal string Kind
    {
        get
        {
            return this.kind.ToString();
        }
        set
        {
            // The check is case-sensitive; a rejected value throws and leaves the stored kind
            // unchanged.
            if (value.Length == 1 && (value[0] == 'D' || value[0] == 'F'))
            {
                this.kind = value[0];
                return;
            }
            throw new ArgumentException(RecordTableEnumerator.Decode("圬䍨呦䍌嵦剡偟", 17));
        }
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(RecordTableEnumerator.Decode("", 11)).Append(EnumFormatter.Format(this.mode)).Append(RecordTableEnumerator.Decode("", 11)).Append(this.Kind);
        return stringBuilder.ToString();
    }

    internal override bool Matches(string path)
    {
        // For example, kind 'F' with a missing file gives false, which becomes true unless mode is
        // Exists.
        bool exists = this.kind == 'D' ? Directory.Exists(path) : File.Exists(path);
        if (this.mode == PathMode.Exists)
        {
            return exists;
        }
        return !exists;
    }
}
