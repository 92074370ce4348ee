/*
 * Turns nested XML elements into delimited strings and typed values, reading forward with one
 * XmlTextReader that every method shares and leaves just past the element it consumed. Each method
 * starts on an element's start tag and loops over that element's children until the matching end
 * tag. ReadTextBlock and ReadStringArray place child values into an ArrayList at the index given
 * by an attribute, padding any gaps with empty strings, then join the list with separators.
 * ReadRecord fills an ExpressionNode from converted child text, then hands it to aal.arjr().fpy.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections;

internal partial class WorksheetReader
{

	/// <summary>
	/// Each nested row-level element increments rowIndex. From the second row on, a separator is
	/// appended to every slot from the previous index up to the current one, so the values for each
	/// index build up across rows.
	/// </summary>
	private String ReadTextBlock(XmlTextReader rrd) {
		StringBuilder sb = new StringBuilder(50);
		sb.Append("row");
		// Moves past the parent's start tag so the loop sees children. The parent's end tag is
		// consumed after the loop.
		rrd.Read();

		ArrayList rowVals = new ArrayList();
		int rowIndex = -1;

		while (rrd.NodeType != XmlNodeType.EndElement) {
			rrd.MoveToContent();

			if (rrd.NodeType != XmlNodeType.Element) {
				rrd.Skip();
				continue;
			}

			if (rrd.LocalName == "row") {
				rowIndex++;

				// An empty row still advances rowIndex but adds nothing.
				if (rrd.IsEmptyElement) {
					rrd.Skip();
					continue;
				}

				rrd.Read();
				int lastInd = -1;

				while (rrd.NodeType != XmlNodeType.EndElement) {
					rrd.MoveToContent();

					if (rrd.NodeType != XmlNodeType.Element || rrd.LocalName != "row") {
						rrd.Skip();
						continue;
					}

					String i_val = null;
					// If the attribute is missing, GetAttribute returns null and int.Parse throws.
					// Non-numeric text throws too.
					int ind = int.Parse(rrd.GetAttribute("row"));
					rrd.Read();

					while (rrd.NodeType != XmlNodeType.EndElement) {
						rrd.MoveToContent();

						if (rrd.NodeType == XmlNodeType.Element && rrd.LocalName == "row" && !rrd.IsEmptyElement)
							i_val = rrd.ReadElementString();
						else
							rrd.Skip();
					}

					rrd.ReadEndElement();

					// Grows the list so index ind exists: with Count 2 and ind 4, j runs 1 to 3,
					// adding three entries. If Count already exceeds ind, nothing is added.
					for (int j = rowVals.Count - 1; j < ind; j++)
						rowVals.Add("");

					// With lastInd 0 and ind 3, slots 1 and 2 get a separator. This happens only
					// on rows after the first.
					for (int n = lastInd + 1; n < ind; n++) {
						if (rowIndex > 0)
							rowVals[n] = (String)rowVals[n] + "row";
					}

					if (rowIndex > 0)
						rowVals[ind] = (String)rowVals[ind] + "row";

					if (i_val != null)
						rowVals[ind] = (String)rowVals[ind] + i_val;

					lastInd = ind;
				}

				rrd.ReadEndElement();
			}
			else if (rrd.LocalName == "row") {
				int count = int.Parse(rrd.GetAttribute("row"));
				for (int k = 0; k < count; k++)
					rowVals.Add("");

				rrd.Skip();
			}
			else {
				rrd.Skip();
			}
		}

		rrd.ReadEndElement();

		// Trailing newlines are stripped from each value before it is joined.
		for (int i = 0; i < rowVals.Count; i++) {
			if (i != 0)
				sb.Append("row" + TrimTrailingChar((String)rowVals[i], '\n'));
			else
				sb.Append(TrimTrailingChar((String)rowVals[i], '\n'));
		}

		sb.Append("row");
		return sb.ToString();
	}

	/// <summary>
	/// Removes every trailing occurrence, so "ab\n\n" becomes "ab". An empty string is returned
	/// unchanged.
	/// </summary>
	private String TrimTrailingChar(String theString, char lastChar) {
		while (theString.Length > 0 && theString[theString.Length - 1] == lastChar)
			theString = theString.Substring(0, theString.Length - 1);

		return theString;
	}

	/// <summary>
	/// Uses the single-level form of ReadTextBlock's indexing. The st array receives element text
	/// in its third slot, so it needs at least three entries.
	/// </summary>
	private string ReadStringArray(XmlTextReader rrd, string[] st) {

		StringBuilder sb = new StringBuilder(50);
		sb.Append("row");
		rrd.Read();

		ArrayList rowVals = new ArrayList();

		while (rrd.NodeType != XmlNodeType.EndElement) {
			rrd.MoveToContent();

			if (rrd.NodeType != XmlNodeType.Element) {
				rrd.Skip();
				continue;
			}

			if (rrd.LocalName == "row") {
				String ii_val = null;
				int indd = int.Parse(rrd.GetAttribute("row"));
				rrd.Read();

				while (rrd.NodeType != XmlNodeType.EndElement) {
					rrd.MoveToContent();

					if (rrd.NodeType == XmlNodeType.Element && rrd.LocalName == "row" && !rrd.IsEmptyElement)
						ii_val = rrd.ReadElementString();
					else
						rrd.Skip();
				}

				rrd.ReadEndElement();

				for (int i = rowVals.Count - 1; i < indd; i++)
					rowVals.Add("");

				// A repeated index overwrites the earlier value. When no non-empty inner element
				// was found, null is stored, and StringBuilder appends nothing for it.
				rowVals[indd] = ii_val;
			}
			else if (rrd.LocalName == "row") {
				st[2] = rrd.ReadElementString();
			}
			else if (rrd.LocalName == "row") {
				int count = int.Parse(rrd.GetAttribute("row"));
				for (int i = 0; i < count; i++)
					rowVals.Add("");

				rrd.Skip();
			}
			else {
				rrd.Skip();
			}
		}

		rrd.ReadEndElement();

		for (int i = 0; i < rowVals.Count; i++) {
			if (i != 0)
				sb.Append("row" + (String)rowVals[i]);
			else
				sb.Append((String)rowVals[i]);
		}

		sb.Append("row");

		return sb.ToString();
	}

	private void ReadRecord(XmlTextReader rrd, RowInfo aal) {

		ExpressionNode object1 = new ExpressionNode(aal);
		rrd.Read();

		// Reused by each branch. A null result leaves the node unchanged.
		String k_val = null;

		while (rrd.NodeType != XmlNodeType.EndElement) {
			rrd.MoveToContent();

			if (rrd.NodeType != XmlNodeType.Element) {
				rrd.Skip();
				continue;
			}

			if (rrd.LocalName == "row") {
				object1.argi(rrd.ReadElementString());
			}
			else if (rrd.LocalName == "row" && !rrd.IsEmptyElement) {
				this.ReadStringArray(rrd, object1.argh());
			}
			else if (rrd.LocalName == "row") {
				k_val = ReadAttributeText(rrd);
				if (k_val != null)
					object1.argi(ValueConverter.aknp(k_val));
			}
			else if (rrd.LocalName == "row") {
				k_val = ReadAttributeText(rrd);
				if (k_val != null)
					object1.argn(ValueConverter.ParseInteger(k_val));
			}
			else if (rrd.LocalName == "row") {
				k_val = ReadAttributeText(rrd);
				if (k_val != null)
					object1.argh(ValueConverter.ParseInteger(k_val));
			}
			else if (rrd.LocalName == "row") {
				k_val = ReadAttributeText(rrd);
				if (k_val != null)
					object1.argh(ValueConverter.ParseDouble(k_val));
			}
			else if (rrd.LocalName == "row") {
				k_val = ReadAttributeText(rrd);
				if (k_val != null)
					object1.argi(ValueConverter.ParseDouble(k_val));
			}
			else if (rrd.LocalName == "row") {
				k_val = ReadAttributeText(rrd);
				if (k_val != null)
					object1.argk(ValueConverter.ParseDouble(k_val));
			}
			else if (rrd.LocalName == "row") {
				k_val = ReadAttributeText(rrd);
				// Any text other than exactly "false", for example "False" or "0", yields true.
				if (k_val != null)
					object1.argh(k_val != "false");
			}
			else if (rrd.LocalName == "row") {
				k_val = ReadAttributeText(rrd);
				if (k_val != null)
					object1.argi(k_val != "false");
			}
			else if (rrd.LocalName == "row") {
				this.ReadStringArray(rrd, object1.argt());
			}
			else {
				rrd.Skip();
			}
		}

		rrd.ReadEndElement();
		// Runs only after the end tag is consumed, so a node whose parsing throws is never
		// registered.
		aal.arjr().fpy(object1);
	}

}
