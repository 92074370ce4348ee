/*
 * Models an option button whose checked state and linked cell are shared with its peer buttons.
 * Peers are the option buttons in the same group box, or the container's ungrouped option buttons
 * when this button has no group box. When the container has no group boxes at all, the setters
 * treat every option button in Shapes as a peer. Setting LinkedCell writes the parsed formula to
 * all peers, and the getter falls back to the first peer that has one. Checking a button unchecks
 * its peers and writes the button's one-based position among them into the linked cell.
 */
using System.Collections;

internal class OptionButtonShape : ShapeBase
{
    /// <summary>
    /// Changed directly by SetCheckedSilently, CopyFrom and the peer loops in IsChecked. Only the
    /// IsChecked setter also updates the linked cell.
    /// </summary>
    private bool isChecked;
    private bool shaded;

    internal OptionButtonShape(ShapeContainer container) : base(container, ShapeType.OptionButton, container)
    {
        extension = new OptionButtonExtension(this);
    }

    /// <summary>
    /// The getter turns the stored formula bytes into text and drops a leading '=', so a formula
    /// string "=A1" comes back as "A1".
    /// </summary>
    public override string LinkedCell
    {
        get
        {
            byte[] data = linkedCellData;
            // With no link of its own, the button uses the first non-null link among its peers, in
            // container or group box order.
            if (data == null)
            {
                GroupBoxShape groupBox = GroupBox;
                if (groupBox == null)
                {
                    foreach (ShapeBase shape in Shapes)
                    {
                        if (shape.GetShapeType() == ShapeType.OptionButton && shape.GetGroupBox() == null)
                        {
                            data = ((OptionButtonShape)shape).linkedCellData;
                            if (data != null)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    ArrayList controls = groupBox.GetControls();
                    foreach (ShapeBase shape in controls)
                    {
                        if (shape.GetShapeType() == ShapeType.OptionButton)
                        {
                            data = ((OptionButtonShape)shape).linkedCellData;
                            if (data != null)
                            {
                                break;
                            }
                        }
                    }
                }
                if (data == null)
                {
                    // No peer holds a link either.
                    return null;
                }
            }

            string formula = GetWorkbook().GetFormulaUtil().ToFormulaString(0, data.Length, data, 0, 0, false);
            if (formula != null && formula != "" && formula[0] == '=')
            {
                return formula.Substring(1);
            }
            return formula;
        }
        set
        {
            // Clearing affects only this button, so the getter may still return a link that it
            // finds on a peer.
            if (value == null || value == "")
            {
                linkedCellData = null;
                return;
            }

            bool isValid = false;
            // isValid reports whether the text parsed. When it did not, every peer's link is set
            // to null rather than left unchanged.
            byte[] data = FormulaParser.Parse(GetWorkbook(), GetWorksheet().GetSheetIndex(), value, false, true, false, out isValid);

            // Without any group boxes, every option button in the container shares the link, not
            // only the ungrouped ones.
            if (!GetContainer().HasGroupBoxes())
            {
                foreach (ShapeBase shape in Shapes)
                {
                    if (shape.GetShapeType() == ShapeType.OptionButton)
                    {
                        ((OptionButtonShape)shape).linkedCellData = isValid ? data : null;
                    }
                }
                return;
            }

            GroupBoxShape groupBox = GroupBox;
            if (groupBox == null)
            {
                foreach (ShapeBase shape in Shapes)
                {
                    if (shape.GetShapeType() == ShapeType.OptionButton && shape.GetGroupBox() == null)
                    {
                        ((OptionButtonShape)shape).linkedCellData = isValid ? data : null;
                    }
                }
            }
            else
            {
                ArrayList controls = groupBox.GetControls();
                foreach (ShapeBase shape in controls)
                {
                    if (shape.GetShapeType() == ShapeType.OptionButton)
                    {
                        ((OptionButtonShape)shape).linkedCellData = isValid ? data : null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the flag alone: peers are not unchecked and the linked cell is not written.
    /// </summary>
    internal void SetCheckedSilently(bool value)
    {
        isChecked = value;
    }

    public bool IsChecked
    {
        get
        {
            return isChecked;
        }
        set
        {
            // Setting the current value returns early, so no cell is written.
            if (isChecked == value)
            {
                return;
            }

            // index becomes the zero-based position of this button among its peers. It stays -1
            // when unchecking, because the peer scan runs only when checking.
            int index = -1;
            if (value)
            {
                // Example: with three ungrouped buttons and the second one being checked,
                // positions run 0, 1, 2. index becomes 1, and the cell later receives 2.
                int position = 0;
                if (!GetContainer().HasGroupBoxes())
                {
                    foreach (ShapeBase shape in Shapes)
                    {
                        if (shape.GetShapeType() != ShapeType.OptionButton)
                        {
                            continue;
                        }
                        ((OptionButtonShape)shape).isChecked = false;
                        if (shape == this)
                        {
                            index = position;
                        }
                        position++;
                    }
                }
                else
                {
                    GroupBoxShape groupBox = GroupBox;
                    if (groupBox == null)
                    {
                        foreach (ShapeBase shape in Shapes)
                        {
                            if (shape.GetShapeType() != ShapeType.OptionButton || shape.GetGroupBox() != null)
                            {
                                continue;
                            }
                            ((OptionButtonShape)shape).isChecked = false;
                            if (shape == this)
                            {
                                index = position;
                            }
                            position++;
                        }
                    }
                    else
                    {
                        ArrayList controls = groupBox.GetControls();
                        foreach (ShapeBase shape in controls)
                        {
                            if (shape.GetShapeType() != ShapeType.OptionButton)
                            {
                                continue;
                            }
                            ((OptionButtonShape)shape).isChecked = false;
                            if (shape == this)
                            {
                                index = position;
                            }
                            position++;
                        }
                    }
                }
            }

            isChecked = value;

            // If this button was not found among its own peers, nothing is written to the cell.
            if (value && index == -1)
            {
                return;
            }
            // Only this button's own link is consulted here, unlike the LinkedCell getter, which
            // falls back to peers.
            if (linkedCellData == null)
            {
                return;
            }

            byte[] formulaData = GetLinkedFormula();
            bool isReference = false;
            // Nothing is written unless the linked formula reads as a single cell reference.
            CellReference reference = CellReferenceReader.Read(GetWorkbook(), formulaData, 0, 0, 0, out isReference);
            if (!isReference)
            {
                return;
            }

            CellRecord cell = GetWorksheet().GetCells().GetCell(reference.Row, reference.Column, false);
            if (value)
            {
                cell.SetNumber(index + 1);
            }
            else
            {
                // Unchecking writes 0 and leaves the other buttons' flags unchanged.
                cell.SetNumber(0);
            }
        }
    }

    public bool Shaded
    {
        get
        {
            return shaded;
        }
        set
        {
            shaded = value;
        }
    }

    /// <summary>
    /// The link array is shared with source by reference rather than copied.
    /// </summary>
    internal void CopyFrom(OptionButtonShape source, CopyContext context)
    {
        shaded = source.shaded;
        linkedCellData = source.linkedCellData;
        isChecked = source.isChecked;
        base.CopyFrom(source, context);
    }

    public GroupBoxShape GroupBox
    {
        get
        {
            return GetGroupBox();
        }
    }
}
