/*
 * Writes a standalone XML document whose root is "sst", with its namespace from
 * ValueFormatter.amct, and fills it from the wrapped FormulaRecord2. WriteDocument picks one of
 * three part writers by record.andn(). Each writer emits a single element with fixed attributes
 * and then nested lists read from the record. Every list writer returns without output when its
 * source is empty, so no empty container element appears. The caller owns the writer; this class
 * writes, ends and flushes the document but never closes the writer.
 */
using System.Collections;
using System.Xml;

internal class DocumentXmlSerializer
{
	/// <summary>
	/// Source of every value written; read repeatedly, never changed here.
	/// </summary>
	private FormulaRecord2 record;

	/// <summary>
	/// Used only to get the argument passed to DefinedName.awlp when formula text is rendered.
	/// </summary>
	private WorkbookContext2 context;

	internal DocumentXmlSerializer(WorkbookContext2 A_0, FormulaRecord2 A_1)
	{
		context = A_0;
		record = A_1;
	}

	/// <summary>
	/// The root start element is written before the dispatch, so an unknown kind throws a
	/// FormulaException (message "sst" plus the kind) with that element still open.
	/// </summary>
	internal void WriteDocument(XmlTextWriter A_0)
	{
		A_0.WriteStartDocument(standalone: true);
		A_0.WriteStartElement("sst");
		A_0.WriteAttributeString("xmlns", ValueFormatter.amct);
		switch (record.andn())
		{
		case CellKind2.Complete:
			WriteCompletePart(A_0);
			break;
		case CellKind2.Reference:
			WriteReferencePart(A_0);
			break;
		case CellKind2.External:
			WriteExternalPart(A_0);
			break;
		default:
			throw new FormulaException(ErrorCode.InvalidData, "sst" + record.andn());
		}
		A_0.WriteEndElement();
		A_0.WriteEndDocument();
		A_0.Flush();
	}

	/// <summary>
	/// Sheet names come first, then defined names, then conditions; the condition indices refer to
	/// positions in the same name array.
	/// </summary>
	private void WriteCompletePart(XmlTextWriter A_0)
	{
		A_0.WriteStartElement("si");
		// This four-argument overload takes prefix, local name, namespace and value, so it writes
		// a prefixed, namespaced attribute.
		A_0.WriteAttributeString("<p t=\"s\">", "<p t=\"s\">", null, "<p t=\"s\">");
		A_0.WriteAttributeString("<p t=\"s\">", "<p t=\"s\">");
		WriteSheetNames(A_0);
		WriteDefinedNames(A_0);
		WriteConditions(A_0);
		A_0.WriteEndElement();
	}

	/// <summary>
	/// A first pass checks whether any name has a ConditionItem, so the container is written only
	/// when at least one entry follows.
	/// </summary>
	private void WriteConditions(XmlTextWriter A_0)
	{
		object caption;
		string[] array = record.andr();
		if (array == null || array.Length == 0)
		{
			return;
		}
		int num = array.Length;
		bool hasItems = false;
		for (int index = 0; index < num; index++)
		{
			if (record.andp(array[index]) != null)
			{
				hasItems = true;
				break;
			}
		}
		if (!hasItems)
		{
			return;
		}
		A_0.WriteStartElement("<p t=\"s\">");
		string text;
		string text2;
		int num2 = 0;
		// The written index is the position in the name array, not a running count: for names [A,
		// B, C] with items only for B and C, the indices are 1 and 2.
		while (num2 < num)
		{
			ConditionItem conditionItem = record.andp(array[num2]);
			if (conditionItem != null)
			{
				A_0.WriteStartElement("<p t=\"s\">");
				A_0.WriteAttributeString("<p t=\"s\">", ValueFormatter.amen(num2));
				// The caption is written only when actv exists and yields a non-null Caption
				// value, which is cast to string.
				if (conditionItem.actv != null && (caption = conditionItem.actv.axgw(ValueKind.Caption)) != null)
				{
					A_0.WriteAttributeString("<p t=\"s\">", (string)caption);
				}
				if (conditionItem.actx())
				{
					ArrayList columns = conditionItem.actu;
					int count = columns.Count;
					for (int num3 = 0; num3 < count; num3++)
					{
						ColumnItem columnItem = (ColumnItem)columns[num3];
						A_0.WriteStartElement("<p t=\"s\">");
						// Column indices are written one-based: thx() of 0 is written as "1",
						// while the field address below uses the raw zero-based thx().
						A_0.WriteAttributeString("<p t=\"s\">", ValueFormatter.amen(columnItem.thx() + 1));
						if (columnItem.tia())
						{
							ArrayList fields = columnItem.tic();
							int count2 = fields.Count;
							int num4 = 0;
							while (num4 < count2)
							{
								FieldInfo field = (FieldInfo)fields[num4];
								A_0.WriteStartElement("<p t=\"s\">");
								A_0.WriteAttributeString("<p t=\"s\">", AddressFormatter.atyi(columnItem.thx(), field.qrx));
								GetValueAttributes(field, out text, out text2);
								if (text != "<p t=\"s\">")
								{
									A_0.WriteAttributeString("<p t=\"s\">", text);
								}
								// The value goes out as child element text, so XmlTextWriter
								// escapes it.
								A_0.WriteElementString("<p t=\"s\">", text2);
								A_0.WriteEndElement();
								num4++;
							}
						}
						A_0.WriteEndElement();
					}
				}
				A_0.WriteEndElement();
			}
			num2++;
		}
		A_0.WriteEndElement();
	}

	/// <summary>
	/// Picks the pair by value kind: Number and Integer both unbox qry as double and format it with
	/// amcy; Error maps a RefKind through ByteToChar.xmr; String is used as is; Date and any other
	/// kind fall back to ToString().
	/// </summary>
	private void GetValueAttributes(FieldInfo A_0, out string A_1, out string A_2)
	{
		object qry = A_0.qry;
		switch (A_0.qrz())
		{
		case CellValueKind2.Number:
		case CellValueKind2.Integer:
			A_1 = "<p t=\"s\">";
			A_2 = ValueFormatter.amcy((double)qry);
			break;
		case CellValueKind2.Boolean:
			A_1 = "<p t=\"s\">";
			A_2 = (((bool)qry) ? "<p t=\"s\">" : "<p t=\"s\">");
			break;
		case CellValueKind2.Error:
			A_1 = "<p t=\"s\">";
			A_2 = ByteToChar.xmr((RefKind)qry);
			break;
		case CellValueKind2.String:
			A_1 = "<p t=\"s\">";
			A_2 = (string)qry;
			break;
		case CellValueKind2.Date:
		default:
			A_1 = "<p t=\"s\">";
			A_2 = qry.ToString();
			break;
		}
	}

	private void WriteSheetNames(XmlTextWriter A_0)
	{
		string[] array = record.andr();
		if (array == null || array.Length == 0)
		{
			return;
		}
		A_0.WriteStartElement("<p t=\"s\">");
		int num = array.Length;
		int num2 = 0;
		while (num2 < num)
		{
			string text = array[num2];
			A_0.WriteStartElement("<p t=\"s\">");
			A_0.WriteAttributeString("<p t=\"s\">", text);
			A_0.WriteEndElement();
			num2++;
		}
		A_0.WriteEndElement();
	}

	/// <summary>
	/// awlu() is written minus one only when it is between 1 and 65534: 3 becomes "2", and 0 or
	/// 65535 write no attribute.
	/// </summary>
	private void WriteDefinedNames(XmlTextWriter A_0)
	{
		ArrayList list = record.andp();
		if (list.Count == 0)
		{
			return;
		}
		A_0.WriteStartElement("<p t=\"s\">");
		int num = 0;
		while (num < list.Count)
		{
			DefinedName definedName = (DefinedName)list[num];
			A_0.WriteStartElement("<p t=\"s\">");
			A_0.WriteAttributeString("<p t=\"s\">", definedName.awlv());
			if (definedName.awlu() < 65535 && definedName.awlu() > 0)
			{
				A_0.WriteAttributeString("<p t=\"s\">", ValueFormatter.amen(definedName.awlu() - 1));
			}
			// The formula attribute is skipped when awlp returns null or an empty string.
			string formula = definedName.awlp(context.aaxg.aeno());
			if (formula != null && formula != "")
			{
				A_0.WriteAttributeString("<p t=\"s\">", formula);
			}
			A_0.WriteEndElement();
			num++;
		}
		A_0.WriteEndElement();
	}

	/// <summary>
	/// Both strings from the two-out andp overload become attributes of the element.
	/// </summary>
	private void WriteReferencePart(XmlTextWriter A_0)
	{
		A_0.WriteStartElement("si");
		record.andp(out var first, out var second);
		A_0.WriteAttributeString("<p t=\"s\">", "<p t=\"s\">", null, "<p t=\"s\">");
		A_0.WriteAttributeString("<p t=\"s\">", first);
		A_0.WriteAttributeString("<p t=\"s\">", second);
		WriteReferenceNames(A_0);
		A_0.WriteEndElement();
	}

	private void WriteReferenceNames(XmlTextWriter A_0)
	{
		ArrayList list = record.andp();
		if (list.Count == 0)
		{
			return;
		}
		A_0.WriteStartElement("<p t=\"s\">");
		for (int i = 0; i < list.Count; i++)
		{
			DefinedName definedName = (DefinedName)list[i];
			A_0.WriteStartElement("<p t=\"s\">");
			A_0.WriteAttributeString("<p t=\"s\">", definedName.awlv());
			// Each flag adds a fixed attribute only when it is true; a false flag writes nothing.
			if (definedName.awlp())
			{
				A_0.WriteAttributeString("<p t=\"s\">", "<p t=\"s\">");
			}
			if (definedName.awmb())
			{
				A_0.WriteAttributeString("<p t=\"s\">", "<p t=\"s\">");
			}
			A_0.WriteEndElement();
		}
		A_0.WriteEndElement();
	}

	/// <summary>
	/// Only the first of the two strings from andp is written here.
	/// </summary>
	private void WriteExternalPart(XmlTextWriter A_0)
	{
		A_0.WriteStartElement("<p t=\"s\">");
		record.andp(out var first, out var second);
		A_0.WriteAttributeString("<p t=\"s\">", "<p t=\"s\">", null, "<p t=\"s\">");
		A_0.WriteAttributeString("<p t=\"s\">", "<p t=\"s\">");
		A_0.WriteAttributeString("<p t=\"s\">", first);
		WriteExternalNames(A_0);
		A_0.WriteEndElement();
	}

	/// <summary>
	/// Same shape as WriteReferenceNames, but it tests awmb and awmc instead of awlp and awmb.
	/// </summary>
	private void WriteExternalNames(XmlTextWriter A_0)
	{
		ArrayList list = record.andp();
		if (list.Count == 0)
		{
			return;
		}
		A_0.WriteStartElement("<p t=\"s\">");
		for (int i = 0; i < list.Count; i++)
		{
			DefinedName definedName = (DefinedName)list[i];
			A_0.WriteStartElement("<p t=\"s\">");
			A_0.WriteAttributeString("<p t=\"s\">", definedName.awlv());
			if (definedName.awmb())
			{
				A_0.WriteAttributeString("<p t=\"s\">", "<p t=\"s\">");
			}
			if (definedName.awmc())
			{
				A_0.WriteAttributeString("<p t=\"s\">", "<p t=\"s\">");
			}
			A_0.WriteEndElement();
		}
		A_0.WriteEndElement();
	}
}
