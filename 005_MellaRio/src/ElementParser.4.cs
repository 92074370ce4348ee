/*
 * Fills the cell held in context.ahln from one XML element, after LoadPartContent has succeeded
 * and left a cell there. ReadElement2 sends each child element, matched by local name, to one of
 * three readers. The flags path fills the style returned by fsj() with four scaled values,
 * optional scale, offset and spacing numbers, lock and visibility flags, and a shading made of two
 * colors. The attributes path writes cell fields and text fields, and resolves a link target
 * through lookupTable. Every step reads and writes through the same context.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ElementParser
{
	#region private

	private void ReadElement2(XmlElement node, ParseContext2 context)
	{
		// Any exception from LoadPartContent ends the whole read silently, before anything is
		// written to the cell.
		try
		{
			LoadPartContent(context);
		}
		catch
		{
			return;
		}

		// Every helper below writes through ahln, so nothing runs without a cell to fill.
		if (context.ahln == null)
		{
			return;
		}

		XmlElement root = node;
		// When ahle is false, reading starts at the element anfl finds under node; otherwise node
		// itself is the root.
		if (!context.ahle)
		{
			root = ValueFormatter.anfl(node, RecordTableEnumerator.b("", 4));
		}

		// frn and fqq.anka both receive anfm's result on the chosen root.
		context.ahln.frn(ValueFormatter.anfm(root, RecordTableEnumerator.b("", 4)));
		context.ahln.fqq.anka = ValueFormatter.anfm(root, RecordTableEnumerator.b("", 4));

		XmlNodeList childNodes = root.ChildNodes;
		// Only element children are sent on; text, comments and names that match no branch are
		// skipped.
		for (int i = 0; i < childNodes.Count; i++)
		{
			if (childNodes[i] is XmlElement)
			{
				XmlElement child = (XmlElement)childNodes[i];
				string childName = child.LocalName;

				if (childName == RecordTableEnumerator.b("", 4))
				{
					FindAndReadChild(child, context);
				}
				else if (childName == RecordTableEnumerator.b("", 4))
				{
					ReadSheetElement(child, context);
				}
				else if (childName == RecordTableEnumerator.b("", 4))
				{
					ReadFlags(child, context);
				}
			}
		}
	}

	private void ReadFlags(XmlElement node, ParseContext2 context)
	{
		XmlNodeList childNodes = node.ChildNodes;
		// visible starts true and becomes false when the third kind of child appears. fqy is
		// assigned only when it stays true, so a hidden flag leaves fqy as it was.
		bool visible = true;

		for (int i = 0; i < childNodes.Count; i++)
		{
			if (childNodes[i] is XmlElement)
			{
				XmlElement child = (XmlElement)childNodes[i];
				string childName = child.LocalName;

				if (childName == RecordTableEnumerator.b("", 18))
				{
					ReadScaleValues(child, context);
				}
				else if (childName == RecordTableEnumerator.b("", 18))
				{
					ReadCellFormat(child, context);
				}
				else if (childName == RecordTableEnumerator.b("", 18))
				{
					visible = false;
				}
			}
		}

		if (visible)
		{
			context.ahln.fqy = visible;
		}
	}

	private void ReadScaleValues(XmlElement node, ParseContext2 context)
	{
		// Each of the four attributes is optional, and a missing one leaves that style value as it
		// was. For example, if anhb yields 50000, the stored value is 50000 / 100000 = 0.5.
		CellStyle6 style = context.ahln.fsj();
		string value = ValueFormatter.anfm(node, RecordTableEnumerator.b("", 9));
		double number = 0d;

		if (value != null)
		{
			number = ValueFormatter.anhb(value);
			style.ThirdValue = number / 100000d;
		}

		value = ValueFormatter.anfm(node, RecordTableEnumerator.b("", 9));
		if (value != null)
		{
			number = ValueFormatter.anhb(value);
			style.SecondValue = number / 100000d;
		}

		value = ValueFormatter.anfm(node, RecordTableEnumerator.b("", 9));
		if (value != null)
		{
			number = ValueFormatter.anhb(value);
			style.FourthValue = number / 100000d;
		}

		value = ValueFormatter.anfm(node, RecordTableEnumerator.b("", 9));
		if (value != null)
		{
			number = ValueFormatter.anhb(value);
			style.FirstValue = number / 100000d;
		}
	}

	private void ReadCellFormat(XmlElement node, ParseContext2 context)
	{
		XmlNodeList childNodes = node.ChildNodes;

		for (int i = 0; i < childNodes.Count; i++)
		{
			if (!(childNodes[i] is XmlElement))
			{
				continue;
			}

			XmlElement child = (XmlElement)childNodes[i];
			string childName = child.LocalName;

			// Color children go to ReadCellColors and are not added to items.
			if (childName == RecordTableEnumerator.b("", 15))
			{
				ReadCellColors(child, context);
				continue;
			}

			// items is created on the first element child that is not a color, so it stays null
			// when there is none. Every such child is stored as its serialized string, whether or
			// not a branch below also reads it.
			if (context.ahln.fsj().items == null)
			{
				context.ahln.fsj().items = new ArrayList();
			}
			context.ahln.fsj().items.Add(XmlHelper.ElementToString(child));

			if (childName == null)
			{
				continue;
			}

			if (childName == RecordTableEnumerator.b("", 15))
			{
				context.ahln.fsj().IsVisible = true;
				// double.Parse uses the current culture and throws a FormatException on text that
				// is not a number. The try in ReadElement2 covers only LoadPartContent, so that
				// exception leaves this method.
				if (child.GetAttribute(RecordTableEnumerator.b("", 15)) != null
					&& child.GetAttributeNode(RecordTableEnumerator.b("", 15)) != null)
				{
					context.ahln.fsj().Scale = double.Parse(child.GetAttributeNode(RecordTableEnumerator.b("", 15)).Value);
				}
			}
			else if (childName == RecordTableEnumerator.b("", 15))
			{
				if (child.GetAttribute(RecordTableEnumerator.b("", 15)) != null
					&& child.GetAttributeNode(RecordTableEnumerator.b("", 15)) != null)
				{
					context.ahln.fsj().Offset = double.Parse(child.GetAttributeNode(RecordTableEnumerator.b("", 15)).Value);
				}

				// GetAttribute returns an empty string, not null, when the attribute is missing,
				// so the empty-string test is what skips Spacing for an absent attribute.
				if (child.GetAttribute(RecordTableEnumerator.b("", 15)) != null
					&& child.GetAttribute(RecordTableEnumerator.b("", 15)) != string.Empty)
				{
					context.ahln.fsj().Spacing = double.Parse(child.GetAttributeNode(RecordTableEnumerator.b("", 15)).Value);
				}
			}
			else if (childName == RecordTableEnumerator.b("", 15))
			{
				context.ahln.fsj().IsLocked = true;
			}
		}
	}

	private void ReadCellColors(XmlElement node, ParseContext2 context)
	{
		// A new CellStyle5 is built for each call and is only attached to the style at the end.
		CellStyle5 shading = new CellStyle5();
		XmlNodeList childNodes = node.ChildNodes;

		for (int i = 0; i < childNodes.Count; i++)
		{
			if (!(childNodes[i] is XmlElement))
			{
				continue;
			}

			XmlElement child = (XmlElement)childNodes[i];
			string childName = child.LocalName;

			if (childName == RecordTableEnumerator.b("", 19))
			{
				XmlTextReader reader = CreateElementReader(child);
				ColorReader colorReader = new ColorReader();
				shading.amaa = new CellsColor(colorPalette);
				// bbmd reads the color from the element's reader and fills colorReader, which then
				// gives the tint. A tint is unboxed to int, and without one amab keeps its
				// default.
				shading.amaa.bha = ColorConverter2.bbmd(reader, colorReader);
				object tint = colorReader.rhp(ColorKind2.Tint);
				if (tint != null)
				{
					shading.amab = (int)tint;
				}
			}
			else if (childName == RecordTableEnumerator.b("", 19))
			{
				XmlTextReader reader = CreateElementReader(child);
				ColorReader colorReader = new ColorReader();
				shading.amac = new CellsColor(colorPalette);
				shading.amac.bha = ColorConverter2.bbmd(reader, colorReader);
				object tint = colorReader.rhp(ColorKind2.Tint);
				if (tint != null)
				{
					shading.amad = (int)tint;
				}
			}
		}

		// The shading is attached only when both colors were found. Otherwise the new object is
		// dropped and any existing shading on the style stays.
		if (shading.amaa == null)
		{
			return;
		}
		if (shading.amac == null)
		{
			return;
		}

		context.ahln.fsj().shading = shading;
	}

	private void FindAndReadChild(XmlElement node, ParseContext2 context)
	{
		XmlNodeList childNodes = node.ChildNodes;

		for (int i = 0; i < childNodes.Count; i++)
		{
			if (childNodes[i] is XmlElement)
			{
				XmlElement child = (XmlElement)childNodes[i];
				string childName = child.LocalName;

				if (childName == RecordTableEnumerator.b("", 0))
				{
					ReadAttributes2(child, context);
				}
			}
		}
	}

	private void ReadAttributes2(XmlElement node, ParseContext2 context)
	{
		Cell4 cell = context.ahln;
		TextFields textFields = null;

		// Without kpc, textFields stays null. The text-field updates below are then skipped, but
		// the cell setters still run.
		if (context.ahln.fqq.ankd.kpc != null)
		{
			textFields = context.ahln.fqq.ankd.kpc.yje.upi;
		}

		foreach (XmlAttribute attribute in node.Attributes)
		{
			string name = attribute.Name;
			string value = attribute.Value;

			if (name == RecordTableEnumerator.b("", 16))
			{
				cell.frx(ValueFormatter.anfq(value));
			}
			else if (name == RecordTableEnumerator.b("", 16))
			{
				if (textFields != null)
				{
					textFields.FirstPart = value;
				}
			}
			else if (name == RecordTableEnumerator.b("", 16))
			{
				cell.frz(value);
			}
			else if (name == RecordTableEnumerator.b("", 16))
			{
				cell.fsb(value);
			}
			else if (name == RecordTableEnumerator.b("", 16))
			{
				// fsb(true) is called only for this one value; any other value changes nothing.
				if (value == RecordTableEnumerator.b("", 16))
				{
					cell.fsb(true);
				}
			}
		}

		XmlNodeList childNodes = node.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			if (!(childNodes[i] is XmlElement))
			{
				continue;
			}

			XmlElement child = (XmlElement)childNodes[i];
			string childName = child.LocalName;

			if (childName == RecordTableEnumerator.b("", 16))
			{
				if (textFields != null)
				{
					textFields.SecondPart = XmlHelper.ElementToString(child);
				}

				// A missing key, or no entry in lookupTable, leaves the cell's fsv target unset.
				string key = ValueFormatter.anfm(child, RecordTableEnumerator.b("", 16));
				if (key != null)
				{
					object entry = lookupTable[key];
					if (entry != null)
					{
						ExtensionItem item = (ExtensionItem)entry;
						string target = item.abrl;
						// A leading '#' is removed before the target is stored, so "#Target"
						// becomes "Target".
						if (target[0] == '#')
						{
							target = target.Substring(1);
						}
						cell.fsv(target);
					}
				}
			}
			else if (childName == RecordTableEnumerator.b("", 16))
			{
				if (textFields != null)
				{
					textFields.ThirdPart = XmlHelper.ElementToString(child);
				}
			}
		}
	}

	#endregion
}
