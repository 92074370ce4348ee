/*
 * Builds the class's shared static state once, before any member of the class is first used. It
 * creates a default TextParagraphProperties with fixed paragraph and text-run values, two
 * separator characters and a one-element uint buffer. It also builds several string tables through
 * RelationshipSet.axyh, XmlElementNode.dck and AttributeNameSet, plus a one-element Type array and
 * the akhe hashtable, whose keys map to themselves. The properties object is created first and
 * only then configured, and akhe is filled last, after every other field is assigned.
 */
using System; 
using System.Collections; 

using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
internal sealed partial class SlideShapeConverter
{
    static SlideShapeConverter()
    {
        DefaultParagraphProperties = new TextParagraphProperties();
        // Slash and dot are both separators, so code splitting on this array treats them the same.
        PathSeparators = new char[2] { '/', '.' };
        // Holds a single element, so index 0 is its only valid slot.
        FlagBuffer = new uint[1];
        DefaultKeys = new string[] { TextLineFormatCollection.b("", 2) };
        // Both tables come from the same RelationshipSet.axyh call, each over six strings.
        FirstKeyTable = RelationshipSet.axyh(new string[] { TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2) });
        Mappings = RelationshipSet.axyh(new string[] { TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2) });
        LookupDictionary = XmlElementNode.dck(new string[] { TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2) });
        // Holds exactly one entry, the ChunkCollection type.
        ConstructorArgTypes = new System.Type[] { typeof(ChunkCollection) };
        // Both groups are built with the same first argument, 1, and six strings each.
        PrimaryNameGroup = new AttributeNameSet(1, new string[] { TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2) });
        SecondaryNameGroup = new AttributeNameSet(1, new string[] { TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2) });
        akhe = new Hashtable();
        // Indent and both margins start at zero, so a paragraph with no values of its own keeps
        // these offsets at zero.
        DefaultParagraphProperties.Indent = 0f;
        DefaultParagraphProperties.RightMargin = 0f;
        DefaultParagraphProperties.LeftMargin = 0f;
        // BulletSize and LineSpacing both use 100, while numbered bullets start counting at 1.
        DefaultParagraphProperties.BulletSize = 100f;
        DefaultParagraphProperties.NumberedBulletStartWith = 1;
        DefaultParagraphProperties.Alignment = TextAlignmentType.Left;
        DefaultParagraphProperties.TextTextBulletType = TextBulletType.None;
        DefaultParagraphProperties.DefaultTabSize = 72f;
        DefaultParagraphProperties.EastAsianLineBreak = TriState.False;
        DefaultParagraphProperties.FontAlignment = FontAlignmentType.Auto;
        DefaultParagraphProperties.HangingPunctuation = TriState.True;
        DefaultParagraphProperties.IsBulletInheritColor = TriState.False;
        DefaultParagraphProperties.IsBulletInheritFont = TriState.False;
        DefaultParagraphProperties.LatinLineBreak = TriState.False;
        DefaultParagraphProperties.RightToLeft = TriState.False;
        DefaultParagraphProperties.SpaceAfter = 0f;
        DefaultParagraphProperties.SpaceBefore = 0f;
        DefaultParagraphProperties.LineSpacing = 100f;
        // Run defaults pair a font height of 18 with a minimum size of 12 and a solid fill that
        // takes the scheme's style color.
        DefaultParagraphProperties.DefaultTextRangeProperties.FontHeight = 18f;
        DefaultParagraphProperties.DefaultTextRangeProperties.Fill.FillType = FillFormatType.Solid;
        DefaultParagraphProperties.DefaultTextRangeProperties.Fill.SolidColor.SchemeColor = SchemeColor.StyleColor;
        DefaultParagraphProperties.DefaultTextRangeProperties.ScriptDistance = 0f;
        DefaultParagraphProperties.DefaultTextRangeProperties.FontMinSize = 12f;
        // One TextFont built here fills the Latin, East Asian and complex-script slots, while the
        // symbol font gets a separate TextFont.
        TextFont sharedFont = new TextFont(TextLineFormatCollection.b("", 2));
        DefaultParagraphProperties.DefaultTextRangeProperties.LatinFont = sharedFont;
        DefaultParagraphProperties.DefaultTextRangeProperties.EastAsianFont = sharedFont;
        DefaultParagraphProperties.DefaultTextRangeProperties.ComplexScriptFont = sharedFont;
        DefaultParagraphProperties.DefaultTextRangeProperties.SymbolFont = new TextFont(TextLineFormatCollection.b("", 2));
        // The TriState flags below are set explicitly to False rather than left unset, and the
        // underline, strikethrough and cap types are all None.
        DefaultParagraphProperties.DefaultTextRangeProperties.IsBold = TriState.False;
        DefaultParagraphProperties.DefaultTextRangeProperties.IsItalic = TriState.False;
        DefaultParagraphProperties.DefaultTextRangeProperties.TextUnderlineType = TextUnderlineType.None;
        DefaultParagraphProperties.DefaultTextRangeProperties.IsInheritUnderlineFill = TriState.False;
        DefaultParagraphProperties.DefaultTextRangeProperties.IsInheritUnderlineLine = TriState.False;
        DefaultParagraphProperties.DefaultTextRangeProperties.Kumimoji = TriState.False;
        DefaultParagraphProperties.DefaultTextRangeProperties.NoProofing = TriState.False;
        DefaultParagraphProperties.DefaultTextRangeProperties.NormaliseHeight = TriState.False;
        DefaultParagraphProperties.DefaultTextRangeProperties.TextStrikethroughType = TextStrikethroughType.None;
        DefaultParagraphProperties.DefaultTextRangeProperties.TextCapType = TextCapType.None;
        DefaultParagraphProperties.DefaultTextRangeProperties.LineSpacing = 0f;
        // Twelve strings become the keys of akhe.
        string[] keys = new string[]{ TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2) };
        int index = 0;
        // Each key is stored as its own value. Assigning through the indexer replaces an existing
        // entry, so a repeated string leaves one entry and does not throw as Hashtable.Add would.
        // A null key would throw ArgumentNullException.
        while (index < keys.Length)
        {
            string key = keys[index];
            akhe[key] = key;
            index++;
        }
    }
}
