/*
 * Reads style definitions from an XML document into a workbook's style tables. Load stores the
 * document and runs ReadStyles, which finds one container element and routes each child element by
 * local name. One kind goes to ReadNamedStyles, which builds CellFormat objects and files them in
 * _workbook.okp.xln by an index derived from the element name. Another goes to ReadDefaults, which
 * fills two sprẒ settings slots under _workbook.okp.ᜂ. Every reader skips non-element nodes and
 * ignores names it does not match, and all results are written into the shared workbook in place.
 */
using System.Collections;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class sprỽ
{
	private WorkbookContext _context;

	private Workbook2 _workbook;

	private string _styleName;

	private XmlDocument stylexml;

	internal sprỽ(WorkbookContext context, string styleName)
	{
		_context = context;
		_workbook = context.wjd;
		_styleName = styleName;
	}

	/// <summary>
	/// Leaves _context null; only the workbook and style name are kept.
	/// </summary>
	internal sprỽ(Workbook2 workbook, string styleName)
	{
		_workbook = workbook;
		_styleName = styleName;
	}

	internal void Load(XmlDocument document)
	{
		// The document must be stored before ReadStyles runs, because every reader works from
		// stylexml.
		stylexml = document;
		ReadStyles();
	}

	private void ReadStyles()
	{
		XmlElement root = stylexml.DocumentElement;
		// The flag on okl is set only when the root's namespace matches and okl exists; nothing
		// here clears it, so a flag that is already true stays true.
		if (root != null && root.NamespaceURI == RecordTableEnumerator.b("", 15) && _workbook.okl != null)
		{
			_workbook.okl.ᜆ = true;
		}
		// Without this container element there is nothing more to read, and the workbook is left
		// unchanged apart from the flag above.
		XmlElement stylesElement = ValueConverter2.ᜀ(stylexml.DocumentElement, RecordTableEnumerator.b("", 15));
		if (stylesElement == null)
		{
			return;
		}
		foreach (object node in stylesElement.ChildNodes)
		{
			XmlElement element = node as XmlElement;
			if (element == null)
			{
				continue;
			}
			string name = element.LocalName;
			if (name == RecordTableEnumerator.b("", 15))
			{
				ReadNamedStyles(element);
			}
			else if (name == RecordTableEnumerator.b("", 15))
			{
				ReadDefaults(element);
			}
		}
	}

	private void ReadDefaults(XmlElement element)
	{
		XmlElement firstElement = ValueConverter2.ᜀ(element, RecordTableEnumerator.b("", 15));
		if (firstElement != null)
		{
			// A missing child leaves the existing slot value untouched rather than clearing it.
			_workbook.okp.ᜂ.xll = ReadStyleSettings(firstElement);
		}
		XmlElement secondElement = ValueConverter2.ᜀ(element, RecordTableEnumerator.b("", 15));
		if (secondElement != null)
		{
			_workbook.okp.ᜂ.ᜂ = ReadStyleSettings(secondElement);
		}
	}

	private sprẒ ReadStyleSettings(XmlElement element)
	{
		sprẒ settings = new sprẒ();
		foreach (object node in element.ChildNodes)
		{
			XmlElement child = node as XmlElement;
			if (child == null)
			{
				continue;
			}
			string name = child.LocalName;
			if (name == RecordTableEnumerator.b("", 15))
			{
				string text = ValueConverter2.ᜁ(child, RecordTableEnumerator.b("", 15));
				// Absent or empty text is ignored, so a repeated child with a value overwrites an
				// earlier one, but a blank one never does.
				if (!string.IsNullOrEmpty(text))
				{
					settings.ᜀ = text;
				}
			}
			else if (name == RecordTableEnumerator.b("", 15))
			{
				string text = ValueConverter2.ᜁ(child, RecordTableEnumerator.b("", 15));
				if (!string.IsNullOrEmpty(text))
				{
					settings.ᜁ = text;
				}
			}
			else if (name == RecordTableEnumerator.b("", 15))
			{
				string text = ValueConverter2.ᜁ(child, RecordTableEnumerator.b("", 15));
				if (!string.IsNullOrEmpty(text))
				{
					settings.ᜂ = text;
				}
			}
			else if (name == RecordTableEnumerator.b("", 15))
			{
				string key = ValueConverter2.ᜁ(child, RecordTableEnumerator.b("", 15));
				string value = ValueConverter2.ᜁ(child, RecordTableEnumerator.b("", 15));
				if (key != null && value != null)
				{
					// The key is resolved to a slot position; -1 marks an unknown key, whose value
					// is dropped instead of written.
					int position = _workbook.okp.ᜂ.ᜁ(key);
					if (position != -1)
					{
						settings.ᜃ[position] = value;
					}
				}
			}
		}
		return settings;
	}

	private void ReadNamedStyles(XmlElement element)
	{
		_workbook.okp.xlm = ValueConverter2.ᜁ(element, RecordTableEnumerator.b("", 2));
		XmlNodeList childNodes = element.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			XmlElement child = childNodes[i] as XmlElement;
			if (child == null)
			{
				continue;
			}
			CellFormat format = ReadCellFormat(child);
			if (format == null)
			{
				continue;
			}
			// format.ᜂ holds the element's local name, so two elements with the same name map to
			// the same index and the later one replaces the earlier.
			int index = ValueConverter2.ᜪ(format.ᜂ);
			_workbook.okp.xln[index] = format;
		}
	}

	private CellFormat ReadCellFormat(XmlElement element)
	{
		CellFormat format = new CellFormat();
		format.ᜀ(Color.Empty);
		XmlNodeList childNodes = element.ChildNodes;
		// Only the first element child is examined: the break at the end of the body leaves the
		// loop after it, whatever its name.
		for (int i = 0; i < childNodes.Count; i++)
		{
			XmlElement child = childNodes[i] as XmlElement;
			if (child == null)
			{
				continue;
			}
			string styleValue = null;
			if (child.LocalName == RecordTableEnumerator.b("", 9))
			{
				XmlAttribute firstAttribute = sprṑ.ᜁ(child, RecordTableEnumerator.b("", 9));
				if (firstAttribute != null)
				{
					styleValue = firstAttribute.Value;
				}
				XmlAttribute secondAttribute = sprṑ.ᜁ(child, RecordTableEnumerator.b("", 9));
				if (secondAttribute != null)
				{
					format.ᜃ = secondAttribute.Value;
					// When the first attribute is absent, the style value falls back to one of two
					// constants chosen by the second attribute's value.
					if (styleValue == null)
					{
						if (secondAttribute.Value == RecordTableEnumerator.b("", 9))
						{
							styleValue = RecordTableEnumerator.b("", 9);
						}
						else
						{
							styleValue = RecordTableEnumerator.b("", 9);
						}
					}
				}
				format.ᜀ(true);
			}
			if (child.LocalName == RecordTableEnumerator.b("", 9))
			{
				XmlAttribute attribute = sprṑ.ᜁ(child, RecordTableEnumerator.b("", 9));
				if (attribute != null)
				{
					styleValue = attribute.Value;
				}
				// Every attribute except the one read above is kept as a name/value pair; an empty
				// list is not stored.
				ArrayList attributes = new ArrayList();
				foreach (XmlAttribute current in child.Attributes)
				{
					if (current.Name != RecordTableEnumerator.b("", 9))
					{
						attributes.Add(new sprⱭ(current.Name, current.Value));
					}
				}
				if (attributes.Count > 0)
				{
					format.ᜄ.ᜀ(AttributeKeys.ᜃ, attributes);
				}
			}
			if (styleValue != null)
			{
				// Runs for either kind of child once a style value was found, converting that text
				// into lsc.
				format.lsc = ValueConverter2.rzo(styleValue);
			}
			break;
		}
		format.ᜂ = element.LocalName;
		// When CharHelper.ᜅ reports true for format.ᜀ(), the format is returned as null, and
		// ReadNamedStyles skips it.
		if (CharHelper.ᜅ(format.ᜀ()))
		{
			return null;
		}
		return format;
	}
}
