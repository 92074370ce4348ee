internal partial class CellValue2
{

	/// <summary>
	/// Position passed to the constructor. GetOrder falls back to it while no explicit order is
	/// set, and CopyFrom overwrites it with the source's value.
	/// </summary>
	private int index;

	private GridSpec gridSpec;

	private Node node;

	internal spr1787 notes;

	/// <summary>
	/// -1 means no explicit order. GetOrder then returns the index instead.
	/// </summary>
	private int order = -1;

	private RecordList records;

	/// <summary>
	/// Holds null, a plain string or a byte array. GetValueText renders each of these, and any
	/// other type reads back as an empty string.
	/// </summary>
	private object content;

	internal string text;

	private string label = "";

	private RangeDataSource valuesFormula;

	private RangeDataSource categoryFormula;

	private RangeDataSource sizeFormula;

	private belsarel79 items;

	internal int state;

	private ChartNode chartNode;

	private CellKey cellKey;

	private bool valuesChanged;

	private CellFormatRecord primaryFormat;

	private CellFormatRecord secondaryFormat;

	private bool enabled = true;

	private bool filtered;

	private bool custom;

	private bool pending;

	/// <summary>
	/// Starts at -1 and is carried over unchanged by CopyFrom.
	/// </summary>
	internal int sourceIndex = -1;

	private CellRange5 range;

	private BorderInfo borderInfo;

	private CanvasNode dataCanvas;

	private CanvasNode seriesCanvas;

	public int GetIndex()
	{
		return index;
	}

	public void SetIndex(int newIndex)
	{
		index = newIndex;
	}

	/// <summary>
	/// Example: with order still -1 and index 3, the result is 3. After SetOrder(7) it is 7
	/// whatever the index.
	/// </summary>
	internal int GetOrder()
	{
		if (order == -1)
		{
			return GetIndex();
		}
		return order;
	}

	internal void SetOrder(int newOrder)
	{
		order = newOrder;
	}

	/// <summary>
	/// Works on the record's current slot from GetPosition, not on its index. A negative offset
	/// clamps the target at 0: position 2 with offset -5 gives to = -3, then 0, passed to
	/// records.ajos. Otherwise end is start + offset + 1, capped at Count - 1: start 1, offset 1,
	/// Count 5 gives 3. An offset of 0 still passes start + 1.
	/// </summary>
	public void Move(int offset)
	{
		if (offset < 0)
		{
			int from = GetPosition();
			int to = GetPosition() + offset;
			if (to < 0)
			{
				to = 0;
			}
			records.ajos(from, to);
			return;
		}
		int start = GetPosition();
		int end = start + offset + 1;
		if (end >= records.Count)
		{
			end = records.Count - 1;
		}
		records.ajot(start, end);
	}

	/// <summary>
	/// Created on first request. GetGridSpecOrNull never creates one, and ResetGridSpec drops it so
	/// the next call here builds a fresh one. SetKind relies on that reset.
	/// </summary>
	public GridSpec GetGridSpec()
	{
		if (gridSpec == null)
		{
			gridSpec = new GridSpec(this);
		}
		return gridSpec;
	}

	internal GridSpec GetGridSpecOrNull()
	{
		return gridSpec;
	}

	internal void ResetGridSpec()
	{
		gridSpec = null;
	}

	/// <summary>
	/// Goes through GetNode, so reading the fill creates the node if it is missing. GetFillOrNull
	/// below leaves a missing node alone.
	/// </summary>
	public AreaFill GetFill()
	{
		return GetNode().ojp();
	}

	internal AreaFill GetFillOrNull()
	{
		if (node == null)
		{
			return null;
		}
		return node.ojs();
	}

	public BorderInfo GetBorder()
	{
		return GetNode().ojq();
	}

	public BorderInfo GetOutline()
	{
		return GetNode().ojq();
	}

	internal BorderInfo GetBorderOrNull()
	{
		if (node == null)
		{
			return null;
		}
		return node.ojr();
	}

	/// <summary>
	/// Creates the node lazily. When the shared cell key's ajqm returns a value, it is passed to
	/// node.ojj straight after construction. Every public getter that calls GetNode (fill, border,
	/// format, line style, colours) therefore materialises a per-record node.
	/// </summary>
	internal Node GetNode()
	{
		if (node == null)
		{
			node = new Node(this);
			if (cellKey.ajqm() != null)
			{
				node.ojj(cellKey.ajqm());
			}
		}
		return node;
	}

	internal void SetNode(Node newNode)
	{
		node = newNode;
	}

	internal Node GetNodeOrNull()
	{
		return node;
	}

	/// <summary>
	/// The index comes from position and the owning list is kept for every later lookup (rows,
	/// worksheet, renderer). Only the notes object is created here; the node, grid spec and formats
	/// all wait for first use.
	/// </summary>
	internal CellValue2(RowCollection rows, RecordList owner, int position)
	{
		index = position;
		records = owner;
		notes = new spr1787();
	}

	internal RecordList GetRecords()
	{
		return records;
	}

	internal RowCollection GetRows()
	{
		return records.ajos();
	}

	internal WorksheetRecord GetWorksheet()
	{
		return records.ajor();
	}

	/// <summary>
	/// Strings are returned as they are and null yields "". A byte array is rendered through the
	/// rows' sqy().ansp with -1, -1 and 0, 0 arguments. Any other content type yields "".
	/// </summary>
	public string GetValueText()
	{
		if (content is string)
		{
			return (string)content;
		}
		if (content == null)
		{
			return "";
		}
		if (!(content is byte[]))
		{
			return "";
		}
		byte[] bytes = (byte[])content;
		return GetRows().sqy().ansp(-1, -1, bytes, 0, 0, false);
	}

	/// <summary>
	/// text is cleared first, so only the empty-input branch leaves it non-null (as ""). Input is
	/// trimmed: "  =A1 " becomes "A1" after the leading '=' is removed and is built into a
	/// RangeDataSource, whose result replaces content. Text without '=' is stored trimmed. Null
	/// input clears content entirely.
	/// </summary>
	public void SetValueText(string newText)
	{
		text = null;
		if (newText == null)
		{
			content = null;
			return;
		}
		string trimmed = newText.Trim();
		if (trimmed == "")
		{
			content = "";
			text = "";
		}
		else if (trimmed[0] == '=')
		{
			trimmed = trimmed.Substring(1);
			RangeDataSource formula = WriterFactory.Create(GetRows(), GetWorksheet(), trimmed);
			content = formula.__n4b227777d4dd1fc61c6f884f();
		}
		else
		{
			content = trimmed;
		}
	}

	internal void SetContent(object newContent)
	{
		content = newContent;
	}

	internal object GetContent()
	{
		return content;
	}

	public string GetLabel()
	{
		return label;
	}

	internal void SetLabel(string newLabel)
	{
		label = newLabel;
	}

	/// <summary>
	/// Returns 0 when no values formula is set, rather than failing.
	/// </summary>
	public int GetValueCount()
	{
		if (valuesFormula == null)
		{
			return 0;
		}
		return valuesFormula.__n19581e27de7ced00ff1ce50b();
	}

	/// <summary>
	/// Expects valuesFormula to be non-null; unlike its neighbours there is no null branch here.
	/// </summary>
	public bool HasDistinctBounds()
	{
		return valuesFormula.__n4fc82b26aecb47d2868c4efb() != valuesFormula.__n3fdba35f04dc8c462986c992();
	}

	public string GetValuesFormula()
	{
		if (valuesFormula == null)
		{
			return null;
		}
		return valuesFormula.__ne7f6c011776e8db7cd330b54();
	}

	/// <summary>
	/// Only a non-empty normalised formula sets valuesChanged and notifies an existing grid spec
	/// through jyi. Clearing the formula leaves valuesChanged as it was.
	/// </summary>
	public void SetValuesFormula(string formulaText)
	{
		string formula = NormalizeFormula(formulaText);
		if (formula != null && !(formula == ""))
		{
			valuesFormula = WriterFactory.Create(GetRows(), GetWorksheet(), formula);
			valuesChanged = true;
			if (gridSpec != null)
			{
				gridSpec.jyi();
			}
		}
		else
		{
			valuesFormula = null;
		}
	}

	/// <summary>
	/// Trims, then removes one leading '='. Empty results become null: " = " trims to "=", strips
	/// to "" and returns null. Only the first '=' goes, so "==A" yields "=A". Trimming happens
	/// before the strip, so "= A1" keeps its inner space as " A1".
	/// </summary>
	private string NormalizeFormula(string formulaText)
	{
		if (formulaText == null)
		{
			return null;
		}
		formulaText = formulaText.Trim();
		if (formulaText == "")
		{
			return null;
		}
		if (formulaText[0] == '=')
		{
			formulaText = formulaText.Substring(1);
		}
		if (formulaText == "")
		{
			return null;
		}
		return formulaText;
	}

	internal RangeDataSource GetValuesCell()
	{
		return valuesFormula;
	}

	internal void SetValuesCell(RangeDataSource cell)
	{
		valuesFormula = cell;
	}

	public string GetCategoryFormula()
	{
		if (categoryFormula == null)
		{
			return null;
		}
		return categoryFormula.__ne7f6c011776e8db7cd330b54();
	}

	/// <summary>
	/// Same normalisation as the values formula, but setting a category formula neither flags
	/// valuesChanged nor touches the grid spec.
	/// </summary>
	public void SetCategoryFormula(string formulaText)
	{
		string formula = NormalizeFormula(formulaText);
		if (formula == null || formula == "")
		{
			categoryFormula = null;
		}
		else
		{
			categoryFormula = WriterFactory.Create(GetRows(), GetWorksheet(), formula);
		}
	}

	internal RangeDataSource GetCategoryCell()
	{
		return categoryFormula;
	}

	internal void SetCategoryCell(RangeDataSource cell)
	{
		categoryFormula = cell;
	}

	public string GetSizeFormula()
	{
		if (sizeFormula == null)
		{
			return null;
		}
		return sizeFormula.__ne7f6c011776e8db7cd330b54();
	}

	public void SetSizeFormula(string formulaText)
	{
		string formula = NormalizeFormula(formulaText);
		if (formula == null || formula == "")
		{
			sizeFormula = null;
			return;
		}
		sizeFormula = WriterFactory.Create(GetRows(), GetWorksheet(), formula);
	}

	internal RangeDataSource GetSizeCell()
	{
		return sizeFormula;
	}

	internal void SetSizeCell(RangeDataSource cell)
	{
		sizeFormula = cell;
	}

	/// <summary>
	/// Created on first request. GetItemsOrNull lets callers test for items without creating them.
	/// </summary>
	public belsarel79 GetItems()
	{
		if (items == null)
		{
			items = new belsarel79(this);
		}
		return items;
	}

	internal belsarel79 GetItemsOrNull()
	{
		return items;
	}

	/// <summary>
	/// A per-record node overrides the shared key only when node.ojy() reports true. Otherwise the
	/// answer comes from the cell key, and false is returned when the key's ajqo is null.
	/// </summary>
	public bool IsSmoothed()
	{
		if (node != null && node.ojy())
		{
			return GetNode().ojx();
		}
		if (cellKey.ajqo() == null)
		{
			return false;
		}
		return cellKey.ajqm().ojx();
	}

	public void SetSmoothed(bool smoothed)
	{
		GetNode().ojs(smoothed);
	}

	/// <summary>
	/// Returns false without creating a node, so a query alone never adds per-record state.
	/// </summary>
	public bool HasShadow()
	{
		if (node == null)
		{
			return false;
		}
		return GetNode().okb();
	}

	public void SetShadow(bool shadow)
	{
		GetNode().okc(shadow);
	}

	/// <summary>
	/// Only kinds accepted by ColorGroup.alji(kind) can vary colours; for others both this getter
	/// and SetVaryColors do nothing. The node's value wins when node.oka() is true, then the key's,
	/// else false.
	/// </summary>
	public bool GetVaryColors()
	{
		if (!ColorGroup.alji(GetKind()))
		{
			return false;
		}
		if (node != null && node.oka())
		{
			return GetNode().ojz();
		}
		if (cellKey.ajqm() == null)
		{
			return false;
		}
		return cellKey.ajqm().ojz();
	}

	public void SetVaryColors(bool vary)
	{
		if (ColorGroup.alji(GetKind()))
		{
			GetNode().ojm(vary);
		}
	}

	/// <summary>
	/// Kinds rejected by ColorGroup.aljl always report None, and SetBorderKind ignores them. An
	/// existing node is consulted before the shared key.
	/// </summary>
	public BorderKind2 GetBorderKind()
	{
		if (!ColorGroup.aljl(GetKind()))
		{
			return BorderKind2.None;
		}
		if (node != null)
		{
			return GetNode().ojn();
		}
		if (cellKey.ajqm() != null)
		{
			return cellKey.ajqm().ojn();
		}
		return BorderKind2.None;
	}

	public void SetBorderKind(BorderKind2 kind)
	{
		if (ColorGroup.aljl(GetKind()))
		{
			GetNode().ojl(kind);
		}
	}

	/// <summary>
	/// Unlike SetBorderKind, this skips the kind check and writes straight to the node through ojj.
	/// </summary>
	internal void ApplyBorderKind(BorderKind2 kind)
	{
		GetNode().ojj(kind);
	}

	public BorderKind2 GetBorderStyle()
	{
		return GetBorderKind();
	}

	public void SetBorderStyle(BorderKind2 kind)
	{
		SetBorderKind(kind);
	}

	/// <summary>
	/// Rebinds the cell key through renderState.mbt using the source key's ajqv value. Node,
	/// formats and formulas are rebuilt only when the source has them, so the target keeps its own
	/// where the source has none; chartNode is the one exception and is cleared. String content is
	/// assigned as is. Byte-array content is loaded into a source-side RangeDataSource and
	/// re-created against this record's rows and worksheet with the copy context. borderInfo is
	/// assigned by reference. Label, order, custom, pending, range, notes and the series canvas are
	/// not touched.
	/// </summary>
	internal void CopyFrom(CellValue2 source, CopyContext context)
	{
		SetCellKey(records.ajow().renderState.mbt(source.GetCellKey().ajqv()));
		if (source.node != null)
		{
			node = new Node(this);
			node.ojj(source.node);
		}
		if (source.primaryFormat != null)
		{
			GetPrimaryFormat().apzk(source.GetPrimaryFormat());
		}
		if (source.secondaryFormat != null)
		{
			GetSecondaryFormat().apzk(source.GetSecondaryFormat());
		}
		if (source.content != null)
		{
			text = source.text;
			if (source.content is string)
			{
				content = source.content;
			}
			else if (source.content is byte[])
			{
				RangeDataSource original = WriterFactory.Create(source.GetRows(), source.GetWorksheet());
				original.__n5feceb66ffc86f38d952786c((byte[])source.content);
				RangeDataSource copy = WriterFactory.Create(GetRows(), GetWorksheet());
				copy.__n5feceb66ffc86f38d952786c(original, source.GetWorksheet().GetItemCount(), context);
				content = copy.__n4b227777d4dd1fc61c6f884f();
			}
		}
		// Each formula is rebuilt against this record's worksheet, passing its item count and the
		// copy context, instead of reusing the source object.
		if (source.valuesFormula != null)
		{
			valuesFormula = WriterFactory.Create(GetRows(), GetWorksheet());
			valuesFormula.__n5feceb66ffc86f38d952786c(source.valuesFormula, GetWorksheet().GetItemCount(), context);
		}
		if (source.categoryFormula != null)
		{
			categoryFormula = WriterFactory.Create(GetRows(), GetWorksheet());
			categoryFormula.__n5feceb66ffc86f38d952786c(source.categoryFormula, GetWorksheet().GetItemCount(), context);
		}
		if (source.sizeFormula != null)
		{
			sizeFormula = WriterFactory.Create(GetRows(), GetWorksheet());
			sizeFormula.__n5feceb66ffc86f38d952786c(source.sizeFormula, GetWorksheet().GetItemCount(), context);
		}
		if (source.chartNode != null)
		{
			if (chartNode == null)
			{
				chartNode = new ChartNode(this, GetRecords().ajow());
			}
			chartNode.aczx(source.chartNode);
		}
		else
		{
			chartNode = null;
		}
		// A grid spec is copied only when the source's jyj() is non-zero, and items only when the
		// source list is non-empty, so empty sources create no objects here.
		if (source.gridSpec != null && source.gridSpec.jyj() != 0)
		{
			GetGridSpec().jyh(source.gridSpec);
		}
		if (source.items != null && source.items.Count != 0)
		{
			GetItems().hac(source.GetItems());
		}
		index = source.index;
		valuesChanged = source.valuesChanged;
		enabled = source.enabled;
		borderInfo = source.borderInfo;
		// The copied canvas is built with PointsCopy rather than the Points kind used by
		// GetDataCanvas.
		if (source.dataCanvas != null)
		{
			dataCanvas = new CanvasNode(cellKey.ajqj().mbt(), (object)this, CanvasKind.PointsCopy);
			dataCanvas.fjs(source.dataCanvas);
		}
		filtered = source.filtered;
		sourceIndex = source.sourceIndex;
	}

	public ChartNode GetChartNode()
	{
		if (chartNode == null)
		{
			chartNode = new ChartNode(this, GetRecords().ajow());
		}
		return chartNode;
	}

	internal ChartNode GetChartNodeOrNull()
	{
		return chartNode;
	}

	internal int GetKeyIndex()
	{
		return cellKey.ajqv();
	}

	/// <summary>
	/// The kind lives on the cell key, which can be shared by several records, as the search loops
	/// in SetKind and SetSecondary show.
	/// </summary>
	public RecordKind2 GetKind()
	{
		return cellKey.ajqt();
	}

	/// <summary>
	/// Checks run in a fixed order, and the first match decides. An unchanged kind does nothing. A
	/// sole record, a new kind in the aljl group, or a renderer whose current colour mode is in
	/// that group changes the renderer-wide colour mode. aljh(kind) throws. Scatter-to-scatter
	/// switches only adjust border flag, smoothing and line style without changing the key.
	/// </summary>
	public void SetKind(RecordKind2 kind)
	{
		if (cellKey.ajqt() == kind)
		{
			return;
		}
		SheetRenderer2 renderer = records.ajow();
		if (records.Count == 1)
		{
			renderer.SetColorMode(kind);
			return;
		}
		if (ColorGroup.aljl(kind))
		{
			renderer.SetColorMode(kind);
			return;
		}
		if (ColorGroup.aljl(renderer.ColorModeValue()))
		{
			renderer.SetColorMode(kind);
			return;
		}
		if (ColorGroup.aljh(kind))
		{
			throw new FormulaException(ErrorCode3.General, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		}
		if (ColorGroup.alju(kind) && ColorGroup.alju(cellKey.ajqt()))
		{
			switch (kind)
			{
			case RecordKind2.ScatterMarkers:
				GetBorder().apyu(false);
				SetLineStyle(LineStyle2.Auto);
				return;
			case RecordKind2.ScatterSmooth:
				GetBorder().apyu(true);
				SetSmoothed(true);
				SetLineStyle(LineStyle2.None);
				return;
			case RecordKind2.ScatterSmoothMarkers:
				GetBorder().apyu(true);
				SetSmoothed(true);
				SetLineStyle(LineStyle2.Auto);
				return;
			case RecordKind2.ScatterStraightMarkers:
				GetBorder().apyu(true);
				SetSmoothed(false);
				SetLineStyle(LineStyle2.Auto);
				return;
			case RecordKind2.ScatterStraight:
				GetBorder().apyu(true);
				SetSmoothed(false);
				SetLineStyle(LineStyle2.Auto);
				return;
			default:
				return;
			}
		}
		// Switching between a plot kind and its marker variant only turns the line style on or
		// off. Other pairs in this group break out and continue to the general path below.
		if (ColorGroup.aljx(kind))
		{
			switch (kind)
			{
			case RecordKind2.PlotMarkers:
				if (cellKey.ajqt() == RecordKind2.Plot)
				{
					SetLineStyle(LineStyle2.Auto);
					return;
				}
				break;
			case RecordKind2.PlotStackedMarkers:
				if (cellKey.ajqt() == RecordKind2.PlotStacked)
				{
					SetLineStyle(LineStyle2.Auto);
					return;
				}
				break;
			case RecordKind2.PlotFullStackedMarkers:
				if (cellKey.ajqt() == RecordKind2.PlotFullStacked)
				{
					SetLineStyle(LineStyle2.Auto);
					return;
				}
				break;
			case RecordKind2.Plot:
				if (cellKey.ajqt() == RecordKind2.PlotMarkers)
				{
					SetLineStyle(LineStyle2.None);
					return;
				}
				break;
			case RecordKind2.PlotStacked:
				if (cellKey.ajqt() == RecordKind2.PlotStackedMarkers)
				{
					SetLineStyle(LineStyle2.None);
					return;
				}
				break;
			case RecordKind2.PlotFullStacked:
				if (cellKey.ajqt() == RecordKind2.PlotFullStackedMarkers)
				{
					SetLineStyle(LineStyle2.None);
					return;
				}
				break;
			}
		}
		// For spoke keys, switching to plain Spoke, or from Spoke to a marker or filled variant,
		// rewrites the key's kind in place. Plain Spoke still continues to the general path
		// afterwards.
		if (ColorGroup.aljg(cellKey.ajqt()))
		{
			switch (kind)
			{
			case RecordKind2.SpokeMarkers:
				switch (cellKey.ajqt())
				{
				case RecordKind2.SpokeFilled:
					GetFill().ohn(AlignmentKind2.Auto);
					SetLineStyle(LineStyle2.Auto);
					return;
				case RecordKind2.Spoke:
					cellKey.ajqu(kind);
					return;
				}
				break;
			case RecordKind2.SpokeFilled:
				switch (cellKey.ajqt())
				{
				case RecordKind2.SpokeFilled:
					GetFill().ohn(AlignmentKind2.Auto);
					SetLineStyle(LineStyle2.None);
					return;
				case RecordKind2.Spoke:
					cellKey.ajqu(kind);
					return;
				}
				break;
			case RecordKind2.Spoke:
				cellKey.ajqu(kind);
				break;
			}
		}
		// General path. single is true when the previous key's ajqw() is 1, and secondary starts
		// from the previous key's flag. The grid spec is dropped so it is rebuilt for the new
		// kind.
		CellKey previous = cellKey;
		bool single = previous.ajqw() == 1;
		bool secondary = previous.ajqx();
		ResetGridSpec();
		// Incompatible kinds must go to the secondary side, which throws if the key is already
		// secondary. When renderState.mbu() is false, a key used by several records is replaced by
		// a new registered secondary key; a single-use key is changed in place and flagged
		// secondary. Otherwise the kind must match the existing secondary key, or an exception is
		// thrown.
		if (!ColorGroup.aljh(previous.ajqt(), kind))
		{
			if (previous.ajqx())
			{
				throw new FormulaException(ErrorCode3.General, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
			}
			secondary = true;
			if (!renderer.renderState.mbu())
			{
				if (!single)
				{
					cellKey.ajqv();
					cellKey = new CellKey(renderer.renderState, kind, true);
					renderer.renderState.mbu(cellKey);
					return;
				}
				cellKey.ajqu(kind);
				GetCellKey().ajqy(true);
				return;
			}
			if (!ColorGroup.aljh(renderer.renderState.mbt(true).ajqt(), kind))
			{
				throw new FormulaException(ErrorCode3.General, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
			}
		}
		// A key used only by this record is passed to renderState.mbt before the search, so the
		// search runs after that key has been handed over.
		if (single)
		{
			renderer.renderState.mbt(cellKey);
		}
		// The first key on the same side with the exact kind is reused as is. Failing that, the
		// first alji-compatible key is reused and given the new kind. If neither exists, a new key
		// is created and registered.
		foreach (CellKey candidate in renderer.renderState)
		{
			if (candidate.ajqx() != secondary)
			{
				continue;
			}
			if (candidate.ajqt() == kind)
			{
				cellKey = candidate;
				return;
			}
			if (ColorGroup.alji(candidate.ajqt(), kind))
			{
				cellKey = candidate;
				candidate.ajqu(kind);
				return;
			}
		}
		cellKey = new CellKey(renderer.renderState, kind, secondary);
		renderer.renderState.mbu(cellKey);
	}

	/// <summary>
	/// Rebinds to the key at renderState.mbt(0) regardless of the argument.
	/// </summary>
	internal void ResetKind(RecordKind2 kind)
	{
		cellKey = records.ajow().renderState.mbt(0);
	}

	internal RecordKind2 GetKindValue()
	{
		return cellKey.ajqt();
	}

	internal CellKey GetCellKey()
	{
		return cellKey;
	}

	internal void SetCellKey(CellKey key)
	{
		cellKey = key;
	}

	internal bool GetValuesChanged()
	{
		return valuesChanged;
	}

	internal void SetValuesChanged(bool changed)
	{
		valuesChanged = changed;
	}

	/// <summary>
	/// Always true unless the renderer's IsRightAligned() holds. In that case the values formula
	/// decides, and a record without one is invalid.
	/// </summary>
	internal bool HasValidValues()
	{
		if (!records.ajow().IsRightAligned())
		{
			return true;
		}
		if (valuesFormula != null)
		{
			return valuesFormula.__n6b86b273ff34fce19d6b804e();
		}
		return false;
	}

	public FormatTarget GetFormat()
	{
		return GetNode().oju();
	}

	internal FormatTarget GetFormatOrNull()
	{
		if (node == null)
		{
			return null;
		}
		return node.ojv();
	}

	/// <summary>
	/// Does not create a node. The per-record format is preferred, then the format on the key's
	/// ajqo, else null.
	/// </summary>
	internal FormatTarget GetEffectiveFormat()
	{
		if (node != null)
		{
			if (node.ojv() != null)
			{
				return node.ojv();
			}
		}
		if (cellKey.ajqo() != null && cellKey.ajqo().ojv() != null)
		{
			return cellKey.ajqo().ojv();
		}
		return null;
	}

	public LineStyle2 GetLineStyle()
	{
		return GetFormat().afhe();
	}

	public void SetLineStyle(LineStyle2 style)
	{
		GetFormat().afhf(style);
	}

	public int GetFontSize()
	{
		return GetFormat().afhg();
	}

	/// <summary>
	/// Sizes outside 2 to 72 are dropped silently: 1 or 80 leave the format unchanged, while 2 and
	/// 72 are accepted.
	/// </summary>
	public void SetFontSize(int size)
	{
		if (size < 2 || size > 72)
		{
			return;
		}
		GetFormat().afhf(size);
	}

	public System.Drawing.Color GetColor()
	{
		return GetFormat().afhj();
	}

	public void SetColor(System.Drawing.Color color)
	{
		GetFormat().afhf(color);
	}

	public AlignmentKind2 GetAlignment()
	{
		return GetFormat().afhk();
	}

	public void SetAlignment(AlignmentKind2 alignment)
	{
		GetFormat().afhf(alignment);
	}

	public System.Drawing.Color GetBackColor()
	{
		return GetFormat().afhl();
	}

	public void SetBackColor(System.Drawing.Color color)
	{
		GetFormat().afhc(color);
	}

	public AlignmentKind2 GetVerticalAlignment()
	{
		return GetFormat().afhm();
	}

	public void SetVerticalAlignment(AlignmentKind2 alignment)
	{
		GetFormat().afhi(alignment);
	}

	public bool IsSecondary()
	{
		return cellKey.ajqx();
	}

	/// <summary>
	/// A no-op when the flag already matches. It throws for aljl kinds, and also throws when
	/// leaving the primary side while records.ajou(false) is at most 1. A single-use key is handed
	/// to renderState.mbt first, and then the key for the target side is looked up.
	/// </summary>
	public void SetSecondary(bool secondary)
	{
		if (cellKey.ajqx() == secondary)
		{
			return;
		}
		if (ColorGroup.aljl(cellKey.ajqt()))
		{
			throw new FormulaException(ErrorCode3.General, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		}
		if (!cellKey.ajqx() && records.ajou(false) <= 1)
		{
			throw new FormulaException(ErrorCode3.General, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		}
		SheetRenderer2 renderer = records.ajow();
		if (cellKey.ajqw() == 1)
		{
			renderer.renderState.mbt(cellKey);
		}
		CellKey existing = renderer.renderState.mbt(secondary);
		// With no key on the target side yet, current settings are cloned through ajqn into a new
		// registered key. For a first secondary key, BottomBorder is set to Low only when neither
		// LeftBorder nor BottomBorder reports tnt() and TopBorder().tno() is 0.
		if (existing == null)
		{
			CellKey created = new CellKey(renderer.renderState);
			created.ajqn(cellKey);
			created.ajqy(secondary);
			cellKey = created;
			renderer.renderState.mbu(created);
			if (!secondary)
			{
				return;
			}
			if (renderer.LeftBorder().tnt())
			{
				return;
			}
			if (renderer.BottomBorder().tnt())
			{
				return;
			}
			if (renderer.TopBorder().tno() != 0)
			{
				return;
			}
			renderer.BottomBorder().tmv(Alignment2.Low);
			return;
		}
		// An existing key on the target side must be compatible with this record's kind; the
		// search then matches SetKind's, reusing an exact or compatible key before cloning a new
		// one.
		if (!ColorGroup.aljh(existing.ajqt(), cellKey.ajqt()))
		{
			throw new FormulaException(ErrorCode3.General, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		}
		foreach (CellKey candidate in renderer.renderState)
		{
			if (candidate.ajqx() != secondary)
			{
				continue;
			}
			if (candidate.ajqt() == cellKey.ajqt())
			{
				cellKey = candidate;
				return;
			}
			if (ColorGroup.alji(candidate.ajqt(), cellKey.ajqt()))
			{
				candidate.ajqu(cellKey.ajqt());
				cellKey = candidate;
				return;
			}
		}
		CellKey added = new CellKey(renderer.renderState);
		added.ajqn(cellKey);
		added.ajqy(secondary);
		cellKey = added;
		renderer.renderState.mbu(added);
	}

	/// <summary>
	/// Created lazily. The bool passed to the constructor is the only difference between the
	/// primary (false) and secondary (true) format record.
	/// </summary>
	public CellFormatRecord GetPrimaryFormat()
	{
		if (primaryFormat == null)
		{
			primaryFormat = new CellFormatRecord(this, false);
		}
		return primaryFormat;
	}

	internal CellFormatRecord GetPrimaryFormatOrNull()
	{
		return primaryFormat;
	}

	public CellFormatRecord GetSecondaryFormat()
	{
		if (secondaryFormat == null)
		{
			secondaryFormat = new CellFormatRecord(this, true);
		}
		return secondaryFormat;
	}

	internal CellFormatRecord GetSecondaryFormatOrNull()
	{
		return secondaryFormat;
	}

	/// <summary>
	/// These accessors read and write the shared cell key, so a change applies to every record
	/// bound to the same key.
	/// </summary>
	public bool GetLinesVisible()
	{
		return cellKey.ajqz();
	}

	public void SetLinesVisible(bool visible)
	{
		cellKey.ajra(visible);
	}

	public BorderInfo GetLines()
	{
		return cellKey.ajrb();
	}

	public bool GetBarsVisible()
	{
		return cellKey.ajrc();
	}

	public void SetBarsVisible(bool visible)
	{
		cellKey.ajrd(visible);
	}

	public BorderInfo GetBars()
	{
		return cellKey.ajre();
	}

	public bool GetGuidesVisible()
	{
		return cellKey.ajrf();
	}

	public void SetGuidesVisible(bool visible)
	{
		cellKey.ajrb(visible);
	}

	public BorderInfo GetGuides()
	{
		return cellKey.ajrg();
	}

	public bool GetRangeBarsVisible()
	{
		return cellKey.ajrh();
	}

	public void SetRangeBarsVisible(bool visible)
	{
		cellKey.ajri(visible);
	}

	public ShapeContainer GetUpperBars()
	{
		return cellKey.ajri();
	}

	public ShapeContainer GetLowerBars()
	{
		return cellKey.ajrk();
	}

	public bool GetGrouped()
	{
		return cellKey.ajrn();
	}

	public void SetGrouped(bool grouped)
	{
		cellKey.ajre(grouped);
	}

	/// <summary>
	/// The stored int is narrowed to short, so values outside the short range would wrap.
	/// </summary>
	public short GetOverlap()
	{
		return (short)cellKey.ajro();
	}

	public void SetOverlap(short overlap)
	{
		cellKey.ajrp((int)overlap);
	}

	public short GetGapWidth()
	{
		return (short)cellKey.ajrq();
	}

	public void SetGapWidth(short gapWidth)
	{
		cellKey.ajqn((int)gapWidth);
	}

	public short GetFirstAngle()
	{
		return (short)cellKey.ajrr();
	}

	public void SetFirstAngle(short angle)
	{
		cellKey.ajrs((int)angle);
	}

	public short GetHoleSize()
	{
		return (short)cellKey.ajrt();
	}

	public void SetHoleSize(short holeSize)
	{
		cellKey.ajqx((int)holeSize);
	}

	public CellMode GetCellMode()
	{
		return cellKey.ajrp();
	}

	/// <summary>
	/// Besides storing the mode, this also calls ajrs(false) on the key.
	/// </summary>
	public void SetCellMode(CellMode mode)
	{
		cellKey.ajqn(mode);
		cellKey.ajrs(false);
	}

	public double GetScale()
	{
		return cellKey.ajra();
	}

	public void SetScale(double scale)
	{
		cellKey.ajqn(scale);
	}

	public bool IsScaleAuto()
	{
		return cellKey.ajru();
	}

	public int GetSplitPosition()
	{
		return cellKey.ajrd();
	}

	public void SetSplitPosition(int position)
	{
		cellKey.ajqu(position);
	}

	public FlagKind2 GetFlagKind()
	{
		return cellKey.ajrv();
	}

	public void SetFlagKind(FlagKind2 kind)
	{
		cellKey.ajqn(kind);
	}

	public bool GetShowNegative()
	{
		return cellKey.ajrj();
	}

	public void SetShowNegative(bool show)
	{
		cellKey.ajrp(show);
	}

	public int GetSecondSize()
	{
		return cellKey.ajrw();
	}

	public void SetSecondSize(int size)
	{
		cellKey.ajri(size);
	}

	/// <summary>
	/// The marker on the per-record node wins, then the shared key's marker. The result is 0 when
	/// neither has one, and no node is created.
	/// </summary>
	public int GetMarkerSize()
	{
		if (node != null && node.ojt() != null)
		{
			return node.ojt().okh();
		}
		if (cellKey.ajqo() != null && cellKey.ajqm().ojt() != null)
		{
			return cellKey.ajqm().ojw().okh();
		}
		return 0;
	}

	/// <summary>
	/// Only kinds in the aljm or aljw groups accept a marker size; others are ignored. The write
	/// goes to a per-record node, which is created if needed.
	/// </summary>
	public void SetMarkerSize(int size)
	{
		if (ColorGroup.aljm(cellKey.ajqt()) || ColorGroup.aljw(cellKey.ajqt()))
		{
			GetNode().ojw().okh(size);
		}
	}

	/// <summary>
	/// True only when neither the node nor the shared key carries a marker object.
	/// </summary>
	internal bool IsMarkerDefault()
	{
		if (node != null && node.ojt() != null)
		{
			return false;
		}
		if (cellKey.ajqo() != null && cellKey.ajqm().ojt() != null)
		{
			return false;
		}
		return true;
	}

	public bool GetShowLeader()
	{
		return cellKey.ajrz();
	}

	public void SetShowLeader(bool show)
	{
		cellKey.ajsa(show);
	}

	public bool GetConnectorsVisible()
	{
		return cellKey.ajrs();
	}

	public void SetConnectorsVisible(bool visible)
	{
		cellKey.ajqn(visible);
	}

	internal bool GetFiltered()
	{
		return filtered;
	}

	internal void SetFiltered(bool value)
	{
		filtered = value;
	}

	internal bool GetCustom()
	{
		return custom;
	}

	internal void SetCustom(bool value)
	{
		custom = value;
	}

	internal bool GetPending()
	{
		return pending;
	}

	internal void SetPending(bool value)
	{
		pending = value;
	}

	internal CellRange5 GetRange()
	{
		return range;
	}

	internal void SetRange(CellRange5 newRange)
	{
		range = newRange;
	}

	public BorderInfo GetKeyBorder()
	{
		return cellKey.ajqu();
	}

	internal BorderInfo GetBorderInfo()
	{
		return borderInfo;
	}

	/// <summary>
	/// Created on first use with the Points kind, using the renderer reached through the key's
	/// ajqj().mbt().
	/// </summary>
	internal CanvasNode GetDataCanvas()
	{
		if (dataCanvas == null)
		{
			dataCanvas = new CanvasNode(cellKey.ajqj().mbt(), (object)this, CanvasKind.Points);
		}
		return dataCanvas;
	}

	/// <summary>
	/// Linear scan comparing by reference. A record not found in the list returns 0, which cannot
	/// be told apart from the first slot.
	/// </summary>
	internal int GetPosition()
	{
		int i = 0;
		while (i < GetRecords().Count)
		{
			if ((object)records.ajot(i) == (object)this)
			{
				return i;
			}
			i++;
		}
		return 0;
	}

	/// <summary>
	/// Looks up per-record info by list position, not index. The OrNull variant returns null when
	/// Tags().aafy() is null.
	/// </summary>
	public CellInfo GetCellInfo()
	{
		PageRange pageRange = GetRecords().ajow().Tags().aafw();
		return pageRange.qwl(GetPosition());
	}

	internal CellInfo GetCellInfoOrNull()
	{
		if (GetRecords().ajow().Tags().aafy() == null)
		{
			return null;
		}
		return GetRecords().ajow().Tags().aafw().qwm(GetPosition());
	}

	/// <summary>
	/// A per-record node decides whenever one exists. Otherwise the shared key's value is used, and
	/// false is returned when its ajqo is null.
	/// </summary>
	internal bool IsSharedFormat()
	{
		if (node != null)
		{
			return node.ojc;
		}
		if (cellKey.ajqo() == null)
		{
			return false;
		}
		return cellKey.ajqm().ojc;
	}

	/// <summary>
	/// Created on first request with the Series kind and the owning renderer.
	/// </summary>
	public CanvasNode GetSeriesCanvas()
	{
		if (seriesCanvas == null)
		{
			seriesCanvas = new CanvasNode(records.ajow(), (object)this, CanvasKind.Series);
		}
		return seriesCanvas;
	}

	internal CanvasNode GetSeriesCanvasOrNull()
	{
		return seriesCanvas;
	}
}
