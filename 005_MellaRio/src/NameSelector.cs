/*
 * Matches package parts or plain names against a case-insensitive wildcard regex, where a star
 * stands for any run of characters. SetPath must run first, since it stores the name and builds
 * the regex that MatchesName reads. Both Matches overloads feed MatchesName.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal class NameSelector : SelectorBase
{
    private Regex regex;

    private string pattern;

    internal ConverterResult Mode;

    private string name;

    internal override bool Matches(PackagePart part)
    {
        string str = null;
        str = part.gss();
        return this.MatchesName(str);
    }

    internal virtual void SetPath(string path)
    {
        if (Directory.Exists(path))
        {
            this.name = "^" + path + "$";
        }
        else
        {
            this.name = path;
        }
        // For example, "a*b" escapes to "a\*b", becomes "a.*b" after the star replacement, and is
        // anchored to "^a.*b$".
        this.pattern = Regex.Escape(this.name);
        this.pattern = this.pattern.Replace("\\*", ".*");
        this.pattern = this.pattern.Replace("\\", "\\\\");
        this.pattern = this.pattern.Replace("\\\\.*", "\\*");
        this.pattern = "^" + this.pattern + "$";
        this.regex = new Regex(this.pattern, RegexOptions.IgnoreCase);
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("{").Append(EnumHelper.GetDescription(this.Mode)).Append("->").Append(this.name).Append("}");
        return stringBuilder.ToString();
    }

    internal override bool Matches(string name)
    {
        return this.MatchesName(name);
    }

    private bool MatchesName(string path)
    {
        bool flag = default(bool);
        string str = null;
        // With no backslash in the stored name, only the file-name part of the input is tested
        // against the regex.
        if (this.name.IndexOf('\\') == -1)
        {
            str = Path.GetFileName(path);
        }
        else
        {
            str = path;
        }
        flag = this.regex.IsMatch(str);
        // Any Mode other than Include inverts the match, so the selector accepts what the pattern
        // rejects.
        if (this.Mode != ConverterResult.Include)
        {
            flag = !flag;
        }
        return flag;
    }

    public NameSelector()
    {
    }
}
