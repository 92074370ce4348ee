/*
 * Represents a defined name inside a formula tree: it either wraps a workbook-level name list
 * (local names) or an extern name entry reached through an extern-sheet index. Requests for its
 * value go through ResolveValue, which parses the name's stored formula bytes, narrows
 * sheet-scoped references and caches the outcome on the evaluation context keyed by the source
 * object. GetResultShape classifies a definition to decide whether that parsed result may be
 * cached. An optional FieldValue child is fed the resolved node. While Update runs on it, the
 * child is detached so that nested calls see no child.
 */
using System.Text;

/// <summary>
/// Formula node that refers to a defined name.
/// </summary>
internal class NameReference : RangeReferenceBase
{
	#region Data

	/// <summary>
	/// Either a RangeList (when m_index &lt;= 0) or a NameEntry (when m_index &gt; 0); every cast
	/// below depends on that pairing.
	/// </summary>
	private object m_source;
	/// <summary>
	/// Encodes which constructor ran: positive is an extern index plus one, negative is minus the
	/// sheet index minus one, zero means no sheet index was given.
	/// </summary>
	private int m_index;
	private MatchSlot m_context;
	private FieldValue m_child;

	#endregion

	#region Constructors

	/// <summary>
	/// A sheetIndex of 0 is stored as -1 and 3 as -4; any value below 0 leaves m_index at 0.
	/// </summary>
	public NameReference(RangeList source, int sheetIndex)
	{
		m_source = source;

		if (sheetIndex > -1)
			m_index = -sheetIndex - 1;
	}

	/// <summary>
	/// An externIndex of 0 is stored as 1, so HasIndex is true and GetEntry(m_index - 1) later
	/// reads entry 0.
	/// </summary>
	public NameReference(NameEntry source, int externIndex)
	{
		m_index = externIndex + 1;
		m_source = source;
	}

	#endregion

	#region Properties

	public bool HasIndex
	{
		get { return m_index > 0; }
	}

	public override TileKind Kind
	{
		get { return TileKind.Name; }
	}

	public override object Source
	{
		get { return m_source; }
	}

	/// <summary>
	/// The code depends only on whether m_index is zero; a name built with a sheet index or an
	/// extern index gets the second code.
	/// </summary>
	public override byte TypeCode
	{
		get
		{
			if (m_index == 0)
				return 35;

			return 57;
		}
	}

	public override MatchSlot Context
	{
		get { return m_context; }
		set { m_context = value; }
	}

	public override FieldValue Child
	{
		get { return m_child; }
	}

	private byte[] FormulaData
	{
		get
		{
			if (m_index > 0)
				return ((NameEntry)m_source).GetFormulaData();

			return ((RangeList)m_source).GetFormulaData();
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// Extern names report a plain value; local names defer to their parsed definition, taken from
	/// the context cache when present.
	/// </summary>
	public override ReferenceKind Evaluate(EvaluationContext context)
	{
		if (HasIndex)
			return ReferenceKind.Value;

		ExpressionNode node = GetDefinition(context);
		if (node != null)
			return node.Evaluate(context);

		return ReferenceKind.Value;
	}

	public override bool SetChild(FieldValue child)
	{
		m_child = child;
		return true;
	}

	/// <summary>
	/// A valid m_context cache short-circuits the work; otherwise the result comes from the child
	/// or from preparing ResolveValue, and is stored back into m_context.
	/// </summary>
	public virtual ExpressionNode Resolve(EvaluationContext context)
	{
		if (m_context != null && m_context.IsValid(context))
			return m_context.GetCached();

		ExpressionNode node;

		if (m_child != null)
		{
			if (m_child.IsStale(context))
			{
				FieldValue child = m_child;
				m_child = null;
				child.Update(Prepare(ResolveValue(context), context), context, true);
				m_child = child;
			}
			node = m_child.GetResult(context);
		}
		else
		{
			node = Prepare(ResolveValue(context), context);
			// Resolving a node that is this name itself would recurse without end, hence the
			// identity check.
			if (node != null && (object)node != (object)this)
				node = node.Resolve(context);
		}

		if (m_context != null)
			m_context.Store(context, node);

		return node;
	}

	/// <summary>
	/// Looks up the context cache first. A cached Empty sentinel stands for a null result, because
	/// null from the cache means "not cached".
	/// </summary>
	public override ExpressionNode ResolveValue(EvaluationContext context)
	{
		if (m_child != null && !m_child.RequiresNode(context))
			return m_child.GetResult(context);

		ExpressionNode node = context.GetCachedNode(m_source);

		if (node != null)
		{
			if ((object)node == (object)MatchSentinels.Empty)
				node = null;
		}
		else
		{
			node = ParseDefinition(context, true);

			// A failed parse is cached as Invalid, so later lookups do not reparse.
			if (node == null)
			{
				node = MatchSentinels.Invalid;
				context.SetCachedNode(m_source, node);
			}
			else if (!context.IsPending(m_source))
			{
				node = ApplyLocalScope(node, context);

				// Shape 0 caches the prepared node (Empty if it prepares to null), shape 1 caches
				// the raw node, shape 2 drops any cache entry because relative references depend
				// on where the name is used.
				switch (GetResultShape(context, node, ReferenceKind.Value))
				{
					case 0:
						node = ApplyLocalScope(Prepare(node, context), context);
						if (node != null)
							context.SetCachedNode(m_source, node);
						else
							context.SetCachedNode(m_source, (ExpressionNode)MatchSentinels.Empty);
						break;
					case 1:
						context.SetCachedNode(m_source, node);
						break;
					case 2:
						context.RemoveCachedNode(m_source);
						break;
				}
			}
		}

		if (m_child != null && m_child.RequiresNode(context))
		{
			if (node != null)
				node = Prepare(node, context);

			// If the node refuses the child, the child is updated with the node instead, again
			// detached during the call.
			if (node == null || !node.SetChild(m_child))
			{
				FieldValue child = m_child;
				m_child = null;
				child.Update(node, context, true);
				m_child = child;
			}
		}

		return node;
	}

	/// <summary>
	/// With a child, the child consumes the node under a name context and its result is returned.
	/// Otherwise operations and functions resolve under a name context, and other nodes resolve
	/// under the caller's context.
	/// </summary>
	private ExpressionNode Prepare(ExpressionNode node, EvaluationContext context)
	{
		if (m_child != null)
		{
			context = CreateNameContext(context);
			FieldValue child = m_child;
			m_child = null;
			child.Update(node, context, false);
			m_child = child;
			return child.GetResult(context);
		}
		if (node == null)
		{
			return null;
		}

		TileKind kind = node.GetNodeKind();
		switch (kind)
		{
			case TileKind.Operation:
			case TileKind.Function:
				context = CreateNameContext(context);
				break;
		}

		node = node.ResolveValue(context);
		return ApplyLocalScope(node, context);
	}

	/// <summary>
	/// Only rewrites a reference node belonging to a sheet-scoped local name. Its sheet entry must
	/// carry 65534 as both first and last index and point at the workbook whose type is Self. A
	/// copied segment is then bound to sheet GetSheetNumber() - 1, and the original segment is left
	/// unchanged.
	/// </summary>
	private ExpressionNode ApplyLocalScope(ExpressionNode node, EvaluationContext context)
	{
		if (node == null)
			return node;

		if (node.GetNodeKind() != TileKind.Reference)
			return node;

		if (HasIndex)
			return node;

		if (((RangeList)m_source).GetSheetNumber() <= 0)
			return node;

		FormulaSegment segment = ((ParentRangeReference)node).GetSegment();
		CellEntry entry = segment.GetSheetEntry();

		if (entry == null)
			return node;

		if (entry.FirstSheetIndex != 65534)
			return node;

		if (entry.LastSheetIndex != 65534)
			return node;

		if (context.GetWorkbook().GetExternalBooks().GetBook((int)entry.SupBookIndex).GetBookType() != ValueType.Self)
			return node;

		segment = new FormulaSegment(segment);
		int sheet = ((RangeList)m_source).GetSheetNumber() - 1;
		segment.SetSheets(context.GetSheetRange(context.GetBookIndex(), sheet, sheet));
		node = new ParentRangeReference(segment);

		return node;
	}

	/// <summary>
	/// The copy is marked with reference and result class 2, this name's source as owner and name
	/// scope, after the child applies its own settings.
	/// </summary>
	private EvaluationContext CreateNameContext(EvaluationContext context)
	{
		EvaluationContext nameContext = new EvaluationContext(context);

		if (m_child != null)
			m_child.ApplyTo(nameContext);

		nameContext.ReferenceClass = 2;
		nameContext.ResultClass = 2;
		nameContext.Owner = m_source;
		nameContext.Scope = ContextScope.Name;
		return nameContext;
	}

	/// <summary>
	/// Unlike ResolveValue, this neither caches nor validates; a cached sentinel is returned as is.
	/// </summary>
	private ExpressionNode GetDefinition(EvaluationContext context)
	{
		ExpressionNode node = context.GetCachedNode(m_source);
		if (node != null)
			return node;

		return new FormulaTokenReader(context).Parse(FormulaData, 0, -1, false);
	}

	public override EvaluationResult Calculate(EvaluationContext context, ReferenceKind mode)
	{
		context = CreateNameContext(context);
		ExpressionNode node = ApplyLocalScope(ResolveValue(context), context);

		if (node == null)
			return new NullReferenceResult((ExpressionNode)null);

		return node.Calculate(context, mode);
	}

	public override ExpressionNode GetItem(int row, int column, EvaluationContext context)
	{
		ExpressionNode node = ResolveValue(context);
		if (node == null)
			return null;

		return node.GetItem(row, column, context);
	}

	/// <summary>
	/// Local names are parsed in full with validation as requested. Extern names read one token
	/// after a 2- or 4-byte header, chosen by HasShortHeader, and decode only the token kinds
	/// listed.
	/// </summary>
	private ExpressionNode ParseDefinition(EvaluationContext context, bool validate)
	{
		byte[] data = FormulaData;

		if (data == null)
			return MatchSentinels.Invalid;

		if (!HasIndex)
			return new FormulaTokenReader(CreateNameContext(context)).Parse(FormulaData, 0, -1, validate);

		// With a short header the token is data[2]; otherwise it is data[4].
		int offset = context.HasShortHeader() ? 2 : 4;
		byte token = data[offset];

		switch (token)
		{
			case 28:
				return TileFactory.CreateError((int)data[offset + 1]);

			case 58:
			case 90:
			case 122:
			{
				FormulaSegment segment = new FormulaSegment();
				// Sheet bounds are read as two little-endian UInt16 values at offsets 1 and 3, and
				// the book comes from the extern-sheet entry m_index - 1.
				segment.SetSheets(context.GetSheetRange(
					(int)context.GetWorkbook().GetExternSheets().GetEntry(m_index - 1).SupBookIndex,
					(int)System.BitConverter.ToUInt16(data, offset + 1),
					(int)System.BitConverter.ToUInt16(data, offset + 3)));
				segment.SetFirstRow((int)System.BitConverter.ToUInt16(data, offset + 5));
				// The mask keeps the low 14 bits of the column word; the upper bits of that word
				// carry the relative-position flags read from data[offset + 8].
				segment.SetFirstColumn(System.BitConverter.ToUInt16(data, offset + 7) & 16383);
				byte flags = data[offset + 8];
				// A cleared bit means absolute: flags 0xC0 makes both row and column relative.
				segment.SetFirstRowAbsolute((flags & 128) == 0);
				segment.SetFirstColumnAbsolute((flags & 64) == 0);
				segment.MakeSingleCell();
				return new ParentRangeReference(segment);
			}

			case 59:
			case 91:
			case 123:
			{
				FormulaSegment segment = new FormulaSegment();
				segment.SetSheets(context.GetSheetRange(
					(int)context.GetWorkbook().GetExternSheets().GetEntry(m_index - 1).SupBookIndex,
					(int)System.BitConverter.ToUInt16(data, offset + 1),
					(int)System.BitConverter.ToUInt16(data, offset + 3)));
				segment.SetFirstRow((int)System.BitConverter.ToUInt16(data, offset + 5));
				segment.SetLastRow((int)System.BitConverter.ToUInt16(data, offset + 7));
				segment.SetFirstColumn(System.BitConverter.ToUInt16(data, offset + 9) & 16383);
				segment.SetLastColumn(System.BitConverter.ToUInt16(data, offset + 11) & 16383);
				byte flags = data[offset + 10];
				segment.SetFirstRowAbsolute((flags & 128) == 0);
				segment.SetFirstColumnAbsolute((flags & 64) == 0);
				flags = data[offset + 12];
				segment.SetLastRowAbsolute((flags & 128) == 0);
				segment.SetLastColumnAbsolute((flags & 64) == 0);
				return new ParentRangeReference(segment);
			}

			case 60:
			case 61:
			case 92:
			case 93:
			case 124:
			case 125:
				return new MatchSentinels(ErrorKind.Reference,
					context.GetWorkbook().GetExternSheets().GetEntry((int)System.BitConverter.ToUInt16(data, offset + 1)));

			default:
				return MatchSentinels.Invalid;
		}
	}

	/// <summary>
	/// Shapes are 0 for a single value, 1 for a multi-valued or array-producing result and 2 when a
	/// relative reference is present. Larger wins, and 2 stops the walk early.
	/// </summary>
	private int GetResultShape(EvaluationContext context, ReferenceKind mode)
	{
		ExpressionNode node = GetDefinition(context);
		if (node == null)
			return 0;

		return GetResultShape(context, node, mode);
	}

	private int GetResultShape(EvaluationContext context, ExpressionNode node, ReferenceKind mode)
	{
		TileKind kind = node.GetNodeKind();

		switch (kind)
		{
			case TileKind.Operation:
			{
				ExpressionBase operation = (ExpressionBase)node;
				ExpressionNode operand = operation.GetLeft();
				int shape = 0;

				if (operand != null)
				{
					shape = System.Math.Max(GetResultShape(context, operand, mode), shape);
					if (shape == 2)
						return shape;
				}

				operand = operation.GetRight();
				if (operand != null)
					shape = System.Math.Max(GetResultShape(context, operand, mode), shape);

				return shape;
			}

			case TileKind.Array:
			{
				if (mode == ReferenceKind.Array)
					return 0;

				ExpressionNode[][] rows = ((ArrayConstant)node).GetRows();
				if (rows.Length > 1)
					return 1;

				// For example a 1x3 array outside array mode has one row of length 3, so it yields
				// 1; a 1x1 array yields 0.
				if (rows[0].Length <= 1)
					return 0;

				return 1;
			}

			case TileKind.Function:
			{
				int shape = 0;
				FunctionCall call = (FunctionCall)node;
				FunctionId id = call.GetFunction().GetId();

				switch (id)
				{
					case FunctionId.Trend:
					case FunctionId.Growth:
					case FunctionId.Rand:
					case FunctionId.RandBetween:
						shape = 1;
						break;
				}

				ParameterInfo parameters = call.GetFunction().GetParameters();
				ExpressionNode[] arguments = call.GetArguments();

				if (arguments == null || arguments.Length <= 0)
					return shape;

				for (int i = 0; i < arguments.Length; i++)
				{
					if (arguments[i] == null)
						continue;

					// Arguments inherit array mode from the caller; otherwise each takes the class
					// its parameter declares.
					ReferenceKind argumentMode = mode == ReferenceKind.Array ? mode : parameters.GetArgumentClass(i);
					shape = System.Math.Max(GetResultShape(context, arguments[i], argumentMode), shape);

					if (shape == 2)
						return shape;
				}

				return shape;
			}

			case TileKind.Name:
				return ((NameReference)node).GetResultShape(context, mode);

			case TileKind.Reference:
			{
				FormulaSegment segment = ((ParentRangeReference)node).GetSegment();

				// Any relative corner makes the definition position-dependent, so shape 2 is
				// returned before size is considered.
				if (!segment.IsFirstRowAbsolute() || !segment.IsFirstColumnAbsolute()
					|| !segment.IsLastRowAbsolute() || !segment.IsLastColumnAbsolute())
					return 2;

				if (mode == ReferenceKind.Array)
					return 0;

				if (segment.GetRowCount() > 1)
					return 1;

				if (segment.GetColumnCount() <= 1)
					return 0;

				return 1;
			}

			default:
				return 0;
		}
	}

	/// <summary>
	/// Extern names get a sheet prefix for local books or a bracketed book name or path for
	/// external books, then the name, quoted when NeedsQuotes asks. Local names get a sheet prefix
	/// only when sheet-scoped.
	/// </summary>
	public override void Format(StringBuilder builder, EvaluationContext context)
	{
		if (m_index > 0)
		{
			NameEntry entry = (NameEntry)m_source;
			ValueType bookType = entry.GetBook().GetBookType();

			if (bookType == ValueType.Local)
			{
				if (context != null)
				{
					CellEntry sheetEntry = context.GetWorkbook().GetExternSheets().GetEntry(m_index - 1);
					FormulaFormatter.AppendExternSheet(context, (int)sheetEntry.SupBookIndex, (int)sheetEntry.FirstSheetIndex,
					                                   (int)sheetEntry.LastSheetIndex, builder);
				}
				builder.Append('!');
			}
			else if (bookType == ValueType.External)
			{
				if (context != null && context.IncludeBookName())
				{
					builder.Append('[');
					builder.Append(context.QuoteName(context.GetWorkbook().GetExternSheets().GetBookName(m_index - 1)));
					builder.Append(']');
				}
				else
				{
					string directory, fileName;
					entry.GetBook().GetPathParts(out directory, out fileName);
					builder.Append(directory);
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 18));
					builder.Append(fileName);
				}
				builder.Append('!');
			}

			if (context == null || !FormulaFormatter.NeedsQuotes(entry.GetName(), context))
			{
				builder.Append(entry.GetName());
				return;
			}

			builder.Append('\'').Append(entry.GetName()).Append('\'');
			return;
		}

		RangeList list = (RangeList)m_source;

		if (list.GetSheetNumber() > 0)
		{
			int sheet = list.GetSheetNumber() - 1;

			if (context == null)
			{
				builder.Append(list.GetWorkbook().GetSheet(sheet).GetName());
				builder.Append('!');
			}
			else if (m_index < 0 || context.SheetIndex != sheet)
			{
				builder.Append(context.QuoteName(context.GetWorkbook().GetSheet(sheet).GetName()));
				builder.Append('!');
			}
		}

		builder.Append(list.GetName());
	}

	/// <summary>
	/// Two name nodes match only when they share the same source object by reference, whichever
	/// constructor made them.
	/// </summary>
	public override bool IsSame(ExpressionNode node)
	{
		if (node.GetNodeKind() != TileKind.Name)
			return false;

		NameReference other = (NameReference)node;
		return m_source == other.m_source;
	}

	#endregion
}
