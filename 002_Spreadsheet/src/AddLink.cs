/*
 * Records the addition of one link as an undoable step. Redo stores the link in its worksheet's
 * link table under a key packed from its row and column, and Undo removes that same key. Both then
 * select the link's cell and refresh.
 */
using System;
using System.Collections.Generic;

class AddLink : UndoRedoBaseClass
{
    private Link Link;

    private AddLink(Link link)
    {
        this.Link = link;
        // The base step receives the active cell at creation time, not the link's own cell.
        this.Initialize(link.Worksheet.GetActiveCell(), link.Worksheet);
    }

    internal static AddLink Create(Link link)
    {
        AddLink addLink = new AddLink(link);
        return addLink;
    }


    internal override void Undo()
    {
        this.SetStatus();
        uint addr = FormatAddress.Pack(Link.Row, Link.Column);
        Link.Worksheet.GetLinks().IntToLinkTable.Remove(addr);
        Link.Worksheet.SetActiveCell(Link.Row, Link.Column);
        this.Refresh();
    }

    internal override void Redo()
    {
        this.SetStatus();
        uint addr = FormatAddress.Pack(Link.Row, Link.Column);
        Link.Worksheet.GetLinks().IntToLinkTable.Add(addr, this.Link);
        Link.Worksheet.SetActiveCell(Link.Row, Link.Column);
        this.Refresh();
    }

    internal override bool ContainsCell(Worksheet2 worksheet, int row, int column)
    {
        if (Object.ReferenceEquals(this.Link.Worksheet, worksheet) == false)
        {
            return false;
        }
        // A value of -1 acts as a wildcard: (-1, -1) matches any link on this worksheet, and a
        // lone row or column is compared with the link's own.
        if (row == -1 && column == -1)
        {
            return true;
        }
        if (column != -1)
        {
            if (row != -1)
            {
                return false;
            }
            return this.Link.Column == column;
        }


        return this.Link.Row == row;
    }
}
