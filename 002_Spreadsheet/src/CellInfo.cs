/*
 * Plain record of one cell's content, styling, position and attached lists, with only public
 * fields and no behaviour; Index starts at -1 rather than 0.
 */
#pragma warning disable
using System.Collections;
using System.Drawing;
using Spire.Spreadsheet.Forms.Utility;

internal class CellInfo
{
	public object Tag;

	public CellStyle Style;

	public TextStyle Format;

	public string Text;

	public Image Picture;

	public string Name;

	public int Row;

	public int Column;

	public ArrayList Comments;

	public ArrayList ExtraData;

	public bool Visible;

	public int Index = -1;
}
