/*
 * Rewrites the shape anchors in a sheet's stored XML and copies the result into the output writer.
 * The sheet's stream is loaded into an XmlDocument, and each worksheet element whose xmlns value
 * matches an inner shape's ID takes on that shape's name, its resize behaviour (as the editAs
 * attribute) and its from/to cell position. The edited document is then written out. When
 * ParseShapes reports shapes, the copied XML is wrapped between WriteSheetExtension and
 * WriteCloseElements.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class SheetXmlWriter
{
	#region WorkSheet
	private void WriteWorksheetShapes(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}

		// A sheet with no stored stream writes nothing at all, not even the extension wrapper.
		WriteContext context = sheet.DataHolder;
		Stream stream = context.GetSheetStream();
		if (stream == null)
		{
			return;
		}

		// The same flag decides both the opening here and WriteCloseElements at the end, so the
		// two always come as a pair.
		bool hasShapes = ParseShapes(sheet.Shapes);
		if (hasShapes)
		{
			WriteSheetExtension(writer);
		}

		// The stream is rewound because Load reads from the current position and would otherwise
		// miss the start of the XML.
		stream.Position = 0;
		XmlReader reader = UtilityMethods.CreateReader(stream);
		XmlReader writerReadXml = null;

		XmlDocument xmlDoc = new XmlDocument();

		bool containShape = false;
		string originalName = "";
		ResizeBehaveType oriBehaveType = ResizeBehaveType.MoveNotResize;
		XlsShape xlsShape = null;
		xmlDoc.Load(reader);
		// This matches worksheet elements at any depth of the document, not only the root.
		XmlNodeList xmlList = xmlDoc.GetElementsByTagName("worksheet");

		for (int index = 0; index < xmlList.Count; index++)
		{
			XmlNode n1 = xmlList[index];
			containShape = false;
			originalName = "";
			if (n1.Attributes.Count <= 0)
			{
				continue;
			}
			for (int i = 0; i < n1.Attributes.Count; i++)
			{
				if (n1.Attributes[i].Name == "xmlns")
				{
					// If several inner shapes have the same ID, the last match decides the name,
					// the behaviour and the shape.
					for (int j = 0; j < sheet.InnerShapes.Count; j++)
					{
						if (n1.Attributes[i].Value == sheet.InnerShapes[j].ID.ToString())
						{
							originalName = sheet.InnerShapes[j].Name;
							oriBehaveType = sheet.InnerShapes[j].ResizeBehave;
							// The cast gives null for shapes that are not XlsShape, and then the
							// from/to rewrite below is skipped while the name and editAs are still
							// updated.
							xlsShape = sheet.InnerShapes[j] as XlsShape;
							containShape = true;
						}
					}
				}
			}
			if (false == containShape)
			{
				continue;
			}

			// All anchor edits happen inside the branch for the name attribute, so a matching
			// worksheet without a name attribute keeps its anchors as they are.
			for (int k = 0; k < n1.Attributes.Count; k++)
			{
				if (n1.Attributes[k].Name != "name")
				{
					continue;
				}
				n1.Attributes[k].Value = originalName;

				foreach (XmlNode node in n1.ChildNodes)
				{
					if (node.Name != "xdr:wsDr")
					{
						continue;
					}
					XmlAttribute mustHaveAttribute;

					foreach (XmlNode n2 in node.ChildNodes)//twoCellAnchor
					{
						if (n2.Name != "xdr:twoCellAnchor")
						{
							continue;
						}

						// MoveNotResize always ends up with editAs="oneCell", whether the
						// attribute is added or overwritten. FreeFloating sets "absolute" only
						// when editAs already exists. MoveAndResize leaves the anchor as it is.
						if (n2.Attributes.Count == 0)
						{
							switch (oriBehaveType)
							{
								case ResizeBehaveType.FreeFloating:
									break;

								case ResizeBehaveType.MoveNotResize:
									{
										mustHaveAttribute = xmlDoc.CreateAttribute("editAs");
										mustHaveAttribute.Value = "oneCell";
										n2.Attributes.Append(mustHaveAttribute);
									}
									break;
								case ResizeBehaveType.MoveAndResize:
									break;
							}
						}
						else
						{
							bool hasEditAs = false;
							foreach (XmlAttribute attribute in n2.Attributes)
							{
								if (attribute.Name != "editAs")
								{
									continue;
								}
								hasEditAs = true;
								switch (oriBehaveType)
								{
									case ResizeBehaveType.FreeFloating:
										attribute.Value = "absolute";
										break;
									case ResizeBehaveType.MoveNotResize:
										attribute.Value = "oneCell";
										break;
									case ResizeBehaveType.MoveAndResize:
										break;
								}
								break;
							}
							if (!hasEditAs)
							{
								switch (oriBehaveType)
								{
									case ResizeBehaveType.FreeFloating:
										break;

									case ResizeBehaveType.MoveNotResize:
										{
											mustHaveAttribute = xmlDoc.CreateAttribute("editAs");
											mustHaveAttribute.Value = "oneCell";
											n2.Attributes.Append(mustHaveAttribute);
										}
										break;
									case ResizeBehaveType.MoveAndResize:
										break;
								}
							}
						}

						if (xlsShape != null)
						{
							foreach (XmlNode n3 in n2.ChildNodes)
							{
								if (n3.Name == "xdr:from")
								{
									foreach (XmlNode fromChildNode in n3.ChildNodes)
									{
										// These values are recomputed for each child of xdr:from,
										// and only the one matching the child's name is stored.
										int intColumnWidthOffset = xlsShape.LeftColumn;
										int intRowHeightPixelsOffset = xlsShape.TopRow;
										int intColWidthOffset = xlsShape.LeftColumnOffset;
										int intRowHeightOffset = xlsShape.TopRowOffset;

										int ccWidth = sheet.GetColumnWidthPixels(intColumnWidthOffset);
										double scaleWidthPixels = ccWidth;
										// The offset is read as a fraction of 1024 of the column's
										// width. For example, a 64-pixel column with offset 512
										// gives 32 pixels, which is then converted to EMU and
										// rounded.
										scaleWidthPixels = scaleWidthPixels * intColWidthOffset / (double)1024;
										scaleWidthPixels = Math.Round(UnitConverter.ConvertFromPixel(scaleWidthPixels, MeasureUnits.EMU));
										// The pixel width was looked up with the undecremented
										// index, but the written column is one lower. For example,
										// LeftColumn 3 becomes xdr:col 2.
										intColumnWidthOffset -= 1;

										int row = sheet.GetRowHeightPixels(intRowHeightPixelsOffset);
										double scaleHeightPixels = row;
										// Row offsets are fractions of 256 of the row height. A
										// 20-pixel row with offset 128 gives 10 pixels before the
										// EMU conversion.
										scaleHeightPixels = scaleHeightPixels * intRowHeightOffset / (double)256;
										scaleHeightPixels = Math.Round(UnitConverter.ConvertFromPixel(scaleHeightPixels, MeasureUnits.EMU));
										intRowHeightPixelsOffset = intRowHeightPixelsOffset - 1;

										switch (fromChildNode.Name)
										{
											case "xdr:col":
												fromChildNode.InnerText = intColumnWidthOffset.ToString();
												break;
											case "xdr:colOff":
												fromChildNode.InnerText = ((int)scaleWidthPixels).ToString();
												break;
											case "xdr:row":
												fromChildNode.InnerText = intRowHeightPixelsOffset.ToString();
												break;
											case "xdr:rowOff":
												fromChildNode.InnerText = ((int)scaleHeightPixels).ToString();
												break;
										}
									}
								}
								else if (n3.Name == "xdr:to")
								{
									foreach (XmlNode toChildNode in n3.ChildNodes)
									{
										// The end corner follows the same scaling as xdr:from,
										// using the shape's right column and bottom row.
										int toColumnWidthOffset = xlsShape.RightColumn;
										int toRowHeightPixelsOffset = xlsShape.BottomRow;
										int toColWidthOffset = xlsShape.RightColumnOffset;
										int toRowHeightOffset = xlsShape.BottomRowOffset;

										int ccWidth = sheet.GetColumnWidthPixels(toColumnWidthOffset);
										double scaleWidthPixels = ccWidth;
										scaleWidthPixels = scaleWidthPixels * toColWidthOffset / (double)1024;
										scaleWidthPixels = Math.Round(UnitConverter.ConvertFromPixel(scaleWidthPixels, MeasureUnits.EMU));
										toColumnWidthOffset -= 1;

										int rowHeight = sheet.GetRowHeightPixels(toRowHeightPixelsOffset);
										double scaleHeightPixels = rowHeight;
										scaleHeightPixels = scaleHeightPixels * toRowHeightOffset / (double)256;
										scaleHeightPixels = Math.Round(UnitConverter.ConvertFromPixel(scaleHeightPixels, MeasureUnits.EMU));
										toRowHeightPixelsOffset = toRowHeightPixelsOffset - 1;

										switch (toChildNode.Name)
										{
											case "xdr:col":
												toChildNode.InnerText = toColumnWidthOffset.ToString();
												break;
											case "xdr:colOff":
												toChildNode.InnerText = ((int)scaleWidthPixels).ToString();
												break;
											case "xdr:row":
												toChildNode.InnerText = toRowHeightPixelsOffset.ToString();
												break;
											case "xdr:rowOff":
												toChildNode.InnerText = ((int)scaleHeightPixels).ToString();
												break;
										}
									}
								}
							}
						}
						// The breaks here and below mean only the first twoCellAnchor in the first
						// xdr:wsDr is edited, and the name attribute is handled once per
						// worksheet.
						break;
					}
					break;
				}
				break;
			}
		}

		// The edited document is saved to memory and read back, so that WriteNode can copy it into
		// the output writer as a node stream.
		MemoryStream mmStream = new MemoryStream();
		xmlDoc.Save(mmStream);
		mmStream.Position = 0;
		writerReadXml = UtilityMethods.CreateReader(mmStream);
		if (writerReadXml != null)
		{
			writer.WriteNode(writerReadXml, false);
		}
		else
		{
			writer.WriteNode(reader, false);
		}
		// The writer is flushed before the closing elements so that the copied XML is emitted
		// ahead of them.
		writer.Flush();
		if (hasShapes)
		{
			WriteCloseElements(writer);
		}
	}
	#endregion
}
