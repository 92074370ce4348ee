/*
 * Serializes text runs for ShapeXmlWriter in one of two ways, chosen per call by
 * ResolveNode(state). In the first, DrawString turns the string into a GraphicsPath outline and
 * writes elements straight to m_Writer; in the second, it buffers markup into m_TextSb and
 * m_PathSb for later output. Hyperlinks are shared state: BeginHyperlink sets m_FileLinkAnchor,
 * DrawString opens link markup at most once per link and records glyph bounds in m_LinkBounds, and
 * ClearCurrentHyperlink flushes those bounds through WriteLinkAreas and closes the link. Hover
 * links use a separate anchor whose element stays open until ClearHoverHyperlink closes it.
 */
using System;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Security;
using Spire.Presentation.Collections;

internal sealed partial class ShapeXmlWriter : ShapeWriterBase
{
    /// <summary>
    /// Null text writes nothing in either mode, but an empty string still runs the path branch and,
    /// in text mode, still triggers the one-time setup of the buffers before returning.
    /// </summary>
    public override void DrawString(string s, RectangleF bounds, TextStyle2 state)
    {
        if (s == null)
        {
            return;
        }
        PointF location = bounds.Location;
        // Path mode: the text is emitted as filled outline geometry rather than as text markup.
        if (ResolveNode(state))
        {
            WriteElementStart();
            FontHolder font = state.GetFont();
            float fontHeight = ShapeRenderer3.GetFontHeight(font, graphics);
            // The origin moves up by the font height and by the scaled baseline offset, with a 0.3
            // font-height correction only when the offset is nonzero. For Y=100, fontHeight=20 and
            // offset 0 the origin Y is 80; with offset 30 and font scale 1 it is 100 - 0.3 + 6 -
            // 20 = 85.7.
            PointF origin = new PointF(location.X, location.Y - state.GetFontScale() * state.GetBaselineOffset() / 100f + (state.GetBaselineOffset() != 0 ? fontHeight * 0.3f : 0f) - fontHeight);
            GraphicsPath path = new GraphicsPath();
            // The em size is the font size times m_Scale divided by 6, so size 12 at m_Scale 1
            // gives 2.
            path.AddString(s, font.ToFont().FontFamily, (int)font.ToFont().Style, state.GetFontSize() * m_Scale / 6f, origin, stringFormat);
            // Every run drawn while a link is active adds its outline bounds, so WriteLinkAreas
            // can later emit one clickable area per run.
            if (m_FileLinkAnchor != null)
            {
                m_LinkBounds.Add(path.GetBounds());
            }
            string shadowId = null;
            // The link element is opened only on the first run of a link; m_XmlLinkWritten keeps
            // later runs inside it, and WriteLinkAreas is what closes it.
            if (m_FileLinkAnchor != null && !m_XmlLinkWritten)
            {
                m_Writer.WriteStartElement(AnimationEffectCollection.DecodeString("", 13));
                m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), m_FileLinkAnchor.BuildTagText());
                m_XmlLinkWritten = true;
            }
            // Shadow and emboss markup is produced only when IsLicenseValid() is false. Shadow
            // takes precedence when both are set, and each styled run gets a fresh id from
            // m_ShadowCounter.
            if (!IsLicenseValid() && (state.HasShadow() || state.HasEmboss()))
            {
                string prefix = AnimationEffectCollection.DecodeString("", 13);
                int counter = m_ShadowCounter++;
                shadowId = string.Concat(prefix, counter.ToString(AnimationEffectCollection.DecodeString("", 13)));
                PointF shadowOffset = GetShadowOffset();
                // The stored offset is scaled by the font scale before it is divided by 15 for a
                // shadow or by 60 for an emboss.
                shadowOffset.X *= state.GetFontScale();
                shadowOffset.Y *= state.GetFontScale();
                if (state.HasShadow())
                {
                    Color foreColor = state.GetForeColor();
                    // The shadow has half the foreground alpha and contrasts with the foreground.
                    // Opaque black (brightness 0) gives white at alpha 127, because 255/2 uses
                    // integer division.
                    Color shadowColor = Color.FromArgb(foreColor.A / 2, state.GetForeColor().GetBrightness() < 0.5 ? Color.White : Color.Black);
                    m_Writer.WriteStartElement(AnimationEffectCollection.DecodeString("", 13));
                    m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), string.Concat('#', shadowId));
                    m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), FormatRgb(shadowColor));
                    // The alpha attribute is written only for translucent colors, here and for
                    // every color below, so opaque colors carry just the RGB value.
                    if (shadowColor.A < 255)
                    {
                        m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), FormatAlpha(shadowColor));
                    }
                    m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), string.Concat(new object[]
                    {
                        AnimationEffectCollection.DecodeString("", 13),
                        XmlConvert.ToString(shadowOffset.X / 15f),
                        AnimationEffectCollection.DecodeString("", 13),
                        XmlConvert.ToString(shadowOffset.Y / 15f),
                        ')'
                    }));
                    m_Writer.WriteEndElement();
                }
                else if (state.HasEmboss())
                {
                    Color embossColor = state.GetEmbossColor();
                    // The light tone moves each channel 40% toward 255 and the dark tone keeps 60%
                    // of it, both rounded. A channel of 100 gives dark (int)60.5 = 60 and light
                    // 255 - (int)93.5 = 162.
                    Color lightColor = Color.FromArgb(embossColor.A / 2, 255 - (int)((255 - embossColor.R) * 0.6 + 0.5), 255 - (int)((255 - embossColor.G) * 0.6 + 0.5), 255 - (int)((255 - embossColor.B) * 0.6 + 0.5));
                    Color darkColor = Color.FromArgb(embossColor.A / 2, (int)(embossColor.R * 0.6 + 0.5), (int)(embossColor.G * 0.6 + 0.5), (int)(embossColor.B * 0.6 + 0.5));
                    m_Writer.WriteStartElement(AnimationEffectCollection.DecodeString("", 13));
                    m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), string.Concat('#', shadowId));
                    m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), FormatRgb(lightColor));
                    if (lightColor.A < 255)
                    {
                        m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), FormatAlpha(lightColor));
                    }
                    // The light copy is offset against the shadow direction and the dark copy
                    // along it, which gives the raised emboss look.
                    m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), string.Concat(new object[]
                    {
                        AnimationEffectCollection.DecodeString("", 13),
                        XmlConvert.ToString(-shadowOffset.X / 60f),
                        AnimationEffectCollection.DecodeString("", 13),
                        XmlConvert.ToString(-shadowOffset.Y / 60f),
                        ')'
                    }));
                    m_Writer.WriteEndElement();
                    m_Writer.WriteStartElement(AnimationEffectCollection.DecodeString("", 13));
                    m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), string.Concat('#', shadowId));
                    m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), FormatRgb(darkColor));
                    if (darkColor.A < 255)
                    {
                        m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), FormatAlpha(darkColor));
                    }
                    m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), string.Concat(new object[]
                    {
                        AnimationEffectCollection.DecodeString("", 13),
                        XmlConvert.ToString(shadowOffset.X / 60f),
                        AnimationEffectCollection.DecodeString("", 13),
                        XmlConvert.ToString(shadowOffset.Y / 60f),
                        ')'
                    }));
                    m_Writer.WriteEndElement();
                }
            }
            // The same selector decides the text color in both modes: the foreground color when
            // IsLicenseValid() is true, the outline color otherwise.
            Color fillColor = IsLicenseValid() ? state.GetForeColor() : state.GetOutlineColor();
            StringBuilder pathData = new StringBuilder();
            GeometryWriter.WritePathData(path, pathData, null);
            // With a shadow or emboss, the fill goes on an outer element and the geometry on an
            // inner element tagged with shadowId, which the filter elements above refer to with a
            // '#' prefix. Without one, a single element carries both geometry and fill.
            if (shadowId != null)
            {
                m_Writer.WriteStartElement(AnimationEffectCollection.DecodeString("", 13));
                m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), FormatRgb(fillColor));
                if (fillColor.A < 255)
                {
                    m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), FormatAlpha(fillColor));
                }
                m_Writer.WriteStartElement(AnimationEffectCollection.DecodeString("", 13));
                m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), shadowId);
                // The geometry attribute is left out when WritePathData produced nothing, for
                // example for a string with no visible glyphs.
                if (pathData.Length > 0)
                {
                    m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), pathData.ToString());
                }
                m_Writer.WriteEndElement();
                m_Writer.WriteEndElement();
            }
            else
            {
                m_Writer.WriteStartElement(AnimationEffectCollection.DecodeString("", 13));
                if (pathData.Length > 0)
                {
                    m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), pathData.ToString());
                }
                m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), FormatRgb(fillColor));
                if (fillColor.A < 255)
                {
                    m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 13), FormatAlpha(fillColor));
                }
                m_Writer.WriteEndElement();
            }
            return;
        }
        // Text mode: the first call opens the element and creates both buffers. m_NewSvgState
        // keeps the style of that first run, and later calls append to the same buffers.
        if (!m_NewSVGFile)
        {
            WriteElementStart();
            m_TextSb = new StringBuilder();
            m_PathSb = new StringBuilder();
            m_NewSVGFile = true;
            m_NewSvgState = state;
        }
        // The empty-string check comes after setup, so an empty first run still creates the
        // buffers.
        if (s.Length <= 0)
        {
            return;
        }
        // The anchor opening tag is written into the text buffer once per link, with its target
        // escaped; WriteLinkAreas appends the matching close.
        if (m_FileLinkAnchor != null && !m_TextLinkWritten)
        {
            m_TextSb.AppendFormat(CultureInfo.InvariantCulture, "<a {0}=\"{1}\">", new object[]
            {
                "xlink:href",
                SecurityElement.Escape(m_FileLinkAnchor.BuildTagText())
            });
            m_TextLinkWritten = true;
        }
        // Finds the index of the last non-whitespace character, or -1 when the string is entirely
        // whitespace.
        int num = s.Length - 1;
        while (num >= 0 && char.IsWhiteSpace(s, num))
        {
            num--;
        }
        m_TextSb.Append("<tspan>");
        // An all-whitespace run is written at the unshifted location with no width, shadow or
        // emboss, and its text is appended unescaped.
        if (num < 0)
        {
            AppendPair(m_TextSb, location.X, location.Y);
            WriteStyle(m_TextSb, state);
            if (state.HasOutline())
            {
                WriteColor(m_TextSb, state.GetOutlineColor());
            }
            m_TextSb.Append('>');
            m_TextSb.Append(s);
        }
        else
        {
            // Only runs with visible characters are shifted by the baseline offset, here in
            // font-scale units without the 0.3 font-height correction used in path mode.
            location.Y -= state.GetBaselineOffset() / 100f * state.GetFontScale();
            string value = null;
            // Trailing whitespace is split off into its own span. For "ab  ", num is 1, becomes 2,
            // the visible part is "ab" and value is "  ".
            if (num < s.Length - 1)
            {
                num++;
                value = s.Substring(num, s.Length - num);
                s = s.Substring(0, num);
            }
            // The width is measured on the trimmed text, so trailing spaces do not widen the
            // styled span.
            SizeF sizeF = MeasureString(s, location, state);
            float width = sizeF.Width;
            AppendPair(m_TextSb, location.X, location.Y);
            WriteStyle(m_TextSb, state);
            WriteColor(m_TextSb, IsLicenseValid() ? state.GetForeColor() : state.GetOutlineColor());
            AppendValue(m_TextSb, width);
            if (!IsLicenseValid() && (state.HasShadow() || state.HasEmboss()))
            {
                // The id is derived from the text buffer so each shadow or emboss copy in m_PathSb
                // can point back to its text span.
                string id = GenerateId(m_TextSb);
                PointF offset = GetShadowOffset();
                if (state.HasShadow())
                {
                    Color foreColor = state.GetForeColor();
                    Color shadowColor = Color.FromArgb(foreColor.A / 2, state.GetForeColor().GetBrightness() < 0.5 ? Color.White : Color.Black);
                    m_PathSb.AppendFormat(AnimationEffectCollection.DecodeString("", 13), id);
                    // In text mode the offsets scale with the font size rather than the font
                    // scale. A shadow moves by offset*fontSize/15, and each emboss copy moves by
                    // offset*fontSize/60 in opposite directions.
                    AppendPair(m_PathSb, location.X + offset.X * state.GetFontSize() / 15f, location.Y + offset.Y * state.GetFontSize() / 15f);
                    WriteStyle(m_PathSb, state);
                    WriteColor(m_PathSb, shadowColor);
                    AppendValue(m_PathSb, width);
                    m_PathSb.Append(AnimationEffectCollection.DecodeString("", 13));
                }
                else
                {
                    Color embossColor = state.GetEmbossColor();
                    Color darkColor = Color.FromArgb(embossColor.A / 2, (int)(embossColor.R * 0.6 + 0.5), (int)(embossColor.G * 0.6 + 0.5), (int)(embossColor.B * 0.6 + 0.5));
                    Color lightColor = Color.FromArgb(embossColor.A / 2, 255 - (int)((255 - embossColor.R) * 0.6 + 0.5), 255 - (int)((255 - embossColor.G) * 0.6 + 0.5), 255 - (int)((255 - embossColor.B) * 0.6 + 0.5));
                    m_PathSb.AppendFormat(AnimationEffectCollection.DecodeString("", 13), id);
                    AppendPair(m_PathSb, location.X - offset.X * state.GetFontSize() / 60f, location.Y - offset.Y * state.GetFontSize() / 60f);
                    WriteStyle(m_PathSb, state);
                    WriteColor(m_PathSb, lightColor);
                    AppendValue(m_PathSb, width);
                    m_PathSb.Append(AnimationEffectCollection.DecodeString("", 13));
                    m_PathSb.AppendFormat(AnimationEffectCollection.DecodeString("", 13), id);
                    AppendPair(m_PathSb, location.X + offset.X * state.GetFontSize() / 60f, location.Y + offset.Y * state.GetFontSize() / 60f);
                    WriteStyle(m_PathSb, state);
                    WriteColor(m_PathSb, darkColor);
                    AppendValue(m_PathSb, width);
                    m_PathSb.Append(AnimationEffectCollection.DecodeString("", 13));
                }
            }
            m_TextSb.Append('>');
            // Only the visible part is escaped; the trailing whitespace span below is appended as
            // is.
            AppendEscapedText(m_TextSb, s);
            if (value != null)
            {
                m_TextSb.Append("</tspan>");
                m_TextSb.Append(AnimationEffectCollection.DecodeString("", 13));
                WriteStyle(m_TextSb, state);
                if (state.HasOutline())
                {
                    WriteColor(m_TextSb, state.GetOutlineColor());
                }
                m_TextSb.Append('>');
                m_TextSb.Append(value);
            }
        }
        m_TextSb.Append("</tspan>");
    }

    /// <summary>
    /// Switching links first flushes and closes any previous link. A new anchor is kept only for
    /// hyperlink tags whose text is non-null, and both flags are reset so the next run reopens link
    /// markup in whichever mode is used.
    /// </summary>
    public override void BeginHyperlink(TagCoordinator tag)
    {
        ClearCurrentHyperlink();
        base.ApplyHyperlink(tag);
        if (tag.GetOwnerItem() == BulletKind.Hyperlink && tag.BuildTagText() != null)
        {
            m_FileLinkAnchor = tag;
            m_XmlLinkWritten = false;
            m_TextLinkWritten = false;
        }
    }

    /// <summary>
    /// The base state is cleared before the pending link areas are written, and the anchor is
    /// dropped only after WriteLinkAreas has used it.
    /// </summary>
    public override void ClearCurrentHyperlink()
    {
        base.ClearCurrentHyperlink();
        if (m_FileLinkAnchor != null)
        {
            WriteLinkAreas();
            m_FileLinkAnchor = null;
        }
    }

    /// <summary>
    /// The previous hover element is closed before a new one is opened, so at most one is open at a
    /// time. The element is opened directly on m_Writer and stays open until ClearHoverHyperlink.
    /// </summary>
    public override void BeginHoverHyperlink(TagCoordinator tag)
    {
        ClearHoverHyperlink();
        if (tag.GetOwnerItem() == BulletKind.Hyperlink && tag.BuildTagText() != null)
        {
            m_HoverLinkAnchor = tag;
            m_Writer.WriteStartElement(AnimationEffectCollection.DecodeString("", 0));
            m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 0), tag.BuildTagText());
        }
        base.ApplyHoverHyperlink(tag);
    }

    public override void ClearHoverHyperlink()
    {
        base.ClearHoverHyperlink();
        // The end element is written only when an anchor was recorded, which keeps it paired with
        // the start written in BeginHoverHyperlink.
        if (m_HoverLinkAnchor != null)
        {
            m_HoverLinkAnchor = null;
            m_Writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Closes whatever link markup DrawString opened. The text-buffer anchor and the XML link
    /// element are handled independently through their own flags.
    /// </summary>
    private void WriteLinkAreas()
    {
        if (m_FileLinkAnchor == null)
        {
            return;
        }
        if (m_TextLinkWritten)
        {
            m_TextLinkWritten = false;
            m_TextSb.Append(AnimationEffectCollection.DecodeString("", 2));
        }
        if (!m_XmlLinkWritten)
        {
            return;
        }
        m_XmlLinkWritten = false;
        // Up to two rectangles are written as separate area elements that each carry the fixed
        // attribute. Three or more are grouped under one element that carries it once, with one
        // child per rectangle. Coordinates go through FormatRounded.
        if (m_LinkBounds.Count <= 2)
        {
            foreach (RectangleF rect in m_LinkBounds)
            {
                m_Writer.WriteStartElement(AnimationEffectCollection.DecodeString("", 2));
                m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 2), AnimationEffectCollection.DecodeString("", 2));
                m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 2), FormatRounded(rect.X));
                m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 2), FormatRounded(rect.Y));
                m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 2), FormatRounded(rect.Width));
                m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 2), FormatRounded(rect.Height));
                m_Writer.WriteEndElement();
            }
        }
        else
        {
            m_Writer.WriteStartElement(AnimationEffectCollection.DecodeString("", 2));
            m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 2), AnimationEffectCollection.DecodeString("", 2));
            foreach (RectangleF rect in m_LinkBounds)
            {
                m_Writer.WriteStartElement(AnimationEffectCollection.DecodeString("", 2));
                m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 2), FormatRounded(rect.X));
                m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 2), FormatRounded(rect.Y));
                m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 2), FormatRounded(rect.Width));
                m_Writer.WriteAttributeString(AnimationEffectCollection.DecodeString("", 2), FormatRounded(rect.Height));
                m_Writer.WriteEndElement();
            }
            m_Writer.WriteEndElement();
        }
        // The bounds are cleared only when the XML link was written. The final end element closes
        // the link element opened in DrawString.
        m_LinkBounds.Clear();
        m_Writer.WriteEndElement();
    }
}
