internal partial class EmfImageExporter : System.IDisposable
{
	/// <summary>
	/// Returns true with a number for most kinds; false, with value 0, means no number is
	/// available. Kinds ᜁ and ᜄ convert only when entry.ᜁ() is not an empty string; otherwise they
	/// return false. Kind ᜀ always returns true, even if conversion throws, in which case value is
	/// 0. Kinds ᜂ, ᜅ, ᜆ and any unlisted kind give 0 and true; only ᜃ gives 0 and false.
	/// </summary>
	bool TryGetNumericValue (CellEntry entry, out double value)
	{
		switch (entry.ᜆ) {
		case ValueKind4.ᜁ:
		case ValueKind4.ᜄ:
			if (entry.ᜁ () != "") {
				value = System.Convert.ToDouble (entry.fhh);
				return true;
			}
			value = 0d;
			return false;
		case ValueKind4.ᜀ:
			try {value = System.Convert.ToDouble (entry.fhh);}
			catch {value = 0d;}
			return true;
		case ValueKind4.ᜂ:
		case ValueKind4.ᜅ:
		case ValueKind4.ᜆ:
			value = 0d;
			return true;
		case ValueKind4.ᜃ:
			value = 0d;
			return false;

		default:
			break;
		}

		value = 0d;
		return true;
	}

	/// <summary>
	/// Does a linear scan and returns the key of the first entry whose value equals the argument,
	/// or null if none does. Hashtable enumeration order is unspecified, so if values repeat, any
	/// of their keys may come back.
	/// </summary>
	object FindKeyByValue (System.Collections.Hashtable table, object value)
	{
			foreach (System.Collections.DictionaryEntry i in table)
				if (i.Value.Equals (value))
				{
					return i.Key;
				}
		return null;
	}

	void WriteColorTable (ash context)
	{
		// The final path copies at most the first 12 shades; if there are fewer, the remaining
		// slots keep the default Color value.
		if (isFinal) {
			ShadingValue[] shades = context.omc.xmz;
			System.Drawing.Color[] colors = new System.Drawing.Color[12];
			for (int i = 0; i < colors.Length && i < shades.Length; i++)
				colors [i] = shades [i].ᜀ ();

			writer.ᜀ (colors);
			return;
		}

		System.Collections.SortedList table = context.omn ().jvz ().ᜀ ();
		// The palette has Count - 8 slots: the loops below fill Count - 24 slots from index 24
		// upward, then 16 from indexes 8..23. For example, with 64 entries, items 24..63 fill
		// palette[0..39] and items 8..23 fill palette[40..55]; items 0..7 are skipped.
		System.Drawing.Color[] palette = new System.Drawing.Color[table.Count - 8];

		int index = 0;
		for (int i = 24; i < table.Count; i++) {
			// The low byte becomes red, the middle byte green and the high byte blue: 0x336699
			// gives R=0x99, G=0x66, B=0x33.
			int h = (int)table [i];
			int t = 0x0000ff & h;
			int x = (0x00ff00 & h) >> 8;
			int y = (0xff0000 & h) >> 16;
			palette [index++] = System.Drawing.Color.FromArgb (t, x, y);
		}

		for (int i = 8; i < 24; i++) {
			int h = (int)table [i];
			int t = 0x0000ff & h;
			int x = (0x00ff00 & h) >> 8;
			int y = (0xff0000 & h) >> 16;
			palette [index++] = System.Drawing.Color.FromArgb (t, x, y);
		}

		writer.ᜀ (palette);
	}

	void WriteParagraphFormat (sprẝ format, RtfWriter rtfWriter)
	{
		if (!format.osv)
			rtfWriter.ᜀ ((int)(format.ᜌ () * colorPalette.omn ().ᜏ () / 72.0f + 0.5f));
		rtfWriter.ᜀ (UnitConverter.ᜁ (format.ᜄ ()));

		AttributeSet2 attributes = format.ᜂ ();
		if (attributes != null)
			ApplyStyleProperties (attributes, rtfWriter.ᜁ ());

		BorderStyle4 border = format.ᜃ ();
		if (border != null)
			WriteTextStyle (border, rtfWriter.ᜀ ());
	}

	void WriteFrame (FrameNode frame, sprῲ target)
	{
		// Each part is written only when its getter is non-null, so an absent text style or fill
		// leaves the target untouched.
		if (null != frame.ᜄ ())
			WriteTextStyle (frame.ᜁ (), target.ᜀ ());
		if (null != frame.ᜀ ())
			WriteFillProperties (frame.ᜂ (), target.ᜁ ());
	}

	System.Collections.ArrayList CollectRunValues (ChartSeriesNode cell, DataCompressor source)
	{
		bool found = false;
		System.Collections.ArrayList entries = source.ᜀ (true, hasTextValue, ref found);
		System.Collections.ArrayList values = new System.Collections.ArrayList ();

		// A single entry is repeated once per item counted by the cell. For example, one entry 5.0
		// with a count of 3 gives [5, 5, 5]. Otherwise the result has one value per entry, in
		// order.
		if (entries.Count == 1) {
			int count = cell.ᜆ ().ᜂ ();
			object value = ((CellEntry)entries [0]).fhh;
			for (int i = 0; i < count; i++)
				values.Add (value);

			return values;
		}

		for (int i = 0; i < entries.Count; i++) {
			object value = ((CellEntry)entries [i]).fhh;
			values.Add (value);
		}

		return values;
	}

	void WriteRunContent (SheetBuilder builder, TableWriter tableWriter)
	{
		tableWriter.ᜀ (UnitConverter.ᜀ (builder.ᜉ ()));
		tableWriter.ᜀ (builder.ᜊ ());

		tableWriter.ᜀ (UnitConverter.ᜀ (builder.ᜇ ()));
		// Values and categories are written only when builder.ᜉ() is 0 and the state is ᜀ or ᜁ. If
		// a compressor's ᜅ() is true, the fixed marker spr᪹.ᜁ is written instead of its list.
		if (builder.ᜉ () == 0)
		{
			if (builder.ᜇ () == NodeState.ᜀ || builder.ᜇ () == NodeState.ᜁ)
			{
				DataCompressor values = builder.ᜅ ();

				if (values.ᜅ ())
					tableWriter.ᜀ (spr᪹.ᜁ);
				else {
					System.Collections.ArrayList list = CollectRunValues (builder.ᜂ (), values);
					if (list != null)
						tableWriter.ᜀ (list.ToArray ());
				}
			}

			if (builder.ᜇ () == NodeState.ᜀ || builder.ᜇ () == NodeState.ᜁ)
			{
				DataCompressor categories = builder.ᜃ ();

				if (categories.ᜅ ())
					tableWriter.ᜀ (spr᪹.ᜁ);
				else {
					System.Collections.ArrayList list = CollectRunValues (builder.ᜂ (), categories);
					if (list != null)
						tableWriter.ᜁ (list.ToArray ());
				}
			}
		}

		tableWriter.ᜀ (builder.ᜈ ());
		ApplyStyleProperties ((AttributeSet2)builder, tableWriter.ᜀ ());
	}

	void WriteElement (ElementBuilder element, ISpriteView view, CellType cellType)
	{
		// When ᜧ() holds, the text is blanked and nothing else about the element is written.
		if (element.ᜧ ())
		{
			view.ᜁ ("");
			return;
		}

		if (!element.ᜃ ())
		{
			if (element.nwy () != null)
			{
				view.ᜁ (element.nwy ());

				if (element.ᜨ () != null)
				{
					bool appended = false;
					// With several spans, the whole view takes the first span's format only if
					// AppendColoredSpans reports that they all share one format; a single span
					// always does.
					if (element.ᜨ ().Count > 1)
						appended = AppendColoredSpans (element.ᜨ (), element.nwy (), view.ᜐ ());

					if (appended || element.ᜨ ().Count == 1)
					{
						ColoredSpan span = (ColoredSpan)element.ᜨ ()[0];
						view.ᜀ ().ᜀ (CreateFont (span.ᜂ ()));

						System.Drawing.Color color = span.ᜂ ().ljm ();
						if (!color.IsEmpty)
						{
							if (span.ᜂ ().ljm ().A != 0)
								view.ᜀ ().ᜀ (span.ᜂ ().ljm ());
							else
							{
								sprῲ target = view.ᜀ ();
								// A colour with alpha 0 is ORed with 0xFF000000, which makes it
								// opaque and keeps its RGB: 0x00336699 becomes 0xFF336699.
								target.ᜀ (System.Drawing.Color.FromArgb (span.ᜂ ().ljm ().ToArgb () | -16777216));
							}
						}
					}
				}
			}
			else
				view.ᜁ ("");
		}

		view.ᜀ (element.ᜂ ());
		view.ᜁ (element.ᜩ ());
		view.ᜂ (element.nxd ());
		view.ᜄ (element.ᜅ ());
		view.ᜃ (element.nxb ());
		view.ᜅ (element.ᜤ ());
		view.ᜀ (UnitConverter.ᜀ (element.ᜫ ()));

		if (element.nwt)
			view.ᜀ (MapListType (cellType));
		else
			view.ᜀ (UnitConverter.ᜀ (element.ᜏ ()));

		CopyFormatting ((IExtendedRecord)element, view.ᜀ ());

		// If the element has no font of its own (jcr() null and jcs() -1) and its value is an
		// sprế, it falls back to the series' font and colour. This only happens when that series
		// defines one.
		if (element.jcr () == null && element.jcs () == -1 && element.ᜑ () is sprế)
		{
			sprế cellValue = (sprế)element.ᜑ ();
			ChartSeriesNode data = cellValue.ᜋ ();

			if (data.ᝋ ().jcr () != null || data.ᝋ ().jcs () != -1)
			{
				view.ᜀ ().ᜀ (CreateFont (data.ᝋ ().ᜉ ()));

				System.Drawing.Color color = data.ᝋ ().ᜉ ().ljm ();
				if (!color.IsEmpty)
				{
					if (data.ᝋ ().ᜉ ().ljm ().A != 0)
						view.ᜀ ().ᜀ (data.ᝋ ().ᜉ ().ljm ());
					else
					{
						sprῲ target = view.ᜀ ();
						target.ᜀ (System.Drawing.Color.FromArgb (data.ᝋ ().ᜉ ().ljm ().ToArgb () | -16777216));
					}
				}
			}
		}

		view.ᜆ (element.nxf ());
		// The fill is written only when nxf() is false: a non-zero colour index is looked up in
		// the palette, otherwise a non-empty string is used.
		if (!element.nxf ())
		{
			if (element.ᜎ () != 0)
				view.ᜀ (colorPalette.ᜧ ().ᜫ ().ᜀ (element.ᜎ ()));
			else if (element.ᜆ () != null && element.ᜆ () != "")
				view.ᜀ (element.ᜆ ());
		}

		view.ᜀ (element.nww ());
		view.ᜀ (UnitConverter.ᜀ (element.nwu ()));
		view.ᜁ (UnitConverter.ᜀ (element.ᜮ ()));

		// The two branches are exclusive, since the first returns. jdl() is checked only when
		// jdi() is false, and it writes the flag as false.
		if (element.jdi ())
		{
			view.ᜀ ().ᜄ (true);
			view.ᜀ ().ᜂ (element.ᜈ ());
			view.ᜀ ().ᜃ (element.ᜊ ());
			view.ᜀ ().ᜀ (element.ᜌ ());
			view.ᜀ ().ᜁ (element.ᜍ ());
			return;
		}

		if (element.jdl ())
		{
			view.ᜀ ().ᜄ (false);
			view.ᜀ ().ᜂ (element.ᝉ ());
			view.ᜀ ().ᜃ (element.ᝊ ());
			view.ᜀ ().ᜀ (element.jdm ());
			view.ᜀ ().ᜁ (element.jdn ());
		}
	}

	/// <summary>
	/// Span offsets and lengths must lie within text, or Substring throws
	/// ArgumentOutOfRangeException. Each piece is added with its colour forced opaque. Only the
	/// font and RGB are compared with the first span; alpha is ignored.
	/// </summary>
	bool AppendColoredSpans (System.Collections.ArrayList spans, string text, IItemList items)
	{
		System.Drawing.Color firstColor = System.Drawing.Color.Empty;
		System.Drawing.Font firstFont = null;

		bool sameFormat = true;

		for (int i = 0; i < spans.Count; i++)
		{
			ColoredSpan span = (ColoredSpan)spans [i];
			string part = text.Substring (span.ᜁ (), span.ᜀ ());

			System.Drawing.Font font = CreateFont (span.ᜂ ());

			if (i == 0)
			{
				firstFont = font;
				firstColor = span.ᜂ ().ljm ();
			}
			else if (sameFormat)
			{
				if (!AreFontsEqual (firstFont, font) || firstColor.R != span.ᜂ ().ljm ().R || firstColor.G != span.ᜂ ().ljm ().G || firstColor.B != span.ᜂ ().ljm ().B)
					sameFormat = false;
			}

			items.ᜀ (part, font, System.Drawing.Color.FromArgb (255, span.ᜂ ().ljm ()), ColorMode.ᜂ);
		}

		// When every span matches the first, the added pieces are cleared and true is returned.
		// The caller then applies that one format to the whole view instead.
		if (sameFormat)
			items.Clear ();

		return sameFormat;
	}

	sprᵮ MapListType (CellType type)
	{
		switch (type)
		{
		case CellType.ᜆ:
		case CellType.ᜉ:
		case CellType.ᜎ:
		case CellType.ᜑ:
		case (CellType)18:
		case (CellType)21:
		case (CellType)24:
		case (CellType)27:
		case (CellType)28:
		case (CellType)50:
		case (CellType)53:
		case (CellType)56:
		case CellType.ᜟ:
		case CellType.ᜢ:
			return sprᵮ.ᜄ;

		case CellType.ᜀ:
		case CellType.ᜁ:
		case CellType.ᜂ:
		case CellType.ᜃ:
		case CellType.ᜄ:
		case CellType.ᜅ:
		case CellType.ᜇ:
		case CellType.ᜈ:
		case CellType.ᜊ:
		case CellType.ᜋ:
		case CellType.ᜏ:
		case CellType.ᜐ:
		case (CellType)19:
		case (CellType)20:
		case (CellType)22:
		case (CellType)23:
		case (CellType)25:
		case (CellType)26:
		case (CellType)29:
		case (CellType)30:
		case CellType.ᜠ:
		case CellType.ᜡ:
		case CellType.ᜣ:
		case CellType.ᜤ:
		case (CellType)51:
		case (CellType)52:
		case (CellType)54:
		case (CellType)55:
		case (CellType)57:
		case (CellType)58:
		case (CellType)59:
			return sprᵮ.ᜁ;

		case CellType.ᜬ:
		case CellType.ᜭ:
		case CellType.ᜮ:
		case CellType.ᜯ:
		case CellType.ᜰ:
		case CellType.ᜱ:
			return sprᵮ.ᜀ;

		case CellType.ᜌ:
		case CellType.ᜍ:
		case CellType.ᜥ:
		case CellType.ᜦ:
		case CellType.ᜧ:
		case CellType.ᜨ:
		case CellType.ᜩ:
		case CellType.ᜪ:
		case CellType.ᜫ:
		case (CellType)60:
		case (CellType)61:
		case (CellType)62:
		case (CellType)63:
		case CellType.ᝀ:
			return sprᵮ.ᜈ;
		}

		// Any type not listed gets sprᵮ.ᜁ, the same result as the second group.
		return sprᵮ.ᜁ;
	}

	bool IsSpecialAttribute (Workbook5 workbook)
	{
		CellType type = workbook.ᝅ ();
		// The checks are split on the int value 27. Below it, true is returned only for ᜃ, ᜑ or
		// 27; above it, only for ᜢ, ᜫ or 56.
		if ((int)type <= 27) {
			if (type == CellType.ᜃ || type == CellType.ᜑ)
				return true;
			if (type == (CellType)27)
				return true;
			return false;
		}
		if (type == CellType.ᜢ || type == CellType.ᜫ)
			return true;
		if (type == (CellType)56)
			return true;
		return false;
	}
}
