/*
 * Holds the formatting state for an element owned by one of several record types: a kind, a font
 * size kept between 2 and 72, and lazily created fill, line and shadow objects built from the node
 * state's locator. Most setters change a value, call Refresh to deactivate the shared NodeState,
 * then call ResolveAutoKind to swap an Auto kind for a concrete one chosen from the owner's index.
 * CurrentFill and CurrentLine return null until Fill or Line first creates the object.
 */
using System;
using System.Drawing;

internal class AttributeBuilder
{
	private AttributeRecord fill;

	private AttrList line;

	private CellFormatKind kind;

	private object owner;

	private NodeState state;

	private DataLabelCollection shadow;

	/// <summary>
	/// The field initializer sets the size to 5 before this body runs; it becomes 7 only when the
	/// locator is a WorkbookContext2 whose chained check returns true.
	/// </summary>
	internal AttributeBuilder(object A_0, NodeState A_1)
	{
		owner = A_0;
		state = A_1;
		if (A_1.BuildLocator() is WorkbookContext2 context)
		{
			if (context.rpr().tdi().afpq())
			{
				fontSize = 7;
				return;
			}
			fontSize = 5;
		}
	}

	internal void CopyFrom(AttributeBuilder A_0)
	{
		kind = A_0.kind;
		// Kind is copied first, so the Refresh and ResolveAutoKind inside ApplyFontSize resolve a
		// copied Auto kind. ApplyFontSize also clears isDefaultFontSize on the copy.
		ApplyFontSize(A_0.FontSize());
		if (A_0.fill != null)
		{
			fill = new AttributeRecord(state.BuildLocator(), this);
			fill.arfo(A_0.fill);
		}
		if (A_0.line != null)
		{
			line = new AttrList(state.BuildLocator(), this);
			line.orp(A_0.line);
		}
		if (A_0.shadow == null)
		{
			return;
		}
		shadow = new DataLabelCollection(state.BuildLocator(), this, FormatGroup.Marker);
		shadow.fmr(A_0.shadow);
	}

	internal void Refresh()
	{
		state.Deactivate(null);
	}

	internal void SetKindSilently(CellFormatKind A_0)
	{
		kind = A_0;
	}

	/// <summary>
	/// Only Auto and None also push a matching state into the fill and line, creating them if
	/// needed. Other kinds leave both untouched.
	/// </summary>
	public void ChangeKind(CellFormatKind A_0)
	{
		kind = A_0;
		Refresh();
		if (A_0 == CellFormatKind.Auto)
		{
			Fill().arfo(ValueKind4.Automatic);
			Line().orp(CellAlignment2.Automatic);
		}
		else if (A_0 == CellFormatKind.None)
		{
			Fill().arfo(ValueKind4.None);
			Line().orp(CellAlignment2.None);
		}
	}

	public CellFormatKind Kind()
	{
		return kind;
	}

	public int FontSize()
	{
		return fontSize;
	}

	public void ApplyFontSize(int A_0)
	{
		// The range is inclusive, so 2 and 72 pass while 1 or 73 throw before any state changes.
		if (A_0 > 72 || A_0 < 2)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0", 8));
		}
		fontSize = A_0;
		Refresh();
		ResolveAutoKind();
		isDefaultFontSize = false;
	}

	public AttributeRecord Fill()
	{
		if (fill == null)
		{
			fill = new AttributeRecord(state.BuildLocator(), this);
		}
		return fill;
	}

	internal AttributeRecord CurrentFill()
	{
		return fill;
	}

	public AttrList Line()
	{
		if (line == null)
		{
			line = new AttrList(state.BuildLocator(), this);
		}
		return line;
	}

	internal AttrList CurrentLine()
	{
		return line;
	}

	/// <summary>
	/// Each owner type reaches the workbook context through its own call chain; any other owner
	/// yields null.
	/// </summary>
	internal WorkbookContext2 Sheet()
	{
		if (owner is CellRecord3)
		{
			return ((CellRecord3)owner).aujw().aksz();
		}
		if (owner is CellRecord7)
		{
			return ((CellRecord7)owner).abdw().aujw().aksz();
		}
		if (owner is CellData)
		{
			return ((CellData)owner).akun().mkq();
		}
		return null;
	}

	/// <summary>
	/// Example: an owner index of 13 gives 13 % 9 + 2 = 6, so Square. A non-CellRecord3 owner uses
	/// 0, giving Diamond. A negative index such as -3 gives -1, matching no case, so the kind stays
	/// Auto.
	/// </summary>
	private void ResolveAutoKind()
	{
		if (kind == CellFormatKind.Auto)
		{
			int num = 0;
			if (owner is CellRecord3)
			{
				num = ((CellRecord3)owner).aumr();
			}
			int num2 = num;
			switch (num2 % 9 + 2)
			{
			case 2:
				kind = CellFormatKind.Diamond;
				break;
			case 3:
				kind = CellFormatKind.Plus;
				break;
			case 4:
				kind = CellFormatKind.Star;
				break;
			case 5:
				kind = CellFormatKind.Triangle;
				break;
			case 6:
				kind = CellFormatKind.Square;
				break;
			case 7:
				kind = CellFormatKind.Circle;
				break;
			case 8:
				kind = CellFormatKind.Picture;
				break;
			case 9:
				kind = CellFormatKind.Dot;
				break;
			case 10:
				kind = CellFormatKind.Dash;
				break;
			}
		}
	}

	/// <summary>
	/// The listed token kinds reset the kind to None. Any other token leaves the builder unchanged.
	/// </summary>
	internal void SetElementType(TokenKind A_0)
	{
		switch (A_0)
		{
		case TokenKind.Kind37:
		case TokenKind.Kind38:
		case TokenKind.Kind39:
			ChangeKind(CellFormatKind.None);
			Refresh();
			break;
		case TokenKind.Kind57:
			ChangeKind(CellFormatKind.None);
			Refresh();
			break;
		case TokenKind.Kind62:
		case TokenKind.Kind64:
			ChangeKind(CellFormatKind.None);
			Refresh();
			break;
		}
	}

	internal DataLabelCollection Shadow()
	{
		if (shadow == null)
		{
			shadow = new DataLabelCollection(state.BuildLocator(), this, FormatGroup.Marker);
		}
		return shadow;
	}

	internal Color FillColor()
	{
		return Fill().argc();
	}

	internal void SetFillColor(Color A_0)
	{
		Fill().arfo(A_0);
		Fill().arfo(ValueKind4.Solid);
		Refresh();
		ResolveAutoKind();
	}

	/// <summary>
	/// This reads the fill without creating it. A missing fill, or any fill type other than None
	/// and Solid, reports Automatic.
	/// </summary>
	internal CellAlignment2 FillState()
	{
		if (fill != null)
		{
			switch (fill.argl())
			{
			case ValueKind4.None:
				return CellAlignment2.None;
			case ValueKind4.Solid:
				if (!fill.arfj.hai())
				{
					return CellAlignment2.Custom;
				}
				return CellAlignment2.Automatic;
			}
		}
		return CellAlignment2.Automatic;
	}

	/// <summary>
	/// Any value other than Automatic and None, such as Custom, becomes a Solid fill.
	/// </summary>
	internal void ApplyFillState(CellAlignment2 A_0)
	{
		switch (A_0)
		{
		case CellAlignment2.Automatic:
			Fill().arfo(ValueKind4.Automatic);
			Fill().arfj.hai(true);
			break;
		case CellAlignment2.None:
			Fill().arfo(ValueKind4.None);
			break;
		default:
			Fill().arfo(ValueKind4.Solid);
			break;
		}
		Refresh();
		ResolveAutoKind();
	}

	internal Color LineColor()
	{
		return Line().orq();
	}

	internal void SetLineColor(Color A_0)
	{
		Line().orr(A_0);
		Line().orp(CellAlignment2.Custom);
		Refresh();
		ResolveAutoKind();
	}

	internal CellAlignment2 LineState()
	{
		return Line().ors();
	}

	internal void SetLineState(CellAlignment2 A_0)
	{
		Line().orp(A_0);
		Refresh();
		ResolveAutoKind();
	}

	/// <summary>
	/// Uses the same mapping as ApplyFillState but without Refresh or ResolveAutoKind. Here
	/// Automatic only sets the flag and leaves the fill type as it was.
	/// </summary>
	internal void ApplyFillMode(CellAlignment2 A_0)
	{
		switch (A_0)
		{
		case CellAlignment2.Automatic:
			Fill().arfj.hai(true);
			break;
		case CellAlignment2.None:
			Fill().arfo(ValueKind4.None);
			break;
		default:
			Fill().arfo(ValueKind4.Solid);
			break;
		}
	}

	/// <summary>
	/// Unlike SetLineState, this neither refreshes nor resolves the kind.
	/// </summary>
	internal void SetLineMode(CellAlignment2 A_0)
	{
		Line().orp(A_0);
	}

	internal object Owner()
	{
		return owner;
	}

	private int fontSize = 5;

	/// <summary>
	/// Only ApplyFontSize clears this flag, so CopyFrom clears it as well.
	/// </summary>
	internal bool isDefaultFontSize = true;
}
