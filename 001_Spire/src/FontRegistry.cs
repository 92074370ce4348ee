/*
 * Process-wide singleton that holds registered font folders and individually added font faces. A
 * lookup builds a key from the family name and the bold and italic flags, then tries the folders
 * in the order they were added. If that fails, it checks the added fonts by case-insensitive full
 * name and finally makes a second pass over the folders with a fallback key. If no folder is
 * registered when a lookup runs, it first registers a directory beside the system folder. After
 * Clear, the next lookup adds that default directory again.
 */
using System;
using System.Collections.Generic;
using System.IO;
internal sealed class FontRegistry
{
    private static FontRegistry instance;
    private static readonly object syncRoot;
    private List<FontFolder> folders;
    private List<FontFace2> fonts;
    public static FontRegistry Instance()
    {
        // Double-checked locking means the lock is taken only while no instance exists yet.
        if (instance == null)
        {
            lock (syncRoot)
            {
                if (instance == null)
                {
                    instance = new FontRegistry();
                }
            }
        }
        return instance;
    }
    private FontRegistry()
    {
        this.folders = new List<FontFolder>();
        this.fonts = new List<FontFace2>();
    }
    public void AddDirectory(string path)
    {
        // A path that does not exist is ignored without an error.
        if (!Directory.Exists(path))
        {
            return;
        }
        this.AddSource(new DirectorySource(path));
    }
    internal void AddSource(IFontSource source)
    {
        if (source == null)
        {
            throw new ArgumentNullException("");
        }
        this.folders.Add(new FontFolder(source));
    }
    internal void AddFont(FontFace2 font)
    {
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        this.fonts.Add(font);
    }
    public void Clear()
    {
        this.folders.Clear();
        this.fonts.Clear();
    }
    internal FontFace2 FindFont(string familyName, bool bold, bool italic)
    {
        string key = string.Format("", familyName, bold ? "" : string.Empty, italic ? "" : string.Empty);
        FontFace2 font = null;
        // The default directory is added lazily, and only while the folder list is empty.
        if (this.folders.Count == 0)
        {
            DirectoryInfo parent = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.System));
            string text = Path.Combine(parent.FullName, "");
            this.AddDirectory(text);
        }
        foreach (FontFolder folder in this.folders)
        {
            font = folder.FindFont(key);
            if (font != null)
            {
                break;
            }
        }
        if (font == null)
        {
            using (List<FontFace2>.Enumerator fontEnumerator = this.fonts.GetEnumerator())
            {
                while (fontEnumerator.MoveNext())
                {
                    FontFace2 candidate = fontEnumerator.Current;
                    // ToLower uses the current culture, so the case-insensitive match can differ
                    // between locales.
                    if (candidate.GetFullName().ToLower() == key.ToLower())
                    {
                        // This returns at once, so only the first matching added font is ever
                        // found.
                        return candidate;
                    }
                }
            }
        }
        if (font == null)
        {
            using (List<FontFolder>.Enumerator folderEnumerator = this.folders.GetEnumerator())
            {
                while (folderEnumerator.MoveNext())
                {
                    FontFolder folder = folderEnumerator.Current;
                    if (font != null)
                    {
                        break;
                    }
                    // This fallback pass stops at the first folder that returns a font.
                    font = folder.FindFont("");
                }
            }
        }
        return font;
    }
    /// <summary>
    /// The static constructor runs before first use, so syncRoot exists before Instance can lock on
    /// it.
    /// </summary>
    static FontRegistry()
    {
        instance = null;
        syncRoot = new object();
    }
}
