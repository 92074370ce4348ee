/*
 * Wraps a spreadsheet column and exposes two of its boolean fields: Criteria reads and writes
 * isUpdating, and IgnoreCase reads and writes isLoading.
 */
#nullable disable
namespace Spire.Spreadsheet.Forms
{
  public class FilterOptions
  {
    private SpreadColumn column;

    internal FilterOptions(ISpreadColumn spreadColumn) => this.column = spreadColumn as SpreadColumn;

    public bool Criteria
    {
      get => this.column.isUpdating;
      set => this.column.isUpdating = value;
    }

    public bool IgnoreCase
    {
      get => this.column.isLoading;
      set => this.column.isLoading = value;
    }
  }
}
