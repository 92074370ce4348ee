/*
 * Writes spreadsheet element nodes as nested XML through an XmlTextWriter, reading shared state
 * from Records (ShapeKind, Selection, drawingObjects, DiagonalBorder, TopBorder). WriteSheetEntry,
 * WriteNodePair and WriteDifference each open one element, write the node's hash code, call
 * WriteElementTree and then WriteCellFields, write the partner node's hash code and value, add
 * their own trailing fields and close the element. FormatCellValue turns bound values into text,
 * and ResolveValue chooses one text from flags on both nodes. Each element name and literal value
 * comes from RecordTableEnumerator.b with a key fixed per method, and each start element is paired
 * with its own end element.
 */
using System;
using System.Xml;

internal partial class SheetXmlWriter
{
	/// <summary>
	/// Opens one element and writes up to four children: tnt() only when tnu() is true, then the
	/// name, then the lower bound unless tnc() and the upper bound unless tmu(). scalePercent
	/// reaches only the two bounds through FormatCellValue, so tnt() is never scaled.
	/// </summary>
	private void WriteElementTree(System.Xml.XmlTextWriter writer, ElementNode node, bool scalePercent)
	{
		int key = 9;
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
		// A node whose tnw() is true gets the alternative name text instead of the default taken
		// just above.
		if (node.tnw())
		{
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
		}
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), null);
		if (node.tnu())
		{
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.amcm(node.tnt()));
		}
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), name);
		if (!node.tnc())
		{
			string lowerValue = FormatCellValue(node.tmz(), scalePercent);
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), lowerValue);
		}
		if (!node.tmu())
		{
			string upperValue = FormatCellValue(node.tmx(), scalePercent);
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), upperValue);
		}
		// Closes the element opened at the top, so callers can nest this call inside their own
		// open element without unbalancing the writer.
		writer.WriteEndElement();
	}

	/// <summary>
	/// Doubles are multiplied by 0.01 when scalePercent is set, so 25.0 is written as the amcm text
	/// of 0.25. DateTime values become OLE Automation day numbers, so noon on a day gives a
	/// fractional part of .5, and they are never scaled. Any other type, including a boxed int or
	/// float, goes through ToString unscaled. The value must not be null, because the last branch
	/// calls ToString on it.
	/// </summary>
	private string FormatCellValue(object value, bool scalePercent)
	{
		string result;
		if (value is double)
		{
			double number = (double)value;
			if (scalePercent)
			{
				number *= 0.01;
			}
			result = NumberFormatter3.amcm(number);
		}
		else if (value is DateTime)
		{
			DateTime dateTime = (DateTime)value;
			result = NumberFormatter3.amcm(dateTime.ToOADate());
		}
		else
		{
			result = value.ToString();
		}
		return result;
	}

	/// <summary>
	/// Writes the shared body of a cell entry into an element the caller already opened, in this
	/// order: the optional toe() subtree, an optional text body block, an optional chart block, the
	/// tok() part, the tnn(), tno() and tnp() values, the format rule and an optional drawing
	/// element.
	/// </summary>
	private void WriteCellFields(System.Xml.XmlTextWriter writer, ElementNode node)
	{
		int key = 16;
		string text = null;
		Canvas canvas;
		if (node.toe() != null)
		{
			// The nested toe() tree is always written unscaled, whatever the caller's scalePercent
			// is.
			WriteElementTree(writer, node.toe(), false);
		}
		// Because of the OR, amdl(Records.ShapeKind) alone is enough to emit the text body block
		// even when tol() is null, and tmq() is passed in either case.
		if ((node.tol() != null && node.tom().apyy()) || NumberFormatter3.amdl(Records.ShapeKind))
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), null);
			WriteTextBody(writer, node.tmq());
			writer.WriteEndElement();
		}
		if (node.ton() != null && node.too().apyy())
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), null);
			WriteChartSettings(writer, node.tnb());
			writer.WriteEndElement();
		}
		// When tok() is true, a named element is followed by a separate element whose first
		// attribute is the FormatTextRun result for tmy(). ajor() only chooses which pair of
		// attribute texts is written.
		if (node.tok())
		{
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), null);
			if (node.tmy().ajor())
			{
				string run = FormatTextRun(node.tmy());
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), run);
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));
			}
			else
			{
				string run = FormatTextRun(node.tmy());
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), run);
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));
			}
			writer.WriteEndElement();
		}
		else
		{
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));
		}
		string value = NumberFormatter3.amcm(node.tnn());
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), value);
		value = NumberFormatter3.amcm(node.tno());
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), value);
		text = NumberFormatter3.amcm(node.tnp());
		// The checks run left to right, so mbv(0) is read only after Count > 0 has been confirmed.
		// The substitute text is used only for a zero tmp() on a non-empty drawing list whose
		// first item fails ajse().
		if (NumberFormatter3.amdl(Records.ShapeKind) && (int)node.tmp() == 0 && Records.drawingObjects.Count > 0 && !Records.drawingObjects.mbv(0).ajse())
		{
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
		}
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), text);
		WriteFormatRule(writer, node.tos());
		// A drawing element is written when the node's ajoh() canvas differs from the selection's
		// rac() under NullSafeEquals, or when ajop() is non-zero. A null ajoh() then falls back to
		// ajog() only if ajop() is non-zero, so the canvas passed on can still be null.
		if (!NullSafeEquals(Records.Selection.rac(), node.tmy().ajoh()) || node.tmy().ajop() != 0)
		{
			canvas = node.tmy().ajoh();
			if (canvas == null && node.tmy().ajop() != 0)
			{
				canvas = node.tmy().ajog();
			}
			WriteDrawingElement(writer, canvas, node.tmy().ajos(), node.tmy().ajop(), null);
		}
	}

	/// <summary>
	/// Writes one entry built from two shared nodes: Records.DiagonalBorder provides the id, tree,
	/// cell fields and the trailing tnz() and tob() values, and Records.TopBorder provides only its
	/// id and value.
	/// </summary>
	private void WriteSheetEntry(System.Xml.XmlTextWriter writer)
	{
		int key = 6;
		ElementNode diagonal = Records.DiagonalBorder;
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), null);
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.ameb(diagonal.GetHashCode()));
		WriteElementTree(writer, diagonal, false);
		string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), text);
		WriteCellFields(writer, diagonal);
		ElementNode top = Records.TopBorder;
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.ameb(top.GetHashCode()));
		// A numeric node writes its number from tnq(), and any other node writes its formatted
		// tnr() type in place of a value. WriteNodePair and WriteDifference repeat this rule for
		// their partner node.
		if (top.tnr() == CellDataType2.Number)
		{
			double number = top.tnq();
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.amcm(number));
		}
		else
		{
			string value = NumberFormatter3.amcm(top.tnr());
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), value);
		}
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.ameb(diagonal.tnz()));
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.ameb(diagonal.tob()));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes node paired with other. node supplies the id, the unscaled tree, the cell fields and
	/// the trailing fields, and other supplies the second id and the value, scaled by 0.01 when
	/// scalePercent is set. tog() is checked twice, so a Hidden node gets both its own start
	/// element and the Hidden set of trailing fields.
	/// </summary>
	private void WriteNodePair(System.Xml.XmlTextWriter writer, ElementNode node, ElementNode other, bool scalePercent, bool flag)
	{
		int key = 17;
		if (node.tog() == CellVisibility.Hidden)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), null);
		}
		else
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), null);
		}
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.ameb(node.GetHashCode()));
		WriteElementTree(writer, node, false);
		// checkKind is false here, so ResolveValue ignores node.tmp() and chooses only by flag and
		// other.tnw().
		string value = ResolveValue(node, other, false, flag);
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), value);
		WriteCellFields(writer, node);
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.ameb(other.GetHashCode()));
		if (other.tnr() == CellDataType2.Number)
		{
			double num = other.tnq();
			if (scalePercent)
			{
				num *= 0.01;
			}
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.amcm(num));
		}
		else
		{
			string typeText = NumberFormatter3.amcm(other.tnr());
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), typeText);
		}
		// The tmb field adds one extra child whose text depends on whether tog() has the enum
		// value 0.
		if (node.tmb)
		{
			if ((int)node.tog() != 0)
			{
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));
			}
			else
			{
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));
			}
		}
		// For Hidden nodes, each optional group is gated by its own flag: tni() gates toh(), and
		// tne() and tnj() gate the tnf()/toi() and tnk()/toj() pairs.
		if (node.tog() == CellVisibility.Hidden)
		{
			if (!node.tni())
			{
				string text = NumberFormatter3.amcm(node.toh());
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), text);
			}
			if (!node.tne())
			{
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.amcm(node.tnf()));
				string text2 = NumberFormatter3.amcm(node.toi());
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), text2);
			}
			if (!node.tnj())
			{
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.amcm(node.tnk()));
				string text3 = NumberFormatter3.amcm(node.toj());
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), text3);
			}
		}
		else
		{
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.ameb(node.tmy().ajoj()));
			if (!node.toa())
			{
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.ameb(node.tnz()));
			}
			// tob() is written only when it differs from 1, whereas WriteSheetEntry always writes
			// it.
			if (node.tob() != 1)
			{
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.ameb(node.tob()));
			}
		}
		string elementName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
		string state;
		// tor() only chooses the text of the final child; that child is always written before the
		// element is closed.
		if (node.tor())
		{
			state = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
		}
		else
		{
			state = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
		}
		WriteNamedElement(writer, elementName, state);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Chooses one of six texts. With checkKind, a zero node.tmp() takes precedence over flag;
	/// without checkKind, only flag decides. In each case other.tnw() picks between two texts, so
	/// checkKind true, a non-zero tmp(), flag true and tnw() false gives the fourth text. Every
	/// path assigns result.
	/// </summary>
	private string ResolveValue(ElementNode node, ElementNode other, bool checkKind, bool flag)
	{
		int key = 17;
		string result = null;
		if (checkKind)
		{
			if ((int)node.tmp() == 0)
			{
				if (other.tnw())
				{
					result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
				}
				else
				{
					result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
				}
			}
			else if (flag)
			{
				if (other.tnw())
				{
					result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
				}
				else
				{
					result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
				}
			}
			else
			{
				if (other.tnw())
				{
					result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
				}
				else
				{
					result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
				}
			}
		}
		else if (flag)
		{
			if (other.tnw())
			{
				result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
			}
			else
			{
				result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
			}
		}
		else
		{
			if (other.tnw())
			{
				result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
			}
			else
			{
				result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
			}
		}
		return result;
	}

	/// <summary>
	/// Differs from WriteNodePair in that scalePercent reaches WriteElementTree, ResolveValue also
	/// checks node.tmp(), the partner's number is not scaled, and WriteNode is called before the
	/// tnf() and tnk() values.
	/// </summary>
	private void WriteDifference(System.Xml.XmlTextWriter writer, ElementNode node, ElementNode other, bool scalePercent, bool flag, bool skipCheck)
	{
		int key = 17;
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), null);
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.ameb(node.GetHashCode()));
		WriteElementTree(writer, node, scalePercent);
		string value = ResolveValue(node, other, true, flag);
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), value);
		WriteCellFields(writer, node);
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.ameb(other.GetHashCode()));
		if (other.tnr() == CellDataType2.Number)
		{
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.amcm(other.tnq()));
		}
		else
		{
			string typeText = NumberFormatter3.amcm(other.tnr());
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), typeText);
		}
		string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
		// The alternative text is used only when skipCheck is false and other.tnx() is true;
		// otherwise the default text is kept.
		if (!skipCheck && other.tnx())
		{
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
		}
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), text);
		WriteNode(writer, node);
		// tnf() and tnk() are scaled like the tree bounds, so 50 becomes 0.5 when scalePercent is
		// set, and each is skipped entirely when tne() or tnj() is true.
		if (!node.tne())
		{
			double num = node.tnf();
			if (scalePercent)
			{
				num *= 0.01;
			}
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.amcm(num));
		}
		if (!node.tnj())
		{
			double num2 = node.tnk();
			if (scalePercent)
			{
				num2 *= 0.01;
			}
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), NumberFormatter3.amcm(num2));
		}
		writer.WriteEndElement();
	}
}
