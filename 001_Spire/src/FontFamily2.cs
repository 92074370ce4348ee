/*
 * Collects the faces of one font family in a table keyed by the value each face returns from
 * aafu(). FindFace looks a face up by FontStyle and, unless told not to, works down a fixed
 * fallback order.
 */
using System;
using System.Collections;
using System.Drawing;

internal class FontFamily2
{
    #region Instance Fields

    private readonly String name;
    private readonly Hashtable faces;

    #endregion

    #region Constructor

    internal FontFamily2(String familyName)
    {
        name = familyName;
        faces = new Hashtable();
    }

    #endregion

    #region Properties

    [System.Runtime.CompilerServices.SpecialName]
    internal string Name()
    {
        return name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Count()
    {
        return faces.Count;
    }

    #endregion

    #region Methods

    internal void AddFace(FontFace fontData)
    {
        if (fontData == null)
        {
            throw new NullReferenceException("FontData");
        }

        // A face whose key is already present replaces the earlier one.
        this.faces[fontData.aafu()] = fontData;
    }

    internal FontFace FindFace(FontStyle style, bool isTH)
    {
        FontFace face;
        if ((face = (FontFace)faces[style]) != null)
        {
            return face;
        }
        // When isTH is set, only an exact style match counts.
        if (isTH)
        {
            return null;
        }
        // Each of these four tries removes one flag from the original style, not from the previous
        // try. For Bold|Italic|Underline with only a Bold face stored, the tries are Bold|Italic,
        // the unchanged style, Bold|Underline and Italic|Underline, all missing, and the plain
        // Bold lookup then finds it.
        if ((face = (FontFace)faces[style & ~FontStyle.Underline]) != null)
        {
            return face;
        }
        if ((face = (FontFace)faces[style & ~FontStyle.Strikeout]) != null)
        {
            return face;
        }
        if ((face = (FontFace)faces[style & ~FontStyle.Italic]) != null)
        {
            return face;
        }
        if ((face = (FontFace)faces[style & ~FontStyle.Bold]) != null)
        {
            return face;
        }
        if ((face = (FontFace)faces[FontStyle.Bold]) != null)
        {
            return face;
        }
        if ((face = (FontFace)faces[FontStyle.Italic]) != null)
        {
            return face;
        }
        // Returns null when no Regular face exists either.
        return (FontFace)faces[FontStyle.Regular];
    }

    #endregion
}
