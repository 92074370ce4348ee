/*
 * Edits a named entry held by an ElementBuilder. Label reads and writes its name, SetAttribute
 * stores or replaces a sheet-qualified formula in the builder's list, and HasMatch reports whether
 * anything in the workbook refers to it. Store must be set first, since every member reads the
 * builder directly.
 */
using System;
using System.Collections;

internal class PropertyPathEditor
{
  private DocumentContext context;
  private ElementBuilder builder;

  internal PropertyPathEditor(DocumentContext context) => this.context = context;

  internal ElementBuilder Store
  {
    get => this.builder;
    set => this.builder = value;
  }

  public string Label
  {
    get => this.builder.amoh(this.context.qft().sfj());
    set => this.builder.amoh(value, this.builder.amoj(), LookupFlags.None);
  }

  public void SetAttribute(string name, string formula)
  {
    // The last '!' splits an optional sheet prefix from the name: "'My Sheet'!Total" yields sheet
    // "My Sheet" and name "Total". The quote strip assumes the prefix starts and ends with a
    // quote.
    int index = name.LastIndexOf('!');
    string sheetName = null;
    int sheetIndex = -1;
    if (index != -1)
    {
      sheetName = name.Substring(0, index);
      if (sheetName[0] == '\'')
        sheetName = sheetName.Substring(1, sheetName.Length - 2);
      sheetIndex = this.builder.amok(sheetName);
      name = name.Substring(index + 1);
    }
    // An empty formula stops here, after the sheet lookup, so nothing is added or replaced.
    if (formula == null || formula.Length == 0)
      return;
    if (formula[0] == '=')
      formula = formula.Substring(1);
    CellRange4 range = new CellRange4(this.builder);
    range.avvs(name);
    // The sheet number is stored offset by one, so an unqualified name (index -1) is stored as 0.
    range.avvw(sheetIndex + 1);
    range.avvs(this.context.qft(), formula);
    if (this.builder.amoi() == null)
      this.builder.amoj(new ArrayList());
    for (int i = 0; i < this.builder.amoi().Count; ++i)
    {
      CellRange4 existing = (CellRange4) this.builder.amoi()[i];
      // An entry with the same stored sheet number and a name equal ignoring case is replaced in
      // place; otherwise the new range is appended.
      if (existing.avvv() == sheetIndex + 1 && string.Compare(existing.avvw(), name, true) == 0)
      {
        this.builder.amoi()[i] = range;
        return;
      }
    }
    this.builder.amoi().Add(range);
  }

  public bool HasMatch
  {
    get
    {
      Hashtable fieldIndexes = new Hashtable();
      WorkbookContext workbook = this.context.qft();
      CellCollection cells = workbook.sgm();
      int cellIndex = -1;
      for (int index = 0; index < cells.Count; ++index)
      {
        // The builder is found by reference identity, and if it is absent nothing can match.
        if ((object) cells.aigs(index) == (object) this.builder)
        {
          cellIndex = index;
          break;
        }
      }
      if (cellIndex == -1)
        return false;
      FieldList fields = workbook.sft();
      for (int index = 0; index < fields.Count; ++index)
      {
        CellAddress address = fields.lla(index);
        if (address.jjz == cellIndex)
          fieldIndexes[(object) index] = (object) index;
      }
      Hashtable visited = new Hashtable();
      for (int index = 0; index < workbook.ses().Count; ++index)
      {
        ChunkNode chunk = workbook.ses().pty(index);
        // One visited table is shared by every BlitHelper.andr call over chunks and cells; the
        // first true ends the search.
        if (chunk.yvd() != null && BlitHelper.andr(chunk.yvd(), -1, -1, workbook, fieldIndexes, visited))
          return true;
      }
      for (int sheet = 0; sheet < workbook.Count; ++sheet)
      {
        BlobResolver resolver = workbook.sfk(sheet).kui();
        for (int row = 0; row < resolver.afay().Count; ++row)
        {
          Cell3 rowCells = resolver.afay().uuh(row);
          for (int column = 0; column < rowCells.ailc(); ++column)
          {
            Cell2 cell = rowCells.ailg(column);
            // Cells failing tdk are skipped; the rest check tez().acpy() when tez is non-null,
            // else tep().
            if (!cell.tdk())
              continue;
            if (cell.tez() != null)
            {
              if (BlitHelper.andr(cell.tez().acpy(), -1, -1, workbook, fieldIndexes, visited))
                return true;
            }
            else if (BlitHelper.andr(cell.tep(), -1, -1, workbook, fieldIndexes, visited))
              return true;
          }
        }
      }
      return false;
    }
  }
}
