/*
 * Keeps a cell's value in two forms that stay in step lazily: a decoded object and an encoded byte
 * array. Setting Value drops the bytes, and reading Value decodes them when no object is cached.
 * Reading Data encodes the object when no bytes exist: strings starting with "=" are parsed as
 * formulas using the two ints from cell.xtd.bbds(), and any other object goes through
 * MessageRouter.Serialize. CopyFrom clones another instance's state, re-encoding its bytes between
 * two sheet contexts.
 */
using System;

internal class CellValue6
{
	/// <summary>
	/// Copies the cached value, flag and mode, then rebuilds the bytes through BinaryEncoder.mcq.
	/// When options are given with abzp false and abzs set, the new bytes also go to ReadTable. The
	/// cell and the MaxSeen and MinSeen fields are not copied.
	/// </summary>
	internal void CopyFrom(CellValue6 A_0, SheetContext3 A_1, SheetContext3 A_2, CopyOptions A_3, int A_4, int A_5)
	{
		this.cachedValue = A_0.cachedValue;
		this.enabled = A_0.enabled;
		this.mode = A_0.mode;
		if (A_0.encodedData != null)
		{
			this.encodedData = BinaryEncoder.mcq(A_1, A_2, A_0.encodedData, -1, A_4, A_5);
			if (A_3 != null && !A_3.abzp && A_3.abzs != null)
			{
				MessageRouter.ReadTable(this.encodedData, -1, this.encodedData.Length, A_3.abzs, A_2);
			}
		}
	}

	internal double MaxSeen = double.MinValue;

	internal double MinSeen = double.MaxValue;

	private byte[] encodedData;

	private object cachedValue;

	private CellKind mode;

	private bool enabled = true;

	private Cell3 cell;

	internal CellValue6(Cell3 A_0)
	{
		this.cell = A_0;
	}

	internal CellValue6(Cell3 A_0, CellKind A_1, object A_2)
	{
		this.cell = A_0;
		this.Value = A_2;
		// Assigns the field directly, so a Formula or ArrayFormula mode does not clear the value
		// as the Mode setter would.
		this.mode = A_1;
	}

	public object Value
	{
		get
		{
			// If decoding leaves the value null, each later read decodes again.
			if (this.cachedValue == null)
			{
				this.DecodeValue();
			}
			return this.cachedValue;
		}
		set
		{
			this.cachedValue = value;
			this.encodedData = null;
		}
	}

	/// <summary>
	/// Unlike the Value setter, this keeps encodedData, so Data keeps returning the previous bytes.
	/// </summary>
	internal void SetNumber(double A_0)
	{
		this.cachedValue = A_0;
	}

	internal void EncodeValue()
	{
		if (this.cachedValue != null)
		{
			if (this.cachedValue is string && ((string)this.cachedValue).StartsWith("="))
			{
				string text = (string)this.cachedValue;
				int[] array = this.cell.xtd.bbds();
				// Without these two ints no formula is encoded and encodedData stays null.
				if (array == null)
				{
					return;
				}
				this.encodedData = this.cell.xuj().tds().mcq(text, array[0], array[1], default(ParseOptions2), ElementDescriptor.Cell, true, true);
				return;
			}
			this.encodedData = MessageRouter.Serialize(this.cell.xuj(), this.cachedValue);
		}
	}

	internal void DecodeValue()
	{
		if (this.encodedData == null)
		{
			return;
		}
		// Payloads of exactly 4 bytes (when afow() is true) or 2 bytes (otherwise) are left
		// undecoded, so the value stays null.
		if (this.cell.xuj().tcn().afow())
		{
			if (this.encodedData.Length == 4)
			{
				return;
			}
		}
		else if (this.encodedData.Length == 2)
		{
			return;
		}
		this.cachedValue = MessageRouter.Deserialize(this.cell.xuj(), this.encodedData, -1);
		if (this.cachedValue != null)
		{
			return;
		}
		int[] array = this.cell.xtd.bbds();
		if (array == null)
		{
			// When Deserialize returns null, the bytes are rendered as text through aoyo instead.
			return;
		}
		this.cachedValue = this.cell.xuj().tbt().aoyo(-1, this.encodedData, array[0], array[1], true);
	}

	internal string Text
	{
		get
		{
			if (this.encodedData != null)
			{
				int[] array = this.cell.xtd.bbds();
				if (array == null)
				{
					// Unlike EncodeValue, which gives up here, Text falls back to two zeros.
					array = new int[2];
				}
				string text = this.cell.xuj().tbt().aoyo(-1, this.encodedData, array[0], array[1], true);
				// Drops the first character, matching how string values lose their leading "=".
				return text.Substring(1);
			}
			if (this.cachedValue == null)
			{
				return null;
			}
			if (this.cachedValue is string)
			{
				string text2 = (string)this.cachedValue;
				if (text2.StartsWith("="))
				{
					return text2.Substring(1);
				}
				return text2;
			}
			return this.cachedValue.ToString();
		}
		set
		{
			string text = "=" + value;
			int[] array = this.cell.xtd.bbds();
			if (array == null)
			{
				array = new int[2];
			}
			// Assigning through Data also refreshes cachedValue via Deserialize.
			this.Data = this.cell.xuj().tds().mcq(text, array[0], array[1], default(ParseOptions2), ElementDescriptor.Cell, true, true);
		}
	}

	internal double NumericValue
	{
		get
		{
			if (this.cachedValue != null)
			{
				if (this.cachedValue is double)
				{
					return (double)this.cachedValue;
				}
				if (this.cachedValue is int)
				{
					return (double)((int)this.cachedValue);
				}
				if (this.cachedValue is DateTime)
				{
					return DateConverter.avft((DateTime)this.cachedValue, this.cell.xuj().tcn().afnp().zqe());
				}
			}
			// Any other type, or no cached value, reads as 0.0.
			return 0.0;
		}
	}

	internal bool HasPrefix
	{
		get
		{
			if (this.encodedData != null)
			{
				// With bytes present the answer is the negation of ReadFlagged; otherwise only a
				// string starting with "-" counts.
				return !MessageRouter.ReadFlagged(this.cell.xuj(), this.encodedData, -1, false);
			}
			return this.cachedValue is string && ((string)this.cachedValue).StartsWith("-");
		}
	}

	internal byte[] Data
	{
		get
		{
			if (this.encodedData == null)
			{
				this.EncodeValue();
			}
			return this.encodedData;
		}
		set
		{
			this.encodedData = value;
			this.cachedValue = MessageRouter.Deserialize(this.cell.xuj(), value, -1);
		}
	}

	internal void Reformat(bool A_0, int A_1, int A_2)
	{
		if (this.encodedData != null)
		{
			this.encodedData = PayloadTransformer.TransformPayload(A_0, this.encodedData, -1, A_1, A_2, true);
		}
	}

	public CellKind Mode
	{
		get
		{
			return this.mode;
		}
		set
		{
			this.mode = value;
			// Formula modes drop the cached object so the next Value read decodes it from the
			// bytes.
			if (value == CellKind.Formula)
			{
				this.cachedValue = null;
				return;
			}
			if (value == CellKind.ArrayFormula)
			{
				this.cachedValue = null;
			}
		}
	}

	public bool IsEnabled
	{
		get
		{
			return this.enabled;
		}
		set
		{
			this.enabled = value;
		}
	}
}
