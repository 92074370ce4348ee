/*
 * Handles the opening of one markup element for a paragraph converter that builds slide text and
 * shapes. It saves the current formatting state, pushes a parse frame, and creates a new
 * ConverterState for the element. Style values are then applied in layers, each able to overwrite
 * the one before: style entries matched by key, styles named in classNames, tokens of the class
 * attribute, values resolved through the frame chain, and page-level style. Last come tag-specific
 * actions and a merge of run properties. Tag-specific actions include emphasis, hyperlinks, lists,
 * separators, block paragraphs, and image, audio and video shapes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Spire.Presentation;
using Spire.Presentation.Drawing;
using StringTable = Spire.Presentation.Collections.TextLineFormatCollection;

internal partial class HtmlParagraphConverter : ConverterBase
{
	/// <summary>
	/// The tag name, attributes and depth describe the element being opened. styles maps style keys
	/// to Hashtables of property values. classNames lists style keys to apply in order; it may be
	/// null, which skips that pass and the class-attribute pass inside it.
	/// </summary>
	internal override void StartElement(int depth, string tagName, IDictionary attributes, Dictionary<string, object> styles, ArrayList classNames)
	{
		// The outgoing state is kept before currentState is replaced, so an enclosing element's
		// formatting survives. pendingRuns, contextFrames and frameOwners each grow by one entry
		// per call, which keeps them aligned index by index.
		pendingRuns.Add(currentState);
		contextFrames.Add(new AttributeParser.ParseFrame(tagName, attributes));
		// The owner slot for the new frame starts empty; both lists are handed to ResolveChain
		// further down.
		frameOwners.Add(null);
		// A nested element builds its state from the enclosing one, so inherited formatting
		// carries over. The root element at depth 0 starts from a fresh ConverterState.
		if (depth > 0)
		{
			currentState = new ConverterState(currentState);
		}
		else
		{
			currentState = new ConverterState();
		}

		// Only style entries whose key contains a fixed substring are applied here. Each matching
		// value must be a Hashtable, because its properties are read with the indexer right after
		// the as cast.
		foreach (KeyValuePair<string, object> entry in styles)
		{
			if (!entry.Key.Contains(StringTable.b("", 1)))
				continue;
			Hashtable style = styles[entry.Key] as Hashtable;
			if (style[StringTable.b("", 1)] != null)
			{
				// ColorTranslator.FromHtml accepts hex forms such as "#FF0000" and known color
				// names; text it cannot parse raises an exception. The fill type is set to Solid
				// so that the assigned color actually shows.
				currentState.RangeProperties.Fill.SolidColor.Color = ColorTranslator.FromHtml(style[StringTable.b("", 1)].ToString());
				currentState.RangeProperties.Fill.FillType = FillFormatType.Solid;
			}
			if (style[StringTable.b("", 1)] != null)
			{
				if (style[StringTable.b("", 1)].ToString().Contains(StringTable.b("", 1)))
				{
					// When the value holds a list, only the first comma-separated name becomes the
					// Latin font. For example, "Alpha, Beta" yields "Alpha". Leading spaces are
					// not trimmed.
					string[] fontNames = style[StringTable.b("", 1)].ToString().Split(',');
					currentState.RangeProperties.LatinFont = new TextFont(fontNames[0]);
				}
				else
				{
					currentState.RangeProperties.LatinFont = new TextFont(style[StringTable.b("", 1)].ToString());
				}
			}
			if (style[StringTable.b("", 1)] != null)
			{
				// The text color is kept as raw text on the state and is not parsed at this point.
				currentState.TextColor = style[StringTable.b("", 1)].ToString();
			}
			if (style[StringTable.b("", 1)] != null)
			{
				currentState.TextColor = style[StringTable.b("", 1)].ToString();
			}
			if (style[StringTable.b("", 1)] != null)
			{
				if (style[StringTable.b("", 1)].ToString().Contains(StringTable.b("", 1)))
				{
					string[] fontNames = style[StringTable.b("", 1)].ToString().Split(',');
					currentState.RangeProperties.LatinFont = new TextFont(fontNames[0]);
				}
				else
				{
					currentState.RangeProperties.LatinFont = new TextFont(style[StringTable.b("", 1)].ToString());
				}
			}
			if (style[StringTable.b("", 1)] != null)
			{
				// The value is turned into a number by LengthParser.ParseLength, and that number
				// becomes the run's font height.
				currentState.RangeProperties.FontHeight = new LengthParser(style[StringTable.b("", 1)].ToString()).ParseLength();
			}
		}

		// Styles named in classNames are applied after the key-substring pass, so their values
		// overwrite it wherever both set the same property.
		if (classNames != null)
		{
			for (int i = 0; i < classNames.Count; i++)
			{
				string className = (string)classNames[i];
				// Names with no entry in styles, or with a null entry, are skipped silently.
				if (!styles.ContainsKey(className) || styles[className] == null)
					continue;
				Hashtable style = styles[className] as Hashtable;
				if (style[StringTable.b("", 1)] != null)
				{
					currentState.RangeProperties.Fill.SolidColor.Color = ColorTranslator.FromHtml(style[StringTable.b("", 1)].ToString());
					currentState.RangeProperties.Fill.FillType = FillFormatType.Solid;
				}
				if (style[StringTable.b("", 1)] != null)
				{
					if (style[StringTable.b("", 1)].ToString().Contains(StringTable.b("", 1)))
					{
						string[] fontNames = style[StringTable.b("", 1)].ToString().Split(',');
						currentState.RangeProperties.LatinFont = new TextFont(fontNames[0]);
					}
					else
					{
						currentState.RangeProperties.LatinFont = new TextFont(style[StringTable.b("", 1)].ToString());
					}
				}
				if (style[StringTable.b("", 1)] != null)
				{
					currentState.TextColor = style[StringTable.b("", 1)].ToString();
				}
				if (style[StringTable.b("", 1)] != null)
				{
					currentState.TextColor = style[StringTable.b("", 1)].ToString();
				}
				if (style[StringTable.b("", 1)] != null)
				{
					if (style[StringTable.b("", 1)].ToString().Contains(StringTable.b("", 1)))
					{
						string[] fontNames = style[StringTable.b("", 1)].ToString().Split(',');
						currentState.RangeProperties.LatinFont = new TextFont(fontNames[0]);
					}
					else
					{
						currentState.RangeProperties.LatinFont = new TextFont(style[StringTable.b("", 1)].ToString());
					}
				}
				if (style[StringTable.b("", 1)] != null)
				{
					currentState.RangeProperties.FontHeight = new LengthParser(style[StringTable.b("", 1)].ToString()).ParseLength();
				}
			}

			// The class attribute is applied in its own pass. It is split on single spaces only
			// when it contains a fixed substring. Otherwise classes stays null and this pass
			// applies nothing.
			string classAttribute = (string)attributes[StringTable.b("", 1)];
			if (classAttribute != null && classAttribute.Trim() != "")
			{
				string[] classes = null;
				if (classAttribute.Contains(StringTable.b("", 1)))
				{
					classes = classAttribute.Split(' ');
				}
				if (classes != null)
				{
					for (int c = 0; c < classes.Length; c++)
					{
						foreach (KeyValuePair<string, object> entry in styles)
						{
							// Each class token is joined to a fixed prefix and matched as a
							// substring of every style key. One token can therefore apply several
							// entries, in dictionary enumeration order.
							if (!entry.Key.Contains(StringTable.b("", 1) + classes[c]))
								continue;
							Hashtable style = styles[entry.Key] as Hashtable;
							if (style[StringTable.b("", 1)] != null)
							{
								currentState.RangeProperties.Fill.SolidColor.Color = ColorTranslator.FromHtml(style[StringTable.b("", 1)].ToString());
								currentState.RangeProperties.Fill.FillType = FillFormatType.Solid;
							}
							if (style[StringTable.b("", 1)] != null)
							{
								if (style[StringTable.b("", 1)].ToString().Contains(StringTable.b("", 1)))
								{
									string[] fontNames = style[StringTable.b("", 1)].ToString().Split(',');
									currentState.RangeProperties.LatinFont = new TextFont(fontNames[0]);
								}
								else
								{
									currentState.RangeProperties.LatinFont = new TextFont(style[StringTable.b("", 1)].ToString());
								}
							}
							if (style[StringTable.b("", 1)] != null)
							{
								currentState.TextColor = style[StringTable.b("", 1)].ToString();
							}
							if (style[StringTable.b("", 1)] != null)
							{
								currentState.TextColor = style[StringTable.b("", 1)].ToString();
							}
							if (style[StringTable.b("", 1)] != null)
							{
								if (style[StringTable.b("", 1)].ToString().Contains(StringTable.b("", 1)))
								{
									string[] fontNames = style[StringTable.b("", 1)].ToString().Split(',');
									currentState.RangeProperties.LatinFont = new TextFont(fontNames[0]);
								}
								else
								{
									currentState.RangeProperties.LatinFont = new TextFont(style[StringTable.b("", 1)].ToString());
								}
							}
							if (style[StringTable.b("", 1)] != null)
							{
								currentState.RangeProperties.FontHeight = new LengthParser(style[StringTable.b("", 1)].ToString()).ParseLength();
							}
						}
					}
				}
			}
		}

		// The lookup chain is built from every frame pushed so far, including the one for this
		// element. It answers the GetStyle, Item and ContainsKey queries below.
		AttributeParser.LookupChain chain = attributeParser.ResolveChain(contextFrames, frameOwners);
		// This collects run properties that are merged into currentState near the end of the
		// method, after the tag handling.
		DefaultTextRangeProperties inherited = new DefaultTextRangeProperties();

		// Up to two style names are tried, then two attribute names. The first non-empty result
		// wins, and an empty result is treated as absent.
		string fontFamily = GetStyle(chain, StringTable.b("", 1));
		if (fontFamily == "")
			fontFamily = GetStyle(chain, StringTable.b("", 1));
		if (fontFamily == "")
			fontFamily = GetAttribute(attributes, StringTable.b("", 1));
		if (fontFamily == "")
			fontFamily = GetAttribute(attributes, StringTable.b("", 1));
		// A font found here overwrites any font set by the style and class passes above.
		if (fontFamily != "")
		{
			if (fontFamily.Contains(StringTable.b("", 1)))
			{
				string[] familyNames = fontFamily.Split(',');
				currentState.RangeProperties.LatinFont = new TextFont(familyNames[0]);
			}
			else
			{
				currentState.RangeProperties.LatinFont = new TextFont(fontFamily);
			}
		}

		// The font size is tried first from the chain, then from the attribute. A result
		// overwrites the height from the earlier passes.
		string fontSize = GetStyle(chain, StringTable.b("", 1));
		if (fontSize == "")
			fontSize = GetAttribute(attributes, StringTable.b("", 1));
		if (fontSize != "")
		{
			currentState.RangeProperties.FontHeight = new LengthParser(fontSize).ParseLength();
		}

		string textColor = GetStyle(chain, StringTable.b("", 1));
		if (textColor == "")
			textColor = GetAttribute(attributes, StringTable.b("", 1));
		if (textColor != "")
		{
			// The color is written to both currentState and inherited, so the final merge carries
			// the same color.
			currentState.RangeProperties.Fill.SolidColor.Color = ColorTranslator.FromHtml(textColor);
			inherited.Fill.SolidColor.Color = ColorTranslator.FromHtml(textColor);
		}

		// The line spacing is resolved here. Block tags of kinds 11 to 21 apply it again after
		// their paragraph style.
		string lineSpacing = GetStyle(chain, StringTable.b("", 1));
		if (lineSpacing == "")
			lineSpacing = GetAttribute(attributes, StringTable.b("", 1));
		if (lineSpacing != "")
		{
			currentState.LineSpacing = new LengthParser(lineSpacing).ParseLength();
		}

		// colorName is only used later, by the block tags of kinds 11 to 21, where it becomes the
		// state's text color.
		string colorName = GetStyle(chain, StringTable.b("", 1));
		if (colorName == "")
			colorName = GetStyle(chain, StringTable.b("", 1));
		if (colorName == "")
			colorName = GetAttribute(attributes, StringTable.b("", 1));
		if (colorName == "")
			colorName = GetAttribute(attributes, StringTable.b("", 1));

		// ruleColor stays empty unless page style supplies it; tag kind 7 then uses it to color
		// its line shape.
		string ruleColor = "";
		if (styles.ContainsKey(StringTable.b("", 1)) && styles[StringTable.b("", 1)] != null)
		{
			Hashtable pageStyle = styles[StringTable.b("", 1)] as Hashtable;
			if (pageStyle[StringTable.b("", 1)] != null)
			{
				// This relies on shapes belonging to a GroupShape whose parent is a
				// SlideContainer. Any other parent makes the as casts yield null.
				GroupShape pageGroup = shapes.Parent as GroupShape;
				SlideContainer pageSlide = pageGroup.Parent as SlideContainer;
				pageSlide.SlideBackground.Type = BackgroundType.Custom;
				pageSlide.SlideBackground.Fill.SolidColor.Color = ColorTranslator.FromHtml(pageStyle[StringTable.b("", 1)].ToString());
				pageSlide.SlideBackground.Fill.FillType = FillFormatType.Solid;
				ruleColor = pageStyle[StringTable.b("", 1)].ToString();
			}
			// When both page keys are present, this second block runs last, so its color sets the
			// background and ruleColor.
			if (pageStyle[StringTable.b("", 1)] != null)
			{
				GroupShape pageGroup = shapes.Parent as GroupShape;
				SlideContainer pageSlide = pageGroup.Parent as SlideContainer;
				pageSlide.SlideBackground.Type = BackgroundType.Custom;
				pageSlide.SlideBackground.Fill.SolidColor.Color = ColorTranslator.FromHtml(pageStyle[StringTable.b("", 1)].ToString());
				pageSlide.SlideBackground.Fill.FillType = FillFormatType.Solid;
				ruleColor = pageStyle[StringTable.b("", 1)].ToString();
			}
		}

		if (tagName != null)
		{
			// The tag-name table is built on first use and reused on later calls. It maps 25 names
			// to the kinds 0 through 24 that the switch dispatches on.
			if (NameLookup.TagIndex == null)
			{
				Dictionary<string, int> tagIndex = new Dictionary<string, int>(25);
				tagIndex.Add(StringTable.b("", 1), 0);
				tagIndex.Add(StringTable.b("", 1), 1);
				tagIndex.Add(StringTable.b("", 1), 2);
				tagIndex.Add(StringTable.b("", 1), 3);
				tagIndex.Add(StringTable.b("", 1), 4);
				tagIndex.Add(StringTable.b("", 1), 5);
				tagIndex.Add(StringTable.b("", 1), 6);
				tagIndex.Add(StringTable.b("", 1), 7);
				tagIndex.Add(StringTable.b("", 1), 8);
				tagIndex.Add(StringTable.b("", 1), 9);
				tagIndex.Add(StringTable.b("", 1), 10);
				tagIndex.Add(StringTable.b("", 1), 11);
				tagIndex.Add(StringTable.b("", 1), 12);
				tagIndex.Add(StringTable.b("", 1), 13);
				tagIndex.Add(StringTable.b("", 1), 14);
				tagIndex.Add(StringTable.b("", 1), 15);
				tagIndex.Add(StringTable.b("", 1), 16);
				tagIndex.Add(StringTable.b("", 1), 17);
				tagIndex.Add(StringTable.b("", 1), 18);
				tagIndex.Add(StringTable.b("", 1), 19);
				tagIndex.Add(StringTable.b("", 1), 20);
				tagIndex.Add(StringTable.b("", 1), 21);
				tagIndex.Add(StringTable.b("", 1), 22);
				tagIndex.Add(StringTable.b("", 1), 23);
				tagIndex.Add(StringTable.b("", 1), 24);
				NameLookup.TagIndex = tagIndex;
			}
			int tagKind;
			// Tag names missing from the table get no tag-specific handling, but the run merge and
			// the spacing steps below still run.
			if (NameLookup.TagIndex.TryGetValue(tagName, out tagKind))
			{
				switch (tagKind)
				{
					case 0:
					case 1:
						currentState.RangeProperties.IsItalic = TriState.True;
						break;
					case 2:
					case 3:
						currentState.RangeProperties.IsBold = TriState.True;
						break;
					case 4:
						currentState.RangeProperties.TextUnderlineType = TextUnderlineType.Single;
						break;
					// A size with a leading sign is read as relative and shifted by 2; otherwise
					// it is read as absolute and shifted by 1. Either way the result indexes
					// fontSizeSteps.
					case 5:
					{
						string sizeText = (string)attributes[StringTable.b("", 1)];
						if (sizeText != null && sizeText.Trim() != "")
						{
							LengthParser sizeParser = new LengthParser(sizeText);
							sizeParser.SkipWhitespace();
							if (sizeParser.Peek() == '-' || sizeParser.Peek() == '+')
							{
								float relativeSize = sizeParser.ReadNumber(float.NaN);
								if (!float.IsNaN(relativeSize))
								{
									// For example, "+1" reads as 1, rounds to 1 within the bounds
									// -2 to 4, and gives index 3. "-5" meets the bound -2 and
									// gives index 0, so the index stays between 0 and 6.
									currentState.RangeProperties.FontHeight = fontSizeSteps[(int)ErrorLogger.Clamp(Math.Round((double)relativeSize), -2d, 4d) + 2];
								}
							}
							else
							{
								float absoluteSize = sizeParser.ReadNumber(float.NaN);
								if (!float.IsNaN(absoluteSize))
								{
									// For example, "3" gives index 2, and "9" meets the upper
									// bound 7 and gives index 6. A value that fails to read stays
									// NaN and leaves the height unchanged.
									currentState.RangeProperties.FontHeight = fontSizeSteps[(int)ErrorLogger.Clamp(Math.Round((double)absoluteSize), 1d, 7d) - 1];
								}
							}
						}
						string face = (string)attributes[StringTable.b("", 1)];
						if (face != null && face != "")
						{
							// One TextFont instance is assigned to the complex-script, East Asian
							// and Latin slots alike.
							TextFont faceFont = new TextFont(face);
							currentState.RangeProperties.ComplexScriptFont = faceFont;
							currentState.RangeProperties.EastAsianFont = faceFont;
							currentState.RangeProperties.LatinFont = faceFont;
						}
						break;
					}
					case 6:
					{
						string link = (string)attributes[StringTable.b("", 1)];
						if (link != null && link.Trim() != "")
						{
							// The hyperlink is attached to the run properties, so text added while
							// this state is active carries the click action.
							currentState.RangeProperties.Click = new ClickHyperlink(link);
						}
						break;
					}
					case 7:
					{
						// The line shape goes 10 points below the bottom of the last shape, or at
						// 20 when there are none. For example, a last shape with Top 40 and Height
						// 30 puts it at 80. It spans the full slide width and is 5 points tall.
						float lineTop = 20f;
						if (shapes.Count > 0)
						{
							lineTop = shapes[shapes.Count - 1].Top + shapes[shapes.Count - 1].Height + 10f;
						}
						GroupShape lineGroup = shapes.Parent as GroupShape;
						SlideContainer lineSlide = lineGroup.Parent as SlideContainer;
						int lineShapeKind = 5;
						IAutoShape line = shapes.AppendShape((ShapeType)lineShapeKind, new RectangleF(0f, lineTop, lineSlide.Parent.GetSlideSize().Size.Width, 5f));
						line.Fill.FillType = FillFormatType.Solid;
						// With no page-level ruleColor, both fill and outline are set to
						// Color.Empty.
						if (ruleColor != "")
						{
							line.Fill.SolidColor.Color = ColorTranslator.FromHtml(ruleColor);
							line.ShapeStyle.LineColor.Color = ColorTranslator.FromHtml(ruleColor);
						}
						else
						{
							line.Fill.SolidColor.Color = Color.Empty;
							line.ShapeStyle.LineColor.Color = Color.Empty;
						}
						break;
					}
					case 8:
						currentState.RangeProperties.TextStrikethroughType = TextStrikethroughType.Single;
						break;
					case 9:
					{
						// MarkerFlag is set when a chain value equals a fixed text, compared
						// case-insensitively and culture-invariantly.
						if (CaseInsensitiveComparer.DefaultInvariant.Compare(chain.Item(StringTable.b("", 1)), StringTable.b("", 1)) == 0)
						{
							currentState.MarkerFlag = true;
						}
						// These list branches change the last entry in paragraphs, so that list
						// must not be empty here.
						string listStyle = chain.Item(StringTable.b("", 1));
						if (listStyle != null)
						{
							currentState.InList = true;
							if (CaseInsensitiveComparer.DefaultInvariant.Compare(listStyle, StringTable.b("", 1)) == 0)
							{
								currentState.SymbolBullet = true;
								paragraphs[paragraphs.Count - 1].ParagraphProperties.TextTextBulletType = TextBulletType.Symbol;
								if (chain.ContainsKey(StringTable.b("", 1)))
								{
									// The bullet font is taken from the first name
									// ParagraphUtil.GetFontList returns, and is applied only when
									// the list is non-empty.
									string[] bulletFonts = ParagraphUtil.GetFontList(chain, StringTable.b("", 1));
									if (bulletFonts != null && bulletFonts.Length > 0)
									{
										paragraphs[paragraphs.Count - 1].ParagraphProperties.IsBulletInheritFont = TriState.True;
										paragraphs[paragraphs.Count - 1].ParagraphProperties.BulletFont = new TextFont(bulletFonts[0]);
									}
								}
							}
							else if (listStyle.ToLower().StartsWith(StringTable.b("", 1)) || listStyle.ToLower().StartsWith(StringTable.b("", 1)))
							{
								// The parser covers the text after the prefix, minus the final
								// character. For a 10-character value with a 4-character prefix,
								// that is indices 4 through 8. It reads a style number, skips an
								// optional backslash plus one more character, then reads the start
								// number.
								int prefixLength = StringTable.b("", 1).Length;
								LengthParser listParser = new LengthParser(listStyle, prefixLength, listStyle.Length - 1 - prefixLength);
								int numberStyle = listParser.ReadNumber(-1);
								listParser.SkipWhitespace();
								if (listParser.Peek() == '\\')
								{
									listParser.Skip();
								}
								listParser.Skip();
								int startAt = listParser.ReadNumber(-1);
								// Numbering is applied only when both reads give zero or more. -1
								// is passed as the fallback to ReadNumber.
								if (numberStyle >= 0 && startAt >= 0)
								{
									TextParagraph listParagraph = paragraphs[paragraphs.Count - 1];
									listParagraph.ParagraphProperties.TextTextBulletType = TextBulletType.Numbered;
									// The casts narrow the values: a style number of 200 becomes
									// -56 as an sbyte, and a start of 40000 becomes -25536 as a
									// short.
									listParagraph.ParagraphProperties.NumberedBulletStyle = (NumberedBulletStyle)(sbyte)numberStyle;
									listParagraph.ParagraphProperties.NumberedBulletStartWith = (short)startAt;
								}
								if (chain.ContainsKey(StringTable.b("", 1)))
								{
									string[] bulletFonts = ParagraphUtil.GetFontList(chain, StringTable.b("", 1));
									if (bulletFonts != null && bulletFonts.Length > 0)
									{
										paragraphs[paragraphs.Count - 1].ParagraphProperties.IsBulletInheritFont = TriState.True;
										paragraphs[paragraphs.Count - 1].ParagraphProperties.BulletFont = new TextFont(bulletFonts[0]);
									}
								}
							}
						}
						else if (chain.ContainsKey(StringTable.b("", 1)))
						{
							// Without a list style, an indentation value inserts that many tab
							// characters. For example, 2 appends two tabs through AppendText. The
							// state is marked as in a list either way.
							string indentText = chain.Item(StringTable.b("", 1));
							int tabCount = new LengthParser(indentText).ReadNumber(-1);
							if (tabCount > 0)
							{
								AppendText(new string('\t', tabCount));
							}
							currentState.InList = true;
						}
						break;
					}
					case 10:
					{
						// The separator is drawn only when separatorPending is set. Clearing the
						// flag afterwards limits it to one rectangle per setting: 700 points wide
						// and 0.1 tall at x 10.
						if (separatorPending)
						{
							float separatorTop = 20f;
							if (shapes.Count > 0)
							{
								separatorTop = shapes[shapes.Count - 1].Top + shapes[shapes.Count - 1].Height + 10f;
							}
							IAutoShape separator = shapes.AppendShape(ShapeType.Rectangle, new RectangleF(10f, separatorTop, 700f, 0.1f));
							separator.Fill.FillType = FillFormatType.Solid;
							separator.ShapeStyle.LineColor.Color = Color.Black;
							separatorPending = false;
						}
						break;
					}
					case 11:
					case 12:
					case 13:
					case 14:
					case 15:
					case 16:
					case 17:
					case 18:
					case 19:
					case 20:
					case 21:
					{
						// Block tags of kinds 11 to 21 apply ParagraphUtil.ApplyParagraphStyle
						// with the value 1024. They then reapply the color, font, fill and
						// line-spacing values resolved above, so these block-level values win over
						// the class passes.
						TextParagraphProperties paragraphProperties = currentState.ParagraphProperties;
						ParagraphUtil.ApplyParagraphStyle(chain, paragraphProperties, 1024f);
						if (colorName != "")
						{
							currentState.TextColor = colorName;
						}
						if (fontFamily != "")
						{
							currentState.RangeProperties.LatinFont = new TextFont(fontFamily);
						}
						if (textColor != "")
						{
							currentState.RangeProperties.Fill.SolidColor.Color = ColorTranslator.FromHtml(textColor);
							currentState.RangeProperties.Fill.FillType = FillFormatType.Solid;
						}
						if (lineSpacing != "")
						{
							currentState.LineSpacing = new LengthParser(lineSpacing).ParseLength();
						}
						currentState.ParagraphProperties.CopyFrom(paragraphProperties);
						// HasParagraph marks this state as having its own paragraph properties.
						currentState.HasParagraph = true;
						if (tagName == StringTable.b("", 1))
						{
							// One block tag gets a fixed margin of 30 points. A margin resolved
							// near the end of the method can still replace it.
							currentState.Margin = 30f;
						}
						// Six specific block tag names also make the run bold.
						if (tagName == StringTable.b("", 1) || tagName == StringTable.b("", 1) || tagName == StringTable.b("", 1)
							|| tagName == StringTable.b("", 1) || tagName == StringTable.b("", 1) || tagName == StringTable.b("", 1))
						{
							currentState.RangeProperties.IsBold = TriState.True;
						}
						break;
					}
					case 22:
					{
						string imagePath = (string)attributes[StringTable.b("", 1)];
						if (imagePath != null && imagePath.Trim() != "")
						{
							// OpenImageStream is tried first, then the path as a local file. Any
							// exception from File.OpenRead is discarded and leaves the stream
							// null.
							Stream imageStream = OpenImageStream(imagePath);
							if (imageStream == null)
							{
								try
								{
									imageStream = File.OpenRead(imagePath);
								}
								catch (Exception)
								{
								}
							}
							// The image defaults to 10 points from the left, a 100 by 100 box, and
							// a top of 50, or 10 points below the last shape when any exist.
							float imageTop = 50f;
							if (shapes.Count > 0)
							{
								imageTop = shapes[shapes.Count - 1].Top + shapes[shapes.Count - 1].Height + 10f;
							}
							float imageLeft = 10f;
							float imageWidth = 100f;
							float imageHeight = 100f;
							if (imageStream != null)
							{
								RectangleF imageBounds = new RectangleF(imageLeft, imageTop, imageWidth, imageHeight);
								// The appended image is fetched back as the last shape in the
								// collection.
								shapes.AppendEmbedImage(ShapeType.Rectangle, imageStream, imageBounds);
								IEmbedImage picture = shapes[shapes.Count - 1] as IEmbedImage;
								picture.Fill.FillType = FillFormatType.None;
								Image image = Image.FromStream(imageStream);
								// The natural size converts 96-per-inch pixels to points using
								// integer arithmetic. For example, 101 pixels gives 101 * 72 / 96
								// = 75.
								imageWidth = image.Width * 72 / 96;
								imageHeight = image.Height * 72 / 96;
								GroupShape imageGroup = shapes.Parent as GroupShape;
								SlideContainer imageSlide = imageGroup.Parent as SlideContainer;
								// The width is capped at the slide width, while the height is left
								// unscaled.
								if (imageWidth > imageSlide.Parent.GetSlideSize().Size.Width)
								{
									imageWidth = imageSlide.Parent.GetSlideSize().Size.Width;
								}

								// Placement is resolved in layers, each able to overwrite the
								// last: a fixed style key, the style named by one attribute, the
								// style named by another, then direct attributes. Each centering
								// step uses the width known at that point.
								if (styles.ContainsKey(StringTable.b("", 1)) && styles[StringTable.b("", 1)] != null)
								{
									Hashtable imageStyle = styles[StringTable.b("", 1)] as Hashtable;
									if (imageStyle[StringTable.b("", 1)] != null)
									{
										string align = imageStyle[StringTable.b("", 1)].ToString();
										if (align == StringTable.b("", 1))
										{
											// For example, a 720-point slide and a 150-point image
											// give a left of 360 - 75 = 285.
											imageLeft = imageSlide.Parent.GetSlideSize().Size.Width / 2f - imageWidth / 2f;
										}
										else if (align == StringTable.b("", 1))
										{
											imageLeft = 10f;
										}
										else if (align == StringTable.b("", 1))
										{
											imageLeft = imageSlide.Parent.GetSlideSize().Size.Width - imageWidth;
										}
									}
								}

								// The attribute value is used directly as a style key, and its
								// entry must be a Hashtable.
								if (attributes[StringTable.b("", 1)] != null && styles.ContainsKey(attributes[StringTable.b("", 1)].ToString()))
								{
									Hashtable classStyle = styles[attributes[StringTable.b("", 1)].ToString()] as Hashtable;
									if (classStyle[StringTable.b("", 1)] != null)
									{
										string align = classStyle[StringTable.b("", 1)].ToString();
										if (align == StringTable.b("", 1))
										{
											imageLeft = imageSlide.Parent.GetSlideSize().Size.Width / 2f - imageWidth / 2f;
										}
										else if (align == StringTable.b("", 1))
										{
											imageLeft = 10f;
										}
										else if (align == StringTable.b("", 1))
										{
											imageLeft = imageSlide.Parent.GetSlideSize().Size.Width - imageWidth;
										}
									}
									if (classStyle[StringTable.b("", 1)] != null)
									{
										picture.Fill.SolidColor.Color = ColorTranslator.FromHtml(classStyle[StringTable.b("", 1)].ToString());
									}
									if (classStyle[StringTable.b("", 1)] != null)
									{
										imageWidth = new LengthParser(classStyle[StringTable.b("", 1)].ToString()).ParseLength();
									}
									if (classStyle[StringTable.b("", 1)] != null)
									{
										imageHeight = new LengthParser(classStyle[StringTable.b("", 1)].ToString()).ParseLength();
									}
									if (classStyle[StringTable.b("", 1)] != null)
									{
										imageTop = new LengthParser(classStyle[StringTable.b("", 1)].ToString()).ParseLength();
									}
									if (classStyle[StringTable.b("", 1)] != null)
									{
										imageLeft = new LengthParser(classStyle[StringTable.b("", 1)].ToString()).ParseLength();
									}
								}

								if (attributes[StringTable.b("", 1)] != null && styles.ContainsKey(attributes[StringTable.b("", 1)].ToString()))
								{
									Hashtable idStyle = styles[attributes[StringTable.b("", 1)].ToString()] as Hashtable;
									if (idStyle[StringTable.b("", 1)] != null)
									{
										string align = idStyle[StringTable.b("", 1)].ToString();
										if (align == StringTable.b("", 1))
										{
											picture.Left = imageSlide.Parent.GetSlideSize().Size.Width / 2f - imageWidth / 2f;
										}
										else if (align == StringTable.b("", 1))
										{
											picture.Left = 10f;
										}
										else if (align == StringTable.b("", 1))
										{
											imageLeft = imageSlide.Parent.GetSlideSize().Size.Width - imageWidth;
										}
									}
									if (idStyle[StringTable.b("", 1)] != null)
									{
										picture.Fill.SolidColor.Color = ColorTranslator.FromHtml(idStyle[StringTable.b("", 1)].ToString());
									}
									if (idStyle[StringTable.b("", 1)] != null)
									{
										imageWidth = new LengthParser(idStyle[StringTable.b("", 1)].ToString()).ParseLength();
									}
									if (idStyle[StringTable.b("", 1)] != null)
									{
										imageHeight = new LengthParser(idStyle[StringTable.b("", 1)].ToString()).ParseLength();
									}
									if (idStyle[StringTable.b("", 1)] != null)
									{
										imageLeft = new LengthParser(idStyle[StringTable.b("", 1)].ToString()).ParseLength();
									}
									if (idStyle[StringTable.b("", 1)] != null)
									{
										imageTop = new LengthParser(idStyle[StringTable.b("", 1)].ToString()).ParseLength();
									}
								}

								// Direct attributes are applied after all style layers, so they
								// take precedence over them.
								if (attributes[StringTable.b("", 1)] != null)
								{
									imageTop = new LengthParser(attributes[StringTable.b("", 1)].ToString()).ParseLength();
								}
								if (attributes[StringTable.b("", 1)] != null)
								{
									imageLeft = new LengthParser(attributes[StringTable.b("", 1)].ToString()).ParseLength();
								}
								if (attributes[StringTable.b("", 1)] != null)
								{
									imageWidth = new LengthParser(attributes[StringTable.b("", 1)].ToString()).ParseLength();
								}
								if (attributes[StringTable.b("", 1)] != null)
								{
									imageHeight = new LengthParser(attributes[StringTable.b("", 1)].ToString()).ParseLength();
								}
								if (attributes[StringTable.b("", 1)] != null)
								{
									string align = attributes[StringTable.b("", 1)].ToString();
									if (align == StringTable.b("", 1))
									{
										imageLeft = 10f;
									}
									else if (align == StringTable.b("", 1))
									{
										imageLeft = imageSlide.Parent.GetSlideSize().Size.Width / 2f - imageWidth / 2f;
									}
									else if (align == StringTable.b("", 1))
									{
										imageLeft = imageSlide.Parent.GetSlideSize().Size.Width - imageWidth;
									}
								}

								// All four bounds are written at the end, replacing the
								// placeholder rectangle used when the image was appended.
								picture.Top = imageTop;
								picture.Left = imageLeft;
								picture.Width = imageWidth;
								picture.Height = imageHeight;
							}
							else if (attributes[StringTable.b("", 1)] != null && (string)attributes[StringTable.b("", 1)] != "")
							{
								// When no image stream could be opened, the element is re-entered
								// as the tag named by another attribute, through the
								// three-argument StartElement overload.
								StartElement(depth, (string)attributes[StringTable.b("", 1)], styles);
							}
						}
						else if (attributes[StringTable.b("", 1)] != null)
						{
							StartElement(depth, (string)attributes[StringTable.b("", 1)], styles);
						}
						break;
					}
					case 23:
					{
						string audioPath = (string)attributes[StringTable.b("", 1)];
						if (audioPath != null && audioPath != "")
						{
							// The audio stream comes only from File.OpenRead. A failure is
							// discarded, the stream stays null, and no shape is added.
							Stream audioStream = null;
							try
							{
								audioStream = File.OpenRead(audioPath);
							}
							catch (Exception)
							{
							}
							float audioTop = 50f;
							if (shapes.Count > 0)
							{
								audioTop = shapes[shapes.Count - 1].Top + shapes[shapes.Count - 1].Height + 10f;
							}
							float audioLeft = 10f;
							// The audio shape defaults to a 20 by 20 box, unless size attributes
							// give other values.
							float audioWidth = 20f;
							float audioHeight = 20f;
							if (attributes[StringTable.b("", 1)] != null)
							{
								audioWidth = new LengthParser(attributes[StringTable.b("", 1)].ToString()).ParseLength();
							}
							if (attributes[StringTable.b("", 1)] != null)
							{
								audioHeight = new LengthParser(attributes[StringTable.b("", 1)].ToString()).ParseLength();
							}
							RectangleF audioBounds = new RectangleF(audioLeft, audioTop, audioWidth, audioHeight);
							GroupShape audioGroup = shapes.Parent as GroupShape;
							SlideContainer audioSlide = audioGroup.Parent as SlideContainer;
							if (audioStream != null)
							{
								shapes.AppendAudioMedia(audioStream, audioBounds);
								AudioShape2 audio = shapes[shapes.Count - 1] as AudioShape2;

								if (styles.ContainsKey(StringTable.b("", 1)) && styles[StringTable.b("", 1)] != null)
								{
									Hashtable audioStyle = styles[StringTable.b("", 1)] as Hashtable;
									if (audioStyle[StringTable.b("", 1)] != null)
									{
										string align = audioStyle[StringTable.b("", 1)].ToString();
										if (align == StringTable.b("", 1))
										{
											// Centering here uses the appended shape's current
											// width, not audioWidth.
											audioLeft = audioSlide.Parent.GetSlideSize().Size.Width / 2f - audio.Width / 2f;
										}
										else if (align == StringTable.b("", 1))
										{
											audioLeft = 10f;
										}
										else if (align == StringTable.b("", 1))
										{
											audioLeft = audioSlide.Parent.GetSlideSize().Size.Width - audioWidth;
										}
									}
								}

								if (attributes[StringTable.b("", 1)] != null && styles.ContainsKey(attributes[StringTable.b("", 1)].ToString()))
								{
									Hashtable classStyle = styles[attributes[StringTable.b("", 1)].ToString()] as Hashtable;
									if (classStyle[StringTable.b("", 1)] != null)
									{
										string align = classStyle[StringTable.b("", 1)].ToString();
										if (align == StringTable.b("", 1))
										{
											audioLeft = audioSlide.Parent.GetSlideSize().Size.Width / 2f - audio.Width / 2f;
										}
										else if (align == StringTable.b("", 1))
										{
											audioLeft = 10f;
										}
										else if (align == StringTable.b("", 1))
										{
											audioLeft = audioSlide.Parent.GetSlideSize().Size.Width - audioWidth;
										}
									}
									if (classStyle[StringTable.b("", 1)] != null)
									{
										audioWidth = new LengthParser(classStyle[StringTable.b("", 1)].ToString()).ParseLength();
									}
									if (classStyle[StringTable.b("", 1)] != null)
									{
										audioHeight = new LengthParser(classStyle[StringTable.b("", 1)].ToString()).ParseLength();
									}
									if (classStyle[StringTable.b("", 1)] != null)
									{
										audioLeft = new LengthParser(classStyle[StringTable.b("", 1)].ToString()).ParseLength();
									}
									if (classStyle[StringTable.b("", 1)] != null)
									{
										audioTop = new LengthParser(classStyle[StringTable.b("", 1)].ToString()).ParseLength();
									}
								}

								// The second attribute-named style can override the width, height,
								// left and top from the first one.
								if (attributes[StringTable.b("", 1)] != null && styles.ContainsKey(attributes[StringTable.b("", 1)].ToString()))
								{
									Hashtable idStyle = styles[attributes[StringTable.b("", 1)].ToString()] as Hashtable;
									if (idStyle[StringTable.b("", 1)] != null)
									{
										audioWidth = new LengthParser(idStyle[StringTable.b("", 1)].ToString()).ParseLength();
									}
									if (idStyle[StringTable.b("", 1)] != null)
									{
										audioHeight = new LengthParser(idStyle[StringTable.b("", 1)].ToString()).ParseLength();
									}
									if (idStyle[StringTable.b("", 1)] != null)
									{
										audioLeft = new LengthParser(idStyle[StringTable.b("", 1)].ToString()).ParseLength();
									}
									if (idStyle[StringTable.b("", 1)] != null)
									{
										audioTop = new LengthParser(idStyle[StringTable.b("", 1)].ToString()).ParseLength();
									}
								}

								if (attributes[StringTable.b("", 1)] != null)
								{
									audioTop = new LengthParser(attributes[StringTable.b("", 1)].ToString()).ParseLength();
								}
								if (attributes[StringTable.b("", 1)] != null)
								{
									audioLeft = new LengthParser(attributes[StringTable.b("", 1)].ToString()).ParseLength();
								}
								if (attributes[StringTable.b("", 1)] != null)
								{
									audioWidth = new LengthParser(attributes[StringTable.b("", 1)].ToString()).ParseLength();
								}
								if (attributes[StringTable.b("", 1)] != null)
								{
									audioHeight = new LengthParser(attributes[StringTable.b("", 1)].ToString()).ParseLength();
								}
								if (attributes[StringTable.b("", 1)] != null)
								{
									string align = attributes[StringTable.b("", 1)].ToString();
									if (align == StringTable.b("", 1))
									{
										audioLeft = 10f;
									}
									else if (align == StringTable.b("", 1))
									{
										audioLeft = audioSlide.Parent.GetSlideSize().Size.Width / 2f - audioWidth / 2f;
									}
									else if (align == StringTable.b("", 1))
									{
										audioLeft = audioSlide.Parent.GetSlideSize().Size.Width - audioWidth;
									}
								}

								// The final bounds overwrite those passed to AppendAudioMedia.
								audio.Top = audioTop;
								audio.Left = audioLeft;
								audio.Width = audioWidth;
								audio.Height = audioHeight;
							}
						}
						break;
					}
					case 24:
					{
						string videoPath = (string)attributes[StringTable.b("", 1)];
						// Video is added from the absolute form of the path given by
						// Path.GetFullPath. It is appended without opening the file here, so
						// whatever AppendVideoMedia does with a missing file applies.
						if (videoPath != null && videoPath.Trim() != "")
						{
							float videoTop = 50f;
							if (shapes.Count > 0)
							{
								videoTop = shapes[shapes.Count - 1].Top + shapes[shapes.Count - 1].Height + 10f;
							}
							float videoWidth = 20f;
							float videoHeight = 20f;
							float videoLeft = 10f;
							if (attributes[StringTable.b("", 1)] != null)
							{
								videoWidth = new LengthParser(attributes[StringTable.b("", 1)].ToString()).ParseLength();
							}
							if (attributes[StringTable.b("", 1)] != null)
							{
								videoHeight = new LengthParser(attributes[StringTable.b("", 1)].ToString()).ParseLength();
							}
							// The initial bounds use a fixed left of 10; the layers below can then
							// change the position and size.
							RectangleF videoBounds = new RectangleF(10f, videoTop, videoWidth, videoHeight);
							shapes.AppendVideoMedia(Path.GetFullPath(videoPath), videoBounds);
							MediaShape video = shapes[shapes.Count - 1] as MediaShape;
							GroupShape videoGroup = shapes.Parent as GroupShape;
							SlideContainer videoSlide = videoGroup.Parent as SlideContainer;

							if (styles.ContainsKey(StringTable.b("", 1)) && styles[StringTable.b("", 1)] != null)
							{
								Hashtable videoStyle = styles[StringTable.b("", 1)] as Hashtable;
								if (videoStyle[StringTable.b("", 1)] != null)
								{
									string align = videoStyle[StringTable.b("", 1)].ToString();
									if (align == StringTable.b("", 1))
									{
										videoLeft = videoSlide.Parent.GetSlideSize().Size.Width / 2f - video.Width / 2f;
									}
									else if (align == StringTable.b("", 1))
									{
										videoLeft = 10f;
									}
									else if (align == StringTable.b("", 1))
									{
										videoLeft = videoSlide.Parent.GetSlideSize().Size.Width - videoWidth;
									}
								}
							}

							if (attributes[StringTable.b("", 1)] != null && styles.ContainsKey(attributes[StringTable.b("", 1)].ToString()))
							{
								Hashtable classStyle = styles[attributes[StringTable.b("", 1)].ToString()] as Hashtable;
								if (classStyle[StringTable.b("", 1)] != null)
								{
									string align = classStyle[StringTable.b("", 1)].ToString();
									if (align == StringTable.b("", 1))
									{
										videoLeft = videoSlide.Parent.GetSlideSize().Size.Width / 2f - video.Width / 2f;
									}
									else if (align == StringTable.b("", 1))
									{
										videoLeft = 10f;
									}
									else if (align == StringTable.b("", 1))
									{
										videoLeft = videoSlide.Parent.GetSlideSize().Size.Width - videoWidth;
									}
								}
								if (classStyle[StringTable.b("", 1)] != null)
								{
									videoWidth = new LengthParser(classStyle[StringTable.b("", 1)].ToString()).ParseLength();
								}
								if (classStyle[StringTable.b("", 1)] != null)
								{
									videoHeight = new LengthParser(classStyle[StringTable.b("", 1)].ToString()).ParseLength();
								}
								if (classStyle[StringTable.b("", 1)] != null)
								{
									videoLeft = new LengthParser(classStyle[StringTable.b("", 1)].ToString()).ParseLength();
								}
								if (classStyle[StringTable.b("", 1)] != null)
								{
									videoTop = new LengthParser(classStyle[StringTable.b("", 1)].ToString()).ParseLength();
								}
							}

							if (attributes[StringTable.b("", 1)] != null && styles.ContainsKey(attributes[StringTable.b("", 1)].ToString()))
							{
								Hashtable idStyle = styles[attributes[StringTable.b("", 1)].ToString()] as Hashtable;
								if (idStyle[StringTable.b("", 1)] != null)
								{
									string align = idStyle[StringTable.b("", 1)].ToString();
									if (align == StringTable.b("", 1))
									{
										video.Left = videoSlide.Parent.GetSlideSize().Size.Width / 2f - video.Width / 2f;
									}
									else if (align == StringTable.b("", 1))
									{
										video.Left = 10f;
									}
									else if (align == StringTable.b("", 1))
									{
										videoLeft = videoSlide.Parent.GetSlideSize().Size.Width - videoWidth;
									}
								}
								if (idStyle[StringTable.b("", 1)] != null)
								{
									videoWidth = new LengthParser(idStyle[StringTable.b("", 1)].ToString()).ParseLength();
								}
								if (idStyle[StringTable.b("", 1)] != null)
								{
									videoHeight = new LengthParser(idStyle[StringTable.b("", 1)].ToString()).ParseLength();
								}
								if (idStyle[StringTable.b("", 1)] != null)
								{
									videoLeft = new LengthParser(idStyle[StringTable.b("", 1)].ToString()).ParseLength();
								}
								if (idStyle[StringTable.b("", 1)] != null)
								{
									videoTop = new LengthParser(idStyle[StringTable.b("", 1)].ToString()).ParseLength();
								}
							}

							if (attributes[StringTable.b("", 1)] != null)
							{
								videoTop = new LengthParser(attributes[StringTable.b("", 1)].ToString()).ParseLength();
							}
							if (attributes[StringTable.b("", 1)] != null)
							{
								videoLeft = new LengthParser(attributes[StringTable.b("", 1)].ToString()).ParseLength();
							}
							if (attributes[StringTable.b("", 1)] != null)
							{
								videoWidth = new LengthParser(attributes[StringTable.b("", 1)].ToString()).ParseLength();
							}
							if (attributes[StringTable.b("", 1)] != null)
							{
								videoHeight = new LengthParser(attributes[StringTable.b("", 1)].ToString()).ParseLength();
							}
							if (attributes[StringTable.b("", 1)] != null)
							{
								string align = attributes[StringTable.b("", 1)].ToString();
								if (align == StringTable.b("", 1))
								{
									videoLeft = 10f;
								}
								else if (align == StringTable.b("", 1))
								{
									videoLeft = videoSlide.Parent.GetSlideSize().Size.Width / 2f - videoWidth / 2f;
								}
								else if (align == StringTable.b("", 1))
								{
									videoLeft = videoSlide.Parent.GetSlideSize().Size.Width - videoWidth;
								}
							}

							// The final assignments replace the bounds used when the video was
							// appended.
							video.Top = videoTop;
							video.Left = videoLeft;
							video.Width = videoWidth;
							video.Height = videoHeight;
						}
						break;
					}
					default:
						break;
				}
			}
		}

		// ApplyRunStyle fills inherited from the chain for this tag. It runs after the tag switch,
		// so those values reach the state through the merge.
		ParagraphUtil.ApplyRunStyle(chain, inherited, tagName);
		// The height before the merge is saved. If the merge leaves exactly 18 where the height
		// was different, the saved height is restored. For example, 24 stays 24 instead of
		// becoming 18, while a height that was already 18 is kept.
		float previousHeight = currentState.RangeProperties.FontHeight;
		currentState.RangeProperties.Merge(inherited);
		if (previousHeight != 18f && currentState.RangeProperties.FontHeight == 18f)
		{
			currentState.RangeProperties.FontHeight = previousHeight;
		}
		currentState.TagName = tagName;

		// Margin, spacing before, spacing after, line height and target each try style names first
		// and attribute names after. An empty result leaves the state's value unchanged.
		string margin = GetStyle(chain, StringTable.b("", 1));
		if (margin == "")
			margin = GetAttribute(attributes, StringTable.b("", 1));
		if (margin == "")
			margin = GetStyle(chain, StringTable.b("", 1));
		if (margin == "")
			margin = GetAttribute(attributes, StringTable.b("", 1));
		if (margin != "")
		{
			currentState.Margin = new LengthParser(margin).ParseLength();
		}

		string spacingBefore = GetStyle(chain, StringTable.b("", 1));
		if (spacingBefore == "")
			spacingBefore = GetAttribute(attributes, StringTable.b("", 1));
		if (spacingBefore == "")
			spacingBefore = GetStyle(chain, StringTable.b("", 1));
		if (spacingBefore == "")
			spacingBefore = GetAttribute(attributes, StringTable.b("", 1));
		if (spacingBefore != "")
		{
			currentState.SpacingBefore = new LengthParser(spacingBefore).ParseLength();
		}

		string spacingAfter = GetStyle(chain, StringTable.b("", 1));
		if (spacingAfter == "")
			spacingAfter = GetAttribute(attributes, StringTable.b("", 1));
		if (spacingAfter != "")
		{
			currentState.SpacingAfter = new LengthParser(spacingAfter).ParseLength();
		}

		string lineHeight = GetStyle(chain, StringTable.b("", 1));
		if (lineHeight == "")
			lineHeight = GetAttribute(attributes, StringTable.b("", 1));
		if (lineHeight != "")
		{
			// A line height resolved here overwrites the line spacing set earlier in the method.
			currentState.LineSpacing = new LengthParser(lineHeight).ParseLength();
		}

		string target = GetStyle(chain, StringTable.b("", 1));
		if (target == "")
			target = GetAttribute(attributes, StringTable.b("", 1));
		if (target == "")
			target = GetStyle(chain, StringTable.b("", 1));
		if (target == "")
			target = GetAttribute(attributes, StringTable.b("", 1));
		if (target != "")
		{
			// The target is stored as text on the state and is not parsed here.
			currentState.Target = target;
		}
	}
}
