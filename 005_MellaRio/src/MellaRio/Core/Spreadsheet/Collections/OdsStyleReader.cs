/*
 * Walks style sections of an XML document with an XmlTextReader and turns their elements into
 * number-format strings, style objects and font-face entries, stored in maps on the shared context
 * object and in the workbook's style collection. Each public Read method stores the reader in a
 * field, steps into the container and passes each child, chosen by lowercased local name, to a
 * private reader that consumes the whole element. Number-style children are flattened into one
 * format string by appending a token per child. ReadStyle gathers the common attributes into
 * fields, then dispatches by family to a reader that registers its result under the style name.
 * Cell styles fetch data formats from the context by name and pick up a parent only if that parent
 * was read by an earlier call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class OdsStyleReader
	{
		/// <summary>
		/// Names handed to ReadNumberStyle by ReadDataStyles; only membership is tested, and since
		/// names are lowercased before the lookup, an entry containing upper case could never
		/// match.
		/// </summary>
		private static readonly string[] DataStyleElements = new string[]
		{
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7)
		};

		/// <summary>
		/// The position of each entry is the case label ReadAutomaticStyles switches on (0 skipped,
		/// 1 to 6 number styles, 7 ReadStyle, 8 ReadFontFace), so reordering or inserting entries
		/// changes which reader runs.
		/// </summary>
		private static readonly string[] AutomaticStyleElements = new string[]
		{
			RecordTableEnumerator.b("", 19),
			RecordTableEnumerator.b("", 19),
			RecordTableEnumerator.b("", 19),
			RecordTableEnumerator.b("", 19),
			RecordTableEnumerator.b("", 19),
			RecordTableEnumerator.b("", 19),
			RecordTableEnumerator.b("", 19),
			RecordTableEnumerator.b("", 19),
			RecordTableEnumerator.b("", 19)
		};

		/// <summary>
		/// Positions 0 to 15 are the case labels in ReadNumberStyle; position 15 routes to
		/// ReadStyleMap, and names not in the array are skipped.
		/// </summary>
		private static readonly string[] NumberStyleElements = new string[]
		{
			RecordTableEnumerator.b("", 11),
			RecordTableEnumerator.b("", 11),
			RecordTableEnumerator.b("", 11),
			RecordTableEnumerator.b("", 11),
			RecordTableEnumerator.b("", 11),
			RecordTableEnumerator.b("", 11),
			RecordTableEnumerator.b("", 11),
			RecordTableEnumerator.b("", 11),
			RecordTableEnumerator.b("", 11),
			RecordTableEnumerator.b("", 11),
			RecordTableEnumerator.b("", 11),
			RecordTableEnumerator.b("", 11),
			RecordTableEnumerator.b("", 11),
			RecordTableEnumerator.b("", 11),
			RecordTableEnumerator.b("", 11),
			RecordTableEnumerator.b("", 11)
		};

		/// <summary>
		/// Index order selects the reader in ReadStyle: 0 ReadColumnStyle, 1 ReadRowStyle, 2
		/// ReadTableStyle, 3 ReadCellStyle, 4 ReadTextStyle, 5 ReadParagraphStyle, 6
		/// ReadGraphicStyle.
		/// </summary>
		private static readonly string[] StyleFamilies = new string[]
		{
			RecordTableEnumerator.b("", 12),
			RecordTableEnumerator.b("", 12),
			RecordTableEnumerator.b("", 12),
			RecordTableEnumerator.b("", 12),
			RecordTableEnumerator.b("", 12),
			RecordTableEnumerator.b("", 12),
			RecordTableEnumerator.b("", 12)
		};

		/// <summary>
		/// Each position maps to one field of the graphic object in ReadGraphicProperties; only
		/// position 12 is converted through anc.ᜌ, the rest are stored as raw strings.
		/// </summary>
		private static readonly string[] GraphicPropertyNames = new string[]
		{
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7)
		};

		/// <summary>
		/// Positions are the case labels in ReadTextProperties; the values at positions 7 and 8 are
		/// only buffered and then combined after each attribute.
		/// </summary>
		private static readonly string[] TextPropertyNames = new string[]
		{
			RecordTableEnumerator.b("", 6),
			RecordTableEnumerator.b("", 6),
			RecordTableEnumerator.b("", 6),
			RecordTableEnumerator.b("", 6),
			RecordTableEnumerator.b("", 6),
			RecordTableEnumerator.b("", 6),
			RecordTableEnumerator.b("", 6),
			RecordTableEnumerator.b("", 6),
			RecordTableEnumerator.b("", 6),
			RecordTableEnumerator.b("", 6)
		};

		/// <summary>
		/// Positions 0 to 14 drive the switch in ReadCellProperties; 0 covers four sides at once
		/// and 1 to 6 each address one border slot.
		/// </summary>
		private static readonly string[] CellPropertyNames = new string[]
		{
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7),
			RecordTableEnumerator.b("", 7)
		};

		/// <summary>
		/// Assigned by each public Read method and used by every private reader, so the private
		/// methods only work after one of the public entry points has set it.
		/// </summary>
		private XmlTextReader reader;

		private sprᩜ context;

		private aae workbook;

		private sprΎ workbookDefaults;

		/// <summary>
		/// This and the next four fields are filled by ReadStyle from the style element's
		/// attributes and read by the family readers it dispatches to; ReadStyle resets all five to
		/// null first so values never carry over from a previous style.
		/// </summary>
		private string styleFamily;

		private string styleName;

		private string masterPageName;

		private string parentStyleName;

		private string dataStyleName;

		/// <summary>
		/// When true, ReadCellStyle gives each new style its name and registers it by name instead
		/// of linking it to its parent's index.
		/// </summary>
		private bool namedStyles;

		/// <summary>
		/// Built once in the constructor and reused for every text child of every number style.
		/// </summary>
		private Regex numberTextPattern;

		/// <summary>
		/// Reset by ReadNumberStyle for each style and set by ReadNumber when the decimal-places
		/// attribute appears, so a plain "0" format can be told apart from one whose decimal count
		/// was given explicitly, even as zero.
		/// </summary>
		private bool decimalPlacesSet;

		/// <summary>
		/// Set by ReadCellProperties and read by ReadParagraphProperties; ReadCellStyle clears it
		/// before and after each cell style, so it only affects paragraph properties that follow
		/// cell properties in the same cell style.
		/// </summary>
		private bool rightToLeft;

		internal OdsStyleReader(sprᩜ context, bool namedStyles)
		{
			// The workbook is taken from context.ᜁ.oku(), so the context must already expose it
			// when the reader is built.
			numberTextPattern = new Regex(RecordTableEnumerator.b("", 10));
			this.context = context;
			workbookDefaults = context.ᜁ.oku().juj();
			this.namedStyles = namedStyles;
			workbook = context.ᜁ.oku();
		}

		internal void ReadDataStyles(XmlTextReader xmlReader)
		{
			reader = xmlReader;
			// An empty container is skipped whole so the caller continues at the next sibling.
			if (xmlReader.IsEmptyElement)
			{
				xmlReader.Skip();
				return;
			}
			// Read steps onto the first child; each loop branch then advances the reader, through
			// a reader method or Skip, so the loop never stays on the same node.
			xmlReader.Read();
			while (oz.ᜀ(xmlReader))
			{
				// Local names are lowercased before matching, so differences in case in the input
				// do not matter.
				string name = xmlReader.LocalName.ToLower();
				if (Array.IndexOf(DataStyleElements, name) != -1)
				{
					ReadNumberStyle();
				}
				else
				{
					xmlReader.Skip();
				}
			}
		}

		internal void ReadStyles(XmlTextReader xmlReader)
		{
			reader = xmlReader;
			if (xmlReader.IsEmptyElement)
			{
				xmlReader.Skip();
				return;
			}
			xmlReader.Read();
			while (oz.ᜀ(xmlReader))
			{
				string name = xmlReader.LocalName.ToLower();
				// The branches are tested in order and the first equal constant wins; any other
				// child is skipped together with its subtree.
				if (name == RecordTableEnumerator.b("", 3))
				{
					SkipElement();
				}
				else if (name == RecordTableEnumerator.b("", 3))
				{
					ReadStyle();
				}
				else if (name == RecordTableEnumerator.b("", 3))
				{
					ReadFontFace();
				}
				else
				{
					xmlReader.Skip();
				}
			}
		}

		internal void ReadAutomaticStyles(XmlTextReader xmlReader)
		{
			reader = xmlReader;
			if (xmlReader.IsEmptyElement)
			{
				xmlReader.Skip();
				return;
			}
			xmlReader.Read();
			while (oz.ᜀ(xmlReader))
			{
				// IndexOf returns -1 for unknown names, which falls to the default branch and
				// skips the element.
				switch (Array.IndexOf(AutomaticStyleElements, xmlReader.LocalName.ToLower()))
				{
				case 0:
					SkipElement();
					break;
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
					ReadNumberStyle();
					break;
				case 7:
					ReadStyle();
					break;
				case 8:
					ReadFontFace();
					break;
				default:
					xmlReader.Skip();
					break;
				}
			}
		}

		private void ReadNumberStyle()
		{
			// name stays null when the attribute is missing, and that null is then passed as the
			// key to context.ᜀ.
			string name = null;
			bool truncateOnOverflow = true;
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					string attribute = reader.LocalName.ToLower();
					if (attribute == RecordTableEnumerator.b("", 11))
					{
						name = reader.Value;
					}
					else if (attribute == RecordTableEnumerator.b("", 11))
					{
						// truncateOnOverflow defaults to true and turns false only when the
						// attribute is present with a value other than the compared constant,
						// compared case-insensitively.
						truncateOnOverflow = reader.Value.ToLower() == RecordTableEnumerator.b("", 11);
					}
				}
				// MoveToElement leaves the attribute list so IsEmptyElement and Read below see the
				// element itself.
				reader.MoveToElement();
			}
			if (reader.IsEmptyElement)
			{
				// An empty style element still registers its name, with an empty format and no
				// maps.
				context.ᜀ(name, "", null);
				reader.Skip();
				return;
			}
			StringBuilder format = new StringBuilder();
			// Reset here because ReadNumber sets this field while the children below are read.
			decimalPlacesSet = false;
			ArrayList maps = new ArrayList();
			reader.Read();
			while (oz.ᜀ(reader))
			{
				switch (Array.IndexOf(NumberStyleElements, reader.LocalName.ToLower()))
				{
				case 0:
				{
					// ReadElementString consumes the whole text element, so no Skip follows it.
					string text = reader.ReadElementString();
					if (text != null)
					{
						// Text matching the pattern is wrapped in double quotes so the format
						// treats it literally; other text is appended as it is.
						if (numberTextPattern.IsMatch(text))
						{
							format.Append('"');
							format.Append(text);
							format.Append('"');
						}
						else
						{
							format.Append(text);
						}
					}
					break;
				}
				case 1:
					ReadTextColor(format);
					break;
				case 2:
				case 3:
				case 4:
					ReadNumber(format);
					break;
				case 5:
					// Position 5 contributes the '@' placeholder and ignores the element's
					// content.
					format.Append('@');
					reader.Skip();
					break;
				case 6:
					// With truncateOnOverflow true the part goes through ReadDatePart and its
					// attributes; otherwise a fixed token is appended and the attributes are
					// ignored.
					if (truncateOnOverflow)
					{
						ReadDatePart(RecordTableEnumerator.b("", 11), format);
					}
					else
					{
						format.Append(RecordTableEnumerator.b("", 11));
						reader.Skip();
					}
					break;
				case 7:
					ReadDatePart(RecordTableEnumerator.b("", 11), format);
					break;
				case 8:
					ReadDatePart(RecordTableEnumerator.b("", 11), format);
					break;
				case 9:
					ReadDatePart(RecordTableEnumerator.b("", 11), format);
					break;
				case 10:
					ReadDatePart(RecordTableEnumerator.b("", 11), format);
					break;
				case 11:
					ReadDatePart(RecordTableEnumerator.b("", 11), format);
					break;
				case 12:
					format.Append(RecordTableEnumerator.b("", 11));
					reader.Skip();
					break;
				case 13:
					format.Append(RecordTableEnumerator.b("", 11));
					reader.Skip();
					break;
				case 14:
					// An empty element becomes '$'; otherwise its text is quoted, so text T is
					// appended as "T" including the quotes.
					if (reader.IsEmptyElement)
					{
						format.Append('$');
						reader.Skip();
					}
					else
					{
						format.Append('"');
						format.Append(reader.ReadElementString());
						format.Append('"');
					}
					break;
				case 15:
					ReadStyleMap(maps);
					break;
				default:
					reader.Skip();
					break;
				}
			}
			// A format of exactly "0" from a number element without a decimal-places attribute is
			// dropped and nothing is registered under the name; with an explicit zero decimal
			// count the same "0" is registered.
			if (format.Length == 1 && format[0] == '0' && !decimalPlacesSet)
			{
				return;
			}
			// Registers the name, the built format and the collected maps through context.ᜀ; the
			// maps list may be empty here but is never null.
			context.ᜀ(name, format.ToString(), maps);
		}

		private void ReadStyleMap(ArrayList maps)
		{
			// Only maps whose ᜀ field received a value are kept; the element is always consumed by
			// the Skip at the end.
			sprẍ map = new sprẍ();
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					string attribute = reader.LocalName.ToLower();
					if (attribute == RecordTableEnumerator.b("", 5))
					{
						map.ᜀ = reader.Value;
					}
					else if (attribute == RecordTableEnumerator.b("", 5))
					{
						map.ᜁ = reader.Value;
					}
				}
				reader.MoveToElement();
			}
			if (map.ᜀ != null)
			{
				maps.Add(map);
			}
			reader.Skip();
		}

		/// <summary>
		/// Appends the symbol once, then adds copies from two attributes: a matching value on the
		/// first adds one copy, and the mere presence of the second adds two. For a symbol S with
		/// the first attribute matching, the output is SS; with only the second present it is SSS.
		/// </summary>
		private void ReadDatePart(string symbol, StringBuilder format)
		{
			format.Append(symbol);
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					string attribute = reader.LocalName.ToLower();
					if (attribute == RecordTableEnumerator.b("", 16))
					{
						if (reader.Value.ToLower() == RecordTableEnumerator.b("", 16))
						{
							format.Append(symbol);
						}
					}
					else if (attribute == RecordTableEnumerator.b("", 16))
					{
						format.Append(symbol);
						format.Append(symbol);
					}
				}
				reader.MoveToElement();
			}
			reader.Skip();
		}

		private void ReadTextColor(StringBuilder format)
		{
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", 9))
					{
						// The result of anc.ᜍ is put in brackets, so a result R gives [R]; a null
						// result adds nothing.
						string color = anc.ᜍ(reader.Value);
						if (color != null)
						{
							format.Append('[');
							format.Append(color);
							format.Append(']');
						}
					}
				}
				reader.MoveToElement();
			}
			reader.Skip();
		}

		/// <summary>
		/// Builds the numeric part of a format from the attributes, where -1 marks an absent
		/// attribute. Integer digits 1 with 2 decimals gives 0.00; missing integer digits with 2
		/// decimals also gives 0.00, through the leading '0' added for the -1 case; integer digits
		/// 0 without decimals gives #.
		/// </summary>
		private void ReadNumber(StringBuilder format)
		{
			bool grouping = false;
			int integerDigits = -1;
			int decimalPlaces = 0;
			int exponentDigits = -1;
			int numeratorDigits = -1;
			int denominatorDigits = -1;
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					string attribute = reader.LocalName.ToLower();
					if (attribute == RecordTableEnumerator.b("", 13))
					{
						integerDigits = (int)anc.ᜋ(reader.Value);
					}
					else if (attribute == RecordTableEnumerator.b("", 13))
					{
						decimalPlacesSet = true;
						decimalPlaces = (int)anc.ᜋ(reader.Value);
					}
					else if (attribute == RecordTableEnumerator.b("", 13))
					{
						exponentDigits = (int)anc.ᜋ(reader.Value);
					}
					else if (attribute == RecordTableEnumerator.b("", 13))
					{
						numeratorDigits = (int)anc.ᜋ(reader.Value);
					}
					else if (attribute == RecordTableEnumerator.b("", 13))
					{
						denominatorDigits = (int)anc.ᜋ(reader.Value);
					}
					else if (attribute == RecordTableEnumerator.b("", 13))
					{
						grouping = reader.Value.ToLower() == RecordTableEnumerator.b("", 13);
					}
				}
				reader.MoveToElement();
			}
			// All attributes are read before the element is skipped, so the output below depends
			// only on their values.
			reader.Skip();
			if (grouping)
			{
				// With grouping, the grouping token is followed by enough '#' to fill three
				// places: integer digits 1 gives ##, and an absent count (-1) gives four '#'
				// because 3 - (-1) is 4.
				format.Append(RecordTableEnumerator.b("", 13));
				if (integerDigits < 3)
				{
					for (int i = 0; i < 3 - integerDigits; i++)
					{
						format.Append('#');
					}
				}
			}
			// For -1 this loop adds nothing; for 0 without grouping a single '#' stands in, and
			// for 0 with grouping only the grouping part is written.
			if (integerDigits != 0)
			{
				for (int i = 0; i < integerDigits; i++)
				{
					format.Append('0');
				}
			}
			else if (!grouping)
			{
				format.Append('#');
			}
			if (decimalPlaces != 0)
			{
				// Without grouping and without an integer-digit attribute a '0' goes before the
				// point, so 2 decimals yield 0.00 rather than .00.
				if (!grouping && integerDigits == -1)
				{
					format.Append('0');
				}
				format.Append('.');
				for (int i = 0; i < decimalPlaces; i++)
				{
					format.Append('0');
				}
			}
			// Fraction output needs both counts; numerator 1 and denominator 2 give ?/??.
			if (numeratorDigits != -1 && denominatorDigits != -1)
			{
				for (int i = 0; i < numeratorDigits; i++)
				{
					format.Append('?');
				}
				format.Append('/');
				for (int i = 0; i < denominatorDigits; i++)
				{
					format.Append('?');
				}
			}
			// The exponent token is followed by one '0' per digit, so 2 digits add the token and
			// then 00.
			if (exponentDigits != -1)
			{
				format.Append(RecordTableEnumerator.b("", 13));
				for (int i = 0; i < exponentDigits; i++)
				{
					format.Append('0');
				}
			}
		}

		private void SkipElement()
		{
			reader.Skip();
		}

		private void ReadStyle()
		{
			styleFamily = null;
			styleName = null;
			masterPageName = null;
			parentStyleName = null;
			dataStyleName = null;
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					string attribute = reader.LocalName.ToLower();
					if (attribute == RecordTableEnumerator.b("", 12))
					{
						styleName = reader.Value;
					}
					else if (attribute == RecordTableEnumerator.b("", 12))
					{
						styleFamily = reader.Value;
					}
					else if (attribute == RecordTableEnumerator.b("", 12))
					{
						parentStyleName = reader.Value;
					}
					else if (attribute == RecordTableEnumerator.b("", 12))
					{
						masterPageName = reader.Value;
					}
					else if (attribute == RecordTableEnumerator.b("", 12))
					{
						dataStyleName = reader.Value;
					}
				}
				reader.MoveToElement();
			}
			// The family value is compared exactly, without lowercasing, unlike element names; a
			// missing family (null) gives -1 and the element is skipped.
			switch (Array.IndexOf(StyleFamilies, styleFamily))
			{
			case 0:
				ReadColumnStyle();
				return;
			case 1:
				ReadRowStyle();
				return;
			case 2:
				ReadTableStyle();
				return;
			case 3:
				ReadCellStyle();
				return;
			case 4:
				ReadTextStyle();
				return;
			case 5:
				ReadParagraphStyle();
				return;
			case 6:
				ReadGraphicStyle();
				return;
			default:
				reader.Skip();
				return;
			}
		}

		private void ReadFontFace()
		{
			bcy fontFace = new bcy();
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					string attribute = reader.LocalName.ToLower();
					if (attribute == RecordTableEnumerator.b("", 9))
					{
						fontFace.ᜁ(reader.Value);
					}
					else if (attribute == RecordTableEnumerator.b("", 9))
					{
						fontFace.ᜀ(reader.Value);
					}
					else if (attribute == RecordTableEnumerator.b("", 9))
					{
						fontFace.ᜀ(bhg.ᜃ(reader.Value));
					}
					else if (attribute == RecordTableEnumerator.b("", 9))
					{
						fontFace.ᜀ(bhg.ᜂ(reader.Value));
					}
				}
				reader.MoveToElement();
			}
			// Registered only when its key is non-null and not yet present, so the first font face
			// with a given key wins and later duplicates are dropped.
			if (fontFace.ᜃ() != null && context.ᜉ[fontFace.ᜃ()] == null)
			{
				context.ᜉ.Add(fontFace.ᜃ(), fontFace);
			}
			reader.Skip();
		}

		private void ReadTableStyle()
		{
			sprἈ tableStyle = new sprἈ();
			tableStyle.ᜁ(styleName);
			tableStyle.ᜀ(masterPageName);
			// Registered before the children are read; the object is filled later through the same
			// reference.
			context.ᜌ.Add(styleName, tableStyle);
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (oz.ᜀ(reader))
			{
				// Only children with the matching name contribute attributes; every child is
				// skipped afterwards either way.
				if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", 10))
				{
					if (reader.HasAttributes)
					{
						while (reader.MoveToNextAttribute())
						{
							string attribute = reader.LocalName.ToLower();
							if (attribute == RecordTableEnumerator.b("", 10))
							{
								tableStyle.ᜀ(reader.Value == RecordTableEnumerator.b("", 10));
							}
							else if (attribute == RecordTableEnumerator.b("", 10))
							{
								tableStyle.ᜀ(bhg.ᜄ(reader.Value));
							}
						}
					}
					reader.Skip();
				}
				else
				{
					reader.Skip();
				}
			}
		}

		private void ReadCellStyle()
		{
			bfe style = null;
			int parentIndex = 0;
			rightToLeft = false;
			// One reserved name, compared lowercased, edits the workbook object returned by jva()
			// in place and records its name in context.ᜏ; every other name gets a new bfe copied
			// from that object.
			if (styleName.ToLower() == RecordTableEnumerator.b("", 11))
			{
				style = context.ᜁ.oku().jva();
				context.ᜏ = styleName;
			}
			else
			{
				style = new bfe(context.ᜁ.oku());
				style.ᜀ(context.ᜁ.oku().jva());
				if (namedStyles)
				{
					style.ᜂ(styleName);
					style.ᜀ((byte)0);
					style.ᜂ(false);
				}
			}
			// The parent's index was stored in context.ᜂ by an earlier call of this method, so a
			// parent applies only if it was read before this style and its index is below the
			// collection's Count.
			if (parentStyleName != null && context.ᜂ[parentStyleName] != null)
			{
				parentIndex = (int)context.ᜂ[parentStyleName];
				if (parentIndex < workbook.ᝄ().Count)
				{
					bfe parent = workbook.ᝄ().ᜀ(parentIndex);
					style.ᜀ(parent);
					style.ᜀ((byte)0);
					// Without named styles, ᜂ(true) and ᜈ(parentIndex) are also called; with named
					// styles only the parent's settings are copied.
					if (!namedStyles)
					{
						style.ᜂ(true);
						style.ᜈ(parentIndex);
					}
				}
			}
			// Both null and empty data style names are ignored; otherwise the format registered
			// earlier under that name is fetched from the context.
			if (dataStyleName != null && dataStyleName != "")
			{
				string numberFormat = context.ᜀ(dataStyleName);
				style.ᜃ(numberFormat);
			}
			if (reader.IsEmptyElement)
			{
				reader.Skip();
			}
			else
			{
				reader.Read();
				while (oz.ᜀ(reader))
				{
					string name = reader.LocalName.ToLower();
					if (name == RecordTableEnumerator.b("", 11))
					{
						ReadCellProperties(style);
					}
					else if (name == RecordTableEnumerator.b("", 11))
					{
						ReadTextProperties(style.spv());
					}
					else if (name == RecordTableEnumerator.b("", 11))
					{
						// Alignment starts at bwl.ᜅ, so style.ᜁ receives that value when no
						// alignment attribute is present.
						pi paragraph = new pi();
						paragraph.ᜀ = bwl.ᜅ;
						ReadParagraphProperties(paragraph);
						style.ᜁ(paragraph.ᜀ);
						// paragraph.ᜁ is applied only when style.ᜟ() is bwl.ᜇ or style.ᜬ() is
						// bwl.ᜈ.
						if (style.ᜟ() == bwl.ᜇ || style.ᜬ() == bwl.ᜈ)
						{
							style.ᜂ(paragraph.ᜁ);
						}
					}
					else
					{
						reader.Skip();
					}
				}
			}
			// index stays 0 for the reserved name, whose object is passed to workbook.ᜁ instead of
			// being added to the collection.
			int index = 0;
			if (styleName.ToLower() == RecordTableEnumerator.b("", 11))
			{
				workbook.ᜁ(style);
			}
			else if (!namedStyles)
			{
				// parentIndex is 0 here when no parent was found.
				index = workbook.ᝄ().ᜀ(style, parentIndex);
			}
			else if (style.ᜂ() == null)
			{
				// A named style whose ᜂ() is null is appended, and its index is taken as the last
				// position, Count - 1.
				workbook.ᝄ().ᜃ(style);
				index = workbook.ᝄ().Count - 1;
			}
			else
			{
				index = workbook.ᝄ().ᜂ(style);
			}
			// The map keeps the latest index for each name: the first sighting adds the entry and
			// a repeat overwrites it.
			if (context.ᜂ[styleName] == null)
			{
				context.ᜂ.Add(styleName, index);
			}
			else
			{
				context.ᜂ[styleName] = index;
			}
			// Cleared so the flag from this cell style does not reach paragraph or graphic styles
			// read later.
			rightToLeft = false;
		}

		private void ReadColumnStyle()
		{
			sprᮍ columnStyle = new sprᮍ();
			// Registered before reading; attribute values on the matching child are converted by
			// anc.ᜀ using context.wjw.
			context.ᜅ.Add(styleName, columnStyle);
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (oz.ᜀ(reader))
			{
				if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", 14))
				{
					if (reader.HasAttributes)
					{
						while (reader.MoveToNextAttribute())
						{
							if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", 14))
							{
								columnStyle.ᜀ(anc.ᜀ(context.wjw, reader.Value));
							}
						}
					}
					reader.Skip();
				}
				else
				{
					reader.Skip();
				}
			}
		}

		private void ReadRowStyle()
		{
			blm rowStyle = new blm();
			context.ᜃ.Add(styleName, rowStyle);
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (oz.ᜀ(reader))
			{
				if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", 16))
				{
					if (reader.HasAttributes)
					{
						while (reader.MoveToNextAttribute())
						{
							string attribute = reader.LocalName.ToLower();
							if (attribute == RecordTableEnumerator.b("", 16))
							{
								rowStyle.ᜀ(anc.ᜀ(context.wjw, reader.Value));
							}
							else if (attribute == RecordTableEnumerator.b("", 16))
							{
								rowStyle.ᜀ(reader.Value == RecordTableEnumerator.b("", 16));
							}
							else if (attribute == RecordTableEnumerator.b("", 16))
							{
								string value = reader.Value;
								if (value == RecordTableEnumerator.b("", 16))
								{
									// Only three values are recognized; any other value leaves the
									// row object's setting unchanged.
									rowStyle.ᜀ(aik.ᜀ);
								}
								else if (value == RecordTableEnumerator.b("", 16))
								{
									rowStyle.ᜀ(aik.ᜁ);
								}
								else if (value == RecordTableEnumerator.b("", 16))
								{
									rowStyle.ᜀ(aik.ᜂ);
								}
							}
						}
					}
					reader.Skip();
				}
				else
				{
					reader.Skip();
				}
			}
		}

		private void ReadTextStyle()
		{
			// The font object is registered first and then filled by ReadTextProperties for each
			// matching child.
			sprⅪ font = new sprⅪ(context.ᜁ.oku(), null, false);
			context.ᜆ.Add(styleName, font);
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (oz.ᜀ(reader))
			{
				if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", 5))
				{
					ReadTextProperties(font);
				}
				else
				{
					reader.Skip();
				}
			}
		}

		private void ReadParagraphStyle()
		{
			pi paragraph = new pi();
			ph paragraphStyle = new ph();
			paragraphStyle.ᜀ = paragraph;
			context.ᜇ.Add(styleName, paragraphStyle);
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (oz.ᜀ(reader))
			{
				string name = reader.LocalName.ToLower();
				if (name == RecordTableEnumerator.b("", 15))
				{
					// A new font object is created for each matching child, so a later one
					// replaces an earlier one.
					paragraphStyle.ᜁ = new sprⅪ(context.ᜁ.oku(), null, false);
					ReadTextProperties(paragraphStyle.ᜁ);
				}
				else if (name == RecordTableEnumerator.b("", 15))
				{
					ReadParagraphProperties(paragraph);
				}
				else
				{
					reader.Skip();
				}
			}
		}

		private void ReadGraphicStyle()
		{
			sprᾓ graphic = new sprᾓ();
			pi paragraph = new pi();
			sprᱎ graphicStyle = new sprᱎ();
			graphicStyle.ᜀ = graphic;
			graphicStyle.ᜁ = paragraph;
			// Registered only if the name is unused; for a duplicate name the children are still
			// read into new objects that are not stored.
			if (context.ᜈ[styleName] == null)
			{
				context.ᜈ.Add(styleName, graphicStyle);
			}
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (oz.ᜀ(reader))
			{
				string name = reader.LocalName.ToLower();
				if (name == RecordTableEnumerator.b("", 4))
				{
					ReadGraphicProperties(graphic);
				}
				else if (name == RecordTableEnumerator.b("", 4))
				{
					ReadParagraphProperties(paragraph);
				}
				else
				{
					reader.Skip();
				}
			}
		}

		private void ReadGraphicProperties(sprᾓ graphic)
		{
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					// Names not in GraphicPropertyNames give -1, match no case and are ignored.
					switch (Array.IndexOf(GraphicPropertyNames, reader.LocalName.ToLower()))
					{
					case 0:
						graphic.ᜀ = reader.Value;
						break;
					case 1:
						graphic.ᜁ = reader.Value;
						break;
					case 2:
						graphic.ᜂ = reader.Value;
						break;
					case 3:
						graphic.ᜃ = reader.Value;
						break;
					case 4:
						graphic.ᜄ = reader.Value;
						break;
					case 5:
						graphic.ᜅ = reader.Value;
						break;
					case 6:
						graphic.ᜆ = reader.Value;
						break;
					case 7:
						graphic.ᜇ = reader.Value;
						break;
					case 8:
						graphic.ᜈ = reader.Value;
						break;
					case 9:
						graphic.ᜉ = reader.Value;
						break;
					case 10:
						graphic.ᜊ = reader.Value;
						break;
					case 11:
						graphic.ᜋ = reader.Value;
						break;
					case 12:
						graphic.ᜌ = anc.ᜌ(reader.Value);
						break;
					case 13:
						graphic.ᜍ = reader.Value;
						break;
					case 14:
						graphic.ᜎ = reader.Value;
						break;
					case 15:
						graphic.ᜏ = reader.Value;
						break;
					}
				}
				reader.MoveToElement();
			}
			reader.Skip();
		}

		private void ReadParagraphProperties(pi paragraph)
		{
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					string attribute = reader.LocalName.ToLower();
					if (attribute == RecordTableEnumerator.b("", 19))
					{
						string align = reader.Value;
						if (align == RecordTableEnumerator.b("", 19))
						{
							// This value depends on rightToLeft, which only ReadCellProperties
							// sets, so outside cell styles it is false and bwl.ᜇ is chosen.
							paragraph.ᜀ = rightToLeft ? bwl.ᜄ : bwl.ᜇ;
						}
						else if (align == RecordTableEnumerator.b("", 19))
						{
							paragraph.ᜀ = bwl.ᜈ;
						}
						else if (align == RecordTableEnumerator.b("", 19))
						{
							paragraph.ᜀ = bwl.ᜁ;
						}
						else if (align == RecordTableEnumerator.b("", 19))
						{
							paragraph.ᜀ = bwl.ᜆ;
						}
					}
					else if (attribute == RecordTableEnumerator.b("", 19))
					{
						// The length from anc.ᜀ is multiplied by 2.54, divided by about 25.416 and
						// truncated: 100 gives 9.99 and stores 9.
						paragraph.ᜁ = (int)(anc.ᜀ(context.wjw, reader.Value) * 2.54 / 25.415999999999997);
					}
				}
				reader.MoveToElement();
			}
			reader.Skip();
		}

		private void ReadTextProperties(sprⅪ font)
		{
			if (reader.HasAttributes)
			{
				// Underline attributes are buffered because the two can arrive in either order.
				string underlineStyle = null;
				string underlineType = null;
				while (reader.MoveToNextAttribute())
				{
					switch (Array.IndexOf(TextPropertyNames, reader.LocalName.ToLower()))
					{
					case 0:
						// The colour is set to Color.Empty whenever this attribute appears,
						// whatever its value.
						font.ᜀ(Color.Empty);
						break;
					case 1:
						// If context.ᜐ has an entry for the value, that entry's string is used in
						// place of the value.
						if (context.ᜐ[reader.Value] == null)
						{
							font.ᜀ(reader.Value);
						}
						else
						{
							font.ᜀ((string)context.ᜐ[reader.Value]);
						}
						break;
					case 2:
						font.ᜄ(reader.Value.ToLower() == RecordTableEnumerator.b("", 6));
						break;
					case 3:
						font.ᜃ(reader.Value.ToLower() == RecordTableEnumerator.b("", 6));
						break;
					case 4:
						font.ᜁ(reader.Value.ToLower() == RecordTableEnumerator.b("", 6));
						break;
					case 5:
						font.ᜁ(anc.ᜀ(context.wjw, reader.Value));
						break;
					case 6:
						font.ᜀ(anc.ᜌ(reader.Value));
						break;
					case 7:
						underlineStyle = reader.Value;
						break;
					case 8:
						underlineType = reader.Value;
						break;
					case 9:
						// Values with a space that do not equal the constant are split; a first
						// part starting with '-' calls ᜀ(true), any other calls ᜇ(true).
						if (reader.Value.IndexOf(' ') != -1 && !reader.Value.Equals(RecordTableEnumerator.b("", 6)))
						{
							string[] parts = reader.Value.Split(' ');
							if (parts.Length >= 2)
							{
								if (parts[0][0] == '-')
								{
									font.ᜀ(true);
								}
								else
								{
									font.ᜇ(true);
								}
							}
						}
						break;
					}
					// Checked after every attribute, so once the style matches, the switch to
					// atl.ᜂ applies whether the type came before or after it.
					if (underlineStyle != null && underlineStyle == RecordTableEnumerator.b("", 6))
					{
						font.ᜀ(atl.ᜁ);
						if (underlineType == RecordTableEnumerator.b("", 6))
						{
							font.ᜀ(atl.ᜂ);
						}
					}
				}
				reader.MoveToElement();
			}
			reader.Skip();
		}

		private void ReadCellProperties(bfe style)
		{
			// With no attributes the element is skipped and the style is left unchanged.
			if (!reader.HasAttributes)
			{
				reader.Skip();
				return;
			}
			double rotation = 0d;
			bool rotationSet = false;
			bool verticalText = false;
			while (reader.MoveToNextAttribute())
			{
				switch (Array.IndexOf(CellPropertyNames, reader.LocalName.ToLower()))
				{
				case 0:
					// When the value equals the constant, the four sides are set to akq.ᜉ only if
					// style.ᜃ() is true; otherwise the value is parsed into one side and copied to
					// the other three.
					if (reader.Value == RecordTableEnumerator.b("", 7))
					{
						if (style.ᜃ())
						{
							style.ᜑ().ᜀ(sprᠽ.ᜃ).ᜁ(akq.ᜉ);
							style.ᜑ().ᜀ(sprᠽ.ᜅ).ᜁ(akq.ᜉ);
							style.ᜑ().ᜀ(sprᠽ.ᜄ).ᜁ(akq.ᜉ);
							style.ᜑ().ᜀ(sprᠽ.ᜀ).ᜁ(akq.ᜉ);
						}
					}
					else
					{
						ReadBorder(style.ᜑ().ᜀ(sprᠽ.ᜃ), reader.Value);
						style.ᜑ().ᜀ(sprᠽ.ᜅ).ᜀ(style.ᜑ().ᜀ(sprᠽ.ᜃ));
						style.ᜑ().ᜀ(sprᠽ.ᜄ).ᜀ(style.ᜑ().ᜀ(sprᠽ.ᜃ));
						style.ᜑ().ᜀ(sprᠽ.ᜀ).ᜀ(style.ᜑ().ᜀ(sprᠽ.ᜃ));
					}
					break;
				case 1:
					// The value is parsed into one border slot, or when it equals its compared
					// constant and style.ᜃ() is true the slot gets akq.ᜉ. Attributes apply in
					// document order, so a per-side attribute after the all-sides one overrides
					// that side.
					if (reader.Value != RecordTableEnumerator.b("", 7))
					{
						ReadBorder(style.ᜑ().ᜀ(sprᠽ.ᜃ), reader.Value);
					}
					else if (style.ᜃ())
					{
						style.ᜑ().ᜀ(sprᠽ.ᜃ).ᜁ(akq.ᜉ);
					}
					break;
				case 2:
					if (reader.Value != RecordTableEnumerator.b("", 7))
					{
						ReadBorder(style.ᜑ().ᜀ(sprᠽ.ᜄ), reader.Value);
					}
					else if (style.ᜃ())
					{
						style.ᜑ().ᜀ(sprᠽ.ᜄ).ᜁ(akq.ᜉ);
					}
					break;
				case 3:
					if (reader.Value != RecordTableEnumerator.b("", 7))
					{
						ReadBorder(style.ᜑ().ᜀ(sprᠽ.ᜅ), reader.Value);
					}
					else if (style.ᜃ())
					{
						style.ᜑ().ᜀ(sprᠽ.ᜅ).ᜁ(akq.ᜉ);
					}
					break;
				case 4:
					if (reader.Value != RecordTableEnumerator.b("", 7))
					{
						ReadBorder(style.ᜑ().ᜀ(sprᠽ.ᜀ), reader.Value);
					}
					else if (style.ᜃ())
					{
						style.ᜑ().ᜀ(sprᠽ.ᜀ).ᜁ(akq.ᜉ);
					}
					break;
				case 5:
					if (reader.Value != RecordTableEnumerator.b("", 7))
					{
						ReadBorder(style.ᜑ().ᜀ(sprᠽ.ᜂ), reader.Value);
					}
					else if (style.ᜃ())
					{
						style.ᜑ().ᜀ(sprᠽ.ᜂ).ᜁ(akq.ᜉ);
					}
					break;
				case 6:
					if (reader.Value != RecordTableEnumerator.b("", 7))
					{
						ReadBorder(style.ᜑ().ᜀ(sprᠽ.ᜁ), reader.Value);
					}
					else if (style.ᜃ())
					{
						style.ᜑ().ᜀ(sprᠽ.ᜁ).ᜁ(akq.ᜉ);
					}
					break;
				case 7:
					rotationSet = true;
					rotation = anc.ᜋ(reader.Value);
					// Angles above 90 are shifted down by 360, so 270 becomes -90 while 45 and 90
					// stay as they are.
					if (rotation > 90d)
					{
						rotation -= 360d;
					}
					break;
				case 8:
					if (reader.Value == RecordTableEnumerator.b("", 7))
					{
						verticalText = true;
					}
					break;
				case 9:
					style.ᜈ(reader.Value == RecordTableEnumerator.b("", 7));
					break;
				case 10:
					style.ᜌ(reader.Value == RecordTableEnumerator.b("", 7));
					break;
				case 11:
				{
					string align = reader.Value;
					if (align == RecordTableEnumerator.b("", 7))
					{
						style.ᜀ(bwl.ᜉ);
					}
					else if (align == RecordTableEnumerator.b("", 7) || align == RecordTableEnumerator.b("", 7))
					{
						style.ᜀ(bwl.ᜀ);
					}
					else if (align == RecordTableEnumerator.b("", 7) || align == RecordTableEnumerator.b("", 7) || align == RecordTableEnumerator.b("", 7))
					{
						style.ᜀ(bwl.ᜁ);
					}
					break;
				}
				case 12:
					// Stored in the shared field for ReadParagraphProperties to use later in the
					// same cell style.
					rightToLeft = reader.Value == RecordTableEnumerator.b("", 7);
					break;
				case 13:
					// A value starting with '#' is parsed as a colour and sets cx.ᜊ; the constant
					// sets cx.ᜈ; anything else leaves the style untouched.
					if (reader.Value[0] == '#')
					{
						style.ᜀ(anc.ᜌ(reader.Value));
						style.ᜀ(cx.ᜊ);
					}
					else if (reader.Value == RecordTableEnumerator.b("", 7))
					{
						style.ᜀ(cx.ᜈ);
					}
					break;
				case 14:
				{
					string wrapMode = reader.Value;
					// Each recognized value sets ᜊ and ᜍ to one of four combinations; unknown
					// values change neither.
					if (wrapMode == RecordTableEnumerator.b("", 7) || wrapMode == RecordTableEnumerator.b("", 7))
					{
						style.ᜊ(true);
						style.ᜍ(true);
					}
					else if (wrapMode == RecordTableEnumerator.b("", 7))
					{
						style.ᜍ(false);
						style.ᜊ(false);
					}
					else if (wrapMode == RecordTableEnumerator.b("", 7))
					{
						style.ᜍ(false);
						style.ᜊ(true);
					}
					else if (wrapMode == RecordTableEnumerator.b("", 7))
					{
						style.ᜍ(true);
						style.ᜊ(false);
					}
					break;
				}
				}
			}
			// Applied after all attributes so their order does not matter; vertical text wins over
			// any rotation and is stored as 255.
			if (verticalText)
			{
				style.ᜃ(255);
			}
			else if (rotationSet)
			{
				style.ᜃ((int)rotation);
			}
			reader.Skip();
		}

		/// <summary>
		/// Parses a border value of up to three parts: the text after '#' as the colour, then a
		/// first space that splits a leading token from the rest, which is taken as the line style.
		/// </summary>
		private void ReadBorder(sprắ border, string value)
		{
			int index = value.IndexOf('#');
			if (index != -1)
			{
				string color = value.Substring(index + 1);
				border.ᜀ(anc.ᜌ(color));
				value = value.Substring(0, index).Trim();
			}
			index = value.IndexOf(' ');
			// Without a space the whole value is both line style and leading token, so one word is
			// checked against the line-style constants and then against the width keywords.
			string lineStyle = value;
			if (index != -1)
			{
				lineStyle = value.Substring(index + 1).Trim();
				value = value.Substring(0, index);
			}
			if (lineStyle == RecordTableEnumerator.b("", 9))
			{
				border.ᜁ(akq.ᜉ);
				return;
			}
			if (lineStyle == RecordTableEnumerator.b("", 9))
			{
				border.ᜁ(akq.ᜄ);
				return;
			}
			// This default is set before the width checks, so an empty token, or a width above 4,
			// keeps akq.ᜍ.
			border.ᜁ(akq.ᜍ);
			if (value == null || value == "")
			{
				return;
			}
			if (value == RecordTableEnumerator.b("", 9))
			{
				border.ᜁ(akq.ᜍ);
				return;
			}
			if (value == RecordTableEnumerator.b("", 9))
			{
				border.ᜁ(akq.ᜌ);
				return;
			}
			if (value == RecordTableEnumerator.b("", 9))
			{
				border.ᜁ(akq.ᜊ);
				return;
			}
			if (value == RecordTableEnumerator.b("", 9))
			{
				border.ᜁ(akq.ᜅ);
				return;
			}
			// Numeric widths are converted by anc.ᜀ and bucketed: 0.05 or less ᜅ, up to 1 ᜍ, up to
			// 2.5 ᜊ, up to 4 ᜌ; so 1.8 gives ᜊ and 5 keeps ᜍ.
			double width = anc.ᜀ(context.wjw, value);
			if (width <= 0.05)
			{
				border.ᜁ(akq.ᜅ);
			}
			else if (width <= 1d)
			{
				border.ᜁ(akq.ᜍ);
			}
			else if (width <= 2.5)
			{
				border.ᜁ(akq.ᜊ);
			}
			else if (width <= 4d)
			{
				border.ᜁ(akq.ᜌ);
			}
		}
	}
}
