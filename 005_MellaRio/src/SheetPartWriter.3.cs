/*
 * Builds the relationship list for one sheet part when the object is constructed, and gives each
 * related part a numbered id. Related parts include hyperlink targets, drawings, comments, shared
 * strings, a background image, embedded objects, chart bindings and custom data. The constructor
 * runs a fixed sequence of collectors. CopyExistingRelations runs first so that ids kept from the
 * source are reserved before NextRelationId hands out new ones. Part names come from counters on
 * Context that are shared across writers, so they do not collide in the package.
 * WriteRelationships later gathers referenced style ids and rewrites r:id values in the source XML
 * through CellNames and the recorded original ids.
 */
using System;
using System.Collections;
using System.IO;

partial class SheetPartWriter
{
       internal RecordContext Workbook;
       internal StyleSheet Styles;
       internal int SheetIndex;
       internal int SheetId;

       internal ExportContext2 Context;
       /// <summary>
       /// Maps each source embedding key to the relation id it gets in AddObjectParts;
       /// RemapRelationIds checks this table before the preserved relations.
       /// </summary>
       internal Hashtable CellNames = new Hashtable();
       internal FieldMap ChartBinding = new FieldMap();
       internal ArrayList DefinedNameEntries = new ArrayList();
       /// <summary>
       /// Maps an embedded part path to its payload: chart bytes or a source embedding value.
       /// Hashtable.Add throws on a repeated path, and the shared EmbeddingCounter keeps paths
       /// distinct.
       /// </summary>
       internal Hashtable ObjectMap = new Hashtable();
       internal ArrayList PackageParts = new ArrayList();
       /// <summary>
       /// Maps a hyperlink cell object to its relation id. Only cells without an inline Address get
       /// an entry.
       /// </summary>
       internal Hashtable CellLinks = new Hashtable();
       /// <summary>
       /// Stays null when the workbook has no cell builders; otherwise holds one DrawingPart per
       /// builder, in builder order.
       /// </summary>
       internal ArrayList Drawings;
       internal string BasePath;
       /// <summary>
       /// Every relationship of this sheet in insertion order, preserved entries first, as
       /// FormatEntry objects.
       /// </summary>
       internal ArrayList Relationships;
       /// <summary>
       /// Last number handed out by NextRelationId; starting from zero, the first free number is 1
       /// unless it is reserved.
       /// </summary>
       internal int RelationCounter;
       /// <summary>
       /// Numeric parts of ids copied from the source, which NextRelationId must never reuse.
       /// </summary>
       private ArrayList UsedRelationIds;
       internal string Title;
       internal SharedStringTable SharedStrings;
       internal FieldMap FieldLookup;
       internal ArrayList Columns;
       internal string ImagePath;
       internal string ImageRelId;
       internal string ChartRelId;

       internal SheetPartWriter(ExportContext2 context, RecordContext workbook, int sheetIndex, int sheetId)
       {
              Context = context;
              Styles = context.Styles;
              Workbook = workbook;
              SheetIndex = sheetIndex;
              SheetId = sheetId;
              this.Relationships = new ArrayList();
              this.UsedRelationIds = new ArrayList();
              // Must come first: it fills UsedRelationIds, and every collector below draws new ids
              // that have to skip those numbers.
              this.CopyExistingRelations();
              this.CollectDrawings();
              this.AddCommentsRelation();
              this.CollectDefinedNames();
              this.CollectColumns();
              // FieldLookup is created here, so HasPendingParts depends on the constructor having
              // run this step.
              this.CreateFieldLookup();
              this.BuildCellLinks();
              this.AddSharedStrings();
              this.BuildChartBinding();
              this.AddBackgroundImage();
              this.AddObjectParts();

              // Custom data parts are added only for this storage kind.
              if (Workbook.GetStorageKind() == LineStyle3.MustBe)
                     this.AddEmbeddedParts();
              this.AddRecordRelations();
       }

       internal void BuildCellLinks()
       {
              string path;
              string relationId;
              // A null or empty row collection adds no link relations.
              RowCollection2 rows = Workbook.GetHyperlinkRows();

              if (rows != null && rows.Count != 0)
              {
                     for (int index = 0; index < rows.Count; index++)
                     {
                            CellRef2 cell = rows.GetCell(index);
                            // Cells with a non-empty Address are skipped; only the remaining cells
                            // get a separate link part and relation.
                            if (cell.Address != null && cell.Address.Length > 0)
                                   continue;

                            // Context.NextLinkIndex is shared across writers, so each link part
                            // gets its own number in the package.
                            path = "    "
                                   + Context.NextLinkIndex() + Context.PartSuffix;
                            relationId = this.AddRelationship("    ", path);

                            CellLinks[cell] = relationId;
                     }
              }
       }

       internal void WriteRelationships()
       {
              SheetContext sheet;

              // Nothing is merged unless Styles.ReferencedIds exists. Ids are appended in order
              // (workbook defaults, each sheet's styles, then source shared ids), and this code
              // does not drop duplicates.
              if (Styles.ReferencedIds != null)
              {
                     if (Workbook.GetDefaultStyles() != null)
                     {
                            Styles.ReferencedIds.AddRange(Workbook.GetDefaultStyles().GetIds());
                     }

                     for (int index = 0; index < Workbook.GetSheets().Count; index++)
                     {
                            sheet = Workbook.GetSheets().GetSheet(index);
                            if (sheet.GetStyles() != null)
                            {
                                   Styles.ReferencedIds.AddRange(sheet.GetStyles().GetIds());
                            }
                     }

                     if (Workbook.Source != null)
                     {
                            Styles.ReferencedIds.AddRange(Workbook.Source.SharedIds);

                            // The r:id rewrite runs only when the source still carries raw XML
                            // text.
                            if (Workbook.Source.XmlContent != null)
                            {
                                   this.RemapRelationIds();
                            }
                     }
              }
       }

       /// <summary>
       /// Copies the source XML character by character, watching for the sequence space, r, :, i,
       /// d, =. On a match, the characters from index + 7 up to the next double quote are read as
       /// the old id, because index + 6 holds the opening quote. The matched text through the
       /// closing quote is replaced by a quoted id: the CellNames entry if there is one, otherwise
       /// the preserved relation found by LookupRelation, otherwise the old id unchanged. Example:
       /// for r:id="rId9" where CellNames maps rId9 to a new id, that new id is written in quotes.
       /// </summary>
       private void RemapRelationIds()
       {
              string xml = Workbook.Source.XmlContent;
              int length = xml.Length;
              System.Text.StringBuilder builder = new System.Text.StringBuilder(length);

              for (int index = 0; index < length; index++)
              {
                     char current = xml[index];
                     if (current == ' '
                            && xml[index + 1] == 'r'
                            && xml[index + 2] == ':'
                            && xml[index + 3] == 'i'
                            && xml[index + 4] == 'd'
                            && xml[index + 5] == '=')
                     {
                            System.Text.StringBuilder oldId = new System.Text.StringBuilder(3);
                            int end = index + 7;
                            for (; xml[end] != '"'; end++)
                            {
                                   oldId.Append(xml[end]);
                            }

                            string newId = (string)CellNames[oldId.ToString()];
                            if (newId == null)
                            {
                                   newId = this.LookupRelation(oldId.ToString());
                            }

                            if (newId != null)
                            {
                                   builder.Append("\"")
                                       .Append(newId)
                                       .Append("\"");
                            }
                            else
                            {
                                   builder.Append("\"")
                                      .Append(oldId.ToString())
                                      .Append("\"");
                            }

                            // Moving index to the closing quote lets the loop increment step past
                            // it, so the quote is not copied a second time.
                            index = end;
                            continue;
                     }

                     builder.Append(current);
              }

              Workbook.Source.XmlContent = builder.ToString();
       }

       /// <summary>
       /// Linear search over the preserved relations by the OriginalId stamped in
       /// CopyExistingRelations; returns null when no entry matches.
       /// </summary>
       private string LookupRelation(string originalId)
       {
              ArrayList relations = Workbook.Source.ExistingRelations;

              for (int index = 0; index < relations.Count; index++)
              {
                     FormatEntry entry = (FormatEntry)relations[index];
                     if (entry.OriginalId == originalId)
                     {
                            return entry.Id;
                     }
              }

              return null;
       }

       private void AddEmbeddedParts()
       {
              if (Workbook.GetCustomData() == null)
                     return;

              // The loop count comes from GetCustomData, while each chunk is read from
              // GetDataStore at the same index.
              int count = Workbook.GetCustomData().Count;
              for (int index = 0; index < count; index++)
              {
                     DataChunk chunk = Workbook.GetDataStore().GetChunk(index);
                     Descriptor descriptor = new Descriptor();
                     descriptor.Name = chunk.GetName();
                     // The unit name uses Context.NextCustomPartIndex, so custom parts are
                     // numbered across the whole export.
                     descriptor.Unit = "    "

                            + Context.NextCustomPartIndex() + "    ";
                     // Description stores the relation id pointing at this custom part.
                     descriptor.Description = this.AddRelationship("    ", "    " + descriptor.Unit);
                     // Encoding.Unicode produces UTF-16 little-endian bytes of the chunk text; the
                     // descriptor waits in PackageParts to be written later.
                     descriptor.Data = System.Text.Encoding.Unicode.GetBytes(chunk.GetText());
                     this.PackageParts.Add(descriptor);
                     XmlEntry entry = new XmlEntry();
                     entry.ContentType = "    ";
                     entry.PartName = "    "
                            + descriptor.Unit;
                     // Each custom part gets its own content-type entry keyed by part name.
                     this.Context.ContentTypes.Add(entry);
              }
       }

       private void AddBackgroundImage()
       {
              object background = this.Workbook.GetBackground();
              if (background != null)
              {
                     string path;
                     System.Drawing.Image image;
                     // An ArrayList background leaves ImagePath and ImageRelId unset. Any other
                     // value is cast to a byte array, and the cast throws for other types.
                     if (!(background is ArrayList))
                     {
                            // The image is decoded only to learn its RawFormat, which decides how
                            // the part is named.
                            image = System.Drawing.Image.FromStream(new MemoryStream((byte[])background));
                            int imageIndex = this.Context.NextImageIndex();
                            path = "    "
                                   + imageIndex + "    ";
                            // Bitmaps keep the name built from the image index; other formats get
                            // a name from XmlHelper that depends on the detected format.
                            if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
                            {
                                   this.ImagePath = path;

                            }
                            else
                            {
                                   this.ImagePath = XmlHelper.GetImagePartName("    ", imageIndex, image.RawFormat);
                            }

                     }
                     else
                     {
                            return;
                     }
                     this.ImageRelId = this.AddRelationship("    ", "    " + this.ImagePath);
              }
       }

       private void AddObjectParts()
       {
              // For this part suffix no object parts, object relations or content types are added.
              if (this.Context.PartSuffix == "    ")
              {
                     return;
              }

              bool added = false;
              // Non-empty chart bytes become one embedded part, and its relation id is kept in
              // ChartRelId.
              byte[] data = this.Workbook.GetChartData().GetBytes();
              if (data != null && data.Length > 0)
              {
                     // EmbeddingCounter is post-incremented on the shared context, so successive
                     // parts across writers get consecutive numbers.
                     string partName = "    " + this.Context.EmbeddingCounter++ + "    ";
                     this.ChartRelId = this.AddRelationship("    ", "    " + partName);
                     added = true;
                     this.ObjectMap.Add("    " + partName, data);

                     // With KeepEmbeddings set, each embedded part gets its own non-default
                     // content-type entry; otherwise one default entry is added below.
                     if (this.Context.KeepEmbeddings)
                     {
                            XmlEntry entry = new XmlEntry();
                            entry.PartName = "    " + partName;
                            entry.ContentType = "    ";
                            entry.IsDefault = false;
                            this.Context.ContentTypes.Add(entry);
                     }
              }

              if (this.Workbook.Source != null
                     && this.Workbook.Source.Embeddings != null
                     && this.Workbook.Source.Embeddings.Count > 0)
              {
                     IEnumerator keys = this.Workbook.Source.Embeddings.Keys.GetEnumerator();
                     while (keys.MoveNext())
                     {
                            string key = (string)keys.Current;
                            string partName = "    " + this.Context.EmbeddingCounter++ + "    ";
                            string relationId = this.AddRelationship("    ", "    " + partName);
                            // Recording key to new id lets RemapRelationIds redirect r:id
                            // references in the source XML to the renumbered part. A repeated key
                            // makes Hashtable.Add throw.
                            this.CellNames.Add(key, relationId);
                            this.ObjectMap.Add("    " + partName, this.Workbook.Source.Embeddings[key]);

                            if (this.Context.KeepEmbeddings)
                            {
                                   XmlEntry entry = new XmlEntry();
                                   entry.PartName = "    " + partName;
                                   entry.ContentType = "    ";
                                   entry.IsDefault = false;
                                   this.Context.ContentTypes.Add(entry);
                            }
                     }
                     added = true;
              }

              // Without per-part entries, one default entry is added unless a matching default
              // (compared case-insensitively by extension) is already present, for example from an
              // earlier sheet, so the default appears only once.
              if (added && !this.Context.KeepEmbeddings)
              {
                     for (int index = 0; index < this.Context.ContentTypes.Count; index++)
                     {
                            XmlEntry existing = (XmlEntry)this.Context.ContentTypes[index];
                            if (existing.IsDefault
                                   && existing.ContentType == "    "
                                   && existing.Extension != null
                                   && existing.Extension.ToLower() == "    ")
                            {
                                   return;
                            }
                     }

                     XmlEntry defaultEntry = new XmlEntry();
                     defaultEntry.Extension = "    ";
                     defaultEntry.ContentType = "    ";
                     defaultEntry.IsDefault = true;
                     this.Context.ContentTypes.Add(defaultEntry);
              }
       }

       /// <summary>
       /// The comments relation is added only when HasComments reports at least one comment;
       /// BasePath is built from the sheet index and the part suffix.
       /// </summary>
       private void AddCommentsRelation()
       {
              if (this.HasComments())
              {
                     this.BasePath = "    " + XmlHelper.FormatIndex(SheetIndex) + Context.PartSuffix;
                     this.AddRelationship("    ", "    " + this.BasePath);
              }
       }

       /// <summary>
       /// Only named ranges with a formula are collected, so Columns stays null when
       /// HasExternalLinks would return false. A name index of 0 means the range has no entry in
       /// Context.NameTable.
       /// </summary>
       private void CollectColumns()
       {
              for (int index = 0; index < Workbook.GetNamedRanges().Count; index++)
              {
                     NamedRange range = Workbook.GetNamedRanges().GetRange(index);
                     if (range.GetFormula() == null)
                     {
                            continue;
                     }
                     if (this.Columns == null)
                     {
                            this.Columns = new ArrayList();
                     }

                     ColumnInfo2 column = new ColumnInfo2();
                     column.Range = range;
                     if (range.GetNameIndex() != 0)
                     {
                            column.Name = (string)Context.NameTable[range.GetNameIndex()];
                     }
                     this.Columns.Add(column);
              }
       }

       /// <summary>
       /// Every bundle item yields one RecordBundle, but only unlinked items get a relation. An
       /// external item's target is just its file name, and a non-embedded item with a non-empty
       /// path uses the full path. Otherwise a target is generated from the sheet name and the
       /// item's position.
       /// </summary>
       private void CollectDefinedNames()
       {
              int count = Workbook.GetBundles().Count;
              for (int index = 0; index < count; index++)
              {
                     BundleItem item = Workbook.GetBundles().GetItem(index);
                     RecordBundle bundle = new RecordBundle();
                     bundle.Item = item;
                     if (!item.IsLinked())
                     {
                            if (item.IsExternal())
                            {
                                   bundle.Text3 = Path.GetFileName(item.GetPath());
                            }
                            else if (!item.IsEmbedded() && item.GetPath() != null && item.GetPath() != "")
                            {
                                   bundle.Text3 = item.GetPath();
                            }
                            else
                            {
                                   bundle.Text3
                                          = "    "
                                          + Workbook.GetSheetName()
                                          + "    "
                                          + index
                                          + "    ";
                            }
                            bundle.Text2 = this.AddRelationship("    ", "    " + bundle.Text3);
                     }
                     // A name index of -1 means the item has no name in Context.NameTable.
                     if (item.GetNameIndex() != -1)
                     {
                            bundle.Text5 = (string)Context.NameTable[item.GetNameIndex()];
                     }

                     this.DefinedNameEntries.Add(bundle);
              }
       }

       private void CreateFieldLookup()
       {
              this.FieldLookup = new FieldMap(this);
       }

       internal bool HasHyperlinks()
       {

              // True as soon as the workbook has any bundle, the same items CollectDefinedNames
              // processes.
              if (Workbook.GetBundles().Count > 0)
              {
                     return true;
              }

              return false;
       }

       /// <summary>
       /// Uses the same formula test as CollectColumns and stops at the first match.
       /// </summary>
       internal bool HasExternalLinks()
       {
              for (int index = 0; index < Workbook.GetNamedRanges().Count; index++)
              {
                     if (Workbook.GetNamedRanges().GetRange(index).GetFormula() != null)
                     {
                            return true;
                     }
              }
              return false;
       }

       private void AddRecordRelations()
       {
              if (Workbook.Records != null && Workbook.Records.Count != 0)
              {
                     for (int index = 0; index < Workbook.Records.Count; index++)
                     {
                            CellRecord7 record = Workbook.Records.GetRecord(index);
                            // Context.RecordIndexes must hold an entry for every record; unboxing
                            // a missing entry throws.
                            int recordIndex = (int)Context.RecordIndexes[record];
                            string target = "    " + recordIndex + "    ";
                            this.AddRelationship("    ", target);
                     }
              }
       }

       /// <summary>
       /// Preserved relations keep their original ids. OriginalId is stamped first so
       /// LookupRelation can find the entry by the id the source XML uses.
       /// </summary>
       private void CopyExistingRelations()
       {
              if (this.Workbook.Source != null)
              {
                     ArrayList relations = this.Workbook.Source.ExistingRelations;
                     for (int index = 0; index < relations.Count; index++)
                     {
                            FormatEntry entry = (FormatEntry)relations[index];
                            entry.OriginalId = entry.Id;
                            this.AddExistingRelation(entry.Id, entry.Type, entry.Target);
                     }

                     // External references get fresh ids. Because they are added after the
                     // preserved entries, their numbers already skip the reserved ones.
                     ArrayList references = this.Workbook.Source.ExternalRefs;
                     for (int index = 0; index < references.Count; index++)
                     {
                            FormulaRef reference = (FormulaRef)references[index];
                            reference.RelationId = this.AddRelationship("    ", reference.Target);
                     }
              }
       }

       private void AddSharedStrings()
       {
              // The table is built with this writer. A relation is added only when the table
              // reports a part name, so RelationId stays unset otherwise.
              SharedStrings = new SharedStringTable(this);
              if (SharedStrings.PartName != null)
              {
                     SharedStrings.RelationId = this.AddRelationship("    ", "    " + SharedStrings.PartName);
              }
       }

       /// <summary>
       /// Returns early when the context has no chart names, leaving ChartBinding as the empty
       /// FieldMap from the field initializer.
       /// </summary>
       private void BuildChartBinding()
       {
              if (Context.ChartNames == null || Context.ChartNames.Count == 0)
              {
                     return;
              }

              this.ChartBinding = new FieldMap();
              ObjectFactory charts = this.Workbook.GetChartData().GetCharts();
              if (charts == null || charts.Count == 0)
              {
                     return;
              }

              foreach (CellObject item in charts)
              {
                     NamedRange range = (NamedRange)(object)item;
                     if (!Context.ChartNames.ContainsKey(range.GetNameIndex()))
                     {
                            continue;
                     }
                     // Several charts with the same name index share one relation in
                     // ChartBinding's own relationship set.
                     if (!ChartBinding.Relations.ContainsKey(range.GetNameIndex()))
                     {
                            string target = "    "
                                   + (string)Context.ChartNames[range.GetNameIndex()];
                            string relationId = this.ChartBinding.AddRelationship("    ", target);
                            this.ChartBinding.Relations.Add(range.GetNameIndex(), relationId);
                     }
              }

              // When no chart matched, a fresh FieldMap replaces the partly filled one, and the
              // sheet gets no chart relation.
              if (this.ChartBinding.Entries.Count == 0)
              {
                     this.ChartBinding = new FieldMap();
                     return;
              }

              // Context.NextChartIndex numbers the binding part across writers; the sheet then
              // relates to that part.
              this.ChartBinding.PartName = "    " + XmlHelper.FormatIndex(Context.NextChartIndex()) + "    ";
              string partPath = "    " + this.ChartBinding.PartName;
              this.ChartBinding.RelationId = this.AddRelationship("    ", partPath);
       }

       /// <summary>
       /// Returns true only when the comment collection exists and holds at least one item; null
       /// and empty both return false.
       /// </summary>
       internal bool HasComments()
       {
              if (Workbook.GetComments() != null)
              {
                     if (Workbook.GetComments().Count > 0)
                     {
                            return true;
                     }
              }
              else
              {
                     return false;
              }

              return false;
       }

       /// <summary>
       /// FieldLookup must already exist; the constructor sets it in CreateFieldLookup.
       /// </summary>
       internal bool HasPendingParts()
       {
              if (this.FieldLookup.Pending.Count > 0)
              {
                     return true;
              }
              return false;
       }

       /// <summary>
       /// True only when the source exists and carries a drawing; a missing source returns false.
       /// </summary>
       internal bool HasDrawing()
       {
              if (Workbook.Source != null)
              {
                     if (Workbook.Source.Drawing != null)
                     {
                            return true;
                     }
              }
              else
              {
                     return false;
              }

              return false;
       }

       private void CollectDrawings()
       {
              if (this.Workbook.GetCellBuilders() != null)
              {
                     string target = "";
                     if (this.Workbook.GetCellBuilders().Count >= 1)
                     {
                            int count = this.Workbook.GetCellBuilders().Count;
                            this.Drawings = new ArrayList(count);
                            for (int index = 0; index < count; index++)
                            {
                                   CellBuilder builder = this.Workbook.GetCellBuilders().GetBuilder(index);
                                   DrawingPart drawing = new DrawingPart();
                                   drawing.Builder = builder;
                                   // The builder's kind depends on the style sheet version. Only
                                   // kinds 0 and 1 get a relation with a target mode; other kinds
                                   // are stored without a RelationId.
                                   drawing.Kind = builder.GetKind(this.Styles.GetVersion());
                                   if (drawing.Kind == 0 || drawing.Kind == 1)
                                   {
                                          target = builder.GetTarget().Replace("    ", "    ");
                                          // Only kind 1 targets that contain the given substring
                                          // receive the prefix.
                                          if (drawing.Kind == 1 && target.IndexOf("    ") != -1)
                                          {
                                                 target = "    " + target;
                                          }

                                          drawing.RelationId = this.AddRelationship("    ", target, "    ");
                                   }
                                   this.Drawings.Add(drawing);
                            }
                     }

              }
       }

       /// <summary>
       /// Reserves the numeric part of a preserved id; for an id such as "rId7", the text after the
       /// first three characters, 7, is parsed. A non-numeric remainder makes int.Parse throw
       /// FormatException. The id itself is kept unchanged.
       /// </summary>
       internal void AddExistingRelation(string id, string type, string target)
       {
              this.UsedRelationIds.Add(int.Parse(id.Substring(3, id.Length - 3)));
              FormatEntry entry = new FormatEntry(id, type, target, null);
              this.Relationships.Add(entry);
       }

       /// <summary>
       /// Returns only the new id; use CreateRelationship when the caller needs the FormatEntry
       /// itself.
       /// </summary>
       internal string AddRelationship(string type, string target)
       {
              string id =
                     "    "
                     + this.NextRelationId();
              FormatEntry entry = new FormatEntry(id, type, target, null);
              this.Relationships.Add(entry);
              return id;
       }

       internal FormatEntry CreateRelationship(string type, string target)
       {
              string id =
            "    "
            + this.NextRelationId();
              FormatEntry entry = new FormatEntry(id, type, target, null);
              this.Relationships.Add(entry);
              return entry;
       }

       /// <summary>
       /// Same as the two-argument overload, but also stores a target mode on the entry.
       /// </summary>
       private string AddRelationship(string type, string target, string mode)
       {
              string id =
                     "    "
                     + this.NextRelationId();
              FormatEntry entry = new FormatEntry(id, type, target, mode);
              this.Relationships.Add(entry);
              return id;
       }

       /// <summary>
       /// Advances RelationCounter until it reaches a number not reserved by AddExistingRelation.
       /// Example: with 1, 2 and 4 reserved and the counter at 0, the first call returns 3 and the
       /// next returns 5.
       /// </summary>
       private int NextRelationId()
       {
              int id;
              while (true)
              {
                     this.RelationCounter = this.RelationCounter + 1;
                     id = this.RelationCounter;
                     if (!this.UsedRelationIds.Contains(id))
                     {
                            break;
                     }
              }
              return id;
       }
}
