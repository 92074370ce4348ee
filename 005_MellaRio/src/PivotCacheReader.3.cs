/*
 * Parses a pivot cache definition XML part into a new CacheField, which it adds to the workbook's
 * shared pivot cache table, using a forward-only XmlTextReader. ReadCacheDefinition checks the
 * root through ReadRootElement and reads the root attributes. It then hands each child element to
 * a reader for the source, the fields or the hierarchies. Each of those readers descends into
 * nested readers, and each reader consumes its own element and leaves the reader just past it. The
 * source readers turn a sheet range, a defined name or a table into PivotField2 entries and size
 * the record index, and a source that cannot be resolved is recorded through
 * RegisterUnsupportedSource. LoadRecordsPart must run after ReadCacheDefinition, because it uses
 * the relation id captured from the root attributes.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PivotCacheReader
{
	#region Поля.
	/// <summary>
	/// Part name of the definition being read; it is copied into the ExternalReference when a
	/// source is reported as unsupported.
	/// </summary>
	private string m_strPartName;
	/// <summary>
	/// Shared cache table of the workbook. Every reader appends its CacheField here, so a field's
	/// Index is its position in this table.
	/// </summary>
	private FormatTable m_caches;
	/// <summary>
	/// The cache being filled. ReadCacheDefinition replaces it on each call, and every nested
	/// reader writes into whatever instance it holds at that moment.
	/// </summary>
	private CacheField m_cacheField;
	/// <summary>
	/// Last sheet resolved while reading a source. It can be replaced by the scope sheet of a
	/// defined name or by the parent sheet of a table.
	/// </summary>
	private Workbook4 m_sourceSheet;
	private ash m_workbook;
	/// <summary>
	/// Namespace URI of the root element, atomized through the reader's name table so that nested
	/// readers can compare namespaces with ReferenceEquals.
	/// </summary>
	private string m_mainNsURI;
	private PackageArchive m_fileSystem;
	private PivotCache m_pivotCache;
	/// <summary>
	/// Relation id taken from a root attribute. It stays null when that attribute is absent, and
	/// LoadRecordsPart then does nothing.
	/// </summary>
	private string m_recordsId;
	private string m_strCacheId;
	private string m_strRelationId;
	#endregion

	#region Свойства.
	/// <summary>
	/// Exposes the cache currently being filled, so that code outside these methods can read it or
	/// swap it.
	/// </summary>
	public CacheField ActiveField
	{
		get
		{
			return m_cacheField;
		}
		set
		{
			m_cacheField = value;
		}
	}
	#endregion

	#region Конструкторы.
	/// <summary>
	/// Only stores its arguments and looks up the workbook's shared cache table. No XML is read
	/// until ReadCacheDefinition is called.
	/// </summary>
	internal PivotCacheReader(PivotCache pivotCache, string partName, string cacheId, PackageArchive fileSystem, string relationId)
	{
		m_pivotCache = pivotCache;
		m_strPartName = partName;
		m_caches = pivotCache.Workbook.GetSheets().GetPivotCaches();
		m_workbook = pivotCache.Workbook;
		m_strCacheId = cacheId;
		m_fileSystem = fileSystem;
		m_strRelationId = relationId;
	}
	#endregion

	#region Методы.
	/// <summary>
	/// Registers the new CacheField before any XML is read, so the field is already in the table
	/// even when later parsing throws. Its Index equals the table count before the add, which makes
	/// it zero-based: with three caches already present, the new one gets Index 3.
	/// </summary>
	internal void ReadCacheDefinition(XmlTextReader Reader)
	{
		m_cacheField = new CacheField(m_caches);
		m_cacheField.CacheId = ValueConverter2.ParseInt(m_strCacheId);
		m_cacheField.Index = m_caches.Count;
		m_cacheField.RelationId = m_strRelationId;
		m_caches.Add(m_cacheField);
		// Keeps MaxCacheId the highest id seen. For example, reading ids 5 and then 2 leaves
		// MaxCacheId at 5.
		if (m_cacheField.CacheId > m_caches.MaxCacheId)
		{
			m_caches.MaxCacheId = m_cacheField.CacheId;
		}

		// Must come first: it validates the root and atomizes m_mainNsURI, which the nested
		// readers later compare by reference.
		ReadRootElement(Reader);
		// A self-closing root has no children to read, so only the cache registration above takes
		// effect.
		if (Reader.IsEmptyElement)
		{
			return;
		}

		if (Reader.LocalName == RecordTableEnumerator.b("", 14) && Reader.NodeType == XmlNodeType.Element)
		{
			// Root attributes are read here, before the children, so that m_recordsId and
			// RecordCount are known when the fields are sized.
			ReadDefinitionAttributes(Reader);
		}

		Reader.Read();
		// The loop stops at the root's end tag and leaves it unconsumed. Every branch must advance
		// the reader, or the loop never ends.
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			bool isElement = Reader.NodeType == XmlNodeType.Element;
			if (isElement && Reader.LocalName == RecordTableEnumerator.b("", 14))
			{
				ReadCacheSource(Reader);
			}
			else if (isElement && Reader.LocalName == RecordTableEnumerator.b("", 14))
			{
				ReadCacheFields(Reader);
			}
			else if (isElement && Reader.LocalName == RecordTableEnumerator.b("", 14))
			{
				ReadCacheHierarchies(Reader);
			}
			else if (isElement && Reader.LocalName == RecordTableEnumerator.b("", 14))
			{
				// The whole element is kept verbatim as XML text rather than parsed.
				m_cacheField.ExtensionXml = Reader.ReadOuterXml();
			}
			else
			{
				Reader.Skip();
			}
		}
	}

	/// <summary>
	/// Does nothing when the cache has no relations table or no relation id was captured. An id
	/// that is missing from the relations table is treated as invalid data and throws.
	/// </summary>
	internal void LoadRecordsPart()
	{
		Hashtable relations = m_pivotCache.GetRelations();
		if (relations == null || m_recordsId == null)
		{
			return;
		}

		if (!relations.ContainsKey(m_recordsId))
		{
			throw new FormulaException(ErrorCode2.InvalidData, RecordTableEnumerator.b("", 4) + m_recordsId + RecordTableEnumerator.b("", 4));
		}

		PartEntry entry = (PartEntry)relations[m_recordsId];
		PivotRecordsReader recordsReader = new PivotRecordsReader(m_pivotCache, m_cacheField, entry.Target, m_fileSystem);
		// Only the file name of the relation target is kept and joined to a fixed prefix, so any
		// folders in the target are dropped.
		string path = RecordTableEnumerator.b("", 4) + Path.GetFileName(entry.Target);
		XmlTextReader partReader = PackageStreams.OpenReader(m_fileSystem, path);
		// A part that cannot be opened is skipped without error, which leaves the cache without
		// records.
		if (partReader == null)
		{
			return;
		}

		recordsReader.Read(partReader);
	}

	/// <summary>
	/// Adds one CacheHierarchy for each matching child element. Other nodes are skipped, and the
	/// closing tag is consumed at the end.
	/// </summary>
	private void ReadCacheHierarchies(XmlTextReader Reader)
	{
		if (Reader.IsEmptyElement)
		{
			Reader.Skip();
			return;
		}

		Reader.Read();
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			if (Reader.LocalName == RecordTableEnumerator.b("", 19) && Reader.NodeType == XmlNodeType.Element)
			{
				ReadCacheHierarchy(Reader);
			}
			else
			{
				Reader.Skip();
			}
		}

		Reader.ReadEndElement();
	}

	/// <summary>
	/// The hierarchy is added to the list before its attributes are parsed, so its position in the
	/// list follows document order even if parsing fails later.
	/// </summary>
	private void ReadCacheHierarchy(XmlTextReader Reader)
	{
		CacheHierarchy hierarchy = new CacheHierarchy(m_cacheField);
		if (m_cacheField.Hierarchies == null)
		{
			m_cacheField.Hierarchies = new SharedItemsList();
		}
		m_cacheField.Hierarchies.Add(hierarchy);

		if (Reader.HasAttributes)
		{
			while (Reader.MoveToNextAttribute())
			{
				// Attributes in any namespace are ignored; only unqualified attributes are read.
				// The same filter is used in most of the attribute loops below.
				if (Reader.NamespaceURI != "")
				{
					continue;
				}

				if (Reader.LocalName == RecordTableEnumerator.b("", 0))
				{
					string uniqueName = Reader.Value;
					// Adds the prefix only when the value lacks it, so a value that already starts
					// with it is never prefixed twice.
					if (!uniqueName.StartsWith(RecordTableEnumerator.b("", 0)))
					{
						uniqueName = RecordTableEnumerator.b("", 0) + uniqueName;
					}
					hierarchy.SetUniqueName(uniqueName);
				}
			}
			// Moving back to the element is needed before IsEmptyElement and Read can be used
			// again after walking the attributes.
			Reader.MoveToElement();
		}

		if (Reader.IsEmptyElement)
		{
			Reader.Skip();
			return;
		}

		Reader.Read();
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			if (Reader.LocalName == RecordTableEnumerator.b("", 0) && Reader.NodeType == XmlNodeType.Element)
			{
				ReadFieldsUsage(Reader, hierarchy);
			}
			else
			{
				Reader.Skip();
			}
		}

		Reader.ReadEndElement();
	}

	/// <summary>
	/// Creates the CacheFieldInfo and attaches it to the hierarchy, replacing any earlier one. A
	/// later matching element therefore overwrites the previous info.
	/// </summary>
	private void ReadFieldsUsage(XmlTextReader Reader, CacheHierarchy hierarchy)
	{
		CacheFieldInfo info = new CacheFieldInfo();
		hierarchy.FieldInfo = info;

		if (Reader.HasAttributes)
		{
			while (Reader.MoveToNextAttribute())
			{
				if (Reader.NamespaceURI != "")
				{
					continue;
				}

				string name = Reader.LocalName;
				if (name == RecordTableEnumerator.b("", 16))
				{
					// The hidden flag can only be switched on here. Any value other than the
					// matched one leaves it at its default.
					if (Reader.Value == RecordTableEnumerator.b("", 16))
					{
						info.SetHidden(true);
					}
				}
				else if (name == RecordTableEnumerator.b("", 16))
				{
					info.SetEnabled(Reader.Value == RecordTableEnumerator.b("", 16));
				}
				else if (name == RecordTableEnumerator.b("", 16))
				{
					// The parsed value is cast to byte, which keeps only the low eight bits. For
					// example, 300 is stored as 44.
					info.Level = (byte)ValueConverter2.ParseUInt(Reader.Value);
				}
			}
			Reader.MoveToElement();
		}

		if (Reader.IsEmptyElement)
		{
			Reader.Skip();
			return;
		}

		Reader.Read();
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			// Only elements in the main namespace go to ReadGroupLevels. The test uses
			// ReferenceEquals, which depends on the atomized URI stored by ReadRootElement.
			if (Reader.NodeType == XmlNodeType.Element
				&& object.ReferenceEquals(Reader.NamespaceURI, m_mainNsURI)
				&& Reader.LocalName == RecordTableEnumerator.b("", 16))
			{
				ReadGroupLevels(Reader, info, hierarchy);
			}
			else
			{
				Reader.Skip();
			}
		}

		Reader.ReadEndElement();
	}

	private void ReadGroupLevels(XmlTextReader Reader, CacheFieldInfo info, CacheHierarchy hierarchy)
	{
		if (Reader.IsEmptyElement)
		{
			Reader.Skip();
			return;
		}

		Reader.Read();
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			if (Reader.LocalName == RecordTableEnumerator.b("", 10) && Reader.NodeType == XmlNodeType.Element)
			{
				ReadGroupLevel(Reader, info, hierarchy);
			}
			else
			{
				Reader.Skip();
			}
		}

		Reader.ReadEndElement();
	}

	/// <summary>
	/// Each matching element adds one level. Its field attribute is stored twice, once on the level
	/// and once as the hierarchy's field index.
	/// </summary>
	private void ReadGroupLevel(XmlTextReader Reader, CacheFieldInfo info, CacheHierarchy hierarchy)
	{
		CellFormat3 level = new CellFormat3();
		info.Levels.Add(level);

		if (Reader.HasAttributes)
		{
			while (Reader.MoveToNextAttribute())
			{
				if (Reader.NamespaceURI != "")
				{
					continue;
				}

				if (Reader.LocalName == RecordTableEnumerator.b("", 13))
				{
					level.SetField((ushort)ValueConverter2.ParseUInt(Reader.Value));
					hierarchy.SetFieldIndex((int)ValueConverter2.ParseUInt(Reader.Value));
					// Sets bit 1024 together with the field index. For example, field index 3
					// gives Options 1027. Because of the OR, index values of 1024 and above run
					// into that bit.
					level.Options = (ushort)(hierarchy.GetFieldIndex() | 1024);
					level.SetCount((ushort)1);
				}
			}
			Reader.MoveToElement();
		}

		if (Reader.IsEmptyElement)
		{
			Reader.Skip();
			return;
		}

		Reader.Read();
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			if (Reader.NodeType == XmlNodeType.Element
				&& object.ReferenceEquals(Reader.NamespaceURI, m_mainNsURI)
				&& Reader.LocalName == RecordTableEnumerator.b("", 13))
			{
				string value = Reader.GetAttribute(RecordTableEnumerator.b("", 13));
				if (level.Items == null)
				{
					level.Items = new ArrayList();
				}
				// Item values are stored as ints from the named attribute, in document order.
				level.Items.Add(ValueConverter2.ParseInt(value));
			}
			// Skip runs for every node, matched or not, so an item element and all its content are
			// consumed in one step.
			Reader.Skip();
		}

		Reader.ReadEndElement();
	}

	private void ReadCacheFields(XmlTextReader Reader)
	{
		if (Reader.HasAttributes)
		{
			while (Reader.MoveToNextAttribute())
			{
				if (Reader.NamespaceURI != "")
				{
					continue;
				}

				// When this attribute is present, FieldCount is reset to zero so that the
				// ReadCacheField calls below count up from nothing. The parsed value itself is not
				// stored.
				if (Reader.LocalName == RecordTableEnumerator.b("", 8))
				{
					ValueConverter2.ParseInt(Reader.Value);
					m_cacheField.FieldCount = 0;
				}
			}
			Reader.MoveToElement();
		}

		if (Reader.IsEmptyElement)
		{
			Reader.Skip();
			return;
		}

		Reader.Read();
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			if (Reader.LocalName == RecordTableEnumerator.b("", 8) && Reader.NodeType == XmlNodeType.Element)
			{
				ReadCacheField(Reader);
			}
			else
			{
				Reader.Skip();
			}
		}

		Reader.ReadEndElement();
		// The record index is sized by the larger of the source's last row and the declared record
		// count. For example, LastRow 9 and RecordCount 12 give 12.
		int lastRecord = Math.Max(m_cacheField.LastRow, m_cacheField.RecordCount);
		m_cacheField.Records = new RecordIndex(m_cacheField, lastRecord, m_cacheField.FieldCount);
	}

	/// <summary>
	/// Counts each field first and then takes it back out of FieldCount when the not-database flag
	/// is set. Fields flagged that way stay in the Fields list but are not counted.
	/// </summary>
	private void ReadCacheField(XmlTextReader Reader)
	{
		PivotCacheField field = new PivotCacheField(m_cacheField);
		m_cacheField.FieldCount++;
		field.SetSemiMixedTypes(true);
		if (m_cacheField.Fields == null)
		{
			m_cacheField.Fields = new ArrayList();
		}
		m_cacheField.Fields.Add(field);

		if (Reader.HasAttributes)
		{
			while (Reader.MoveToNextAttribute())
			{
				if (Reader.NamespaceURI != "")
				{
					continue;
				}

				string name = Reader.LocalName;
				if (name == RecordTableEnumerator.b("", 15))
				{
					field.Name = Reader.Value;
					// A shared-items list is created only for a database field that is not a
					// formula. For other fields SharedItems stays as it was, and ReadSharedItems
					// later adds to it.
					if (field.IsDatabaseField() && !field.IsFormulaField())
					{
						field.SharedItems = new ArrayList();
					}
				}
				else if (name == RecordTableEnumerator.b("", 15))
				{
					if (Reader.Value == RecordTableEnumerator.b("", 15))
					{
						field.IsNotDatabaseField = true;
						m_cacheField.FieldCount--;
					}
				}
				else if (name == RecordTableEnumerator.b("", 15))
				{
					// The formula text is stored with a prefix added and then parsed with the
					// cache as owner. A parse failure is swallowed, so Formula keeps its text and
					// ParsedFormula keeps its earlier value.
					field.SetFormulaField(true);
					field.Formula = RecordTableEnumerator.b("", 15) + Reader.Value;
					field.FormulaReferences = new ArrayList();
					try
					{
						ReadContext context = m_caches.Context;
						context.SetOwner(m_cacheField);
						field.ParsedFormula = context.GetFormulaParser().Parse(field.Formula, 0, 0, CalcDefaults.Default, CalcOptions.Normal, false, false);
						context.SetOwner(null);
					}
					catch (Exception)
					{
					}
				}
			}
			Reader.MoveToElement();
		}

		if (Reader.IsEmptyElement)
		{
			Reader.Skip();
			return;
		}

		Reader.Read();
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			bool isElement = Reader.NodeType == XmlNodeType.Element;
			if (isElement && Reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				ReadSharedItems(Reader, field);
			}
			else if (isElement && Reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				ReadFieldGroup(Reader, field);
			}
			else
			{
				Reader.Skip();
			}
		}

		Reader.ReadEndElement();
	}

	/// <summary>
	/// Marks the field as grouped and gives it a new SxRng before the children are read. Unlike the
	/// other attribute loops, this one does not filter out namespaced attributes.
	/// </summary>
	private void ReadFieldGroup(XmlTextReader Reader, PivotCacheField field)
	{
		SxRng range = new SxRng(field);
		field.Range = range;
		field.SetGrouped(true);

		if (Reader.HasAttributes)
		{
			while (Reader.MoveToNextAttribute())
			{
				string name = Reader.LocalName;
				if (name == RecordTableEnumerator.b("", 12))
				{
					range.BaseField = ValueConverter2.ParseInt(Reader.Value);
				}
				else if (name == RecordTableEnumerator.b("", 12))
				{
					range.ParentField = ValueConverter2.ParseInt(Reader.Value);
				}
			}
			Reader.MoveToElement();
		}

		if (Reader.IsEmptyElement)
		{
			Reader.Skip();
			return;
		}

		Reader.Read();
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			if (Reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(Reader.NamespaceURI, m_mainNsURI))
			{
				Reader.Skip();
			}
			else if (Reader.LocalName == RecordTableEnumerator.b("", 12))
			{
				// ReadRangeProperties reads only the attributes, so this Skip is what consumes the
				// element.
				ReadRangeProperties(Reader, range);
				Reader.Skip();
			}
			else if (Reader.LocalName == RecordTableEnumerator.b("", 12))
			{
				ReadDiscreteItems(Reader, range);
				// ReadDiscreteItems stops on its end tag without reading it, and this Skip moves
				// past that tag.
				Reader.Skip();
			}
			else if (Reader.LocalName == RecordTableEnumerator.b("", 12))
			{
				// ReadGroupItems consumes its own end tag, so no Skip follows.
				ReadGroupItems(Reader, range);
			}
			else
			{
				Reader.Skip();
			}
		}

		Reader.ReadEndElement();
	}

	/// <summary>
	/// Collects the value attribute of each matching child as a string. The method returns on the
	/// parent's end tag without consuming it, so the caller must advance past it.
	/// </summary>
	private void ReadDiscreteItems(XmlTextReader Reader, SxRng range)
	{
		if (Reader.IsEmptyElement)
		{
			Reader.Skip();
			return;
		}

		range.DiscreteItems = new ArrayList();
		Reader.Read();
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			if (Reader.NodeType == XmlNodeType.Element
				&& object.ReferenceEquals(Reader.NamespaceURI, m_mainNsURI)
				&& Reader.LocalName == RecordTableEnumerator.b("", 10))
			{
				// GetAttribute returns null when the attribute is absent, so null entries can
				// appear in the list.
				range.DiscreteItems.Add(Reader.GetAttribute(RecordTableEnumerator.b("", 10)));
			}
			Reader.Skip();
		}
	}

	/// <summary>
	/// Reads only attributes and returns with the reader back on the element, or still on it when
	/// there are no attributes.
	/// </summary>
	private void ReadRangeProperties(XmlTextReader Reader, SxRng range)
	{
		if (!Reader.HasAttributes)
		{
			return;
		}

		while (Reader.MoveToNextAttribute())
		{
			if (Reader.NamespaceURI != "")
			{
				continue;
			}

			string name = Reader.LocalName;
			if (name == RecordTableEnumerator.b("", 15))
			{
				range.GroupBy = ValueConverter2.ParseGroupBy(Reader.Value);
			}
			else if (name == RecordTableEnumerator.b("", 15))
			{
				range.AutoStart = Reader.Value == RecordTableEnumerator.b("", 15);
			}
			else if (name == RecordTableEnumerator.b("", 15))
			{
				range.AutoEnd = Reader.Value == RecordTableEnumerator.b("", 15);
			}
			else if (name == RecordTableEnumerator.b("", 15))
			{
				// DateTime.Parse uses the current culture, so how a date string is read depends on
				// the thread's culture settings.
				range.StartDate = DateTime.Parse(Reader.Value);
			}
			else if (name == RecordTableEnumerator.b("", 15))
			{
				range.EndDate = DateTime.Parse(Reader.Value);
			}
			else if (name == RecordTableEnumerator.b("", 15))
			{
				range.StartNumber = ValueConverter2.ParseDouble(Reader.Value);
			}
			else if (name == RecordTableEnumerator.b("", 15))
			{
				range.EndNumber = ValueConverter2.ParseDouble(Reader.Value);
			}
			else if (name == RecordTableEnumerator.b("", 15))
			{
				range.GroupInterval = ValueConverter2.ParseDouble(Reader.Value);
			}
		}

		Reader.MoveToElement();
	}

	/// <summary>
	/// Builds one ItemHolder for each recognised child element in the main namespace. An
	/// unrecognised element adds nothing but is still skipped.
	/// </summary>
	private void ReadGroupItems(XmlTextReader Reader, SxRng range)
	{
		if (Reader.IsEmptyElement)
		{
			Reader.Skip();
			return;
		}

		range.GroupItems = new ArrayList();
		Reader.Read();
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			if (Reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(Reader.NamespaceURI, m_mainNsURI))
			{
				Reader.Skip();
				continue;
			}

			string name = Reader.LocalName;
			ItemHolder item = null;
			if (name == RecordTableEnumerator.b("", 5))
			{
				item = new ItemHolder();
				item.Value = Reader.GetAttribute(RecordTableEnumerator.b("", 5));
			}
			else if (name == RecordTableEnumerator.b("", 5))
			{
				item = new ItemHolder();
				item.Value = ValueConverter2.ParseDouble(Reader.GetAttribute(RecordTableEnumerator.b("", 5)));
			}
			else if (name == RecordTableEnumerator.b("", 5))
			{
				item = new ItemHolder();
				// Convert.ToDateTime on a string also parses with the current culture, and it
				// returns DateTime.MinValue when the attribute is absent.
				item.Value = Convert.ToDateTime(Reader.GetAttribute(RecordTableEnumerator.b("", 5)));
			}
			else if (name == RecordTableEnumerator.b("", 5))
			{
				item = new ItemHolder();
				item.Value = Reader.GetAttribute(RecordTableEnumerator.b("", 5)) == RecordTableEnumerator.b("", 5);
			}
			else if (name == RecordTableEnumerator.b("", 5))
			{
				item = new ItemHolder();
				item.Value = null;
			}
			else if (name == RecordTableEnumerator.b("", 5))
			{
				item = new ItemHolder();
				item.Value = Reader.GetAttribute(RecordTableEnumerator.b("", 5));
			}

			if (item != null)
			{
				// The unused flag is set only when the named attribute has exactly the matched
				// value.
				if (Reader.GetAttribute(RecordTableEnumerator.b("", 5)) == RecordTableEnumerator.b("", 5))
				{
					item.Unused = true;
				}
				range.GroupItems.Add(item);
			}
			Reader.Skip();
		}

		Reader.ReadEndElement();
	}

	/// <summary>
	/// Attributes set the type flags on the field. A self-closing element marks the field as having
	/// no shared items, while the first child element in the main namespace marks it as having
	/// some.
	/// </summary>
	private void ReadSharedItems(XmlTextReader Reader, PivotCacheField field)
	{
		if (Reader.HasAttributes)
		{
			while (Reader.MoveToNextAttribute())
			{
				if (Reader.NamespaceURI != "")
				{
					continue;
				}

				string name = Reader.LocalName;
				if (name == RecordTableEnumerator.b("", 3))
				{
					field.SetMixedTypes(Reader.Value == RecordTableEnumerator.b("", 3));
				}
				else if (name == RecordTableEnumerator.b("", 3))
				{
					field.SetNonDate(Reader.Value == RecordTableEnumerator.b("", 3));
				}
				else if (name == RecordTableEnumerator.b("", 3))
				{
					field.SetContainsDate(Reader.Value == RecordTableEnumerator.b("", 3));
				}
				else if (name == RecordTableEnumerator.b("", 3))
				{
					field.SetContainsBlank(Reader.Value == RecordTableEnumerator.b("", 3));
				}
				else if (name == RecordTableEnumerator.b("", 3))
				{
					field.SetSemiMixedTypes(Reader.Value == RecordTableEnumerator.b("", 3));
				}
				else if (name == RecordTableEnumerator.b("", 3))
				{
					field.LongText = Reader.Value == RecordTableEnumerator.b("", 3);
				}
			}
			Reader.MoveToElement();
		}

		if (Reader.IsEmptyElement)
		{
			field.SetHasSharedItems(false);
			Reader.Skip();
			return;
		}

		Reader.Read();
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			if (Reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(Reader.NamespaceURI, m_mainNsURI))
			{
				Reader.Skip();
				continue;
			}

			field.SetHasSharedItems(true);
			string name = Reader.LocalName;
			ItemHolder item = null;
			if (name == RecordTableEnumerator.b("", 3))
			{
				item = new ItemHolder();
				string text = Reader.GetAttribute(RecordTableEnumerator.b("", 3));
				item.Value = ValueConverter2.ParseText(text);
			}
			else if (name == RecordTableEnumerator.b("", 3))
			{
				item = new ItemHolder();
				string number = Reader.GetAttribute(RecordTableEnumerator.b("", 3));
				// Chooses how to parse a number. ParseDouble is used when the text is at most 16
				// characters and has a '.', or when it contains either of the two marker strings.
				// Otherwise decimal.Parse with the invariant culture is used and then cast to
				// double. For example, "12345678901234567890" (20 characters, no dot) goes through
				// decimal.
				if ((number.Length <= 16 && number.IndexOf('.') != -1)
					|| number.IndexOf(RecordTableEnumerator.b("", 3)) != -1
					|| number.IndexOf(RecordTableEnumerator.b("", 3)) != -1)
				{
					item.Value = ValueConverter2.ParseDouble(number);
				}
				else
				{
					// decimal.Parse throws when the text does not fit decimal's range or format,
					// and the exception is not caught here.
					item.Value = (double)decimal.Parse(number, CultureInfo.InvariantCulture);
				}
			}
			else if (name == RecordTableEnumerator.b("", 3))
			{
				item = new ItemHolder();
				item.Value = Convert.ToDateTime(Reader.GetAttribute(RecordTableEnumerator.b("", 3)));
			}
			else if (name == RecordTableEnumerator.b("", 3))
			{
				item = new ItemHolder();
				item.Value = Reader.GetAttribute(RecordTableEnumerator.b("", 3)) == RecordTableEnumerator.b("", 3);
			}
			else if (name == RecordTableEnumerator.b("", 3))
			{
				item = new ItemHolder();
				item.Value = null;
			}
			else if (name == RecordTableEnumerator.b("", 3))
			{
				item = new ItemHolder();
				item.Value = Reader.GetAttribute(RecordTableEnumerator.b("", 3));
			}

			if (item != null)
			{
				if (Reader.GetAttribute(RecordTableEnumerator.b("", 3)) == RecordTableEnumerator.b("", 3))
				{
					item.Unused = true;
				}
				field.SharedItems.Add(item);
			}
			Reader.Skip();
		}

		Reader.ReadEndElement();
	}

	/// <summary>
	/// A self-closing element is skipped and the method returns, so no attribute is read and option
	/// 1 stays unset. This method does not filter out namespaced attributes.
	/// </summary>
	private void ReadDefinitionAttributes(XmlTextReader Reader)
	{
		if (Reader.IsEmptyElement)
		{
			Reader.Skip();
			return;
		}

		// Option 1 is switched on before the attributes are read, so a matching attribute further
		// down can switch it off again.
		m_cacheField.SetOption(true, 1);
		if (!Reader.HasAttributes)
		{
			return;
		}

		while (Reader.MoveToNextAttribute())
		{
			string name = Reader.LocalName;
			if (name == RecordTableEnumerator.b("", 14))
			{
				m_recordsId = Reader.Value;
			}
			else if (name == RecordTableEnumerator.b("", 14))
			{
				m_cacheField.RefreshedBy = Reader.Value;
			}
			else if (name == RecordTableEnumerator.b("", 14))
			{
				if (Reader.Value == RecordTableEnumerator.b("", 14))
				{
					m_cacheField.SetRefreshOnLoad(true);
				}
			}
			else if (name == RecordTableEnumerator.b("", 14))
			{
				if (Reader.Value == RecordTableEnumerator.b("", 14))
				{
					m_cacheField.SetOption(false, 1);
				}
			}
			else if (name == RecordTableEnumerator.b("", 14))
			{
				// The record count read here later takes part in sizing the record index in
				// ReadCacheFields.
				m_cacheField.RecordCount = ValueConverter2.ParseInt(Reader.Value);
			}
			else if (name == RecordTableEnumerator.b("", 14))
			{
				m_cacheField.MissingItemsLimit = ValueConverter2.ParseInt(Reader.Value);
			}
		}

		Reader.MoveToElement();
	}

	private void ReadCacheSource(XmlTextReader Reader)
	{
		string type = Reader.GetAttribute(RecordTableEnumerator.b("", 19));
		m_cacheField.SourceType = ValueConverter2.ParseSourceType(type);
		// Only the worksheet and consolidation source types are read. For any other type the cache
		// is recorded as unsupported and the whole element is skipped, children included.
		if (m_cacheField.SourceType != FieldSourceType.Worksheet && m_cacheField.SourceType != FieldSourceType.Consolidation)
		{
			RegisterUnsupportedSource();
			Reader.Skip();
			return;
		}

		if (Reader.IsEmptyElement)
		{
			Reader.Skip();
			return;
		}

		Reader.Read();
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			bool isElement = Reader.NodeType == XmlNodeType.Element;
			if (isElement && Reader.LocalName == RecordTableEnumerator.b("", 19))
			{
				ReadWorksheetSource(Reader);
			}
			else if (isElement && Reader.LocalName == RecordTableEnumerator.b("", 19))
			{
				ReadConsolidation(Reader);
			}
			else
			{
				Reader.Skip();
			}
		}

		Reader.ReadEndElement();
	}

	/// <summary>
	/// Records the part name and cache id in the workbook's list of external caches and flags the
	/// current cache as unsupported. Parsing of the rest of the definition carries on.
	/// </summary>
	private void RegisterUnsupportedSource()
	{
		ExternalReference reference = new ExternalReference();
		reference.PartName = m_strPartName;
		reference.CacheId = m_strCacheId;
		m_workbook.Converter.PivotSettings.ExternalCaches.Add(reference);
		m_cacheField.IsUnsupported = true;
	}

	/// <summary>
	/// Copies the collected PivotField2 entries into an array. An empty list leaves SourceFields
	/// unchanged rather than clearing it.
	/// </summary>
	private void StoreSourceFields(ArrayList fields)
	{
		if (fields.Count == 0)
		{
			return;
		}

		m_cacheField.SourceFields = new PivotField2[fields.Count];
		for (int i = 0; i < fields.Count; i++)
		{
			m_cacheField.SourceFields[i] = (PivotField2)fields[i];
		}
	}

	private void ReadConsolidation(XmlTextReader Reader)
	{
		// AutoPage is switched off only when the attribute has the matched value. This must happen
		// before ReadPages runs, because ReadPages sizes the page table from it.
		if (Reader.GetAttribute(RecordTableEnumerator.b("", 11)) == RecordTableEnumerator.b("", 11))
		{
			m_cacheField.AutoPage = false;
		}

		if (Reader.IsEmptyElement)
		{
			Reader.Skip();
			return;
		}

		Reader.Read();
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			bool isElement = Reader.NodeType == XmlNodeType.Element;
			if (isElement && Reader.LocalName == RecordTableEnumerator.b("", 11))
			{
				ReadPages(Reader);
			}
			else if (isElement && Reader.LocalName == RecordTableEnumerator.b("", 11))
			{
				ReadRangeSets(Reader);
			}
			else
			{
				Reader.Skip();
			}
		}

		Reader.ReadEndElement();
	}

	private void ReadRangeSets(XmlTextReader Reader)
	{
		ArrayList fields = new ArrayList();
		int index = 0;
		int count = ValueConverter2.ParseInt(Reader.GetAttribute(RecordTableEnumerator.b("", 2)));
		// The range-set table is sized from the count attribute, with a negative count clamped to
		// zero. Sets whose position falls outside the table are parsed but not stored.
		m_cacheField.RangeSets = new int[Math.Max(count, 0)][];

		if (Reader.IsEmptyElement)
		{
			Reader.Skip();
			return;
		}

		Reader.Read();
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			if (Reader.LocalName == RecordTableEnumerator.b("", 2) && Reader.NodeType == XmlNodeType.Element)
			{
				// The index counts only matching child elements, so it follows the document order
				// of the range sets.
				ReadRangeSet(Reader, fields, index);
				index++;
			}
			else
			{
				Reader.Skip();
			}
		}

		Reader.ReadEndElement();
		StoreSourceFields(fields);
	}

	private void ReadPages(XmlTextReader Reader)
	{
		int index = 0;
		int count = ValueConverter2.ParseInt(Reader.GetAttribute(RecordTableEnumerator.b("", 12)));
		// With AutoPage on, the table gets one slot whatever the count says. Any page after the
		// first is then read but not stored, because ReadPage ignores indexes that are out of
		// range.
		if (m_cacheField.AutoPage)
		{
			m_cacheField.PageItems = new string[1][];
		}
		else
		{
			m_cacheField.PageItems = new string[Math.Max(count, 0)][];
		}

		if (Reader.IsEmptyElement)
		{
			Reader.Skip();
			return;
		}

		Reader.Read();
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			if (Reader.LocalName == RecordTableEnumerator.b("", 12) && Reader.NodeType == XmlNodeType.Element)
			{
				ReadPage(Reader, index);
				index++;
			}
			else
			{
				Reader.Skip();
			}
		}

		Reader.ReadEndElement();
	}

	/// <summary>
	/// Makes an item array sized by the count attribute. Items beyond that size are skipped, and
	/// missing items leave null slots.
	/// </summary>
	private void ReadPage(XmlTextReader Reader, int pageIndex)
	{
		int index = 0;
		int count = ValueConverter2.ParseInt(Reader.GetAttribute(RecordTableEnumerator.b("", 6)));
		string[] items = new string[Math.Max(count, 0)];
		// The array is stored before it is filled, so the page table refers to the same array that
		// the loop below writes into.
		if (pageIndex >= 0 && pageIndex < m_cacheField.PageItems.Length)
		{
			m_cacheField.PageItems[pageIndex] = items;
		}

		if (Reader.IsEmptyElement)
		{
			Reader.Skip();
			return;
		}

		Reader.Read();
		while (Reader.NodeType != XmlNodeType.EndElement)
		{
			Reader.MoveToContent();
			if (Reader.LocalName == RecordTableEnumerator.b("", 6) && Reader.NodeType == XmlNodeType.Element && index < items.Length)
			{
				items[index] = Reader.GetAttribute(RecordTableEnumerator.b("", 6));
				index++;
			}
			Reader.Skip();
		}

		Reader.ReadEndElement();
	}

	private void ReadRangeSet(XmlTextReader Reader, ArrayList fields, int index)
	{
		string reference = null;
		string name = null;
		string sheet = null;

		if (Reader.HasAttributes)
		{
			int[] pages;
			// The number of page slots depends on which of the checked attributes is present,
			// tested in order: the first check gives 4 slots, then 3, 2, and 1 when none of them
			// is present.
			if (Reader.GetAttribute(RecordTableEnumerator.b("", 1)) != null)
			{
				pages = new int[4];
			}
			else if (Reader.GetAttribute(RecordTableEnumerator.b("", 1)) != null)
			{
				pages = new int[3];
			}
			else if (Reader.GetAttribute(RecordTableEnumerator.b("", 1)) != null)
			{
				pages = new int[2];
			}
			else
			{
				pages = new int[1];
			}

			if (index >= 0 && index < m_cacheField.RangeSets.Length)
			{
				m_cacheField.RangeSets[index] = pages;
			}

			while (Reader.MoveToNextAttribute())
			{
				if (Reader.NamespaceURI != "")
				{
					continue;
				}

				string attribute = Reader.LocalName;
				if (attribute == RecordTableEnumerator.b("", 1))
				{
					pages[0] = ValueConverter2.ParseInt(Reader.Value);
				}
				else if (attribute == RecordTableEnumerator.b("", 1))
				{
					// A page value whose slot lies beyond the array's length is dropped, so an
					// attribute beyond the array's size is ignored.
					if (pages.Length > 1)
					{
						pages[1] = ValueConverter2.ParseInt(Reader.Value);
					}
				}
				else if (attribute == RecordTableEnumerator.b("", 1))
				{
					if (pages.Length > 2)
					{
						pages[2] = ValueConverter2.ParseInt(Reader.Value);
					}
				}
				else if (attribute == RecordTableEnumerator.b("", 1))
				{
					if (pages.Length > 3)
					{
						pages[3] = ValueConverter2.ParseInt(Reader.Value);
					}
				}
				else if (attribute == RecordTableEnumerator.b("", 1))
				{
					reference = Reader.Value;
				}
				else if (attribute == RecordTableEnumerator.b("", 1))
				{
					name = Reader.Value;
				}
				else if (attribute == RecordTableEnumerator.b("", 1))
				{
					sheet = Reader.Value;
				}
			}
			Reader.MoveToElement();
		}

		// The element is skipped before any lookup, so the reader has already moved on even when
		// resolution fails and the method returns early.
		Reader.Skip();

		// A sheet without a name means a direct cell reference on that sheet. This path sizes the
		// record index by the larger of LastRow and RecordCount.
		if (name == null && sheet != null)
		{
			m_sourceSheet = m_workbook.GetSheets().FindSheet(sheet);
			if (m_sourceSheet == null)
			{
				RegisterUnsupportedSource();
				return;
			}

			PivotField2 field = new PivotField2(m_cacheField, m_sourceSheet, reference);
			CellRange3 range = m_sourceSheet.GetCells().GetRange(reference);
			field.Range = range;
			field.SourceRange = range;
			fields.Add(field);
			field.Source.SetSheetName(sheet);
			int columnCount = range.GetColumnCount();
			m_cacheField.FieldCount = columnCount;
			m_cacheField.SourceFieldCount = columnCount;
			// LastRow is the range's row count minus one. For example, a five-row range gives 4.
			m_cacheField.LastRow = range.GetRowCount() - 1;
			m_cacheField.SourceSheet = m_sourceSheet;
			m_cacheField.Fields = new ArrayList(m_cacheField.FieldCount);
			int lastRecord = Math.Max(m_cacheField.LastRow, m_cacheField.RecordCount);
			m_cacheField.Records = new RecordIndex(m_cacheField, lastRecord, m_cacheField.FieldCount);
			return;
		}

		bool noSheet = sheet == null;
		if (!noSheet)
		{
			m_sourceSheet = m_workbook.GetSheets().FindSheet(sheet);
			if (m_sourceSheet == null)
			{
				RegisterUnsupportedSource();
				return;
			}
		}

		bool foundOutsideScope = false;
		// A scope of -1 means no sheet was given. The lookup is first limited to that scope, and
		// then tried across the whole workbook.
		int scope = noSheet ? -1 : m_sourceSheet.GetIndex();
		ArrayData definedName = m_workbook.GetSheets().GetNames().Find(name, scope);
		if (definedName == null)
		{
			foundOutsideScope = true;
			definedName = m_workbook.GetSheets().GetNames().Find(name);
		}

		if (definedName == null)
		{
			RegisterUnsupportedSource();
			return;
		}

		if (foundOutsideScope)
		{
			// A name found only outside the requested scope moves the source sheet to the name's
			// own scope sheet.
			m_sourceSheet = definedName.GetScope().GetWorksheet();
		}

		CellRange3 namedRange = definedName.GetRange();
		if (namedRange == null)
		{
			RegisterUnsupportedSource();
			return;
		}

		PivotField2 namedField = new PivotField2(m_cacheField, m_sourceSheet, name);
		namedField.Range = namedRange;
		namedField.SourceRange = namedRange;
		fields.Add(namedField);
		int fieldCount = namedRange.GetColumnCount();
		m_cacheField.FieldCount = fieldCount;
		m_cacheField.SourceFieldCount = fieldCount;
		m_cacheField.LastRow = namedRange.GetRowCount() - 1;
		m_cacheField.SourceSheet = m_sourceSheet;
		m_cacheField.Fields = new ArrayList(m_cacheField.FieldCount);
		// Unlike the sheet path above, the record index here is sized by LastRow alone, not by the
		// larger of LastRow and RecordCount.
		m_cacheField.Records = new RecordIndex(m_cacheField, m_cacheField.LastRow, m_cacheField.FieldCount);
	}

	/// <summary>
	/// Resolves a worksheet source in one of these ways: a sheet with a relation id (an external
	/// file, recorded as unsupported), a sheet with a cell reference, a defined name, or a table,
	/// where the table is matched by its exact name or by a column-range form of its name.
	/// </summary>
	private void ReadWorksheetSource(XmlTextReader Reader)
	{
		ArrayList fields = new ArrayList();
		string reference = null;
		string name = null;
		string sheet = null;
		string relationId = null;

		if (Reader.HasAttributes)
		{
			while (Reader.MoveToNextAttribute())
			{
				string attribute = Reader.LocalName;
				if (attribute == RecordTableEnumerator.b("", 0))
				{
					reference = Reader.Value;
				}
				else if (attribute == RecordTableEnumerator.b("", 0))
				{
					name = Reader.Value;
					// Only the first character is dropped when the name begins with the matched
					// prefix.
					if (name.StartsWith(RecordTableEnumerator.b("", 0)))
					{
						name = name.Substring(1);
					}
				}
				else if (attribute == RecordTableEnumerator.b("", 0))
				{
					sheet = Reader.Value;
				}
				else if (attribute == RecordTableEnumerator.b("", 0))
				{
					relationId = Reader.Value;
				}
			}
			Reader.MoveToElement();
		}

		Reader.Skip();

		if (name == null && sheet != null)
		{
			m_sourceSheet = m_workbook.GetSheets().FindSheet(sheet);
			if (relationId != null && relationId.Length > 0)
			{
				Hashtable relations = m_pivotCache.GetRelations();
				if (relations == null)
				{
					// With a relation id but no relations table, the method returns without
					// storing fields or marking the cache unsupported.
					return;
				}

				if (!relations.ContainsKey(relationId))
				{
					throw new FormulaException(ErrorCode2.InvalidData, RecordTableEnumerator.b("", 0) + relationId + RecordTableEnumerator.b("", 0));
				}

				PartEntry entry = (PartEntry)relations[relationId];
				PivotField2 externalField = new PivotField2(m_cacheField, (Workbook4)null, reference);
				fields.Add(externalField);
				string target = entry.Target;
				string path = "";
				if (target.StartsWith(RecordTableEnumerator.b("", 0)))
				{
					target = target.Substring(1);
				}

				// The file path stays empty unless the target both contains the first marker and
				// ends with the second. When it does, a marker is put in at the last separator
				// position before the sheet name is appended.
				if (target.IndexOf(RecordTableEnumerator.b("", 0)) != -1 && target.EndsWith(RecordTableEnumerator.b("", 0)))
				{
					int position = target.LastIndexOf(RecordTableEnumerator.b("", 0));
					path = target.Substring(0, position + 1) + RecordTableEnumerator.b("", 0) + target.Substring(position + 1) + RecordTableEnumerator.b("", 0);
				}

				externalField.FilePath = path.Replace(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0)) + sheet;
				m_cacheField.Fields = new ArrayList(m_cacheField.FieldCount);
				StoreSourceFields(fields);
				RegisterUnsupportedSource();
				return;
			}

			if (m_sourceSheet == null)
			{
				RegisterUnsupportedSource();
				return;
			}

			// With no reference, nothing is added, and the StoreSourceFields call below returns at
			// once on the empty list.
			if (reference != null)
			{
				PivotField2 field = new PivotField2(m_cacheField, m_sourceSheet, reference);
				CellRange3 range = m_sourceSheet.GetCells().GetRange(reference);
				field.Range = range;
				field.SourceRange = range;
				field.RelationId = relationId;
				fields.Add(field);
				field.Source.SetSheetName(sheet);
				int columnCount = range.GetColumnCount();
				m_cacheField.FieldCount = columnCount;
				m_cacheField.SourceFieldCount = columnCount;
				m_cacheField.LastRow = range.GetRowCount() - 1;
				m_cacheField.SourceSheet = m_sourceSheet;
				m_cacheField.Fields = new ArrayList(m_cacheField.FieldCount);
			}

			StoreSourceFields(fields);
			return;
		}

		// With neither a name nor a sheet there is no source to resolve, so nothing is stored.
		if (name == null)
		{
			StoreSourceFields(fields);
			return;
		}

		bool noSheet = sheet == null;
		if (!noSheet)
		{
			m_sourceSheet = m_workbook.GetSheets().FindSheet(sheet);
			if (m_sourceSheet == null)
			{
				RegisterUnsupportedSource();
				return;
			}
		}

		bool foundOutsideScope = false;
		int scope = noSheet ? -1 : m_sourceSheet.GetIndex();
		ArrayData definedName = m_workbook.GetSheets().GetNames().Find(name, scope);
		CellRange3 sourceRange = null;
		if (definedName == null)
		{
			foundOutsideScope = true;
			definedName = m_workbook.GetSheets().GetNames().Find(name);
		}

		if (definedName != null)
		{
			if (foundOutsideScope)
			{
				m_sourceSheet = definedName.GetScope().GetWorksheet();
			}

			sourceRange = definedName.GetRange();
			if (sourceRange == null)
			{
				RegisterUnsupportedSource();
				return;
			}
		}
		else
		{
			bool found = false;
			// Used only when no defined name matches. The search checks every table on every sheet
			// and stops at the first match.
			for (int sheetIndex = 0; sheetIndex < m_workbook.GetSheets().Count && !found; sheetIndex++)
			{
				Workbook4 worksheet = m_workbook.GetSheets().GetSheet(sheetIndex);
				for (int tableIndex = 0; tableIndex < worksheet.GetTables().Count; tableIndex++)
				{
					TableObject table = worksheet.GetTables().GetTable(tableIndex);
					if (name.Equals(table.GetName()))
					{
						// An exact name match takes the table's whole area: its row and column
						// counts are last minus first plus one.
						sourceRange = worksheet.GetCells().GetRange(table.GetFirstRow(), table.GetFirstColumn(), table.GetLastRow() - table.GetFirstRow() + 1, table.GetLastColumn() - table.GetFirstColumn() + 1);
						sourceRange.SetName(table.GetRangeName());
						m_sourceSheet = table.GetParent().GetWorksheet();
						found = true;
						break;
					}

					// Reaching this point means the exact-name match failed, so the column-range
					// form is tried. It requires a name at least as long as the table name, with a
					// colon and the expected ending.
					if (name.Length < table.GetName().Length || name.IndexOf(':') == -1 || !name.EndsWith(RecordTableEnumerator.b("", 0)))
					{
						continue;
					}

					string normalized = name.Replace(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0)).Replace(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
					string tableName = normalized.Substring(0, table.GetName().Length);
					if (tableName != table.GetName())
					{
						continue;
					}

					int colon = normalized.IndexOf(':');
					// Column names are cut out by fixed offsets. For example, with a table name of
					// length 6 and the colon at 15, the first column name starts at 8 and runs for
					// 6 characters, and the last column name starts at 17 and ends two characters
					// before the end of the string.
					string firstColumnName = normalized.Substring(tableName.Length + 2, colon - tableName.Length - 3);
					string lastColumnName = normalized.Substring(colon + 2, normalized.Length - colon - 4);
					// Both column names must be found among the table's columns. Otherwise the
					// search moves on to the next table.
					int firstColumn = table.GetColumns().IndexOf(firstColumnName);
					int lastColumn = table.GetColumns().IndexOf(lastColumnName);
					if (firstColumn == -1 || lastColumn == -1)
					{
						continue;
					}

					sourceRange = worksheet.GetCells().GetRange(table.GetFirstRow(), firstColumn, table.GetLastRow() - table.GetFirstRow() + 1, lastColumn + 1);
					sourceRange.SetName(name);
					m_sourceSheet = table.GetParent().GetWorksheet();
					found = true;
					break;
				}
			}

			if (!found)
			{
				RegisterUnsupportedSource();
				return;
			}
		}

		// The source range is renamed to the name attribute, replacing any name set during the
		// table search.
		sourceRange.SetName(name);
		PivotField2 namedField = new PivotField2(m_cacheField, m_sourceSheet, name);
		if (sheet == null)
		{
			// Flags a source that was resolved with no sheet attribute.
			namedField.IsSheetMissing = true;
		}

		namedField.Range = sourceRange;
		namedField.SourceRange = sourceRange;
		fields.Add(namedField);
		int fieldCount = sourceRange.GetColumnCount();
		m_cacheField.FieldCount = fieldCount;
		m_cacheField.SourceFieldCount = fieldCount;
		m_cacheField.LastRow = sourceRange.GetRowCount() - 1;
		m_cacheField.SourceSheet = m_sourceSheet;
		m_cacheField.Fields = new ArrayList(m_cacheField.FieldCount);
		StoreSourceFields(fields);
	}

	/// <summary>
	/// Whitespace is set to Significant before MoveToContent so that insignificant whitespace does
	/// not show up as nodes during the child loops.
	/// </summary>
	private void ReadRootElement(XmlTextReader Reader)
	{
		Reader.WhitespaceHandling = WhitespaceHandling.Significant;
		Reader.MoveToContent();
		string namespaceUri = Reader.NamespaceURI;
		// An unknown namespace throws FormulaException, and a wrong root element throws
		// ApplicationException.
		if (!ValueConverter2.IsKnownNamespace(namespaceUri))
		{
			throw new FormulaException(ErrorCode2.InvalidData, RecordTableEnumerator.b("", 19) + namespaceUri);
		}

		if (Reader.NodeType != XmlNodeType.Element || Reader.LocalName != RecordTableEnumerator.b("", 19))
		{
			throw new ApplicationException(RecordTableEnumerator.b("", 19));
		}

		XmlNameTable nameTable = Reader.NameTable;
		// NameTable.Add returns the shared atomized instance of the string. Names read later by
		// the same reader return that same instance, so the ReferenceEquals checks elsewhere in
		// the class depend on this line.
		m_mainNsURI = nameTable.Add(namespaceUri);
	}
	#endregion
}
