/*
 * Reads the child elements of a fill-describing XML element and applies them to the DataSeries
 * taken from the read context. Each recognised child can record a value into an optional
 * FormatOptions object, then either sets the series fill mode directly, hands off to a
 * ColorReader, or delegates to another parse method. ParseStyleElement applies rotation,
 * perspective and angle attributes, and for Default items it also sets TokenGroup flags from two
 * optional children. After the loop, the HasContent and HasFrame properties report which kinds of
 * child were found.
 */
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XmlStyleReader
{
    /// <summary>
    /// Visits children in document order, and a later fill child overrides the fill mode set by an
    /// earlier one. The two local flags only ever turn from false to true.
    /// </summary>
    private void ParseElement(XmlElement parent, ElementReadState context)
    {
        // options stays null when jwt is null. Every write to it is guarded, so the fill is still
        // parsed without recording anything.
        FormatOptions options = null;
        if (context.afxn.fhr.alsn.jwt != null)
        {
            options = context.afxn.fhr.alsn.jwt.xbo;
        }

        // The series is fetched once, and every fill branch below writes into this same object.
        DataSeries series = context.afxn.fji();
        bool hasContent = false;
        bool hasFrame = false;
        // ChildNodes also contains text and comment nodes, which the cast at the top of the loop
        // skips.
        XmlNodeList childNodes = parent.ChildNodes;

        if (options != null)
        {
            // This value is read from the parent's own attribute before any child is visited.
            options.aajd = XmlHelper.alnw(parent, RecordTableEnumerator.b("", 16));
        }

        for (int index = 0; index < childNodes.Count; index++)
        {
            XmlElement element = childNodes[index] as XmlElement;
            if (element == null)
            {
                continue;
            }

            string localName = element.LocalName;

            // The if/else chain tests names in order, the first match wins, and a child whose name
            // matches no branch is silently ignored.
            if (localName == RecordTableEnumerator.b("", 16))
            {
                if (options != null)
                {
                    options.aaje = ColorConverter3.mfu(element);
                }
                ParseStyleElement(element, context);
            }
            else if (localName == RecordTableEnumerator.b("", 16))
            {
                if (options != null)
                {
                    options.aajf = ColorConverter3.mfu(element);
                }
                ParseDrawingElement(element, context);
            }
            else if (localName == RecordTableEnumerator.b("", 16))
            {
                if (options != null)
                {
                    options.aajg = ColorConverter3.mfu(element);
                }
                ParseDefinedNames(element, context);
            }
            else if (localName == RecordTableEnumerator.b("", 16))
            {
                if (options != null)
                {
                    options.aajh = ColorConverter3.mfu(element);
                }
                // NoFill still counts as content, so the Automatic fallback after the loop does
                // not overwrite it.
                series.azes(FillMode2.NoFill);
                hasContent = true;
            }
            else if (localName == RecordTableEnumerator.b("", 16))
            {
                if (options != null)
                {
                    options.aaji = ColorConverter3.mfu(element);
                }
                // When ayyq returns true, nothing is applied and hasContent stays false, so this
                // child alone leaves the fill automatic.
                if (!NodeChecks.ayyq(element))
                {
                    ColorData colorData = new ColorData();
                    ColorValue color = ColorReader.azng(CreateElementReader(element), colorData);
                    series.azes(FillMode2.Solid);
                    series.azey().aska(Color.FromArgb(color.gpx(theme)));
                    // Transparency is optional: qml returning null skips askc. Otherwise the (int)
                    // cast unboxes the stored value, so that value must be a boxed int.
                    object transparency = colorData.qml(ValueKind.Transparency);
                    if (transparency != null)
                    {
                        series.azey().askc((int)transparency);
                    }
                    hasContent = true;
                }
            }
            else if (localName == RecordTableEnumerator.b("", 16))
            {
                if (options != null)
                {
                    options.aajj = ColorConverter3.mfu(element);
                }
                // The mode is set before the reader fills the container that azew returns.
                series.azes(FillMode2.Gradient);
                ContainerOwner container = series.azew();
                ColorReader gradientReader = new ColorReader(Context, Bindings);
                gradientReader.aznh(CreateElementReader(element), container);
                hasContent = true;
            }
            else if (localName == RecordTableEnumerator.b("", 16))
            {
                if (options != null)
                {
                    options.aajk = ColorConverter3.mfu(element);
                }
                // The pattern and picture branches each build a fresh ColorReader from this
                // reader's Context and Bindings, and it writes straight into the series.
                ColorReader patternReader = new ColorReader(Context, Bindings);
                patternReader.azni(CreateElementReader(element), series);
                hasContent = true;
            }
            else if (localName == RecordTableEnumerator.b("", 16))
            {
                if (options != null)
                {
                    options.aajl = ColorConverter3.mfu(element);
                }
                ColorReader pictureReader = new ColorReader(Context, Bindings);
                pictureReader.azng(CreateElementReader(element), series);
                hasContent = true;
            }
            else if (localName == RecordTableEnumerator.b("", 16))
            {
                if (options != null)
                {
                    options.aajm = ColorConverter3.mfu(element);
                }
            }
            else if (localName == RecordTableEnumerator.b("", 16))
            {
                if (options != null)
                {
                    options.aajn = ColorConverter3.mfu(element);
                }
            }
            else if (localName == RecordTableEnumerator.b("", 16))
            {
                if (options != null)
                {
                    options.aajo = ColorConverter3.mfu(element);
                }
            }
            else if (localName == RecordTableEnumerator.b("", 16))
            {
                if (options != null)
                {
                    options.aajp = ColorConverter3.mfu(element);
                }
            }
            else if (localName == RecordTableEnumerator.b("", 16))
            {
                if (options != null)
                {
                    options.aajq = ColorConverter3.mfu(element);
                }
            }
            else if (localName == RecordTableEnumerator.b("", 16))
            {
                // Unlike the other branches, this one records a new DefaultLayout rather than a
                // converted value, and it is the only branch that sets hasFrame.
                if (options != null)
                {
                    options.aajr = new DefaultLayout();
                }
                ImportSheetElement(element, context);
                hasFrame = true;
            }
            else if (localName == RecordTableEnumerator.b("", 16))
            {
                if (options != null)
                {
                    options.aajs = ColorConverter3.mfu(element);
                }
            }
        }

        // For Chart items, a missing frame child causes absm(false) to be called on the object
        // from fjd().
        if (context.afxo() == ItemKind2.Chart && !hasFrame)
        {
            context.afxn.fjd().absm(false);
        }

        // If no fill child produced content, the series falls back to Automatic and azeq is
        // cleared.
        if (!hasContent)
        {
            series.azes(FillMode2.Automatic);
            series.azeq = false;
        }

        // Both properties are overwritten on every call, so they describe only the most recently
        // parsed element.
        HasContent = hasContent;
        HasFrame = hasFrame;
    }

    /// <summary>
    /// The three attribute reads below apply to any item kind, while the child-based flags are read
    /// only for ItemKind2.Default.
    /// </summary>
    private void ParseStyleElement(XmlElement element, ElementReadState context)
    {
        // Only the attribute's presence is checked, so an empty string is still passed to alrp.
        // The angle below also requires a non-empty value.
        string rotationText = XmlHelper.alnw(element, RecordTableEnumerator.b("", 18));
        if (rotationText != null)
        {
            context.afxn.fki().auzf().amrq(XmlHelper.alrp(rotationText));
        }

        string perspectiveText = XmlHelper.alnw(element, RecordTableEnumerator.b("", 18));
        if (perspectiveText != null)
        {
            context.afxn.fki().auzf().amro(XmlHelper.alrp(perspectiveText));
        }

        string angleText = XmlHelper.alnw(element, RecordTableEnumerator.b("", 18));
        if (angleText != null && angleText.Length > 0)
        {
            // The parsed value is divided by 60000, so 5400000 becomes 90.
            double angle = XmlHelper.alpl(angleText) / 60000d;
            context.afxn.fjv(angle);
        }

        // Returning here keeps non-Default items away from the TokenGroup cast below.
        if (context.afxo() != ItemKind2.Default)
        {
            return;
        }

        // For Default items this explicit cast throws InvalidCastException if afxn is not a
        // TokenGroup.
        TokenGroup group = (TokenGroup)context.afxn;

        // The first child is optional. Its two attributes set abrn and abrp independently, and a
        // missing attribute leaves that flag unchanged.
        XmlElement firstChild = XmlHelper.alnv(element, RecordTableEnumerator.b("", 18));
        if (firstChild != null)
        {
            string firstValue = XmlHelper.alnw(firstChild, RecordTableEnumerator.b("", 18));
            if (firstValue != null)
            {
                group.Flags.abrn = XmlHelper.alpm(firstValue);
            }

            string secondValue = XmlHelper.alnw(firstChild, RecordTableEnumerator.b("", 18));
            if (secondValue != null)
            {
                group.Flags.abrp = XmlHelper.alpm(secondValue);
            }
        }

        // Without the second child the method ends, and abro and abrq keep whatever values they
        // already had.
        XmlElement secondChild = XmlHelper.alnv(element, RecordTableEnumerator.b("", 18));
        if (secondChild == null)
        {
            return;
        }

        string thirdValue = XmlHelper.alnw(secondChild, RecordTableEnumerator.b("", 18));
        if (thirdValue != null)
        {
            group.Flags.abro = XmlHelper.alpm(thirdValue);
        }

        string fourthValue = XmlHelper.alnw(secondChild, RecordTableEnumerator.b("", 18));
        if (fourthValue != null)
        {
            group.Flags.abrq = XmlHelper.alpm(fourthValue);
        }
    }
}
