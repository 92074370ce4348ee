/*
 * Writes a node's text as one XML element split into pieces tagged with font indexes. WriteNode
 * walks the node's runs. Gaps between runs get the node's vyk() index, and each run gets its
 * font's xqm() index. WriteLines breaks each piece at newlines.
 */
using System;
using System.Xml;

internal class XmlElementWriter
{
	internal static void WriteNode(XmlWriter writer, AttributeInfo node, string style)
	{
		if (node == null)
			return;

		if (node.vyg() == null || node.vyg() == "")
			return;

		string text = node.vyg();
		writer.WriteStartElement("");

		if (style != null && style != "")
		{
			writer.WriteAttributeString("", "", null, style);
		}

		if (node.vym() == null || node.vym().Count == 0)
		{
			WriteLines(writer, text, node.vyk(), style);
			writer.WriteEndElement();
			return;
		}

		node.vyl();
		// lastEnd holds the index of the last character written. Runs must come in ascending order
		// without overlap, or the gap Substring throws. For example, "abcdef" with a run at 2 of
		// length 2 writes "ab", then "cd", and lastEnd becomes 3.
		int lastEnd = -1;
		for (int i = 0; i < node.vym().Count; i++)
		{
			TextRun2 run = (TextRun2)node.vym()[i];
			if (run.amls() >= text.Length)
				break;

			if (run.amls() - lastEnd != 1)
			{
				string gap = text.Substring(lastEnd + 1, run.amls() - lastEnd - 1);
				WriteLines(writer, gap, node.vyk(), style);
			}

			string part;
			if (run.amls() + run.amlt() < text.Length)
			{
				part = text.Substring(run.amls(), run.amlt());
			}
			else
			{
				part = text.Substring(run.amls());
			}

			int fontIndex = 0;
			if (run.amlu() != null)
			{
				fontIndex = run.amlu().xqm();
			}
			WriteLines(writer, part, fontIndex, style);
			lastEnd = run.amls() + run.amlt() - 1;
			if (lastEnd >= text.Length)
				break;
		}

		writer.WriteEndElement();
	}

	private static void WriteLines(XmlWriter writer, string text, int fontIndex, string style)
	{
		string[] array = null;
		array = text.Split('\n');
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] != null)
			{
				// Each newline closes the element the caller opened and reopens it, so an element
				// must already be open.
				if (i != 0)
				{
					writer.WriteEndElement();
					writer.WriteStartElement("");
					writer.WriteAttributeString("", "", null, style);
				}

				if (array[i] != "")
				{
					writer.WriteStartElement("");
					writer.WriteAttributeString("", "", null, "" + SpreadsheetTextHelper.IntToInvariantString(fontIndex));
					writer.WriteString(array[i]);
					writer.WriteEndElement();
				}
			}
		}
	}
}
