/*
 * Reads one cell's fill element, applying its attributes and child elements to a FillOptions built
 * from the image's format, and, when the format's container has an Owner, also saving the raw
 * attribute strings and each child's outer XML on that owner's CellRecord. Names are matched by
 * comparing against strings decoded with a fixed key. Attributes are read before children, so the
 * mode value is on the record before the reference child is examined. Start and end style children
 * are passed to ParseStyleAttributes with the shared options.
 */
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellStyleXmlReader
{
	private void ParseCell(XmlElement element, ImageInfo info)
	{
		int key = 16;
		CellRecord record = null;
		// Without an Owner the record stays null, so no raw values are kept, but the fill options
		// are still updated.
		if (info.Format.Parent.Container.Owner != null)
		{
			record = info.Format.Parent.Container.Owner.Data.Record;
		}
		FillOptions options = info.Format.CreateFillOptions();

		// This attribute pass must come before the child loop, because the reference branch below
		// reads record.ModeValue.
		foreach (XmlAttribute attribute in element.Attributes)
		{
			string name = attribute.LocalName;
			string value = attribute.Value;
			if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (record != null)
				{
					record.ScaleValue = value;
				}
				// The percent text is parsed first and then converted to a scale.
				options.SetScale(ValueFormatter.ToScale(ValueFormatter.ParsePercent(value)));
			}
			else if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (record != null)
				{
					record.ColorValue = value;
				}
				options.Set(ValueFormatter.ParseColorValue(value));
			}
			else if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (record != null)
				{
					record.ModeValue = value;
				}
			}
			else if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (record != null)
				{
					record.OptionValue = value;
				}
			}
		}

		XmlNodeList children = element.ChildNodes;
		for (int i = 0; i < children.Count; i++)
		{
			// Text, whitespace and comment nodes are skipped, so only element children are
			// matched.
			if (!(children[i] is XmlElement))
			{
				continue;
			}
			XmlElement child = (XmlElement)children[i];
			string name = child.LocalName;
			if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (record != null)
				{
					record.NoFillXml = ReaderHelper.GetOuterXml(child);
				}
				options.Set(false);
			}
			else if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (record != null)
				{
					record.SolidFillXml = ReaderHelper.GetOuterXml(child);
				}
				XmlTextReader reader = CreateElementReader(child);
				PairList values = new PairList();
				// ReadColor collects the color's modifiers into values, and the color is resolved
				// to RGB against this reader's themeColors.
				ThemeColor color = StyleSheetReader2.ReadColor(reader, values);
				options.Set(Color.FromArgb(color.ResolveRgb(themeColors)));
				object alpha = values.GetValue(CacheKind.Alpha);
				if (alpha != null)
				{
					// The stored alpha is divided by 100000, so 50000 gives an amount of 0.5.
					options.SetAmount((int)alpha / 100000d);
				}
			}
			else if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (record != null)
				{
					record.GradientFillXml = ReaderHelper.GetOuterXml(child);
				}
			}
			else if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (record != null)
				{
					record.PatternFillXml = ReaderHelper.GetOuterXml(child);
				}
			}
			else if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (record != null)
				{
					record.PictureFillXml = ReaderHelper.GetOuterXml(child);
				}
			}
			else if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (record != null)
				{
					record.GroupFillXml = ReaderHelper.GetOuterXml(child);
				}
			}
			else if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (record != null)
				{
					record.EffectXml = ReaderHelper.GetOuterXml(child);
				}
			}
			else if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (record != null)
				{
					record.LineXml = ReaderHelper.GetOuterXml(child);
				}
			}
			else if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (record != null)
				{
					record.FirstStyleXml = ReaderHelper.GetOuterXml(child);
				}
				// Passing true sends offsets to Set and angles and ratios to SetAmount.
				ParseStyleAttributes(child, options, true);
			}
			else if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (record != null)
				{
					record.SecondStyleXml = ReaderHelper.GetOuterXml(child);
				}
				// Passing false reverses that routing for the second style element.
				ParseStyleAttributes(child, options, false);
			}
			else if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (record != null)
				{
					record.ReferenceXml = ReaderHelper.GetOuterXml(child);
				}
				string kind = ValueFormatter.GetAttribute((XmlNode)child, RecordTableEnumerator.DecodeString("", key));
				if (kind == RecordTableEnumerator.DecodeString("", key))
				{
					// When there is no record, this test fails and the plain Automatic kind is
					// used.
					if (record != null && record.ModeValue != null && record.ModeValue == RecordTableEnumerator.DecodeString("", key))
					{
						options.Set(FillKind2.AutomaticAlternate);
					}
					else
					{
						options.Set(FillKind2.Automatic);
					}
				}
				else if (kind != null)
				{
					// Other kinds are parsed by ValueFormatter. A missing kind attribute leaves
					// the options unchanged.
					options.Set(ValueFormatter.ParseKind(kind));
				}
			}
			else if (name == RecordTableEnumerator.DecodeString("", key))
			{
				// Child names that match no branch are ignored.
				if (record != null)
				{
					record.ExtensionXml = ReaderHelper.GetOuterXml(child);
				}
			}
		}
	}

	/// <summary>
	/// Each of the three matched attributes goes to either Set or SetAmount, and isFirst swaps the
	/// two. For example, an offset goes to Set when isFirst is true and to SetAmount when it is
	/// false, while an angle does the opposite.
	/// </summary>
	private void ParseStyleAttributes(XmlElement element, FillOptions options, bool isFirst)
	{
		int key = 11;
		foreach (XmlAttribute attribute in element.Attributes)
		{
			string name = attribute.LocalName;
			string value = attribute.Value;
			if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (isFirst)
				{
					options.Set(ValueFormatter.ParseOffset(value));
				}
				else
				{
					options.SetAmount(ValueFormatter.ParseOffset(value));
				}
			}
			else if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (isFirst)
				{
					options.SetAmount(ValueFormatter.ParseAngle(value));
				}
				else
				{
					options.Set(ValueFormatter.ParseAngle(value));
				}
			}
			else if (name == RecordTableEnumerator.DecodeString("", key))
			{
				if (isFirst)
				{
					options.SetAmount(ValueFormatter.ParseRatio(value));
				}
				else
				{
					options.Set(ValueFormatter.ParseRatio(value));
				}
			}
		}
	}
}
