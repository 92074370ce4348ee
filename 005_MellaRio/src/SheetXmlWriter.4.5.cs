/*
 * Writes one sheet's settings as XML through the XmlTextWriter passed in, reading every value from
 * the FormatRecord that this.rows hands back. WriteSheet emits three elements in a fixed order and
 * then calls WriteHeader and WriteEntries, so all of their elements come out as siblings inside
 * whatever element the caller has open. WriteHeader builds its texts with QualifyName and writes
 * each one through WriteTextElement. WriteEntries writes the two collections from this.rows, each
 * inside its own container element.
 */
using System;
using System.Xml;

using Strings = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal partial class SheetXmlWriter
{
	private void WriteSheet(XmlTextWriter A_0)
	{
		// The same record is fetched again in WriteHeader, so both methods write from one state
		// only if this.rows is unchanged between the calls.
		FormatRecord format = this.rows.ᝇ();
		string text;
		// The first element carries only flag attributes, each written with a constant value when
		// its check holds, so it can be written with no attributes at all.
		A_0.WriteStartElement(Strings.b("", 10));
		if (format.ᜑ())
		{
			A_0.WriteAttributeString(Strings.b("", 10), Strings.b("", 10));
		}
		if (format.ᜅ())
		{
			A_0.WriteAttributeString(Strings.b("", 10), Strings.b("", 10));
		}
		if (format.kwb())
		{
			A_0.WriteAttributeString(Strings.b("", 10), Strings.b("", 10));
		}
		if (format.ᜍ())
		{
			A_0.WriteAttributeString(Strings.b("", 10), Strings.b("", 10));
		}
		A_0.WriteEndElement();
		// All six attributes of the second element are always written, each value converted
		// through ValueConverter2.
		A_0.WriteStartElement(Strings.b("", 10));
		A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜀ(format.kwg()));
		A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜀ(format.ᜎ()));
		A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜀ(format.ᜈ()));
		A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜀ(format.kwj()));
		A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜀ(format.kwd()));
		A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜀ(format.ᜆ()));
		A_0.WriteEndElement();
		// Most attributes of the third element are left out when their value is at its default:
		// the BorderStyle3 and AttributeKind members checked below, 1, 0, ValueKind3.ᜀ, or 100.
		A_0.WriteStartElement(Strings.b("", 10));
		if (format.ᜐ())
		{
			A_0.WriteAttributeString(Strings.b("", 10), Strings.b("", 10));
		}
		if (format.ᜭ() != BorderStyle3.ᜁ)
		{
			A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜀ(format.ᜭ()));
		}
		if (format.ᜥ())
		{
			A_0.WriteAttributeString(Strings.b("", 10), Strings.b("", 10));
		}
		if (format.ᜇ() != AttributeKind.ᜂ)
		{
			A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜀ(format.ᜇ()));
		}
		if (!format.ᜪ())
		{
			// The two attributes go together: a converted value followed by a constant, written
			// only when the check is false.
			A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜅ(format.ᜰ()));
			A_0.WriteAttributeString(Strings.b("", 10), Strings.b("", 10));
		}
		if (format.ᜮ() != 1)
		{
			A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜅ(format.ᜮ()));
		}
		if (format.kwk() != 1)
		{
			A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜅ(format.kwk()));
		}
		// Both attributes get the same value, and only when it is positive and the kvm field is
		// false; zero or a negative value skips both.
		if (format.ᜌ() > 0 && !format.kvm)
		{
			A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜅ(format.ᜌ()));
			A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜅ(format.ᜌ()));
		}
		A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜀ(format.ᜨ()));
		if (format.kwl() != 0)
		{
			A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜀ(format.kwl()));
		}
		if (format.ᜁ() != ValueKind3.ᜀ)
		{
			// The enum is cast to int, so its numeric value is what gets written.
			A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜅ((int)format.ᜁ()));
		}
		if (format.ᜤ() != 100)
		{
			A_0.WriteAttributeString(Strings.b("", 10), ValueConverter2.ᜅ(format.ᜤ()));
		}
		// The background colour comes from the context rather than the record, and the attribute
		// is skipped when it is null.
		text = this.context.pix;
		if (text != null)
		{
			A_0.WriteAttributeString("backgroundColor", text);
		}
		A_0.WriteEndElement();
		this.WriteHeader(A_0);
		this.WriteEntries(A_0);
	}

	private void WriteHeader(XmlTextWriter A_0)
	{
		FormatRecord format = this.rows.ᝇ();
		// Each of the six texts joins three parts, qualified for positions 0, 1 and 2, and a null
		// part adds nothing; for example, if only the second part is non-null, the text is that
		// part alone, prefixed when it lacks the marker.
		string text = this.QualifyName(format.ᜊ(0), 0) + this.QualifyName(format.ᜊ(1), 1) + this.QualifyName(format.ᜊ(2), 2);
		string text2 = this.QualifyName(format.ᜑ(0), 0) + this.QualifyName(format.ᜑ(1), 1) + this.QualifyName(format.ᜑ(2), 2);
		string text3 = this.QualifyName(format.ᜈ(0), 0) + this.QualifyName(format.ᜈ(1), 1) + this.QualifyName(format.ᜈ(2), 2);
		string text4 = this.QualifyName(format.ᜁ(0), 0) + this.QualifyName(format.ᜁ(1), 1) + this.QualifyName(format.ᜁ(2), 2);
		string text5 = this.QualifyName(format.ᜐ(0), 0) + this.QualifyName(format.ᜐ(1), 1) + this.QualifyName(format.ᜐ(2), 2);
		string text6 = this.QualifyName(format.kwq(0), 0) + this.QualifyName(format.kwq(1), 1) + this.QualifyName(format.kwq(2), 2);
		// The container element is written only when at least one of the six texts is non-empty,
		// so a sheet with no texts emits nothing here.
		if (text.Length > 0 || text2.Length > 0 || text3.Length > 0 || text4.Length > 0 || text5.Length > 0 || text6.Length > 0)
		{
			A_0.WriteStartElement(Strings.b("", 4));
			if (format.ᜡ())
			{
				A_0.WriteAttributeString(Strings.b("", 4), Strings.b("", 4));
			}
			if (format.ᜱ())
			{
				A_0.WriteAttributeString(Strings.b("", 4), Strings.b("", 4));
			}
			if (!format.ᜯ())
			{
				A_0.WriteAttributeString(Strings.b("", 4), Strings.b("", 4));
			}
			if (!format.ᜉ())
			{
				A_0.WriteAttributeString(Strings.b("", 4), Strings.b("", 4));
			}
			// Children are written in a fixed order (the fifth, sixth, third, fourth, first, then
			// second text) rather than the order the texts were built, and empty ones are skipped.
			if (text5.Length > 0)
			{
				this.WriteTextElement(A_0, Strings.b("", 4), text5);
			}
			if (text6.Length > 0)
			{
				this.WriteTextElement(A_0, Strings.b("", 4), text6);
			}
			if (text3.Length > 0)
			{
				this.WriteTextElement(A_0, Strings.b("", 4), text3);
			}
			if (text4.Length > 0)
			{
				this.WriteTextElement(A_0, Strings.b("", 4), text4);
			}
			if (text.Length > 0)
			{
				this.WriteTextElement(A_0, Strings.b("", 4), text);
			}
			if (text2.Length > 0)
			{
				this.WriteTextElement(A_0, Strings.b("", 4), text2);
			}
			A_0.WriteEndElement();
		}
	}

	private static string TruncateText(string A_0)
	{
		// A null input is returned unchanged, and longer strings keep their first 255 characters;
		// for example, a 300-character string loses its last 45.
		if (A_0 != null && A_0.Length > 255)
		{
			A_0 = A_0.Substring(0, 255);
		}
		return A_0;
	}

	private string QualifyName(string A_0, int A_1)
	{
		// Null becomes the empty string, so callers can concatenate the results without null
		// checks.
		if (A_0 == null)
		{
			return "";
		}
		string text = A_0;
		switch (A_1)
		{
		case 1:
			// The search runs on the upper-cased input, and the prefix is added only when the
			// marker is absent, so a value that already contains it is not prefixed twice; any
			// position other than 0, 1 or 2 returns the input unchanged.
			if (A_0.ToUpper().IndexOf(Strings.b("", 15)) == -1)
			{
				text = Strings.b("", 15) + A_0;
			}
			break;
		case 2:
			if (A_0.ToUpper().IndexOf(Strings.b("", 15)) == -1)
			{
				text = Strings.b("", 15) + A_0;
			}
			break;
		case 0:
			if (A_0.ToUpper().IndexOf(Strings.b("", 15)) == -1)
			{
				text = Strings.b("", 15) + A_0;
			}
			break;
		}
		return text;
	}

	private void WriteTextElement(XmlTextWriter A_0, string A_1, string A_2)
	{
		A_0.WriteStartElement(A_1);
		// The extra attribute is added only when the text starts or ends with the given string,
		// and it is written with a null namespace.
		if (A_2.StartsWith(Strings.b("", 4)) || A_2.EndsWith(Strings.b("", 4)))
		{
			A_0.WriteAttributeString(Strings.b("", 4), null, Strings.b("", 4));
		}
		A_0.WriteString(A_2);
		A_0.WriteEndElement();
	}

	private void WriteEntries(XmlTextWriter A_0)
	{
		int num = 0;
		int num2 = 0;
		// The two collections are handled independently: an empty or null first collection still
		// lets the second be written.
		if (this.rows.ᜤ() != null && this.rows.ᜤ().Count > 0)
		{
			A_0.WriteStartElement(Strings.b("", 0));
			int num3 = this.rows.ᜤ().Count;
			// The count is written to two attributes and includes null slots, which the loop
			// skips, so the number of child elements can be lower than the count.
			A_0.WriteAttributeString(Strings.b("", 0), ValueConverter2.ᜅ(num3));
			A_0.WriteAttributeString(Strings.b("", 0), ValueConverter2.ᜅ(num3));
			for (num = 0; num < num3; num++)
			{
				StyleEntry2 style = this.rows.ᜤ().ᜁ(num);
				if (style != null)
				{
					A_0.WriteStartElement(Strings.b("", 0));
					A_0.WriteAttributeString(Strings.b("", 0), ValueConverter2.ᜅ(style.ᜁ()));
					// This attribute is left out when its value is zero.
					if (style.ᜀ() != 0)
					{
						A_0.WriteAttributeString(Strings.b("", 0), ValueConverter2.ᜅ(style.ᜀ()));
					}
					A_0.WriteAttributeString(Strings.b("", 0), ValueConverter2.ᜅ(style.ᜂ()));
					A_0.WriteAttributeString(Strings.b("", 0), Strings.b("", 0));
					A_0.WriteEndElement();
				}
			}
			A_0.WriteEndElement();
		}
		// A null or empty second collection ends the method without writing its container element.
		if (this.rows.ᜟ() == null || this.rows.ᜟ().Count <= 0)
		{
			return;
		}
		A_0.WriteStartElement(Strings.b("", 0));
		num2 = this.rows.ᜟ().Count;
		A_0.WriteAttributeString(Strings.b("", 0), ValueConverter2.ᜅ(num2));
		A_0.WriteAttributeString(Strings.b("", 0), ValueConverter2.ᜅ(num2));
		for (num = 0; num < num2; num++)
		{
			FillEntry fill = this.rows.ᜟ().ᜁ(num);
			if (fill != null)
			{
				A_0.WriteStartElement(Strings.b("", 0));
				A_0.WriteAttributeString(Strings.b("", 0), ValueConverter2.ᜅ(fill.ᜁ()));
				if (fill.ᜂ() != 0)
				{
					A_0.WriteAttributeString(Strings.b("", 0), ValueConverter2.ᜅ(fill.ᜂ()));
				}
				A_0.WriteAttributeString(Strings.b("", 0), ValueConverter2.ᜅ(fill.ᜀ()));
				A_0.WriteAttributeString(Strings.b("", 0), Strings.b("", 0));
				A_0.WriteEndElement();
			}
		}
		A_0.WriteEndElement();
	}
}
