/*
 * Rewrites cell-anchored and named-shape entries in the XML document held in asez, then streams
 * that document into a package part. ReadEntries walks an element's children and turns each
 * qualifying entry's row and column text into a cell range through asey.ahmh. It hands that range
 * to WriteEntry, which stamps size, position, header and extra values from the range's shape, and
 * collects each written range in asfa. ReadNode does the same for a node keyed by two names,
 * finding the shape through FindEntry and recording shapes that have a page name in linkedItems.
 * SaveToPackage serializes asez once the edits are done, and the Add helpers create every node
 * through asez.
 */
using System;
using System.IO;
using System.Xml;

internal partial class CellXmlWriter
{
	/// <summary>
	/// Returns true when at least one entry of the expected type is skipped, either because its row
	/// or column text is missing or empty or because no range exists for that cell; entries written
	/// successfully are added to asfa instead.
	/// </summary>
	private bool ReadEntries(XmlNode parentNd)
	{
		// The header element is remembered as the loop goes, so only entries that come after it
		// among the siblings receive it; earlier entries get null.
		XmlNode headerNd = null;
		bool hasSkipped = false;
		XmlNodeList nds = parentNd.ChildNodes;
		for (int i = 0; i < nds.Count; i++)
		{
			if (!(nds[i] is XmlElement))
			{
				continue;
			}
			XmlElement nd = (XmlElement)nds[i];
			if (nd.LocalName == "")
			{
				headerNd = nd;
			}
			if (nd.LocalName != "")
			{
				continue;
			}
			if (nd.Attributes.Count <= 0)
			{
				continue;
			}
			XmlAttribute typeAtt = XmlNodeHelper.bayd(nd, "");
			if (typeAtt == null)
			{
				continue;
			}
			if (typeAtt.Value != "")
			{
				continue;
			}

			// Scans the entry's children once; rowNd is kept with rowText so WriteEntry has a
			// same-namespace anchor if it must create a missing position element.
			string rowText = null;
			string columnText = null;
			XmlNode positionNd = null;
			XmlNode rowNd = null;
			XmlNodeList tmpNds = nd.ChildNodes;
			for (int k = 0; k < tmpNds.Count; k++)
			{
				if (!(tmpNds[k] is XmlElement))
				{
					continue;
				}
				XmlElement tmpEle = (XmlElement)tmpNds[k];
				if (tmpEle.LocalName == "")
				{
					rowText = XmlNodeHelper.bayd((XmlNode)tmpEle);
					rowNd = tmpEle;
				}
				else if (tmpEle.LocalName == "")
				{
					columnText = XmlNodeHelper.bayd((XmlNode)tmpEle);
				}
				else if (tmpEle.LocalName == "")
				{
					positionNd = tmpEle;
				}
			}

			if (rowText == null || columnText == null || rowText.Length == 0 || columnText.Length == 0)
			{
				hasSkipped = true;
				continue;
			}

			int row = ValueFormatter.anhs(rowText);
			int column = ValueFormatter.anhs(columnText);
			// Combines the numeric row and column into a cell name, which asey.ahmh.lnl().odu
			// resolves to a range or null.
			string cellName = DateConverter.avft(row, column);
			CellRange9 range = asey.ahmh.lnl().odu(cellName);
			if (range != null)
			{
				WriteEntry(parentNd, nd, positionNd, rowNd, headerNd, range);
				asfa.Add(range);
			}
			else
			{
				hasSkipped = true;
			}
		}

		return hasSkipped;
	}

	/// <summary>
	/// Returns the angc value of the first matching child element, or null when no child matches,
	/// which ReadNode then treats as a kind that does not match.
	/// </summary>
	private string FindChildValue(XmlNode node)
	{
		XmlNodeList nds = node.ChildNodes;
		for (int i = 0; i < nds.Count; i++)
		{
			if (!(nds[i] is XmlElement))
			{
				continue;
			}
			XmlElement nd = (XmlElement)nds[i];
			if (nd.LocalName == "")
			{
				return ValueFormatter.angc(nd, "");
			}
		}

		return null;
	}

	/// <summary>
	/// Returns true only when the two-name key is listed in asey.ahmh.lmi.ayot but FindEntry finds
	/// no matching shape; every other path, including a full update, returns false.
	/// </summary>
	private bool ReadNode(XmlNode node)
	{
		string kind = FindChildValue(node);
		if (kind != "")
		{
			return false;
		}

		string firstName = ValueFormatter.angg(ValueFormatter.angc(node, ""));
		string secondName = ValueFormatter.angg(ValueFormatter.angc(node, ""));
		string key = firstName + "" + secondName;
		if (!asey.ahmh.lmi.ayot.Contains(key))
		{
			return false;
		}

		ChartShape shape = FindEntry(firstName, secondName);
		if (shape == null)
		{
			return true;
		}

		XmlElement dataNd = ValueFormatter.angb(node, "");
		if (dataNd == null)
		{
			return false;
		}

		// For pictures, the image attribute is overwritten with the kqc entry chosen by the
		// shape's ItemIndex.
		if (shape.Dock() == ElementKind4.Picture)
		{
			XmlElement imageNd = ValueFormatter.angb(node, "");
			XmlAttribute imageAtt = XmlNodeHelper.bayd(imageNd, "");
			imageAtt.Value = (string)asey.ahmv.kqc[((PictureShape)shape).ItemIndex()];
		}

		XmlElement positionNd = ValueFormatter.angb(dataNd, "");
		XmlElement pageNd = ValueFormatter.angb(dataNd, "");
		string size = BuildSizeString(shape);
		XmlAttribute sizeAtt = XmlNodeHelper.bayd((XmlElement)node, "");
		if (sizeAtt == null)
		{
			AddAttribute((XmlElement)node, "", size);
		}
		else
		{
			sizeAtt.Value = size;
		}

		string position = BuildPositionString(shape);
		if (positionNd != null)
		{
			XmlNodeHelper.baye(positionNd, position);
		}

		// The page element is written, and the shape added to linkedItems, only when the page
		// element exists and the page name is non-empty.
		if (pageNd == null)
		{
			return false;
		}
		if (shape.GetPageName() == null)
		{
			return false;
		}
		if (shape.GetPageName().Length <= 0)
		{
			return false;
		}

		linkedItems.Add(shape);
		XmlNodeHelper.baye(pageNd, shape.GetPageName());
		return false;
	}

	/// <summary>
	/// Linear search over asey.ahmh.lpu(): the first shape with a non-null OwningWorkbook whose
	/// ankj and ankk equal the two names wins, otherwise null.
	/// </summary>
	private ChartShape FindEntry(string firstName, string secondName)
	{
		foreach (ChartShape shape in asey.ahmh.lpu())
		{
			if (shape.OwningWorkbook == null)
			{
				continue;
			}
			if (shape.OwningWorkbook.ankj != firstName)
			{
				continue;
			}
			if (shape.OwningWorkbook.ankk != secondName)
			{
				continue;
			}
			return shape;
		}

		return null;
	}

	/// <summary>
	/// When positionNd is null, rowNd must be non-null because the new element takes rowNd's
	/// namespace; ReadEntries calls this only after finding row text, which also sets rowNd.
	/// </summary>
	private void WriteEntry(XmlNode parentNd, XmlNode entryNd, XmlNode positionNd, XmlNode rowNd, XmlNode headerNd, CellRange9 range)
	{
		string size = BuildSizeString((ChartShape)range.tiy());
		XmlAttribute sizeAtt = XmlNodeHelper.bayd((XmlElement)parentNd, "");
		if (sizeAtt == null)
		{
			AddAttribute((XmlElement)parentNd, "", size);
		}
		else
		{
			sizeAtt.Value = size;
		}

		string position = BuildPositionString((ChartShape)range.tiy());
		if (positionNd == null)
		{
			positionNd = asez.CreateElement("", ((XmlElement)rowNd).NamespaceURI);
			XmlNodeHelper.baye(positionNd, position);
			// Passes the new element, the entry and rowNd to baye, so the position is placed
			// relative to the row element inside the entry.
			XmlNodeHelper.baye(entryNd, positionNd, rowNd);
		}
		else
		{
			XmlNodeHelper.baye(positionNd, position);
		}

		if (headerNd != null)
		{
			// The header text gets an extra suffix when range.tja() is true.
			string headerText = "";
			if (range.tja())
			{
				headerText += "";
			}
			XmlAttribute headerAtt = XmlNodeHelper.bayd((XmlElement)headerNd, "");
			if (headerAtt == null)
			{
				AddAttribute((XmlElement)headerNd, "", headerText);
			}
			else
			{
				headerAtt.Value = headerText;
			}
		}

		// This step is optional and stops silently when kqi yields null or the target child is
		// absent.
		string extraText = asey.ahmv.kqi((ChartShape)range.tiy());
		if (extraText == null)
		{
			return;
		}
		XmlElement targetNd = ValueFormatter.angb(parentNd, "");
		if (targetNd == null)
		{
			return;
		}
		XmlAttribute extraAtt = XmlNodeHelper.bayd((XmlElement)headerNd, "");
		if (extraAtt == null)
		{
			AddAttribute(targetNd, "", extraText);
		}
		else
		{
			extraAtt.Value = extraText;
		}
	}

	/// <summary>
	/// Serializes asez into memory first so its size can be checked before any bytes reach the
	/// part; a length of int.MaxValue or more throws RecordException with FileTooLarge.
	/// </summary>
	private void SaveToPackage(WriteOptions options, string partName)
	{
		MemoryStream stream = new MemoryStream();
		asez.Save(stream);
		if (stream.Length >= int.MaxValue)
		{
			throw new RecordException(ErrorCode.FileTooLarge, "");
		}

		PackagePart part = options.axoa(partName);
		part.gsh(DateTime.Now);
		// Save leaves the stream at its end, so it is rewound before copying.
		stream.Position = 0L;
		byte[] buffer = new byte[1024];
		int count = 0;
		// Copies in 1024-byte chunks until a read returns 0; for example, a 2500-byte document is
		// read as 1024, 1024, 452 and then 0.
		do
		{
			count = stream.Read(buffer, 0, buffer.Length);
			options.Write(buffer, 0, count);
		}
		while (count > 0);

		options.Flush();
	}

	/// <summary>
	/// Creates the document element with three attributes in one namespace holding classAttribute,
	/// asfd and asfe; XmlDocument allows only one document element, so this must run before any
	/// root exists.
	/// </summary>
	private void WriteHeader()
	{
		XmlElement rootNd = asez.CreateElement("");
		asez.AppendChild(rootNd);
		string nsUri = "";
		XmlAttribute att = asez.CreateAttribute("", "", nsUri);
		att.Value = classAttribute;
		rootNd.Attributes.Append(att);
		att = asez.CreateAttribute("", "", nsUri);
		att.Value = asfd;
		rootNd.Attributes.Append(att);
		att = asez.CreateAttribute("", "", nsUri);
		att.Value = asfe;
		rootNd.Attributes.Append(att);
	}

	/// <summary>
	/// Creates the attribute through asez, which must own the target element for Append to accept
	/// it.
	/// </summary>
	private void AddAttribute(XmlElement nd, string name, string value)
	{
		XmlAttribute att = asez.CreateAttribute(name);
		att.Value = value;
		nd.Attributes.Append(att);
	}

	private void AddQualifiedAttribute(XmlElement nd, string prefix, string localName, string namespaceUri, string value)
	{
		XmlAttribute att = asez.CreateAttribute(prefix, localName, namespaceUri);
		att.Value = value;
		nd.Attributes.Append(att);
	}

	private XmlElement AddQualifiedElement(XmlElement nd, string prefix, string localName, string namespaceUri)
	{
		XmlElement child = asez.CreateElement(prefix, localName, namespaceUri);
		nd.AppendChild(child);
		return child;
	}

	private XmlElement AddElement(XmlElement nd, string name)
	{
		XmlElement child = asez.CreateElement(name);
		nd.AppendChild(child);
		return child;
	}
}
