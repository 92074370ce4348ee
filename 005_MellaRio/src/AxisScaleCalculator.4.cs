internal partial class AxisScaleCalculator {
    /// <summary>
    /// ReadCells splits the items returned by series.agbe() by orientation. Items whose mno()
    /// equals Orientation2 value 1 go to primaryCells, and all others go to secondaryCells.
    /// </summary>
    internal static string ReadCells(ChartSeries series) {
        int stringKey = 8;
        ItemList cells = series.agbe();
        ItemList primaryCells = new ItemList(series);
        ItemList secondaryCells = new ItemList(series);
        foreach (CellItem item in cells) {
            if (item.mno() == (Orientation2)1) {
                primaryCells.aqqo(item);
            } else {
                secondaryCells.aqqo(item);
            }
        }
        // With no primary items, the method returns the string built by RecordTableEnumerator.b at
        // once. Example: a series whose items all have another orientation skips everything below,
        // including ApplyCellTypes. Otherwise the method ends by returning an empty string.
        if (primaryCells.Count == 0) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
        // Kind normalisation runs on the full list, covering both groups, before the secondary
        // handling.
        ApplyCellTypes(cells);
        new CellItem(series, null, (CellKind4)14);
        // With secondary items present, aqqq(0) is called on that group. With none, agba() and
        // agbh() each get false through the flag setter and an empty string through oqd().kbp.
        if (secondaryCells.Count > 0) {
            secondaryCells.aqqq(0);
        } else {
            series.agba().__n4e07408562bedb8b60ce05c1(false);
            series.agba().oqd().kbp("");
            series.agbh().__n4e07408562bedb8b60ce05c1(false);
            series.agbh().oqd().kbp("");
        }
        return "";
    }

    private static void ApplyCellTypes(ItemList cells) {
        foreach (CellItem item in cells) {
            item.__n6b86b273ff34fce19d6b804e(item.__n8527a891e224136950ff32ca());
            CellKind4 kind = item.__n8527a891e224136950ff32ca();
            // Each item's current kind is first written back through the setter, then mapped onto
            // the representative kind of its group. Kinds not named in any case keep the value
            // written on the line above.
            switch (kind) {
            // Example: kind 38 falls under the group headed by 15, so the item ends with kind 15.
            // Kind 48 becomes 35, and kind 63 becomes 60. Kinds 6, 7, 8, 10, 11, 19, 20 and 59 map
            // to themselves.
            case (CellKind4)0:
            case (CellKind4)14:
            case (CellKind4)37:
            case (CellKind4)40:
                item.__n6b86b273ff34fce19d6b804e((CellKind4)14);
                break;
            case (CellKind4)1:
            case (CellKind4)15:
            case (CellKind4)38:
            case (CellKind4)41:
                item.__n6b86b273ff34fce19d6b804e((CellKind4)15);
                break;
            case (CellKind4)2:
            case (CellKind4)16:
            case (CellKind4)39:
            case (CellKind4)42:
                item.__n6b86b273ff34fce19d6b804e((CellKind4)16);
                break;
            case (CellKind4)6:
                item.__n6b86b273ff34fce19d6b804e((CellKind4)6);
                break;
            case (CellKind4)7:
                item.__n6b86b273ff34fce19d6b804e((CellKind4)7);
                break;
            case (CellKind4)8:
                item.__n6b86b273ff34fce19d6b804e((CellKind4)8);
                break;
            case (CellKind4)10:
                item.__n6b86b273ff34fce19d6b804e((CellKind4)10);
                break;
            case (CellKind4)11:
                item.__n6b86b273ff34fce19d6b804e((CellKind4)11);
                break;
            case (CellKind4)12:
            case (CellKind4)13:
                item.__n6b86b273ff34fce19d6b804e((CellKind4)12);
                break;
            case (CellKind4)19:
                item.__n6b86b273ff34fce19d6b804e((CellKind4)19);
                break;
            case (CellKind4)20:
                item.__n6b86b273ff34fce19d6b804e((CellKind4)20);
                break;
            case (CellKind4)35:
            case (CellKind4)36:
            case (CellKind4)48:
                item.__n6b86b273ff34fce19d6b804e((CellKind4)35);
                break;
            case (CellKind4)44:
            case (CellKind4)45:
            case (CellKind4)46:
            case (CellKind4)47:
            case (CellKind4)49:
                item.__n6b86b273ff34fce19d6b804e((CellKind4)44);
                break;
            case (CellKind4)57:
            case (CellKind4)58:
                item.__n6b86b273ff34fce19d6b804e((CellKind4)57);
                break;
            case (CellKind4)59:
                item.__n6b86b273ff34fce19d6b804e((CellKind4)59);
                break;
            case (CellKind4)60:
            case (CellKind4)61:
            case (CellKind4)62:
            case (CellKind4)63:
            case (CellKind4)64:
                item.__n6b86b273ff34fce19d6b804e((CellKind4)60);
                break;
            }
        }
    }

    /// <summary>
    /// Every item of series.agbe() is walked, and for some normalised kinds read via mnp(), nodes
    /// are reset on the side matching the item's orientation. That side is agaz() and agbg() for
    /// orientation 1, and agba() and agbh() otherwise. ApplyCellLayout then runs either per group
    /// or across all items.
    /// </summary>
    private static void ProcessSheetPair(ChartSeries series, ItemList primaryCells, ItemList secondaryCells) {
        ItemList cells = series.agbe();
        foreach (CellItem item in cells) {
            // Every item except those of kinds 60 and 12 gets PositionState 2 through mmy().axbu.
            if (item.mnp() != (CellKind4)60 && item.mnp() != (CellKind4)12) {
                item.mmy().axbu((PositionState)2);
            }
            CellKind4 kind = item.mnp();
            // For kinds 35 and 44, an item whose mnf() is true gets its own flag set, while the
            // series flag is cleared. Both nodes on the item's side then get false, an empty
            // string, and DrawingElement2 value 0 on opu() and on the second sub-element.
            if (kind == (CellKind4)35 || kind == (CellKind4)44) {
                if (item.mnf()) {
                    item.__nd4735e3a265e16eee03f5971(true);
                }
                series.__nd4735e3a265e16eee03f5971(false);
                if (item.mno() == (Orientation2)1) {
                    series.agaz().__n4e07408562bedb8b60ce05c1(false);
                    series.agaz().oqd().kbp("");
                    series.agbg().__n4e07408562bedb8b60ce05c1(false);
                    series.agbg().oqd().kbp("");
                    series.agaz().opu().__n5feceb66ffc86f38d952786c((DrawingElement2)0);
                    series.agaz().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c((DrawingElement2)0);
                    series.agbg().opu().__n5feceb66ffc86f38d952786c((DrawingElement2)0);
                    series.agbg().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c((DrawingElement2)0);
                } else {
                    series.agba().__n4e07408562bedb8b60ce05c1(false);
                    series.agba().oqd().kbp("");
                    series.agbh().__n4e07408562bedb8b60ce05c1(false);
                    series.agbh().oqd().kbp("");
                    series.agba().opu().__n5feceb66ffc86f38d952786c((DrawingElement2)0);
                    series.agba().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c((DrawingElement2)0);
                    series.agbh().opu().__n5feceb66ffc86f38d952786c((DrawingElement2)0);
                    series.agbh().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c((DrawingElement2)0);
                }
            } else if (kind == (CellKind4)12) {
                if (item.mno() == (Orientation2)1) {
                    series.agaz().__n5feceb66ffc86f38d952786c(false);
                } else {
                    series.agba().__n5feceb66ffc86f38d952786c(false);
                }
            } else if (kind == (CellKind4)57 || kind == (CellKind4)59) {
                series.__nd4735e3a265e16eee03f5971(false);
                if (item.mno() == (Orientation2)1) {
                    series.agaz().opu((Orientation3)1);
                    series.agaz().oqd().kbp("");
                    series.agbg().oqd().kbp("");
                    series.agaz().opu().__n5feceb66ffc86f38d952786c((DrawingElement2)0);
                    series.agaz().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c((DrawingElement2)0);
                } else {
                    series.agba().opu((Orientation3)1);
                    series.agba().oqd().kbp("");
                    series.agbh().oqd().kbp("");
                    series.agba().opu().__n5feceb66ffc86f38d952786c((DrawingElement2)0);
                    series.agba().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c((DrawingElement2)0);
                }
            }
        }
        // When agaz().opm is false, each group is laid out onto its own node. Otherwise all items
        // are laid out onto agaz() alone, and agba() then copies opl and the boolean value from
        // agaz(). That copy must follow the layout call so it picks up what the call set.
        if (!series.agaz().opm) {
            ApplyCellLayout(primaryCells, series.agaz());
            ApplyCellLayout(secondaryCells, series.agba());
            return;
        }
        ApplyCellLayout(cells, series.agaz());
        series.agba().opl = series.agaz().opl;
        series.agba().__n5feceb66ffc86f38d952786c(series.agaz().__n5feceb66ffc86f38d952786c());
    }

    /// <summary>
    /// The list is classified by whether it holds items of kind 60, items of other kinds, or both.
    /// </summary>
    private static void ApplyCellLayout(ItemList cells, LayoutNode node) {
        bool hasKind60 = false;
        bool hasOtherKind = false;
        foreach (CellItem item in cells) {
            if (item.mnp() != (CellKind4)60) {
                hasOtherKind = true;
            } else {
                hasKind60 = true;
            }
        }
        // A list holding only kind 60 items sets the node's boolean to false, and a mixed list
        // sets opl to true. An empty list, or one without kind 60, leaves the node unchanged, so
        // opl is never cleared here.
        if (hasKind60 && !hasOtherKind) {
            node.__n5feceb66ffc86f38d952786c(false);
        }
        if (hasKind60 && hasOtherKind) {
            node.opl = true;
        }
    }
}
