internal partial class SheetXmlWriter3
	{
		private void WriteElement(DocumentProperties2 properties)
		{
			// The new element is appended to the root of this.document, so the document must
			// already have a root before this runs; every attribute and child below is attached to
			// val, and children appear in the order of the calls that follow.
			System.Xml.XmlElement val = this.AddQualifiedElement(this.document.DocumentElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0010\u0001\u0006!\u0005", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\u0011\t\u001b*.", 0), this.CreatorName);
			DrawingShape obj = properties.ahou;
			// Both name lookups work on the same shape; together they pick at most one of three
			// ways to write properties.ahov.
			string text = this.GetEncodedSheetName(obj);
			if (text != null)
			{
				this.AddAttribute(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0010\u0001\u0006!\u0005", 0), text);
			}
			// If the cell name exists, it is written as a qualified attribute in the asfy
			// namespace and ahov is not written. If neither name exists, ahov is written as a
			// plain attribute. If only the sheet name exists, ahov is written only when
			// CodeTranslator.ParseTrailingNumber gives different results for the two strings.
			string text2 = this.GetEncodedCellName(obj);
			if (text2 != null)
			{
				this.AddQualifiedAttribute(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u000e\u0006\u0001\u00070", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\u0011\t\u001b*.", 0), this.asfy, text2);
			}
			else if (text == null)
			{
				this.AddAttribute(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + properties.ahov);
			}
			else if (CodeTranslator.ParseTrailingNumber(text) != CodeTranslator.ParseTrailingNumber(properties.ahov))
			{
				this.AddQualifiedAttribute(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), this.asfy, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + properties.ahov);
			}
			// This attribute is written for every shape, whatever the name checks chose.
			this.AddAttribute(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
			string text3 = obj.fti();
			// An empty string is skipped just like null, so the attribute never appears with an
			// empty value.
			if (text3 != null && text3 != "")
			{
				this.AddAttribute(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), text3);
			}
			CellAddress2 hyperlink = obj.Hyperlink();
			// The hyperlink attribute is optional and is added only when the shape returns an
			// address object.
			if (hyperlink != null)
			{
				this.AddAttribute(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), hyperlink.axbw());
			}
			// The size and font colour attributes are always written. Their text comes wholly from
			// BuildSizeString and GetFontColorText.
			this.AddAttribute(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), this.BuildSizeString(obj));
			this.AddAttribute(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
			this.AddAttribute(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), this.GetFontColorText(obj));
			// The same obj.ftm().adhr() test is made again further down, so one result gates both
			// this attribute group and the colour child element.
			if (obj.ftm().adhr())
			{
				this.AddAttribute(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
				this.AddAttribute(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), this.GetNumberFormatText(obj));
				// The checks run left to right and stop at the first failure, so a shape with no
				// Anchor, or an Anchor whose anlo is null, skips this attribute without throwing.
				if (obj.Anchor != null && obj.Anchor.anlo != null && obj.Anchor.anlo.kqr(AttributeFlags.Extended))
				{
					this.AddAttribute(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), obj.ftm().adia() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
				}
			}
			this.AddQualifiedAttribute(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), this.asfy, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
			// This first child is added for every shape and has a single fixed attribute.
			System.Xml.XmlElement val7 = this.AddQualifiedElement(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), this.CreatorName);
			this.AddAttribute(val7, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
			if (obj.ftm().adhr())
			{
				System.Xml.XmlElement val6 = this.AddQualifiedElement(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\n\u0019\u0006\u0007", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\u0011\t\u001b*.", 0), this.CreatorName);
				// The first colour goes through ColorToHexWithoutAlpha and the second through
				// ColorToHex, so only the second keeps its alpha part.
				this.AddAttribute(val6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0003\u001c\u0004\u0007p\u001b\n\u0005 ", 0), CodeTranslator.ColorToHexWithoutAlpha(obj.ftm().adhw()));
				this.AddAttribute(val6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0003\u001c\u0004\u0007p\u001b\n\u0005 ", 0), CodeTranslator.ColorToHex(obj.ftm().adhs()));
			}
			// When properties.ahoy is null, this whole child is left out, and so are its four
			// numeric attributes.
			if (properties.ahoy != null)
			{
				System.Xml.XmlElement val5 = this.AddQualifiedElement(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\n\u0019\u0006\u0007", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\u0011\t\u001b*.", 0), this.CreatorName);
				this.AddQualifiedAttribute(val5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u000e\u0006\u0001\u00070", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\u0011\t\u001b*.", 0), this.asfy, properties.ahoy);
				// This qualified attribute is always written, with an empty value.
				this.AddQualifiedAttribute(val5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), this.asfy, "");
				// Each of the four obj.ftt() values is written only when it is not exactly zero.
				// The value is multiplied by 65536 and cast to int, which truncates toward zero.
				// For example, 0.5 gives "32768" and -1.25 gives "-81920". A tiny non-zero value
				// such as 0.00001 still writes "0", and products outside the int range give an
				// unspecified result under C# cast rules.
				double num2 = obj.ftt().fqp();
				if (num2 != 0.0)
				{
					this.AddQualifiedAttribute(val5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u001d\u0011\f", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\u0011\t\u001b*.", 0), this.asfy, ((int)(num2 * 65536.0)).ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
				}
				double num = obj.ftt().fqr();
				if (num != 0.0)
				{
					this.AddQualifiedAttribute(val5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u001e\u0007\u0017\t\u001b", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\u0011\t\u001b*.", 0), this.asfy, ((int)(num * 65536.0)).ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
				}
				double num3 = obj.ftt().fqt();
				if (num3 != 0.0)
				{
					this.AddQualifiedAttribute(val5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), this.asfy, ((int)(num3 * 65536.0)).ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
				}
				double num4 = obj.ftt().fqu();
				if (num4 != 0.0)
				{
					this.AddQualifiedAttribute(val5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), this.asfy, ((int)(num4 * 65536.0)).ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
				}
			}
			// WriteCellStyle adds its output to val at this point, so its content sits after the
			// children above and before the CellNamespace child below.
			this.WriteCellStyle(val, obj);
			// Unlike the earlier children, this one and all of its sub-elements use CellNamespace
			// rather than CreatorName.
			System.Xml.XmlElement val2 = this.AddQualifiedElement(val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\n\u0019\u0006\u0007", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\u0011\t\u001b*.", 0), this.CellNamespace);
			this.AddAttribute(val2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0015\u0018\u0005\u0001\u0015\u00057", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\u0011\t\u001b*.", 0));
			// Mode None adds both of the next two sub-elements, mode Solid adds only the second,
			// and any other mode adds neither.
			if (obj.GetMode() == CellKind7.None)
			{
				this.AddQualifiedElement(val2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0015\u0018\u0005\u0001\u0015\u00057", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\u0011\t\u001b*.", 0), this.CellNamespace);
			}
			if (obj.GetMode() == CellKind7.None || obj.GetMode() == CellKind7.Solid)
			{
				this.AddQualifiedElement(val2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), this.CellNamespace);
			}
			System.Xml.XmlElement val3 = this.AddQualifiedElement(val2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0015\u0018\u0005\u0001\u0015\u00057", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\u0011\t\u001b*.", 0), this.CellNamespace);
			// The string from BuildAnchorString is passed to XmlHelper2.bayz together with the new
			// sub-element.
			XmlHelper2.bayz(val3, this.BuildAnchorString(obj));
			// obj.fsw() is called again on the next line, so the sub-element is added only when
			// the call returns non-null.
			if (obj.fsw() != null)
			{
				System.Xml.XmlElement val4 = this.AddQualifiedElement(val2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0015\u0018\u0005\u0001\u0015\u00057", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\u0011\t\u001b*.", 0), this.CellNamespace);
				XmlHelper2.bayz(val4, obj.fsw());
			}
			// Exactly one of the two following sub-elements is added, chosen by the same ahoy null
			// test that controlled the numeric child above.
			if (properties.ahoy != null)
			{
				System.Xml.XmlElement val8 = this.AddQualifiedElement(val2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), this.CellNamespace);
				XmlHelper2.bayz(val8, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0016\u0010\u0001\u0004\u0018", 0));
			}
			else
			{
				this.AddQualifiedElement(val2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), this.CellNamespace);
			}
			// properties.ahou is the same shape as obj. Its akau() result decides whether a final
			// sub-element is appended last in val2.
			if (properties.ahou.akau())
			{
				this.AddQualifiedElement(val2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), this.CellNamespace);
			}
		}
	}
