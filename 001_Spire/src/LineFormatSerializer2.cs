internal partial class LineFormatSerializer2 : ElementReaderBase {
	/// <summary>
	/// Reads the element's attributes first and then walks its direct children one by one. Each
	/// known child name either builds a child node into currentElement or fills styleRecord or
	/// extensionRecord. Any other child is skipped whole. The method returns at the matching end
	/// tag or when the reader runs out of input.
	/// </summary>
	protected override void ReadElement(System.Xml.XmlReader reader)
	{
		// Set after reader.Skip(), which already leaves the reader on the next node. While it is
		// true, the loop must not call Read again, or that node would be passed over.
		bool flag = false;
		string text;
		int value;
		// Saved before the loop because the reader moves on. The saved name is how the loop spots
		// this element's own end tag and tells it apart from the end tags of children.
		string localName = reader.LocalName;
		// ReadAttributes ends with MoveToElement. That matters here, because IsEmptyElement only
		// gives a real answer when the reader is on the element itself, not on one of its
		// attributes.
		ReadAttributes(reader);
		// A self-closing element has no children and no end tag, so the loop below would read past
		// it into the sibling nodes.
		if (reader.IsEmptyElement)
		{
			return;
		}
		while (true)
		{
			// Reads the next node unless a Skip already moved there. The EOF test still forces a
			// Read once input is used up, and that Read returns false and ends the method. Example
			// with <x><u/><b/></x>: at <u/>, Skip lands on <b>, flag is true, and the next pass
			// handles <b> with no extra Read.
			if (!flag || reader.EOF)
			{
				if (!reader.Read())
				{
					return;
				}
			}
			// Only the end tag with this element's own local name stops the loop. Other end tags,
			// text and whitespace fall through to the node-type check below.
			if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == localName)
			{
				return;
			}
			// Cleared here, so a Skip done on an earlier pass has no effect on later ones.
			flag = false;
			// Text, comments, whitespace and similar nodes are ignored. The loop reads on from
			// them without skipping.
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				continue;
			}
			text = reader.LocalName;
			if (text != null)
			{
				// The name table is built once, on first use, and kept in the static
				// NameLookup.ReadKeys. Every later instance uses it from there.
				if (NameLookup.ReadKeys == null)
				{
					System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(43);
					dictionary.Add("a", 0);
					dictionary.Add("am", 1);
					dictionary.Add("b", 2);
					dictionary.Add("bbs", 3);
					dictionary.Add("be", 4);
					dictionary.Add("blk", 5);
					dictionary.Add("blue", 6);
					dictionary.Add("bs", 7);
					dictionary.Add("c", 8);
					dictionary.Add("cd", 9);
					dictionary.Add("chg", 10);
					dictionary.Add("cl", 11);
					dictionary.Add("col", 12);
					dictionary.Add("cut", 13);
					dictionary.Add("d", 14);
					dictionary.Add("dir", 15);
					dictionary.Add("e", 16);
					dictionary.Add("emu", 17);
					dictionary.Add("eq", 18);
					dictionary.Add("fld", 19);
					dictionary.Add("fo", 20);
					dictionary.Add("geo", 21);
					dictionary.Add("green", 22);
					dictionary.Add("h", 23);
					dictionary.Add("hali", 24);
					dictionary.Add("i", 25);
					dictionary.Add("ia", 26);
					dictionary.Add("iu", 27);
					dictionary.Add("l", 28);
					dictionary.Add("land", 29);
					dictionary.Add("let", 30);
					dictionary.Add("lf", 31);
					dictionary.Add("left", 32);
					dictionary.Add("ls", 33);
					dictionary.Add("max", 34);
					dictionary.Add("max", 35);
					dictionary.Add("max", 36);
					dictionary.Add("min", 37);
					dictionary.Add("mir", 38);
					dictionary.Add("mod", 39);
					dictionary.Add("op", 40);
					dictionary.Add("pad", 41);
					dictionary.Add("pf", 42);
					NameLookup.ReadKeys = dictionary;
				}
				// A name missing from the table falls through to the Skip at the end of the loop,
				// so unknown children are dropped without error.
				if (NameLookup.ReadKeys.TryGetValue(text, out value))
				{
					// Each table value picks the node type to build from the reader. Several names
					// share one type: for example "a", "am", "be", "d", "iu" and "l" all build a
					// ListNode. Each match replaces whatever currentElement held before.
					switch (value)
					{
					case 0:
						currentElement = ChildHolder.CreateChild<ListNode>("land", new ListNode(reader));
						break;
					case 1:
						currentElement = ChildHolder.CreateChild<ListNode>("land", new ListNode(reader));
						break;
					case 2:
						currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader(reader));
						break;
					case 3:
						currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader(reader));
						break;
					case 4:
						currentElement = ChildHolder.CreateChild<ListNode>("land", new ListNode(reader));
						break;
					case 5:
						currentElement = ChildHolder.CreateChild<FillNode>("land", new FillNode(reader));
						break;
					case 6:
						currentElement = ChildHolder.CreateChild<GlowNode>("land", new GlowNode(reader));
						break;
					case 7:
						currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader(reader));
						break;
					case 8:
						currentElement = ChildHolder.CreateChild<GlowNode>("land", new GlowNode(reader));
						break;
					case 9:
						currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader(reader));
						break;
					case 10:
						currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader(reader));
						break;
					case 11:
						currentElement = ChildHolder.CreateChild<FillNode>("land", new FillNode(reader));
						break;
					case 12:
						currentElement = ChildHolder.CreateChild<SpacingNode>("land", new SpacingNode(reader));
						break;
					case 13:
						currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader(reader));
						break;
					case 14:
						currentElement = ChildHolder.CreateChild<ListNode>("land", new ListNode(reader));
						break;
					case 15:
						currentElement = ChildHolder.CreateChild<ShadowNode>("land", new ShadowNode(reader));
						break;
					case 16:
						currentElement = ChildHolder.CreateChild<TabNode>("land", new TabNode(reader));
						break;
					case 17:
						currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader(reader));
						break;
					case 18:
						currentElement = ChildHolder.CreateChild<BulletNode>("land", new BulletNode(reader));
						break;
					case 19:
						currentElement = ChildHolder.CreateChild<SpacingNode>("land", new SpacingNode(reader));
						break;
					case 20:
						currentElement = ChildHolder.CreateChild<IndentNode>("land", new IndentNode(reader));
						break;
					case 21:
						currentElement = ChildHolder.CreateChild<SpacingNode>("land", new SpacingNode(reader));
						break;
					case 22:
						currentElement = ChildHolder.CreateChild<ColorNode>("land", new ColorNode(reader));
						break;
					case 23:
						currentElement = ChildHolder.CreateChild<ColorNode>("land", new ColorNode(reader));
						break;
					case 24:
						currentElement = ChildHolder.CreateChild<OutlineNode>("land", new OutlineNode(reader));
						break;
					case 25:
						currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader(reader));
						break;
					case 26:
						currentElement = ChildHolder.CreateChild<GradientNode>("land", new GradientNode(reader));
						break;
					case 27:
						currentElement = ChildHolder.CreateChild<ListNode>("land", new ListNode(reader));
						break;
					case 28:
						currentElement = ChildHolder.CreateChild<ListNode>("land", new ListNode(reader));
						break;
					case 29:
						currentElement = ChildHolder.CreateChild<ColorNode>("land", new ColorNode(reader));
						break;
					case 30:
						currentElement = ChildHolder.CreateChild<ColorNode>("land", new ColorNode(reader));
						break;
					case 31:
						currentElement = ChildHolder.CreateChild<ColorNode>("land", new ColorNode(reader));
						break;
					case 32:
						currentElement = ChildHolder.CreateChild<SpacingNode>("land", new SpacingNode(reader));
						break;
					case 33:
						currentElement = ChildHolder.CreateChild<PictureNode>("land", new PictureNode(reader));
						break;
					case 34:
						currentElement = ChildHolder.CreateChild<IndentNode>("land", new IndentNode(reader));
						break;
					case 35:
						currentElement = ChildHolder.CreateChild<EffectNode3>("land", new EffectNode3(reader));
						break;
					case 36:
						currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader(reader));
						break;
					case 37:
						currentElement = ChildHolder.CreateChild<LinkNode>("land", new LinkNode(reader));
						break;
					case 38:
						currentElement = ChildHolder.CreateChild<BorderNode>("land", new BorderNode(reader));
						break;
					case 39:
						currentElement = ChildHolder.CreateChild<BulletNode>("land", new BulletNode(reader));
						break;
					case 40:
						currentElement = ChildHolder.CreateChild<ReflectionNode>("land", new ReflectionNode(reader));
						break;
					// Value 41 goes to its own styleRecord field and not to currentElement, so it
					// can sit alongside whatever child node was read.
					case 41:
						styleRecord = new StyleRecord(reader);
						break;
					// Value 42 likewise fills extensionRecord, which is separate from the child
					// node.
					case 42:
						extensionRecord = new ExtensionRecord(reader);
						break;
					default:
						reader.Skip();
						flag = true;
						break;
					}
					// A matched child was handed to a constructor that takes the reader. flag
					// stays false, so the next pass moves on with Read.
					continue;
				}
			}
			// Unknown or unmatched elements are skipped with all their content. flag tells the
			// next pass it is already on the following node.
			reader.Skip();
			flag = true;
		}
	}
	/// <summary>
	/// Copies the known attributes into fields. Each name is taken through GetAttributeName, and
	/// names it returns as null are ignored, as are all other names.
	/// </summary>
	private void ReadAttributes(System.Xml.XmlReader reader)
	{
		string text;
		while (reader.MoveToNextAttribute())
		{
			// Namespace declarations are not data of this element, so they are passed over before
			// any name lookup.
			if (reader.Prefix == "xmlns")
			{
				continue;
			}
			if ((text = GetAttributeName(reader)) == null)
			{
				continue;
			}
			if (text == "val")
			{
				// "val" is turned into an alignment value by AlignmentConverter. The same
				// converter turns it back into text in WriteElement.
				alignment = AlignmentConverter.Convert(reader.Value);
			}
			else if (text == "noHBand")
			{
				// XmlConvert.ToBoolean takes "true", "false", "1" or "0", with surrounding
				// whitespace allowed. Any other text throws a FormatException.
				enabled = System.Xml.XmlConvert.ToBoolean(reader.Value);
			}
			else if (text == "noHMerge")
			{
				// The text is parsed as a 64-bit integer and then narrowed to uint. In an
				// unchecked context, "-1" parses to -1 and casts to 4294967295, which is
				// uint.MaxValue, the value that WriteElement treats as unset.
				sequenceId = (uint)System.Xml.XmlConvert.ToInt64(reader.Value);
			}
			else if (text == "noVBand")
			{
				// Kept as the raw string, with no conversion at all.
				textValue = reader.Value;
			}
		}
		// Puts the reader back on the element after the attribute walk, which both the
		// IsEmptyElement check and the child loop rely on.
		reader.MoveToElement();
	}
	public LineFormatSerializer2(System.Xml.XmlReader reader)
		: base(reader)
	{
	}
	public LineFormatSerializer2()
	{
	}
	/// <summary>
	/// These values are the same ones that WriteElement tests to leave attributes out. An untouched
	/// instance therefore writes none of "val", "noHBand" or "noHMerge". textValue is not touched
	/// here.
	/// </summary>
	protected override void ApplyDefaults()
	{
		alignment = defaultAlignment;
		enabled = true;
		sequenceId = uint.MaxValue;
	}
	/// <summary>
	/// Binds this instance's private create and set methods to delegate fields. The public *Handler
	/// accessors below hand out those delegates.
	/// </summary>
	protected override void RegisterHandlers()
	{
		initHandler = new ChildHolder.VoidAction(CreateElement);
		styleFactory = new StyleRecord.StyleFactory(CreateStyleRecord);
		styleSetter = new StyleRecord.StyleSetter(SetStyleRecord);
		extensionFactory = new BulletBlock.ExtensionFactory(CreateExtensionRecord);
		extensionSetter = new BulletBlock.ExtensionSetter(SetExtensionRecord);
	}
	protected override void ResetState()
	{
	}
	/// <summary>
	/// Writes the start tag, then its attributes, then at most one child node, then the style and
	/// extension records, and then the end tag. Attributes have to come before any child content,
	/// because XmlWriter does not accept attributes after content has been written.
	/// </summary>
	public override void WriteElement(string prefix, System.Xml.XmlWriter writer, string localName)
	{
		string text;
		int value;
		writer.WriteStartElement(prefix, localName, null);
		// Alignment is written only when it differs from the default set up in the static
		// constructor.
		if (alignment != defaultAlignment)
		{
			writer.WriteAttributeString("val", AlignmentConverter.Convert(alignment));
		}
		// This branch runs only when enabled is false, so the value written is always "0". A true
		// value is written as no attribute at all.
		if (!enabled)
		{
			writer.WriteAttributeString("noHBand", enabled ? "1" : "0");
		}
		// uint.MaxValue stands for "not set", and nothing is written for it.
		if (sequenceId != uint.MaxValue)
		{
			writer.WriteAttributeString("noHMerge", System.Xml.XmlConvert.ToString(sequenceId));
		}
		if (textValue != null)
		{
			writer.WriteAttributeString("noVBand", textValue);
		}
		// The child is looked up by the name it reports. If it reports a null name, or a name not
		// in the table below, nothing is written for it.
		if (currentElement != null && (text = currentElement.GetElementName()) != null)
		{
			// Built once, on first use, and kept in the static NameLookup.WriteKeys for all
			// instances. Its names are the same as in CreateElement's table.
			if (NameLookup.WriteKeys == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(41);
				dictionary.Add("trPr", 0);
				dictionary.Add("cnfStyle", 1);
				dictionary.Add("divId", 2);
				dictionary.Add("gridBefore", 3);
				dictionary.Add("gridAfter", 4);
				dictionary.Add("wBefore", 5);
				dictionary.Add("wAfter", 6);
				dictionary.Add("cantSplit", 7);
				dictionary.Add("trHeight", 8);
				dictionary.Add("tblHeader", 9);
				dictionary.Add("tblCellSpacing", 10);
				dictionary.Add("jc", 11);
				dictionary.Add("hidden", 12);
				dictionary.Add("ins", 13);
				dictionary.Add("del", 14);
				dictionary.Add("trPrChange", 15);
				dictionary.Add("cnfStyleInsert", 16);
				dictionary.Add("cnfStyleDelete", 17);
				dictionary.Add("tblCellSpacingDefault", 18);
				dictionary.Add("insertedCellCountStart", 19);
				dictionary.Add("deletedCellCountStart", 20);
				dictionary.Add("insWTbl", 21);
				dictionary.Add("tblW", 22);
				dictionary.Add("tblLook", 23);
				dictionary.Add("diffTableLook", 24);
				dictionary.Add("offsetFromFrame", 25);
				dictionary.Add("rev_gridBefore", 26);
				dictionary.Add("rev_gridAfter", 27);
				dictionary.Add("exTblPrChange", 28);
				dictionary.Add("deletedCellCount", 29);
				dictionary.Add("delWTbl", 30);
				dictionary.Add("framePr", 31);
				dictionary.Add("float", 32);
				dictionary.Add("tblLookInsert", 33);
				dictionary.Add("max", 34);
				dictionary.Add("max", 35);
				dictionary.Add("max", 36);
				dictionary.Add("unwrittenInsert", 37);
				dictionary.Add("wireTblRectangularBordersLeft", 38);
				dictionary.Add("trainMood", 39);
				dictionary.Add("eaVertOverflow", 40);
				NameLookup.WriteKeys = dictionary;
			}
			if (NameLookup.WriteKeys.TryGetValue(text, out value))
			{
				// Each value casts the child to the node type that CreateElement builds for the
				// same name. The string from the switch goes in as the prefix, and the child's own
				// name goes in as the local name.
				switch (value)
				{
				case 0:
					currentElement.As<ListNode>().WriteElement("trPr", writer, currentElement.GetElementName());
					break;
				case 1:
					currentElement.As<ListNode>().WriteElement("cnfStyle", writer, currentElement.GetElementName());
					break;
				case 2:
					currentElement.As<FontReader>().WriteElement("divId", writer, currentElement.GetElementName());
					break;
				case 3:
					currentElement.As<FontReader>().WriteElement("gridBefore", writer, currentElement.GetElementName());
					break;
				case 4:
					currentElement.As<ListNode>().WriteElement("gridAfter", writer, currentElement.GetElementName());
					break;
				case 5:
					currentElement.As<FillNode>().WriteElement("wBefore", writer, currentElement.GetElementName());
					break;
				case 6:
					currentElement.As<GlowNode>().WriteElement("wAfter", writer, currentElement.GetElementName());
					break;
				case 7:
					currentElement.As<FontReader>().WriteElement("cantSplit", writer, currentElement.GetElementName());
					break;
				case 8:
					currentElement.As<GlowNode>().WriteElement("trHeight", writer, currentElement.GetElementName());
					break;
				case 9:
					currentElement.As<FontReader>().WriteElement("tblHeader", writer, currentElement.GetElementName());
					break;
				case 10:
					currentElement.As<FontReader>().WriteElement("tblCellSpacing", writer, currentElement.GetElementName());
					break;
				case 11:
					currentElement.As<FillNode>().WriteElement("jc", writer, currentElement.GetElementName());
					break;
				case 12:
					currentElement.As<SpacingNode>().WriteElement("hidden", writer, currentElement.GetElementName());
					break;
				case 13:
					currentElement.As<FontReader>().WriteElement("ins", writer, currentElement.GetElementName());
					break;
				case 14:
					currentElement.As<ListNode>().WriteElement("del", writer, currentElement.GetElementName());
					break;
				case 15:
					currentElement.As<ShadowNode>().WriteElement("trPrChange", writer, currentElement.GetElementName());
					break;
				case 16:
					currentElement.As<TabNode>().WriteElement("cnfStyleInsert", writer, currentElement.GetElementName());
					break;
				case 17:
					currentElement.As<FontReader>().WriteElement("cnfStyleDelete", writer, currentElement.GetElementName());
					break;
				case 18:
					currentElement.As<BulletNode>().WriteElement("tblCellSpacingDefault", writer, currentElement.GetElementName());
					break;
				case 19:
					currentElement.As<SpacingNode>().WriteElement("insertedCellCountStart", writer, currentElement.GetElementName());
					break;
				case 20:
					currentElement.As<IndentNode>().WriteElement("deletedCellCountStart", writer, currentElement.GetElementName());
					break;
				case 21:
					currentElement.As<SpacingNode>().WriteElement("insWTbl", writer, currentElement.GetElementName());
					break;
				case 22:
					currentElement.As<ColorNode>().WriteElement("tblW", writer, currentElement.GetElementName());
					break;
				case 23:
					currentElement.As<ColorNode>().WriteElement("tblLook", writer, currentElement.GetElementName());
					break;
				case 24:
					currentElement.As<OutlineNode>().WriteElement("diffTableLook", writer, currentElement.GetElementName());
					break;
				case 25:
					currentElement.As<FontReader>().WriteElement("offsetFromFrame", writer, currentElement.GetElementName());
					break;
				case 26:
					currentElement.As<GradientNode>().WriteElement("rev_gridBefore", writer, currentElement.GetElementName());
					break;
				case 27:
					currentElement.As<ListNode>().WriteElement("rev_gridAfter", writer, currentElement.GetElementName());
					break;
				case 28:
					currentElement.As<ListNode>().WriteElement("exTblPrChange", writer, currentElement.GetElementName());
					break;
				case 29:
					currentElement.As<ColorNode>().WriteElement("deletedCellCount", writer, currentElement.GetElementName());
					break;
				case 30:
					currentElement.As<ColorNode>().WriteElement("delWTbl", writer, currentElement.GetElementName());
					break;
				case 31:
					currentElement.As<ColorNode>().WriteElement("framePr", writer, currentElement.GetElementName());
					break;
				case 32:
					currentElement.As<SpacingNode>().WriteElement("float", writer, currentElement.GetElementName());
					break;
				case 33:
					currentElement.As<PictureNode>().WriteElement("tblLookInsert", writer, currentElement.GetElementName());
					break;
				case 34:
					currentElement.As<IndentNode>().WriteElement("max", writer, currentElement.GetElementName());
					break;
				case 35:
					currentElement.As<EffectNode3>().WriteElement("max", writer, currentElement.GetElementName());
					break;
				case 36:
					currentElement.As<FontReader>().WriteElement("max", writer, currentElement.GetElementName());
					break;
				case 37:
					currentElement.As<LinkNode>().WriteElement("unwrittenInsert", writer, currentElement.GetElementName());
					break;
				case 38:
					currentElement.As<BorderNode>().WriteElement("wireTblRectangularBordersLeft", writer, currentElement.GetElementName());
					break;
				case 39:
					currentElement.As<BulletNode>().WriteElement("trainMood", writer, currentElement.GetElementName());
					break;
				case 40:
					currentElement.As<ReflectionNode>().WriteElement("eaVertOverflow", writer, currentElement.GetElementName());
					break;
				}
			}
		}
		// The style record is written after the child node, under a fixed name.
		if (styleRecord != null)
		{
			styleRecord.WriteElement("del", writer, "del");
		}
		// The extension record comes last, after the style record, also under a fixed name.
		if (extensionRecord != null)
		{
			extensionRecord.WriteElement("ins", writer, "ins");
		}
		writer.WriteEndElement();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public StyleRecord.StyleFactory StyleFactoryHandler()
	{
		return styleFactory;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public StyleRecord.StyleSetter StyleSetterHandler()
	{
		return styleSetter;
	}
	/// <summary>
	/// Builds the style record only once. A second call while one is already held throws, which
	/// keeps at most one record per instance.
	/// </summary>
	private StyleRecord CreateStyleRecord()
	{
		if (styleRecord != null)
		{
			throw new System.Exception("MoveFrom");
		}
		styleRecord = new StyleRecord();
		return styleRecord;
	}
	/// <summary>
	/// Unlike CreateStyleRecord, this replaces any existing record without checking, and it accepts
	/// null, which clears the field.
	/// </summary>
	private void SetStyleRecord(StyleRecord record)
	{
		styleRecord = record;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public BulletBlock.ExtensionFactory ExtensionFactoryHandler()
	{
		return extensionFactory;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public BulletBlock.ExtensionSetter ExtensionSetterHandler()
	{
		return extensionSetter;
	}
	/// <summary>
	/// Works like CreateStyleRecord, but for the extension record: it throws if one is already
	/// present.
	/// </summary>
	private BulletBlock CreateExtensionRecord()
	{
		if (extensionRecord != null)
		{
			throw new System.Exception("Ins");
		}
		extensionRecord = new ExtensionRecord();
		return extensionRecord;
	}
	private void SetExtensionRecord(BulletBlock record)
	{
		// The cast requires the given BulletBlock to really be an ExtensionRecord, or it throws
		// InvalidCastException. A null value passes the cast and clears the field.
		extensionRecord = (ExtensionRecord)record;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public ChildHolder.VoidAction InitializeHandler()
	{
		return initHandler;
	}
	/// <summary>
	/// Builds an empty child node for a name, for code that builds the tree without a reader. The
	/// node is stored in currentElement and also returned. It throws if a child already exists, if
	/// the name is null, or if the name is unknown.
	/// </summary>
	private ChildHolder CreateElement(string name)
	{
		string text;
		int value;
		if (currentElement != null)
		{
			throw new System.Exception("Element already set");
		}
		// With a null name, the message that follows ends right after the "[" character, because
		// string concatenation treats null as empty.
		if ((text = name) == null)
		{
			throw new System.Exception("No value found for [" + name);
		}
		// The third lazily built static table, NameLookup.ElementKeys. Its names and values line
		// up with WriteKeys, so a node built here is written back under the same case.
		if (NameLookup.ElementKeys == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(41);
			dictionary.Add("trPr", 0);
			dictionary.Add("cnfStyle", 1);
			dictionary.Add("divId", 2);
			dictionary.Add("gridBefore", 3);
			dictionary.Add("gridAfter", 4);
			dictionary.Add("wBefore", 5);
			dictionary.Add("wAfter", 6);
			dictionary.Add("cantSplit", 7);
			dictionary.Add("trHeight", 8);
			dictionary.Add("tblHeader", 9);
			dictionary.Add("tblCellSpacing", 10);
			dictionary.Add("jc", 11);
			dictionary.Add("hidden", 12);
			dictionary.Add("ins", 13);
			dictionary.Add("del", 14);
			dictionary.Add("trPrChange", 15);
			dictionary.Add("cnfStyleInsert", 16);
			dictionary.Add("cnfStyleDelete", 17);
			dictionary.Add("tblCellSpacingDefault", 18);
			dictionary.Add("insertedCellCountStart", 19);
			dictionary.Add("deletedCellCountStart", 20);
			dictionary.Add("insWTbl", 21);
			dictionary.Add("tblW", 22);
			dictionary.Add("tblLook", 23);
			dictionary.Add("diffTableLook", 24);
			dictionary.Add("offsetFromFrame", 25);
			dictionary.Add("rev_gridBefore", 26);
			dictionary.Add("rev_gridAfter", 27);
			dictionary.Add("exTblPrChange", 28);
			dictionary.Add("deletedCellCount", 29);
			dictionary.Add("delWTbl", 30);
			dictionary.Add("framePr", 31);
			dictionary.Add("float", 32);
			dictionary.Add("tblLookInsert", 33);
			dictionary.Add("max", 34);
			dictionary.Add("max", 35);
			dictionary.Add("max", 36);
			dictionary.Add("unwrittenInsert", 37);
			dictionary.Add("wireTblRectangularBordersLeft", 38);
			dictionary.Add("trainMood", 39);
			dictionary.Add("eaVertOverflow", 40);
			NameLookup.ElementKeys = dictionary;
		}
		if (!NameLookup.ElementKeys.TryGetValue(text, out value))
		{
			throw new System.Exception("No value found for [" + name);
		}
		// Uses the same type for each value as WriteElement, and so does ReadElement's switch.
		// Value 12, for example, is a SpacingNode in all three.
		switch (value)
		{
		case 0:
			currentElement = ChildHolder.CreateChild<ListNode>("land", new ListNode());
			break;
		case 1:
			currentElement = ChildHolder.CreateChild<ListNode>("land", new ListNode());
			break;
		case 2:
			currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader());
			break;
		case 3:
			currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader());
			break;
		case 4:
			currentElement = ChildHolder.CreateChild<ListNode>("land", new ListNode());
			break;
		case 5:
			currentElement = ChildHolder.CreateChild<FillNode>("land", new FillNode());
			break;
		case 6:
			currentElement = ChildHolder.CreateChild<GlowNode>("land", new GlowNode());
			break;
		case 7:
			currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader());
			break;
		case 8:
			currentElement = ChildHolder.CreateChild<GlowNode>("land", new GlowNode());
			break;
		case 9:
			currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader());
			break;
		case 10:
			currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader());
			break;
		case 11:
			currentElement = ChildHolder.CreateChild<FillNode>("land", new FillNode());
			break;
		case 12:
			currentElement = ChildHolder.CreateChild<SpacingNode>("land", new SpacingNode());
			break;
		case 13:
			currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader());
			break;
		case 14:
			currentElement = ChildHolder.CreateChild<ListNode>("land", new ListNode());
			break;
		case 15:
			currentElement = ChildHolder.CreateChild<ShadowNode>("land", new ShadowNode());
			break;
		case 16:
			currentElement = ChildHolder.CreateChild<TabNode>("land", new TabNode());
			break;
		case 17:
			currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader());
			break;
		case 18:
			currentElement = ChildHolder.CreateChild<BulletNode>("land", new BulletNode());
			break;
		case 19:
			currentElement = ChildHolder.CreateChild<SpacingNode>("land", new SpacingNode());
			break;
		case 20:
			currentElement = ChildHolder.CreateChild<IndentNode>("land", new IndentNode());
			break;
		case 21:
			currentElement = ChildHolder.CreateChild<SpacingNode>("land", new SpacingNode());
			break;
		case 22:
			currentElement = ChildHolder.CreateChild<ColorNode>("land", new ColorNode());
			break;
		case 23:
			currentElement = ChildHolder.CreateChild<ColorNode>("land", new ColorNode());
			break;
		case 24:
			currentElement = ChildHolder.CreateChild<OutlineNode>("land", new OutlineNode());
			break;
		case 25:
			currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader());
			break;
		case 26:
			currentElement = ChildHolder.CreateChild<GradientNode>("land", new GradientNode());
			break;
		case 27:
			currentElement = ChildHolder.CreateChild<ListNode>("land", new ListNode());
			break;
		case 28:
			currentElement = ChildHolder.CreateChild<ListNode>("land", new ListNode());
			break;
		case 29:
			currentElement = ChildHolder.CreateChild<ColorNode>("land", new ColorNode());
			break;
		case 30:
			currentElement = ChildHolder.CreateChild<ColorNode>("land", new ColorNode());
			break;
		case 31:
			currentElement = ChildHolder.CreateChild<ColorNode>("land", new ColorNode());
			break;
		case 32:
			currentElement = ChildHolder.CreateChild<SpacingNode>("land", new SpacingNode());
			break;
		case 33:
			currentElement = ChildHolder.CreateChild<PictureNode>("land", new PictureNode());
			break;
		case 34:
			currentElement = ChildHolder.CreateChild<IndentNode>("land", new IndentNode());
			break;
		case 35:
			currentElement = ChildHolder.CreateChild<EffectNode3>("land", new EffectNode3());
			break;
		case 36:
			currentElement = ChildHolder.CreateChild<FontReader>("land", new FontReader());
			break;
		case 37:
			currentElement = ChildHolder.CreateChild<LinkNode>("land", new LinkNode());
			break;
		case 38:
			currentElement = ChildHolder.CreateChild<BorderNode>("land", new BorderNode());
			break;
		case 39:
			currentElement = ChildHolder.CreateChild<BulletNode>("land", new BulletNode());
			break;
		case 40:
			currentElement = ChildHolder.CreateChild<ReflectionNode>("land", new ReflectionNode());
			break;
		default:
			throw new System.Exception("No value found for [" + name);
		}
		return currentElement;
	}
	/// <summary>
	/// Returns the alignment as read or set. If no "val" attribute was read, it holds the default
	/// from ApplyDefaults.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public AlignmentKind2 GetAlignment()
	{
		return alignment;
	}
	/// <summary>
	/// Setting the default alignment here means WriteElement leaves the "val" attribute out.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetAlignment(AlignmentKind2 value)
	{
		alignment = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsEnabled()
	{
		return enabled;
	}
	/// <summary>
	/// Setting false makes WriteElement emit noHBand="0". Setting true leaves the attribute out.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsEnabled(bool value)
	{
		enabled = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public uint GetSequenceId()
	{
		return sequenceId;
	}
	/// <summary>
	/// Setting uint.MaxValue makes WriteElement leave "noHMerge" out.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetSequenceId(uint value)
	{
		sequenceId = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string GetTextValue()
	{
		return textValue;
	}
	/// <summary>
	/// Setting null leaves "noVBand" out of the output.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetTextValue(string value)
	{
		textValue = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public ChildHolder GetCurrentElement()
	{
		return currentElement;
	}
	/// <summary>
	/// Replaces the child directly, with no check for an existing one, unlike CreateElement. A node
	/// whose name is not in WriteKeys will not be written.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetCurrentElement(ChildHolder value)
	{
		currentElement = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public StyleRecord GetStyleRecord()
	{
		return styleRecord;
	}
	/// <summary>
	/// Returns the stored ExtensionRecord typed as its base, BulletBlock.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public BulletBlock GetExtensionRecord()
	{
		return extensionRecord;
	}
	/// <summary>
	/// Runs once, before any instance uses defaultAlignment. It turns "auto" into the alignment
	/// that both ApplyDefaults and WriteElement compare against.
	/// </summary>
	static LineFormatSerializer2()
	{
		defaultAlignment = AlignmentConverter.Convert("auto");
	}
}
