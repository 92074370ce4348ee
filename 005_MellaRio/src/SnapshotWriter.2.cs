/*
 * Serializes a workbook model into an in-memory stream as a sequence of numbered packets, then
 * hands that stream to Archive2.kem together with a file name and export options. The constructor
 * takes the workbook context from the package writer and creates the stream. Save runs Serialize,
 * which writes an opening packet 278, each section in a fixed order, and a closing packet 279.
 * Most sections are skipped when empty; otherwise they are wrapped in a start packet carrying the
 * item count and a matching end packet. Save closes the stream and sets it to null, so each
 * instance can be saved once.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

#pragma warning disable
internal partial class SnapshotWriter
{
  private SpreadsheetPackageWriter packageWriter;
  private WorkbookContext context;
  private MemoryStream stream;
  private Archive2 archive;

  internal SnapshotWriter(Archive2 archive, SpreadsheetPackageWriter packageWriter)
  {
    this.packageWriter = packageWriter;
    this.archive = archive;
    this.context = packageWriter.WorkbookModel;
    // The stream belongs to this writer and stays open until Save closes it.
    this.stream = new MemoryStream();
  }

  /// <summary>
  /// Serialize work book
  /// </summary>
  internal void Save(string fileName, ExportOptions2 options)
  {
    this.Serialize();
    // The whole workbook is serialized into memory before kem is called, so an exception from
    // Serialize means kem is never reached.
    Archive2.kem(fileName, this.stream, options);
    this.stream.Close();
    this.stream = null;
  }

  /// <summary>
  /// Serialize work book
  /// </summary>
  private void Serialize()
  {
    // Sections are written in this order between the 278 and 279 packets; reordering these calls
    // changes the packet sequence in the output.
    new PacketBase(278).hqr(this.stream);
    this.WriteCellStyles();
    this.WriteFonts();
    this.WriteNotes(this.packageWriter.PartFactory);
    this.WriteHyperlinks(this.packageWriter.PartFactory);
    this.WriteFilters(this.packageWriter.PartFactory);
    this.WriteSecondaryFilters(this.packageWriter.PartFactory);
    this.WriteNames(this.packageWriter.PartFactory);
    this.WritePictures();
    this.WriteSheetList();
    this.WritePalette();
    new PacketBase(279).hqr(this.stream);
  }

  private void WritePalette()
  {
    // Unlike the other sections, the palette has no count and is never skipped: it always writes
    // the nested start packets 473 and 565, then the colors, then the end packets 566 and 474.
    new PacketBase(473).hqr(this.stream);
    new PacketBase(565).hqr(this.stream);
    int index = 0;
    // Exactly 64 colors are written, indexes 0 to 63, each as an A, R, G, B entry.
    while (index < 64)
    {
      Color color = this.context.aemy().srs().qrz(index);
      new ColorEntry(color.A, color.R, color.G, color.B).hqr(this.stream);
      ++index;
    }
    new PacketBase(566).hqr(this.stream);
    new PacketBase(474).hqr(this.stream);
  }

  private void WriteSheetList()
  {
    SheetList sheets = this.context.aemy().suf();
    int count = 0;
    // A null list writes nothing at all, but a non-null empty list still writes the list chunk and
    // the 509 end packet with no sheets between them.
    if (sheets != null)
    {
      count = sheets.Count;
      new SheetListChunk(sheets).hqr(this.stream);
      int index = 0;
      while (index < count)
      {
        this.WriteSheet(sheets.asln(index));
        ++index;
      }
      new PacketBase(509).hqr(this.stream);
    }
  }

  private void WriteSheet(Expression sheet)
  {
    // Each sheet is framed by its header and a 511 end packet, with one CellRecord10 per node
    // between them.
    new SheetHeader(sheet).hqr(this.stream);
    int count = sheet.ajfc().Count;
    int index = 0;
    while (index < count)
    {
      NodeInfo node = sheet.ajfc().avrp(index);
      new CellRecord10(node).hqr(this.stream);
      ++index;
    }
    new PacketBase(511).hqr(this.stream);
  }

  private void WriteCellStyles()
  {
    ArrayList styles = this.context.aemy().stc();
    if (styles.Count > 0)
    {
      // For example, three styles give packet 615 carrying 3, three NamedRangeRecords, then packet
      // 616.
      new PacketBase(615, styles.Count).hqr(this.stream);
      int index = 0;
      while (index < styles.Count)
      {
        CellStyle4 style = (CellStyle4) styles[index];
        NamedRangeRecord record = new NamedRangeRecord();
        record.akdj(style.baad(), style.baae());
        record.hqr(this.stream);
        ++index;
      }
      new PacketBase(616).hqr(this.stream);
    }
  }

  private void WriteFonts()
  {
    ArrayList fonts = this.context.aemy().stb();
    if (fonts.Count > 0)
    {
      new PacketBase(611, fonts.Count).hqr(this.stream);
      foreach (FontInfo2 font in fonts)
      {
        StyleRecord record = new StyleRecord();
        // Unlike the style records, each font record is also given the workbook context.
        record.aavk(font, context);
        record.hqr(stream);
      }
      new PacketBase(612).hqr(this.stream);
    }
  }

  private void WriteNotes(DocumentData data)
  {
    // Notes, hyperlinks, filters and names come from the part factory's data rather than from the
    // workbook context.
    ArrayList notes = data.xwc;
    if (notes.Count > 0)
    {
      new PacketBase(603, notes.Count).hqr(this.stream);
      foreach (EntryData entry in notes)
      {
        NoteRecord record = new NoteRecord(this.context);
        record.hqv(entry);
        record.hqr(this.stream);
      }
      new PacketBase(604).hqr(this.stream);
    }
  }

  private void WriteHyperlinks(DocumentData data)
  {
    ArrayList links = data.xwd;
    if (links.Count > 0)
    {
      new PacketBase(613, links.Count).hqr(this.stream);
      foreach (Hyperlink link in links)
      {
        // Each hyperlink produces one record in the 613 to 614 block.
        PageSetupRecord record = new PageSetupRecord();
        record.WritePageSettings(link);
        record.hqr(stream);
      }
      new PacketBase(614).hqr(this.stream);
    }
  }

  private void WriteFilters(DocumentData data)
  {
    ArrayList filters = data.xwe;
    if (filters.Count > 0)
    {
      new PacketBase(626, filters.Count).hqr(this.stream);
      for (int index = 0; index < filters.Count; ++index)
      {
        Filter2 filter = (Filter2) filters[index];
        FilterRecord record = new FilterRecord();
        record.rpf(filter);
        record.hqr(this.stream);
      }
      new PacketBase(627).hqr(this.stream);
    }
  }

  private void WriteSecondaryFilters(DocumentData data)
  {
    // This uses the same FilterRecord type as WriteFilters but reads the xwf list and uses the 617
    // and 618 markers.
    ArrayList filters = data.xwf;
    if (filters.Count > 0)
    {
      new PacketBase(617, filters.Count).hqr(this.stream);
      for (int index = 0; index < filters.Count; ++index)
      {
        Filter2 filter = (Filter2) filters[index];
        FilterRecord record = new FilterRecord();
        record.rpf(filter);
        record.hqr(this.stream);
      }
      new PacketBase(618).hqr(this.stream);
    }
  }

  private void WriteNames(DocumentData data)
  {
    ArrayList names = data.xwg;
    if (names.Count > 0)
    {
      new PacketBase(619, names.Count).hqr(this.stream);
      foreach (EntryInfo entry in names)
      {
        NameHeaderPacket packet = new NameHeaderPacket();
        packet.WriteNameHeader(entry);
        packet.hqr(this.stream);
      }
      new PacketBase(620).hqr(this.stream);
    }
  }

  private void WritePictures()
  {
    ChartCollection pictures = this.context.aemy().ssg();
    int count = pictures.Count;
    if (count != 0)
    {
      // The start packet carries the count read once above, while the loop reads pictures.Count
      // again on each pass.
      new PacketBase(505, count).hqr(this.stream);
      for (int index = 0; index < pictures.Count; ++index)
      {
        CellFormat7 picture = pictures.afdq(index);
        PictureRecord record = new PictureRecord();
        record.xnl(picture, false, this.context);
        record.hqr(this.stream);
      }
      new PacketBase(506).hqr(this.stream);
    }
  }
}
#pragma warning restore
