/*
 * Holds child items and prunes them: a SlideTiming is removed when tkd() on its timeline is true,
 * and a ShapeContainer when tkd() on its first hyperlink is true. The other accessors find
 * children by type, keep a FlagState field, and read or write through the OffsetRecord child.
 */
using System;

internal partial class ShapeListCleaner : ComponentContainer {
    internal ShapeListCleaner() : base(61442) {
    }
    internal void PruneShapes() {
        int a = 0;
        // The index only advances when nothing is removed, because RemoveAt shifts the next item
        // into slot a. Count is read again on each pass.
        while (a < GetItems().Count) {
            if (GetItems()[a] is SlideTiming) {
                SlideTiming b = GetItems()[a] as SlideTiming;
                if (b.GetTimeline().tkd()) {
                    GetItems().RemoveAt(a);
                    continue;
                }
            } else if (GetItems()[a] is ShapeContainer) {
                ShapeContainer c = GetItems()[a] as ShapeContainer;
                if (c.GetFirstHyperlink().tkd()) {
                    GetItems().RemoveAt(a);
                    continue;
                }
            }
            a++;
        }
    }
    internal OffsetRecord ContainerShape() {
        return FindByType(typeof(OffsetRecord)) as OffsetRecord;
    }
    internal ShapeContainer TextBox() {
        return FindByType(typeof(ShapeContainer)) as ShapeContainer;
    }
    internal FlagState Handler() {
        return ovk;
    }
    internal void Handler(FlagState A_0) {
        ovk = A_0;
    }
    /// <summary>
    /// These three accessors need an OffsetRecord child to be present.
    /// </summary>
    internal int ShapeCount() {
        return ContainerShape().Offset();
    }
    internal int ShapeIndex() {
        return ContainerShape().Flags();
    }
    internal void Depth(int A_0) {
        ContainerShape().Flags(A_0);
    }
}
