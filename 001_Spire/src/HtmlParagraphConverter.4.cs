/*
 * Handles the opening of a formatting group while building text paragraphs. The outgoing
 * ConverterState is saved, a frame for the group's name and properties is pushed, and a new state
 * is built from the old one. A lookup chain resolved over all pushed frames then drives changes
 * that depend on the group name: run formatting on ahab, list and bullet settings on ahac or on
 * the last paragraph, and inserted runs. Paragraph-starting groups append a new TextParagraph, and
 * every call ends by merging the chain's default run properties into the state.
 */
#region Using Directives

using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using System;
using System.Collections;
using System.IO;

#endregion

internal partial class HtmlParagraphConverter : ConverterBase
{
	/// <summary>
	/// contextFrames and frameOwners each gain one entry per call, so they stay aligned by index.
	/// The chain is resolved only after this group's frame is pushed, so its lookups include this
	/// group's own properties.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(string groupName, IDictionary properties)
	{
		this.pendingRuns.Add(this.currentState);
		this.contextFrames.Add(new AttributeParser.ParseFrame(groupName, properties));
		this.frameOwners.Add(null);
		this.currentState = new ConverterState(this.currentState);
		AttributeParser.LookupChain chain = this.agzy.ResolveChain(this.contextFrames, this.frameOwners);
		string text = "";
		string tag = groupName;
		bool startsParagraph = false;

		if (tag == "" || tag == "")
		{
			this.currentState.ahab.IsItalic = TriState.True;
		}
		else if (tag == "" || tag == "")
		{
			this.currentState.ahab.IsBold = TriState.True;
		}
		else if (tag == "_")
		{
			this.currentState.ahab.TextUnderlineType = TextUnderlineType.Single;
		}
		else if (tag == "scaps")
		{
			text = (string)properties[""];
			if (text != null && text.Trim() != "")
			{
				LengthParser sizeParser = new LengthParser(text);
				sizeParser.azrm();
				// After azrm, azrn is compared with '-' or '+': a signed value takes bounds -2..4
				// with offset +2, an unsigned one bounds 1..7 with offset -1, so each bound pair
				// maps onto agzz[0] through agzz[6]. For example, an unsigned 3 rounds to 3 and,
				// if aeqe leaves it unchanged, selects agzz[2]; azri is given NaN and a NaN result
				// leaves the size unchanged.
				if (sizeParser.azrn() == '-' || sizeParser.azrn() == '+')
				{
					float num = sizeParser.azri(float.NaN);
					if (!float.IsNaN(num))
					{
						this.currentState.ahab.FontHeight = HtmlParagraphConverter.agzz[(int)ErrorLogger.aeqe((double)Math.Round((double)num), -2.0, 4.0) + 2];
					}
				}
				else
				{
					float num = sizeParser.azri(float.NaN);
					if (!float.IsNaN(num))
					{
						this.currentState.ahab.FontHeight = HtmlParagraphConverter.agzz[(int)ErrorLogger.aeqe((double)Math.Round((double)num), 1.0, 7.0) - 1];
					}
				}
			}

			text = (string)properties[""];
			if (text != null && text != "")
			{
				// One TextFont instance is assigned to the complex-script, East Asian and Latin
				// font properties alike.
				this.currentState.ahab.ComplexScriptFont = (this.currentState.ahab.EastAsianFont = (this.currentState.ahab.LatinFont = new TextFont(text)));
			}

			text = (string)properties[""];
			if (text != null && text.Trim() != "")
			{
				LengthParser colorParser = new LengthParser(text);
				// azre writes into the fill's SolidColor; the fill becomes Solid only when the
				// resulting ColorTypePptx is not None, so text that yields no color leaves the
				// fill type as it was.
				colorParser.azre(this.currentState.ahab.Fill.SolidColor);
				if (this.currentState.ahab.Fill.SolidColor.ColorTypePptx != ColorKind.None)
				{
					this.currentState.ahab.Fill.FillType = FillFormatType.Solid;
				}
			}
		}
		else if (tag == "")
		{
			text = (string)properties[""];
			if (text != null && text.Trim() != "")
			{
				this.currentState.ahab.Click = new ClickHyperlink(text);
			}
		}
		else if (tag == "tab")
		{
			TextParagraph last = this.paragraphs[this.paragraphs.Count - 1];
			if (last.TextRanges.Count - 1 > 0 && last.TextRanges[last.TextRanges.Count - 1].Format.cid(this.currentState.ahab))
			{
				TextRange lastRange = last.TextRanges[last.TextRanges.Count - 1];
				lastRange.TextInternal = lastRange.TextInternal + '\u000b';
			}
			else
			{
				TextRange textRange = new TextRange(this.currentState.ahab);
				textRange.Text = "";
				last.TextRanges.Append(textRange);
			}
		}
		else if (tag == "-")
		{
			this.currentState.ahab.TextStrikethroughType = TextStrikethroughType.Single;
		}
		else if (tag == "ai")
		{
			this.currentState.ahac.Level += 1;
			this.currentState.ahac.TextTextBulletType = TextBulletType.Numbered;
			this.currentState.ahac.NumberedBulletStyle = NumberedBulletStyle.BulletArabicPeriod;
			short num3 = 1;
			if (properties[""] != null)
			{
				// short.Parse throws on text that is not a number or is outside the short range;
				// when the property is absent, numbering starts at 1.
				num3 = short.Parse((string)properties[""]);
			}
			this.currentState.ahac.NumberedBulletStartWith = num3;
			startsParagraph = true;
		}
		else if (tag == "")
		{
			this.currentState.ahac.Level += 1;
			this.currentState.ahac.TextTextBulletType = TextBulletType.Symbol;
			this.currentState.ahac.BulletChar = '•';
			startsParagraph = true;
		}
		else if (tag == "")
		{
			// The list type read from the chain decides between a tab indent, a symbol bullet and
			// a numbered bullet on the last paragraph.
			if (CaseInsensitiveComparer.DefaultInvariant.Compare(chain.Item(""), "") == 0)
			{
				this.currentState.ahag = true;
			}

			string listType = chain.Item("");
			if (listType == null)
			{
				if (chain.ContainsKey(""))
				{
					// With no list type, a count above zero inserts that many tab characters, for
					// example 3 gives "\t\t\t". ahae is set whether or not the count is positive.
					int tabCount = new LengthParser(chain.Item("")).azri(-1);
					if (tabCount > 0)
					{
						this.__n5feceb66ffc86f38d952786c(new string('\t', tabCount));
					}
					this.currentState.ahae = true;
				}
			}
			else
			{
				this.currentState.ahae = true;
				if (CaseInsensitiveComparer.DefaultInvariant.Compare(listType, "") == 0)
				{
					this.currentState.ahaf = true;
					this.paragraphs[this.paragraphs.Count - 1].ParagraphProperties.TextTextBulletType = TextBulletType.Symbol;
					if (chain.ContainsKey(""))
					{
						string[] bulletFonts = ParagraphUtil.pyj(chain, "");
						if (bulletFonts != null && bulletFonts.Length > 0)
						{
							this.paragraphs[this.paragraphs.Count - 1].ParagraphProperties.IsBulletInheritFont = TriState.True;
							this.paragraphs[this.paragraphs.Count - 1].ParagraphProperties.BulletFont = new TextFont(bulletFonts[0]);
						}
					}
				}
				else if (listType.ToLower().StartsWith("") || listType.ToLower().StartsWith(""))
				{
					int prefixLength = "".Length;
					// The first number read becomes the bullet style and the second the start
					// value. When azrn reports a backslash, azrl is called once more before the
					// second number is read.
					LengthParser listParser = new LengthParser(listType, prefixLength, listType.Length - 1 - prefixLength);
					int bulletStyle = listParser.azri(-1);
					listParser.azrm();
					if (listParser.azrn() == '\\')
					{
						listParser.azrl();
					}
					listParser.azrl();
					int startWith = listParser.azri(-1);
					// Both reads default to -1, so numbering is applied only when both numbers
					// were found. The style number is cast straight to NumberedBulletStyle.
					if (bulletStyle >= 0 && startWith >= 0)
					{
						TextParagraph last = this.paragraphs[this.paragraphs.Count - 1];
						last.ParagraphProperties.TextTextBulletType = TextBulletType.Numbered;
						last.ParagraphProperties.NumberedBulletStyle = (NumberedBulletStyle)bulletStyle;
						last.ParagraphProperties.NumberedBulletStartWith = (short)startWith;
					}

					if (chain.ContainsKey(""))
					{
						string[] bulletFonts = ParagraphUtil.pyj(chain, "");
						if (bulletFonts != null && bulletFonts.Length > 0)
						{
							this.paragraphs[this.paragraphs.Count - 1].ParagraphProperties.IsBulletInheritFont = TriState.True;
							this.paragraphs[this.paragraphs.Count - 1].ParagraphProperties.BulletFont = new TextFont(bulletFonts[0]);
						}
					}
				}
			}
		}
		else if (tag == "" || tag == "" || tag == "" || tag == "" || tag == "" || tag == "" || tag == ""
			|| tag == "" || tag == "" || tag == "" || tag == "" || tag == "" || tag == "")
		{
			startsParagraph = true;
		}
		else if (tag == "")
		{
			TextParagraph textParagraph = this.paragraphs[this.paragraphs.Count - 1];
			string path = (string)properties["imgPath"];
			// A picture bullet is tried only while the last paragraph has no ranges yet and
			// imgPath is not blank. Any exception while opening or adding the image is caught, and
			// the first character of "pict", if present, becomes a symbol bullet instead.
			if (textParagraph.TextRanges.Count == 0 && path != null && path.Trim() != "")
			{
				string str = this.options.__n5feceb66ffc86f38d952786c(this.basePath, path);
				try
				{
					Stream stream = File.OpenRead(str);
					if (stream != null)
					{
						BitmapSource embedImage = ((IActivePresentation)this.paragraphs).Presentation.ccb.akis().Append(stream) as BitmapSource;
						textParagraph.ParagraphProperties.BulletPicture.EmbedImage = embedImage;
						textParagraph.ParagraphProperties.TextTextBulletType = TextBulletType.Picture;
					}
					else if (properties["pict"] != null && (string)properties["pict"] != "")
					{
						textParagraph.ParagraphProperties.TextTextBulletType = TextBulletType.Symbol;
						textParagraph.ParagraphProperties.BulletChar = ((string)properties["pict"])[0];
					}
				}
				catch
				{
					if (properties["pict"] != null && (string)properties["pict"] != "")
					{
						textParagraph.ParagraphProperties.TextTextBulletType = TextBulletType.Symbol;
						textParagraph.ParagraphProperties.BulletChar = ((string)properties["pict"])[0];
					}
				}
			}
			else if (properties[""] != null)
			{
				this.__n5feceb66ffc86f38d952786c((string)properties[""]);
			}
		}

		if (startsParagraph)
		{
			TextParagraphProperties textParagraphProperties = this.currentState.ahac;
			ParagraphUtil.pyj(chain, textParagraphProperties, 1024f);
			string levelText = (string)properties[""];
			// A value such as "o3" sets Level to 3, but only for levels 1 through 7 and when azrk
			// reports 0 after the number.
			if (levelText != null && levelText != "" && (levelText[0] == 'O' || levelText[0] == 'o'))
			{
				LengthParser levelParser = new LengthParser(levelText, 1, levelText.Length - 1);
				int level = levelParser.azri(-1);
				if (level > 0 && level < 8 && levelParser.azrk() == 0)
				{
					textParagraphProperties.Level = (short)level;
				}
			}
			this.currentState.ahac.clo(textParagraphProperties);
			this.currentState.ahad = true;
			this.paragraphs.Append(new TextParagraph(this.currentState.ahac));

			// Some paragraph-starting groups also make the run format bold for the new paragraph.
			if (tag == "" || tag == "" || tag == "" || tag == "" || tag == "" || tag == "")
			{
				this.currentState.ahab.IsBold = TriState.True;
			}
		}

		DefaultTextRangeProperties defaultTextRangeProperties = new DefaultTextRangeProperties();
		ParagraphUtil.pyj(chain, defaultTextRangeProperties, groupName);
		// The font height is captured before cig merges the chain's defaults. If it was a real
		// size other than 18 and the defaults report exactly 18, it is put back, so an earlier
		// size such as 24 is not replaced by 18.
		float fontHeight = this.currentState.ahab.FontHeight;
		this.currentState.ahab.cig(defaultTextRangeProperties);
		if (!float.IsNaN(fontHeight) && fontHeight != 18f && defaultTextRangeProperties.FontHeight == 18f)
		{
			this.currentState.ahab.FontHeight = fontHeight;
		}

		if (chain.Item("") != null)
		{
			this.currentState.aham = chain.Item("").ToString();
		}
	}

	/// <summary>
	/// Returns the chain value trimmed, or the same fallback literal when the value is null or
	/// trims to nothing; Item is looked up as many as three times.
	/// </summary>
	private string GetTrimmedValue(AttributeParser.LookupChain chain, string key)
	{
		if (chain.Item(key) == null)
		{
			return "";
		}
		if (chain.Item(key).ToString().Trim() != "")
		{
			return chain.Item(key).ToString().Trim();
		}
		return "";
	}
}
