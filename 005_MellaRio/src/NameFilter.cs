/*
 * Decides whether an archive entry or a plain name is selected by testing it against a
 * case-insensitive regular expression built from a pattern. Setting Path stores the pattern,
 * escapes it, rewrites it and compiles the expression, so Path must be set before either Evaluate
 * overload runs. Both overloads go through Matches, which inverts the result for any mode other
 * than EqualTo.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

internal class NameFilter : SelectorBase
{
    private Regex regex;

    private string regexString;

    internal MatchMode Mode;

    private string pattern;

    internal override bool Evaluate(ArchiveEntry entry)
    {
        string name = entry.gtn().Replace(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        return Matches(name);
    }

    internal virtual string Path
    {
        set
        {
            // Directory.Exists queries the live file system, so the same value can produce a
            // different pattern depending on whether that directory exists at the moment Path is
            // set.
            if (Directory.Exists(value))
            {
                pattern = RecordTableEnumerator.b("", 3) + value + RecordTableEnumerator.b("", 3);
            }
            else
            {
                pattern = value;
            }
            // Regex.Escape runs first so the pattern's characters are literal, and the Replace
            // calls then act on the escaped text.
            regexString = RecordTableEnumerator.b("", 3) + Regex.Escape(pattern).Replace(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3)).Replace(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3)).Replace(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3)).Replace(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3)) + RecordTableEnumerator.b("", 3);
            regex = new Regex(regexString, RegexOptions.IgnoreCase);
        }
    }

    public override string ToString()
    {
        return new StringBuilder().Append(RecordTableEnumerator.b("", 14)).Append(EnumHelper.GetDescription(Mode)).Append(RecordTableEnumerator.b("", 14)).Append(pattern).Append(RecordTableEnumerator.b("", 14)).ToString();
    }

    internal override bool Evaluate(string name)
    {
        return Matches(name);
    }

    private bool Matches(string name)
    {
        string target;
        // A pattern without a backslash is compared only with the last path segment of the name,
        // while a pattern containing one is tested against the whole name.
        if (pattern.IndexOf('\\') == -1)
        {
            target = System.IO.Path.GetFileName(name);
        }
        else
        {
            target = name;
        }
        bool result = regex.IsMatch(target);
        if (Mode != MatchMode.EqualTo)
        {
            result = !result;
        }
        return result;
    }
}
