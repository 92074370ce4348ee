/*
 * Stores a name, a title, a bool flag and a BorderStyle2 kind. Each is reached only through a
 * get/set method pair that reads or writes the private field directly, with no validation or side
 * effects.
 */
using MellaRio;
using MellaRio.Core;
using System.Runtime.CompilerServices;

internal class RecordItem
{
    private string name;

    private string title;

    [SpecialName]
    internal string GetName()
    {
        return name;
    }

    [SpecialName]
    internal void SetName(string value)
    {
        name = value;
    }

    [SpecialName]
    internal string GetTitle()
    {
        return title;
    }

    [SpecialName]
    internal void SetTitle(string value)
    {
        title = value;
    }

    private bool flag;

    [SpecialName]
    internal bool GetFlag()
    {
        return flag;
    }

    [SpecialName]
    internal void SetFlag(bool value)
    {
        flag = value;
    }

    /// <summary>
    /// Until SetKind runs, this holds the zero value of BorderStyle2, whichever member that is.
    /// </summary>
    private BorderStyle2 kind;

    [SpecialName]
    internal BorderStyle2 GetKind()
    {
        return kind;
    }

    [SpecialName]
    internal void SetKind(BorderStyle2 value)
    {
        kind = value;
    }
}
