// ITable, the public table interface, written from its implementers (CellGrid and DefaultTable implement it
// explicitly) and its callers (DefaultTable reads its style flags, SlideShapeConverter its rows and columns): the
// table style preset and the style options (right to left, first/last row and column, banded rows and columns).
// Its other members, the cell indexer, TableRows and ColumnsList, return the table model's Cell, TableRowCollection
// and ColumnCollection, which do not build in the fragment.
namespace Spire.Presentation
{
    public interface ITable
    {
        TableStylePreset StylePreset { get; set; }
        bool RightToLeft { get; set; }
        bool FirstRow { get; set; }
        bool FirstCol { get; set; }
        bool LastRow { get; set; }
        bool LastCol { get; set; }
        bool HorizontalBanding { get; set; }
        bool VerticalBanding { get; set; }
    }
}
