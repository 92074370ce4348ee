/*
 * Stores a sheet, a non-negative index and a hyperlink list, copying three values from each
 * hyperlink into parallel lists, plus a style and offset when a clipboard source is given. The
 * static factory returns null for a null sheet or a negative index. Construction ends by handing
 * the sheet and a value it supplies to the inherited ᜀ. The override calls the sheet with the
 * index and false between the inherited ᜂ and ᜃ, and the matcher accepts only the same sheet
 * instance with both numbers -1.
 */
using Spire.Spreadsheet.Forms.Utility;
using System.Collections;

internal class sprᮭ : sprℭ
{
	private sprᮭ(bm sheet, int index, ArrayList hyperlinks, be clipboardSource)
	{
		this.sheet = sheet;
		this.index = index;
		this.hyperlinks = hyperlinks;
		this.addressList = new ArrayList();
		this.addressLocalList = new ArrayList();
		this.despList = new ArrayList();
		// Entry i of each list comes from hyperlink i, keeping them aligned; a null list leaves
		// all three empty.
		if (this.hyperlinks != null)
		{
			foreach (object obj in this.hyperlinks)
			{
				ak hyperlink = (ak)obj;
				this.addressList.Add(hyperlink.ᜑ());
				this.addressLocalList.Add(hyperlink.ᜈ());
				this.despList.Add(hyperlink.ᜍ());
			}
		}
		this.clipHyperlinkCollection = clipboardSource;
		// Without a clipboard source, cellStyle and copyOffset keep their default values.
		if (clipboardSource != null)
		{
			this.cellStyle = clipboardSource.ᜄ();
			this.copyOffset = clipboardSource.ᜈ();
		}
		this.ᜀ(sheet.__nf1d07b80994e46a0992108fb(), sheet);
	}
	internal static sprᮭ ᜀ(bm sheet, int index, ArrayList hyperlinks, be clipboardSource)
	{
		if (sheet == null)
		{
			return null;
		}
		if (index >= 0)
		{
			return new sprᮭ(sheet, index, hyperlinks, clipboardSource);
		}
		return null;
	}
	internal override void ᜁ()
	{
		this.ᜂ();
		this.sheet.ᜂ(this.index, false);
		this.ᜃ();
	}
	internal override bool ᜀ(bm worksheet, int first, int second)
	{
		if (!object.ReferenceEquals(this.sheet, worksheet))
		{
			return false;
		}
		if (first != -1)
		{
			return false;
		}
		return second == -1;
	}
	private bm sheet;
	private int index;
	private ArrayList hyperlinks;
	private ArrayList addressList;
	private ArrayList addressLocalList;
	private ArrayList despList;
	private be clipHyperlinkCollection;
	private CellStyle cellStyle;
	private d copyOffset;
	internal ArrayList Attachments;
}
