/*
 * Stores the font faces of one family in a hash table and picks the best face for a requested
 * FontStyle. AddFace fills the table, and FindFace reads it, first trying an exact match and then
 * a fixed order of fallbacks.
 */
using System;
using System.Drawing;
using System.Collections;

internal class FontFamilyVariants
{
    private readonly string familyName;
    /// <summary>
    /// FindFace looks faces up by FontStyle value, so a face is only found if its ekv() key equals
    /// such a value.
    /// </summary>
    private readonly Hashtable faces;

    internal FontFamilyVariants(string key)
    {
        familyName = key;
        faces = new Hashtable();
    }
    #region Properties

    internal string FamilyName
    {
        get
        {
            return familyName;
        }
    }

    internal int FaceCount
    {
        get
        {
            return faces.Count;
        }
    }
    #endregion

    #region Methods
    internal void AddFace( FontFace at )
        {
        if( at == null )
           {
            throw new NullReferenceException( Spire.Presentation.Collections.TextLineFormatCollection.b( "", 17) );
            }

        // Adding a face whose key is already present replaces the earlier face.
        faces[at.ekv()] = at;
    }

    internal FontFace FindFace( FontStyle style, bool exactMatch )
        {
        FontFace at;
        FontStyle stule;

        at = ( FontFace )faces[ style ];
        if( at != null )
            {
            return at;
            }

        if( exactMatch )
            {
            return null;
            }

        // Each step clears one flag from the original style rather than from the previous attempt.
        // For Bold|Italic|Underline, the tries are Bold|Italic, the unchanged style,
        // Bold|Underline, then Italic|Underline.
        stule = style & ~FontStyle.Underline;
        at = (FontFace)faces[stule];
        if( at != null )
            {
            return at;
            }

        stule = style & ~FontStyle.Strikeout;
        at = (FontFace)faces[stule];
        if( at != null )
            {
            return at;
            }

        stule = style & ~FontStyle.Italic;
        at = (FontFace)faces[stule];
        if( at != null )
            {
            return at;
            }

        stule = style & ~FontStyle.Bold;
        at = (FontFace)faces[stule];
        if( at != null )
            {
            return at;
            }

        // The fixed tries are plain Bold, then Italic, then Regular.
        stule = FontStyle.Bold;
        at = (FontFace)faces[stule];
        if( at != null )
            {
            return at;
            }

        stule = FontStyle.Italic;
        at = (FontFace)faces[stule];
        if( at != null )
            {
            return at;
            }

        // This returns null if the family has no Regular face.
        return (FontFace)faces[FontStyle.Regular];
        }
   #endregion
}
