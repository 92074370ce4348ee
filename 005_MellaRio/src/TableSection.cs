/*
 * Holds per-column strings for one table section and pushes them into a CellFormat11 through the
 * section writer registered under HandlerKey. WriteSections first makes sure a key is set, lets
 * that writer handle the format, then writes headers and formulas by column index. Cells and notes
 * are written only when the section is both IncludeEmpty and Locked.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class TableSection
{
    internal string Label;

    internal string HandlerKey;

    internal bool IncludeEmpty;

    internal bool Locked;

    internal string[] Headers;

    internal string[] Formulas;

    internal string[] Cells;

    internal string[] Notes;

    internal void WriteSections(CellFormat11 format, WorkbookContext4 context)
    {
        // A null key is replaced by a default and stored, so later calls reuse it; the looked-up
        // object must be a SectionWriter or the cast throws.
        if (HandlerKey == null)
        {
            HandlerKey = RecordTableEnumerator.b("", 17);
        }
        ((SectionWriter)context.aytp.annn[HandlerKey]).sdr(format);
        if (Headers != null)
        {
            // Array indexes are kept as column positions: Headers {"A", null, "", "D"} gives
            // whc(0,"A") and whc(3,"D").
            for (int i = 0; i < Headers.Length; i++)
            {
                if (Headers[i] != null && Headers[i].Length > 0)
                {
                    format.whc(i, Headers[i]);
                }
            }
        }
        if (Formulas != null)
        {
            // Formulas follow the same skip rule through whi.
            for (int i = 0; i < Formulas.Length; i++)
            {
                if (Formulas[i] != null && Formulas[i].Length > 0)
                {
                    format.whi(i, Formulas[i]);
                }
            }
        }
        // Both flags must be true; otherwise cells and notes are dropped and wir is never called.
        if (IncludeEmpty && Locked)
        {
            // This runs before any cell or note, even when both arrays are null or empty.
            format.wir(true);
            if (Cells != null)
            {
                for (int i = 0; i < Cells.Length; i++)
                {
                    if (Cells[i] != null && Cells[i].Length > 0)
                    {
                        format.wgx(i, Cells[i]);
                    }
                }
            }
            if (Notes != null)
            {
                // Notes go through whe with the same index and skip rules.
                for (int i = 0; i < Notes.Length; i++)
                {
                    if (Notes[i] != null && Notes[i].Length > 0)
                    {
                        format.whe(i, Notes[i]);
                    }
                }
            }
        }
    }
}
