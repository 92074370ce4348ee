/*
 * Builds the XML elements that describe a paragraph's bullet. BuildBullet adds a bullet child
 * under this list node and gives it an id taken from a counter in the caller's BulletContext. It
 * then adds either a symbol child or a numbering child, depending on the paragraph's bullet type,
 * and hangs margin and format children off it that are filled from the paragraph properties.
 * CreateTextElement separately adds a text child whose content the caller supplies. Every child is
 * created in one of the two namespaces fixed by the constructor. Ids stay distinct only while
 * callers pass the same BulletContext for one output.
 */
using System;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class BulletListElement : DocumentNode {
    /// <summary>
    /// Static table of three marker strings, built once when the type is first used and shared by
    /// every instance.
    /// </summary>
    internal static readonly string[] BulletMarkers = new [] {
        TextLineFormatCollection.DecodeString("", 3),
        TextLineFormatCollection.DecodeString("", 3),
        TextLineFormatCollection.DecodeString("", 3)
    };

    /// <summary>
    /// Namespace for the margin, format and text children this node creates.
    /// </summary>
    private string formatNamespace;
    /// <summary>
    /// Namespace for the bullet element itself and its symbol and numbering children.
    /// </summary>
    private string elementNamespace;

    /// <summary>
    /// Both namespaces are set per instance here, so they are ready before either builder method
    /// can run.
    /// </summary>
    public BulletListElement(string prefix, string localName, string ns, XmlDocument doc) : base(prefix, localName, ns, doc) {
        formatNamespace = TextLineFormatCollection.DecodeString("", 12);
        elementNamespace = TextLineFormatCollection.DecodeString("", 12);
    }

    /// <summary>
    /// Creates a child in the format namespace and stores the given text on it. The created node is
    /// returned so the caller can keep changing it. The cast throws InvalidCastException if the
    /// child factory does not produce an ItemRef.
    /// </summary>
    internal ItemRef CreateTextElement(String value) {
        var defaultProperty = TextLineFormatCollection.DecodeString("", 10);
        ItemRef defaultAttr = (ItemRef)this.CreateChild(defaultProperty, formatNamespace);
        defaultAttr.SetText(value);

        return defaultAttr;
    }

    /// <summary>
    /// The seqNumber is written as a value on the symbol child or as the order on the numbering
    /// child. The bullet element is returned for every bullet type, but for types other than Symbol
    /// and Numbered it carries only its id.
    /// </summary>
    internal BulletElement BuildBullet(BulletContext cache, TextParagraph paragraph, int seqNumber) {
        BulletElement result = (BulletElement)this.CreateChild(TextLineFormatCollection.DecodeString("", 0), elementNamespace);
        string idPrefix = TextLineFormatCollection.DecodeString("", 0);
        // Post-increment hands out the current counter value and then advances it. For example,
        // Counter 4 gives id 4 and leaves Counter at 5, so the next call gets 5.
        int id = cache.Counter++;
        // string.Concat with an int appends its decimal digits, so id 4 becomes the prefix
        // followed by "4".
        result.SetId(string.Concat(idPrefix, id));

        // Only Symbol and Numbered bullets get child elements; any other type falls through to
        // default.
        switch (paragraph.ParagraphProperties.TextTextBulletType) {
            case TextBulletType.Symbol: {
                BulletCharElement bulletChar = (BulletCharElement)result.CreateChild(TextLineFormatCollection.DecodeString("", 0), elementNamespace);
                // Two SetValue overloads are used: first the sequence number, then the bullet
                // character.
                bulletChar.SetValue(seqNumber);
                bulletChar.SetValue(paragraph.ParagraphProperties.BulletChar);

                MarginElement margin = (MarginElement)bulletChar.CreateChild(TextLineFormatCollection.DecodeString("", 0), formatNamespace);
                // The left margin is written only when both values are numbers and is their sum.
                // For example, Indent -18 and LeftMargin 36 give 18; if either is NaN, nothing is
                // written.
                if (!Double.IsNaN(paragraph.ParagraphProperties.Indent) && !Double.IsNaN(paragraph.ParagraphProperties.LeftMargin)) {
                    margin.SetLeftMargin(paragraph.ParagraphProperties.Indent + paragraph.ParagraphProperties.LeftMargin);
                }
                if (!Double.IsNaN(paragraph.ParagraphProperties.Indent)) {
                    // The indent is written negated and needs only Indent to be a number. For
                    // example, Indent -18 is written as 18, even when LeftMargin is NaN.
                    margin.SetIndent(paragraph.ParagraphProperties.Indent * -1f);
                }

                BulletFormat3 format = (BulletFormat3)bulletChar.CreateChild(TextLineFormatCollection.DecodeString("", 0), formatNamespace);
                // The bullet size is widened to double before it is stored on the format child.
                format.SetValue((double)paragraph.ParagraphProperties.BulletSize);

                // A typeface is written only when the inherit flag is exactly TriState.True and
                // the font name is non-empty. The length test also guards the [0] index below
                // against an empty name.
                if (paragraph.ParagraphProperties.IsBulletInheritFont == TriState.True && paragraph.ParagraphProperties.BulletFont.FontName.Length > 0) {
                    string typeface;
                    // Names that do not start with '+' are used as they are; names that start with
                    // '+' are resolved through the slide's theme by GetFontName.
                    if (paragraph.ParagraphProperties.BulletFont.FontName[0] != '+') {
                        typeface = string.Concat(TextLineFormatCollection.DecodeString("", 0), paragraph.ParagraphProperties.BulletFont.FontName, TextLineFormatCollection.DecodeString("", 0));
                    } else {
                        // This path reaches through the paragraph's container to its slide's
                        // theme, so it needs that chain to be in place.
                        typeface = string.Concat(TextLineFormatCollection.DecodeString("", 0), paragraph.ParagraphProperties.BulletFont.GetFontName(paragraph.Container.Slide.Theme), TextLineFormatCollection.DecodeString("", 0));
                    }
                    format.SetTypeface(typeface);
                }

                // The bullet colour is copied only when HasBulletColor is exactly True; False or
                // any other TriState leaves the colour unset.
                if (paragraph.ParagraphProperties.HasBulletColor == TriState.True) {
                    format.SetValue(paragraph.ParagraphProperties.BulletColor.Color);
                }
                break;
            }
            // The numbered branch repeats the margin, size and typeface rules of the symbol
            // branch, with those children hung off the numbering element.
            case TextBulletType.Numbered: {
                PropertyElement numbering = (PropertyElement)result.CreateChild(TextLineFormatCollection.DecodeString("", 0), elementNamespace);
                // For numbered bullets the sequence number becomes the numbering's order instead
                // of a value.
                numbering.SetOrder(seqNumber);

                // Each style sets a title and a text value. All five ParenBoth styles also set a
                // name, and BulletArabicDBPlain sets only a text value.
                switch (paragraph.ParagraphProperties.NumberedBulletStyle) {
                    case NumberedBulletStyle.BulletAlphaLCPeriod:
                        numbering.SetTitle(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                    case NumberedBulletStyle.BulletAlphaUCPeriod:
                        numbering.SetTitle(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                    case NumberedBulletStyle.BulletArabicParenRight:
                        numbering.SetTitle(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                    // BulletArabicPeriod and BulletArabicDBPeriod produce identical output.
                    case NumberedBulletStyle.BulletArabicPeriod:
                    case NumberedBulletStyle.BulletArabicDBPeriod:
                        numbering.SetTitle(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                    case NumberedBulletStyle.BulletRomanLCParenBoth:
                        numbering.SetName(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTitle(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                    case NumberedBulletStyle.BulletRomanLCParenRight:
                        numbering.SetTitle(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                    case NumberedBulletStyle.BulletRomanLCPeriod:
                        numbering.SetTitle(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                    case NumberedBulletStyle.BulletRomanUCPeriod:
                        numbering.SetTitle(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                    case NumberedBulletStyle.BulletAlphaLCParenBoth:
                        numbering.SetName(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTitle(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                    case NumberedBulletStyle.BulletAlphaLCParenRight:
                        numbering.SetTitle(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                    case NumberedBulletStyle.BulletAlphaUCParenBoth:
                        numbering.SetName(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTitle(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                    case NumberedBulletStyle.BulletAlphaUCParenRight:
                        numbering.SetTitle(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                    case NumberedBulletStyle.BulletArabicParenBoth:
                        numbering.SetName(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTitle(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                    case NumberedBulletStyle.BulletRomanUCParenBoth:
                        numbering.SetName(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTitle(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                    case NumberedBulletStyle.BulletRomanUCParenRight:
                        numbering.SetTitle(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                    // This is the only style that writes no title.
                    case NumberedBulletStyle.BulletArabicDBPlain:
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                    // The styles listed here, and any style not named in this switch, share the
                    // default title and text value.
                    case NumberedBulletStyle.BulletArabicPlain:
                    case NumberedBulletStyle.BulletSimpChinPlain:
                    case NumberedBulletStyle.BulletSimpChinPeriod:
                    case NumberedBulletStyle.BulletCircleNumDBPlain:
                    case NumberedBulletStyle.BulletCircleNumWDWhitePlain:
                    case NumberedBulletStyle.BulletCircleNumWDBlackPlain:
                    case NumberedBulletStyle.BulletTradChinPlain:
                    case NumberedBulletStyle.BulletTradChinPeriod:
                    case NumberedBulletStyle.BulletArabicAlphaDash:
                    case NumberedBulletStyle.BulletArabicAbjadDash:
                    case NumberedBulletStyle.BulletHebrewAlphaDash:
                    case NumberedBulletStyle.BulletKanjiKoreanPlain:
                    case NumberedBulletStyle.BulletKanjiKoreanPeriod:
                    default:
                        numbering.SetTitle(TextLineFormatCollection.DecodeString("", 0));
                        numbering.SetTextValue(TextLineFormatCollection.DecodeString("", 0));
                        break;
                }

                // Same margin rule as the symbol branch: the sum is written only when both values
                // are numbers, and the negated indent is written whenever Indent is a number.
                MarginElement margin = (MarginElement)numbering.CreateChild(TextLineFormatCollection.DecodeString("", 0), formatNamespace);
                if (!Double.IsNaN(paragraph.ParagraphProperties.Indent) && !Double.IsNaN(paragraph.ParagraphProperties.LeftMargin)) {
                    margin.SetLeftMargin(paragraph.ParagraphProperties.Indent + paragraph.ParagraphProperties.LeftMargin);
                }
                if (!Double.IsNaN(paragraph.ParagraphProperties.Indent)) {
                    margin.SetIndent(paragraph.ParagraphProperties.Indent * -1f);
                }

                BulletFormat3 format = (BulletFormat3)numbering.CreateChild(TextLineFormatCollection.DecodeString("", 0), formatNamespace);
                format.SetValue((double)paragraph.ParagraphProperties.BulletSize);

                if (paragraph.ParagraphProperties.IsBulletInheritFont == TriState.True && paragraph.ParagraphProperties.BulletFont.FontName.Length > 0) {
                    string typeface;
                    if (paragraph.ParagraphProperties.BulletFont.FontName[0] != '+') {
                        typeface = string.Concat(TextLineFormatCollection.DecodeString("", 0), paragraph.ParagraphProperties.BulletFont.FontName, TextLineFormatCollection.DecodeString("", 0));
                    } else {
                        typeface = string.Concat(TextLineFormatCollection.DecodeString("", 0), paragraph.ParagraphProperties.BulletFont.GetFontName(paragraph.Container.Slide.Theme), TextLineFormatCollection.DecodeString("", 0));
                    }
                    format.SetTypeface(typeface);
                }

                format.SetValue((double)paragraph.ParagraphProperties.BulletSize);
                break;
            }
            // Other bullet types add nothing, so the returned element holds only its id.
            default:
                break;
        }

        return result;
    }
}
