/*
 * Registers typefaces found under an element tree, then loads the font data each one references
 * and makes it usable for drawing. ScanFontElements walks each font element, records its typeface
 * with the resource service, and passes up to four matching child elements to RegisterFontElement
 * along with a style string. RegisterFontElement resolves the child's relationship id to a stream
 * and decodes the bytes. It corrects the name table when needed, attaches it to the family's
 * record, and caches the loaded family under a family-plus-style key. IsLoaded is guarded by
 * HasFontStore.
 */
using System;
using System.Collections;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;
using Spire.Presentation.Collections;

internal sealed partial class PresentationLoader
{
    internal void ScanFontElements(ElementNode root)
    {
        int key = 8;
        string ns = akef.NamespaceURI;
        ElementNode[] fontElements = root.dck(TextLineFormatCollection.b("", key), ns);
        // An element with no typeface attribute, or an empty one, is skipped before anything is
        // registered.
        for (int index = 0; index < fontElements.Length; index++)
        {
            ElementNode fontElement = fontElements[index];
            string typeface = string.Empty;
            ElementNode[] found = fontElement.dck(TextLineFormatCollection.b("", key), ns);
            if (found.Length > 0)
            {
                typeface = found[0].GetAttribute(TextLineFormatCollection.b("", key));
            }
            if (string.IsNullOrEmpty(typeface))
            {
                continue;
            }

            // The family is registered with null data first, so the record lookup in
            // RegisterFontElement can find it.
            ResourceServices.GetInstance().AddFont(typeface, (byte[])null, false);

            // Each of the four lookups below is optional; absent children are skipped, so one
            // typeface may gain zero to four variants.
            found = fontElement.dck(TextLineFormatCollection.b("", key), ns);
            if (found.Length > 0)
            {
                this.RegisterFontElement(typeface, TextLineFormatCollection.b("", key), found[0]);
            }

            found = fontElement.dck(TextLineFormatCollection.b("", key), ns);
            if (found.Length > 0)
            {
                this.RegisterFontElement(typeface, TextLineFormatCollection.b("", key), found[0]);
            }

            found = fontElement.dck(TextLineFormatCollection.b("", key), ns);
            if (found.Length > 0)
            {
                this.RegisterFontElement(typeface, TextLineFormatCollection.b("", key), found[0]);
            }

            found = fontElement.dck(TextLineFormatCollection.b("", key), ns);
            if (found.Length > 0)
            {
                this.RegisterFontElement(typeface, TextLineFormatCollection.b("", key), found[0]);
            }
        }
    }

    private void RegisterFontElement(string familyName, string styleName, ElementNode element)
    {
        int key = 1;
        string relationshipNs = TextLineFormatCollection.b("", key);
        // The attribute is a relationship id resolved to a stream; a null stream or a null decode
        // result ends the method without error.
        string relationshipId = element.GetAttribute(TextLineFormatCollection.b("", key), relationshipNs);
        Stream stream = akeh.dgr(akeg.daj().axyf(relationshipId).bayb());
        if (stream == null)
        {
            return;
        }

        byte[] rawData = new byte[stream.Length];
        stream.Read(rawData, 0, (int)stream.Length);
        byte[] fontData = FontDataDecoder.Decode(rawData);
        if (fontData == null)
        {
            return;
        }

        FontParser parser = new FontParser();
        FontNameTable nameTable = parser.Parse(fontData, familyName);
        // If the parsed family name differs from the typeface, a name table for language 1033 is
        // built from familyName, styleName and their joined form, then applied.
        if (nameTable.GetFamilyName() != familyName)
        {
            FontNameTableBuilder builder = new FontNameTableBuilder();
            builder.Add(NameString.FontFamily, 1033, familyName);
            builder.Add(NameString.FontSubFamily, 1033, styleName);
            builder.Add(NameString.FontName, 1033, string.Concat(familyName, TextLineFormatCollection.b("", key), styleName));
            nameTable.Apply(builder);
        }

        // Only an existing record gets the name table; none is created here.
        FontRecord record = (FontRecord)ResourceServices.GetInstance().FontRecords[familyName];
        if (record != null)
        {
            record.AttachNameTable(nameTable);
        }

        PrivateFontCollection fonts = new PrivateFontCollection();
        // The unmanaged buffer is freed in finally in every case, and any load failure is
        // swallowed, leaving the cache unchanged.
        IntPtr buffer = Marshal.AllocHGlobal(fontData.Length);
        try
        {
            try
            {
                Marshal.Copy(fontData, 0, buffer, fontData.Length);
                fonts.AddMemoryFont(buffer, fontData.Length);
                Hashtable cache = FontFamilyCache.rdy;
                // The shared cache is locked for the write, and a repeated family-and-style key
                // overwrites the earlier family.
                lock (cache)
                {
                    FontFamilyCache.rdy[string.Concat(familyName, TextLineFormatCollection.b("", key), styleName)] = fonts.Families[0];
                }
            }
            catch
            {
            }
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
        }
    }

    public bool IsLoaded
    {
        get
        {
            return akek;
        }
        set
        {
            // Setting true throws while HasFontStore is true; false is always accepted.
            if (HasFontStore && value)
            {
                throw new Exception(TextLineFormatCollection.b("", 18));
            }
            akek = value;
        }
    }

    public bool HasFontStore
    {
        get
        {
            return akel != null;
        }
    }
}
