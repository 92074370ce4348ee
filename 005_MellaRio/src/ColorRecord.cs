/*
 * A drawing shape of kind agze that holds an encoded byte payload, read back as text with any
 * leading '=' dropped. Records of this kind act as a peer group. One with no payload borrows the
 * first non-null payload from its peers. Loading text writes the same payload to each peer, and
 * marking one loaded clears the flag on the others. Which peers are used depends on Owner().vzg()
 * and on whether GetRoot finds a linked root. SetLoaded also writes a one-based position, or zero,
 * into a cell found from the decoded image data.
 */
using System.Collections;

internal class ColorRecord : DrawingShape {

    private bool loaded;

    private bool pinned;

    /// <summary>
    /// Passes A_0 as both the first and last base argument and fixes the kind to agze, the kind
    /// every peer scan below matches on.
    /// </summary>
    internal ColorRecord(ItemList2 A_0)
    :
            base(A_0, NodeKind.agze, A_0) {
        Helper = new AttributeInfo(this);
    }

    public override string ReadValue() {
        byte[] data = Data;
        if ((data == null)) {
            // This record has no payload, so it takes the first non-null one from its peers: the
            // root's group when linked, otherwise agze children that have no link of their own.
            FlagNode root = GetRoot();
            if ((root != null)) {
                ArrayList group = root.adkf();
                foreach (DrawingShape shape in group) {
                    if ((shape.GetAlignment() == NodeKind.agze)) {
                        data = ((ColorRecord)(shape)).Data;
                        if ((data != null)) {
                            break;
                        }
                    }
                }
            }
            else {
                foreach (DrawingShape shape in Children) {
                    if (((shape.GetAlignment() == NodeKind.agze) && (shape.FindLinkedShape() == null))) {
                        data = ((ColorRecord)(shape)).Data;
                        if ((data != null)) {
                            break;
                        }
                    }
                }
            }
            // No peer had a payload either, so the value is null rather than an empty string.
            if ((data == null)) {
                return null;
            }
        }
        string text = Options().tco().aozj(0, data.Length, data, 0, 0, false);
        // Only a leading '=' is removed, so "=A1" reads back as "A1"; an empty string is returned
        // unchanged.
        if (((text != null) && (text != "") && (text[0] == '='))) {
            return text.Substring(1);
        }
        return text;
    }

    public override void LoadPages(string A_0) {
        // Null or empty text clears only this record's payload, and peers keep theirs.
        if (((A_0 == null) || (A_0 == ""))) {
            Data = null;
            return;
        }
        bool parsed = false;
        // When parsed comes back false, every peer below gets a null payload instead of the
        // returned bytes.
        byte[] data = BlobRouter.LoadBlobWithFlags(Options(), Metrics().lqs(), A_0, false, true, false, out parsed);
        if (Owner().vzg()) {
            FlagNode root = GetRoot();
            if ((root != null)) {
                ArrayList group = root.adkf();
                foreach (DrawingShape shape in group) {
                    if ((shape.GetAlignment() == NodeKind.agze)) {
                        if (parsed) {
                            ((ColorRecord)(shape)).Data = data;
                        }
                        else {
                            ((ColorRecord)(shape)).Data = null;
                        }
                    }
                }
            }
            else {
                foreach (DrawingShape shape in Children) {
                    if (((shape.GetAlignment() == NodeKind.agze) && (shape.FindLinkedShape() == null))) {
                        if (parsed) {
                            ((ColorRecord)(shape)).Data = data;
                        }
                        else {
                            ((ColorRecord)(shape)).Data = null;
                        }
                    }
                }
            }
        }
        else {
            // Outside vzg mode, every agze child is updated, whether linked or not.
            foreach (DrawingShape shape in Children) {
                if ((shape.GetAlignment() == NodeKind.agze)) {
                    if (parsed) {
                        ((ColorRecord)(shape)).Data = data;
                    }
                    else {
                        ((ColorRecord)(shape)).Data = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the flag directly, skipping the peer clearing and the cell write done by SetLoaded.
    /// </summary>
    internal void SetDirtyFlag(bool A_0) {
        loaded = A_0;
    }

    public bool IsLoaded() {
        return loaded;
    }

    public void SetLoaded(bool A_0) {
        // An unchanged value touches no peers and writes no cell.
        if ((loaded == A_0)) {
            return;
        }
        int index = -1;
        // Turning the flag on clears it on each scanned peer, so only this record keeps it, and
        // records this record's zero-based position among them.
        if (A_0) {
            int position = 0;
            if (Owner().vzg()) {
                FlagNode root = GetRoot();
                if ((root != null)) {
                    ArrayList group = root.adkf();
                    foreach (DrawingShape shape in group) {
                        if ((shape.GetAlignment() == NodeKind.agze)) {
                            ((ColorRecord)(shape)).loaded = false;
                            if ((shape == this)) {
                                index = position;
                            }
                            position++;
                        }
                    }
                }
                else {
                    foreach (DrawingShape shape in Children) {
                        if (((shape.GetAlignment() == NodeKind.agze) && (shape.FindLinkedShape() == null))) {
                            ((ColorRecord)(shape)).loaded = false;
                            if ((shape == this)) {
                                index = position;
                            }
                            position++;
                        }
                    }
                }
            }
            else {
                foreach (DrawingShape shape in Children) {
                    if ((shape.GetAlignment() == NodeKind.agze)) {
                        ((ColorRecord)(shape)).loaded = false;
                        if ((shape == this)) {
                            index = position;
                        }
                        position++;
                    }
                }
            }
        }
        loaded = A_0;
        // If this record was not among the scanned peers, the flag is still set but no cell is
        // written.
        if ((A_0 && (index == -1))) {
            return;
        }
        if ((Data == null)) {
            return;
        }
        byte[] image = GetImageData();
        bool found = false;
        // The image bytes are decoded into a cell location; when nothing is found, the flag change
        // stands without a cell write.
        CellBounds bounds = ChannelRouter.RouteDecode(Options(), image, 0, 0, 0, out found);
        if (!found) {
            return;
        }
        Cell4 cell = Metrics().loi().agqz(bounds.Left, bounds.aees, false);
        if (A_0) {
            // The stored position is one-based: the third peer, index 2, stores 3. Turning the
            // flag off writes category 0 instead.
            cell.StoreValue((index + 1));
            return;
        }
        cell.Category(0);
    }

    public bool IsPinned() {
        return pinned;
    }

    public void SetPinned(bool A_0) {
        pinned = A_0;
    }

    internal void CopyFrom(ColorRecord A_0, RenderState A_1) {
        // Copies pinned, payload and loaded directly, without SetLoaded's peer clearing or cell
        // write, then lets the base class copy the rest.
        pinned = A_0.pinned;
        Data = A_0.Data;
        loaded = A_0.loaded;
        CopyFrom(((DrawingShape)(A_0)), A_1);
    }

    public FlagNode GetRoot() {
        // Returns the linked root shape, or null when unlinked; null makes the peer scans use
        // Children.
        return FindLinkedShape();
    }
}
