/*
 * Stores image cells for one worksheet, keyed by packed row and column. Cells are looked up by
 * position or by a parsed reference string. New cells are added with their scale, offset and
 * source size, and the sheet is then repainted.
 */
#pragma warning disable
using System.IO;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Collections;

internal class CellCollection : CellObjectCollection
{
	internal CellCollection(Worksheet2 worksheet) : base(worksheet)
	{
	}

	public ImageCellObject this[int row, int column]
	{
		get
		{
			return (ImageCellObject)FindCell(row, column);
		}
	}

	public ImageCellObject this[string reference]
	{
		get
		{
			int row;
			int column;
			CellReferenceConverter.ParseCellReference(reference, out row, out column);
			return this[row, column];
		}
	}

	internal void AddCell(int row, int column, int scaleX, int scaleY, int offsetX, int offsetY, Stream image, int originalWidth, int originalHeight)
	{
		uint key = CellKey.Pack(row, column);
		// Any cell already at this key is removed first, so each position keeps at most one image
		// cell.
		if (this.cells.Contains(key))
		{
			RemoveAt(row, column);
		}
		ImageCellObject cell = new ImageCellObject(this.owner, row, column, image);
		cell.SetScaleX(scaleX);
		cell.SetScaleY(scaleY);
		cell.SetOffsetX(offsetX);
		cell.SetOffsetY(offsetY);
		cell.originalWidth = originalWidth;
		cell.originalHeight = originalHeight;
		this.cells.Add(key, cell);
		this.owner.GetSpreadsheet().Invalidate();
	}
}
