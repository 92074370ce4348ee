/*
 * Holds state shared by markers during one fill: DirectionMarker writes Direction, InsertMarker
 * reads Direction and Position, and the skip and copy markers read Workbook for sheet limits. A
 * workbook is required when the object is built.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.TemplateMarkers;
using System;

internal class MarkerOptions
{
  private DataMarkerDirection direction;
  private int position;
  private IWorkbook workbook;
  private string expression;

  public MarkerOptions(IWorkbook book)
  {
    if (book == null)
      throw new ArgumentNullException(nameof (book));
    this.workbook = book;
  }

  public DataMarkerDirection Direction
  {
    get => this.direction;
    set => this.direction = value;
  }

  public int Position
  {
    get => this.position;
    set => this.position = value;
  }

  public IWorkbook Workbook => this.workbook;

  public string Expression
  {
    get => this.expression;
    set => this.expression = value;
  }
}
