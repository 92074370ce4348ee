/*
 * Raises, lowers and flags per-index values held in two collections: agow, whose CellInfo4 blocks
 * are found by index, and blockPool, whose BlockInfo entries are found with arda and created with
 * arcy. The increment methods cap each value at 7 and raise a running maximum (agpe for blockPool,
 * columnOutlineLevel for agow). Other methods recompute or lower that maximum. The run methods
 * start from one index and walk outward over neighbours whose indices are consecutive and whose
 * value is at least the start's, and set a flag on that run. ResetCursor shifts this grid's
 * contents, then can move column references in formula cells on every other sheet.
 */
using System.Collections;

internal partial class CellGrid : IEnumerable {

    public void RestoreEntries(bool useCells, int index) {
        int position;
        if (useCells) {
            // An index with no block, or a block whose akde() is 0, leaves everything unchanged.
            if (!agow.TryFindBlock(index, out position)) {
                return;
            }
            CellInfo4 startBlock = agow.GetBlock(position);
            if (startBlock.akde() == 0) {
                return;
            }
            // Walks right from the start block, the start block included, while indices stay
            // consecutive. For example, if index 5 sits at position 3, the block at position 4
            // must have akce 6. Its akde() must also be no lower than the start's. The first block
            // that fails ends the run.
            for (int i = position; i < agow.Count; i++) {
                CellInfo4 block = agow.GetBlock(i);
                if (block.akce != index + i - position || startBlock.akde() > block.akde()) {
                    break;
                }
                block.akco(false);
            }
            // Walks left in the same way. Breaking here ends the method, since nothing follows
            // this loop.
            for (int i = position - 1; i >= 0; i--) {
                CellInfo4 block = agow.GetBlock(i);
                if (block.akce != index - (position - i) || startBlock.akde() > block.akde()) {
                    return;
                }
                block.akco(false);
            }
            return;
        }
        // Same walk over blockPool, using xvf() as the value and xuz() for consecutiveness,
        // measured from the start entry's xuz().
        position = blockPool.arda(index);
        if (position == -1) {
            return;
        }
        BlockInfo startEntry = blockPool.arcw(position);
        if (startEntry.xvf() == 0) {
            return;
        }
        for (int i = position; i < blockPool.Count; i++) {
            BlockInfo entry = blockPool.arcw(i);
            if (entry.xuz() != startEntry.xuz() + i - position || startEntry.xvf() > entry.xvf()) {
                break;
            }
            entry.xva(false);
        }
        for (int i = position - 1; i >= 0; i--) {
            BlockInfo entry = blockPool.arcw(i);
            if (entry.xuz() != startEntry.xuz() - (position - i) || startEntry.xvf() > entry.xvf()) {
                return;
            }
            entry.xva(false);
        }
    }

    public void ReadRunsForward(bool useCells, int index) {
        int position;
        if (useCells) {
            if (!agow.TryFindBlock(index, out position)) {
                return;
            }
            CellInfo4 startBlock = agow.GetBlock(position);
            if (startBlock.akde() == 0) {
                return;
            }
            // The run bounds are found in full before any block changes. The first loop starts at
            // position + 1, so the start block is counted once.
            int firstBlock = position;
            int lastBlock = position;
            for (int i = position + 1; i < agow.Count; i++) {
                CellInfo4 block = agow.GetBlock(i);
                if (block.akce != startBlock.akce + i - position || startBlock.akde() > block.akde()) {
                    break;
                }
                lastBlock = i;
            }
            for (int i = position - 1; i >= 0; i--) {
                CellInfo4 block = agow.GetBlock(i);
                // For i below position, startBlock.akce + i - position is the start index minus
                // the distance, so only consecutive indices qualify.
                if (block.akce != startBlock.akce + i - position || startBlock.akde() > block.akde()) {
                    break;
                }
                firstBlock = i;
            }
            // Every block from firstBlock through lastBlock gets akco(true), the start block
            // included.
            for (int i = firstBlock; i <= lastBlock; i++) {
                agow.GetBlock(i).akco(true);
            }
            return;
        }
        // Same bound-finding over blockPool, with xva(true) applied to the whole run.
        position = blockPool.arda(index);
        if (position == -1) {
            return;
        }
        BlockInfo startEntry = blockPool.arcw(position);
        if (startEntry.xvf() == 0) {
            return;
        }
        int firstEntry = position;
        int lastEntry = position;
        for (int i = position + 1; i < blockPool.Count; i++) {
            BlockInfo entry = blockPool.arcw(i);
            if (entry.xuz() != startEntry.xuz() + i - position || startEntry.xvf() > entry.xvf()) {
                break;
            }
            lastEntry = i;
        }
        for (int i = position - 1; i >= 0; i--) {
            BlockInfo entry = blockPool.arcw(i);
            if (entry.xuz() != startEntry.xuz() + i - position || startEntry.xvf() > entry.xvf()) {
                break;
            }
            firstEntry = i;
        }
        for (int i = firstEntry; i <= lastEntry; i++) {
            blockPool.arcw(i).xva(true);
        }
    }

    public void BuildRuns(int first, int last) {
        // Missing indices in the range are skipped. Existing entries get their value set to 0
        // rather than removed.
        for (int index = first; index <= last; index++) {
            int position = blockPool.arda(index);
            if (position != -1) {
                BlockInfo entry = blockPool.arcw(position);
                entry.xvc((byte)0);
            }
        }
        // Rescans every entry, not just the range. agpe becomes the highest remaining xvf(), or 0
        // when the pool is empty.
        int maxLevel = 0;
        for (int i = 0; i < blockPool.Count; i++) {
            BlockInfo entry = blockPool.arcw(i);
            if (entry.xvf() > maxLevel) {
                maxLevel = entry.xvf();
            }
        }
        agpe = (byte)maxLevel;
    }

    public void ComputeLevels(int first, int last) {
        for (int index = first; index <= last; index++) {
            int position = blockPool.arda(index);
            // A missing index is created with arcy, then given xvc(15) and a value of 1.
            if (position == -1) {
                BlockInfo created = blockPool.arcy(index);
                created.xvc(15);
                created.xvc((byte)1);
                if (created.xvf() > agpe) {
                    agpe = created.xvf();
                }
            }
            else {
                BlockInfo existing = blockPool.arcw(position);
                // Caps at 7: a value of 6 becomes 7, while 7 stays 7.
                if (existing.xvf() < 7) {
                    existing.xvc((byte)(existing.xvf() + 1));
                }
                if (existing.xvf() > agpe) {
                    agpe = existing.xvf();
                }
            }
        }
    }

    public void WriteEntries(int first, int last, bool collapsed) {
        for (int index = first; index <= last; index++) {
            // Creates or increments each entry as ComputeLevels does, and also sets xva(collapsed)
            // on it.
            int position = blockPool.arda(index);
            BlockInfo entry;
            if (position == -1) {
                entry = blockPool.arcy(index);
                entry.xvc(15);
                entry.xvc((byte)1);
                entry.xva(collapsed);
            }
            else {
                entry = blockPool.arcw(position);
                if (entry.xvf() < 7) {
                    entry.xvc((byte)(entry.xvf() + 1));
                }
                entry.xva(collapsed);
            }
            if (entry.xvf() > agpe) {
                agpe = entry.xvf();
            }
            if (!collapsed) {
                continue;
            }
            // With collapsed set, only the boundary entry gets xvc(true): the last one when qpi
            // holds, otherwise the first one. When first equals last and qpi holds, the last-index
            // branch wins.
            if (index == last && agox.lqc().qpi) {
                entry.xvc(true);
                // Stays within 16383, so the neighbour index never exceeds 16383. A created
                // neighbour gets xvc(15) but no value byte.
                if (index < 16383) {
                    position = blockPool.arda(index + 1);
                    BlockInfo next;
                    if (position == -1) {
                        next = blockPool.arcy(index + 1);
                        next.xvc(15);
                    }
                    else {
                        next = blockPool.arcw(position);
                    }
                    next.xvc(true);
                }
            }
            else if (index == first && !agox.lqc().qpi) {
                entry.xvc(true);
                // Index 0 has no previous neighbour, so only the entry itself is marked.
                if (index > 0) {
                    position = blockPool.arda(index - 1);
                    BlockInfo previous;
                    if (position == -1) {
                        previous = blockPool.arcy(index - 1);
                        previous.xvc(15);
                    }
                    else {
                        previous = blockPool.arcw(position);
                    }
                    previous.xvc(true);
                }
            }
        }
    }

    public void ReserveBlocks(int first, int last, bool clear) {
        // Range validation runs before any block is touched.
        NameValidator2.bbje(first, last);
        if (clear) {
            // With clear set, each existing block in the range drops straight to 0 and gets
            // akcp(false). Indices with no block are skipped.
            for (int index = first; index <= last; index++) {
                int position = agow.FindBlockIndex(index);
                if (position == -1) {
                    continue;
                }
                CellInfo4 block = agow.GetBlock(position);
                block.akcn((byte)0);
                block.akcp(false);
            }
        }
        else {
            for (int index = first; index <= last; index++) {
                int position = agow.FindBlockIndex(index);
                if (position == -1) {
                    continue;
                }
                CellInfo4 block = agow.GetBlock(position);
                // Otherwise the value drops by one and stops at 0. akcp(false) is set only once
                // the value reaches 0.
                if (block.akde() > 0) {
                    block.akcn((byte)(block.akde() - 1));
                }
                if (block.akde() == 0) {
                    block.akcp(false);
                }
            }
        }
        // reduction starts at columnOutlineLevel and shrinks to the smallest gap between it and
        // any block's akde(). If no block exceeds it, the result is the largest akde(), or 0 with
        // no blocks. For example, a maximum of 3 with blocks at 1 and 2 gives a reduction of 1 and
        // a new value of 2.
        int reduction = columnOutlineLevel;
        for (int i = 0; i < agow.Count; i++) {
            CellInfo4 block = agow.GetBlock(i);
            int difference = columnOutlineLevel - block.akde();
            if (difference == 0) {
                // A block already at columnOutlineLevel means the maximum is unchanged, so the
                // scan stops early.
                return;
            }
            if (difference < reduction) {
                reduction = difference;
            }
        }
        columnOutlineLevel = (byte)(columnOutlineLevel - reduction);
    }

    public void ReserveDefault(int first, int last) {
        // Lowers each block in the range by one step instead of clearing it.
        ReserveBlocks(first, last, false);
    }

    public void WriteRuns(int first, int last, bool collapsed) {
        NameValidator2.bbje(first, last);
        for (int index = first; index <= last; index++) {
            // Missing indices get a block inserted, so every index in the range ends up with one.
            CellInfo4 block = agow.FindOrInsertBlock(index, false, true);
            if (block.akde() < 7) {
                block.akcn((byte)(block.akde() + 1));
            }
            block.akco(collapsed);
            if (block.akde() > columnOutlineLevel) {
                columnOutlineLevel = block.akde();
            }
            if (!collapsed) {
                continue;
            }
            // When collapsed, akcp(true) goes on the boundary block and its outer neighbour. That
            // is the last index and the one after it when qph holds, otherwise the first index and
            // the one before it. The neighbour is inserted if absent.
            if (index == last && agox.lqc().qph) {
                block.akcp(true);
                // Keeps index + 1 within 1048575.
                if (index < 1048575) {
                    block = agow.FindOrInsertBlock(index + 1, false, true);
                    block.akcp(true);
                }
            }
            else if (index == first && !agox.lqc().qph) {
                block.akcp(true);
                if (index > 0) {
                    block = agow.FindOrInsertBlock(index - 1, false, true);
                    block.akcp(true);
                }
            }
        }
    }

    public void PackLevels(int first, int last) {
        NameValidator2.bbje(first, last);
        // Same capped increment as WriteRuns, without touching akco or akcp.
        for (int index = first; index <= last; index++) {
            CellInfo4 block = agow.FindOrInsertBlock(index, false, true);
            if (block.akde() < 7) {
                block.akcn((byte)(block.akde() + 1));
            }
            if (block.akde() > columnOutlineLevel) {
                columnOutlineLevel = block.akde();
            }
        }
    }

    public void ResetCursor(int column, bool updateOtherSheets) {
        // Runs afnt before the shift.
        agqu().tcn().afnt();
        ReserveLevels(column);
        if (!updateOtherSheets) {
            return;
        }
        // Calls mef once before the per-sheet loop. The current sheet, agox.lov(), is skipped,
        // since ReserveLevels already shifted it.
        agqu().tcx().mef(agqu().tdb(), agox.lov());
        for (int sheetIndex = 0; sheetIndex < agqu().Count; sheetIndex++) {
            if (sheetIndex == agox.lov()) {
                continue;
            }
            WorkbookContext sheet = agqu().tco(sheetIndex);
            CellGrid grid = sheet.lnm();
            for (int blockIndex = 0; blockIndex < grid.agow.Count; blockIndex++) {
                CellInfo4 block = grid.agow.GetBlock(blockIndex);
                // Here akco takes a cell index, not a flag. Only cells reporting HasFormula are
                // moved by -1 at the given column.
                for (int cellIndex = 0; cellIndex < block.akck(); cellIndex++) {
                    CellValue8 cell = block.akco(cellIndex);
                    if (cell.HasFormula()) {
                        cell.MoveColumn(column, -1, agox, false);
                    }
                }
            }
            // loj is touched only when it has items.
            if (sheet.loj().Count > 0) {
                sheet.loj().amnb(column, -1, agox, false);
            }
        }
    }

    public void ReserveLevels(int column) {
        // Passes a count of 1 and false to ShiftContents.
        ShiftContents(column, 1, false);
    }
}
