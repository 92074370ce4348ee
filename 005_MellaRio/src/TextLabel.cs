/*
 * Holds the text, font, colour and alignment for a label, along with public Bounds and Size
 * fields. Callers can change the text, font and colour through the properties afterwards.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

internal class TextLabel {
	// Fields
	private string text;
	private Font font;
	private Color color;
	internal TextAlignment2 Alignment;
	internal RectangleF Bounds;
	internal SizeF Size;

	// Methods
	internal TextLabel(string text, Font font, Color color, TextAlignment2 alignment) {
		// Bounds starts as an empty rectangle at the origin and is never set by this class.
		this.Bounds = new RectangleF(0f, 0f, 0f, 0f);
		this.text = "";
		this.text = text;
		this.font = font;
		this.color = color;
		this.Alignment = alignment;
		// Centre alignment with null or empty text falls back to Left, but only here; setting Text
		// later does not re-check the alignment.
		if (alignment == TextAlignment2.Center && (text == null || text == "")) {
			this.Alignment = TextAlignment2.Left;
		}
	}

	// Properties
	public string Text {
		get {
			return this.text;
		}
		set {
			this.text = value;
		}
	}

	public Font Font {
		get {
			return this.font;
		}
		set {
			this.font = value;
		}
	}

	public Color Color {
		get {
			return this.color;
		}
		set {
			this.color = value;
		}
	}
}
