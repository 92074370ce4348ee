/*
 * SheetRenderer wraps a CellRecord14 and a lookup table, and when constructed it derives a set of
 * layout flags from the record's headers, footers and groups. Both constructors store the record,
 * take the lookup from different sources, then call Run, so every flag Run sets is ready once
 * construction returns. CreateEntry builds a CellNode registered with the record's FieldInfos,
 * gives it a new CellFormat2, and hands it to WriteRange.
 */
using arrayList = System.Collections.ArrayList;
using hashtable = System.Collections.Hashtable;

internal partial class SheetRenderer {
	private CellRecord14 context;
	private RecordTable3 CellLookup;
	private DimensionIndex columnIndex;
	private DimensionIndex columnRoot;
	internal arrayList ExtraItems;
	private int[][] Ranges;
	private bool[] visitedFlags;
	private ContentKind2 mode = null;
	private int Capacity = 0;
	private bool IsCompact;
	private bool[] rowReserved;
	private bool[] columnReserved;
	private bool isFinalized = false;
	private bool isFrozen = false;
	internal bool IsReadOnly;
	internal bool IsEnabled;
	internal bool HasGroups;
	private int indentStep = 1;
	private int labelIndex = 0;
	private int labelCursor = 0;
	internal static int SharedCounter = 0;
	private hashtable columnLabels = new hashtable();
	private arrayList nodeIndices = new arrayList();
	private hashtable cellMap = new hashtable();
	internal bool Pending = false;
	internal int Offset = 0;
	private hashtable styleMap = new hashtable();
	private int pendingRows = 0;
	private bool hasPending = false;
	private int rowCursor = 0;
	private int columnCursor = 0;
	private hashtable[,] cellTags;
	private hashtable[,] cellLinks;
	private arrayList rowItems;
	private arrayList columnItems;
	private arrayList headerItems;
	private arrayList footerItems;
	private arrayList groupItems;
	private arrayList segmentItems;
	private arrayList regionItems;
	private int[][] rowPairs;
	private int[][] columnPairs;

	/// <summary>
	/// When headers, footers and groups are all empty, Run marks the renderer enabled and read-only
	/// and returns before touching any other flag.
	/// </summary>
	private void Run() {
		if ((context.Headers().aqtq() == 0) && (context.Footers().aqtq() == 0) && (context.Groups().aqtq() == 0)) {
			IsEnabled = true;
			IsReadOnly = true;
			return;
		}

		HasGroups = true;
		if ((context.Groups().aqtq() == 0) && !context.get_Expanded()) {
			HasGroups = false;
		}

		// IsReadOnly is false only when the kind is not Fixed, there is exactly one header, there
		// are at least two groups, and Default is that same header object.
		if (context.Kind() == BlockKind2.Fixed) {
			IsReadOnly = true;
		} else if (context.Headers().aqtq() != 1) {
			IsReadOnly = true;
		} else if (context.Groups().aqtq() <= 1) {
			IsReadOnly = true;
		} else if (!ReferenceEquals(context.Default(), context.Headers().aqtp(0))) {
			IsReadOnly = true;
		} else {
			IsReadOnly = false;
		}

		// Without a current cell, mode stays null and Capacity stays 0.
		if (context.CurrentCell != null) {
			mode = context.CurrentCell.qnc;
			Capacity = context.CurrentCell.qoh();
		}

		// Inside this block IsCompact ends up true whatever the scans find; the scans only decide
		// isFinalized and isFrozen. Each break leaves only the inner loop, so later footers or
		// headers are still scanned.
		if ((context.Link != null) && (context.Link.amer != null) && (context.Link.amer.Count != 0)) {
			for (int a = 0; a < context.Footers().aqtq(); a++) {
				CellEntry3 footer = context.Footers().aqtp(a);
				for (int c = 0; c < footer.qnm().qmo(); c++) {
					CellReference2 cell = footer.qnm().qmp(c);
					if (cell.oge()) {
						IsCompact = true;
						isFinalized = true;
						break;
					}
				}
			}

			for (int e = 0; e < context.Headers().aqtq(); e++) {
				CellEntry3 header = context.Headers().aqtp(e);
				for (int i = 0; i < header.qnm().qmo(); i++) {
					CellReference2 cell = header.qnm().qmp(i);
					if (cell.oge()) {
						IsCompact = true;
						isFrozen = true;
						break;
					}
				}
			}
			IsCompact = true;
		}

		// indentStep starts at 1 and gains one for each footer except the last, skipping footers
		// where both qof and qpq are true; three footers with none skipped give 1 + 2 = 3.
		for (int n = 0; n < context.Footers().aqtq(); n++) {
			CellEntry3 footer = context.Footers().aqtp(n);
			if (footer.qof() && footer.qpq()) {
				continue;
			}
			if (n != context.Footers().aqtq() - 1) {
				indentStep++;
			}
		}

		// The step drops to 0 only when the record is not pinned, the layout is not
		// DistributeColumns, no footer added a step, and there are no groups.
		if (!context.IsPinned() && (context.Book.tkz.lof().afpo() != BlockKind3.DistributeColumns) && (indentStep == 1) && (context.Groups().aqtq() == 0)) {
			indentStep = 0;
		}
	}

	/// <summary>
	/// The new node is added to FieldInfos before its style and format are filled in, and only then
	/// written out.
	/// </summary>
	internal void CreateEntry(CellStyle2 style) {
		CellNode grd = new CellNode(context.FieldInfos);
		context.FieldInfos.afqy(grd);
		grd.afqu = context.Book.tkz.loe().teu().agfm(style);
		CellFormat2 sty = new CellFormat2();
		grd.afqv = sty;
		sty.aooy(false);
		sty.aopa(false);
		sty.aopb((byte)3);
		this.WriteRange(grd);
	}

	internal SheetRenderer(CellRecord14 sheet, Worksheet2 worksheet) {
		context = sheet;
		CellLookup = worksheet.loi();
		Run();
	}

	/// <summary>
	/// The lookup here comes from the record's own Book, while the other constructor takes it from
	/// the passed worksheet.
	/// </summary>
	internal SheetRenderer(CellRecord14 sheet) {
		context = sheet;
		CellLookup = sheet.Book.tkz.loi();
		Run();
	}
}
