/*
 * Keeps reference-counted cell styles keyed by their hash code: Intern adds or shares an entry and
 * returns the key, and Release undoes one Intern, dropping the entry when its count reaches zero.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using Spire.Spreadsheet.Forms.Utility;

[DefaultMember("Item")]
internal class StyleRegistry
{
    private Hashtable styles = new Hashtable();

    [SpecialName]
    public CellStyle GetStyle(int key)
    {
        StyleEntry entry = (StyleEntry)styles[key];
        if (entry != null)
        {
            return entry.Style;
        }
        return null;
    }

    public int Intern(CellStyle style)
    {
        int hashCode = style.GetHashCode();
        object existing = styles[hashCode];
        StyleEntry entry;
        // A style whose hash code matches a stored one shares that entry, and the first style
        // stored stays the one GetStyle returns.
        if (existing != null)
        {
            entry = (StyleEntry)existing;
            entry.RefCount++;
        }
        else
        {
            entry = new StyleEntry(style);
            styles[hashCode] = entry;
        }
        return hashCode;
    }

    public void Release(int key)
    {
        // Unknown keys are ignored, so releasing an already removed key does nothing.
        StyleEntry entry = (StyleEntry)styles[key];
        if (entry != null)
        {
            int remaining = --entry.RefCount;
            if (remaining == 0)
            {
                styles.Remove(key);
            }
        }
    }
    public int AddStyle(CellStyle style) { return Intern(style); }

    public void ReleaseStyle(int key) { Release(key); }
}
