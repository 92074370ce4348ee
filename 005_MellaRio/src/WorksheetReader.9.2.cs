/*
 * Reads child XML elements with an XmlTextReader and copies their values onto records of A_1, its
 * sprỀ objects and their brushes. Each method calls Read to enter the current element and then
 * loops until it reaches an EndElement. In that loop it skips nodes that are not elements, matches
 * the local name against fixed strings, and calls Skip for names it does not handle. It then calls
 * ReadEndElement, so the reader ends up just past the element it was given. ReadShapeEntry builds
 * a new sprỀ and adds it through A_1.ᜆ().ᜀ. ReadBrushSettings fetches a sprỀ by number through
 * A_1.ᜆ().ᜅ and edits that object's Brush.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;
using MellaRio.AST;
using MellaRio.AST.Expression;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.AST.Fomular;
using MellaRio.AST.Evaluator;
using MellaRio.AST.Parser;
using MellaRio.Core;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet.QueryTable;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Windows.Forms.VisualStyles;
using MellaRio.Charts;
using System.Data.SqlTypes;
using System.Xml.XPath;
using System.IO.IsolatedStorage;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Pivot;

using System.Drawing.Drawing2D;
using Decoder = System.Text.Decoder;
using System.Windows.Forms;
using MellaRio.Core.Spreadsheet.Autographs;
using MellaRio.Core.Spreadsheet.Shapes.GeometryShapes;

internal partial class WorksheetReader
{
	/// <summary>
	/// Updates the Brush of an existing sprỀ in A_1. The brush is chosen by the first matched
	/// branch below, so the branches guarded by brush != null quietly drop their values if an
	/// element comes before it.
	/// </summary>
	private void ReadBrushSettings(XmlTextReader A_0, CellRecord4 A_1)
	{
		sprỀ shape = null;
		BrushStyle brush = null;
		A_0.Read();
		// These two flags work together after the loop: if a fill element was read but no
		// visibility element was, the brush is switched on by default.
		bool hasVisibility = false;
		bool hasFill = false;
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				string index = ReadValueAttribute(A_0);
				if (index != null)
				{
					// The number text is converted with ValueConverter2.ᝌ and used to look up the
					// sprỀ in A_1.ᜆ(); its Brush becomes the target for every later branch.
					int order = ValueConverter2.ᝌ(index);
					shape = A_1.ᜆ().ᜅ(order);
					brush = shape.Brush;
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				string color = ReadValueAttribute(A_0);
				// When the element has no value, brush.ᜊ gets the flag true instead of a parsed
				// color.
				if (color == null)
				{
					brush.ᜊ(true);
				}
				else
				{
					brush.ᜊ(ValueConverter2.saq(color));
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				hasVisibility = true;
				brush.ᜂ(true);
				// Attributes are read straight from the current element here instead of through
				// ReadValueAttribute, and each one is applied only when present.
				string value = A_0.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
				if (value != null)
				{
					brush.ᜂ(value);
				}
				value = A_0.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
				if (value != null)
				{
					brush.ᜍ(value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
				}
				// GetAttribute does not move the reader, so Skip is needed to step past this
				// element; without it the loop would match the same element again and never end.
				A_0.Skip();
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				string value = ReadValueAttribute(A_0);
				if (value != null && brush != null)
				{
					// The flag is true for any value other than the fixed string, so a value equal
					// to that string turns it off.
					brush.ᜀ(value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				string value = ReadValueAttribute(A_0);
				if (value != null && brush != null)
				{
					brush.ᜉ(value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				string value = ReadValueAttribute(A_0);
				if (value != null && brush != null)
				{
					brush.ᜈ(value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				string value = ReadValueAttribute(A_0);
				if (value != null && brush != null)
				{
					brush.ᜃ(value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				string value = ReadValueAttribute(A_0);
				if (value != null && brush != null)
				{
					brush.nvu(value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				string value = ReadValueAttribute(A_0);
				if (value != null && brush != null)
				{
					brush.ᜇ(value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				// Whitespace handling is widened to All only while this text is read, so the
				// whitespace is reported to the reader. It is then put back to Significant for the
				// rest of the document.
				A_0.WhitespaceHandling = WhitespaceHandling.All;
				string text = ReadValueAttribute(A_0);
				if (text != null && brush != null)
				{
					brush.ᜁ(ValueConverter2.rzt(text));
				}
				A_0.WhitespaceHandling = WhitespaceHandling.Significant;
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				hasFill = true;
				// ReadFillStyle runs even without a brush, so the element is always consumed; the
				// result is applied only when a brush exists.
				CellRecord3 fill = ReadFillStyle(A_0);
				if (brush != null)
				{
					fill.ᜀ(brush, workbookContext);
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				CellRecord3 entry = ReadStyleEntry(A_0);
				if (entry != null && brush != null)
				{
					entry.ᜀ(brush, workbookContext);
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				string style = ReadValueAttribute(A_0);
				if (style != null)
				{
					brush.ᜂ(ValueConverter2.ᝄ(style));
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) && !A_0.IsEmptyElement)
			{
				ReadShapeFormat(A_0, brush.jbz());
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) && A_1 != null)
			{
				ChildRecord child = ReadColorDefinition(A_0);
				if (child != null)
				{
					child.ᜀ(context2, brush);
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		if (brush == null)
		{
			// After the end tag, a missing brush is reported through ThrowError and the default
			// visibility step is not reached.
			this.ThrowError(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
			return;
		}
		if (!hasVisibility && hasFill)
		{
			brush.ᜂ(true);
		}
	}

	/// <summary>
	/// Builds a new sprỀ for A_1, fills it from child elements and adds it to A_1.ᜆ(). Its Order
	/// comes from a required child element.
	/// </summary>
	private void ReadShapeEntry(XmlTextReader A_0, CellRecord4 A_1)
	{
		sprỀ shape = new sprỀ(A_1, 0);
		string order = null;
		A_0.Read();
		bool hasLength = false;
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
			{
				order = ReadValueAttribute(A_0);
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
			{
				string length = ReadValueAttribute(A_0);
				if (length != null)
				{
					shape.Length = ValueConverter2.ᝌ(length);
				}
				// hasLength is set even when the element has no value, so in that case Length
				// keeps what the constructor gave it rather than the default from A_1.ᜟ().
				hasLength = true;
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
			{
				string outline = ReadValueAttribute(A_0);
				BaseSettings outlineSettings = shape.Outline;
				// There is no null check here: a missing value compares unequal to the fixed
				// string, so ᜀ receives true.
				outlineSettings.ᜀ(outline != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) && !A_0.IsEmptyElement)
			{
				ReadRecordBody(A_0, shape.Effect);
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) && !A_0.IsEmptyElement)
			{
				// The result of ReadShapeState becomes the sprỀ's Visible setting.
				shape.Visible = ReadShapeState(A_0, shape.Context);
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		// A missing order element is reported through ThrowError before the text is converted.
		if (order == null)
		{
			this.ThrowError(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		}
		int orderValue = ValueConverter2.ᝌ(order);
		if (!hasLength)
		{
			// If no length element was seen at all, the length is taken from A_1.ᜟ().
			shape.Length = A_1.ᜟ();
		}
		shape.Order = orderValue;
		A_1.ᜆ().ᜀ(shape);
	}

	/// <summary>
	/// Fills A_1 from its child elements and returns A_1.ᜊ().ᜊ(). That value is read after ReadItem
	/// has had a chance to fill A_1.ᜊ(), and it is returned even when no such child appeared.
	/// </summary>
	private bool ReadShapeState(XmlTextReader A_0, sprẞ A_1)
	{
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
			{
				string value = ReadValueAttribute(A_0);
				if (value != null)
				{
					// Two overloads of A_1.ᜀ are used: this one takes the result of
					// ValueConverter2.rzu, and the next branch takes an int from ᝌ.
					A_1.ᜀ(ValueConverter2.rzu(value));
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
			{
				string number = ReadValueAttribute(A_0);
				if (number != null)
				{
					A_1.ᜀ(ValueConverter2.ᝌ(number));
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) && !A_0.IsEmptyElement)
			{
				ReadItem(A_0, A_1.ᜊ());
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		return A_1.ᜊ().ᜊ();
	}

	/// <summary>
	/// Reads text settings for A_1. Every value found ends in a call to A_1.ᜅ, so when more than
	/// one element matches, later elements are applied after earlier ones.
	/// </summary>
	private void ReadTextSettings(XmlTextReader A_0, CellRecord4 A_1)
	{
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			// Self-closing elements are skipped here. This keeps the nested loop below, which
			// expects a separate end tag, from starting on an empty element.
			if (A_0.NodeType != XmlNodeType.Element || A_0.IsEmptyElement)
			{
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				A_1.ᜅ(ValueConverter2.ᝬ(A_0.ReadElementString()));
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				A_0.Read();
				while (A_0.NodeType != XmlNodeType.EndElement)
				{
					A_0.MoveToContent();
					if (A_0.NodeType != XmlNodeType.Element)
					{
						A_0.Skip();
						continue;
					}
					if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) && !A_0.IsEmptyElement)
					{
						string text = A_0.ReadElementString();
						try
						{
							// The text is upper-cased and searched for a fixed string. If it
							// contains that string, a fixed value is stored; otherwise the text is
							// stored after a fixed prefix.
							if (text.ToUpper().IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) != -1)
							{
								A_1.ᜅ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
							}
							else
							{
								A_1.ᜅ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + text);
							}
						}
						catch (Exception)
						{
						}
					}
					else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) && !A_0.IsEmptyElement)
					{
						ReadShapeInfo(A_0, A_1);
					}
					else
					{
						A_0.Skip();
					}
				}
				// This consumes the nested element's own closing tag, so the outer loop resumes at
				// its next sibling.
				A_0.ReadEndElement();
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
	}
}
