/*
 * Holds one list-based condition read from an element node: the item selection lists, a function
 * mode, a comparison operator and the value to compare with. The constructor fills every instance
 * field through ReadAttributes, and WriteAttributes writes the same attributes back as
 * space-separated text. EvaluateCondition works on a SmartArtNode and MatchesCondition on a
 * ChartItem2. Both turn Mode into a text value and compare it with AttributeValue, as integers
 * when both parse and otherwise only by equal or not-equal string tests. The five static tables
 * translate between attribute tokens and enum values in both directions.
 */
using System;
using System.Collections;
using Spire.Presentation.Collections;

internal class ListAttributeSerializer : SerializerBase
{
	/// <summary>
	/// Selection names stored as CellMargin values taken from NameTable; EvaluateCondition passes
	/// this list with CodeValues, NumberValues, Offsets and Counts to context.gmn to pick the items
	/// to measure.
	/// </summary>
	internal ArrayList NameItems = new ArrayList();

	internal ArrayList NumberValues = new ArrayList();

	/// <summary>
	/// AlignmentKind values taken from CodeTable; WriteAttributes leaves out Undefined entries.
	/// </summary>
	internal ArrayList CodeValues = new ArrayList();

	internal ArrayList Offsets = new ArrayList();

	internal ArrayList Counts = new ArrayList();

	/// <summary>
	/// One bool per token of its attribute, true unless the token equals one of four fixed strings.
	/// </summary>
	internal ArrayList Flags = new ArrayList();

	/// <summary>
	/// Selects which cell type GetVariableText returns text for; None makes it return null.
	/// </summary>
	internal ItemKind Kind;

	internal ValueKind4 Mode;

	internal string DefaultText = "";

	/// <summary>
	/// Comparison operator applied with the computed function text on the left and AttributeValue
	/// on the right.
	/// </summary>
	internal PropertyLevel Level;

	/// <summary>
	/// Kept as raw text so it can still be compared as a string when it is not an integer.
	/// </summary>
	internal string AttributeValue = "";

	private static readonly NamedIndexList KindTable;

	private static readonly NamedIndexList CodeTable;

	private static readonly NamedIndexList ModeTable;

	private static readonly NamedIndexList LevelTable;

	private static readonly NamedIndexList NameTable;

	/// <summary>
	/// Table sizes are 10, 10, 8, 6 and 13 tokens. The result of aery for a token is cast straight
	/// to an enum, and aerz receives the enum's integer, so enum numbering and token order must
	/// line up.
	/// </summary>
	static ListAttributeSerializer()
	{
		int key = 2;
		KindTable = new NamedIndexList(new string[]
		{
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key)
		});
		CodeTable = new NamedIndexList(new string[]
		{
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key)
		});
		ModeTable = new NamedIndexList(new string[]
		{
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key)
		});
		LevelTable = new NamedIndexList(new string[]
		{
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key)
		});
		NameTable = new NamedIndexList(new string[]
		{
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key)
		});
	}

	/// <summary>
	/// Field initializers run before this body, so the lists already exist when ReadAttributes
	/// clears them.
	/// </summary>
	internal ListAttributeSerializer(ElementNode node)
	{
		ReadAttributes(node);
	}

	/// <summary>
	/// Computes a text value for the node according to Mode, then applies Level against
	/// AttributeValue. Ordered operators throw ValidationException unless both sides are integers;
	/// Equal and NotEqual fall back to exact string comparison.
	/// </summary>
	internal bool EvaluateCondition(SmartArtNode node)
	{
		int key = 13;
		DiagramContext context = node.afds;
		// Count and MaxDepth both work on this selected list; the other modes ignore it.
		ArrayList items = context.gmn(NameItems, CodeValues, NumberValues, Offsets, Counts, node);
		string text = "";
		switch (Mode)
		{
		case ValueKind4.Count:
			text = items.Count.ToString();
			break;
		case ValueKind4.Depth:
			text = node.Level.ToString();
			break;
		case ValueKind4.MaxDepth:
		{
			// Starting at 0 means an empty selection, or one whose levels are all 0 or below,
			// yields "0".
			int maxLevel = 0;
			foreach (NodeData child in items)
			{
				SmartArtNode itemNode = context.gmq(child);
				if (itemNode.Level > maxLevel)
				{
					maxLevel = itemNode.Level;
				}
			}
			text = maxLevel.ToString();
			break;
		}
		case ValueKind4.Position:
			// Position is the one-based index of this node among its parent's afdw() list, found
			// by reference. For example, the third entry gives "3". If the node is absent, text
			// stays empty and the later parse fails.
			for (int index = 0; index < node.Parent.afdw().Count; index++)
			{
				if (ReferenceEquals(node.Parent.afdw()[index], node))
				{
					text = (index + 1).ToString();
					break;
				}
			}
			break;
		case ValueKind4.PositionEven:
			for (int index = 0; index < node.Parent.afdw().Count; index++)
			{
				if (ReferenceEquals(node.Parent.afdw()[index], node))
				{
					// Picks the first of the two strings when the zero-based index is even, so the
					// first child (index 0) takes that branch.
					text = index % 2 == 0 ? TextLineFormatCollection.b("", key) : TextLineFormatCollection.b("", key);
					break;
				}
			}
			break;
		case ValueKind4.PositionOdd:
			for (int index = 0; index < node.Parent.afdw().Count; index++)
			{
				if (ReferenceEquals(node.Parent.afdw()[index], node))
				{
					text = index % 2 != 0 ? TextLineFormatCollection.b("", key) : TextLineFormatCollection.b("", key);
					break;
				}
			}
			break;
		case ValueKind4.ReversePosition:
			for (int index = 0; index < node.Parent.afdw().Count; index++)
			{
				if (ReferenceEquals(node.Parent.afdw()[index], node))
				{
					// Counts from the end: with 4 siblings, index 0 gives "4" and index 3 gives
					// "1".
					text = (node.Parent.afdw().Count - index).ToString();
					break;
				}
			}
			// Used only when the node was not found among its siblings.
			if (text == "")
			{
				text = TextLineFormatCollection.b("", key);
			}
			break;
		case ValueKind4.Variable:
			text = GetVariableText(Kind);
			break;
		}
		int actual = 0;
		int expected = 0;
		bool numeric;
		// Both strings must parse for numeric to be true. Text "3" with AttributeValue "x" is
		// therefore handled as strings.
		try
		{
			actual = int.Parse(text);
			expected = int.Parse(AttributeValue);
			numeric = true;
		}
		catch (FormatException)
		{
			numeric = false;
		}
		bool result = false;
		switch (Level)
		{
		case PropertyLevel.Equal:
			result = numeric ? actual == expected : string.Equals(text, AttributeValue);
			break;
		case PropertyLevel.GreaterThan:
			if (!numeric)
			{
				throw new ValidationException(TextLineFormatCollection.b("", key));
			}
			result = actual > expected;
			break;
		case PropertyLevel.GreaterThanOrEqual:
			if (!numeric)
			{
				throw new ValidationException(TextLineFormatCollection.b("", key));
			}
			result = actual >= expected;
			break;
		case PropertyLevel.LessThan:
			if (!numeric)
			{
				throw new ValidationException(TextLineFormatCollection.b("", key));
			}
			result = actual < expected;
			break;
		case PropertyLevel.LessThanOrEqual:
			if (!numeric)
			{
				throw new ValidationException(TextLineFormatCollection.b("", key));
			}
			result = actual <= expected;
			break;
		case PropertyLevel.NotEqual:
			result = numeric ? actual != expected : !string.Equals(text, AttributeValue);
			break;
		}
		return result;
	}

	/// <summary>
	/// Walks up the owner chain through edb.asmk. In each TextStyleSerializer owner it scans Codec
	/// in order and returns the string of the first cell whose type matches kind. It returns null
	/// when kind is None or when no owner holds a match.
	/// </summary>
	private string GetVariableText(ItemKind kind)
	{
		if (kind == ItemKind.None)
		{
			return null;
		}
		ElementBase2 owner = edb.asmk;
		while (owner != null)
		{
			TextStyleSerializer styles = (object)owner as TextStyleSerializer;
			if (styles != null)
			{
				foreach (Cell3 cell in styles.Codec)
				{
					if (cell is Run2 && kind == ItemKind.Run)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
					if (cell is ShapeElement5 && kind == ItemKind.Shape)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
					if (cell is TableElement && kind == ItemKind.Table)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
					if (cell is HyperlinkElement && kind == ItemKind.Hyperlink)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
					if (cell is FieldElement && kind == ItemKind.Field)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
					if (cell is GroupElement && kind == ItemKind.Group)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
					if (cell is ImageElement && kind == ItemKind.Image)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
					if (cell is LineBreak && kind == ItemKind.LineBreak)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
					if (cell is Paragraph3 && kind == ItemKind.Paragraph)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
				}
			}
			// Moving to the owner's own owner ends the loop once a null is reached.
			owner = owner.edb.asmk;
		}
		return null;
	}

	/// <summary>
	/// Reads the three enum fields through their tables, then the comparison value and default
	/// text, then rebuilds each list from its own space-separated attribute. The base class reads
	/// its part last.
	/// </summary>
	internal override void ReadAttributes(ElementNode node)
	{
		int key = 4;
		Kind = (ItemKind)node.dcg(KindTable, TextLineFormatCollection.b("", key), "", 0);
		Mode = (ValueKind4)node.dcg(ModeTable, TextLineFormatCollection.b("", key), "", 0);
		Level = (PropertyLevel)node.dcg(LevelTable, TextLineFormatCollection.b("", key), "", 0);
		AttributeValue = node.GetAttribute(TextLineFormatCollection.b("", key), "");
		DefaultText = node.dcg(TextLineFormatCollection.b("", key), "", "");
		// Each list is cleared before refilling, so reading the same object twice does not
		// duplicate entries.
		NameItems.Clear();
		// Splitting on single spaces yields empty parts for doubled or edge spaces; the length
		// check skips them.
		foreach (string part in node.dcg(TextLineFormatCollection.b("", key), "", "").Split(' '))
		{
			if (part.Length != 0)
			{
				NameItems.Add((CellMargin)NameTable.aery(part));
			}
		}
		CodeValues.Clear();
		foreach (string part in node.dcg(TextLineFormatCollection.b("", key), "", "").Split(' '))
		{
			if (part.Length != 0)
			{
				CodeValues.Add((AlignmentKind)CodeTable.aery(part));
			}
		}
		NumberValues.Clear();
		foreach (string part in node.dcg(TextLineFormatCollection.b("", key), "", "").Split(' '))
		{
			if (part.Length != 0)
			{
				// int.Parse throws FormatException on any non-integer token, which aborts the
				// whole read.
				NumberValues.Add(int.Parse(part));
			}
		}
		Offsets.Clear();
		foreach (string part in node.dcg(TextLineFormatCollection.b("", key), "", "").Split(' '))
		{
			if (part.Length != 0)
			{
				Offsets.Add(int.Parse(part));
			}
		}
		Counts.Clear();
		foreach (string part in node.dcg(TextLineFormatCollection.b("", key), "", "").Split(' '))
		{
			if (part.Length != 0)
			{
				Counts.Add(int.Parse(part));
			}
		}
		Flags.Clear();
		foreach (string part in node.dcg(TextLineFormatCollection.b("", key), "", "").Split(' '))
		{
			if (part.Length != 0)
			{
				// Any token other than the four listed strings counts as true, including unknown
				// ones.
				bool flag = true;
				if (part == TextLineFormatCollection.b("", key) || part == TextLineFormatCollection.b("", key) || part == TextLineFormatCollection.b("", key) || part == TextLineFormatCollection.b("", key))
				{
					flag = false;
				}
				Flags.Add(flag);
			}
		}
		base.pwb(node);
	}

	/// <summary>
	/// Writes each field back using the same tables and list attributes that ReadAttributes reads,
	/// finishing with the base class.
	/// </summary>
	internal override void WriteAttributes(ElementNode node)
	{
		int key = 10;
		node.dcg(TextLineFormatCollection.b("", key), "", DefaultText, "");
		string text = "";
		foreach (CellMargin item in NameItems)
		{
			text = text + NameTable.aerz((int)item) + ' ';
		}
		// Each loop appends a space after every item; Trim removes the last one, and an empty list
		// writes "".
		text = text.Trim();
		node.dcg(TextLineFormatCollection.b("", key), "", text, "");
		text = "";
		foreach (AlignmentKind item in CodeValues)
		{
			if (item != AlignmentKind.Undefined)
			{
				text = text + CodeTable.aerz((int)item) + ' ';
			}
		}
		text = text.Trim();
		node.dcg(TextLineFormatCollection.b("", key), "", text, "");
		node.dch(ModeTable, TextLineFormatCollection.b("", key), "", (int)Mode);
		node.dch(LevelTable, TextLineFormatCollection.b("", key), "", (int)Level);
		node.SetAttribute(TextLineFormatCollection.b("", key), AttributeValue);
		node.dcg(KindTable, TextLineFormatCollection.b("", key), "", (int)Kind, 0);
		text = "";
		foreach (int value in NumberValues)
		{
			text = text + value.ToString() + ' ';
		}
		text = text.Trim();
		node.dcg(TextLineFormatCollection.b("", key), "", text, "");
		text = "";
		foreach (int value in Offsets)
		{
			text = text + value.ToString() + ' ';
		}
		text = text.Trim();
		node.dcg(TextLineFormatCollection.b("", key), "", text, "");
		text = "";
		foreach (int value in Counts)
		{
			text = text + value.ToString() + ' ';
		}
		text = text.Trim();
		node.dcg(TextLineFormatCollection.b("", key), "", text, "");
		text = "";
		foreach (bool flag in Flags)
		{
			// Flags are written as one of two fixed strings. A false flag read from any of the
			// four false tokens therefore comes back as a single form.
			text = text + (flag ? TextLineFormatCollection.b("", key) : TextLineFormatCollection.b("", key)) + ' ';
		}
		text = text.Trim();
		node.dcg(TextLineFormatCollection.b("", key), "", text, "");
		base.__n5feceb66ffc86f38d952786c(node);
	}

	/// <summary>
	/// Same operator logic as EvaluateCondition, but parsing uses TryParse and errors raise
	/// ConditionException. A null or non-integer function value makes numeric false.
	/// </summary>
	internal bool MatchesCondition(ChartItem2 item)
	{
		int key = 5;
		string text = GetFunctionValue(item);
		int expected = 0;
		int actual;
		bool numeric = int.TryParse(text, out actual);
		if (numeric)
		{
			// Runs only when the function value parsed. A non-integer AttributeValue leaves
			// expected at 0 while numeric stays true. For example, text "3" against "abc" compares
			// 3 with 0.
			int.TryParse(AttributeValue, out expected);
		}
		bool result = false;
		switch (Level)
		{
		case PropertyLevel.Equal:
			result = numeric ? actual == expected : string.Equals(text, AttributeValue);
			break;
		case PropertyLevel.GreaterThan:
			if (!numeric)
			{
				throw new ConditionException(TextLineFormatCollection.b("", key));
			}
			result = actual > expected;
			break;
		case PropertyLevel.GreaterThanOrEqual:
			if (!numeric)
			{
				throw new ConditionException(TextLineFormatCollection.b("", key));
			}
			result = actual >= expected;
			break;
		case PropertyLevel.LessThan:
			if (!numeric)
			{
				throw new ConditionException(TextLineFormatCollection.b("", key));
			}
			result = actual < expected;
			break;
		case PropertyLevel.LessThanOrEqual:
			if (!numeric)
			{
				throw new ConditionException(TextLineFormatCollection.b("", key));
			}
			result = actual <= expected;
			break;
		case PropertyLevel.NotEqual:
			result = numeric ? actual != expected : !string.Equals(text, AttributeValue);
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps Mode to text for a chart item using its own accessors: efl for the related items, efq
	/// for depth, efs for position and eft for reverse position.
	/// </summary>
	private string GetFunctionValue(ChartItem2 item)
	{
		int key = 12;
		string text = string.Empty;
		switch (Mode)
		{
		case ValueKind4.Count:
			// Count and MaxDepth both use the collection returned by efl(this, false).
			text = item.efl(this, false).Count.ToString();
			break;
		case ValueKind4.Depth:
			text = item.efq().ToString();
			break;
		case ValueKind4.MaxDepth:
		{
			// As in EvaluateCondition, starting at 0 makes an empty collection yield "0".
			int maxLevel = 0;
			Geometry related = item.efl(this, false);
			foreach (ChartItem2 relatedItem in related)
			{
				if (relatedItem.efq() > maxLevel)
				{
					maxLevel = relatedItem.efq();
				}
			}
			text = maxLevel.ToString();
			break;
		}
		case ValueKind4.Position:
			text = item.efs().ToString();
			break;
		case ValueKind4.PositionEven:
			// The parity test runs on efs() minus 1, so efs() returning 1 takes the same branch as
			// index 0 in EvaluateCondition.
			text = (item.efs() - 1) % 2 == 0 ? TextLineFormatCollection.b("", key) : TextLineFormatCollection.b("", key);
			break;
		case ValueKind4.PositionOdd:
			text = (item.efs() - 1) % 2 != 0 ? TextLineFormatCollection.b("", key) : TextLineFormatCollection.b("", key);
			break;
		case ValueKind4.ReversePosition:
			text = item.eft().ToString();
			break;
		case ValueKind4.Variable:
			text = GetVariableText();
			break;
		}
		return text;
	}

	/// <summary>
	/// Same search as GetVariableText(ItemKind) but uses the Kind field directly. It returns the
	/// first matching cell's string from the nearest TextStyleSerializer owner that has one,
	/// otherwise null.
	/// </summary>
	private string GetVariableText()
	{
		if (Kind == ItemKind.None)
		{
			return null;
		}
		ElementBase2 owner = edb.asmk;
		while (owner != null)
		{
			TextStyleSerializer styles = (object)owner as TextStyleSerializer;
			if (styles != null)
			{
				foreach (Cell3 cell in styles.Codec)
				{
					if (cell is Run2 && Kind == ItemKind.Run)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
					if (cell is ShapeElement5 && Kind == ItemKind.Shape)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
					if (cell is TableElement && Kind == ItemKind.Table)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
					if (cell is HyperlinkElement && Kind == ItemKind.Hyperlink)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
					if (cell is FieldElement && Kind == ItemKind.Field)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
					if (cell is GroupElement && Kind == ItemKind.Group)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
					if (cell is ImageElement && Kind == ItemKind.Image)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
					if (cell is LineBreak && Kind == ItemKind.LineBreak)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
					if (cell is Paragraph3 && Kind == ItemKind.Paragraph)
					{
						return cell.__n5feceb66ffc86f38d952786c();
					}
				}
			}
			owner = owner.edb.asmk;
		}
		return null;
	}
}
