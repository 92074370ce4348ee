/*
 * Keeps named settings, each a bool or a string, in a hashtable, together with an owning Archive
 * and its own context object. Missing names read permissively: GetFlag reports true and GetValue
 * reports the name itself.
 */
using System.Collections;

internal class PropertyBag
{
    internal Hashtable Settings;
    internal Hashtable Overrides;
    internal bool IsLocked;
    internal PropertyBag.OptionMode Mode;
    internal SurfaceChartCopy Context;

    private readonly Archive _archive;
    internal int FormatVersion = 1038;

    public PropertyBag(Archive archive, SurfaceChartCopy context)
    {
        _archive = archive;
        Settings = new Hashtable();
        Overrides = new Hashtable();
        SurfaceChartCopy copy;
        // A null context is replaced by a new one; otherwise a clone is kept in place of the
        // caller's instance.
        if (context == null)
        {
            copy = new SurfaceChartCopy();
        }
        else
        {
            copy = context.Clone();
        }
        this.Context = copy;
    }

    public void SetFlag(string name, bool value)
    {
        this.Settings[name] = value;
    }

    public void SetValue(string name, string value)
    {
        this.Settings[name] = value;
        // Also stores the rels-part name of value under the rels-part name of name.
        string text1 = PresentationPackage.GetRelsPartName(name);
        this.Settings[text1] = PresentationPackage.GetRelsPartName(value);
    }

    public bool GetFlag(string name)
    {
        object obj1 = this.Settings[name];
        if ((obj1 is bool))
        {
            return (bool)obj1;
        }
        if (obj1 != null)
        {
            return true;
        }
        // A non-bool value, or no value at all, counts as true.
        return true;
    }

    public string GetValue(string name)
    {
        object obj1 = this.Settings[name];
        if (obj1 is bool)
        {
            // A true flag yields the name and a false flag yields null. A stored value that is
            // neither bool nor string makes the cast throw.
            if ((bool) obj1)
            {
                return name;
            }
            return null;
        }
        if (obj1 != null)
        {
            return (string) obj1;
        }
        return name;
    }

    internal Archive Owner
    {
        get
        {
            return this._archive;
        }
    }

    internal enum OptionMode
    {
        Disabled,
        Enabled,
        Forced
    }

}
