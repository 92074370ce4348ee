using System;

internal partial class Cell5
{
	/// <summary>
	/// A null source clears the cell for every handled mode except Formats, which keeps the value
	/// and only resets CompareResult to -1; modes without a case return with the cell unchanged. A
	/// non-null source is dispatched by mode, and the shift below runs afterwards.
	/// </summary>
	internal void Apply(Cell5 source, FillMode4 mode)
	{
		if (source == null)
		{
			switch (mode)
			{
			case FillMode4.Default:
			case FillMode4.CopyAll:
			case FillMode4.Values:
			case FillMode4.ValuesAndFormats:
			case FillMode4.Attributes:
			case FillMode4.Conditions:
				ClearAll();
				CompareResult = -1;
				break;
			case FillMode4.Formats:
				CompareResult = -1;
				break;
			}
			return;
		}
		bool copied = false;
		switch (mode)
		{
		case FillMode4.Default:
			Attach(source);
			break;
		case FillMode4.CopyAll:
		{
			// CopyAll first takes the value through Bind, then passes the source's and this cell's
			// __nc75cb66ae28d8ebc6eded002 results to TextHelper2.bbin with twelve option flags
			// set, and applies the resulting style with Resolve.
			Bind(source);
			CellStyle4 style = __nc75cb66ae28d8ebc6eded002();
			ApplyOptions options = new ApplyOptions();
			options.agdc(true);
			options.agct(true);
			options.agda(true);
			options.agcq(true);
			options.agdb(true);
			options.agce(true);
			options.agde(true);
			options.agdf(true);
			options.agdd(true);
			options.agcs(true);
			options.agcg(true);
			options.agck(true);
			TextHelper2.bbin(source.__nc75cb66ae28d8ebc6eded002(), style, options);
			Resolve(style);
			copied = source.HasContent();
			break;
		}
		case FillMode4.Formats:
			// When both cells share agqe, the source's ComputeSlot index is reused directly;
			// otherwise the source's BuildFormula style goes through Resolve. Assign ends with the
			// same branch.
			if (source.tzd.agqe() == tzd.agqe())
			{
				CompareResult = source.ComputeSlot();
			}
			else
			{
				Resolve(source.BuildFormula());
			}
			break;
		case FillMode4.Values:
			Bind(source);
			copied = source.HasContent();
			break;
		case FillMode4.ValuesAndFormats:
		{
			Bind(source);
			// Only agdc is set here, compared with the twelve flags in CopyAll.
			ApplyOptions options = new ApplyOptions();
			options.agdc(true);
			CellStyle4 style = __nc75cb66ae28d8ebc6eded002();
			TextHelper2.bbin(source.__nc75cb66ae28d8ebc6eded002(), style, options);
			Resolve(style);
			copied = source.HasContent();
			break;
		}
		case FillMode4.Attributes:
			// Attributes copies the tzq value alone, without Bind, so copied stays false.
			SetObjectValue(source.tzq());
			break;
		case FillMode4.Conditions:
		{
			// This does the same style step as ValuesAndFormats but skips Bind, so the value is
			// kept and no reference shift follows.
			ApplyOptions options = new ApplyOptions();
			options.agdc(true);
			CellStyle4 style = __nc75cb66ae28d8ebc6eded002();
			TextHelper2.bbin(source.__nc75cb66ae28d8ebc6eded002(), style, options);
			Resolve(style);
			break;
		}
		}
		// Only CopyAll, Values and ValuesAndFormats set copied. Formula references are shifted by the
		// offset between the cells: source.tzb 2 and tzb 5 give a shift of 3.
		if (copied && HasContent() && (source.tzb != tzb || source.tzc != tzc))
		{
			CellData3 data = (CellData3)Value;
			CellWriter2.aoxr(tzd.agqe(), tzb, tzb - source.tzb, source.tzb, tzc, tzc - source.tzc, source.tzc, data.afzr, -1, -1);
			if (data.afzw() != null)
			{
				// PlaceAt is told whether both cells share tzd and receives the source's own
				// Content range, which keeps the pre-shift position.
				data.afzw().PlaceAt(tzd.agoz(), tzd == source.tzd, source.Content().Range(), tzb, tzc);
			}
		}
	}

	/// <summary>
	/// Copies a cell in full and, unlike Apply, shifts references whenever content exists and the
	/// position differs, without a copied flag.
	/// </summary>
	public void Attach(Cell5 source)
	{
		// Without this return, ClearAll would erase the source before Assign could read it.
		if (this == source)
		{
			return;
		}
		tzd.agqe().tby().afnf();
		ClearAll();
		// A shared source is refreshed before Assign reads from it.
		if (source.IsShared())
		{
			source.RefreshSource();
		}
		Assign(source);
		if (!HasContent())
		{
			return;
		}
		if (tzd.agqe().tby().afmg)
		{
			tzd.agqe().tby().afmh.aaxe(this);
		}
		// At the same row and column the offsets are 0, so no shift is needed.
		if (source.tzb == tzb && source.tzc == tzc)
		{
			return;
		}
		CellData3 data = (CellData3)Value;
		CellWriter2.aoxr(tzd.agqe(), tzb, tzb - source.tzb, source.tzb, tzc, tzc - source.tzc, source.tzc, data.afzr, -1, -1);
		if (data.afzw() != null)
		{
			data.afzw().PlaceAt(tzd.agoz(), tzd == source.tzd, source.Content().Range(), tzb, tzc);
		}
	}

	/// <summary>
	/// Returns null for cells without content. The paired setters ignore writes in that case.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal CellRecord Content()
	{
		if (!HasContent())
		{
			return null;
		}
		return ((CellData3)Value).afzw();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Expression(CellRecord value)
	{
		if (HasContent())
		{
			((CellData3)Value).afzx(value);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Annotation Summary()
	{
		if (!HasContent())
		{
			return null;
		}
		return ((CellData3)Value).afzy();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Binding(Annotation value)
	{
		if (HasContent())
		{
			((CellData3)Value).afzx(value);
		}
	}

	/// <summary>
	/// A formula source with ubw shares or copies its FormulaBlock. Other formula sources become
	/// their display text. Values without content are copied by reference. Otherwise a fresh
	/// CellData3 is filled, and the result of afzx is ignored.
	/// </summary>
	internal void Bind(Cell5 source)
	{
		ClearAll();
		if (source.GetValueKind() == CellKind6.Formula)
		{
			if (source.ubw())
			{
				MergeFrom(source, null);
			}
			else
			{
				SetStringValue(source.DisplayText());
			}
			return;
		}
		if (!source.HasContent())
		{
			Value = source.Value;
			return;
		}
		if (tzd.agqe().tby().afmg)
		{
			tzd.agqe().tby().afmh.aaxe(this);
		}
		Value = new CellData3();
		((CellData3)Value).afzx(source, (CellData3)source.Value, this, null);
	}

	/// <summary>
	/// Assign works like Bind, but when afzx returns false it falls back to the raw source value.
	/// For RichText it falls back to the display text instead. It then also copies the style index.
	/// </summary>
	internal void Assign(Cell5 source)
	{
		ClearAll();
		if (source.GetValueKind() == CellKind6.Formula)
		{
			if (source.ubw())
			{
				MergeFrom(source, null);
			}
			else
			{
				SetStringValue(source.DisplayText());
			}
		}
		else if (!source.HasContent())
		{
			Value = source.Value;
		}
		else
		{
			if (tzd.agqe().tby().afmg)
			{
				tzd.agqe().tby().afmh.aaxe(this);
			}
			Value = new CellData3();
			if (!((CellData3)Value).afzx(source, (CellData3)source.Value, this, null))
			{
				if (source.ValueKind() != StepKind.RichText)
				{
					Value = source.Value;
				}
				else
				{
					SetStringValue(source.DisplayText());
				}
			}
		}
		if (source.tzd.agqe() == tzd.agqe())
		{
			CompareResult = source.ComputeSlot();
			return;
		}
		Resolve(source.BuildFormula());
	}

	internal void MergeFrom(Cell5 source, CellFormat9 format)
	{
		FormulaBlock block = (FormulaBlock)source.Value;
		// Inside one agqe, the block is shared and its akcz is incremented. Otherwise a new
		// FormulaBlock with the same akcy gets its areas copied relative to this cell and is
		// registered with tzd.agox().
		if (tzd.agqe() == source.tzd.agqe() && block.HasData())
		{
			block.akcz++;
			Value = block;
			return;
		}
		FormulaBlock copy = new FormulaBlock(block.akcy, (byte[])null);
		copy.CopyAreasFrom(source, block, this);
		tzd.agox().asxv(copy);
		Value = copy;
	}

	/// <summary>
	/// When format.abza is set or both cells share agqe, the data and CompareResult are taken over
	/// as they are. Otherwise the source's style index is remapped, and the mapping is cached in
	/// format.abzb.
	/// </summary>
	internal void Resolve(Cell5 source, CellFormat9 format)
	{
		ClearAll();
		if (source.GetValueKind() == CellKind6.Formula)
		{
			if (source.ubw())
			{
				MergeFrom(source, format);
			}
			else
			{
				SetStringValue(source.DisplayText());
			}
		}
		else if (!source.HasContent())
		{
			Value = source.Value;
		}
		else
		{
			Value = new CellData3();
			if (format.abza || source.tzd.agqe() == tzd.agqe())
			{
				((CellData3)Value).afzx((CellData3)source.Value, source.tzd.agqe(), tzd.agqe(), format);
			}
			else if (format.abzo() && ((CellData3)source.Value).afzx(source.tzd, source.tzd.agqe(), format.abzg, format.abzh))
			{
				SetObjectValue(source.tzq());
			}
			else if (!((CellData3)Value).afzx(source, (CellData3)source.Value, this, format))
			{
				SetObjectValue(source.Value);
			}
		}
		if (format.abza || source.tzd.agqe() == tzd.agqe())
		{
			CompareResult = source.CompareResult;
			return;
		}
		// A source index that was already mapped reuses the cached target index.
		if (format.abzb[source.CompareResult] != null)
		{
			CompareResult = (int)format.abzb[source.CompareResult];
			return;
		}
		int sourceIndex = source.CompareResult;
		CellStyle4 style = source.BuildFormula();
		if (style == null)
		{
			CompareResult = -1;
		}
		else if (style.apbg() == -1 || style.apbg() == 0)
		{
			CompareResult = tzd.agqe().tbs(style);
		}
		else
		{
			// Otherwise the apbg index is mapped first. For example, if apbg 3 is not cached,
			// source style 3 is converted by aaye and stored under key 3. Then aaxz builds the
			// target index from the style and that mapped number.
			if (format.abzb[style.apbg()] == null)
			{
				CellStyle4 sourceStyle = source.tzd.agqe().tbs(style.apbg());
				format.abzb.Add(style.apbg(), tzd.agqe().tdl().aaye(sourceStyle));
			}
			int num = (int)format.abzb[style.apbg()];
			CompareResult = tzd.agqe().tdl().aaxz(style, num);
		}
		// Stores the mapping so later cells with the same source index take the cached branch
		// above.
		format.abzb.Add(sourceIndex, CompareResult);
	}

	internal object Value2()
	{
		if (HasContent())
		{
			return ((CellData3)Value).afzt;
		}
		return Value;
	}

	/// <summary>
	/// A Value that is not a FormulaBlock makes this cast throw InvalidCastException.
	/// </summary>
	internal FormulaBlock AsNode()
	{
		return (FormulaBlock)Value;
	}

	/// <summary>
	/// Normalizes values for comparison. An Int32 5 becomes the double 5.0, a formula string
	/// becomes the result of yhe, a DateTime is converted by avfc, and an ErrorValue becomes its
	/// akcy.
	/// </summary>
	internal object NormalizeValue()
	{
		object obj = Value;
		if (obj == null)
		{
			return null;
		}
		if (obj is CellData3)
		{
			obj = ((CellData3)obj).afzt;
			if (obj == null)
			{
				return null;
			}
		}
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		switch (typeCode)
		{
		case TypeCode.Int32:
			return (double)(int)obj;
		case TypeCode.Double:
		{
			if (double.TryParse(obj.ToString(), out var result))
			{
				// Rounding to 14 places removes binary noise; for example, 0.30000000000000004
				// becomes 0.3.
				return Math.Round(result, 14);
			}
			return obj;
		}
		case TypeCode.Decimal:
			return obj;
		case TypeCode.String:
		{
			bool bisFormular;
			object obj2 = TextHelper.yhe((string)obj, out bisFormular);
			if (bisFormular)
			{
				return obj2;
			}
			return obj;
		}
		case TypeCode.DateTime:
			return AddressParser.avfc((DateTime)obj, tzd.agqe().tby().afmz().zpp());
		default:
			if (obj is ErrorValue)
			{
				return ((ErrorValue)obj).akcy;
			}
			return obj;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte Flags()
	{
		return Cell().afzz();
	}

	/// <summary>
	/// Writes to a cell without content are silently ignored. set_IsLocked and the getters call
	/// Cell() without this check.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Priority(byte value)
	{
		if (HasContent())
		{
			Cell().afzx(value);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Enabled()
	{
		return Cell().afzx();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_IsLocked(bool value)
	{
		Cell().afzz(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte Level()
	{
		return Cell().afzv;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Weight(byte value)
	{
		if (HasContent())
		{
			Cell().afzv = value;
		}
	}

	internal void SetData(CellData3 data)
	{
		Value = data;
	}

	internal void SetRaw(object value)
	{
		Value = value;
	}

	/// <summary>
	/// Unlike SetRaw, this keeps an existing CellData3 wrapper and replaces only its afzt.
	/// </summary>
	internal void SetValue(object value)
	{
		if (Value is CellData3)
		{
			((CellData3)Value).afzt = value;
		}
		else
		{
			Value = value;
		}
	}

	/// <summary>
	/// Returns true when the incoming value equals the stored afzt. It also returns true when a
	/// null input meets a null or near-zero stored value.
	/// </summary>
	private bool UpdateValue(object newValue)
	{
		bool result = false;
		CellData3 obj = (CellData3)Value;
		if (newValue != null)
		{
			if (newValue is FormulaToken2)
			{
				newValue = TextHelper.yhc((FormulaToken2)newValue);
			}
			else if (newValue is Array)
			{
				// A read-only cell hands the whole array to BinaryCodec.mcb and keeps its value.
				if (IsReadOnly())
				{
					BinaryCodec.mcb(newValue, this);
					return false;
				}
				// Only the top-left element is kept. An array that is not jagged, such as
				// object[,], makes this cast throw.
				object[][] array = (object[][])newValue;
				newValue = array[0][0];
			}
			if (newValue.Equals(obj.afzt))
			{
				result = true;
			}
			obj.afzt = newValue;
			return result;
		}
		// A null input stores 0.0 when nothing was stored. A stored double below 1E-05 in
		// magnitude, such as 0.000001, is kept. Anything else is cleared to null.
		if (obj.afzt == null)
		{
			obj.afzt = 0.0;
			return true;
		}
		if (obj.afzt is double && Math.Abs((double)obj.afzt) < 1E-05)
		{
			return true;
		}
		obj.afzt = null;
		return false;
	}
}
