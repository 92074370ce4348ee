/*
 * Writes text runs to XML output in one of two modes, chosen by agkt(format). In the first mode
 * the text becomes a GraphicsPath outline and is written at once through the agkl XmlWriter. In
 * the second it is built up as markup in the agki and agkj StringBuilders. BeginShape and
 * WriteStartNode store a hyperlink editor in agkb or agkc, so that later text is tied to the
 * link's text, and EndShape and EndNode clear those fields again. When ril() or rin() is set and
 * agla() is false, offset copies of the text in derived colors are written before the main fill.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Text;
using System.Xml;
using Spire.Presentation.Collections;

internal sealed partial class PresentationSvgWriter : ChartElement2
{
	public override void WriteTextBlock(string text, RectangleF bounds, BulletFormat format)
	{
		// A gradient brush is reduced to one color, its second interpolation color, which is
		// passed to ric before any text check, so this happens even when text is null.
		Brush brush = format.rhy().dyj();
		if (brush is LinearGradientBrush)
		{
			LinearGradientBrush linearGradientBrush = brush as LinearGradientBrush;
			format.ric(linearGradientBrush.InterpolationColors.Colors[1]);
		}
		// Only null returns here; empty text still reaches the buffered branch and sets up its
		// state.
		if (text == null)
		{
			return;
		}
		PointF location = bounds.Location;

		if (agkt(format))
		{
			agky();
			FontFamilyCache font = format.riw();
			float ascent = RenderContext2.__n5feceb66ffc86f38d952786c(font, fza);
			// rhx acts as a percentage of rjb. With ascent 10, rjb 20 and rhx 30, Y moves by -6 +
			// 3 - 10 = -13; when rhx is 0, only the ascent is subtracted.
			PointF origin = new PointF(location.X, location.Y - format.rjb() * format.rhx() / 100f + ((format.rhx() != 0) ? ascent * 0.3f : 0f) - ascent);
			GraphicsPath graphicsPath = new GraphicsPath();
			// The em size is divided by rhj/96, so rhj 72 scales rie*agjx by 4/3 and rhj 96 leaves
			// it unchanged.
			graphicsPath.AddString(text, font.rea().FontFamily, (int) font.rea().Style, format.rie() * agjx / (format.rhj / 96f), origin, fzd);
			if (agkb != null)
			{
				// Outline bounds are collected only while a hyperlink shape is active.
				agkf.Add(graphicsPath.GetBounds());
			}
			string pathId = null;
			// agke makes sure the link element is started only once per shape; BeginShape resets
			// it.
			if (agkb != null && !agke)
			{
				agkl.WriteStartElement(TextLineFormatCollection.b("âΪ", 11));
				agkl.WriteAttributeString(TextLineFormatCollection.b("tΪ", 11), agkb.BuildText());
				agke = true;
			}
			if (!agla() && (format.ril() || format.rin()))
			{
				string prefix = TextLineFormatCollection.b("", 11);
				// agkg++ gives each effect path its own id.
				int index = agkg++;
				pathId = prefix + index.ToString(TextLineFormatCollection.b("", 11));
				PointF offset = fzk();
				// In outline mode the effect offset is scaled by rjb; the buffered mode scales it
				// by rie instead.
				offset.X *= format.rjb();
				offset.Y *= format.rjb();
				if (format.ril())
				{
					Color baseColor = format.rib();
					int alpha = baseColor.A / 2;
					Color textColor = format.rib();
					// Half the text alpha is used, for example 255 becomes 127. The color is white
					// behind dark text (brightness below 0.5) and black otherwise.
					Color shadowColor = Color.FromArgb(alpha, (textColor.GetBrightness() < 0.5) ? Color.White : Color.Black);
					agkl.WriteStartElement(TextLineFormatCollection.b("âΪ", 11));
					agkl.WriteAttributeString(TextLineFormatCollection.b("tΪ", 11), '#' + pathId);
					agkl.WriteAttributeString(TextLineFormatCollection.b("~Ϊ", 11), agku(shadowColor));
					// The extra attribute from agkt(color) is written only for colors that are not
					// fully opaque.
					if (shadowColor.A < 255)
					{
						agkl.WriteAttributeString(TextLineFormatCollection.b("pΪ", 11), agkt(shadowColor));
					}
					// The shadow is shifted by offset/15, while the rin effect below uses
					// offset/60 in both directions.
					agkl.WriteAttributeString(TextLineFormatCollection.b("", 11),
						TextLineFormatCollection.b(")â", 11) + XmlConvert.ToString(offset.X / 15f) +
						TextLineFormatCollection.b(" â", 11) + XmlConvert.ToString(offset.Y / 15f) + ")");
					agkl.WriteEndElement();
				}
				else if (format.rin())
				{
					Color backgroundColor = format.rif();
					// Each channel moves 40% toward 255 and the +0.5 rounds, so R=100 gives 255 -
					// (int)(93.5) = 162, while the dark color below gives (int)(60.5) = 60.
					Color lightColor = Color.FromArgb(backgroundColor.A / 2, 255 - (int) ((255 - backgroundColor.R) * 0.6 + 0.5), 255 - (int) ((255 - backgroundColor.G) * 0.6 + 0.5), 255 - (int) ((255 - backgroundColor.B) * 0.6 + 0.5));
					Color darkColor = Color.FromArgb(backgroundColor.A / 2, (int) (backgroundColor.R * 0.6 + 0.5), (int) (backgroundColor.G * 0.6 + 0.5), (int) (backgroundColor.B * 0.6 + 0.5));
					agkl.WriteStartElement(TextLineFormatCollection.b("âΪ", 11));
					agkl.WriteAttributeString(TextLineFormatCollection.b("tΪ", 11), '#' + pathId);
					agkl.WriteAttributeString(TextLineFormatCollection.b("~Ϊ", 11), agku(lightColor));
					if (lightColor.A < 255)
					{
						agkl.WriteAttributeString(TextLineFormatCollection.b("pΪ", 11), agkt(lightColor));
					}
					agkl.WriteAttributeString(TextLineFormatCollection.b("", 11),
						TextLineFormatCollection.b(")â", 11) + XmlConvert.ToString(-offset.X / 60f) +
						TextLineFormatCollection.b(" â", 11) + XmlConvert.ToString(-offset.Y / 60f) + ")");
					agkl.WriteEndElement();
					agkl.WriteStartElement(TextLineFormatCollection.b("âΪ", 11));
					agkl.WriteAttributeString(TextLineFormatCollection.b("tΪ", 11), '#' + pathId);
					agkl.WriteAttributeString(TextLineFormatCollection.b("~Ϊ", 11), agku(darkColor));
					if (darkColor.A < 255)
					{
						agkl.WriteAttributeString(TextLineFormatCollection.b("pΪ", 11), agkt(darkColor));
					}
					agkl.WriteAttributeString(TextLineFormatCollection.b("", 11),
						TextLineFormatCollection.b(")â", 11) + XmlConvert.ToString(offset.X / 60f) +
						TextLineFormatCollection.b(" â", 11) + XmlConvert.ToString(offset.Y / 60f) + ")");
					agkl.WriteEndElement();
				}
			}
			// The fill comes from rib when agla() is true and from rig otherwise, the same rule
			// the buffered mode uses.
			Color fillColor = agla() ? format.rib() : format.rig();
			StringBuilder pathData = new StringBuilder();
			PathDataWriter.tfq(graphicsPath, pathData, (StringBuilder) null);
			// When effects were written, the path is nested in a wrapper that carries the fill,
			// and the inner element carries pathId, the value the effect elements referenced with
			// '#'.
			if (pathId != null)
			{
				agkl.WriteStartElement(TextLineFormatCollection.b("âΪ", 11));
				agkl.WriteAttributeString(TextLineFormatCollection.b("xΪ", 11), agku(fillColor));
				if (fillColor.A < 255)
				{
					agkl.WriteAttributeString(TextLineFormatCollection.b("3Ϊ", 11), agkt(fillColor));
				}
				agkl.WriteStartElement(TextLineFormatCollection.b("âΪ", 11));
				agkl.WriteAttributeString(TextLineFormatCollection.b("", 11), pathId);
				if (pathData.Length > 0)
				{
					agkl.WriteAttributeString(TextLineFormatCollection.b("", 11), pathData.ToString());
				}
				agkl.WriteEndElement();
				agkl.WriteEndElement();
				return;
			}
			agkl.WriteStartElement(TextLineFormatCollection.b("âΪ", 11));
			if (pathData.Length > 0)
			{
				agkl.WriteAttributeString(TextLineFormatCollection.b("", 11), pathData.ToString());
			}
			agkl.WriteAttributeString(TextLineFormatCollection.b("xΪ", 11), agku(fillColor));
			if (fillColor.A < 255)
			{
				agkl.WriteAttributeString(TextLineFormatCollection.b("3Ϊ", 11), agkt(fillColor));
			}
			agkl.WriteEndElement();
			return;
		}

		// The first buffered call after agky() creates both builders and keeps this run's format
		// in agkk; later calls only append.
		if (!agka)
		{
			agky();
			agki = new StringBuilder();
			agkj = new StringBuilder();
			agka = true;
			agkk = format;
		}
		if (text.Length <= 0)
		{
			return;
		}
		// agkd makes sure the link text is added once per shape.
		if (agkb != null && !agkd)
		{
			agki.AppendFormat(TextLineFormatCollection.b("Pâ", 11), agkb.BuildText());
			agkd = true;
		}
		// Scans back past trailing whitespace: "ab  " gives last=1, and an all-whitespace run
		// gives -1.
		int last = text.Length - 1;
		while (last >= 0 && char.IsWhiteSpace(text, last))
		{
			last--;
		}
		agki.Append(TextLineFormatCollection.b("", 11));
		// A blank run gets position and format but no baseline shift, no width and no effects, and
		// its color only when rio() is set.
		if (last < 0)
		{
			agkt(agki, location.X, location.Y);
			agkt(agki, format);
			if (format.rio())
			{
				agkt(agki, format.rig());
			}
			agki.Append('>');
			agki.Append(text);
			agki.Append(TextLineFormatCollection.b("", 11));
			return;
		}
		location.Y -= format.rhx() / 100f * format.rjb();
		string trailing = null;
		// "ab  " splits into text "ab" and trailing "  ", so the measured width leaves out the
		// trailing spaces.
		if (last < text.Length - 1)
		{
			last++;
			trailing = text.Substring(last, text.Length - last);
			text = text.Substring(0, last);
		}
		SizeF size = __n5feceb66ffc86f38d952786c(text, location, format);
		float width = size.Width;
		agkt(agki, location.X, location.Y);
		agkt(agki, format);
		agkt(agki, agla() ? format.rib() : format.rig());
		agkt(agki, width);
		// Effect copies go to agkj, labelled with the id that agku derives from agki, and they
		// reuse the measured width.
		if (!agla() && (format.ril() || format.rin()))
		{
			string id = agku(agki);
			PointF offset = fzk();
			if (format.ril())
			{
				Color baseColor = format.rib();
				int alpha = baseColor.A / 2;
				Color textColor = format.rib();
				Color shadowColor = Color.FromArgb(alpha, (textColor.GetBrightness() < 0.5) ? Color.White : Color.Black);
				agkj.AppendFormat(TextLineFormatCollection.b("sâ", 11), id);
				// The shadow is offset by rie/15 per unit of fzk(), while the rin branch offsets
				// two copies by ±rie/60.
				agkt(agkj, location.X + offset.X * format.rie() / 15f, location.Y + offset.Y * format.rie() / 15f);
				agkt(agkj, format);
				agkt(agkj, shadowColor);
				agkt(agkj, width);
				agkj.Append(TextLineFormatCollection.b("<â", 11));
			}
			else
			{
				Color backgroundColor = format.rif();
				Color darkColor = Color.FromArgb(backgroundColor.A / 2, (int) (backgroundColor.R * 0.6 + 0.5), (int) (backgroundColor.G * 0.6 + 0.5), (int) (backgroundColor.B * 0.6 + 0.5));
				Color lightColor = Color.FromArgb(backgroundColor.A / 2, 255 - (int) ((255 - backgroundColor.R) * 0.6 + 0.5), 255 - (int) ((255 - backgroundColor.G) * 0.6 + 0.5), 255 - (int) ((255 - backgroundColor.B) * 0.6 + 0.5));
				agkj.AppendFormat(TextLineFormatCollection.b("sâ", 11), id);
				agkt(agkj, location.X - offset.X * format.rie() / 60f, location.Y - offset.Y * format.rie() / 60f);
				agkt(agkj, format);
				agkt(agkj, lightColor);
				agkt(agkj, width);
				agkj.Append(TextLineFormatCollection.b("<â", 11));
				agkj.AppendFormat(TextLineFormatCollection.b("sâ", 11), id);
				agkt(agkj, location.X + offset.X * format.rie() / 60f, location.Y + offset.Y * format.rie() / 60f);
				agkt(agkj, format);
				agkt(agkj, darkColor);
				agkt(agkj, width);
				agkj.Append(TextLineFormatCollection.b("<â", 11));
			}
		}
		agki.Append('>');
		agkt(agki, text);
		// Trailing whitespace is written after the measured part as a separate piece, with format
		// and an optional color but no width.
		if (trailing != null)
		{
			agki.Append(TextLineFormatCollection.b("#â", 11));
			agki.Append(TextLineFormatCollection.b("<â", 11));
			agkt(agki, format);
			if (format.rio())
			{
				agkt(agki, format.rig());
			}
			agki.Append('>');
			agki.Append(trailing);
		}
		agki.Append(TextLineFormatCollection.b("", 11));
	}

	public override void BeginShape(TextRunEditor editor)
	{
		// Closing the previous shape first means link state never carries over from one shape to
		// the next.
		EndShape();
		base.__n6b86b273ff34fce19d6b804e(editor);
		// Only a hyperlink run with non-null text sets agkb; resetting agkd and agke lets its link
		// markup be written again for this shape.
		if (editor.GetFirstRun() == PaperSize.Hyperlink && editor.BuildText() != null)
		{
			agkd = (agke = false);
			agkb = editor;
		}
	}

	public override void EndShape()
	{
		base.EndShape();
		if (this.agkb != null)
		{
			// agkx runs while agkb is still set, before the field is cleared.
			this.agkx();
			this.agkb = null;
		}
	}

	public override void WriteStartNode(TextRunEditor editor)
	{
		// EndNode runs first, so a node's link element is closed before the next node can open
		// one.
		EndNode();
		if (editor.GetFirstRun() == PaperSize.Hyperlink && editor.BuildText() != null)
		{
			agkc = editor;
			agkl.WriteStartElement(TextLineFormatCollection.b("\u2557ﬁ", 17));
			agkl.WriteAttributeString(TextLineFormatCollection.b("⌂ﬁ", 17), editor.BuildText());
		}
		base.__n5feceb66ffc86f38d952786c(editor);
	}

	public override void EndNode()
	{
		base.EndNode();
		// agkc also serves as a flag: the element is ended only if WriteStartNode started one.
		if (this.agkc != null)
		{
			this.agkc = null;
			agkl.WriteEndElement();
		}
	}
}
