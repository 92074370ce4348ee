/*
 * Reads parts of a sheet's XML through a forward-only XmlTextReader and turns them into engine
 * objects. ParseContainer reads the container element's own attributes, then walks its child
 * elements and, by local name, builds one of six kinds of CellValue4 payload. For two of those
 * kinds it hands the reader to ParseProperties or ParseStyle, which read that child subtree
 * themselves. Each parse method leaves the reader past the element it was given, and the calling
 * loops rely on that. ReadTargetReference and ReadSheetName store one attribute in ReferenceState
 * and throw FormulaException when it is absent.
 */
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader2
{
	private static void ParseContainer(XmlTextReader reader, CalcEngine engine)
	{
		int stringKey = 6;
		// Stays 0 when the attribute is absent.
		int index = 0;
		string indexText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey), "");
		if (indexText != null)
		{
			index = CodeMapper.ParseInvariantInt(indexText);
		}
		string flagText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
		// With no attribute, firstFlag stays false and secondFlag stays true. When the attribute
		// is present, each flag is true only if its text equals the string from
		// RecordTableEnumerator.b.
		bool firstFlag = false;
		if (flagText != null)
		{
			firstFlag = flagText == RecordTableEnumerator.b("", stringKey);
		}
		flagText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
		bool secondFlag = true;
		if (flagText != null)
		{
			secondFlag = flagText == RecordTableEnumerator.b("", stringKey);
		}
		// Every recognized child replaces item, so only the last recognized child is added to the
		// engine at the end, and at most one item is added per container.
		CellValue4 item = null;
		// An empty container is consumed here and adds nothing.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		// Every branch must move the reader past the current child, because a branch that leaves
		// it in place would repeat forever.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			if (name == null)
			{
				reader.Skip();
				continue;
			}
			// The name-to-index table is built on first use and reused by later calls through the
			// static LookupTables field.
			if (LookupTables.ContainerElementIndices == null)
			{
				Dictionary<string, int> indices = new Dictionary<string, int>(6);
				indices.Add(RecordTableEnumerator.b("", stringKey), 0);
				indices.Add(RecordTableEnumerator.b("", stringKey), 1);
				indices.Add(RecordTableEnumerator.b("", stringKey), 2);
				indices.Add(RecordTableEnumerator.b("", stringKey), 3);
				indices.Add(RecordTableEnumerator.b("", stringKey), 4);
				indices.Add(RecordTableEnumerator.b("", stringKey), 5);
				LookupTables.ContainerElementIndices = indices;
			}
			int elementIndex;
			if (!LookupTables.ContainerElementIndices.TryGetValue(name, out elementIndex))
			{
				reader.Skip();
				continue;
			}
			switch (elementIndex)
			{
			case 0:
			{
				// The item gets the engine's item collection at construction, but it is only added
				// to that collection after the loop.
				item = new CellValue4(engine.GetItems(), index, firstFlag, secondFlag);
				item.Kind = CellDataType2.FlagSet;
				string firstText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
				string secondText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
				string countText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
				string valueText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
				// firstSetting is true when the attribute is missing or differs from the compared
				// string. secondSetting is true only on an exact match.
				bool firstSetting = firstText != RecordTableEnumerator.b("", stringKey);
				bool secondSetting = secondText == RecordTableEnumerator.b("", stringKey);
				// The count defaults to 10 when the attribute is absent.
				int count = 10;
				if (countText != null)
				{
					count = CodeMapper.ParseInvariantInt(countText);
				}
				FlagSet2 flags = new FlagSet2(firstSetting, secondSetting, count);
				item.Value = flags;
				// If parsing or setting the value throws, the exception is discarded and flags
				// keeps its constructed state.
				try
				{
					flags.SetValue(CodeMapper.ParseInvariantDouble(valueText));
				}
				catch
				{
				}
				reader.Skip();
				break;
			}
			case 1:
			{
				item = new CellValue4(engine.GetItems(), index, firstFlag, secondFlag);
				item.Kind = CellDataType2.Expression;
				ExpressionList expressions = new ExpressionList();
				item.Value = expressions;
				// ParseProperties reads this child through its end tag, so no Skip follows.
				ParseProperties(reader, expressions);
				break;
			}
			case 2:
			{
				item = new CellValue4(engine.GetItems(), index, firstFlag, secondFlag);
				item.Kind = CellDataType2.ElementCollection;
				ElementCollection elements = new ElementCollection();
				item.Value = elements;
				// ParseStyle also reads the whole child, including its end tag.
				ParseStyle(reader, elements);
				break;
			}
			case 3:
			{
				string operatorText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
				string firstValueText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
				string secondValueText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
				item = new CellValue4(engine.GetItems(), index, firstFlag, secondFlag);
				item.Kind = CellDataType2.ItemList;
				ItemList items = new ItemList();
				item.Value = items;
				items.SetOperator(CodeMapper.ParseOperatorType(operatorText));
				// Each bound is set only when its text is present and IsNumberText accepts it.
				// Otherwise the ItemList keeps its default.
				if (firstValueText != null && SpreadsheetMetrics.IsNumberText(firstValueText))
				{
					items.SetFirstValue(CodeMapper.ParseInvariantDouble(firstValueText));
				}
				if (secondValueText != null && SpreadsheetMetrics.IsNumberText(secondValueText))
				{
					items.SetSecondValue(CodeMapper.ParseInvariantDouble(secondValueText));
				}
				reader.Skip();
				break;
			}
			case 4:
			{
				string enabledText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
				string numberText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
				item = new CellValue4(engine.GetItems(), index, firstFlag, secondFlag);
				item.Kind = CellDataType2.Binding;
				BindingHolder binding = new BindingHolder(item);
				item.Value = binding;
				bool enabled = true;
				if (enabledText != null)
				{
					enabled = enabledText == RecordTableEnumerator.b("", stringKey);
				}
				binding.SetEnabled(enabled);
				binding.SetNumber(CodeMapper.ParseInvariantInt(numberText));
				reader.Skip();
				break;
			}
			case 5:
			{
				string numberText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
				string kindText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
				item = new CellValue4(engine.GetItems(), index, firstFlag, secondFlag);
				item.Kind = CellDataType2.Criteria;
				Criteria2 criteria = new Criteria2(item);
				item.Value = criteria;
				// The kind and the number are each applied only when their attribute exists.
				if (kindText != null)
				{
					criteria.SetKind(CodeMapper.ParseCriteriaKind(kindText));
				}
				if (numberText != null)
				{
					criteria.SetNumber(CodeMapper.ParseInvariantInt(numberText));
				}
				reader.Skip();
				break;
			}
			default:
				reader.Skip();
				break;
			}
		}
		// Reads the container's end tag, so the caller continues after it.
		reader.ReadEndElement();
		if (item != null)
		{
			engine.GetItems().Add(item);
		}
	}

	/// <summary>
	/// Marks the collection modified when the attribute matches, and records the source name, which
	/// may be null. In document order it then adds text children through AddText and builds an
	/// Element2 from each element child's attributes.
	/// </summary>
	private static void ParseStyle(XmlTextReader reader, ElementCollection collection)
	{
		int stringKey = 2;
		string modifiedText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey), "");
		if (modifiedText == RecordTableEnumerator.b("", stringKey))
		{
			collection.IsModified = true;
		}
		collection.sourceName = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			if (name == RecordTableEnumerator.b("", stringKey))
			{
				collection.AddText(reader.GetAttribute(RecordTableEnumerator.b("", stringKey)));
				reader.Skip();
			}
			else if (name == RecordTableEnumerator.b("", stringKey))
			{
				Element2 element = new Element2();
				// The element is added to the collection before its attributes are applied, so it
				// stays in the collection even if none of its attributes match.
				collection.AddElement(element);
				if (reader.HasAttributes)
				{
					// Each attribute name is looked up in a lazily built table of seven entries.
					// Unknown names are passed over.
					while (reader.MoveToNextAttribute())
					{
						string attributeName = reader.LocalName;
						if (attributeName == null)
						{
							continue;
						}
						if (LookupTables.StyleAttributeIndices == null)
						{
							Dictionary<string, int> indices = new Dictionary<string, int>(7);
							indices.Add(RecordTableEnumerator.b("", stringKey), 0);
							indices.Add(RecordTableEnumerator.b("", stringKey), 1);
							indices.Add(RecordTableEnumerator.b("", stringKey), 2);
							indices.Add(RecordTableEnumerator.b("", stringKey), 3);
							indices.Add(RecordTableEnumerator.b("", stringKey), 4);
							indices.Add(RecordTableEnumerator.b("", stringKey), 5);
							indices.Add(RecordTableEnumerator.b("", stringKey), 6);
							LookupTables.StyleAttributeIndices = indices;
						}
						int attributeIndex;
						if (!LookupTables.StyleAttributeIndices.TryGetValue(attributeName, out attributeIndex))
						{
							continue;
						}
						switch (attributeIndex)
						{
						case 0:
							element.SetKind(CodeMapper.ParseElementKind(reader.Value));
							break;
						case 1:
							element.SetValue1(CodeMapper.ParseInvariantInt(reader.Value));
							break;
						case 2:
							element.SetValue2(CodeMapper.ParseInvariantInt(reader.Value));
							break;
						case 3:
							element.SetValue3(CodeMapper.ParseInvariantInt(reader.Value));
							break;
						case 4:
							element.SetKind(CodeMapper.ParseInvariantInt(reader.Value));
							break;
						case 5:
							element.SetValue4(CodeMapper.ParseInvariantInt(reader.Value));
							break;
						case 6:
							element.SetValue5(CodeMapper.ParseInvariantInt(reader.Value));
							break;
						}
					}
					// Returns the reader from the last attribute to the element node, so the
					// following Skip reads past the whole element.
					reader.MoveToElement();
				}
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// The list is enabled only when the attribute equals the compared string, so a missing
	/// attribute disables it. Each matching child becomes a NodePair, and every child is skipped
	/// after it is read.
	/// </summary>
	private static void ParseProperties(XmlTextReader reader, ExpressionList list)
	{
		int stringKey = 0;
		string enabledText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey), "");
		list.SetEnabled(enabledText == RecordTableEnumerator.b("", stringKey));
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
			{
				string keyText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
				string valueText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
				NodePair pair = new NodePair();
				// The pair is added before its key and value are set.
				list.Add(pair);
				pair.SetKey(CodeMapper.ParseNodeKey(keyText));
				// Numeric text is stored as a double. Any other text, including a missing
				// attribute, is stored as the raw string.
				if (SpreadsheetMetrics.IsNumberText(valueText))
				{
					pair.SetValue(CodeMapper.ParseInvariantDouble(valueText));
				}
				else
				{
					pair.SetValue(valueText);
				}
			}
			reader.Skip();
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Stores the attribute in ReferenceState, then resolves it. The target path is a prefix from
	/// RecordTableEnumerator.b joined to the resolved reference.
	/// </summary>
	private void ReadTargetReference(XmlTextReader reader)
	{
		int stringKey = 19;
		ReferenceState.TargetReference = reader.GetAttribute(RecordTableEnumerator.b("", stringKey), AttributeNamespace);
		// Skip runs before the null check, so the reader has moved past the element even when the
		// method then throws.
		reader.Skip();
		if (ReferenceState.TargetReference == null)
		{
			throw new FormulaException(ErrorCode3.MissingAttribute, RecordTableEnumerator.b("", stringKey));
		}
		string reference = ReferenceState.ResolveReference(ReferenceState.TargetReference);
		// Substring(2) drops the first two characters of the resolved reference. For example,
		// "xyName" gives the prefix followed by "Name", and a result shorter than two characters
		// throws ArgumentOutOfRangeException.
		Context.Theme.TargetPath = RecordTableEnumerator.b("", stringKey) + reference.Substring(2);
	}

	private void ReadSheetName(XmlTextReader reader)
	{
		int stringKey = 7;
		// Follows the same order as ReadTargetReference: read the attribute, skip the element,
		// then throw if the attribute was missing.
		ReferenceState.SheetName = reader.GetAttribute(RecordTableEnumerator.b("", stringKey), AttributeNamespace);
		reader.Skip();
		if (ReferenceState.SheetName == null)
		{
			throw new FormulaException(ErrorCode3.MissingAttribute, RecordTableEnumerator.b("", stringKey));
		}
	}
}
