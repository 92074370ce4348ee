/*
 * Serializes a pivot cache definition as XML and writes its cache records, either from fresh data
 * or by replaying XML streams kept from loading. WritePivotCache is the entry point. It writes the
 * root element and its attributes, then calls the writers below in a fixed order: source, fields,
 * calculated items, calculated members, dimensions, measure groups, maps and extensions. Most of
 * those writers replay a preserved stream found under a key in the cache's PreservedElements,
 * rewinding it first. The field writers pass item and group data down through WriteCacheField,
 * WriteSharedItems and WriteFieldItem. WriteRecords is a separate entry point that turns
 * source-range cells into record rows, using indexes into each field's shared items where a value
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio;
using System.IO;

partial class PivotCacheWriter
{
	/// <summary>
	/// Version number written unchanged into three separate attributes of the root element.
	/// </summary>
	private const int CacheVersion = 3;

	/// <summary>
	/// Mask cast from a negative integer. WriteSharedItems treats any bit it shares with a field's
	/// data type as setting hasSemiMixedTypes.
	/// </summary>
	private const PivotDataType SemiMixedTypesMask = (PivotDataType)(-25);

	/// <summary>
	/// Writes one complete cache definition element, then registers the source range's strings in
	/// the workbook string table. RelationsCollection _rels collects any relation created for a
	/// worksheet source, so it must be the collection saved with this cache part.
	/// </summary>
	public static void WritePivotCache(XmlWriter writer, XlsPivotCache _cache, IWorkbook _wb, string relId, RelationsCollection _rels)
	{
		XlsWorkbook wb = _wb as XlsWorkbook;
		// Preserved cache streams are used as a queue. Each call replays the first one verbatim,
		// removes it and returns at once, so nothing else is written and AddSourceStrings is not
		// run for that call.
		if (wb.PreservesPivotCache.Count > 0)
		{
			System.IO.Stream _stream = wb.PreservesPivotCache[0];
			// Rewinds because the stream may already have been read; without this the replay would
			// start mid-stream or write nothing.
			_stream.Position = 0;
			ShapeParser.WriteNodeFromStream(writer, _stream);
			wb.PreservesPivotCache.RemoveAt(0);
			return;
		}
		writer.WriteStartElement(spr1078.aggx.aalu(101156), spr1078.aggx.aalu(101160));
		// A relation attribute is written when either the caller or the cache supplies an id. The
		// cache's own RelationId takes precedence over the parameter.
		if (relId != null || _cache.RelationId != null)
		{
			if (_cache.RelationId != null)
			{
				relId = _cache.RelationId;
				// Set before the attribute block below, so the IsSaveData attribute written later
				// reflects that the cache carries its own relation.
				_cache.IsSaveData = true;
			}
			writer.WriteAttributeString(spr1078.aggx.aalu(101120), spr1078.aggx.aalu(101120), relId);
		}
		writer.WriteAttributeString(spr1078.aggx.aalu(101124), _wb.Author);
		DateTime refreshDate = _cache.RefreshDate;
		// DateTime.ToOADate gives days since the OLE Automation epoch as a double, with the time
		// of day as the fraction. For example, noon on a day yields a value ending in .5.
		double ts = refreshDate.ToOADate();
		writer.WriteAttributeString(spr1078.aggx.aalu(101152), XmlConvert.ToString(ts));
		writer.WriteAttributeString(spr1078.aggx.aalu(101150), CacheVersion.ToString());
		writer.WriteAttributeString(spr1078.aggx.aalu(101148), CacheVersion.ToString());
		writer.WriteAttributeString(spr1078.aggx.aalu(101146), CacheVersion.ToString());
		// For each of these flags the last argument is the reference value handed to the helper
		// together with the cache property.
		ExtensionWriterBase.WriteAttribute(writer, spr1078.aggx.aalu(101140), _cache.IsBackgroundQuery, false);
		ExtensionWriterBase.WriteAttribute(writer, spr1078.aggx.aalu(101138), _cache.EnableRefresh, false);
		ExtensionWriterBase.WriteAttribute(writer, spr1078.aggx.aalu(101126), _cache.IsRefreshOnLoad, false);
		ExtensionWriterBase.WriteAttribute(writer, spr1078.aggx.aalu(101144), _cache.IsInvalidData, false);
		ExtensionWriterBase.WriteAttribute(writer, spr1078.aggx.aalu(101142), _cache.IsOptimizedCache, false);
		ExtensionWriterBase.WriteAttribute(writer, spr1078.aggx.aalu(101134), _cache.IsUpgradeOnRefresh, false);
		ExtensionWriterBase.WriteAttribute(writer, spr1078.aggx.aalu(101132), _cache.SupportAdvancedDrill, false);
		ExtensionWriterBase.WriteAttribute(writer, spr1078.aggx.aalu(101130), _cache.IsSupportSubQuery, false);
		ExtensionWriterBase.WriteAttribute(writer, spr1078.aggx.aalu(101128), _cache.IsSaveData, true);
		// RecordCount is written as-is. WriteRecords uses the same count to decide whether any
		// rows are emitted.
		writer.WriteAttributeString(spr1078.aggx.aalu(101154), _cache.RecordCount.ToString());
		// The child writers run in this fixed sequence, so the child elements appear in this order
		// inside the root element.
		WriteCacheSource(writer, _cache, _rels);
		WriteCacheFields(writer, _cache.CacheFields, _cache.HasNamedRange);
		WriteCalculatedItems(writer, _cache.CacheFields);
		WriteCalculatedMembers(writer, _cache);
		WriteDimensions(writer, _cache);
		WriteMeasureGroups(writer, _cache);
		WriteMaps(writer, _cache);
		WriteExtensions(writer, _cache);
		writer.WriteEndElement();
		// Runs only after the root element is closed, and only when the source is a CellRange4.
		// Named or other range kinds add nothing to the string table here.
		CellRange4 sourceRange = _cache.SourceRange as CellRange4;
		if (sourceRange != null)
		{
			AddSourceStrings(_wb as XlsWorkbook, sourceRange);
		}
	}

	/// <summary>
	/// Copies the cache's extension XML stream into the output as a node. WriteNode with false does
	/// not add default attributes from the reader's schema information. The writer is flushed
	/// afterwards.
	/// </summary>
	private static void WriteExtensionStream(XmlWriter _writer, XlsPivotCache _cache)
	{
		if (_writer == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (_cache == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		System.IO.Stream _extStream = _cache.ExtStream;
		if (_extStream != null)
		{
			_extStream.Position = 0;
			XmlReader reader = UtilityMethods.CreateXmlReader(_extStream);
			_writer.WriteNode(reader, false);
			_writer.Flush();
		}
	}

	/// <summary>
	/// Refreshes the range, then visits every cell between the first and last row and column
	/// inclusive. The text of each cell that holds a string is added to the workbook's shared
	/// string table. Cells without strings are skipped, so a purely numeric range adds nothing.
	/// </summary>
	private static void AddSourceStrings(XlsWorkbook wb, CellRange4 _SourceRange)
	{
		IXLSRange cell = null;
		_SourceRange.Refresh();
		for (int row = _SourceRange.FirstRow(); row <= _SourceRange.LastRow(); row++)
		{
			for (int column = _SourceRange.FirstColumn(); column <= _SourceRange.LastColumn(); column++)
			{
				cell = _SourceRange.GetCell(row, column);
				if (!cell.HasString)
				{
					continue;
				}
				wb.InnerSST.AddIncrease(cell.Text, true);
			}
		}
	}

	/// <summary>
	/// Writes a wrapper element whose count attribute equals _items.Count, then one field element
	/// per index in list order. The _isLabel flag passes unchanged down to each field's shared
	/// items.
	/// </summary>
	private static void WriteCacheFields(XmlWriter _writer, CacheFieldList _items, bool _isLabel)
	{
		if (_writer == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (_items == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		int count = _items.Count;
		_writer.WriteStartElement(spr1078.aggx.aalu(101162));
		_writer.WriteAttributeString(spr1078.aggx.aalu(101164), count.ToString());
		for (int i = 0; i < count; i++)
		{
			XlsPivotCacheField item = _items.GetField(i);
			WriteCacheField(_writer, item, _isLabel);
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the cache field.
	/// </summary>
	/// <param name="_writer">The writer.</param>
	/// <param name="_field">The field.</param>
	private static void WriteCacheField(XmlWriter _writer, XlsPivotCacheField _field, bool _isLabel)
	{
		if (_writer == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (_field == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		// Name and number format index are always written. Hierarchy and level only appear when
		// positive, and the formula only for formula fields.
		_writer.WriteStartElement(spr1078.aggx.aalu(101316));
		_writer.WriteAttributeString(spr1078.aggx.aalu(101318), _field.Name);
		_writer.WriteAttributeString(spr1078.aggx.aalu(101320), _field.NumFormatIndex.ToString());
		if (_field.Hierarchy > 0)
		{
			_writer.WriteAttributeString(spr1078.aggx.aalu(101322), _field.Hierarchy.ToString());
		}
		if (_field.Level > 0)
		{
			_writer.WriteAttributeString(spr1078.aggx.aalu(101324), _field.Level.ToString());
		}
		if (_field.IsFormulaField)
		{
			_writer.WriteAttributeString(spr1078.aggx.aalu(101326), _field.Formula);
		}
		if (_field.Caption != null)
		{
			_writer.WriteAttributeString(spr1078.aggx.aalu(101328), _field.Caption);
		}
		// A field that is a discrete group, or a formula field, gets the database-field flag and
		// no shared items element. Every other field gets its shared items written.
		if ((_field.IsFieldGroup && _field.FieldGroup.IsDiscrete()) || _field.IsFormulaField)
		{
			ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101330), _field.IsDataBaseField, true);
		}
		else
		{
			WriteSharedItems(_writer, _field, _isLabel);
		}
		// A field writes either its own group definition or, when it is not a group itself, a
		// reference to the parent group index. A parent index of -1 means neither is written.
		if (_field.IsFieldGroup)
		{
			WriteFieldGroup(_writer, _field);
		}
		else if (_field.ParentFeildGroupIndex != -1)
		{
			WriteFieldGroupReference(_writer, _field, _field.ParentFeildGroupIndex);
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Derives the shared items element's attributes from the bits set in the field's data type,
	/// then writes the items themselves when needed. Calculated items are marked through
	/// GetCalculatedItemIndexes.
	/// </summary>
	private static void WriteSharedItems(XmlWriter _writer, XlsPivotCacheField _field, bool _isLabel)
	{
		IList<object> innerList = _field.Items;
		_writer.WriteStartElement(spr1078.aggx.aalu(101162));
		PivotDataType dataType = _field.DataType;
		bool hasString = (dataType & PivotDataType.String) != 0;
		bool isInteger = (dataType & PivotDataType.Integer) != 0 && (dataType & PivotDataType.Float) == 0;
		bool hasNumber = (dataType & PivotDataType.Number) != 0;
		bool hasDate = (dataType & PivotDataType.Date) != 0;
		bool hasSemiMixedTypes = (dataType & SemiMixedTypesMask) != 0;
		bool hasBlank = (dataType & PivotDataType.Blank) != 0;
		// Two or more of number, string and date make the field mixed. For example, Number|String
		// is mixed, while Number|Blank is not.
		bool hasMixedTypes = (hasNumber && hasString) || (hasNumber && hasDate) || (hasDate && hasString);
		bool isLongText = (dataType & PivotDataType.LongText) != 0;
		// Attributes describing number or date content are only considered when either bit is set.
		// Otherwise only the blank flag is written.
		if ((dataType & (PivotDataType.Number | PivotDataType.Date)) != 0)
		{
			// The attribute on the next line is written only for pure number or date content. A
			// data type of Number alone writes it, but Number|Blank or Number|String does not.
			if (!hasBlank && !hasMixedTypes)
			{
				_writer.WriteAttributeString(spr1078.aggx.aalu(101312), spr1078.aggx.aalu(101314));
			}
			// Date together with string takes this branch before the date-only branch, so that
			// combination never writes the semi-mixed or string attributes.
			if (hasDate && hasString)
			{
				ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101174), hasDate, !hasDate);
				ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101166), hasMixedTypes, false);
				ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101168), hasBlank, false);
			}
			else if (hasDate)
			{
				ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101180), hasSemiMixedTypes, !hasSemiMixedTypes);
				ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101174), hasDate, !hasDate);
				ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101172), hasString, !hasString);
				ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101168), hasBlank, false);
				ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101166), hasMixedTypes, false);
			}
			else
			{
				ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101166), hasMixedTypes, false);
				// Tracing Number|String: hasMixedTypes is true, so the mixed flag is written and
				// the string attribute is skipped here.
				if (!hasMixedTypes)
				{
					ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101172), hasString, !hasString);
				}
				ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101168), hasBlank, false);
				ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101178), hasNumber, !hasNumber);
				// isInteger is true only when the Integer bit is set and the Float bit is not.
				ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101176), isInteger, !isInteger);
			}
		}
		else
		{
			ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101168), hasBlank, false);
		}
		if (isLongText)
		{
			ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101170), isLongText, false);
		}
		// Long-text fields skip their item list by default. An explicit IsParsed value overrides
		// that in either direction: false skips the items, true writes them.
		bool skipItems = isLongText;
		if (_field.IsParsed.HasValue)
		{
			skipItems = !_field.IsParsed.Value;
		}
		List<int> list = GetCalculatedItemIndexes(_field);
		// Calculated items force the item list out even when skipping was chosen. Each item at an
		// index found in the list is written with the calculated marker.
		if (list.Count > 0 || !skipItems)
		{
			int count = innerList.Count;
			for (int i = 0; i < count; i++)
			{
				bool flag = list.Contains(i);
				object fieldItem = innerList[i];
				WriteFieldItem(_writer, fieldItem, flag);
			}
		}
		_writer.WriteEndElement();
	}

	private static void WriteCacheSource(XmlWriter _writer, XlsPivotCache _cache, RelationsCollection _rels)
	{
		if (_writer == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (_cache == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		// Dispatches on the source type. Any type not listed writes no source child at all.
		switch (_cache.SourceType)
		{
		case DataSourceType.Consolidation:
			WriteConsolidationSource(_writer, _cache, _rels);
			break;
		case DataSourceType.Worksheet:
			WriteWorksheetSource(_writer, _cache, _rels);
			break;
		case DataSourceType.ExternalData:
			WriteExternalSource(_writer, _cache);
			break;
		case DataSourceType.ScenarioPivotTable:
			WriteScenarioSource(_writer, _cache);
			break;
		}
	}

	/// <summary>
	/// Consolidation sources are only replayed from the preserved stream. When none was kept,
	/// nothing is written.
	/// </summary>
	private static void WriteConsolidationSource(XmlWriter _writer, XlsPivotCache _cache, RelationsCollection _rels)
	{
		if (_cache.PreservedElements.ContainsKey(spr1078.aggx.aalu(101186)))
		{
			System.IO.Stream _stream = _cache.PreservedElements[spr1078.aggx.aalu(101186)];
			_stream.Position = 0;
			ShapeParser.WriteNodeFromStream(_writer, _stream);
		}
	}

	private static void WriteScenarioSource(XmlWriter _writer, XlsPivotCache _cache)
	{
		if (_writer == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (_cache == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		_writer.WriteStartElement(spr1078.aggx.aalu(101236));
		_writer.WriteAttributeString(spr1078.aggx.aalu(101236), spr1078.aggx.aalu(101236));
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the worksheet source wrapper. A preserved source element is replayed verbatim if
	/// present. Otherwise a new element is built from the named range, or from the range address
	/// and sheet name, plus an optional relation id.
	/// </summary>
	private static void WriteWorksheetSource(XmlWriter _writer, XlsPivotCache _cache, RelationsCollection _rels)
	{
		_writer.WriteStartElement(spr1078.aggx.aalu(101238));
		_writer.WriteAttributeString(spr1078.aggx.aalu(101346), spr1078.aggx.aalu(101348));
		if (_cache.PreservedElements.ContainsKey(spr1078.aggx.aalu(101214)))
		{
			System.IO.Stream _stream = _cache.PreservedElements[spr1078.aggx.aalu(101214)];
			_stream.Position = 0;
			ShapeParser.WriteNodeFromStream(_writer, _stream);
		}
		else
		{
			_writer.WriteStartElement(spr1078.aggx.aalu(101192));
			IXLSRange sourceRange = _cache.SourceRange;
			CellRange4 cellRange = sourceRange as CellRange4;
			string s = null;
			if (cellRange != null)
			{
				// A relation is added to _rels whenever the source is a CellRange4, even when a
				// named range is then written instead of an address.
				s = CreateSourceRelation(cellRange, _rels);
			}
			if (_cache.HasNamedRange)
			{
				_writer.WriteAttributeString(spr1078.aggx.aalu(101216), _cache.RangeName);
			}
			else if (sourceRange != null)
			{
				// This cast assumes a source range that is not named also implements
				// ICombinedRange, because its worksheet name is read without a null check.
				ICombinedRange iCombinedRange = sourceRange as ICombinedRange;
				_writer.WriteAttributeString(spr1078.aggx.aalu(101214), sourceRange.RangeAddressLocal);
				_writer.WriteAttributeString(spr1078.aggx.aalu(101242), iCombinedRange.WorksheetName);
			}
			if (s != null)
			{
				_writer.WriteAttributeString(spr1078.aggx.aalu(101212), spr1078.aggx.aalu(101212), s);
			}
			_writer.WriteEndElement();
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Generates a fresh relation id and stores a package relation targeting only the file name
	/// part of the source workbook's URL. Each call adds a new entry, so repeated saves of the same
	/// cache create separate relations.
	/// </summary>
	private static string CreateSourceRelation(CellRange4 _source, RelationsCollection _rels)
	{
		string text = _rels.GenerateRelationId();
		string fileName = Path.GetFileName(_source.GetWorksheet().Workbook.URL);
		PackageRelation value = new PackageRelation(fileName, spr1078.aggx.aalu(101244), true);
		_rels[text] = value;
		return text;
	}

	public static void WriteExternalSource(XmlWriter _writer, XlsPivotCache _cache)
	{
		if (_writer == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (_cache == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (_cache.PreservedElements.ContainsKey(spr1078.aggx.aalu(101252)))
		{
			System.IO.Stream _stream = _cache.PreservedElements[spr1078.aggx.aalu(101252)];
			_stream.Position = 0;
			ShapeParser.WriteNodeFromStream(_writer, _stream);
		}
	}

	/// <summary>
	/// Writes one record element per data row of the source range. Rows start at index 1, so the
	/// range's first row is not written. Each column is taken up to the cache's field count. When
	/// the source worksheet is no longer in its workbook by name, or RecordCount is zero, only an
	/// empty wrapper element is written.
	/// </summary>
	public static void WriteRecords(XmlWriter _writer, XlsPivotCache _cache, MemoryStream _stream)
	{
		if (_writer == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (_cache == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		bool found = false;
		_writer.WriteStartElement(spr1078.aggx.aalu(101164), spr1078.aggx.aalu(101160));
		int count = _cache.CacheFields.GetFieldCount();
		if (_cache.SourceRange != null)
		{
			IWorkbook iWorkbook = _cache.SourceRange.Worksheet.Workbook;
			string name = _cache.SourceRange.Worksheet.Name;
			if (iWorkbook.Worksheets[name] != null && _cache.RecordCount > 0)
			{
				IMigrantRange migrantRange = (_cache.SourceRange.Worksheet as XlsWorksheet).MigrantRange;
				int rows = _cache.SourceRange.Rows.Length;
				for (int row = 1; row < rows; row++)
				{
					_writer.WriteStartElement(spr1078.aggx.aalu(101162));
					for (int column = 0; column < count; column++)
					{
						// The migrant range is repositioned for every cell using one-based
						// coordinates derived from the zero-based loop counters.
						migrantRange.ResetRowColumn(row + 1, column + 1);
						object value = migrantRange.Value2;
						// For formula cells, the cached result replaces Value2. The checks run in
						// order number, date, bool, string, so the first kind present wins.
						if (migrantRange.HasFormula)
						{
							if (migrantRange.HasFormulaNumberValue)
							{
								value = migrantRange.FormulaNumberValue;
							}
							else if (migrantRange.HasFormulaDateTime)
							{
								value = migrantRange.FormulaDateTime;
							}
							else if (migrantRange.HasFormulaBoolValue)
							{
								value = migrantRange.FormulaBoolValue;
							}
							else if (migrantRange.HasFormulaStringValue)
							{
								value = migrantRange.FormulaStringValue;
							}
						}
						IList<object> items = _cache.CacheFields.InnerList[column].Items;
						// Looks the value up among the field's shared items with Equals, which
						// needs matching runtime types. For example, a boxed double 1.0 does not
						// equal a boxed int 1. On a match the value becomes the item's index. With
						// items "A","B" and value "B", index 1 is written.
						for (int index = 0; index < items.Count; index++)
						{
							if (items[index] != null && items[index].Equals(value))
							{
								value = index;
								found = true;
								break;
							}
						}
						if (found)
						{
							_writer.WriteStartElement(spr1078.aggx.aalu(101344));
							_writer.WriteAttributeString(spr1078.aggx.aalu(101216), value.ToString());
							_writer.WriteEndElement();
							// Reset so the next column starts with no match carried over from this
							// one.
							found = false;
						}
						else
						{
							// Values with no matching shared item are written inline with their
							// own typed element.
							WriteFieldItem(_writer, value, false);
						}
					}
					_writer.WriteEndElement();
					// Flushes after each row so large record sets do not build up in the writer's
					// buffer.
					_writer.Flush();
				}
			}
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Picks the element name from the value's runtime type, checked in order bool, string,
	/// DateTime, int, double, ushort, then null. Any other type throws NotSupportedException. A
	/// null value produces an element with no value attribute.
	/// </summary>
	private static void WriteFieldItem(XmlWriter _writer, object _fieldItem, bool _isCalculated)
	{
		string text = null;
		string text2 = null;
		if (_fieldItem is bool)
		{
			text = spr1078.aggx.aalu(101248);
			text2 = XmlConvert.ToString((bool)_fieldItem);
		}
		else if (_fieldItem is string)
		{
			text2 = (string)_fieldItem;
			text = spr1078.aggx.aalu(101224);
		}
		else if (_fieldItem is DateTime)
		{
			// Dates are formatted with a fixed pattern string rather than the current culture.
			text2 = ((DateTime)_fieldItem).ToString(spr1078.aggx.aalu(101204));
			text = spr1078.aggx.aalu(101148);
		}
		else if (_fieldItem is int)
		{
			text = spr1078.aggx.aalu(101246);
			text2 = XmlConvert.ToString((int)_fieldItem);
		}
		else if (_fieldItem is double)
		{
			text = spr1078.aggx.aalu(101244);
			text2 = XmlConvert.ToString((double)_fieldItem);
		}
		else if (_fieldItem is ushort)
		{
			text = spr1078.aggx.aalu(101250);
			ushort errorOrNA = (ushort)_fieldItem;
			// A ushort is treated as an error code. GetErrorString accepts only 1 and throws for
			// any other value.
			text2 = GetErrorString(errorOrNA);
		}
		else if (_fieldItem == null)
		{
			text2 = null;
			text = spr1078.aggx.aalu(101342);
		}
		else
		{
			throw new NotSupportedException();
		}
		_writer.WriteStartElement(text);
		if (text2 != null)
		{
			_writer.WriteAttributeString(spr1078.aggx.aalu(101216), text2);
		}
		// Calculated items receive an extra marker attribute after the value.
		if (_isCalculated)
		{
			_writer.WriteAttributeString(spr1078.aggx.aalu(101338), spr1078.aggx.aalu(101340));
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Gathers every non-empty calculated item list first, so the wrapper element is written only
	/// when at least one field has calculated items. Lists are written in field order.
	/// </summary>
	private static void WriteCalculatedItems(XmlWriter _writer, CacheFieldList _items)
	{
		if (_writer == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (_items == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		List<CalculatedItemList> list = new List<CalculatedItemList>();
		foreach (XlsPivotCacheField current in _items)
		{
			if (current.CalculatedItems != null && current.CalculatedItems.Count > 0)
			{
				list.Add(current.CalculatedItems);
			}
		}
		if (list.Count <= 0)
		{
			return;
		}
		_writer.WriteStartElement(spr1078.aggx.aalu(101250));
		foreach (CalculatedItemList item in list)
		{
			WriteCalculatedItemList(_writer, item);
		}
		_writer.WriteEndElement();
	}

	private static void WriteCalculatedItemList(XmlWriter _writer, CalculatedItemList _calFields)
	{
		if (_writer == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (_calFields == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (_calFields.Count == 0)
		{
			return;
		}
		foreach (CalculatedItem current in _calFields)
		{
			WriteCalculatedItem(_writer, current);
		}
	}

	/// <summary>
	/// Writes one calculated item with its field index and formula, then its pivot area. -1 and
	/// null are the reference values given to the optional-attribute helper.
	/// </summary>
	private static void WriteCalculatedItem(XmlWriter _writer, CalculatedItem calField)
	{
		_writer.WriteStartElement(spr1078.aggx.aalu(101237));
		ExtensionWriterBase.WriteOptionalAttribute(_writer, spr1078.aggx.aalu(101230), calField.GetFieldIndex(), -1);
		ExtensionWriterBase.WriteOptionalAttribute(_writer, spr1078.aggx.aalu(101228), calField.GetFormula(), (string)null);
		WritePivotArea(_writer, calField.GetPivotArea());
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a pivot area element. The axis and area type are written only when they differ from
	/// None, because WriteEnumAttribute skips a value that compares equal to the reference. The
	/// references are written as a child element.
	/// </summary>
	internal static void WritePivotArea(XmlWriter _writer, PivotArea _view)
	{
		_writer.WriteStartElement(spr1078.aggx.aalu(101234));
		WriteEnumAttribute(_writer, spr1078.aggx.aalu(101232), _view.GetAxis(), AxisTypes.None);
		ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101222), _view.IsLabelOnly(), false);
		ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101226), _view.IsGrandRow(), false);
		ExtensionWriterBase.WriteOptionalAttribute(_writer, spr1078.aggx.aalu(101260), _view.GetField(), -1);
		ExtensionWriterBase.WriteOptionalAttribute(_writer, spr1078.aggx.aalu(101260), _view.GetFieldPosition(), -1);
		ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101218), _view.IsGrandColumn(), false);
		ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101258), _view.IsCacheIndex(), false);
		ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101258), _view.IsCollapsedLevelsAreSubtotals(), false);
		ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101256), _view.IsOutline(), true);
		ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101262), _view.IsDataOnly(), false);
		WriteEnumAttribute(_writer, spr1078.aggx.aalu(101210), _view.GetAreaType(), PivotAreaType.None);
		WriteReferences(_writer, _view.GetReferences());
		_writer.WriteEndElement();
	}

	/// <summary>
	/// The count attribute equals the number of items, followed by one reference element per item
	/// in collection order.
	/// </summary>
	private static void WriteReferences(XmlWriter _writer, ItemCollection _hierarchyItems)
	{
		_writer.WriteStartElement(spr1078.aggx.aalu(101264));
		_writer.WriteAttributeString(spr1078.aggx.aalu(101164), _hierarchyItems.Count.ToString());
		foreach (PivotItem current in _hierarchyItems)
		{
			WriteReference(_writer, current);
		}
		_writer.WriteEndElement();
	}

	private static void WriteReference(XmlWriter _writer, PivotItem _item)
	{
		_writer.WriteStartElement(spr1078.aggx.aalu(101254));
		// A field value of -2 replaces the field index with a fixed attribute. Any other value
		// goes to the optional-attribute helper with -1 as its reference.
		if (_item.GetField() != -2)
		{
			ExtensionWriterBase.WriteOptionalAttribute(_writer, spr1078.aggx.aalu(101216), _item.GetField(), -1);
		}
		else
		{
			_writer.WriteAttributeString(spr1078.aggx.aalu(101122), spr1078.aggx.aalu(101122));
		}
		// An item type with underlying value 0 is left out. Any other type is written by
		// ItemTypeWriter.
		if ((int)_item.GetItemType() != 0)
		{
			ItemTypeWriter.WriteItemType(_writer, _item.GetItemType());
		}
		ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101208), _item.IsSelected(), false);
		ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101182), _item.IsByPosition(), false);
		ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101206), _item.IsRelative(), false);
		// Each index of the item becomes its own child element carrying the index in decimal.
		foreach (int current in _item.GetIndexes())
		{
			_writer.WriteStartElement(spr1078.aggx.aalu(101220));
			_writer.WriteAttributeString(spr1078.aggx.aalu(101216), current.ToString());
			_writer.WriteEndElement();
		}
		_writer.WriteEndElement();
	}

	private static void WriteFieldGroupReference(XmlWriter _writer, XlsPivotCacheField _field, int _fld)
	{
		_writer.WriteStartElement(spr1078.aggx.aalu(101268));
		ExtensionWriterBase.WriteOptionalAttribute(_writer, spr1078.aggx.aalu(101216), _fld, -1);
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the group definition for a grouping field. The parent and base indexes use -1 as
	/// their reference value. A range group writes range properties and range group items, and a
	/// discrete group writes discrete properties and discrete group items.
	/// </summary>
	private static void WriteFieldGroup(XmlWriter _writer, XlsPivotCacheField _field)
	{
		FieldGroupInfo fieldGroup;
		fieldGroup = _field.FieldGroup;
		_writer.WriteStartElement(spr1078.aggx.aalu(101290));
		ExtensionWriterBase.WriteOptionalAttribute(_writer, spr1078.aggx.aalu(101284), fieldGroup.GetParentIndex(), -1);
		ExtensionWriterBase.WriteOptionalAttribute(_writer, spr1078.aggx.aalu(101282), fieldGroup.GetBaseIndex(), -1);
		if (!fieldGroup.IsDiscrete())
		{
			WriteRangeProperties(_writer, fieldGroup);
			WriteGroupItems(_writer, fieldGroup.GetRangeGroupItems());
		}
		else
		{
			WriteDiscreteProperties(_writer, fieldGroup);
			WriteGroupItems(_writer, fieldGroup.GetDiscreteGroupItems());
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// An empty list writes nothing, not even the wrapper. Otherwise each string becomes a child
	/// element with that string as its value.
	/// </summary>
	private static void WriteGroupItems(XmlWriter _writer, List<string> _groupItems)
	{
		if (_groupItems.Count == 0)
		{
			return;
		}
		_writer.WriteStartElement(spr1078.aggx.aalu(101332));
		foreach (string item in _groupItems)
		{
			_writer.WriteStartElement(spr1078.aggx.aalu(101334));
			_writer.WriteAttributeString(spr1078.aggx.aalu(101216), item);
			_writer.WriteEndElement();
		}
		_writer.WriteEndElement();
	}

	private static void WriteRangeProperties(XmlWriter _writer, FieldGroupInfo _fieldGroup)
	{
		_writer.WriteStartElement(spr1078.aggx.aalu(101294));
		// Date groups write start and end in the invariant sortable pattern, such as
		// 2000-01-31T00:00:00. Numeric groups use XmlConvert. Any other group writes its auto
		// start and end flags through bool.ToString, which gives True or False.
		if (_fieldGroup.IsDateGroup())
		{
			_writer.WriteAttributeString(spr1078.aggx.aalu(101278), _fieldGroup.GetStartDate().ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern));
			_writer.WriteAttributeString(spr1078.aggx.aalu(101276), _fieldGroup.GetEndDate().ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern));
		}
		else if (_fieldGroup.IsNumericGroup())
		{
			_writer.WriteAttributeString(spr1078.aggx.aalu(101272), XmlConvert.ToString(_fieldGroup.GetStartNumber()));
			_writer.WriteAttributeString(spr1078.aggx.aalu(101230), XmlConvert.ToString(_fieldGroup.GetEndNumber()));
		}
		else
		{
			_writer.WriteAttributeString(spr1078.aggx.aalu(101274), _fieldGroup.IsAutoStart().ToString());
			_writer.WriteAttributeString(spr1078.aggx.aalu(101270), _fieldGroup.IsAutoEnd().ToString());
		}
		ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101292), _fieldGroup.GetGroupBy(), PivotFieldGroupType.None);
		// An interval of exactly zero writes no interval attribute. Any other value is passed with
		// -1.0 as the reference value.
		if (_fieldGroup.GetInterval() != 0.0)
		{
			ExtensionWriterBase.WriteAttribute(_writer, spr1078.aggx.aalu(101280), _fieldGroup.GetInterval(), -1.0);
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Writes each byte of the group's discrete item array, in array order, as a child element
	/// holding the byte in decimal.
	/// </summary>
	private static void WriteDiscreteProperties(XmlWriter _writer, FieldGroupInfo _fieldGroup)
	{
		_writer.WriteStartElement(spr1078.aggx.aalu(101282));
		byte[] array = _fieldGroup.GetDiscreteItems();
		byte[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			byte b = array2[i];
			_writer.WriteStartElement(spr1078.aggx.aalu(101296));
			_writer.WriteAttributeString(spr1078.aggx.aalu(101216), b.ToString());
			_writer.WriteEndElement();
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Like the other writers of this kind, replays the preserved element stored under its own key
	/// after rewinding it, and writes nothing when the key is absent.
	/// </summary>
	private static void WriteCalculatedMembers(XmlWriter _writer, XlsPivotCache _cache)
	{
		if (_writer == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (_cache == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (_cache.PreservedElements.ContainsKey(spr1078.aggx.aalu(101298)))
		{
			System.IO.Stream _stream = _cache.PreservedElements[spr1078.aggx.aalu(101298)];
			_stream.Position = 0;
			ShapeParser.WriteNodeFromStream(_writer, _stream);
		}
	}

	private static void WriteDimensions(XmlWriter writer, XlsPivotCache cache)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (cache == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (cache.PreservedElements.ContainsKey(spr1078.aggx.aalu(101302)))
		{
			System.IO.Stream stream = cache.PreservedElements[spr1078.aggx.aalu(101302)];
			stream.Position = 0;
			ShapeParser.WriteNodeFromStream(writer, stream);
		}
	}

	private static void WriteMeasureGroups(XmlWriter writer, XlsPivotCache cache)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (cache == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (cache.PreservedElements.ContainsKey(spr1078.aggx.aalu(101306)))
		{
			System.IO.Stream stream = cache.PreservedElements[spr1078.aggx.aalu(101306)];
			stream.Position = 0;
			ShapeParser.WriteNodeFromStream(writer, stream);
		}
	}

	private static void WriteMaps(XmlWriter writer, XlsPivotCache cache)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (cache == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (cache.PreservedElements.ContainsKey(spr1078.aggx.aalu(101308)))
		{
			System.IO.Stream stream = cache.PreservedElements[spr1078.aggx.aalu(101308)];
			stream.Position = 0;
			ShapeParser.WriteNodeFromStream(writer, stream);
		}
	}

	/// <summary>
	/// A preserved extension element is replayed first. The cache's extension stream follows it, so
	/// both can appear, in that order.
	/// </summary>
	private static void WriteExtensions(XmlWriter _writer, XlsPivotCache _cache)
	{
		if (_writer == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (_cache == null)
		{
			throw new ArgumentNullException(spr1078.aggx.aalu(101162));
		}
		if (_cache.PreservedElements.ContainsKey(spr1078.aggx.aalu(101310)))
		{
			System.IO.Stream _stream = _cache.PreservedElements[spr1078.aggx.aalu(101310)];
			_stream.Position = 0;
			ShapeParser.WriteNodeFromStream(_writer, _stream);
		}
		if (_cache.ExtStream != null)
		{
			WriteExtensionStream(_writer, _cache);
		}
	}

	/// <summary>
	/// Takes, for each calculated item, the first index of the first reference in its pivot area.
	/// It expects the field's CalculatedItems to be enumerable and every such area to have at least
	/// one reference with at least one index.
	/// </summary>
	private static List<int> GetCalculatedItemIndexes(XlsPivotCacheField _field)
	{
		CalculatedItemList calculatedItems = _field.CalculatedItems;
		List<int> list = new List<int>();
		foreach (CalculatedItem value in calculatedItems)
		{
			list.Add(value.GetPivotArea().GetReferences()[0].GetIndexes()[0]);
		}
		return list;
	}

	/// <summary>
	/// Writes the attribute only when the value differs from the reference. CompareTo throws
	/// ArgumentException if the two enums are of different types. The enum name is passed through
	/// FormatEnumValue before writing.
	/// </summary>
	internal static void WriteEnumAttribute(XmlWriter _writer, string name, Enum val, Enum reference)
	{
		if (val.CompareTo(reference) != 0)
		{
			_writer.WriteAttributeString(name, ExtensionWriterBase.FormatEnumValue(val.ToString()));
		}
	}

	/// <summary>
	/// Returns one fixed string for error code 1. Any other code throws NotSupportedException,
	/// which ends the whole item write.
	/// </summary>
	private static string GetErrorString(ushort errorOrNA)
	{
		string text = spr1078.aggx.aalu(101258);
		if (errorOrNA != 1)
		{
			throw new NotSupportedException(spr1078.aggx.aalu(101258));
		}
		return text;
	}
}
