/*
 * Turns a function call's arguments into ranges so the call can be split into per-row, per-column
 * or per-cell calls. BuildRanges converts each argument into a RangeBase before the base
 * constructor receives them, with special handling for the first argument of Row and Column and
 * the third of HLookup and VLookup. ResolveFor and ResolveAt cut every argument range down to one
 * row or column and build a new group that shares the same function definition. CreateSubset then
 * evaluates each range at one cell to build a fresh ArgumentList.
 */
using System;

internal partial class ElementGroup : CompositeNode
{
	public ElementGroup(ArgumentList list, ParseContext2 parseContext, TextAlignment2 alignment) : base(parseContext, ElementGroup.BuildRanges(list, parseContext, alignment))
	{
		this.context = list.GetTarget();
		this.layout = this.context.GetBody();
		// When this is true, CreateSubset evaluates every argument in Array alignment instead of
		// the alignment the function body declares for that position.
		this.isNested = ArgumentList.IsSatisfied(parseContext, alignment);
		bool flag = true;
		// The public constructor always marks a group as root; groups sliced by ResolveFor or
		// ResolveAt copy the flag from their source.
		this.isRoot = flag;
	}

	private ElementGroup(FunctionDefinition definition, ParseContext2 parseContext, RangeBase[] ranges, bool root) : base(parseContext, ranges)
	{
		this.context = definition;
		this.layout = definition.GetBody();
		this.isRoot = root;
	}

	private static RangeBase[] BuildRanges(ArgumentList list, ParseContext2 parseContext, TextAlignment2 alignment)
	{
		FunctionDefinition definition = list.GetTarget();
		IWorkbookNode[] items = list.GetItems();
		RangeBase[] ranges = new RangeBase[items.Length];
		FunctionId id = definition.GetId();
		// Only these four functions get a pre-built range here, and the loop below skips any slot
		// already filled.
		switch (id)
		{
		case FunctionId.Row:
			ranges[0] = ElementGroup.GetFirstSlice(items[0], parseContext, true);
			break;
		case FunctionId.Column:
			ranges[0] = ElementGroup.GetFirstSlice(items[0], parseContext, false);
			break;
		case FunctionId.HLookup:
			ranges[2] = ElementGroup.GetIndexRange(items[2], parseContext, true);
			break;
		case FunctionId.VLookup:
			ranges[2] = ElementGroup.GetIndexRange(items[2], parseContext, false);
			break;
		}
		EncoderBase body = definition.GetBody();
		bool satisfied = ArgumentList.IsSatisfied(parseContext, alignment);
		for (int i = 0; i < items.Length; i++)
		{
			// A missing argument leaves a null range, which ResolveFor and ResolveAt also pass
			// over.
			if (ranges[i] != null || items[i] == null)
			{
				continue;
			}
			TextAlignment2 itemAlignment = body.GetAlignmentAt(i);
			// Arguments not declared as Array, and Offset or Indirect calls even when they are,
			// become ranges (in Array alignment if the call is satisfied); other Array arguments
			// are wrapped whole.
			if (itemAlignment != TextAlignment2.Array || ElementGroup.IsReferenceFunction(items[i]))
			{
				ranges[i] = items[i].ToRange(parseContext, satisfied ? TextAlignment2.Array : itemAlignment);
			}
			else
			{
				ranges[i] = new ElementWrapper(items[i]);
			}
		}
		return ranges;
	}

	public override TokenKind3 GetKind()
	{
		return TokenKind3.FunctionCall;
	}

	protected override IWorkbookNode CreateSubset(int row, int column, ElementOptions options)
	{
		IWorkbookNode[] array = new IWorkbookNode[this.elements.Length];
		for (int i = 0; i < array.Length; i++)
		{
			// Each argument range is evaluated at (row, column), with the same alignment choice
			// that isNested controls.
			array[i] = FormulaEvaluator7.EvaluateRange(this.elements[i], this.parseContext, this.isNested ? TextAlignment2.Array : this.layout.GetAlignmentAt(i), row, column);
		}
		ArgumentList result = new ArgumentList(this.context);
		result.SetItems(array);
		((ElementSettings)result).ApplyOptions(options);
		return result;
	}

	protected override IWorkbookNode CreateFromNodes(IWorkbookNode[] nodes, ElementOptions options)
	{
		ArgumentList result = new ArgumentList(this.context);
		// A null node array is replaced by one empty array sized to the element count, created
		// once and reused on later calls.
		if (nodes == null)
		{
			if (this.cachedNodes == null)
			{
				this.cachedNodes = new IWorkbookNode[this.elements.Length];
			}
			nodes = this.cachedNodes;
		}
		result.SetItems(nodes);
		((ElementSettings)result).ApplyOptions(options);
		return result;
	}

	public override RangeBase ResolveFor(int index)
	{
		// A single-row group is returned unchanged; otherwise each non-null argument is cut to row
		// index.
		if (this.rowCount == 1)
		{
			return this;
		}
		RangeBase[] array = new RangeBase[this.elements.Length];
		for (int i = 0; i < this.elements.Length; i++)
		{
			if (this.elements[i] != null)
			{
				array[i] = this.elements[i].GetRow(index);
			}
		}
		return new ElementGroup(this.context, this.parseContext, array, this.isRoot) { isNested = this.isNested };
	}

	public override RangeBase ResolveAt(int index)
	{
		// Works like ResolveFor, but slices columns and returns itself when there is only one
		// column.
		if (this.columnCount == 1)
		{
			return this;
		}
		RangeBase[] array = new RangeBase[this.elements.Length];
		for (int i = 0; i < this.elements.Length; i++)
		{
			if (this.elements[i] != null)
			{
				array[i] = this.elements[i].GetColumn(index);
			}
		}
		return new ElementGroup(this.context, this.parseContext, array, this.isRoot) { isNested = this.isNested };
	}

	private static bool IsReferenceFunction(IWorkbookNode node)
	{
		if (node.GetTokenKind() != TokenKind3.FunctionCall)
		{
			return false;
		}
		FunctionId id = ((ArgumentList)node).GetTarget().GetId();
		return id == FunctionId.Offset || id == FunctionId.Indirect;
	}

	/// <summary>
	/// Reads the index argument as a value. For VLookup, a 3×1 range is kept and a 1×3 range
	/// collapses to its top-left cell; HLookup does the reverse. Multi-row, multi-column input
	/// gives a value error, and a missing argument gives a reference error.
	/// </summary>
	private static RangeBase GetIndexRange(IWorkbookNode node, ParseContext2 parseContext, bool horizontal)
	{
		if (node == null)
		{
			return new ElementWrapper(ErrorToken.ReferenceError);
		}
		RangeBase range = node.ToRange(parseContext, TextAlignment2.Value);
		if (range.IsSingleValue())
		{
			return range;
		}
		if (range.GetRowCount() <= 1)
		{
			if (horizontal)
			{
				return range;
			}
			if (range.GetColumnCount() <= 1)
			{
				return range;
			}
			return new ElementWrapper(range.GetCell(0, 0));
		}
		if (range.GetColumnCount() > 1)
		{
			return new ElementWrapper(ErrorToken.ValueError);
		}
		if (!horizontal)
		{
			return range;
		}
		return new ElementWrapper(range.GetCell(0, 0));
	}

	/// <summary>
	/// Reads the argument as a reference and keeps only its first column (Row) or first row
	/// (Column); a missing argument gives a value error.
	/// </summary>
	private static RangeBase GetFirstSlice(IWorkbookNode node, ParseContext2 parseContext, bool takeColumn)
	{
		if (node == null)
		{
			return new ElementWrapper(ErrorToken.ValueError);
		}
		RangeBase range = node.ToRange(parseContext, TextAlignment2.Reference);
		if (takeColumn)
		{
			return range.GetColumn(0);
		}
		return range.GetRow(0);
	}
}
