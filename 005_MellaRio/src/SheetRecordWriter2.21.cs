/*
 * Computes a grid layout and builds per-slot label strings for the writer. ComputeLayout starts
 * from atos.fyl and atos.fyn and, depending on atph, atpg and the record counts of atos, sets the
 * five values fym, fyo, fyp, fyq and fyr on atos. Reset clears the counters and hashtables and
 * then runs BuildLabels over the atou tree with the gbe records and CollectKeys over atov with
 * gbd. BuildLabels walks the FormulaNode tree depth first and writes labels into atpm under a
 * running index atpk, so it relies on Reset having cleared both.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordWriter2 {
    private void ComputeLayout() {
        int top = atos.fyl;
        int left = atos.fyn;
        // When atph is set, every value takes a fixed offset and no record count matters, e.g. top
        // 2 and left 1 give fym 15, fyo 7, fyp and fyq 3, and fyr 2.
        if (atph) {
            atos.fym = top + 13;
            atos.fyo = left + 6;
            atos.fyq = atos.fyp = top + 1;
            atos.fyr = left + 1;
            return;
        }
        int start = top + 1;
        // start defaults to one past top and falls back to top when the format flag is 0, gdf is
        // false, or gbd holds exactly one record whose qlz is -2 while fzj is set and gbt is
        // false.
        if (GetFormatFlag() == 0 || !atos.gdf()
            || (atos.gbd().Count() == 1 && atos.gbd().aqse(0).qlz == -2 && atos.fzj && !atos.gbt())) {
            start = top;
        }
        if (!atpg) {
            if (atos.gbg().Count() == 0 && !atos.gdq()) {
                atos.fym = top + 13;
                atos.fyq = atos.fyp = start;
                atos.fyr = left + activeLevel;
                atos.fyo = left + 5 + activeLevel;
                return;
            }
            atos.fyr = left + activeLevel;
            atos.fyp = start;
            // fyo spans the gbg entries from fyr, e.g. fyr 4 with three gbg entries gives 6; an
            // empty list leaves fyo equal to fyr.
            atos.fyo = atos.fyr + (atos.gbg().Count() == 0 ? 0 : atos.gbg().Count() - 1);
            atos.fyq = top + 1;
            if (atos.gbe().Count() == 0) {
                atos.fym = atos.fyq;
            } else {
                // With four fyj entries and fyq at top+1, fym becomes top+4.
                atos.fym = atos.fyq + atos.fyj.Count - 1;
            }
            return;
        }
        if (atos.gbg().Count() == 0 && !atos.gdq()) {
            atos.fym = top + 13;
            atos.fyo = left + activeLevel + 5;
            atos.fyp = start;
            atos.fyq = (top + atos.gbd().Count() == 0) ? 1 : atos.gbd().Count();
            atos.fyr = left + activeLevel;
            return;
        }
        atos.fyr = left + activeLevel;
        // fyp moves one further past start only when gbd is empty, gbt is set or afod reports 5,
        // and gbh is missing or not in mode 1.
        if (atos.gbd().Count() == 0
            && (atos.gbt() || atos.fyc.tjp.lmv().afod() == (CellPosition)5)
            && (atos.gbh() == null || atos.gbh().qls != (LayoutMode)1)) {
            atos.fyp = start + 1;
        } else {
            atos.fyp = start;
        }
        if (atos.gbd().Count() != 0) {
            atos.fyo = atos.fyr + atos.fyk.Count - 1;
            // With fyk empty, the gbd count sets the span instead, so fyr 3 and two gbd records
            // give fyo 4.
            if (atos.fyk.Count == 0) {
                atos.fyo = atos.fyr + atos.gbd().Count() - 1;
            }
            if (atos.gdf()
                && (atos.gbh() == null || atos.gbd().Count() > 1
                    || (!atos.fzj && atos.gbd().Count() == 1 && atos.gbh() != null && atos.gbh().qls == (LayoutMode)2))) {
                atos.fyq = top + atos.gbd().Count() + 1;
            } else {
                atos.fyq = top + atos.gbd().Count();
            }
        } else {
            if (atos.gbg().Count() == 0 && atos.gbt()) {
                atos.fyo = atos.fyr + 6;
            } else {
                atos.fyo = atos.fyr;
            }
            if ((!atos.gbt()
                    && (atos.fyc.tjp.lmv().afod() == (CellPosition)6 || atos.fyc.tjp.lmv().afod() == (CellPosition)8))
                || (atos.gbh() != null && atos.gbh().qls == (LayoutMode)1)) {
                atos.fyq = start;
            } else {
                atos.fyq = start + 1;
            }
        }
        // fym extends from fyq over the fyj entries when gbe has any, equals fyq when only gbg has
        // entries, and is otherwise fixed 13 past fyq.
        if (atos.gbe().Count() != 0) {
            atos.fym = atos.fyq + atos.fyj.Count - 1;
        } else if (atos.gbg().Count() != 0) {
            atos.fym = atos.fyq;
        } else {
            atos.fym = atos.fyq + 13;
        }
    }

    private void Reset() {
        atpk = 0;
        atpl = 0;
        // Both tables are replaced before BuildLabels, which reads existing slots to decide
        // whether to append to them.
        atpm = new Hashtable();
        atpo = new Hashtable();
        BuildLabels(atou, atos.gbe(), 0);
        CollectKeys(atov, atos.gbd(), 0);
    }

    private void BuildLabels(FormulaNode node, RecordList2 records, int level) {
        int key = 18;
        if (node == null || node.qkx == null || node.qkx.Count == 0) {
            return;
        }
        for (int index = 0; index < node.qkx.Count; index++) {
            FormulaNode child = (FormulaNode)node.qkx[index];
            // A child at the last record level closes its slot, e.g. at level 0 with one record
            // each child writes the prefix plus 1 and advances atpk.
            if (level + 1 == records.Count()) {
                string label = (string)atpm[atpk];
                if (label != null && label.StartsWith(RecordTableEnumerator.b("", key))) {
                    atpm[atpk] = label + RecordTableEnumerator.b("", key) + (level + 1);
                } else {
                    atpm[atpk] = RecordTableEnumerator.b("", key) + (level + 1);
                }
                atpk++;
            } else if (child.qku.oet()) {
                string label = (string)atpm[atpk];
                if (label != null && label.StartsWith(RecordTableEnumerator.b("", key))) {
                    atpm[atpk] = label + RecordTableEnumerator.b("", key) + (level + 1);
                } else {
                    atpm[atpk] = RecordTableEnumerator.b("", key) + (level + 1);
                }
                atpn.Add(atpk);
                atpk++;
                BlockNode block = records.aqse(level);
                if (block.qnq()) {
                    atpm[atpk] = RecordTableEnumerator.b("", key);
                    atpk++;
                }
            } else {
                BlockNode block = records.aqse(level);
                string label = (string)atpm[atpk];
                if (label != null && label.StartsWith(RecordTableEnumerator.b("", key))) {
                    atpm[atpk] = label + RecordTableEnumerator.b("", key) + (level + 1);
                } else {
                    atpm[atpk] = RecordTableEnumerator.b("", key) + (level + 1);
                }
                // The index advances only for qmv blocks, so otherwise the recursive call appends
                // the next level's label onto the same slot through the StartsWith check.
                if (block.qmv()) {
                    atpk++;
                }
                BuildLabels(child, records, level + 1);
            }
        }
        // After the whole tree, trailing bare-prefix slots are added only when gbs holds: one
        // outside mode 1, or one per gbg entry in mode 1 with more than one gbe record.
        if (level == 0) {
            if (!atos.gbs()) {
                return;
            }
            if (atoz != (LayoutMode)1) {
                atpm[atpk] = RecordTableEnumerator.b("", key);
                atpk++;
                return;
            }
            if (atos.gbe().Count() <= 1) {
                return;
            }
            int rows = atos.gbg().Count();
            for (int i = 0; i < rows; i++) {
                atpm[atpk] = RecordTableEnumerator.b("", key);
                atpk++;
            }
            return;
        }
        if (level + 1 > records.Count()) {
            return;
        }
        BlockNode previous = records.aqse(level - 1);
        if (!previous.qnb()) {
            if (atoz == (LayoutMode)1) {
                // The two checks together skip both qmx equal to atpa and qmx equal to atpa minus
                // 1, so the lower branch needs qmx at most atpa minus 2.
                if (previous.qmx() - atpa != -1 && previous.qmx() != atpa) {
                    if (previous.qmx() < atpa) {
                        int count = atos.gbg().Count();
                        for (int i = 0; i < count; i++) {
                            atpm[atpk] = RecordTableEnumerator.b("", key) + level;
                            atpk++;
                        }
                    } else if (!previous.qmv() || !previous.qob()) {
                        atpm[atpk] = RecordTableEnumerator.b("", key) + level;
                        atpk++;
                    }
                }
            } else if (!previous.qmv() || !previous.qob()) {
                atpm[atpk] = RecordTableEnumerator.b("", key) + level;
                atpk++;
            }
        }
        if (previous.qnq()) {
            // Checking the previous slot keeps two bare-prefix slots from sitting next to each
            // other; a missing key reads as null from the Hashtable, so one is added then.
            string last = (string)atpm[atpk - 1];
            if (last == null || last != RecordTableEnumerator.b("", key)) {
                atpm[atpk] = RecordTableEnumerator.b("", key);
                atpk++;
            }
        }
    }
}
