/*
 * Writes record and shape objects into an XML tree as child elements of a caller's parent element,
 * with one method per record layout. Most methods cast the incoming ChartShape to a concrete
 * record type and read its accessors. Each value goes into a new element from AddQualifiedElement,
 * in the namespace held by asfe, and XmlNodeHelper.baye sets its text, mostly after ValueFormatter
 * has formatted it. Element names and fixed texts come from RecordTableEnumerator.b with a
 * per-method key. Child order in the output follows statement order, and the methods that dispatch
 * on shape.Dock() write nothing, or return null, for kinds they do not list.
 */
using System;
using System.Text;
using System.Xml;

internal partial class CellXmlWriter
{
	/// <summary>
	/// Casts to CellRecord8, so any other ChartShape throws InvalidCastException. Adds a fixed run
	/// of sibling elements to parent, plus three optional ones decided by the record's state.
	/// </summary>
	private void WriteRecordData(XmlElement parent, ChartShape shape)
	{
		// Every RecordTableEnumerator.b call in this method uses this same key, both for element
		// names and for the fixed texts.
		int key = 16;
		CellRecord8 record = (CellRecord8)shape;
		XmlElement element = null;
		// The element variable is reused for each new child; it only carries the latest element to
		// the baye call that fills its text.
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, ValueFormatter.anhq(record.akbq()));
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, ValueFormatter.anhq(record.akbr()));
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, ValueFormatter.anhq(record.akbt()));
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, ValueFormatter.anhq(record.akbs()));
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, ValueFormatter.anhq(record.akbh()));
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		// A constant 15 is written here whatever the record holds.
		XmlNodeHelper.baye(element, ValueFormatter.anhq(15));

		// The element is written only when akbi() is non-null; an empty string still produces an
		// element with empty text.
		string text = record.akbi();
		if (text != null)
		{
			element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
			XmlNodeHelper.baye(element, text);
		}

		// akbl() is shifted up by one before output, so 0 is written as 1; the addition is
		// unchecked, so int.MaxValue would wrap negative.
		int level = record.akbl() + 1;
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, ValueFormatter.anhq(level));

		// When akbp() is false, an element with no text is added, and its return value is not
		// needed.
		if (!record.akbp())
		{
			this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		}

		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, ValueFormatter.angb(record.akbn()));

		// The list element appears only when akbn() is nonzero and akbm() is non-null and
		// non-empty; && evaluates left to right, so a null list never reaches .Count.
		if (record.akbn() != 0 && record.akbm() != null && record.akbm().Count > 0)
		{
			// Each entry is taken as a ushort and raised by one, so the written numbers are
			// one-based; for example, entries 0, 2, 5 give "1", separator, "3", separator, "6".
			int first = (ushort)record.akbm()[0] + 1;
			StringBuilder builder = new StringBuilder(first.ToString());
			// Starts at index 1 because entry 0 seeded the builder, which puts a separator between
			// entries but never a trailing one.
			for (int i = 1; i < record.akbm().Count; i++)
			{
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				int value = (ushort)record.akbm()[i] + 1;
				builder.Append(value.ToString());
			}
			element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
			XmlNodeHelper.baye(element, builder.ToString());
		}

		// The closing element always gets a fixed text from b with this method's key.
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Adds a single empty element for four Dock() kinds when that record's flag is false; any
	/// other kind writes nothing. Each cast relies on Dock() agreeing with the concrete type, or it
	/// throws.
	/// </summary>
	private void WriteShapeRecord(XmlElement parent, ChartShape shape)
	{
		int key = 14;
		ElementKind4 kind = shape.Dock();
		switch (kind)
		{
			case ElementKind4.FONT:
			{
				FormulaSource source = (FormulaSource)shape;
				if (!source.qiv())
				{
					this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
				}
				break;
			}
			case ElementKind4.FORMAT:
			{
				PageSetupData pageSetup = (PageSetupData)shape;
				if (!pageSetup.zvh())
				{
					this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
				}
				break;
			}
			case ElementKind4.STRING:
			{
				ExtensionSettings settings = (ExtensionSettings)shape;
				if (!settings.__n6b86b273ff34fce19d6b804e())
				{
					this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
				}
				break;
			}
			case ElementKind4.XF:
			{
				BorderSettings border = (BorderSettings)shape;
				if (!border.adjj())
				{
					this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Casts to PageSetupData and writes five accessor values in the order zvb, zvd, zvc, zvg, zvf,
	/// then the constant 15. The accessor order sets the child order in the output.
	/// </summary>
	private void WriteSpanData(XmlElement parent, ChartShape shape)
	{
		int key = 1;
		PageSetupData pageSetup = (PageSetupData)shape;
		XmlElement element = null;
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, ValueFormatter.anhq(pageSetup.zvb()));
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, ValueFormatter.anhq(pageSetup.zvd()));
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, ValueFormatter.anhq(pageSetup.zvc()));
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, ValueFormatter.anhq(pageSetup.zvg()));
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, ValueFormatter.anhq(pageSetup.zvf()));
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, ValueFormatter.anhq(15));
	}

	/// <summary>
	/// Casts to ChildNode2 and writes fixed values, optional text, a clamped count, an optional
	/// empty element, one element per adjn string, and finally adkb().
	/// </summary>
	private void WriteStringList(XmlElement parent, ChartShape shape)
	{
		int key = 8;
		ChildNode2 node = (ChildNode2)shape;
		XmlElement element = null;
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		// The constants 1 and 15 are written here whatever the node holds.
		XmlNodeHelper.baye(element, ValueFormatter.anhq(1));
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, ValueFormatter.anhq(15));

		string text = node.adjt();
		if (text != null)
		{
			element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
			XmlNodeHelper.baye(element, text);
		}

		// adju() plus one is clamped at zero, so -1 and -5 both give 0, and 3 gives 4.
		int count = Math.Max(0, node.adju() + 1);
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, ValueFormatter.anhq(count));

		// An element with no text is added only when adka() is false.
		if (!node.adka())
		{
			this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		}

		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));

		// A null adjn array writes no item elements. Otherwise each entry gets its own element in
		// array order, and a null entry is passed to baye unchanged.
		if (node.adjn != null)
		{
			int length = node.adjn.Length;
			for (int i = 0; i < length; i++)
			{
				string item = node.adjn[i];
				element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
				XmlNodeHelper.baye(element, item);
			}
		}

		// After the items come a fixed-text element and then adkb() formatted by anhq.
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, ValueFormatter.anhq(node.adkb()));
	}

	/// <summary>
	/// Casts to FormulaSource and writes at most one element, whose text depends on qis().
	/// </summary>
	private void WriteTypedValue(XmlElement parent, ChartShape shape)
	{
		int key = 0;
		FormulaSource source = (FormulaSource)shape;
		// A qis() of zero writes nothing at all.
		if (source.qis() == 0)
		{
			return;
		}
		// The default text, replaced below only when qis() equals ShapeAlignment.TDATA.
		string value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		if (source.qis() == ShapeAlignment.TDATA)
		{
			value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		XmlElement element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
		XmlNodeHelper.baye(element, value);
	}

	/// <summary>
	/// A null source writes nothing. Otherwise up to two elements are written, first from vxk() and
	/// then from vxj(). Each is skipped when its value is TextAlignment3.None or when angb returns
	/// null for it.
	/// </summary>
	private void AppendChildElement(XmlElement parent, CellValueSource source)
	{
		int key = 3;
		if (source == null)
		{
			return;
		}
		if (source.vxk() != TextAlignment3.None)
		{
			string horizontal = ValueFormatter.angb(source.vxk());
			if (horizontal != null)
			{
				XmlElement element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
				XmlNodeHelper.baye(element, horizontal);
			}
		}
		if (source.vxj() != TextAlignment3.None)
		{
			string vertical = ValueFormatter.angb(source.vxj());
			if (vertical != null)
			{
				XmlElement element = this.AddQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.asfe);
				XmlNodeHelper.baye(element, vertical);
			}
		}
	}

	/// <summary>
	/// Maps the nine listed Dock() kinds to a string from b with key 3; every other kind returns
	/// null, which callers must handle.
	/// </summary>
	private string GetTypeName(ChartShape shape)
	{
		int key = 3;
		switch (shape.Dock())
		{
			case ElementKind4.NUMBER:
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			case ElementKind4.FONT:
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			case ElementKind4.STRING:
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			case ElementKind4.LABELSST:
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			case ElementKind4.FORMAT:
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			case ElementKind4.BOOLERR:
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			case ElementKind4.CF:
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			case ElementKind4.XF:
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			case ElementKind4.AUTOFILTER:
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			default:
			{
				return null;
			}
		}
	}
}
