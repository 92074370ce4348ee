/*
 * Groups the faces of one family by FontStyle and returns the closest stored face for a requested
 * style. GetFace tries the exact style, then looser matches, ending with whatever face the table
 * yields first.
 */
using System;
using System.Collections;
using System.Drawing;

internal class FontFamily2
{
    private readonly string name;

    private readonly Hashtable faces;

    internal FontFamily2(string familyName)
    {
        this.name = familyName;
        this.faces = new Hashtable();
    }

    internal string Name
    {
        get { return this.name; }
    }

    internal int FaceCount
    {
        get { return this.faces.Count; }
    }

    internal void AddFace(FontFace face)
    {
        if (face == null)
        {
            throw new NullReferenceException("font");
        }
        // A second face with the same Style replaces the first.
        this.faces[face.Style] = face;
    }

    /// <summary>
    /// With exactMatch only the exact style is tried; an empty family returns null.
    /// </summary>
    internal FontFace GetFace(FontStyle fontStyle, bool exactMatch)
    {
        FontFace result = (FontFace)this.faces[fontStyle];
        if (result != null)
        {
            return result;
        }
        if (exactMatch)
        {
            return null;
        }
        // Each step clears one bit from the original request rather than from the previous
        // attempt; Bold|Italic|Underline tries Bold|Italic, then Bold|Italic|Underline again,
        // Bold|Underline and Italic|Underline.
        FontStyle fallback = fontStyle & ~FontStyle.Underline;
        result = (FontFace)this.faces[fallback];
        if (result != null)
        {
            return result;
        }
        fallback = fontStyle & ~FontStyle.Strikeout;
        result = (FontFace)this.faces[fallback];
        if (result != null)
        {
            return result;
        }
        fallback = fontStyle & ~FontStyle.Italic;
        result = (FontFace)this.faces[fallback];
        if (result != null)
        {
            return result;
        }
        fallback = fontStyle & ~FontStyle.Bold;
        result = (FontFace)this.faces[fallback];
        if (result != null)
        {
            return result;
        }
        result = (FontFace)this.faces[FontStyle.Bold];
        if (result != null)
        {
            return result;
        }
        result = (FontFace)this.faces[FontStyle.Italic];
        if (result != null)
        {
            return result;
        }
        result = (FontFace)this.faces[FontStyle.Regular];
        if (result != null)
        {
            return result;
        }
        // The last resort is the first key in Hashtable enumeration order, which is unspecified.
        IEnumerator enumerator = this.faces.Keys.GetEnumerator();

        try
        {
            if (enumerator.MoveNext())
            {
                FontStyle key = (FontStyle)enumerator.Current;
                result = (FontFace)this.faces[key];
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        return result;
    }
}
