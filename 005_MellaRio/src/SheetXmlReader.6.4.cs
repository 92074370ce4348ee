using System;
using System.Collections;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Reads sheet xml parts.
/// </summary>
internal partial class SheetXmlReader
{
	/// <summary>
	/// Build a text presentation of the cells.
	/// </summary>
	/// <param name="pxr">The xml reader of the table.</param>
	/// <returns>The text presentation of the cells.</returns>
	private string ReadTextTable(XmlTextReader pxr)
	{
		var sb = new StringBuilder(50);
		sb.Append("Shared string:" + "\n");
		pxr.Read();
		int cnt = 0; //Columns count.
		var txClground = new ArrayList();
		int count = -1;
		while (pxr.NodeType != XmlNodeType.EndElement)
		{
			pxr.MoveToContent();
			if (pxr.NodeType != XmlNodeType.Element)
			{
				pxr.Skip(); //Skip the node and move to next node.
			}
			else if (pxr.LocalName == "si")
			{
				count = count + 1;
				if (pxr.IsEmptyElement)
				{
					pxr.Skip();
					continue;
				}

				pxr.Read();
				int element = -1; //Last cell read in the row.

				//Read the cells inside the row.
				while (pxr.NodeType != XmlNodeType.EndElement)
				{
					pxr.MoveToContent();
					if (pxr.NodeType != XmlNodeType.Element || pxr.LocalName != "r")
					{
						pxr.Skip();
						continue;
					}

					string ret = null; //Cell text value.
					int uc = int.Parse(pxr.GetAttribute(RecordTableEnumerator.b("", 1))); //Cell column.
					pxr.Read();
					while (pxr.NodeType != XmlNodeType.EndElement)
					{
						pxr.MoveToContent();
						if (pxr.NodeType == XmlNodeType.Element && pxr.LocalName == "t" && !pxr.IsEmptyElement)
						{
							ret = pxr.ReadElementString(); //Read the cell text.
						}
						else
						{
							pxr.Skip();
						}
					}
					pxr.ReadEndElement(); //Read end element.

					//Create the columns that do not exist yet.
					if (uc >= txClground.Count)
					{
						for (int last = txClground.Count - 1; last < uc; last++)
						{
							txClground.Add("");
						}
					}

					//Fill the skipped cells of the row.
					if (uc - element > 1)
					{
						for (int u3 = element + 1; u3 < uc; u3++)
						{
							if (count > 0)
							{
								txClground[u3] = (string)txClground[u3] + RecordTableEnumerator.b("", 1);
							}
						}
					}

					if (count > 0)
					{
						txClground[uc] = (string)txClground[uc] + RecordTableEnumerator.b("", 1);
					}
					if (ret != null)
					{
						txClground[uc] = (string)txClground[uc] + ret;
					}
					element = uc;
				}
				pxr.ReadEndElement(); //Read end element.
			}
			else if (pxr.LocalName == RecordTableEnumerator.b("", 1))
			{
				cnt = int.Parse(pxr.GetAttribute("count"));
				for (int i = 0; i < cnt; i++)
				{
					txClground.Add("");
				}
				pxr.Skip();
			}
			else
			{
				pxr.Skip();
			}
		}
		pxr.ReadEndElement();

		for (int r = 0; r < txClground.Count; r++)
		{
			if (r != 0)
			{
				sb.Append(RecordTableEnumerator.b("", 1) + TrimTrailingChar((string)txClground[r], '\n'));
			}
			else
			{
				sb.Append(TrimTrailingChar((string)txClground[r], '\n'));
			}
		}
		sb.Append("Shared string:" + "</n>");
		return sb.ToString();
	}
	
	
	/// <summary>
	/// Removes all occurrences of a character at the end of the string.
	/// </summary>
	/// <param name="pstring">The string to change</param>
	/// <param name="chr">The character to remove</param>
	/// <returns>The string without the trailing characters.</returns>
	private string TrimTrailingChar(string pstring, char chr)
	{
		while (pstring.Length > 0 && pstring[pstring.Length - 1] == chr)
		{
			pstring = pstring.Substring(0, pstring.Length - 1);
		}

		return pstring;
	}
    
	/// <summary>
	/// Builds a text presentation of the indexed cell values.
	/// </summary>
	/// <param name="pxr">The xml reader of the values.</param>
	/// <param name="psParam">The result.</param>
	/// <returns>Text presentation of the values.</returns>
	private string ReadCellValues(XmlTextReader pxr, string[] psParam)
	{
		var sb = new StringBuilder(50);
		sb.Append("<n>" + "\n");
		pxr.Read();
		int rco = 0; //Declared values count.
		var lrw = new ArrayList(); //Value list.
		while (pxr.NodeType != XmlNodeType.EndElement)
		{
			pxr.MoveToContent();
			if (pxr.NodeType != XmlNodeType.Element)
			{
				pxr.Skip();
			}
			else if (pxr.LocalName == "row") //Element name.
			{
				string ret = null;
				int rw = int.Parse(pxr.GetAttribute("r")); //The value index.
				pxr.Read();

				// The cell content read.
				while (pxr.NodeType != XmlNodeType.EndElement)
				{
					pxr.MoveToContent();
					if (pxr.NodeType == XmlNodeType.Element && pxr.LocalName == "c" && !pxr.IsEmptyElement)
					{
						ret = pxr.ReadElementString();
					}
					else
					{
						pxr.Skip();
					}
				}
				pxr.ReadEndElement();

				//Create the values that do not exist yet.
				for (int s = lrw.Count - 1; s < rw; s++)
				{
					lrw.Add("");
				}
				lrw[rw] = ret;
			}
			else if (pxr.LocalName == "v")
			{
				psParam[2] = pxr.ReadElementString(); //Read the cell value; 
			}
			else if (pxr.LocalName == RecordTableEnumerator.b("", 8))
			{
				rco = int.Parse(pxr.GetAttribute(RecordTableEnumerator.b("", 8)));
				for (int rc = 0; rc < rco; rc++)
				{
					lrw.Add("");
				}
				pxr.Skip();
			}
			else
			{
				pxr.Skip();
			}
		}
		pxr.ReadEndElement();

		for (int l = 0; l < lrw.Count; l++)
		{
			if (l != 0)
			{
				sb.Append(RecordTableEnumerator.b("", 8) + (string)lrw[l]);
			}
			else
			{
				sb.Append((string)lrw[l]);
			}
		}
		sb.Append("</n>");
		return sb.ToString();
	}

    /// <summary>
    /// Reads a data point and adds it to the cell data.
    /// </summary>
    /// <param name="pxr">The xml reader of the data point.</param>
    /// <param name="pvgDrw">The cell data that receives the data point.</param>
    private void ReadRecordInto(XmlTextReader pxr, ChartSeriesNode pvgDrw)
	{
		var mcell = new DataPoint2(pvgDrw);
		pxr.Read();
		while (pxr.NodeType != XmlNodeType.EndElement)
		{
			pxr.MoveToContent();
			if (pxr.NodeType != XmlNodeType.Element)
			{
				pxr.Skip();
			}
			else if (pxr.LocalName == RecordTableEnumerator.b("", 18))
			{
				mcell.ᜀ(pxr.ReadElementString());
			}
			else if (pxr.LocalName == RecordTableEnumerator.b("", 18) && !pxr.IsEmptyElement)
			{
				ReadElement(pxr, mcell.ᜁ());
			}
			else if (pxr.LocalName == RecordTableEnumerator.b("", 18))
			{
				string vall = ReadAttributeValue(pxr);
				if (vall != null)
				{
					mcell.ᜀ(ValueConverter2.ᝂ(vall));
				}
			}
			else if (pxr.LocalName == RecordTableEnumerator.b("", 18))
			{
				string vall = ReadAttributeValue(pxr);
				if (vall != null)
				{
					mcell.ᜄ(ValueConverter2.ᝌ(vall));
				}
			}
			else if (pxr.LocalName == RecordTableEnumerator.b("", 18))
			{
				string vall = ReadAttributeValue(pxr);
				if (vall != null)
				{
					mcell.ᜁ(ValueConverter2.ᝌ(vall));
				}
			}
			else if (pxr.LocalName == RecordTableEnumerator.b("", 18))
			{
				string vall = ReadAttributeValue(pxr);
				if (vall != null)
				{
					mcell.ᜁ(ValueConverter2.ᝍ(vall));
				}
			}
			else if (pxr.LocalName == RecordTableEnumerator.b("", 18))
			{
				string vall = ReadAttributeValue(pxr);
				if (vall != null)
				{
					mcell.ᜀ(ValueConverter2.ᝍ(vall));
				}
			}
			else if (pxr.LocalName == RecordTableEnumerator.b("", 18))
			{
				string vall = ReadAttributeValue(pxr);
				if (vall != null)
				{
					mcell.ᜂ(ValueConverter2.ᝍ(vall));
				}
			}
			else if (pxr.LocalName == RecordTableEnumerator.b("", 18))
			{
				string vall = ReadAttributeValue(pxr);
				if (vall != null)
				{
					mcell.ᜁ(vall != RecordTableEnumerator.b("", 18));
				}
			}
			else if (pxr.LocalName == RecordTableEnumerator.b("", 18))
			{
				string vall = ReadAttributeValue(pxr);
				if (vall != null)
				{
					mcell.ᜀ(vall != RecordTableEnumerator.b("", 18));
				}
			}
			else if (pxr.LocalName == RecordTableEnumerator.b("", 18))
			{
				ReadElement(pxr, mcell.ᜌ());
			}
			else
			{
				pxr.Skip();
			}
		}
		pxr.ReadEndElement();
		pvgDrw.ᝃ().ᜀ(mcell);
	}
}
