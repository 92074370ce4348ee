/*
 * Lays out one part of an equation as a box that holds child boxes. Children are laid out first,
 * placed left to right so their axes line up, and their drawings are merged into this box's
 * drawing. Borders, a background frame and a rule are then added. EnsureLayout runs PerformLayout
 * once, and PerformLayout first hands the box to LineBreaker.Split, which may regroup the children
 * into rows. The font and font name are resolved on first use and cached, and the axis defaults to
 * half the height the first time it is read.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
partial class LayoutBox
{
	protected const string DefaultFontName = "Cambria Math";

	internal RectangleF Bounds;

	/// <summary>
	/// NaN means not yet known; GetAxis fills it with half the height on first read, and
	/// UpdateHeight takes it over from the first child.
	/// </summary>
	private float axis = float.NaN;

	protected bool NeedsLayout = true;

	/// <summary>
	/// NaN means unset; PerformLayout takes it from the first child that is anchored or has its own
	/// shift, and LineBreaker sets it on each line it creates.
	/// </summary>
	private float shift = float.NaN;

	/// <summary>
	/// Receives each child's drawing plus the borders and rule; AddFrame inserts the background at
	/// position 0 instead.
	/// </summary>
	private spr䟎 drawing;

	/// <summary>
	/// Holds LayoutBox items only; LineBreaker may replace the whole list with a single rows box.
	/// </summary>
	private ArrayList children = new ArrayList();

	/// <summary>
	/// Running x position of the next child during PerformLayout; its final value becomes the box
	/// width.
	/// </summary>
	private float offset;

	private CharacterFormat properties;

	/// <summary>
	/// When false, a box whose bounds come out empty is given the size of a measured placeholder
	/// string.
	/// </summary>
	private readonly bool allowEmpty = true;

	private LayoutBox parent;

	/// <summary>
	/// NaN turns wrapping off, because LineBreaker.IsTooWide then always returns false.
	/// </summary>
	private float maxWidth = float.NaN;

	private bool allowsBreak;

	private string fontName;

	private spr䎠 font;

	/// <summary>
	/// Set by LineBreaker from a child's non-zero method_92 value; any value other than Option0
	/// makes AddRule draw a line.
	/// </summary>
	internal ErrorCode strike;

	internal LayoutBox(EquationNode node)
		: this((ElementBase)node.imethod_0(), node, node.vmethod_16(), allowEmpty: true)
	{
	}

	internal LayoutBox(EquationNode node, bool allowEmpty)
		: this((ElementBase)node.imethod_0(), node, node.vmethod_16(), allowEmpty)
	{
	}

	internal LayoutBox(ElementBase element, CharacterFormat format)
		: this(element, null, format, allowEmpty: true)
	{
	}

	internal LayoutBox(ElementBase element, EquationNode node, CharacterFormat format, bool allowEmpty)
	{
		SetBounds(default(RectangleF));
		drawing = new spr䟎();
		class558_0 = element;
		class563_0 = node;
		properties = format;
		this.allowEmpty = allowEmpty;
		// A missing font name (method_78 null) or size (method_80 zero) is taken from the node's
		// own format, so later font lookups have both.
		if (format.method_78() == null)
		{
			format.method_79(node.Format().method_35().Name);
		}
		if (format.method_80() == 0f)
		{
			format.method_81(node.Format().method_35().SizeInPoints);
		}
	}

	internal virtual void AddChild(LayoutBox child)
	{
		children.Add(child);
		// LineBreaker relies on this link, because a box with a parent gets no first-line indent.
		child.parent = this;
	}

	internal void EnsureLayout()
	{
		if (NeedsLayout)
		{
			PerformLayout();
			// The flag is cleared only after PerformLayout returns, so each box is laid out once
			// unless NeedsLayout is set again.
			NeedsLayout = false;
		}
	}

	protected virtual void PerformLayout()
	{
		// Split runs before children are laid out and may replace them with a rows box, so the
		// loops below see the new list.
		LineBreaker.Split(this, GetMaxWidth());
		LayoutChildren();
		foreach (LayoutBox item in children)
		{
			((spr䟑)GetDrawing()).ᜀ(item.GetDrawing());
			// Lines the child's axis up with this one: with this axis at 10 and a child axis at 6,
			// the child is moved down by 4.
			float verticalOffset = GetAxis() - item.GetAxis();
			if (spr䎮.ᜁ(item.GetDrawing().ᜄ(), null))
			{
				item.GetDrawing().ᜀ(new spr䎮());
			}
			item.GetDrawing().ᜄ().ᜁ(offset, verticalOffset, MatrixOrder.Append);
			// Only the first child that is anchored or carries a shift sets this box's shift,
			// offset by the child's x position.
			if (float.IsNaN(GetShift()))
			{
				if (item.IsAnchored())
				{
					SetShift(offset);
				}
				else if (!float.IsNaN(item.GetShift()))
				{
					SetShift(offset + item.GetShift());
				}
			}
			// Starting from offset 0 with widths 20 and 30, the second child lands at x 20 and the
			// width becomes 50.
			offset += item.GetBounds().Width;
		}
		SetBounds(new RectangleF(GetBounds().X, GetBounds().Y, offset, GetBounds().Height));
		if (GetBounds().IsEmpty && !allowEmpty)
		{
			spr䎠 placeholderFont = ((spr䣁)spr䢹.ᜄ()).ᜀ(GetProperties().method_78(), GetProperties().method_80(), FontStyle.Regular);
			SizeF size = placeholderFont.ᜂ(FontNames.smethod_0(placeholderFont.ᜀ().ᜋ().ᜂ().ᜀ()));
			SetBounds(new RectangleF(0f, 0f, size.Width, size.Height));
		}
		// The frame is added after the borders but inserted at index 0, so it is drawn behind the
		// children and lines.
		AddBorders();
		AddFrame();
		AddRule();
	}

	protected void AddFrame()
	{
		if (GetBounds().Size.IsEmpty)
		{
			return;
		}
		spr䎛 shading = GetShadingBrush();
		if (!shading.ᜄ())
		{
			spr䟞 frame = spr䟞.ᜂ(GetBounds());
			frame.ᜀ(new spr䎲(shading));
			((spr䟑)GetDrawing()).ᜀ(0, frame);
		}
	}

	protected void AddRule()
	{
		// Line thickness follows the font size: 12 pt gives 0.4.
		float lineWidth = GetProperties().method_80() / 30f;
		EquationNode owner = class558_0.method_9() as EquationNode;
		// Drawn when this box has a strike value, or for a root box whose owner's bool_3 is still
		// set and whose format has a non-zero method_92.
		if (strike != ErrorCode.Option0 || (GetParent() == null && owner.bool_3 && GetProperties().method_92() != ErrorCode.Option0))
		{
			spr䟞 rule = new spr䟞();
			rule.ᜀ(new spr䎰(new spr䎲(GetBrush()), lineWidth));
			float y = GetAxis() + GetFont().ᜏ() * 1.5f;
			PointF point = new PointF(GetBounds().Left, y);
			PointF point2 = new PointF(GetBounds().Right, y);
			spr䟟 line = spr䟟.ᜀ(point, point2);
			((spr䟑)rule).ᜀ(line);
			((spr䟑)drawing).ᜀ(rule);
			// Children are laid out before their parent, so a nested box that draws the line
			// clears bool_3 and the root then skips its own unless its strike is set.
			if (GetParent() != null)
			{
				owner.bool_3 = false;
			}
		}
	}

	private spr䎛 GetShadingBrush()
	{
		// With no shading of its own, a box whose kind is const_1 or 0 takes the first child's
		// shading, recursing down; other kinds keep their empty colour.
		if (GetProperties().method_111().IsEmpty && children.Count != 0)
		{
			ElementKind kind = class563_0.Context().vmethod_34();
			if (kind != ElementKind.const_1 && kind != 0)
			{
				return spr䎛.ᜀ(GetProperties().method_111());
			}
			return ((LayoutBox)children[0]).GetShadingBrush();
		}
		return spr䎛.ᜀ(GetProperties().method_111());
	}

	internal virtual void LayoutChildren()
	{
		foreach (LayoutBox item in children)
		{
			item.EnsureLayout();
			UpdateHeight(item);
		}
	}

	internal void UpdateHeight(LayoutBox child)
	{
		// On the first child axis is NaN, so every NaN comparison fails and the height becomes the
		// child's height; after that the height only grows.
		float below = GetBounds().Height - axis;
		float childBelow = child.GetBounds().Height - child.GetAxis();
		axis = ((axis > child.GetAxis()) ? axis : child.GetAxis());
		float height = axis + ((below > childBelow) ? below : childBelow);
		if (!(GetBounds().Height > height))
		{
			SetBounds(new RectangleF(GetBounds().X, GetBounds().Y, GetBounds().Width, height));
		}
	}

	internal void ScaleBy(float scaleX, float scaleY)
	{
		// Scaling 40 by 20 bounds at the origin with axis 10 by 0.5 gives 20 by 10 and axis 5.
		spr䎮 matrix = new spr䎮();
		matrix.ᜀ(scaleX, scaleY, MatrixOrder.Append);
		SetBounds(matrix.ᜀ(GetBounds()));
		axis *= scaleY;
		if (spr䎮.ᜁ(drawing.ᜄ(), null))
		{
			drawing.ᜀ(new spr䎮());
		}
		ArrayList items = ((spr䟑)drawing).ᜑ();
		// When the drawing wraps exactly one nested item, the matrix goes on the outer drawing if
		// the inner already has a matrix whose ᜈ check is false, otherwise on the inner item.
		if (items != null && items.Count == 1 && items[0] is spr䟎)
		{
			spr䟎 inner = items[0] as spr䟎;
			if (!spr䎮.ᜁ(inner.ᜄ(), null) && !inner.ᜄ().ᜈ())
			{
				drawing.ᜀ(matrix);
			}
			else
			{
				inner.ᜀ(matrix);
			}
		}
		else
		{
			drawing.ᜀ(matrix);
		}
	}

	private void AddBorders()
	{
		float lineWidth = GetProperties().method_80() / 30f;
		// Only kinds const_4 and const_3 get lines; const_4 draws from BorderProperties flags and
		// const_3 draws one horizontal line.
		if (class563_0.Context().vmethod_34() == ElementKind.const_4 || class563_0.Context().vmethod_34() == ElementKind.const_3)
		{
			spr䟞 path = new spr䟞();
			path.ᜀ(new spr䎰(new spr䎲(GetBrush()), lineWidth));
			spr䟟 line;
			if (class563_0.Context().vmethod_34() == ElementKind.const_4)
			{
				line = new spr䟟();
				BorderProperties border = class563_0.Context() as BorderProperties;
				if (border != null)
				{
					// Each of the four edges is drawn unless its flag is set: method_71 top,
					// method_69 bottom, method_73 left, method_75 right.
					if (!border.method_71())
					{
						line = spr䟟.ᜀ(new PointF(GetBounds().Left, GetBounds().Top), new PointF(GetBounds().Right, GetBounds().Top));
						((spr䟑)path).ᜀ(line);
					}
					if (!border.method_69())
					{
						line = spr䟟.ᜀ(new PointF(GetBounds().Left, GetBounds().Bottom), new PointF(GetBounds().Right, GetBounds().Bottom));
						((spr䟑)path).ᜀ(line);
					}
					if (!border.method_73())
					{
						line = spr䟟.ᜀ(new PointF(GetBounds().Left, GetBounds().Top), new PointF(GetBounds().Left, GetBounds().Bottom));
						((spr䟑)path).ᜀ(line);
					}
					if (!border.method_75())
					{
						line = spr䟟.ᜀ(new PointF(GetBounds().Right, GetBounds().Top), new PointF(GetBounds().Right, GetBounds().Bottom));
						((spr䟑)path).ᜀ(line);
					}
					// Diagonals and middle lines are drawn when their flag is set; with top 0 and
					// bottom 20 the horizontal middle line lies at y 10.
					if (border.method_77())
					{
						line = spr䟟.ᜀ(new PointF(GetBounds().Left, GetBounds().Bottom), new PointF(GetBounds().Right, GetBounds().Top));
						((spr䟑)path).ᜀ(line);
					}
					if (border.method_83())
					{
						line = spr䟟.ᜀ(new PointF(GetBounds().Left, GetBounds().Top), new PointF(GetBounds().Right, GetBounds().Bottom));
						((spr䟑)path).ᜀ(line);
					}
					if (border.method_79())
					{
						float middleY = (GetBounds().Top + GetBounds().Bottom) / 2f;
						line = spr䟟.ᜀ(new PointF(GetBounds().Left, middleY), new PointF(GetBounds().Right, middleY));
						((spr䟑)path).ᜀ(line);
					}
					if (border.method_81())
					{
						float middleX = (GetBounds().Left + GetBounds().Right) / 2f;
						line = spr䟟.ᜀ(new PointF(middleX, GetBounds().Top), new PointF(middleX, GetBounds().Bottom));
						((spr䟑)path).ᜀ(line);
					}
				}
			}
			else
			{
				// The single line sits on the top edge when method_69 is TextPosition.Top,
				// otherwise on the bottom edge.
				float y = (((LayoutMode3)(object)class563_0.Context()).method_69() == TextPosition.Top) ? GetBounds().Top : GetBounds().Bottom;
				PointF point = new PointF(GetBounds().Left, y);
				PointF point2 = new PointF(GetBounds().Right, y);
				line = spr䟟.ᜀ(point, point2);
				((spr䟑)path).ᜀ(line);
			}
			((spr䟑)drawing).ᜀ(path);
		}
	}

	protected FontStyle GetFontStyle()
	{
		// When the resolved font name is exactly the default math font, bold, italic and underline
		// settings are ignored.
		if (GetText() == "Cambria Math")
		{
			return FontStyle.Regular;
		}
		FontStyle fontStyle = FontStyle.Regular;
		if (GetProperties().method_84())
		{
			fontStyle |= FontStyle.Bold;
		}
		if (GetProperties().method_86())
		{
			fontStyle |= FontStyle.Italic;
		}
		if (GetProperties().method_92() != 0)
		{
			fontStyle |= FontStyle.Underline;
		}
		return fontStyle;
	}

	internal LayoutBox GetParent()
	{
		return parent;
	}

	internal float GetAxis()
	{
		// The first read caches half the height, for example 9 for a height of 18, and the cached
		// value is kept even if the height later changes.
		if (float.IsNaN(axis))
		{
			axis = GetBounds().Height / 2f;
		}
		return axis;
	}

	internal void SetAxis(float value)
	{
		axis = value;
	}

	internal bool IsAnchored()
	{
		return GetProperties().method_133();
	}

	internal float GetShift()
	{
		return shift;
	}

	internal void SetShift(float value)
	{
		shift = value;
	}

	internal spr䟎 GetDrawing()
	{
		return drawing;
	}

	internal ArrayList GetChildren()
	{
		return children;
	}

	internal CharacterFormat GetProperties()
	{
		return properties;
	}

	internal EquationNode GetContext()
	{
		return class563_0;
	}

	internal spr䎠 GetFont()
	{
		if (font == null)
		{
			// Built once from the resolved name, size and style, and never rebuilt afterwards.
			font = ((spr䣁)spr䢹.ᜄ()).ᜀ(GetText(), GetProperties().method_80(), GetFontStyle());
		}
		return font;
	}

	protected spr䎛 GetBrush()
	{
		if (!GetProperties().method_100().IsEmpty)
		{
			return spr䎛.ᜀ(GetProperties().method_100());
		}
		return spr䎛.ᜏ;
	}

	internal string GetText()
	{
		// ResolveFontName runs while spr㾒.ᜎ(fontName) is false; its result is stored in fontName.
		if (!spr㾒.ᜎ(fontName))
		{
			fontName = ResolveFontName();
		}
		return fontName;
	}

	private string ResolveFontName()
	{
		string result;
		// A zero method_121 mode or an unlisted one falls back to method_113; Option0, Option1 and
		// Option2 pick method_119, method_117 and method_115.
		if (GetProperties().method_121() != 0)
		{
			switch (GetProperties().method_121())
			{
			case CursorMode.Option0:
				result = GetProperties().method_119();
				break;
			case CursorMode.Option1:
				result = GetProperties().method_117();
				break;
			case CursorMode.Option2:
				result = GetProperties().method_115();
				break;
			default:
				result = GetProperties().method_113();
				break;
			}
		}
		else
		{
			result = GetProperties().method_113();
		}
		return result;
	}

	internal float GetMaxWidth()
	{
		return maxWidth;
	}

	internal void SetMaxWidth(float value)
	{
		maxWidth = value;
	}

	internal bool AllowsBreak()
	{
		return allowsBreak;
	}

	internal void SetAllowsBreak(bool value)
	{
		allowsBreak = value;
	}

	internal RectangleF GetBounds()
	{
		return Bounds;
	}

	internal void SetBounds(RectangleF value)
	{
		Bounds = value;
	}
}
