/*
 * Models one cell of a table grid whose position comes from the offsets of its row and column, and
 * whose width and height are the distance to the next cell along that row or column. LoadFromXml
 * reads text, borders, fill, margins, text direction, anchoring and span counts from an element,
 * and SaveToXml writes them back. A cell covered by another cell's span points at that owning cell
 * through mergedInto and writes merge markers instead of span counts. ApplyColSpan and
 * ApplyRowSpan shrink a span by making the cell at the split point the owner of the remainder.
 * Right and bottom borders are not held by the cell itself but are the left and top borders of the
 * neighbouring cells.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

namespace Spire.Presentation
{
	public class Cell : IActiveSlide
	{
		private TableColumn tableColumn;

		private TableRow tableRow;

		/// <summary>
		/// Created in the constructor and copied by CopyFrom; SaveToXml writes text only while this
		/// is non-null.
		/// </summary>
		internal ActiveSlideWriter textFrame;

		private TextLineFormat borderLeft;

		private TextLineFormat borderTop;

		private TextLineFormat borderDiagonalDown;

		private TextLineFormat borderDiagonalUp;

		internal FillFormat cellFill;

		/// <summary>
		/// Raw fill element kept from loading and appended as is to the properties element on save,
		/// next to whatever the FillFormat writes.
		/// </summary>
		internal ElementNode fillXml;

		/// <summary>
		/// Read from and written back to the cell element itself, whereas styleBackup belongs
		/// inside the cell's properties element.
		/// </summary>
		internal CellStyleCopy styleSnapshot;

		internal CellStyleCopy styleBackup;

		/// <summary>
		/// Span counts start at 1 and are written only by the owning cell; covered cells keep
		/// whatever value they were given.
		/// </summary>
		internal int rowSpanCount = 1;

		internal int colSpanCount = 1;

		/// <summary>
		/// Null for a cell that owns itself. Non-null marks a covered cell, which SaveToXml gives
		/// no properties element and merge markers in place of span counts.
		/// </summary>
		internal Cell mergedInto;

		/// <summary>
		/// These margin defaults are repeated as literals in LoadFromXml and SaveToXml, so a change
		/// to one must be made in all three places.
		/// </summary>
		internal double marginLeftValue = 7.2;

		internal double marginRightValue = 7.2;

		internal double marginTopValue = 3.6;

		internal double marginBottomValue = 3.6;

		private VerticalTextType verticalTextType;

		private TextAnchorType textAnchorType;

		private TextHorizontalOverflowType horizontalOverflow = TextHorizontalOverflowType.Clip;

		private bool anchorCenter;

		/// <summary>
		/// Cleared when the properties element is long. A horizontal continuation cell takes this
		/// flag from the cell whose span reaches it, and the next cell reads it to decide whether
		/// to load its own left border.
		/// </summary>
		private bool hasPlainProperties = true;

		/// <summary>
		/// The order of the names is the index that load and save map to
		/// TextHorizontalOverflowType, so reordering them changes the stored values.
		/// </summary>
		private static readonly NamedIndexList horizontalOverflowNames;

		/// <summary>
		/// All four border objects and the fill are created here, so the border and fill properties
		/// are never null for a constructed cell.
		/// </summary>
		internal Cell(TableRow row, TableColumn column)
		{
			tableRow = row;
			tableColumn = column;
			textFrame = new ActiveSlideWriter(this);
			textFrame.atnv = new ActiveSlideWriter.TextStyleProvider(row.bxa.aetp);
			borderLeft = new TextLineFormat(this);
			borderTop = new TextLineFormat(this);
			borderDiagonalDown = new TextLineFormat(this);
			borderDiagonalUp = new TextLineFormat(this);
			cellFill = new FillFormat(this);
		}

		internal void LoadFromXml(ElementNode node, int rowIndex, int rowCount, int columnIndex, int columnCount)
		{
			int key = 6;
			string ns = TextLineFormatCollection.b("", key);
			this.textFrame.atoe(node, TextLineFormatCollection.b("", key), ns);
			ElementNode cellProperties = node.dcg(TextLineFormatCollection.b("", key), ns);
			XmlAttribute mergeAttribute = node.GetAttributeNode(TextLineFormatCollection.b("", key));
			string mergeValue = "";
			if (mergeAttribute != null)
			{
				mergeValue = mergeAttribute.Value;
				if (mergeValue.Equals(TextLineFormatCollection.b("", key)))
				{
					// Walks leftwards from this column to find the cell whose column span ends
					// exactly here. For a cell in column 4 whose span starts in column 2 with
					// ColSpan 3: at i = 2 the candidate is column 2 and ColSpan - 1 == 2, so its
					// flag is copied.
					for (int i = 0; i < this.FirstColumnIndex + 1; i++)
					{
						Cell candidate = this.tableRow[this.FirstColumnIndex - i];
						if (candidate.ColSpan > 1 && candidate.ColSpan - 1 == i)
						{
							this.hasPlainProperties = candidate.hasPlainProperties;
							break;
						}
					}
				}
			}
			// Any properties element whose serialized text is longer than this fixed length marks
			// the cell as not plain.
			if (cellProperties != null && cellProperties.OuterXml.Length > 74)
			{
				this.hasPlainProperties = false;
			}
			// Both spans fall back to 1 when the attribute is absent.
			this.colSpanCount = node.dcg(TextLineFormatCollection.b("", key), "", 1);
			this.rowSpanCount = node.dcg(TextLineFormatCollection.b("", key), "", 1);
			if (cellProperties != null)
			{
				Cell previous = null;
				if (this.FirstColumnIndex > 0)
				{
					previous = this.tableRow[this.FirstColumnIndex - 1];
				}
				// This left border is the same object as the previous cell's BorderRight, which
				// the previous cell may already have loaded. The read is therefore done only in
				// the first column, or when the previous cell is plain and this cell does not
				// continue a horizontal merge, so that a loaded value is not overwritten.
				if (columnIndex == 0 || (previous != null && previous.hasPlainProperties && !mergeValue.Equals(TextLineFormatCollection.b("", key))))
				{
					BorderLeft.chj(cellProperties.dcg(TextLineFormatCollection.b("", key), ns));
				}
				if (columnIndex == 0 || !mergeValue.Equals(TextLineFormatCollection.b("", key)))
				{
					// BorderRight resolves to the next cell's left border, so this read fills in
					// the neighbour's object.
					BorderRight.chj(cellProperties.dcg(TextLineFormatCollection.b("", key), ns));
				}
				BorderTop.chj(cellProperties.dcg(TextLineFormatCollection.b("", key), ns));
				// BorderBottom is the top border object of the cell below, so that cell's own
				// top-border read targets the same object.
				BorderBottom.chj(cellProperties.dcg(TextLineFormatCollection.b("", key), ns));
				BorderDiagonalDown.chj(cellProperties.dcg(TextLineFormatCollection.b("", key), ns));
				BorderDiagonalUp.chj(cellProperties.dcg(TextLineFormatCollection.b("", key), ns));
				this.fillXml = cellProperties.dcg(TextLineFormatCollection.b("", key), ns);
				FillFormat.beuu(cellProperties);
				ElementNode styleNode = cellProperties.dcg(TextLineFormatCollection.b("", key), ns);
				if (styleNode != null)
				{
					this.styleBackup = new CellStyleCopy(styleNode);
				}
				MarginLeft = cellProperties.dcg(TextLineFormatCollection.b("", key), "", 7.2);
				MarginRight = cellProperties.dcg(TextLineFormatCollection.b("", key), "", 7.2);
				MarginTop = cellProperties.dcg(TextLineFormatCollection.b("", key), "", 3.6);
				MarginBottom = cellProperties.dcg(TextLineFormatCollection.b("", key), "", 3.6);
				TextHorizontalOverflow = (TextHorizontalOverflowType)cellProperties.dcg(horizontalOverflowNames, TextLineFormatCollection.b("", key), "", 1);
				this.VerticalTextType = (VerticalTextType)cellProperties.dcg(ActiveSlideWriter.atoc, TextLineFormatCollection.b("", key), "", 0);
				this.TextAnchorType = (TextAnchorType)cellProperties.dcg(ActiveSlideWriter.atob, TextLineFormatCollection.b("", key), "", 0);
				// The anchor read from the file is remapped for vertical text. For the
				// Vertical270, WordArtVertical and MongolianVertical group, the default anchor
				// becomes Left and Bottom becomes Right.
				if (this.VerticalTextType == VerticalTextType.Vertical270
					|| this.VerticalTextType == VerticalTextType.WordArtVertical
					|| this.VerticalTextType == VerticalTextType.MongolianVertical)
				{
					if (this.TextAnchorType == default(TextAnchorType))
					{
						this.TextAnchorType = TextAnchorType.Left;
					}
					else if (this.TextAnchorType == TextAnchorType.Bottom)
					{
						this.TextAnchorType = TextAnchorType.Right;
					}
				}
				else if (this.VerticalTextType == VerticalTextType.Vertical
					|| this.VerticalTextType == VerticalTextType.EastAsianVertical
					|| this.VerticalTextType == VerticalTextType.WordArtVerticalRightToLeft)
				{
					if (this.TextAnchorType == TextAnchorType.Bottom)
					{
						this.TextAnchorType = TextAnchorType.Left;
					}
					else if (this.TextAnchorType == default(TextAnchorType))
					{
						this.TextAnchorType = TextAnchorType.Right;
					}
				}
				AnchorCenter = cellProperties.dcg(TextLineFormatCollection.b("", key), "", false);
			}
			ElementNode snapshotNode = node.dcg(TextLineFormatCollection.b("", key), ns);
			if (snapshotNode != null)
			{
				this.styleSnapshot = new CellStyleCopy(snapshotNode);
			}
		}

		internal void SaveToXml(ElementNode parentNode, string name, string namespaceUri)
		{
			int key = 11;
			string ns = TextLineFormatCollection.b("", key);
			ElementNode cellNode = parentNode.dch(name, namespaceUri);
			if (this.textFrame != null)
			{
				this.textFrame.atof(cellNode, TextLineFormatCollection.b("", key), ns);
			}
			// A covered cell never writes a properties element. An owning cell writes one only if
			// some border, fill, margin, direction, anchor or centring value differs from its
			// default.
			bool needsProperties = MergedTo == null
				&& (BorderLeft.ElementNeed
					|| BorderRight.ElementNeed
					|| BorderTop.ElementNeed
					|| BorderBottom.ElementNeed
					|| BorderDiagonalDown.ElementNeed
					|| BorderDiagonalUp.ElementNeed
					|| FillFormat.FillType != FillFormatType.UnDefined
					|| MarginLeft != 7.2
					|| MarginRight != 7.2
					|| MarginTop != 3.6
					|| MarginBottom != 3.6
					|| this.VerticalTextType != default(VerticalTextType)
					|| this.TextAnchorType != default(TextAnchorType)
					|| AnchorCenter);
			if (needsProperties)
			{
				ElementNode cellProperties = cellNode.dch(TextLineFormatCollection.b("", key), ns);
				// The right and bottom entries write the neighbours' left and top objects, as the
				// getters return them.
				BorderLeft.chj(cellProperties, TextLineFormatCollection.b("", key));
				BorderRight.chj(cellProperties, TextLineFormatCollection.b("", key));
				BorderTop.chj(cellProperties, TextLineFormatCollection.b("", key));
				BorderBottom.chj(cellProperties, TextLineFormatCollection.b("", key));
				BorderDiagonalDown.chj(cellProperties, TextLineFormatCollection.b("", key));
				BorderDiagonalUp.chj(cellProperties, TextLineFormatCollection.b("", key));
				if (this.fillXml != null)
				{
					cellProperties.AppendChild(this.fillXml);
				}
				FillFormat.beut(cellProperties);
				if (this.styleBackup != null)
				{
					this.styleBackup.bayt(cellProperties);
				}
				// Each margin is passed together with its default value.
				cellProperties.dcg(TextLineFormatCollection.b("", key), "", MarginLeft, 7.2);
				cellProperties.dcg(TextLineFormatCollection.b("", key), "", MarginRight, 7.2);
				cellProperties.dcg(TextLineFormatCollection.b("", key), "", MarginTop, 3.6);
				cellProperties.dcg(TextLineFormatCollection.b("", key), "", MarginBottom, 3.6);
				cellProperties.dcg(horizontalOverflowNames, TextLineFormatCollection.b("", key), "", (int)this.horizontalOverflow, 1);
				cellProperties.dcg(ActiveSlideWriter.atoc, TextLineFormatCollection.b("", key), "", (int)this.VerticalTextType, 0);
				// This reverses the load mapping, but it assigns to TextAnchorType, so after
				// saving the cell holds the file form of the anchor. For the 270 group Left
				// becomes Top and Right becomes Bottom.
				if (this.VerticalTextType == VerticalTextType.Vertical270
					|| this.VerticalTextType == VerticalTextType.WordArtVertical
					|| this.VerticalTextType == VerticalTextType.MongolianVertical)
				{
					if (this.TextAnchorType == TextAnchorType.Left)
					{
						this.TextAnchorType = TextAnchorType.Top;
					}
					else if (this.TextAnchorType == TextAnchorType.Right)
					{
						this.TextAnchorType = TextAnchorType.Bottom;
					}
				}
				else
				{
					if (this.TextAnchorType == TextAnchorType.Left)
					{
						this.TextAnchorType = TextAnchorType.Bottom;
					}
					else if (this.TextAnchorType == TextAnchorType.Right)
					{
						this.TextAnchorType = TextAnchorType.Top;
					}
				}
				cellProperties.dcg(ActiveSlideWriter.atob, TextLineFormatCollection.b("", key), "", (int)this.TextAnchorType, 0);
				cellProperties.dch(TextLineFormatCollection.b("", key), "", AnchorCenter, false);
			}
			else
			{
				cellNode.dch(TextLineFormatCollection.b("", key), ns);
			}
			if (this.styleSnapshot != null)
			{
				this.styleSnapshot.bayt(cellNode);
			}
			// An owning cell writes its span counts, each with a default of 1, and stops here.
			if (MergedTo == null)
			{
				cellNode.dcg(TextLineFormatCollection.b("", key), "", this.colSpanCount, 1);
				cellNode.dcg(TextLineFormatCollection.b("", key), "", this.rowSpanCount, 1);
				return;
			}
			// If the covered cell shares the owner's column object, so that it lies below the
			// owner, it writes the owner's column span; otherwise it writes a boolean marker. The
			// row check below works the same way.
			if (ReferenceEquals(MergedTo.tableColumn, this.tableColumn))
			{
				cellNode.dch(TextLineFormatCollection.b("", key), "", MergedTo.colSpanCount);
			}
			else
			{
				cellNode.dcj(TextLineFormatCollection.b("", key), "", true);
			}
			if (ReferenceEquals(MergedTo.tableRow, this.tableRow))
			{
				cellNode.dch(TextLineFormatCollection.b("", key), "", MergedTo.rowSpanCount);
			}
			else
			{
				cellNode.dcj(TextLineFormatCollection.b("", key), "", true);
			}
		}

		/// <summary>
		/// Copies formatting only. Span counts, mergedInto, hasPlainProperties, horizontal overflow
		/// and the neighbour-held right and bottom borders are left alone. The fill element and
		/// style copies are shared by reference.
		/// </summary>
		internal void CopyFrom(Cell source)
		{
			this.textFrame.atof(source.textFrame);
			this.borderLeft.chj(source.borderLeft);
			this.borderTop.chj(source.borderTop);
			this.borderDiagonalDown.chj(source.borderDiagonalDown);
			this.borderDiagonalUp.chj(source.borderDiagonalUp);
			this.cellFill.beut(source.cellFill);
			this.fillXml = source.fillXml;
			this.styleSnapshot = source.styleSnapshot;
			this.styleBackup = source.styleBackup;
			this.marginLeftValue = source.marginLeftValue;
			this.marginRightValue = source.marginRightValue;
			this.marginTopValue = source.marginTopValue;
			this.marginBottomValue = source.marginBottomValue;
			this.verticalTextType = source.verticalTextType;
			this.textAnchorType = source.textAnchorType;
			this.anchorCenter = source.anchorCenter;
		}

		public double OffsetX {
			get {
				return this.tableColumn.bxc;
			}
		}

		public double OffsetY {
			get {
				return this.tableRow.bxc;
			}
		}

		/// <summary>
		/// Looks up where this cell's row offset falls within its column.
		/// </summary>
		public int FirstRowIndex {
			get {
				return this.tableColumn.FindByOffset(this.OffsetY);
			}
		}

		public int FirstColumnIndex {
			get {
				return this.tableRow.FindByOffset(this.OffsetX);
			}
		}

		/// <summary>
		/// Skips to the owning cell when the neighbour is covered, unlike NextInternalCellInRow,
		/// which returns the raw grid cell.
		/// </summary>
		internal Cell NextInRow {
			get
			{
				Cell next = this.tableRow.bxi(this.tableRow.NextCellInd(this.tableRow.FindByOffset(this.OffsetX)));
				if (next.mergedInto != null)
				{
					return next.mergedInto;
				}
				return next;
			}
		}

		internal Cell NextInternalCellInRow {
			get {
				return this.tableRow.bxi(this.tableRow.NextCellInd(this.tableRow.FindByOffset(this.OffsetX)));
			}
		}

		public double Width {
			get {
				return this.NextInternalCellInRow.OffsetX - this.OffsetX;
			}
		}

		internal Cell NextInColumn {
			get
			{
				Cell next = this.tableColumn.bxi(this.tableColumn.NextCellInd(this.tableColumn.FindByOffset(this.OffsetY)));
				if (next.mergedInto != null)
				{
					return next.mergedInto;
				}
				return next;
			}
		}

		internal Cell NextInternalCellInColumn {
			get {
				return this.tableColumn.bxi(this.tableColumn.NextCellInd(this.tableColumn.FindByOffset(this.OffsetY)));
			}
		}

		public double Height {
			get {
				return this.NextInternalCellInColumn.OffsetY - this.OffsetY;
			}
		}

		/// <summary>
		/// Sums the minimal heights of the rows under the row span. A span of 2 over rows with
		/// minimal heights 20 and 30 gives 50.
		/// </summary>
		public double MinimalHeight {
			get {
				int firstRow = this.FirstRowIndex;
				DefaultTable table = this.tableRow.bxa;
				double height = 0d;
				for (int i = 0; i < this.rowSpanCount; i++)
				{
					height += table.__nef2d127de37b942baad06145()[firstRow + i].MinimalHeight;
				}
				return height;
			}
		}

		public TextLineFormat BorderLeft {
			get {
				return this.borderLeft;
			}
		}

		public TextLineFormat BorderTop {
			get {
				return this.borderTop;
			}
		}

		public TextLineFormat BorderRight {
			get {
				return this.NextInternalCellInRow.borderLeft;
			}
		}

		public TextLineFormat BorderBottom {
			get {
				return this.NextInternalCellInColumn.borderTop;
			}
		}

		public TextLineFormat BorderDiagonalDown {
			get {
				return this.borderDiagonalDown;
			}
		}

		public TextLineFormat BorderDiagonalUp {
			get {
				return this.borderDiagonalUp;
			}
		}

		public FillFormat FillFormat {
			get {
				return this.cellFill;
			}
		}

		public double MarginLeft {
			get {
				return this.marginLeftValue;
			}
			set {
				this.marginLeftValue = value;
			}
		}

		public double MarginRight {
			get {
				return this.marginRightValue;
			}
			set {
				this.marginRightValue = value;
			}
		}

		public double MarginTop {
			get {
				return this.marginTopValue;
			}
			set {
				this.marginTopValue = value;
			}
		}

		public double MarginBottom {
			get {
				return this.marginBottomValue;
			}
			set {
				this.marginBottomValue = value;
			}
		}

		public VerticalTextType VerticalTextType {
			get {
				return this.verticalTextType;
			}
			set {
				this.verticalTextType = value;
			}
		}

		public TextAnchorType TextAnchorType {
			get {
				return this.textAnchorType;
			}
			set {
				this.textAnchorType = value;
			}
		}

		internal TextHorizontalOverflowType TextHorizontalOverflow {
			get {
				return this.horizontalOverflow;
			}
			set {
				this.horizontalOverflow = value;
			}
		}

		public bool AnchorCenter {
			get {
				return this.anchorCenter;
			}
			set {
				this.anchorCenter = value;
			}
		}

		internal Cell MergedTo {
			get {
				return this.mergedInto;
			}
		}

		public int ColSpan {
			get {
				return this.colSpanCount;
			}
		}

		public int RowSpan {
			get {
				return this.rowSpanCount;
			}
		}

		public ITextFrameProperties TextFrame {
			get {
				return this.textFrame;
			}
		}

		/// <summary>
		/// Only shrinking is accepted: the value must be at least 1 and below the current span. A
		/// span of 4 accepts 1 to 3.
		/// </summary>
		internal void SetColSpan(int value)
		{
			if (value < 1 || value >= this.colSpanCount)
			{
				throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("", 12));
			}
			this.ApplyColSpan(value);
		}

		/// <summary>
		/// The cell at the split column becomes the owner of the rest. For an owner at column 2
		/// with ColSpan 5 and RowSpan 2 and a value of 2, the cell at column 4 gets ColSpan 3 and
		/// RowSpan 2. Columns 5 and 6 of this row, and columns 4 to 6 of the next row, then point
		/// to it, and the original keeps ColSpan 2.
		/// </summary>
		internal void ApplyColSpan(int value)
		{
			int column = this.FirstColumnIndex + value;
			int row = this.FirstRowIndex;
			Cell splitCell = this.tableRow.bxi(column);
			splitCell.colSpanCount = this.colSpanCount - value;
			splitCell.rowSpanCount = this.rowSpanCount;
			splitCell.mergedInto = null;
			// Starts at 1 because the split cell itself must stay unmerged. In the later rows
			// every column from 0 is covered.
			for (int i = 1; i < splitCell.colSpanCount; i++)
			{
				this.tableRow.bxi(column + i).mergedInto = splitCell;
			}
			for (int rowOffset = 1; rowOffset < this.rowSpanCount; rowOffset++)
			{
				TableRow currentRow = this.tableColumn.bxi(row + rowOffset).tableRow;
				for (int i = 0; i < splitCell.colSpanCount; i++)
				{
					currentRow.bxi(column + i).mergedInto = splitCell;
				}
			}
			// The new owner takes this cell's formatting, and then its text frame is passed an
			// empty string. The table's aetp is called only after both span counts are final.
			splitCell.CopyFrom(this);
			(splitCell.TextFrame as ActiveSlideWriter).atof("");
			this.colSpanCount = value;
			this.tableRow.bxa.aetp();
		}

		internal void SetRowSpan(int value)
		{
			if (value < 1 || value >= this.rowSpanCount)
			{
				throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("", 8));
			}
			this.ApplyRowSpan(value);
		}

		/// <summary>
		/// Mirrors ApplyColSpan vertically: the owner of the remainder is the cell at FirstRowIndex
		/// + value in the same column.
		/// </summary>
		internal void ApplyRowSpan(int value)
		{
			int column = this.FirstColumnIndex;
			int row = this.FirstRowIndex + value;
			Cell splitCell = this.tableColumn.bxi(row);
			splitCell.colSpanCount = this.colSpanCount;
			splitCell.rowSpanCount = this.rowSpanCount - value;
			splitCell.mergedInto = null;
			TableRow currentRow = splitCell.tableRow;
			for (int i = 1; i < this.colSpanCount; i++)
			{
				currentRow.bxi(column + i).mergedInto = splitCell;
			}
			for (int rowOffset = 1; rowOffset < splitCell.rowSpanCount; rowOffset++)
			{
				currentRow = this.tableColumn.bxi(row + rowOffset).tableRow;
				for (int i = 0; i < splitCell.colSpanCount; i++)
				{
					currentRow.bxi(column + i).mergedInto = splitCell;
				}
			}
			splitCell.CopyFrom(this);
			(splitCell.TextFrame as ActiveSlideWriter).atof("");
			this.rowSpanCount = value;
			this.tableRow.bxa.aetp();
		}

		internal void SetHeight(double value)
		{
			// The value is rounded to the nearest multiple of 1/12700 before the range check, so
			// the check and the row walk both see the rounded value.
			value = Math.Round(value * 12700d) / 12700d;
			double minimalHeight = this.MinimalHeight;
			if (value <= 0d || value >= minimalHeight)
			{
				throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("", 6));
			}
			DefaultTable table = this.tableRow.bxa;
			int firstRow = this.FirstRowIndex;
			int rowIndex = firstRow;
			// Whole rows are consumed while their minimal height fits. With rows of 20 and 30 and
			// a value of 20, the first row is consumed and leaves 0. The second row stops the
			// loop, no remainder is applied, and ApplyRowSpan receives 1.
			while (table.__nef2d127de37b942baad06145()[rowIndex].MinimalHeight <= value)
			{
				value -= table.__nef2d127de37b942baad06145()[rowIndex].MinimalHeight;
				rowIndex++;
			}
			// A remainder above this small threshold is handed to ccn on the row where it falls,
			// and that row is counted into the new span.
			if (value > 3.937007874015748e-05)
			{
				table.__nef2d127de37b942baad06145()[rowIndex].ccn(value);
				rowIndex++;
			}
			this.ApplyRowSpan(rowIndex - firstRow);
		}

		internal void SetWidth(double value)
		{
			double width = this.Width;
			if (value <= 0d || value >= width)
			{
				throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("", 10));
			}
			double offset = this.OffsetX + value;
			// The table's aetk turns the target offset into a column index, and the span is cut at
			// that column.
			int columnIndex = this.tableRow.bxa.aetk(offset);
			this.ApplyColSpan(columnIndex - this.FirstColumnIndex);
		}

		internal TableRow FirstTableRow {
			get {
				return this.tableRow;
			}
		}

		internal TableColumn FirstTableColumn {
			get {
				return this.tableColumn;
			}
		}

		internal DefaultTable Table {
			get {
				return this.tableRow.bxa;
			}
		}

		internal CellTextStyle TextStyleCache {
			get
			{
				// The table's aeto result is indexed by this cell's first row and first column.
				return this.tableRow.bxa.aeto()[this.FirstRowIndex, this.FirstColumnIndex];
			}
		}

		public ActiveSlide Slide {
			get {
				return this.tableRow.Slide;
			}
		}

		public Presentation Presentation {
			get {
				return this.tableRow.Presentation;
			}
		}

		/// <summary>
		/// The static constructor builds the overflow name table used in both directions of the
		/// mapping.
		/// </summary>
		static Cell() {
			string[] names = new string[]
			{
				"clip",
				"overflow"
			};
			Cell.horizontalOverflowNames = new NamedIndexList(names);
		}
	}
}
