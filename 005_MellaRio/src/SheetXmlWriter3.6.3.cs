/*
 * Writes sheet parts as XML and turns internal kind values into text codes for that output. Two
 * writer methods each get an XmlTextWriter from XmlPartWriterFactory for a part whose name wraps
 * DocumentName, write a fixed root element with attributes and a short body, then flush. The
 * mapping helpers switch on token, operator or element kinds and return strings from
 * RecordTableEnumerator.b; ResolveTokenCode reads the shared currentToken field instead of taking
 * a parameter. The scaling helpers multiply an integer by maxHeight or maxWidth over 4000, and
 * ConcatenateItems joins the formulas of a context's cells into one separated string.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Text;
using System.Xml;

internal partial class SheetXmlWriter3
{
	/// <summary>
	/// Picks a code by the current token kind, testing 45 and 48 first, then 71 and 72 together;
	/// every other kind takes the final return.
	/// </summary>
	private string ResolveTokenCode()
	{
		TokenKind2 kind = currentToken;
		if (kind == (TokenKind2)45)
		{
			return RecordTableEnumerator.b("", 9);
		}
		if (kind == (TokenKind2)48)
		{
			return RecordTableEnumerator.b("", 9);
		}
		switch (kind)
		{
		case (TokenKind2)71:
		case (TokenKind2)72:
			return RecordTableEnumerator.b("", 9);
		}
		return RecordTableEnumerator.b("", 9);
	}

	/// <summary>
	/// These three helpers take no input and each returns one fixed string for blank, zero and null
	/// output.
	/// </summary>
	private string GetBlankText()
	{
		return RecordTableEnumerator.b("", 6);
	}

	private string GetZeroText()
	{
		return RecordTableEnumerator.b("", 5);
	}

	private string GetNullText()
	{
		return RecordTableEnumerator.b("", 6);
	}

	private void WriteEmptyPart()
	{
		// The part name puts DocumentName between two strings, and Owner is passed to the factory
		// with it.
		XmlTextWriter xmlTextWriter = XmlPartWriterFactory.yxg(RecordTableEnumerator.b("", 8) + DocumentName + RecordTableEnumerator.b("", 8), Owner);
		xmlTextWriter.WriteStartDocument();
		// The root element gets 16 attributes, each given a prefix, a local name and a value, with
		// a null namespace argument.
		xmlTextWriter.WriteStartElement(RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
		// The root's only content is one empty child element, opened and closed at once.
		xmlTextWriter.WriteStartElement(RecordTableEnumerator.b("", 8));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndDocument();
		// Flush pushes the buffered output to the writer's target; the writer is not closed here.
		xmlTextWriter.Flush();
	}

	private void WriteTextPart()
	{
		// Every string in this method is fetched with the same second argument, num.
		int num = 2;
		XmlTextWriter xmlTextWriter = XmlPartWriterFactory.yxg(RecordTableEnumerator.b("", num) + DocumentName + RecordTableEnumerator.b("", num), Owner);
		xmlTextWriter.WriteStartDocument();
		xmlTextWriter.WriteStartElement(RecordTableEnumerator.b("", num));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), null, RecordTableEnumerator.b("", num));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), null, RecordTableEnumerator.b("", num));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), null, RecordTableEnumerator.b("", num));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), null, RecordTableEnumerator.b("", num));
		xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), null, RecordTableEnumerator.b("", num));
		// Opens a child and a nested element inside it; the nested element holds one text value.
		xmlTextWriter.WriteStartElement(RecordTableEnumerator.b("", num));
		xmlTextWriter.WriteStartElement(RecordTableEnumerator.b("", num));
		xmlTextWriter.WriteString(RecordTableEnumerator.b("", num));
		// Three end calls close the nested element, then the child, then the root, in that order.
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndDocument();
		xmlTextWriter.Flush();
	}

	private string FormatTokenKind(TokenKind2 kind)
	{
		return ValueConverter.abxb(kind);
	}

	private string FormatFormulaToken(ItemBase token, bool useOperator)
	{
		// When token.arfj() is false and useOperator is false, the method returns early without
		// reading the operator.
		if (!token.arfj() && !useOperator)
		{
			return RecordTableEnumerator.b("", 0);
		}
		switch (token.arex())
		{
		// Operators 0, 2, 3, 4, 6, 7 and 8 share one result; 1 has its own, and any other value,
		// such as 5, takes the default.
		case (FormulaOperator)0:
		case (FormulaOperator)2:
		case (FormulaOperator)3:
		case (FormulaOperator)4:
		case (FormulaOperator)6:
		case (FormulaOperator)7:
		case (FormulaOperator)8:
			return RecordTableEnumerator.b("", 0);
		case (FormulaOperator)1:
			return RecordTableEnumerator.b("", 0);
		default:
			return RecordTableEnumerator.b("", 0);
		}
	}

	private string FormatBorderStyle(ElementKind2 kind)
	{
		switch (kind)
		{
		case (ElementKind2)0:
			return RecordTableEnumerator.b("", 6);
		case (ElementKind2)1:
			return RecordTableEnumerator.b("", 6);
		case (ElementKind2)2:
			return RecordTableEnumerator.b("", 6);
		case (ElementKind2)3:
			return RecordTableEnumerator.b("", 6);
		case (ElementKind2)4:
			return RecordTableEnumerator.b("", 6);
		// Values outside 0 to 4 give an empty string, not an exception.
		default:
			return "";
		}
	}

	private double ToHorizontalUnits(int value)
	{
		// Scales by maxHeight over 4000; for example, maxHeight 800 and value 1000 give 800 * 1000
		// / 4000.0 = 200, and value 4000 gives maxHeight itself.
		return maxHeight * value / 4000.0;
	}

	private double ToVerticalUnits(int value)
	{
		// Same scaling with maxWidth; with maxWidth 600, value 2000 gives 300.
		return maxWidth * value / 4000.0;
	}

	private double ToHorizontalEmu(int value)
	{
		return maxHeight * value / 4000.0;
	}

	private double ToVerticalEmu(int value)
	{
		return maxWidth * value / 4000.0;
	}

	private static string ConcatenateItems(SheetContext2 context)
	{
		StringBuilder builder = new StringBuilder();
		// The separator starts empty and is set after the first cell, so separators come only
		// between items: three cells give item, separator, item, separator, item.
		string text = "";
		foreach (WorksheetCell cell in context.roo())
		{
			builder.Append(text);
			AppendFormula(cell.auiv(), builder);
			text = RecordTableEnumerator.b("", 2);
		}
		// Returns null, not an empty string, when nothing was appended, as with a context that has
		// no cells.
		if (builder.Length <= 0)
		{
			return null;
		}
		return builder.ToString();
	}
}
