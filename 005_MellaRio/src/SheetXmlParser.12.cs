/*
 * Links paired condition filters held in asdr, builds cell data records and reads drawing-part
 * flags from XML. FindEntry looks filters up by Label, and FindPartner looks them up by Prefix and
 * cross-links both expressions. ProcessEntries pairs the first four filters and settles which
 * pairs are enabled. It then uses cellTextMap, which maps drawing objects to two space-separated
 * filter labels, to set read-only state and to scale the values of percent-stacked shapes by 100.
 * ReadElements walks one element's children and recurses into nested "r" parts.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class SheetXmlParser
{
	private ConditionFilter FindEntry(string label)
	{
		for (int i = 0; i < asdr.Count; i++)
		{
			ConditionFilter cellReference = (ConditionFilter)asdr[i];
			if (cellReference.Label == label)
			{
				return cellReference;
			}
		}
		return null;
	}

	/// <summary>
	/// Besides finding the filter whose Label equals filter.Prefix, this writes each one's
	/// FirstExpression into the other's SecondExpression, so later callers see the pair as linked.
	/// </summary>
	private ConditionFilter FindPartner(ConditionFilter filter)
	{
		for (int i = 0; i < asdr.Count; i++)
		{
			ConditionFilter cellReference = (ConditionFilter)asdr[i];
			if (cellReference.Label == filter.Prefix)
			{
				cellReference.SecondExpression = filter.FirstExpression;
				filter.SecondExpression = cellReference.FirstExpression;
				return cellReference;
			}
		}
		return null;
	}

	/// <summary>
	/// Names not listed here keep MergeKind.None; only "ujb" and "gjh" also get a DataType3 value,
	/// and every record gets the same two alignments.
	/// </summary>
	private CellData BuildRecord(string name)
	{
		MergeKind cellRefererType = MergeKind.None;
		if (name == "ows")
		{
			cellRefererType = MergeKind.None;
		}
		else if (name == "blankCells")
		{
			cellRefererType = MergeKind.Partial;
		}
		else if (name == "ves")
		{
			cellRefererType = MergeKind.None;
		}
		else if (name == "uja")
		{
			cellRefererType = MergeKind.Full;
		}
		CellData cellReferer = new CellData(cellRefererType, true, context2);
		if (name == "ujb")
		{
			cellReferer.txi(DataType3.Percentage);
		}
		else if (name == "gjh")
		{
			cellReferer.txi(DataType3.Number);
		}
		cellReferer.txi(Alignment.Right);
		cellReferer.txr(Alignment.Center);
		return cellReferer;
	}

	private void ReadElements(XmlTextReader reader, DrawingPart part)
	{
		string val1 = null;
		string val2 = null;
		string val3 = null;
		string val4 = null;
		RichTextBuilder eb = default(RichTextBuilder);
		// Starts false, so a part whose "t" child is missing or empty stays false.
		part.xwm(false);
		reader.Read();
		// Consumes child elements until the parent's end tag; non-element nodes and unknown
		// elements are skipped.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if ("c" == reader.LocalName)
			{
				val3 = ReadStringValue(reader);
				// A null value leaves the flag unchanged, while an empty string sets it false.
				if (val3 != null)
				{
					part.xwn(val3 != "");
				}
			}
			else if ("s" == reader.LocalName)
			{
				val2 = ReadStringValue(reader);
				if (val2 != null)
				{
					part.xwl(val2 != "");
				}
			}
			else if ("vq" == reader.LocalName)
			{
				val4 = ReadStringValue(reader);
				if (val4 != null)
				{
					part.xwo(val4 != "");
				}
			}
			else if ("t" == reader.LocalName)
			{
				val1 = ReadStringValue(reader);
				if (val1 != null)
				{
					part.xwm(val1 != "");
				}
			}
			else if ("a" == reader.LocalName)
			{
				eb = ReadShapeFormatOrDefault(reader);
				if (eb.currentFont != null)
				{
					eb.ApplyStyleSource(context2, false);
					part.xwg(ValueFormatter.angb(eb.currentFont, asdo));
				}
			}
			else if ("r" == reader.LocalName)
			{
				if (reader.IsEmptyElement)
				{
					reader.Skip();
				}
				else
				{
					// Nested runs fill the sub-part returned by xwk, and the recursion consumes
					// their end tag.
					ReadElements(reader, part.xwk());
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ProcessEntries()
	{
		bool choice = false;
		// Only the first four filters are considered for pairing.
		int num2 = Math.Min(asdr.Count, 4);
		for (int j = 0; j < num2; j++)
		{
			ConditionFilter cellRef = (ConditionFilter)asdr[j];
			// A filter already linked as some earlier filter's partner is skipped, so each pair is
			// handled once.
			if (cellRef.SecondExpression != null)
			{
				continue;
			}
			ConditionFilter partner = FindPartner(cellRef);
			if (partner == null)
			{
				throw new RecordException(ErrorCode.NotFound, "the source cell reference or dependency can't be found in the CRC: " + cellRef.Prefix);
			}
			CopyRecordFields(cellRef, partner);
			CopyRecordFields(partner, cellRef);
			// Full-merge filters are always passed false and do not advance choice.
			if (cellRef.FirstExpression.txh() == MergeKind.Full)
			{
				context2.roj(false, cellRef.FirstExpression);
				continue;
			}
			// The first non-full pair gets false and stays enabled; every later pair gets true and
			// is disabled. For example, with pairs P1 and P2, P1 is enabled and P2 is not.
			context2.roj(choice, cellRef.FirstExpression);
			context2.roj(choice, partner.FirstExpression);
			cellRef.IsEnabled = !choice;
			partner.IsEnabled = !choice;
			choice = true;
		}
		foreach (DictionaryEntry entry in cellTextMap)
		{
			DrawingObject key = (DrawingObject)entry.Key;
			string value = (string)entry.Value;
			if (value == null || value == "")
			{
				continue;
			}
			string[] names = value.Split(' ');
			ConditionFilter referer = FindEntry(names[0]);
			ConditionFilter precedent = FindEntry(names[1]);
			if (referer == null)
			{
				throw new RecordException(ErrorCode.NotFound, "the source cell reference or dependency can't be found in the CRC: " + names[0]);
			}
			if (precedent == null)
			{
				throw new RecordException(ErrorCode.NotFound, "the source cell reference or dependency can't be found in the CRC: " + names[1]);
			}
			key.IsReadOnly(!referer.IsEnabled);
			// Scaling applies only to non-full referers on percent-stacked shapes.
			if (referer.FirstExpression.txh() == MergeKind.Full || !IsMatchingType(key))
			{
				continue;
			}
			ConditionFilter cellRefererDependency = referer;
			// A None referer defers to the precedent; any non-Partial choice falls back to the
			// referer's partner.
			if (referer.FirstExpression.txh() == MergeKind.None)
			{
				cellRefererDependency = precedent;
			}
			if (cellRefererDependency.FirstExpression.txh() != MergeKind.Partial)
			{
				cellRefererDependency = FindPartner(referer);
			}
			// IsNegated marks data already scaled, so a dependency shared by several shapes is
			// multiplied only once, e.g. 0.25 becomes 25 rather than 2500.
			if (cellRefererDependency.IsNegated)
			{
				continue;
			}
			CellData data = cellRefererDependency.FirstExpression;
			if (data.txx() > 0d)
			{
				data.txq(100d * data.txx());
			}
			if (data.txz() > 0d)
			{
				data.txt(100d * data.txz());
			}
			if (data.tyi() == ValueKind5.Fixed && data.tyg() != 0d)
			{
				data.txr(100d * data.tyg());
			}
			if (!data.txu())
			{
				data.txi((object)(100d * (double)data.txv()));
			}
			if (!data.txm())
			{
				data.txq((object)(100d * (double)data.txp()));
			}
			cellRefererDependency.IsNegated = true;
		}
	}

	/// <summary>
	/// Returns true for exactly the fourteen percent-stacked kinds listed.
	/// </summary>
	private bool IsMatchingType(DrawingObject shape)
	{
		switch (shape.ObjectKind())
		{
			case RecordKind.PercentStackedColumn:
			case RecordKind.PercentStackedColumn3D:
			case RecordKind.PercentStackedBar:
			case RecordKind.PercentStackedBar3D:
			case RecordKind.PercentStackedLine:
			case RecordKind.PercentStackedLineMarkers:
			case RecordKind.PercentStackedArea:
			case RecordKind.PercentStackedArea3D:
			case RecordKind.PercentStackedCylinderColumn:
			case RecordKind.PercentStackedCylinderBar:
			case RecordKind.PercentStackedConeColumn:
			case RecordKind.PercentStackedConeBar:
			case RecordKind.PercentStackedPyramidColumn:
			case RecordKind.PercentStackedPyramidBar:
				return true;
			default:
				return false;
		}
	}
}
