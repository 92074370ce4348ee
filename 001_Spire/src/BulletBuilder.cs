/*
 * Builds the bullet markup for one paragraph. BuildBulletNode creates a list element whose Text
 * carries a running number taken from the shared ListContext. For a symbol or numbered bullet it
 * adds one child, and under that child it adds an indent element and a font element filled from
 * the paragraph's properties. Each element comes from drq and is cast at once to the type the code
 * expects, so if drq returns any other type the call throws InvalidCastException. For any other
 * bullet type the list element comes back with only its number.
 */
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

class BulletBuilder:XmlElementBase
{
    /// <summary>
    /// Second drq argument for the text node, the indent elements and the font elements.
    /// </summary>
    private string qualifiedName_bulletcolor;
    /// <summary>
    /// Second drq argument for the list element and for its symbol or numbered child.
    /// </summary>
    private string qualifiedName_bulletfont;

    /// <summary>
    /// Passes all four arguments to XmlElementBase unchanged, then fills the two name fields that
    /// every later drq call here uses.
    /// </summary>
    public BulletBuilder(string A_0, string A_1, string A_2, XmlDocument A_3) : base(A_0, A_1, A_2, A_3)
    {
        qualifiedName_bulletcolor = TextLineFormatCollection.b("", 11);
        qualifiedName_bulletfont = TextLineFormatCollection.b("", 11);
    }
    /// <summary>
    /// One shared table for all builders; readonly stops the field from being reassigned, but its
    /// three entries can still be written one by one.
    /// </summary>
    internal static readonly string[] bulletSizePctStrings = new string[] { TextLineFormatCollection.b("", 18), TextLineFormatCollection.b("", 18), TextLineFormatCollection.b("", 18) };
    /// <summary>
    /// Creates one child through drq, casts it to DocumentElement and sets its title to A_0, so the
    /// caller gets the element already titled.
    /// </summary>
    internal DocumentElement CreateTextNode(string A_0)
    {
        DocumentElement bulletColorNode = (DocumentElement)this.drq(TextLineFormatCollection.b("", 7), qualifiedName_bulletcolor);
        bulletColorNode.SetTitle(A_0);
        return bulletColorNode;
    }
    /// <summary>
    /// A_0 supplies and advances the list counter, A_1 decides the bullet kind and its values, and
    /// A_2 is handed to the symbol or numbered child before any other value is set. At most one of
    /// buNode and numNode is set in any call.
    /// </summary>
    internal BulletListElement BuildBulletNode(ListContext A_0, TextParagraph A_1, int A_2)
    {
        // These locals are filled only by the branch that runs, and none of them is read after the
        // switch.
        BulletStyleFormat fontNode = null;
        IndentFormat indentNode = null;
        BulletCharFormat buNode = null;
        PresentationElement2 numNode = null;
        BulletListElement paragraphPropertiesNode = (BulletListElement)this.drq(TextLineFormatCollection.b("", 8), qualifiedName_bulletfont);
        // Post-increment: with asgb at 3 this element is numbered 3 and the context moves to 4, so
        // the next call on the same context gets 4.
        int cnt = A_0.asgb++;
        // The number is appended to a fixed prefix, so calls on one context get distinct Text
        // values until the int counter wraps.
        paragraphPropertiesNode.Text = TextLineFormatCollection.b("", 8) + cnt;
        // Only Symbol and Numbered add a child, and every other TextBulletType leaves the switch
        // with nothing added.
        switch (A_1.ParagraphProperties.TextTextBulletType)
        {
            case TextBulletType.Symbol:
                {
                    // The symbol child is created under the list element, and the indent and font
                    // elements below are created under this child.
                    buNode = (BulletCharFormat)paragraphPropertiesNode.drq(TextLineFormatCollection.b("", 8), qualifiedName_bulletfont);
                    buNode.atvl(A_2);
                    buNode.atvl(A_1.ParagraphProperties.BulletChar);
                    indentNode = (IndentFormat)buNode.drq(TextLineFormatCollection.b("", 8), qualifiedName_bulletcolor);
                    // The sum is written only when both values are numbers, because NaN in either
                    // would make it NaN. For example, an indent of -18 with a margin of 36 gives
                    // 18.
                    if (!double.IsNaN((double)A_1.ParagraphProperties.Indent) && !double.IsNaN((double)A_1.ParagraphProperties.LeftMargin))
                    {
                        indentNode.aimi((double)(A_1.ParagraphProperties.Indent + A_1.ParagraphProperties.LeftMargin));
                    }
                    // This check is separate from the one above, so the negated indent is still
                    // written when only the margin is NaN. An indent of -18 gives 18.
                    if (!double.IsNaN((double)A_1.ParagraphProperties.Indent))
                    {
                        indentNode.aimj((double)(A_1.ParagraphProperties.Indent * -1f));
                    }
                    // The font element is a second child of the symbol element, created after the
                    // indent element.
                    fontNode = (BulletStyleFormat)buNode.drq(TextLineFormatCollection.b("", 8), qualifiedName_bulletcolor);
                    // BulletSize has no NaN check, unlike the indent values.
                    fontNode.atqw((double)A_1.ParagraphProperties.BulletSize);
                    // The font name is written only when IsBulletInheritFont is exactly
                    // TriState.True and the name is not empty. The length test also keeps the [0]
                    // read below from going out of range.
                    if (A_1.ParagraphProperties.IsBulletInheritFont == TriState.True && A_1.ParagraphProperties.BulletFont.FontName.Length > 0)
                    {
                        // A name starting with '+' is passed with the theme of the paragraph's
                        // slide to GetFontName, and that result is used. Any other name is used as
                        // it stands. In both cases the name is wrapped between two fixed strings.
                        fontNode.atrn(A_1.ParagraphProperties.BulletFont.FontName[0] == '+' ? TextLineFormatCollection.b("", 8) + A_1.ParagraphProperties.BulletFont.GetFontName(A_1.cfj.Slide.Theme) + TextLineFormatCollection.b("", 8) : TextLineFormatCollection.b("", 8) + A_1.ParagraphProperties.BulletFont.FontName + TextLineFormatCollection.b("", 8));
                    }
                    // The color is written only when ckg is exactly TriState.True, so any other
                    // state leaves the font element with no color.
                    if (A_1.ParagraphProperties.ckg == TriState.True)
                    {
                        fontNode.atqw(A_1.ParagraphProperties.BulletColor.Color);
                    }
                    break;
                }
            case TextBulletType.Numbered:
                {
                    // The numbered child is also created under the list element, and it gets A_2
                    // as its index before its style is set.
                    numNode = (PresentationElement2)paragraphPropertiesNode.drq(TextLineFormatCollection.b("", 8), qualifiedName_bulletfont);
                    numNode.SetIndex(A_2);
                    // Each style sets a fixed kind and caption. Only the five ParenBoth styles
                    // also call SetTag, and only BulletArabicDBPlain sets a caption without a
                    // kind.
                    switch (A_1.ParagraphProperties.NumberedBulletStyle)
                    {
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
                        // The thirteen labels above share the default branch with every unnamed
                        // value. Removing them would not change behavior.
                        default:
                            {
                                numNode.SetKind(TextLineFormatCollection.b("", 8));
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                        case NumberedBulletStyle.BulletArabicPeriod:
                        case NumberedBulletStyle.BulletArabicDBPeriod:
                            {
                                numNode.SetKind(TextLineFormatCollection.b("", 8));
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                        // No kind is set for this style, only the caption.
                        case NumberedBulletStyle.BulletArabicDBPlain:
                            {
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                        case NumberedBulletStyle.BulletRomanLCParenRight:
                            {
                                numNode.SetKind(TextLineFormatCollection.b("", 8));
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                        case NumberedBulletStyle.BulletAlphaUCParenRight:
                            {
                                numNode.SetKind(TextLineFormatCollection.b("", 8));
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                        case NumberedBulletStyle.BulletRomanLCParenBoth:
                            {
                                // Here the tag is set before the kind and the caption, as it is in
                                // every ParenBoth case.
                                numNode.SetTag(TextLineFormatCollection.b("", 8));
                                numNode.SetKind(TextLineFormatCollection.b("", 8));
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                        case NumberedBulletStyle.BulletAlphaUCPeriod:
                            {
                                numNode.SetKind(TextLineFormatCollection.b("", 8));
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                        case NumberedBulletStyle.BulletRomanLCPeriod:
                            {
                                numNode.SetKind(TextLineFormatCollection.b("", 8));
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                        case NumberedBulletStyle.BulletRomanUCPeriod:
                            {
                                numNode.SetKind(TextLineFormatCollection.b("", 8));
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                        case NumberedBulletStyle.BulletAlphaLCParenBoth:
                            {
                                numNode.SetTag(TextLineFormatCollection.b("", 8));
                                numNode.SetKind(TextLineFormatCollection.b("", 8));
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                        case NumberedBulletStyle.BulletAlphaLCPeriod:
                            {
                                numNode.SetKind(TextLineFormatCollection.b("", 8));
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                        case NumberedBulletStyle.BulletAlphaLCParenRight:
                            {
                                numNode.SetKind(TextLineFormatCollection.b("", 8));
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                        case NumberedBulletStyle.BulletAlphaUCParenBoth:
                            {
                                numNode.SetTag(TextLineFormatCollection.b("", 8));
                                numNode.SetKind(TextLineFormatCollection.b("", 8));
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                        case NumberedBulletStyle.BulletArabicParenRight:
                            {
                                numNode.SetKind(TextLineFormatCollection.b("", 8));
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                        case NumberedBulletStyle.BulletRomanUCParenBoth:
                            {
                                numNode.SetTag(TextLineFormatCollection.b("", 8));
                                numNode.SetKind(TextLineFormatCollection.b("", 8));
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                        case NumberedBulletStyle.BulletRomanUCParenRight:
                            {
                                numNode.SetKind(TextLineFormatCollection.b("", 8));
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                        case NumberedBulletStyle.BulletArabicParenBoth:
                            {
                                numNode.SetTag(TextLineFormatCollection.b("", 8));
                                numNode.SetKind(TextLineFormatCollection.b("", 8));
                                numNode.Caption(TextLineFormatCollection.b("", 8));
                                break;
                            }
                    }
                    // From here the numbered branch repeats the symbol branch's indent and font
                    // steps under numNode, with the same NaN and font-name rules.
                    indentNode = (IndentFormat)numNode.drq(TextLineFormatCollection.b("", 8), qualifiedName_bulletcolor);
                    if (!double.IsNaN((double)A_1.ParagraphProperties.Indent) && !double.IsNaN((double)A_1.ParagraphProperties.LeftMargin))
                    {
                        indentNode.aimi((double)(A_1.ParagraphProperties.Indent + A_1.ParagraphProperties.LeftMargin));
                    }
                    if (!double.IsNaN((double)A_1.ParagraphProperties.Indent))
                    {
                        indentNode.aimj((double)(A_1.ParagraphProperties.Indent * -1f));
                    }
                    fontNode = (BulletStyleFormat)numNode.drq(TextLineFormatCollection.b("", 8), qualifiedName_bulletcolor);
                    fontNode.atqw((double)A_1.ParagraphProperties.BulletSize);
                    if (A_1.ParagraphProperties.IsBulletInheritFont == TriState.True && A_1.ParagraphProperties.BulletFont.FontName.Length > 0)
                    {
                        fontNode.atrn(A_1.ParagraphProperties.BulletFont.FontName[0] == '+' ? TextLineFormatCollection.b("", 8) + A_1.ParagraphProperties.BulletFont.GetFontName(A_1.cfj.Slide.Theme) + TextLineFormatCollection.b("", 8) : TextLineFormatCollection.b("", 8) + A_1.ParagraphProperties.BulletFont.FontName + TextLineFormatCollection.b("", 8));
                    }
                    // Unlike the symbol branch, this branch writes no bullet color.
                    fontNode.atqw((double)A_1.ParagraphProperties.BulletSize);
                    break;
                }
        }
        // Returned in every case, with or without a bullet child.
        return paragraphPropertiesNode;
    }
}
