/*
 * Helpers for reading worksheet XML: string-to-enum parsers for filter conditions, conditional
 * format types and comparison operators, an element text reader, colour scaling, text replacement,
 * node skipping and copying a fill onto a cell format. Each parser builds its string-to-index
 * dictionary on its first call, caches it in a LookupTables2 static field, then maps the index to
 * an enum value through a switch. The parsers differ on unknown input: the filter parser throws,
 * the conditional format parser returns a default with isKnown false, and the comparison parser
 * does one or the other depending on the string.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Null values, unmatched strings and any index outside 0 to 5 all reach the
    /// ArgumentOutOfRangeException at the end; no default value is returned.
    /// </summary>
    private FilterConditionType ParseFilterCondition(string value)
    {
        int index;

        if (value != null)
        {
            // The table is built only while the static field is null, so later calls just do a
            // lookup. Dictionary.Add throws on a repeated key, so every key must be distinct.
            if (LookupTables2.bcye == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(6);
                table.Add(RecordTableEnumerator.b("", 2), 0);
                table.Add(RecordTableEnumerator.b("", 2), 1);
                table.Add(RecordTableEnumerator.b("", 2), 2);
                table.Add(RecordTableEnumerator.b("", 2), 3);
                table.Add(RecordTableEnumerator.b("", 2), 4);
                table.Add(RecordTableEnumerator.b("", 2), 5);
                LookupTables2.bcye = table;
            }

            // The stored value is only an index; the switch turns it into the enum, so the order
            // of the Add calls and the case numbers must stay aligned.
            if (LookupTables2.bcye.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        return FilterConditionType.Equal;
                    case 1:
                        return FilterConditionType.Greater;
                    case 2:
                        return FilterConditionType.GreaterOrEqual;
                    case 3:
                        return FilterConditionType.Less;
                    case 4:
                        return FilterConditionType.LessOrEqual;
                    case 5:
                        return FilterConditionType.NotEqual;

                    default:
                        break;
                }
            }
        }
        throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
    }

    /// <summary>
    /// isKnown starts true and is set false only for a null value or a string missing from the
    /// table. CellValue is then returned as a fallback, so callers need isKnown to tell a real
    /// CellValue from an unknown string.
    /// </summary>
    private ConditionalFormatType ParseConditionalFormatType(string value, out bool isKnown)
    {
        int index;

        isKnown = true;
        if (value != null)
        {
            if (LookupTables2.bcyf == null)
            {
                // Eighteen entries, indexes 0 to 17, each with its own case below.
                Dictionary<string, int> table = new Dictionary<string, int>(18);
                table.Add(RecordTableEnumerator.b("", 6), 0);
                table.Add(RecordTableEnumerator.b("", 6), 1);
                table.Add(RecordTableEnumerator.b("", 6), 2);
                table.Add(RecordTableEnumerator.b("", 6), 3);
                table.Add(RecordTableEnumerator.b("", 6), 4);
                table.Add(RecordTableEnumerator.b("", 6), 5);
                table.Add(RecordTableEnumerator.b("", 6), 6);
                table.Add(RecordTableEnumerator.b("", 6), 7);
                table.Add(RecordTableEnumerator.b("", 6), 8);
                table.Add(RecordTableEnumerator.b("", 6), 9);
                table.Add(RecordTableEnumerator.b("", 6), 10);
                table.Add(RecordTableEnumerator.b("", 6), 11);
                table.Add(RecordTableEnumerator.b("", 6), 12);
                table.Add(RecordTableEnumerator.b("", 6), 13);
                table.Add(RecordTableEnumerator.b("", 6), 14);
                table.Add(RecordTableEnumerator.b("", 6), 15);
                table.Add(RecordTableEnumerator.b("", 6), 16);
                table.Add(RecordTableEnumerator.b("", 6), 17);
                LookupTables2.bcyf = table;
            }

            if (LookupTables2.bcyf.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        return ConditionalFormatType.CellValue;
                    case 1:
                        return ConditionalFormatType.Formula;
                    case 2:
                        return ConditionalFormatType.DataBar;
                    case 3:
                        return ConditionalFormatType.IconSet;
                    case 4:
                        return ConditionalFormatType.ColorScale;
                    case 5:
                        return ConditionalFormatType.BeginsWith;
                    case 6:
                        return ConditionalFormatType.ContainsText;
                    case 7:
                        return ConditionalFormatType.EndsWith;
                    case 8:
                        return ConditionalFormatType.NotContainsText;
                    case 9:
                        return ConditionalFormatType.TopBottom;
                    case 10:
                        return ConditionalFormatType.Average;
                    case 11:
                        return ConditionalFormatType.ContainsBlanks;
                    case 12:
                        return ConditionalFormatType.ContainsErrors;
                    case 13:
                        return ConditionalFormatType.NotContainsBlanks;
                    case 14:
                        return ConditionalFormatType.NotContainsErrors;
                    case 15:
                        return ConditionalFormatType.TimePeriod;
                    case 16:
                        return ConditionalFormatType.UniqueValues;
                    case 17:
                        return ConditionalFormatType.DuplicateValues;
                }
            }
        }
        isKnown = false;
        return ConditionalFormatType.CellValue;
    }

    /// <summary>
    /// There are three outcomes: indexes 0 to 8 give a matching operator with isKnown true; indexes
    /// 9 to 12 give Between with isKnown false; null or unmatched strings throw.
    /// </summary>
    private ComparisonOperatorType ParseComparisonOperator(string value, out bool isKnown)
    {
        int index;

        isKnown = true;
        if (value != null)
        {
            if (LookupTables2.bcyg == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(13);
                table.Add(RecordTableEnumerator.b("", 5), 0);
                table.Add(RecordTableEnumerator.b("", 5), 1);
                table.Add(RecordTableEnumerator.b("", 5), 2);
                table.Add(RecordTableEnumerator.b("", 5), 3);
                table.Add(RecordTableEnumerator.b("", 5), 4);
                table.Add(RecordTableEnumerator.b("", 5), 5);
                table.Add(RecordTableEnumerator.b("", 5), 6);
                table.Add(RecordTableEnumerator.b("", 5), 7);
                table.Add(RecordTableEnumerator.b("", 5), 8);
                table.Add(RecordTableEnumerator.b("", 5), 9);
                table.Add(RecordTableEnumerator.b("", 5), 10);
                table.Add(RecordTableEnumerator.b("", 5), 11);
                table.Add(RecordTableEnumerator.b("", 5), 12);
                LookupTables2.bcyg = table;
            }

            if (LookupTables2.bcyg.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        return ComparisonOperatorType.Between;
                    case 1:
                        return ComparisonOperatorType.Equal;
                    case 2:
                        return ComparisonOperatorType.Greater;
                    case 3:
                        return ComparisonOperatorType.GreaterOrEqual;
                    case 4:
                        return ComparisonOperatorType.Less;
                    case 5:
                        return ComparisonOperatorType.LessOrEqual;
                    case 6:
                        return ComparisonOperatorType.None;
                    case 7:
                        return ComparisonOperatorType.NotBetween;
                    case 8:
                        return ComparisonOperatorType.NotEqual;
                    case 9:
                    // These four keys are accepted but have no operator of their own, so they
                    // return Between and clear isKnown for the caller to see.
                    case 10:
                    case 11:
                    case 12:
                        isKnown = false;
                        return ComparisonOperatorType.Between;
                }
            }
        }
        throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 5));
    }

    /// <summary>
    /// Returns the text of a simple element and leaves the reader past its end tag. An empty
    /// element such as &lt;a/&gt; gives string.Empty after a single Read.
    /// </summary>
    private string ReadElementValue(XmlReader reader)
    {
        string returnValue = string.Empty;
        if (reader.IsEmptyElement)
            reader.Read();
        else
        {
            reader.Read();
            // For <a></a> the first Read lands on the end tag, and the Skip below moves past it.
            if (reader.NodeType == XmlNodeType.EndElement)
                returnValue = string.Empty;
            else
            {
                // The reader is on the content node, expected to be a single text node: its Value
                // is taken, this Skip moves on to the end tag, and the next Skip moves beyond it.
                returnValue = reader.Value;
                reader.Skip();
            }
            reader.Skip();
        }
        return returnValue;
    }

    /// <summary>
    /// Multiplies every channel, alpha included, by factor and truncates toward zero; e.g. R = 201
    /// with factor 0.5 gives 100. Factors from 0 to 1 keep every channel within byte range.
    /// </summary>
    internal Color ScaleColor(Color color, double factor)
    {
        byte alpha = (byte)(color.A * factor);
        byte red = (byte)(color.R * factor);
        byte green = (byte)(color.G * factor);
        byte blue = (byte)(color.B * factor);

        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// Five Replace calls run in sequence, each on the output of the one before, so their order
    /// matters when one replacement produces text that a later call searches for. text must not be
    /// null.
    /// </summary>
    private string CleanText(string text)
    {
        text = text.Replace(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        text = text.Replace(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        text = text.Replace(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        text = text.Replace(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        text = text.Replace(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        return text;
    }

    private delegate SheetProtectionType ElementReaderDelegate(XmlReader reader, string attributeName, SheetProtectionType protection, bool defaultValue, SheetProtectionType flag);

    /// <summary>
    /// Moves back to the owning element when the reader is on an attribute, then advances one node
    /// and past any Whitespace nodes. SignificantWhitespace and comments are not skipped.
    /// </summary>
    public static void SkipNonElementNodes(XmlReader reader)
    {
        if (reader.NodeType == XmlNodeType.Attribute)
            reader.MoveToElement();

        reader.Read();

        while (reader.NodeType == XmlNodeType.Whitespace)
            reader.Read();
    }

    /// <summary>
    /// A gradient fill gives the format a new gradient shape fill and copies the style, variant and
    /// both colours into it. Any other fill type takes the else branch, which copies the two
    /// colours and the pattern instead.
    /// </summary>
    public static void ApplyFill(XlsFill fill, XfRecord format)
    {
        if (fill.FillType == ShapeFillType.Gradient)
        {
            format.__n5feceb66ffc86f38d952786c(new MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill((CollectionOwner)format.AppImplementation, format, ShapeFillType.Gradient));
            var gradient = format.kyw();

            gradient.GradientStyle = fill.GradientStyle;
            gradient.GradientVariant = fill.GradientVariant;

            // In the gradient the pattern colour becomes the back colour and OColor the fore
            // colour; both colours go through ajp with true, as they do in the other branch.
            gradient.BackColorObject.ajp(fill.PatternColorObject, true);
            gradient.ForeColorObject.ajp(fill.OColor, true);

            format.kyy().afmb(4000);
        }
        else
        {
            format.kyr(true);

            format.kyu().ajp(fill.OColor, true);
            format.kyt().ajp(fill.PatternColorObject, true);

            format.__n5feceb66ffc86f38d952786c(fill.Pattern);
        }

    }

    /// <summary>
    /// Runs once before the type is first used and sets asmo to an empty dictionary, so it is
    /// non-null before any member runs.
    /// </summary>
    static WorksheetXmlReader()
    {
        asmo = new Dictionary<string, object>();
    }
}
