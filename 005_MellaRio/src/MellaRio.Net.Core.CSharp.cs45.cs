/*
 * Writes workbook-level XML through an XmlWriter: pivot cache id lists with their relationships,
 * OLE size, file version, workbook protection, merged cell ranges, defined names and the whole
 * styles document. Each method reads the shared workbook state in this.aido. WriteStyles fixes the
 * order of the style sections and passes fill and border index arrays and style index maps from
 * earlier steps into later ones. It also stores one conditional-format stream per worksheet in
 * this.aidu.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class SheetXmlWriter
{
  /// <summary>
  /// Writes pairs from dataHolder.akmg() first, then one pair per pivot cache, each with a newly
  /// generated relation id. Every cache must be a key in cacheFileNames, or the indexer throws
  /// KeyNotFoundException.
  /// </summary>
  private void WritePivotCaches(
    XmlWriter writer,
    Dictionary<XlsPivotCache, string> cacheFileNames,
    RelationsCollection relations)
  {
    if (writer == null)
      throw new ArgumentNullException("");
    if (cacheFileNames == null)
      throw new ArgumentNullException("");
    if (relations == null)
      throw new ArgumentNullException("");
    XlsPivotCachesCollection pivotCaches = this.aido.PivotCaches;
    int count = pivotCaches != null ? pivotCaches.Count : 0;
    ChartReadContext dataHolder = this.aido.DataHolder;
    // The whole element is omitted only when there are no caches and akmg() is empty; dataHolder
    // itself is used without a null check.
    if (count <= 0 && dataHolder.akmg().Count <= 0)
      return;
    writer.WriteStartElement("");
    foreach (KeyValuePair<string, string> entry in dataHolder.akmg())
      this.WriteIdElement(writer, entry.Key, entry.Value);
    if (count > 0)
    {
      foreach (XlsPivotCache cache in pivotCaches)
      {
        string fileName = cacheFileNames[cache];
        string relationId = relations.GenerateRelationId();
        // A cache with Index 0 gets id 1 normally, and id 0 when Options is DoNotParsePivotTable.
        int cacheId = this.aido.Options != ExcelParseOptions.DoNotParsePivotTable ? cache.Index + 1 : cache.Index;
        this.WriteIdElement(writer, cacheId.ToString(), relationId);
        // The target is rooted by prefixing '/', so a file name "a.xml" is stored as "/a.xml".
        relations[relationId] = new Relation('/' + fileName, "Worksheets");
      }
    }
    writer.WriteEndElement();
  }

  /// <summary>
  /// Shared by both loops in WritePivotCaches: one element carrying the id and the relation id as
  /// attributes.
  /// </summary>
  private void WriteIdElement(XmlWriter writer, string id, string relationId)
  {
    writer.WriteStartElement("");
    writer.WriteAttributeString("", id);
    writer.WriteAttributeString("", "", relationId);
    writer.WriteEndElement();
  }

  private void WriteOleSize(XmlWriter writer)
  {
    if (this.aido.OleSize == null)
      return;
    writer.WriteStartElement("");
    writer.WriteAttributeString("", this.aido.OleSize.RangeAddressLocal);
    writer.WriteEndElement();
  }

  private void WriteFileVersion(
    XmlWriter writer,
    FileVersion fileVersion)
  {
    writer.WriteStartElement("");
    // Each attribute is written only when its value is non-null, so a FileVersion with all nulls
    // yields a bare element.
    if (fileVersion.ApplicationName != null)
      writer.WriteAttributeString("", fileVersion.ApplicationName);
    if (fileVersion.LastEdited != null)
      writer.WriteAttributeString("", fileVersion.LastEdited);
    if (fileVersion.LowestEdited != null)
      writer.WriteAttributeString("", fileVersion.LowestEdited);
    if (fileVersion.BuildVersion != null)
      writer.WriteAttributeString("", fileVersion.BuildVersion);
    if (fileVersion.CodeName != null)
      writer.WriteAttributeString("", fileVersion.CodeName);
    writer.WriteEndElement();
  }

  private void WriteWorkbookProtection(XmlWriter writer)
  {
    if (writer == null)
      throw new ArgumentNullException("");
    // Nothing is written unless window or cell protection is set.
    if (!this.aido.IsWindowProtection && !this.aido.IsCellProtection)
      return;
    writer.WriteStartElement("");
    ProtectionSettings password = this.aido.Password;
    // The password value is written only when smh() is non-zero.
    if (password != null && password.smh() != (ushort) 0)
      writer.WriteAttributeString("", password.smh().ToString(""));
    this.WriteBoolAttribute(writer, "", this.aido.IsCellProtection, false);
    this.WriteBoolAttribute(writer, "", this.aido.IsWindowProtection, false);
    writer.WriteEndElement();
  }

  public void WriteMergedCells(
    XmlWriter writer,
    MergedCellsHolder mergedCells)
  {
    // A null mergedCells returns before the writer is checked, so a null writer is only rejected
    // when there is something to write.
    if (mergedCells == null)
      return;
    if (writer == null)
      throw new ArgumentNullException("");
    List<Rectangle> regions = mergedCells.ncm();
    if (regions == null || regions.Count == 0)
      return;
    int count = regions.Count;
    writer.WriteStartElement("");
    // The count attribute is written before the children and equals the number of regions.
    writer.WriteAttributeString("", count.ToString());
    for (int index = 0; index < count; ++index)
    {
      // Each rectangle is mapped back to a cell range through the ncm overload and then formatted
      // by GetRangeAddress.
      RangeHelper2.CellRange2 entry = mergedCells.ncm(regions[index]);
      writer.WriteStartElement("");
      writer.WriteAttributeString("", this.GetRangeAddress(entry));
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }

  public void WriteDefinedNames(XmlWriter writer)
  {
    if (writer == null)
      throw new ArgumentNullException("");
    NamedRangeCollection names = this.aido.InnerNamesColection;
    int count = names != null ? names.yhg() : 0;
    // A null collection counts as zero and writes nothing.
    if (count <= 0)
      return;
    names.yhh();
    writer.WriteStartElement("");
    for (int index = 0; index < count; ++index)
    {
      XlsName name = (XlsName) names.__n6b86b273ff34fce19d6b804e(index);
      // Names that are null, contain '[' or whose record reports akol() are skipped. The wrapper
      // element is still written even if every name is skipped.
      if (name.Name != null && name.Name.IndexOf('[') == -1 && !name.Record.akol())
        this.WriteDefinedName(writer, name);
    }
    writer.WriteEndElement();
  }

  public Dictionary<int, int> WriteStyles(
    XmlWriter writer,
    ref Stream dxfStream)
  {
    if (writer == null)
      throw new ArgumentNullException("");
    // Passing true declares the document standalone.
    writer.WriteStartDocument(true);
    writer.WriteStartElement("", "");
    writer.WriteAttributeString("", "", null, "");
    writer.WriteAttributeString("", "", "");
    writer.WriteAttributeString("", "", null, "");
    this.WriteNumberFormats(writer);
    this.WriteFonts(writer);
    int[] fillIndexes = this.WriteFills(writer);
    int[] borderIndexes = this.WriteBorders(writer);
    Dictionary<int, int> styleIndexes = this.WriteCellStyleXfs(writer, fillIndexes, borderIndexes);
    Dictionary<int, int> formatIndexes = this.WriteCellXfs(writer, fillIndexes, borderIndexes, styleIndexes);
    this.WriteCellStyles(writer, styleIndexes);
    // When DxfCollection holds more entries than akmb(), its dxfs go into a new MemoryStream
    // handed back through the ref parameter instead of straight to the writer.
    if (this.aido.DxfCollection != null && this.aido.DxfCollection.Count > this.aido.DataHolder.akmb())
    {
      dxfStream = (Stream) new MemoryStream();
      StreamWriter output = new StreamWriter(dxfStream);
      XmlWriter xmlWriter = UtilityMethods.bxb(output);
      this.WriteDxfs(xmlWriter, this.aido.DxfCollection);
      // Flush pushes buffered XML into the MemoryStream; the StreamWriter is left undisposed, so
      // dxfStream stays open.
      xmlWriter.Flush();
    }
    int baseDxfId = 0;
    // baseDxfId starts at akmb() and is raised to DxfCollection.Count when that is larger. For
    // example, akmb() 3 and Count 5 give 5. The ref arguments let conditional-format dxf ids
    // continue across worksheets, and the per-sheet streams land in aidu in worksheet order.
    if (dxfStream == null || this.aido.DataHolder.akmb() != int.MinValue)
    {
      if (this.aido.DataHolder.akmb() != int.MinValue)
        baseDxfId = this.aido.DataHolder.akmb();
      if (this.aido.DxfCollection != null && this.aido.DxfCollection.Count > this.aido.DataHolder.akmb())
        baseDxfId = this.aido.DxfCollection.Count;
      this.aidu = new List<Stream>();
      XlsWorksheetsCollection worksheets = this.aido.InnerWorksheets;
      int count = worksheets.Count;
      for (int index = 0; index < count; ++index)
      {
        XlsWorksheet worksheet = (XlsWorksheet) worksheets[index];
        XlsWorksheetConditionalFormats conditionalFormats = worksheet.ConditionalFormats;
        Stream stream = this.SerializeConditionalFormats(ref dxfStream, conditionalFormats, ref baseDxfId);
        this.aidu.Add(stream);
      }
    }
    // If akmb() is int.MinValue and a dxf stream was created, the loop above is skipped and
    // baseDxfId stays 0. That case falls to the else branch and writes DxfCollection directly.
    if (dxfStream != null && this.aido.DataHolder.akmb() < baseDxfId && baseDxfId > 0)
      this.WriteDxfStream(writer, dxfStream);
    else if (this.aido.DxfCollection != null)
      this.WriteDxfs(writer, this.aido.DxfCollection);
    this.WriteTableStyles(writer);
    this.WriteColorPalette(writer);
    Stream source = this.aido.DataHolder.akmh();
    if (source != null)
    {
      // The stream is rewound so the whole node is copied regardless of earlier reads.
      source.Position = 0L;
      ShapeParser.WriteNodeFromStream(writer, source, true);
    }
    // Closes the root element opened at the start of the method.
    writer.WriteEndElement();
    return formatIndexes;
  }
}
