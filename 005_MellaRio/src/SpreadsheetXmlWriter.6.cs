/*
 * Serializes axis descriptions held in ElementNode objects as nested XML elements through an
 * XmlTextWriter, with every element name, value name and fixed value produced by
 * RecordTableEnumerator.b. WriteDefaultAxis, WriteCategoryAxis and WriteValueAxis each open one
 * element and write an identifier from the axis object's GetHashCode. They then call WriteScaling,
 * write a position (from GetAxisPosition, or a fixed string for the default axis) and call
 * WriteAxisDetails, in that order. After that they write a reference to the crossing axis and
 * their own type-specific settings, then close the element. When isPercent is true, numeric limits
 * and units are multiplied by 0.01, so a stored 50 is written as 0.5. The start and end calls
 * inside each method here are balanced.
 */
using System;
using System.Xml;

internal partial class SpreadsheetXmlWriter
{
    /// <summary>
    /// Opens one element and writes up to four named values inside it. The orientation value is
    /// always written. The other three are each guarded by a flag on the axis. isPercent reaches
    /// only the two values that go through FormatValue, not the value taken from tog.
    /// </summary>
    private void WriteScaling(XmlTextWriter writer, ElementNode axis, bool isPercent)
    {
        string orientation;
        string firstValue;
        string secondValue;
        // The orientation starts as one fixed string and is replaced by another when toj() is
        // true.
        orientation = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 7);
        if (axis.toj())
        {
            orientation = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 7);
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 7));
        if (axis.toh())
        {
            // Written only when toh() is true.
            WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 7), ValueFormatter.amcy(axis.tog()));
        }
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 7), orientation);
        // tnp() and tnh() act as "not set" flags. When either is true, the matching value (tnm or
        // tnk) is left out of the output entirely rather than written empty.
        if (!axis.tnp())
        {
            firstValue = this.FormatValue(axis.tnm(), isPercent);
            WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 7), firstValue);
        }
        if (!axis.tnh())
        {
            secondValue = this.FormatValue(axis.tnk(), isPercent);
            WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 7), secondValue);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Turns a stored limit into its output text. Doubles are scaled by 0.01 for percent axes, so
    /// 75 becomes 0.75 before formatting. A DateTime is converted with ToOADate, the OLE Automation
    /// day count, where noon adds 0.5 to the whole-day number. Any other object uses its own
    /// ToString, and a null value throws NullReferenceException at that call.
    /// </summary>
    private string FormatValue(object value, bool isPercent)
    {
        string result;
        double number;
        result = null;
        if (value is double)
        {
            number = (double)value;
            if (isPercent)
            {
                number *= 0.01;
            }
            result = ValueFormatter.amcy(number);
        }
        else if (value is DateTime)
        {
            DateTime date = (DateTime)value;
            result = ValueFormatter.amcy(date.ToOADate());
        }
        else
        {
            result = value.ToString();
        }
        return result;
    }

    /// <summary>
    /// Writes the parts shared by all three axis kinds, in a fixed sequence: an optional title and
    /// two optional property elements, then the number-format part and the two tick values. After
    /// those come the label position, the properties from tpf() and, when needed, a shape built
    /// from the tnl() item's font. Moving a call changes the order of the child elements in the
    /// output.
    /// </summary>
    private void WriteAxisDetails(XmlTextWriter writer, ElementNode axis)
    {
        string linkedFormat;
        string ownFormat;
        string tickMark;
        string labelPosition;
        FontInfo font;
        if (axis.tos() != null)
        {
            this.WriteTitle(writer, axis.tos(), false);
        }
        // The property element is written when toz() is non-null and tpa().apzk() holds, or when
        // amdx of uhp.rfm() is true on its own. In either case, the content comes from tnd().
        if ((axis.toz() != null && axis.tpa().apzk()) || ValueFormatter.amdx(uhp.rfm()))
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18));
            this.WriteProperties(writer, axis.tnd());
            writer.WriteEndElement();
        }
        if (axis.tpb() != null && axis.tpc().apzk())
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18));
            this.WriteProperties(writer, axis.tno());
            writer.WriteEndElement();
        }
        // When toy() is true, a named value plus an element with two attributes is written, and
        // the attributes come from FormatItemValue(tnl()). The ajpd() flag selects which fixed
        // string goes into the second attribute. When toy() is false, only one fixed named value
        // is written.
        if (axis.toy())
        {
            WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18));
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18));
            if (axis.tnl().ajpd())
            {
                linkedFormat = this.FormatItemValue(axis.tnl());
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18), linkedFormat);
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18));
            }
            else
            {
                ownFormat = this.FormatItemValue(axis.tnl());
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18), ownFormat);
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18));
            }
            writer.WriteEndElement();
        }
        else
        {
            WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18));
        }
        // The two tick values come from toa() and tob(), each formatted by ValueFormatter.amcy.
        // The same local variable is reused for both.
        tickMark = ValueFormatter.amcy(axis.toa());
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18), tickMark);
        tickMark = ValueFormatter.amcy(axis.tob());
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18), tickMark);
        // The label position normally comes from toc(). It is replaced by a fixed string only when
        // four conditions all hold: amdx(uhp.rfm()) is true, tnc() casts to 0, uhp.rcw has at
        // least one entry and that first entry's ajsq() is false. The Count check runs before
        // mci(0), so an empty collection never reaches the indexer.
        labelPosition = ValueFormatter.amcy(axis.toc());
        if (ValueFormatter.amdx(uhp.rfm()) && (int)axis.tnc() == 0 && uhp.rcw.Count > 0 && !uhp.rcw.mci(0).ajsq())
        {
            labelPosition = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18);
        }
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 18), labelPosition);
        this.WriteProperties(writer, axis.tpf());
        // The shape is written when the tnl() font is not equivalent to uhp.rft().rap(), or when
        // ajpb() is non-zero.
        if (!AreEquivalent(uhp.rft().rap(), axis.tnl().ajot()) || axis.tnl().ajpb() != 0)
        {
            font = axis.tnl().ajot();
            // If ajot() returns null but ajpb() is non-zero, the font from ajos() is used instead.
            // If the fonts differ, ajot() is null and ajpb() is 0, WriteShape receives a null
            // font.
            if (font == null && axis.tnl().ajpb() != 0)
            {
                font = axis.tnl().ajos();
            }
            this.WriteShape(writer, font, axis.tnl().ajpe(), axis.tnl().ajpb(), null);
        }
    }

    /// <summary>
    /// Writes an axis taken from uhp.rfy() that crosses the axis from uhp.rfv(). Both identifiers
    /// come from GetHashCode, so this cross reference matches the identifier written for that
    /// crossing axis only if it is the same object instance. No percent scaling is applied anywhere
    /// in this method, and the position is a fixed string rather than a call to GetAxisPosition.
    /// </summary>
    private void WriteDefaultAxis(XmlTextWriter writer)
    {
        ElementNode axis;
        string position;
        ElementNode crossingAxis;
        string crossing;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 9));
        axis = uhp.rfy();
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 9), ValueFormatter.amen(axis.GetHashCode()));
        this.WriteScaling(writer, axis, false);
        position = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 9);
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 9), position);
        this.WriteAxisDetails(writer, axis);
        crossingAxis = uhp.rfv();
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 9), ValueFormatter.amen(crossingAxis.GetHashCode()));
        // A Custom alignment writes the numeric crossing point from tod(). Any other alignment
        // writes the alignment value itself through ValueFormatter.amcy.
        if (crossingAxis.toe() == Alignment.Custom)
        {
            double crossValue = crossingAxis.tod();
            WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 9), ValueFormatter.amcy(crossValue));
        }
        else
        {
            crossing = ValueFormatter.amcy(crossingAxis.toe());
            WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 9), crossing);
        }
        // tom() and too() are written unconditionally here, unlike WriteCategoryAxis, which omits
        // them when ton() is true or too() equals 1.
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 9), ValueFormatter.amen(axis.tom()));
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 9), ValueFormatter.amen(axis.too()));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a category-style axis. The outer element and the unit settings depend on whether
    /// tou() is BorderStyle2.Date. isPercent is not passed to WriteScaling, which receives false.
    /// It is applied only to a Custom crossing value, so a stored 25 is written as 0.25.
    /// </summary>
    private void WriteCategoryAxis(XmlTextWriter writer, ElementNode axis, ElementNode crossingAxis, bool isPercent, bool isReversed)
    {
        string position;
        string crossing;
        double crossValue;
        if (axis.tou() != BorderStyle2.Date)
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8));
        }
        else
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8));
        }
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8), ValueFormatter.amen(axis.GetHashCode()));
        this.WriteScaling(writer, axis, false);
        position = this.GetAxisPosition(axis, crossingAxis, false, isReversed);
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8), position);
        this.WriteAxisDetails(writer, axis);
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8), ValueFormatter.amen(crossingAxis.GetHashCode()));
        if (crossingAxis.toe() == Alignment.Custom)
        {
            crossValue = crossingAxis.tod();
            if (isPercent)
            {
                crossValue *= 0.01;
            }
            WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8), ValueFormatter.amcy(crossValue));
        }
        else
        {
            crossing = ValueFormatter.amcy(crossingAxis.toe());
            WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8), crossing);
        }
        // tmo adds one extra named value. The fixed string chosen for it depends on whether tou()
        // is Category.
        if (axis.tmo)
        {
            if (axis.tou() != BorderStyle2.Category)
            {
                WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8));
            }
            else
            {
                WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8));
            }
        }
        // For non-date axes, the value from ajov() of tnl() is always written. tom() is skipped
        // when ton() is true, and too() is skipped when it equals 1, so a value of 1 never appears
        // in the output.
        if (axis.tou() != BorderStyle2.Date)
        {
            WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8), ValueFormatter.amen(axis.tnl().ajov()));
            if (!axis.ton())
            {
                WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8), ValueFormatter.amen(axis.tom()));
            }
            if (axis.too() != 1)
            {
                WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8), ValueFormatter.amen(axis.too()));
            }
        }
        else
        {
            // For date axes, each unit part is optional. The base unit is guarded by tnv(). The
            // major pair, tns() and tow(), is guarded by tnr(). The minor pair, tnx() and tox(),
            // is guarded by tnw(). Each pair is written in value-then-unit order.
            if (!axis.tnv())
            {
                string baseUnit = ValueFormatter.amcy(axis.tov());
                WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8), baseUnit);
            }
            if (!axis.tnr())
            {
                WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8), ValueFormatter.amcy(axis.tns()));
                string majorUnit = ValueFormatter.amcy(axis.tow());
                WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8), majorUnit);
            }
            if (!axis.tnw())
            {
                WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8), ValueFormatter.amcy(axis.tnx()));
                string minorUnit = ValueFormatter.amcy(axis.tox());
                WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8), minorUnit);
            }
        }
        string labelSetting;
        // The final label setting is one of two fixed strings, selected by tpe().
        if (axis.tpe())
        {
            labelSetting = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8);
        }
        else
        {
            labelSetting = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8);
        }
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 8), labelSetting);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Picks one of ten fixed strings from three inputs. The first is isValueAxis. The second is,
    /// for value axes only, whether tnc() casts to 0 (else isReversed), and for other axes
    /// isReversed. The third is crossingAxis.toj(). For value axes, the tnc() test comes first:
    /// with tnc() at 0, isReversed true and toj() false, the first group's second string is
    /// returned and isReversed is ignored. Every branch assigns a value, so the initial null is
    /// never returned.
    /// </summary>
    private string GetAxisPosition(ElementNode axis, ElementNode crossingAxis, bool isValueAxis, bool isReversed)
    {
        string position;
        position = null;
        if (isValueAxis)
        {
            if ((int)axis.tnc() == 0)
            {
                if (crossingAxis.toj())
                {
                    position = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 11);
                }
                else
                {
                    position = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 11);
                }
            }
            else if (isReversed)
            {
                if (crossingAxis.toj())
                {
                    position = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 11);
                }
                else
                {
                    position = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 11);
                }
            }
            else
            {
                if (crossingAxis.toj())
                {
                    position = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 11);
                }
                else
                {
                    position = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 11);
                }
            }
        }
        else if (isReversed)
        {
            if (crossingAxis.toj())
            {
                position = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 11);
            }
            else
            {
                position = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 11);
            }
        }
        else
        {
            if (crossingAxis.toj())
            {
                position = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 11);
            }
            else
            {
                position = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 11);
            }
        }
        return position;
    }

    /// <summary>
    /// Writes a value axis. Unlike the category writer, it passes isPercent to WriteScaling, and it
    /// writes a Custom crossing value from tod() without percent scaling. It also writes a
    /// between-or-on setting, the WriteElement content for the axis and optional major and minor
    /// units.
    /// </summary>
    private void WriteValueAxis(XmlTextWriter writer, ElementNode axis, ElementNode crossingAxis, bool isPercent, bool isReversed, bool ignoreBetween)
    {
        string position;
        string crossing;
        string crossBetween;
        double majorUnit;
        double minorUnit;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 16));
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 16), ValueFormatter.amen(axis.GetHashCode()));
        this.WriteScaling(writer, axis, isPercent);
        position = this.GetAxisPosition(axis, crossingAxis, true, isReversed);
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 16), position);
        this.WriteAxisDetails(writer, axis);
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 16), ValueFormatter.amen(crossingAxis.GetHashCode()));
        if (crossingAxis.toe() == Alignment.Custom)
        {
            WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 16), ValueFormatter.amcy(crossingAxis.tod()));
        }
        else
        {
            crossing = ValueFormatter.amcy(crossingAxis.toe());
            WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 16), crossing);
        }
        // The setting starts at one fixed string. It switches to the other only when ignoreBetween
        // is false and the crossing axis reports tok() as true. Passing ignoreBetween as true
        // therefore forces the first string whatever the crossing axis says.
        crossBetween = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 16);
        if (!ignoreBetween && crossingAxis.tok())
        {
            crossBetween = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 16);
        }
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 16), crossBetween);
        this.WriteElement(writer, axis);
        // Major and minor units are skipped when their flags tnr() and tnw() are set. Otherwise
        // they are scaled for percent axes, so a major unit of 20 becomes 0.2 and a minor unit of
        // 5 becomes 0.05.
        if (!axis.tnr())
        {
            majorUnit = axis.tns();
            if (isPercent)
            {
                majorUnit *= 0.01;
            }
            WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 16), ValueFormatter.amcy(majorUnit));
        }
        if (!axis.tnw())
        {
            minorUnit = axis.tnx();
            if (isPercent)
            {
                minorUnit *= 0.01;
            }
            WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("" , 16), ValueFormatter.amcy(minorUnit));
        }
        writer.WriteEndElement();
    }
}
