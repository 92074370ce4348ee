/*
 * Writes text runs and group/element wrappers into an XML shape document, in one of two ways. Text
 * can be turned into glyph outline paths and written at once, or buffered as run markup in
 * textBuilder, with matching shadow or emboss copies in shadowBuilder, for FlushText to emit
 * later. BeginGroup/EndGroup and OpenElement/CloseElement track one tagged group and one tagged
 * element at a time. Each Begin/Open first closes the previous one, so neither ever nests.
 * WriteText reads currentGroup and the groupPathOpened/groupTextOpened flags so a group's wrapper
 * markup is opened only once.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

internal sealed partial class ShapeXmlWriter : ShapeWriterBase
{
    public override void WriteText(String A_0, RectangleF A_1, BulletFormat2 A_2)
    {
        // For a linear gradient fill, the format's colour becomes the gradient's second
        // interpolation colour. This happens before the null check, so a null string still changes
        // A_2.
        Brush brush = A_2.GetFill().ToBrush();
        if (brush is LinearGradientBrush)
        {
            LinearGradientBrush linearGradientBrush = brush as LinearGradientBrush;
            A_2.SetColor(linearGradientBrush.InterpolationColors.Colors[1]);
        }

        if (A_0 == null)
        {
            return;
        }

        PointF location = A_1.Location;
        // Path mode: any buffered run markup is flushed first so the order of output matches the
        // order of calls.
        if (RenderAsPath(A_2))
        {
            FlushText();
            FontRegistry fontInfo = A_2.GetFontInfo();
            float ascent = Graphics2.GetAscent(fontInfo, measureGraphics);
            // The origin is the top of the glyph box. A baseline offset shifts it by that
            // percentage of the font height, plus 30% of the ascent when non-zero. Example: height
            // 20, offset 30, ascent 16 gives Y − 6 + 4.8 − 16 = Y − 17.2.
            PointF origin = new PointF(location.X,
                location.Y - A_2.GetFontHeight() * A_2.GetBaselineOffset() / 100f
                + (A_2.GetBaselineOffset() != 0 ? ascent * 0.3f : 0f) - ascent);
            GraphicsPath path = new GraphicsPath();
            // The em size is divided by Dpi/96, so at 192 DPI a 12-point font with scale 1 becomes
            // 6.
            path.AddString(A_0, fontInfo.GetFont().FontFamily, (int)fontInfo.GetFont().Style,
                A_2.GetFontSize() * scale / (A_2.Dpi / 96f), origin, stringFormat);

            if (currentGroup != null)
            {
                // Bounds are collected only while a tagged group is active.
                groupBounds.Add(path.GetBounds());
            }

            string shadowId = null;
            // The group's "p" wrapper is opened only on the first path written inside the group.
            // It is not closed here.
            if (currentGroup != null && !groupPathOpened)
            {
                writer.WriteStartElement("p");
                writer.WriteAttributeString("id", currentGroup.BuildKey());
                groupPathOpened = true;
            }

            if (!IsPlainMode() && (A_2.HasShadow() || A_2.HasEmboss()))
            {
                // Each shadowed or embossed path gets a new id from the running counter, which
                // links the effect markup to the path element written below.
                shadowId = string.Concat("", (shadowCounter++).ToString(""));
                PointF offset = GetShadowOffset();
                // In path mode the shadow offset is scaled by font height. Text mode scales it by
                // font size instead.
                offset.X *= A_2.GetFontHeight();
                offset.Y *= A_2.GetFontHeight();

                if (A_2.HasShadow())
                {
                    Color color = A_2.GetForeColor();
                    // The shadow has half the foreground alpha and contrasts with it: white behind
                    // dark text (brightness below 0.5), black behind light text.
                    Color shadowColor = Color.FromArgb(color.A / 2,
                        color.GetBrightness() < 0.5 ? Color.White : Color.Black);
                    writer.WriteStartElement("");
                    writer.WriteAttributeString("", string.Concat("#", shadowId));
                    writer.WriteAttributeString("", FormatRgbColor(shadowColor));
                    if (shadowColor.A < 255)
                    {
                        writer.WriteAttributeString("", FormatAlphaPercent(shadowColor));
                    }

                    writer.WriteAttributeString("", string.Concat("", XmlConvert.ToString(offset.X / 15f),
                        "", XmlConvert.ToString(offset.Y / 15f), ")"));
                    writer.WriteEndElement();
                }
                else
                {
                    Color color = A_2.GetEmbossColor();
                    // Lighter emboss colour: each channel moves 40% toward 255, e.g. R 100 gives
                    // 255 − round(155 × 0.6) = 162. Alpha is halved.
                    Color color3 = Color.FromArgb(color.A / 2,
                        255 - (int)((255 - color.R) * 0.6 + 0.5),
                        255 - (int)((255 - color.G) * 0.6 + 0.5),
                        255 - (int)((255 - color.B) * 0.6 + 0.5));
                    // Darker emboss colour: each channel is scaled to 60%, e.g. R 100 gives 60.
                    Color color2 = Color.FromArgb(color.A / 2,
                        (int)(color.R * 0.6 + 0.5),
                        (int)(color.G * 0.6 + 0.5),
                        (int)(color.B * 0.6 + 0.5));

                    writer.WriteStartElement("a:glow");
                    writer.WriteAttributeString("rad", string.Concat("#", shadowId));
                    writer.WriteAttributeString("val", FormatRgbColor(color3));
                    if (color3.A < 255)
                    {
                        writer.WriteAttributeString("a", FormatAlphaPercent(color3));
                    }

                    writer.WriteAttributeString("", string.Concat("", XmlConvert.ToString(-offset.X / 60f),
                        "", XmlConvert.ToString(-offset.Y / 60f), ")"));
                    writer.WriteEndElement();

                    writer.WriteStartElement("a:glow");
                    writer.WriteAttributeString("rad", string.Concat("#", shadowId));
                    writer.WriteAttributeString("val", FormatRgbColor(color2));
                    if (color2.A < 255)
                    {
                        writer.WriteAttributeString("a", FormatAlphaPercent(color2));
                    }

                    writer.WriteAttributeString("", string.Concat("", XmlConvert.ToString(offset.X / 60f),
                        "", XmlConvert.ToString(offset.Y / 60f), ")"));
                    writer.WriteEndElement();
                }
            }

            // Plain mode ignores the fill colour and uses the foreground colour.
            Color fillColor = IsPlainMode() ? A_2.GetForeColor() : A_2.GetFillColor();
            StringBuilder pathData = new StringBuilder();
            GraphicsPathWriter.WritePath(path, pathData, null);

            // With an effect, the path element is nested inside a colour wrapper and carries the
            // shadow id. The method returns so the single-element form below is not also written.
            if (shadowId != null)
            {
                writer.WriteStartElement("");
                writer.WriteAttributeString("", FormatRgbColor(fillColor));
                if (fillColor.A < 255)
                {
                    writer.WriteAttributeString("", FormatAlphaPercent(fillColor));
                }

                writer.WriteStartElement("");
                writer.WriteAttributeString("", shadowId);
                if (pathData.Length > 0)
                {
                    writer.WriteAttributeString("", pathData.ToString());
                }

                writer.WriteEndElement();
                writer.WriteEndElement();
                return;
            }

            writer.WriteStartElement("");
            // The path-data attribute is left out when the path produced no data.
            if (pathData.Length > 0)
            {
                writer.WriteAttributeString("", pathData.ToString());
            }

            writer.WriteAttributeString("", FormatRgbColor(fillColor));
            if (fillColor.A < 255)
            {
                writer.WriteAttributeString("", FormatAlphaPercent(fillColor));
            }

            writer.WriteEndElement();
            return;
        }

        // The first call of a text run creates fresh buffers. Only that call's format is stored in
        // textFormat, while later calls in the same run append with their own formats.
        if (!textStarted)
        {
            FlushText();
            textBuilder = new StringBuilder();
            shadowBuilder = new StringBuilder();
            textStarted = true;
            textFormat = A_2;
        }

        // An empty string appends nothing, though it still starts a run.
        if (A_0.Length > 0)
        {
            if (currentGroup != null && !groupTextOpened)
            {
                // The group's text wrapper is written once per group, like groupPathOpened in path
                // mode.
                textBuilder.AppendFormat("", currentGroup.BuildKey());
                groupTextOpened = true;
            }

            // i ends at the last non-whitespace character, or −1 when the string is all
            // whitespace.
            int i = A_0.Length - 1;
            while (i >= 0 && char.IsWhiteSpace(A_0, i))
            {
                i--;
            }

            textBuilder.Append(">");
            // An all-whitespace string becomes a run with no baseline shift, no width and no
            // escaping, coloured only when underlined.
            if (i < 0)
            {
                AppendPosition(textBuilder, location.X, location.Y);
                AppendFontAttributes(textBuilder, A_2);

                if (A_2.IsUnderlined())
                {
                    AppendColor(textBuilder, A_2.GetFillColor());
                }

                textBuilder.Append('>');
                textBuilder.Append(A_0);
                textBuilder.Append("</a:r>");
                return;
            }

            // The baseline offset is a percentage of font height. With offset 30 and height 20,
            // the run moves up 6.
            location.Y = location.Y - ((A_2.GetBaselineOffset() / 100f) * A_2.GetFontHeight());

            String text = null;
            // Splits off trailing whitespace. For "ab  ", i goes from 1 to 2, text becomes "  "
            // and A_0 becomes "ab". After that A_0.Length − 1 is below i, so the loop body runs at
            // most once.
            while (i < A_0.Length - 1)
            {
                i++;
                text = A_0.Substring(i, A_0.Length - i);
                A_0 = A_0.Substring(0, i);
            }

            // Only the trimmed text is measured, so trailing whitespace adds nothing to the
            // recorded width.
            SizeF sizeF = MeasureText(A_0, location, A_2);
            float num2 = sizeF.Width;
            AppendPosition(textBuilder, location.X, location.Y);
            AppendFontAttributes(textBuilder, A_2);
            AppendColor(textBuilder, IsPlainMode() ? A_2.GetForeColor() : A_2.GetFillColor());
            AppendWidth(textBuilder, num2);

            if (!IsPlainMode() && (A_2.HasShadow() || A_2.HasEmboss()))
            {
                // Shadow copies reuse the element name found in textBuilder so they match the main
                // run.
                string name = GetTextElementName(textBuilder);
                PointF pointF = GetShadowOffset();

                if (A_2.HasShadow())
                {
                    Color color = A_2.GetForeColor();
                    Color shadowColor = Color.FromArgb(color.A / 2,
                        color.GetBrightness() < 0.5 ? Color.White : Color.Black);

                    // The shadow copy is offset by a fifteenth of the shadow offset times the font
                    // size, and keeps the main run's width.
                    shadowBuilder.AppendFormat("<{0} xfrm=\"", name);
                    AppendPosition(shadowBuilder,
                        location.X + (pointF.X * A_2.GetFontSize()) / 15f,
                        location.Y + (pointF.Y * A_2.GetFontSize()) / 15f);
                    AppendFontAttributes(shadowBuilder, A_2);
                    AppendColor(shadowBuilder, shadowColor);
                    AppendWidth(shadowBuilder, num2);
                    shadowBuilder.Append("\">");
                }
                else
                {
                    Color color = A_2.GetEmbossColor();
                    Color color2 = Color.FromArgb(color.A / 2,
                        (int)(color.R * 0.6 + 0.5),
                        (int)(color.G * 0.6 + 0.5),
                        (int)(color.B * 0.6 + 0.5));
                    Color color3 = Color.FromArgb(color.A / 2,
                        255 - (int)((255 - color.R) * 0.6 + 0.5),
                        255 - (int)((255 - color.G) * 0.6 + 0.5),
                        255 - (int)((255 - color.B) * 0.6 + 0.5));

                    // Emboss writes the light copy shifted against the offset and the dark copy
                    // shifted along it, each by a sixtieth times the font size.
                    shadowBuilder.AppendFormat("<{0} xfrm=\"", name);
                    AppendPosition(shadowBuilder,
                        location.X - (pointF.X * A_2.GetFontSize()) / 60f,
                        location.Y - (pointF.Y * A_2.GetFontSize()) / 60f);
                    AppendFontAttributes(shadowBuilder, A_2);
                    AppendColor(shadowBuilder, color3);
                    AppendWidth(shadowBuilder, num2);
                    shadowBuilder.Append("\">");
                    shadowBuilder.AppendFormat("<{0} xfrm=\"", name);
                    AppendPosition(shadowBuilder,
                        location.X + (pointF.X * A_2.GetFontSize()) / 60f,
                        location.Y + (pointF.Y * A_2.GetFontSize()) / 60f);
                    AppendFontAttributes(shadowBuilder, A_2);
                    AppendColor(shadowBuilder, color2);
                    AppendWidth(shadowBuilder, num2);
                    shadowBuilder.Append("\">");
                }
            }

            textBuilder.Append('>');
            // Only the visible text is escaped. The split-off trailing whitespace is appended raw
            // as a second segment with its own font attributes.
            AppendEscaped(textBuilder, A_0);
            if (text != null)
            {
                textBuilder.Append(">");
                textBuilder.Append("");
                AppendFontAttributes(textBuilder, A_2);

                if (A_2.IsUnderlined())
                {
                    AppendColor(textBuilder, A_2.GetFillColor());
                }

                textBuilder.Append('>');
                textBuilder.Append(text);
            }

            textBuilder.Append("</a:r>");
        }
    }

    public override void BeginGroup(TableColumnBinder A_0)
    {
        // Any group still open is flushed before the base class sees the new one.
        EndGroup();
        base.BeginGroup(A_0);
        // Untracked groups leave currentGroup null, since EndGroup above has already cleared it.
        if (A_0.GetBody() != NodeKind4.Tagged || A_0.BuildKey() == null)
        {
            return;
        }

        currentGroup = A_0;
        // Both opened flags are reset so the first path and the first text run in the new group
        // each write their wrapper.
        groupPathOpened = (groupTextOpened = false);
    }

    public override void EndGroup()
    {
        // The base class is notified before FlushGroup writes the group's buffered output.
        base.EndGroup();
        if (currentGroup != null)
        {
            FlushGroup();
            currentGroup = null;
        }
    }

    public override void OpenElement(TableColumnBinder A_0)
    {
        // The previous element is closed first, so tagged "d" elements never nest.
        CloseElement();
        if (A_0.GetBody() == NodeKind4.Tagged && A_0.BuildKey() != null)
        {
            currentElement = A_0;
            writer.WriteStartElement("d");
            writer.WriteAttributeString("id", A_0.BuildKey());
        }

        // The "d" start tag is written before base.OpenElement, so anything the base writes falls
        // inside it.
        base.OpenElement(A_0);
    }

    public override void CloseElement()
    {
        // The base class closes first, then the "d" element opened by OpenElement, if any, is
        // ended.
        base.CloseElement();
        if (currentElement != null)
        {
            currentElement = null;
            writer.WriteEndElement();
        }
    }
}
