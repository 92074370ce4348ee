/*
 * Writes one object as a sequence of binary records into a memory stream, then hands the stream to
 * the archive under the given name. The order is fixed: start type 129, the shape, the placement
 * group, the chart records, optional records where their content is not null, and end type 130.
 * ObjectReader reads back this framing: 139 opens the group, 142 closes it, and 130 ends the
 * block.
 */
using System.IO;
internal partial class ObjectWriter {
  private Workbook5 owner;
  private Workbook3 workbook;
  private MemoryStream stream;
  private ArchiveWriter archive;
  private PackageBuilder package;
  internal ObjectWriter(ArchiveWriter archiveWriter, Workbook5 ownerBook) {
    owner = ownerBook;
    archive = archiveWriter;
    workbook = ownerBook.Book;
    stream = new MemoryStream();
  }
  /// <summary>
  /// One call per instance, since the stream is closed and cleared after saving.
  /// </summary>
  internal void WriteItem(PackageBuilder builder, string name, WriteOptions2 options) {
    package = builder;
    WriteRecords();
    ArchiveWriter.Save(name, stream, options);
    stream.Close();
    stream = null;
  }
  private void WriteRecords() {
    Workbook2 chart = package.Workbook;
    BiffRecordBase startRecord = new BiffRecordBase(129);
    startRecord.Write(stream);
    ShapeRecord2 shape = new ShapeRecord2();
    shape.Load(chart);
    shape.Write(stream);
    WritePlacement();
    WriteChart(chart);
    // The style record is gated on the plot area being present but is built from the chart's
    // features.
    if (package.Workbook.GetPlotArea() != null) {
      StyleRecord3 style = new StyleRecord3(chart.GetFeatures());
      style.Write(stream);
    }
    if (package.Properties.Text != null) {
      StringRecord4 title = new StringRecord4(package.Properties.Text);
      title.Write(stream);
    }
    if (package.Hyperlinks.Content != null) {
      BitmapRecord bitmap = new BitmapRecord(package.Hyperlinks.Content);
      bitmap.Write(stream);
    }
    if (package.Relations.Content != null) {
      FontRecord2 font = new FontRecord2(package.Relations.Content);
      font.Write(stream);
    }
    if (package.ThumbnailPath != null) {
      LabelRecord2 label = new LabelRecord2(package.ThumbnailPath);
      label.Write(stream);
    }
    BiffRecordBase endRecord = new BiffRecordBase(130);
    endRecord.Write(stream);
  }
  /// <summary>
  /// Writes the placement record inside a 139/142 pair, then a lone 140 record.
  /// </summary>
  private void WritePlacement() {
    BiffRecordBase a = new BiffRecordBase(139);
    a.Write(stream);
    PlacementRecord b = new PlacementRecord();
    b.Load(package.Workbook);
    b.Write(stream);
    BiffRecordBase c = new BiffRecordBase(142);
    c.Write(stream);
    BiffRecordBase d = new BiffRecordBase(140);
    d.Write(stream);
  }
  private void WriteChart(Workbook2 chart) {
    Cell6 a = chart.GetCell();
    LineRecord b = new LineRecord(chart.GetCell());
    b.Write(stream);
    ValueRecord c = new ValueRecord(chart.GetCell());
    c.Write(stream);
    WritePoint(a);
  }
  private void WritePoint(Cell6 cell) {
    PointRecord a = new PointRecord();
    a.Load(cell);
    a.Write(stream);
    // The type 480 record follows the point record.
    BiffRecordBase b = new BiffRecordBase(480);
    b.Write(stream);
  }
}
