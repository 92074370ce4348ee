/*
 * Breaks a box's children into rows when they exceed a maximum width. Split takes one of two
 * paths: if any child is an UnsupportedTextElement, each such child ends a row and is dropped, and
 * every row is then wrapped; otherwise the box itself is wrapped. Wrapping replaces the box's
 * children with one RowLayout2 that holds the new lines, and it measures children by laying them
 * out first.
 */
using System.Collections;
using System.Text.RegularExpressions;
class LineBreaker
{
	private const float DefaultIndent = 120f;

	private readonly float maxWidth = float.NaN;

	private static Regex RelationPattern = new Regex("[<=>≃≄≇≈≉≊≠≡≢≤≥≦≧≪≫]", RegexOptions.Compiled);

	private LineBreaker(float maxWidth)
	{
		this.maxWidth = maxWidth;
	}

	internal static void Split(LayoutBox box, float maxWidth)
	{
		LineBreaker breaker = new LineBreaker(maxWidth);
		if (HasLineBreaks(box))
		{
			breaker.SplitRows(box);
		}
		else
		{
			breaker.WrapLine(box);
		}
	}

	private void SplitRows(LayoutBox box)
	{
		EquationNode node = box.GetContext();
		RowLayout2 rows = new RowLayout2(node);
		LayoutBox line = new LayoutBox(node);
		rows.AddChild(line);
		foreach (LayoutBox item in box.GetChildren())
		{
			if (item is UnsupportedTextElement)
			{
				WrapLine(line);
				line = new LayoutBox(node);
				rows.AddChild(line);
			}
			else
			{
				line.AddChild(item);
			}
		}
		WrapLine(line);
		box.GetChildren().Clear();
		box.GetChildren().Add(rows);
	}

	private void WrapLine(LayoutBox box)
	{
		if (!IsTooWide(box))
		{
			return;
		}
		EquationNode node = box.GetContext();
		RowLayout2 rows = new RowLayout2(node);
		LayoutBox line = new LayoutBox(node);
		// The first line's indent is 120, or a third of maxWidth below 360 (300 gives 100); it is
		// 0 for any box with a parent, which includes the rows built by SplitRows.
		float indent = 120f;
		if (maxWidth < 360f)
		{
			indent = maxWidth / 3f;
		}
		if (box.GetParent() != null)
		{
			indent = 0f;
		}
		line.SetShift(indent);
		rows.AddChild(line);
		ArrayList pending = new ArrayList();
		float lineWidth = 0f;
		float pendingWidth = 0f;
		bool hasRelation = false;
		foreach (LayoutBox item in box.GetChildren())
		{
			// With maxWidth 300, indent 100 and widths 150, 100, 80: the first two fit (250), then
			// the 80 starts a new line and lineWidth becomes 180, counting the indent.
			if (lineWidth + pendingWidth + item.GetBounds().Width > maxWidth)
			{
				line = new LayoutBox(node);
				line.SetShift(0f);
				MoveAll(pending, line);
				line.AddChild(item);
				rows.AddChild(line);
				lineWidth = indent + item.GetBounds().Width + pendingWidth;
				pendingWidth = 0f;
				hasRelation = false;
			}
			else if (item.AllowsBreak() | hasRelation)
			{
				pending.Add(item);
				pendingWidth += item.GetBounds().Width;
				hasRelation |= IsRelation(item);
			}
			else
			{
				MoveAll(pending, line);
				line.AddChild(item);
				lineWidth += pendingWidth;
				lineWidth += item.GetBounds().Width;
				pendingWidth = 0f;
			}
			// The last child with a non-zero method_92 sets the line's strike, which AddRule reads
			// later.
			if (item.GetProperties().method_92() != 0)
			{
				line.strike = item.GetProperties().method_92();
			}
		}
		MoveAll(pending, line);
		box.GetChildren().Clear();
		box.GetChildren().Add(rows);
	}

	private static void MoveAll(ArrayList pending, LayoutBox line)
	{
		foreach (LayoutBox item in pending)
		{
			line.AddChild(item);
		}
		pending.Clear();
	}

	private static bool IsRelation(LayoutBox box)
	{
		TextElement text = box as TextElement;
		return text != null && ContainsRelation(text.GetText());
	}

	private static bool ContainsRelation(string text)
	{
		return RelationPattern.IsMatch(text);
	}

	private bool IsTooWide(LayoutBox box)
	{
		if (float.IsNaN(maxWidth))
		{
			return false;
		}
		float width = 0f;
		foreach (LayoutBox item in box.GetChildren())
		{
			item.EnsureLayout();
			width += item.GetBounds().Width;
		}
		return width > maxWidth;
	}

	private static bool HasLineBreaks(LayoutBox box)
	{
		foreach (LayoutBox item in box.GetChildren())
		{
			if (item is UnsupportedTextElement)
			{
				return true;
			}
		}
		return false;
	}
}
