/*
 * Stores a byte-encoded value in fri and two flags, dirty and locked, for an OLE-object shape, and
 * shares them with its OLE peers. The peers are the OleObject entries of GetItemSet() when that is
 * non-null, and otherwise the OleObject entries in fqt that return null from fvr(). ResolveValue
 * reads this shape's bytes, falling back to the first peer that has some, and decodes them.
 * ApplyValue encodes a string and writes it to every peer. PropagateDirty clears the flag on the
 * other peers and writes this shape's position to a linked cell.
 */
using System.Collections;

internal class OleShape : Cell4 {
    /// <summary>
    /// PropagateDirty(true) clears this on every peer in scope before setting it here, while
    /// SetDirty and CopyFrom write it directly.
    /// </summary>
    private bool dirty;
    private bool locked;

    internal OleShape(ShapeCollection owner) : base(owner, ObjectKind.OleObject, owner) {
        frj = new SheetSection(this);
    }

    public override string ResolveValue() {
        // This shape's own bytes take priority, and peers are searched only when it has none.
        byte[] data = fri;
        if (data == null) {
            AxisRecord itemSet = GetItemSet();
            // Only the first OLE peer with non-null bytes is used, in the order the collection
            // enumerates them.
            if (itemSet != null) {
                ArrayList items = itemSet.adiu();
                foreach (Cell4 item in items) {
                    if (item.ftx() != ObjectKind.OleObject) {
                        continue;
                    }
                    data = ((OleShape)item).fri;
                    if (data != null) {
                        break;
                    }
                }
            } else {
                foreach (Cell4 item in fqt) {
                    if (item.ftx() != ObjectKind.OleObject || item.fvr() != null) {
                        continue;
                    }
                    data = ((OleShape)item).fri;
                    if (data != null) {
                        break;
                    }
                }
            }
            if (data == null) {
                return null;
            }
        }
        // One leading '=' is removed from the decoded text, so stored "=A1" returns "A1". Null and
        // empty text come back unchanged.
        string text = ftf().tbe().aoxy(0, data.Length, data, 0, 0, false);
        if (text == null || text == "" || text[0] != '=') {
            return text;
        }
        return text.Substring(1);
    }

    public override void ApplyValue(string value) {
        // A null or empty value clears only this shape's bytes, whereas a non-empty value is
        // written to every peer.
        if (value == null || value == "") {
            fri = null;
            return;
        }
        bool valid = false;
        byte[] data = ChannelRouter.RouteTransformFlagged(ftf(), ftg().lpi(), value, false, true, false, out valid);
        // When the conversion reports the input as invalid, the peers receive null instead of the
        // converted bytes.
        byte[] assigned = valid ? data : null;
        // When ftd().vxw() is false, every OLE object in fqt is a peer, whatever its fvr()
        // returns.
        if (!ftd().vxw()) {
            foreach (Cell4 item in fqt) {
                if (item.ftx() == ObjectKind.OleObject) {
                    ((OleShape)item).fri = assigned;
                }
            }
            return;
        }
        AxisRecord itemSet = GetItemSet();
        if (itemSet == null) {
            foreach (Cell4 item in fqt) {
                if (item.ftx() == ObjectKind.OleObject && item.fvr() == null) {
                    ((OleShape)item).fri = assigned;
                }
            }
            return;
        }
        ArrayList items = itemSet.adiu();
        foreach (Cell4 item in items) {
            if (item.ftx() == ObjectKind.OleObject) {
                ((OleShape)item).fri = assigned;
            }
        }
    }

    internal void SetDirty(bool value) {
        dirty = value;
    }

    public bool IsDirty() {
        return dirty;
    }

    public void PropagateDirty(bool value) {
        if (dirty == value) {
            return;
        }
        // When clearing, index stays -1. When setting, it becomes this shape's zero-based position
        // among the OLE peers, so the third peer gets 2.
        int index = -1;
        if (value) {
            int position = 0;
            if (!ftd().vxw()) {
                foreach (Cell4 item in fqt) {
                    if (item.ftx() != ObjectKind.OleObject) {
                        continue;
                    }
                    ((OleShape)item).dirty = false;
                    if (item == this) {
                        index = position;
                    }
                    position++;
                }
            } else {
                AxisRecord itemSet = GetItemSet();
                if (itemSet != null) {
                    ArrayList items = itemSet.adiu();
                    foreach (Cell4 item in items) {
                        if (item.ftx() != ObjectKind.OleObject) {
                            continue;
                        }
                        ((OleShape)item).dirty = false;
                        if (item == this) {
                            index = position;
                        }
                        position++;
                    }
                } else {
                    foreach (Cell4 item in fqt) {
                        if (item.ftx() != ObjectKind.OleObject || item.fvr() != null) {
                            continue;
                        }
                        ((OleShape)item).dirty = false;
                        if (item == this) {
                            index = position;
                        }
                        position++;
                    }
                }
            }
        }
        // The flag is stored before the checks below, so it changes even when no linked cell is
        // written.
        dirty = value;
        if (value && index == -1) {
            return;
        }
        if (fri == null) {
            return;
        }
        // The link bytes from fwi() are resolved to a range, and only its top-left cell is
        // written. Nothing is written if resolution fails.
        byte[] link = fwi();
        bool found = false;
        CellRange4 range = RowReader.aoxi(ftf(), link, 0, 0, 0, out found);
        if (!found) {
            return;
        }
        Cell5 cell = ftg().lmx().agpo(range.FirstColumn, range.FirstRow, false);
        if (!value) {
            cell.SetIntValue(0);
            return;
        }
        // The position written is one-based, so the third peer writes 3. Clearing writes 0.
        cell.SetIntValue(index + 1);
    }

    public bool IsLocked() {
        return locked;
    }

    public void SetLocked(bool value) {
        locked = value;
    }

    internal void CopyFrom(OleShape source, CellFormat9 format) {
        // The flags and bytes are copied directly rather than through PropagateDirty, so no peers
        // are cleared and no linked cell is written.
        locked = source.locked;
        fri = source.fri;
        dirty = source.dirty;
        fru(source, format);
    }

    public AxisRecord GetItemSet() {
        // A non-null result makes this item set's OleObject entries the peer scope in place of
        // fqt.
        return fvr();
    }
}
