/*
 * Sets up the static tables and defaults that PresentationLoader reads, all inside one static
 * constructor that the runtime runs once, before the type is first used. It fills string arrays
 * and lookup objects, a character array, a Type array and a Hashtable. It then builds one
 * TextParagraphProperties object and sets its paragraph and text-run defaults one by one. Last, a
 * fixed list of strings is written into the Hashtable.
 */
using System;
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;
using System.Security.Permissions;

internal sealed partial class PresentationLoader
{
    /// <summary>
    /// Each static field is assigned here rather than at its declaration, so the whole setup
    /// happens in this one ordered pass.
    /// </summary>
    static PresentationLoader ()
    {
        // Created first because every line from 24 to 62 writes into this object or its nested
        // DefaultTextRangeProperties.
        DefaultParagraphProperties = new TextParagraphProperties();
        // Holds exactly two characters, slash and dot.
        InvalidChars = new char[] { '/', '.' };
        CrcTable = new uint[1];
        akgr = new string[] { TextLineFormatCollection.b("", 0) };
        // akgs and RelTypeMap are built the same way, each from six strings passed through
        // ChildCollection.axyc, while ContentTypeLookup below takes eighteen strings through
        // ElementNode.dcg instead.
        akgs = ChildCollection.axyc(new string[] { TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0) });
        RelTypeMap = ChildCollection.axyc(new string[] { TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0) });
        ContentTypeLookup = ElementNode.dcg(new string[] { TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0) });
        // A one-element Type array whose only entry is AllowedFormatType.
        ConstructorArgTypes = new Type[] { typeof(AllowedFormatType) };
        // DefaultStyles and FallbackStyles use the same constructor form, the argument 1 followed
        // by six strings, so they differ only in the strings they receive.
        DefaultStyles = new NamedIndexList(1, new string[] { TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0) });
        FallbackStyles = new NamedIndexList(1, new string[] { TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0) });
        // Must exist before the loop at the end of the constructor, which writes into it.
        ElementCache = new Hashtable();
        // The chained assignment sets LeftMargin, RightMargin and Indent to the same value, 0f, in
        // one statement.
        PresentationLoader.DefaultParagraphProperties.LeftMargin = PresentationLoader.DefaultParagraphProperties.RightMargin = PresentationLoader.DefaultParagraphProperties.Indent = 0f;
        PresentationLoader.DefaultParagraphProperties.BulletSize = 100f;
        PresentationLoader.DefaultParagraphProperties.NumberedBulletStartWith = 1;
        PresentationLoader.DefaultParagraphProperties.Alignment = TextAlignmentType.Left;
        PresentationLoader.DefaultParagraphProperties.TextTextBulletType = TextBulletType.None;
        PresentationLoader.DefaultParagraphProperties.DefaultTabSize = 72f;
        PresentationLoader.DefaultParagraphProperties.EastAsianLineBreak = TriState.False;
        PresentationLoader.DefaultParagraphProperties.FontAlignment = FontAlignmentType.Auto;
        PresentationLoader.DefaultParagraphProperties.HangingPunctuation = TriState.True;
        PresentationLoader.DefaultParagraphProperties.IsBulletInheritColor = TriState.False;
        PresentationLoader.DefaultParagraphProperties.IsBulletInheritFont = TriState.False;
        PresentationLoader.DefaultParagraphProperties.LatinLineBreak = TriState.False;
        PresentationLoader.DefaultParagraphProperties.RightToLeft = TriState.False;
        PresentationLoader.DefaultParagraphProperties.SpaceAfter = 0f;
        PresentationLoader.DefaultParagraphProperties.SpaceBefore = 0f;
        // Paragraph LineSpacing is 100f here, while the text-run LineSpacing set further down is
        // 0f; the two are separate properties.
        PresentationLoader.DefaultParagraphProperties.LineSpacing = 100f;
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.FontHeight = 18f;
        // The fill type is set to Solid before the solid colour is chosen on the next line.
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.Fill.FillType = FillFormatType.Solid;
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.Fill.SolidColor.SchemeColor = SchemeColor.StyleColor;
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.ScriptDistance = 0f;
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.FontMinSize = 12f;
        // Both locals are read from the same DefaultTextRangeProperties property, and the next
        // lines assign one shared defaultFont value to its Latin, East Asian and complex-script
        // font slots.
        DefaultTextRangeProperties complexScriptTarget = PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties;
        DefaultTextRangeProperties eastAsianTarget = PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties;
        TextFont defaultFont = new TextFont(TextLineFormatCollection.b("", 0));
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.LatinFont = defaultFont;
        eastAsianTarget.EastAsianFont = defaultFont;
        complexScriptTarget.ComplexScriptFont = defaultFont;
        // The symbol font gets its own TextFont, built separately from defaultFont.
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.SymbolFont = new TextFont(TextLineFormatCollection.b("", 0));
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.IsBold = TriState.False;
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.IsItalic = TriState.False;
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.TextUnderlineType = TextUnderlineType.None;
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.IsInheritUnderlineFill = TriState.False;
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.IsInheritUnderlineLine = TriState.False;
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.Kumimoji = TriState.False;
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.NoProofing = TriState.False;
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.NormaliseHeight = TriState.False;
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.TextStrikethroughType = TextStrikethroughType.None;
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.TextCapType = TextCapType.None;
        PresentationLoader.DefaultParagraphProperties.DefaultTextRangeProperties.LineSpacing = 0f;

        // Twelve strings that the loop below copies into ElementCache.
        string[] array = new string[]
        {
            TextLineFormatCollection.b("", 0),
            TextLineFormatCollection.b("", 0),
            TextLineFormatCollection.b("", 0),
            TextLineFormatCollection.b("", 0),
            TextLineFormatCollection.b("", 0),
            TextLineFormatCollection.b("", 0),
            TextLineFormatCollection.b("", 0),
            TextLineFormatCollection.b("", 0),
            TextLineFormatCollection.b("", 0),
            TextLineFormatCollection.b("", 0),
            TextLineFormatCollection.b("", 0),
            TextLineFormatCollection.b("", 0)
        };

        // Each string goes in as both key and value. The Hashtable indexer replaces an existing
        // entry instead of throwing, so if two array entries are equal, the second write
        // overwrites the first and that string takes up one entry, not two.
        foreach (string text in array)
        {
            PresentationLoader.ElementCache[text] = text;
        }
    }
}
