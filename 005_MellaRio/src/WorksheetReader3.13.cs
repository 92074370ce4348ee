internal partial class WorksheetReader3
{
	/// <summary>
	/// Scans asem in order and returns the first range whose PrimaryName equals A_0 exactly, or
	/// null when none does; ResolveNamedRanges turns a null here into a FormulaException.
	/// </summary>
	private ReferenceSettings FindRangeByName(string A_0)
	{
		ReferenceSettings range;
		for (int i = 0; i < asem.Count; i++)
		{
			range = (ReferenceSettings)asem[i];
			if (range.PrimaryName == A_0)
			{
				return range;
			}
		}
		return null;
	}
	/// <summary>
	/// Returns the first range whose PrimaryName equals A_0's SecondaryName, and links the pair
	/// both ways: each side's SecondarySource becomes the other's PrimarySource. Because of this
	/// link, ResolveNamedRanges skips a partner that has already been matched. Returns null with no
	/// change when nothing matches.
	/// </summary>
	private ReferenceSettings FindMatchingRange(ReferenceSettings A_0)
	{
		for (int i = 0; i < asem.Count; i++)
		{
			ReferenceSettings range = (ReferenceSettings)asem[i];
			if (range.PrimaryName != A_0.SecondaryName)
			{
				continue;
			}
			range.SecondarySource = A_0.PrimarySource;
			A_0.SecondarySource = range.PrimarySource;
			return range;
		}
		return null;
	}
	/// <summary>
	/// Picks a ProtectionMode from the text, with None as the default, and builds a source tied to
	/// asek. An alignment is set only for some texts, while both fill modes are set on every
	/// result.
	/// </summary>
	private CellFormatSource BuildRangeFromText(string A_0)
	{
		CellFormatSource source;
		ProtectionMode mode = ProtectionMode.None;
		if (A_0 == "")
		{
			mode = ProtectionMode.None;
		}
		else if (A_0 == "")
		{
			mode = ProtectionMode.Partial;
		}
		else if (A_0 == "")
		{
			mode = ProtectionMode.None;
		}
		else if (A_0 == "")
		{
			mode = ProtectionMode.Full;
		}
		source = new CellFormatSource(mode, true, asek);
		if (A_0 == "")
		{
			source.tyd(Alignment4.Far);
		}
		else if (A_0 == "")
		{
			source.tyd(Alignment4.Near);
		}
		source.tyd(FillMode.Gradient);
		source.tym(FillMode.Solid);
		return source;
	}
	/// <summary>
	/// Reads the children of the current element up to its end tag and applies each recognised
	/// child to A_1. Non-elements and unknown children are skipped. A flag is set from a child only
	/// when ReadValueOrElement returns non-null, and it becomes true when that value is non-empty.
	/// </summary>
	private void ReadSheetElements(System.Xml.XmlTextReader A_0, BorderStyle4 A_1)
	{
		// This flag starts as false, so it stays false unless the matching child sets it.
		A_1.xxh(false);
		A_0.Read();
		while (A_0.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != System.Xml.XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == "")
			{
				string text = ReadValueOrElement(A_0);
				if (text != null)
				{
					A_1.xxi(text != "");
				}
			}
			else if (A_0.LocalName == "")
			{
				string text = ReadValueOrElement(A_0);
				if (text != null)
				{
					A_1.xxg(text != "");
				}
			}
			else if (A_0.LocalName == "")
			{
				string text = ReadValueOrElement(A_0);
				if (text != null)
				{
					A_1.xxj(text != "");
				}
			}
			else if (A_0.LocalName == "")
			{
				string text = ReadValueOrElement(A_0);
				if (text != null)
				{
					A_1.xxh(text != "");
				}
			}
			else if (A_0.LocalName == "")
			{
				RichTextSerializer serializer = ReadStyleSet(A_0);
				// A style set is applied and attached only if it produced apqu.
				if (serializer.apqu != null)
				{
					serializer.ApplyStyle(asek, false);
					A_1.xxb(CodeTranslator.AppendNewItem(serializer.apqu, asej));
				}
			}
			else if (A_0.LocalName == "")
			{
				// An empty element has no end tag, so recursing into it would make ReadEndElement
				// consume the parent's end tag.
				if (A_0.IsEmptyElement)
				{
					A_0.Skip();
				}
				else
				{
					ReadSheetElements(A_0, A_1.xxf());
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
	}
	/// <summary>
	/// Runs two passes. The first pairs the first four or fewer ranges with their partners and
	/// decides which pairs are enabled. The second uses the "first second" name pairs stored in
	/// asel to rescale each target range's source once.
	/// </summary>
	private void ResolveNamedRanges()
	{
		bool flag = false;
		// For example, with ranges 0–3 forming pairs 0/1 and 2/3, neither Full, pair 0/1 is
		// processed with flag false and stays enabled. Pair 2/3 then sees flag true and is
		// disabled.
		int num = System.Math.Min(asem.Count, 4);
		for (int i = 0; i < num; i++)
		{
			ReferenceSettings range = (ReferenceSettings)asem[i];
			// A range is skipped when it already has a SecondarySource, such as the partner linked
			// earlier by FindMatchingRange.
			if (range.SecondarySource != null)
			{
				continue;
			}
			ReferenceSettings match = FindMatchingRange(range);
			if (match == null)
			{
				throw new FormulaException(ErrorCode3.InvalidReference, "" + range.SecondaryName + "");
			}
			CopyShapeFormat(range, match);
			CopyShapeFormat(match, range);
			if (range.PrimarySource.tyc() == ProtectionMode.Full)
			{
				asek.rpf(false, range.PrimarySource);
			}
			else
			{
				asek.rpf(flag, range.PrimarySource);
				asek.rpf(flag, match.PrimarySource);
				range.IsEnabled = !flag;
				match.IsEnabled = !flag;
				flag = true;
			}
		}
		System.Collections.IDictionaryEnumerator enumerator = asel.GetEnumerator();
		while (enumerator.MoveNext())
		{
			CellData key = (CellData)enumerator.Key;
			string text = (string)enumerator.Value;
			if (text == null || text == "")
			{
				continue;
			}
			string[] array = text.Split(new char[]
			{
				' '
			});
			ReferenceSettings first = FindRangeByName(array[0]);
			ReferenceSettings second = FindRangeByName(array[1]);
			if (first == null)
			{
				throw new FormulaException(ErrorCode3.InvalidReference, "" + array[0] + "");
			}
			if (second == null)
			{
				throw new FormulaException(ErrorCode3.InvalidReference, "" + array[1] + "");
			}
			// The cell's flag follows whether the first named range ended up disabled.
			key.akvc(!first.IsEnabled);
			if (first.PrimarySource.tyc() == ProtectionMode.Full)
			{
				continue;
			}
			if (!HasRecognizedKind(key))
			{
				continue;
			}
			ReferenceSettings target = first;
			if (first.PrimarySource.tyc() == ProtectionMode.None)
			{
				target = second;
			}
			// When the chosen range is not Partial, the partner of the first range is used
			// instead.
			if (target.PrimarySource.tyc() != ProtectionMode.Partial)
			{
				target = FindMatchingRange(first);
			}
			// IsHidden marks a range as already rescaled, so ranges shared by several cells are
			// multiplied by 100 only once, e.g. 0.25 becomes 25.
			if (target.IsHidden)
			{
				continue;
			}
			CellFormatSource source = target.PrimarySource;
			if (source.tys() > 0.0)
			{
				source.tyl(100.0 * source.tys());
			}
			if (source.tyu() > 0.0)
			{
				source.tyo(100.0 * source.tyu());
			}
			if (source.tzd() == ChartDataKind.Percentage && source.tzb() != 0.0)
			{
				source.tym(100.0 * source.tzb());
			}
			if (!source.typ())
			{
				source.tyd((object)(100.0 * source.tyq()));
			}
			if (!source.tyh())
			{
				source.tyl((object)(100.0 * source.tyk()));
			}
			target.IsHidden = true;
		}
	}
	/// <summary>
	/// Returns true only for the fourteen percent chart kinds listed, and false for every other
	/// kind.
	/// </summary>
	private bool HasRecognizedKind(CellData A_0)
	{
		switch (A_0.akux())
		{
		case TokenKind5.ColumnPercent:
		case TokenKind5.ColumnPercent3D:
		case TokenKind5.BarPercent:
		case TokenKind5.BarPercent3D:
		case TokenKind5.LinePercent:
		case TokenKind5.LineMarkersPercent:
		case TokenKind5.AreaPercent:
		case TokenKind5.AreaPercent3D:
		case TokenKind5.ConeColumnPercent:
		case TokenKind5.ConeBarPercent:
		case TokenKind5.CylinderColumnPercent:
		case TokenKind5.CylinderBarPercent:
		case TokenKind5.PyramidColumnPercent:
		case TokenKind5.PyramidBarPercent:
			return true;
		}
		return false;
	}
}
