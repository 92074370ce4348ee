/*
 * Records, for a batch of cell addresses, three values read from each address and the style and
 * key read from a source, all for one worksheet position. Create returns null for a null worksheet
 * or a negative index and otherwise builds and binds the command. Detach calls SyncToSheet, then
 * worksheet.ᜄ(index, false), then RefreshView. TryLocate matches only the same worksheet instance.
 */
using Spire.Spreadsheet.Forms;
using System;
using System.Collections;
using Spire.Spreadsheet.Forms.Utility;
using System.Collections.Generic;
using System.Windows.Forms;

internal  class CellBatchCommand : CellHostBase
{
    private Worksheet2 worksheet;
    private int index;
    private ArrayList cells;
    /// <summary>
    /// savedFirst, savedSecond and savedThird stay parallel to cells: entry i in each comes from
    /// the i-th address.
    /// </summary>
    private ArrayList savedFirst;
    private ArrayList savedSecond;
    private ArrayList savedThird;
    private sprᨖ source;
    private CellStyle style;
    private ObjectKey key;
    internal ArrayList Entries;
    
    private CellBatchCommand(Worksheet2 worksheet, int index, ArrayList cells, sprᨖ source)
    {
        this.worksheet = worksheet;
        this.index = index;
        this.cells = cells;
        savedFirst = new ArrayList();
        savedSecond = new ArrayList();
        savedThird = new ArrayList();
        // A null cell list leaves all three saved lists empty rather than failing.
        if(this.cells != null)
		{
			IEnumerator enumerator = this.cells.GetEnumerator();

			try{
				while( enumerator.MoveNext() )
				{
					CellAddress address = (CellAddress)enumerator.Current;
					savedFirst.Add( address.ᜑ());
					savedSecond.Add( address.ᜈ());
					savedThird.Add( address.ᜍ());
				}
			}finally{
				IDisposable disposable = enumerator as IDisposable;

				if( disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		
		this.source = source;
		// With a null source, style and key stay null.
		if(source != null)
		{
			style = source.ᜊ();
			key = source.ᜎ();
		}
		
		Bind(worksheet.__nf1d07b80994e46a0992108fb(), worksheet);
    }

    internal static CellBatchCommand Create(Worksheet2 worksheet, int index, ArrayList cells, sprᨖ source)
    {
		CellBatchCommand command;

		if(worksheet == null)
		{
			return null;
		}

		if(index < 0)
		{
			return null;
		}
		
		command=new CellBatchCommand( worksheet, index, cells, source );
		
		return command;
    }
    
    internal override void Detach()
    {
        SyncToSheet();
        worksheet.ᜄ(index, false);
        RefreshView();
    }

    internal override bool TryLocate(Worksheet2 sheet, int row, int column)
	{
		if(!object.ReferenceEquals(this.worksheet, sheet))
		{
			return false;
		}
		// Only the pair (-1, -1) matches, so any real row or column returns false even on the
		// right sheet.
		return row == -1 && column == -1;
	}
}
