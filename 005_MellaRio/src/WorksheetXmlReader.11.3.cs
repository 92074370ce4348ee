/*
 * Parses rich-text record XML from an XmlTextReader into a RichText object. ReadRecordBody walks
 * the child elements and passes property blocks to ReadRecordProperties, entry elements to
 * ReadColorEntry and color elements to ReadColorInfo. ReadColorInfo builds a ColorInfo from
 * attributes and nested elements and returns null when nothing was set. Each child loop runs until
 * ElementMatcher.MoveToNextElement reports no further element, and each unmatched element is
 * skipped. ReadPercentageValue, IsDefaultColorValue, ThrowInvalidValue and CopyStyleProperties are
 * helpers that turn text into numbers, flags, errors or actor settings.
 */
using System;
using System.Collections;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;


internal partial class WorksheetXmlReader
{
		/// <summary>
		/// Fills richText from the children of the current element. When skipDefaultEntry is false
		/// and children were read, it also makes sure a leading entry exists: the first entry read
		/// gets a text prefix, or else a new entry is appended.
		/// </summary>
		internal static void ReadRecordBody(XmlTextReader reader, RichText richText, bool skipDefaultEntry)
		{
			int key = 2;
			
			// An empty element is skipped before anything else, so no default entry is added even
			// when skipDefaultEntry is false.
			if(reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			
			// pendingColor holds a color read before any entry exists, for use by the default
			// entry; firstEntry remembers the earliest entry so the step after the loop can prefix
			// it.
			ColorInfo pendingColor = null;
			ColorEntry firstEntry = null;
			reader.Read();
			
			while(ElementMatcher.MoveToNextElement(reader))
			{
				if(reader.LocalName == RecordTableEnumerator.GetString("", key))
				{
					ReadRecordProperties(reader, richText);
				}
				else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
				{
					ColorEntry entry = ReadColorEntry(reader);
					if(richText.Entries == null)
						richText.Entries = new ArrayList();
					richText.Entries.Add(entry);
					if(firstEntry == null)
						firstEntry = entry;
				}
				else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
				{
					richText.CurrentFormat = ReadColorInfo(reader);
					// ReadColorInfo returns null when it found no color data, and IsTrimmed
					// records that case.
					if(richText.CurrentFormat == null)
						richText.IsTrimmed = true;
				}
				else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
				{
					ColorEntry entry = ReadColorEntry(reader);
					if(richText.Entries == null)
						richText.Entries = new ArrayList();
					richText.Entries.Add(entry);
					if(firstEntry == null)
						firstEntry = entry;
				}
				else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
				{
					// After an entry has been read, this element is kept verbatim as outer XML;
					// before that, it is parsed as a color and held in pendingColor.
					if(firstEntry != null)
						richText.LinkTarget = reader.ReadOuterXml();
					else
						pendingColor = ReadColorInfo(reader);
				}
				else
				{
					reader.Skip();
				}
			}
			
			if(skipDefaultEntry)
				return;
			
			// Only the earliest entry is changed here, and no entry is added.
			if(firstEntry != null)
			{
				firstEntry.Text = RecordTableEnumerator.GetString("", key) + firstEntry.Text;
				return;
			}
			
			// This is reached only when no entry was read; its color is pendingColor, which may
			// still be null.
			ColorEntry defaultEntry = new ColorEntry();
			defaultEntry.Text = RecordTableEnumerator.GetString("", key);
			defaultEntry.Color = pendingColor;
			if(richText.Entries == null)
				richText.Entries = new ArrayList();
			richText.Entries.Add(defaultEntry);
		}
		
		/// <summary>
		/// Reads both attributes while still on the start tag, before moving into the children.
		/// </summary>
		private static void ReadRecordProperties(XmlTextReader reader, RichText richText)
		{
			int key = 17;
			
			string kind = reader.GetAttribute(RecordTableEnumerator.GetString("", key));
			string align = reader.GetAttribute(RecordTableEnumerator.GetString("", key));
			
			if(kind != null && kind == RecordTableEnumerator.GetString("", key))
				richText.Fallback = MarkerKind.Custom;
			
			if(align != null)
				richText.VerticalAlign = ValueFormatter.ParseAlignment(align);
			
			if(reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			
			reader.Read();
			
			while(ElementMatcher.MoveToNextElement(reader))
			{
				if(reader.LocalName == RecordTableEnumerator.GetString("", key))
				{
					richText.CurrentFormat = ReadColorInfo(reader);
					if(richText.CurrentFormat == null)
						richText.IsTrimmed = true;
				}
				else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
				{
					// Moves into the child and, unless that node already has the expected name,
					// skips empty elements and whitespace to reach the node whose attributes are
					// read.
					reader.Read();
					if(reader.LocalName != RecordTableEnumerator.GetString("", key))
					{
						while(reader.IsEmptyElement || reader.NodeType == XmlNodeType.Whitespace)
						{
							reader.Skip();
						}
					}
					
					while(reader.MoveToNextAttribute())
					{
						if(reader.LocalName == RecordTableEnumerator.GetString("", key))
						{
							// The parsed number is divided by 100; any value whose quotient
							// reaches 100, such as 10000, is stored as -1 instead.
							richText.Percentage = ValueFormatter.ParseInt(reader.Value) / 100;
							if(richText.Percentage >= 100f)
								richText.Percentage = -1f;
						}
						reader.Read();
					}
					reader.Skip();
				}
				else
				{
					reader.Skip();
				}
			}
		}
		
		/// <summary>
		/// Builds one entry from the child elements: a color child sets Color and a text child sets
		/// Text. Other children are skipped.
		/// </summary>
		private static ColorEntry ReadColorEntry(XmlTextReader reader)
		{
			int key = 1;
			
			ColorEntry entry = new ColorEntry();
			reader.Read();
			
			while(ElementMatcher.MoveToNextElement(reader))
			{
				if(reader.LocalName == RecordTableEnumerator.GetString("", key))
				{
					ColorInfo color = ReadColorInfo(reader);
					entry.Color = color;
				}
				else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
				{
					// Whitespace handling is widened only while the text is read, so spaces in the
					// entry text are kept. Afterwards it is set to Significant, whatever it was
					// before.
					reader.WhitespaceHandling = WhitespaceHandling.All;
					entry.Text = ValueFormatter.DecodeText(reader.ReadElementString());
					reader.WhitespaceHandling = WhitespaceHandling.Significant;
				}
				else
				{
					reader.Skip();
				}
			}
			return entry;
		}
		
		/// <summary>
		/// Reads color settings from the attributes first, then from the nested elements. It
		/// returns null when IsEmpty reports that nothing was set.
		/// </summary>
		private static ColorInfo ReadColorInfo(XmlTextReader reader)
		{
			int key = 8;
			
			ColorInfo color = new ColorInfo();
			
			if(reader.HasAttributes)
			{
				while(reader.MoveToNextAttribute())
				{
					if(reader.LocalName == RecordTableEnumerator.GetString("", key))
					{
						color.SetFill(reader.Value);
					}
					else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
					{
						color.SetTheme(reader.Value);
					}
					else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
					{
						// The parsed tint value is divided by 5 before it is stored.
						color.SetTint(ValueFormatter.ParseInt(reader.Value) / 5);
					}
					else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
					{
						color.SetIndex(reader.Value == RecordTableEnumerator.GetString("", key));
					}
					else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
					{
						color.SetAuto(reader.Value == RecordTableEnumerator.GetString("", key));
					}
					else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
					{
						color.SetTheme(reader.Value == RecordTableEnumerator.GetString("", key));
					}
					else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
					{
						color.SetFill(ValueFormatter.ParseBool(reader.Value));
					}
					else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
					{
						if(reader.Value == RecordTableEnumerator.GetString("", key) || reader.Value == RecordTableEnumerator.GetString("", key))
							color.SetTint(true);
					}
					else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
					{
						// Only values beyond ±10000 set a flag: 12000 sets the fill flag, -12000
						// sets the shade flag, and 0 or 5000 leave the color unchanged.
						double number = ValueFormatter.ParseDouble(reader.Value);
						if(number != 0d)
						{
							if(number > 10000d)
								color.SetFill(true);
							else if(number < -10000d)
								color.SetShade(true);
						}
					}
				}
				// Returns from the attribute nodes to the element, so that IsEmptyElement and Read
				// act on the element itself.
				reader.MoveToElement();
			}
			
			if(reader.IsEmptyElement)
			{
				reader.Skip();
				if(color.IsEmpty())
					return null;
				return color;
			}
			
			reader.Read();
			
			while(ElementMatcher.MoveToNextElement(reader))
			{
				if(reader.LocalName == RecordTableEnumerator.GetString("", key))
				{
					color.SetFill(ElementBinder.Bind(reader, (BindingOptions)null));
				}
				else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
				{
					color.IndexedValue = reader.GetAttribute(RecordTableEnumerator.GetString("", key));
					// The index is set only from a non-default value and only when no index exists
					// yet, so the first qualifying nested value wins.
					if(!IsDefaultColorValue(color.IndexedValue) && color.GetIndex() == null)
						color.SetIndex(color.IndexedValue);
					reader.Skip();
				}
				else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
				{
					color.HexValue = reader.GetAttribute(RecordTableEnumerator.GetString("", key));
					if(!IsDefaultColorValue(color.HexValue) && color.GetIndex() == null)
						color.SetIndex(color.HexValue);
					reader.Skip();
				}
				else if(reader.LocalName == RecordTableEnumerator.GetString("", key))
				{
					color.NamedValue = reader.GetAttribute(RecordTableEnumerator.GetString("", key));
					if(color.NamedValue != null && color.GetIndex() == null)
						color.SetIndex(color.NamedValue);
					reader.Skip();
				}
				else
				{
					reader.Skip();
				}
			}
			
			if(color.IsEmpty())
				return null;
			return color;
		}
		
		/// <summary>
		/// Compares three characters of value, starting at its second character, with the start of
		/// two reference strings. Null, empty or one-character values are never treated as default.
		/// </summary>
		internal static bool IsDefaultColorValue(string value)
		{
			int key = 11;
			
			if(string.IsNullOrEmpty(value))
				return false;
			if(value.Length <= 1)
				return false;
			
			if(string.Compare(value, 1, RecordTableEnumerator.GetString("", key), 0, 3) == 0)
				return true;
			if(string.Compare(value, 1, RecordTableEnumerator.GetString("", key), 0, 3) == 0)
				return true;
			return false;
		}
		
		/// <summary>
		/// Each matching child's text n becomes (100000 - n) / 100000. For example, 25000 gives
		/// 0.75 and 100000 gives 0. A later match overwrites an earlier one, and text that fails to
		/// parse leaves the previous result in place.
		/// </summary>
		private double ReadPercentageValue(XmlTextReader reader)
		{
			int key = 1;
			double result = 0d;
			
			if(reader.IsEmptyElement)
			{
				reader.Skip();
				return result;
			}
			
			reader.Read();
			
			while(reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if(reader.NodeType == XmlNodeType.Element)
				{
					if(reader.LocalName == RecordTableEnumerator.GetString("", key))
					{
						string text = ReadStringValue(reader);
						if(text != null)
						{
							try
							{
								int number = ValueFormatter.ParseInt(text);
								result = (100000 - number) / 100000d;
							}
							catch(Exception)
							{
							}
						}
					}
					else
					{
						reader.Skip();
					}
				}
				else
				{
					reader.Skip();
				}
			}
			
			// The loop stops on the closing tag, and ReadEndElement consumes it.
			reader.ReadEndElement();
			return result;
		}
		
		private void ThrowInvalidValue(string value)
		{
			int key = 6;
			// The error message is a fixed prefix followed by the offending value.
			throw new SpreadsheetException2(ErrorCode2.InvalidValue, RecordTableEnumerator.GetString("", key) + value);
		}
		
		/// <summary>
		/// Each non-null text field on source is parsed and applied to target.Actor. Null fields
		/// leave the actor unchanged.
		/// </summary>
		private void CopyStyleProperties(LinkedNode source, LinkedNode target)
		{
			int key = 9;
			
			if(source.ValueText != null)
				target.Actor.SetValue(ValueFormatter.ParseNumber(source.ValueText));
			
			if(source.AmountText != null)
				target.Actor.Apply(ValueFormatter.ParseDouble(source.AmountText));
			
			// Only an exact match with the reference string applies true; any other text applies
			// false.
			if(source.OptionText != null)
				target.Actor.Apply(source.OptionText == RecordTableEnumerator.GetString("", key));
		}
}
