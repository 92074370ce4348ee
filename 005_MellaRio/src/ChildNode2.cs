/*
 * Keeps one value in two interchangeable forms, a plain object and an encoded byte array, and
 * converts lazily between them through the owning CellRecord11. Reading Value decodes the bytes
 * when no object is cached, and reading Bytes encodes the object when no bytes exist. Strings
 * starting with "=" are encoded as formulas using the two numbers from record.xty.bben(), and
 * GetText and SetText work on that formula text without its leading "=".
 */
using System;

internal class ChildNode2
	{
		private byte[] encoded;

		private object cellValue;

		private bool enabled = true;

		private ShapeKind kind;

		private CellRecord11 record;

		internal double MinimumValue = double.MinValue;

		internal double MaximumValue = double.MaxValue;

		internal ChildNode2(CellRecord11 A_0)
		{
			record = A_0;
		}

		internal ChildNode2(CellRecord11 A_0, ShapeKind A_1, object A_2)
		{
			record = A_0;
			Value = A_2;
			kind = A_1;
		}

		/// <summary>
		/// Copies the object, flag and kind, then re-encodes the other node's bytes through
		/// ArrayHelper.mdl with both workbooks and A_4, A_5. The new bytes go to ReadHashtable only
		/// when A_3 is non-null, acak is false and acan is set.
		/// </summary>
		internal void CopyState(ChildNode2 A_0, Workbook2 A_1, Workbook2 A_2, RenderState A_3, int A_4, int A_5)
		{
			cellValue = A_0.cellValue;
			enabled = A_0.enabled;
			kind = A_0.kind;
			if (A_0.encoded == null)
			{
				return;
			}
			encoded = ArrayHelper.mdl(A_1, A_2, A_0.encoded, -1, A_4, A_5);
			if (A_3 == null || A_3.acak || A_3.acan == null)
			{
				return;
			}
			BinaryCodecHelper.ReadHashtable(encoded, -1, encoded.Length, A_3.acan, A_2);
		}

		public object Value
		{
			get
			{
				if (cellValue == null)
				{
					DecodeBytes();
				}
				return cellValue;
			}
			set
			{
				// With the bytes cleared, the object becomes the only source, and the next Bytes
				// read re-encodes it.
				cellValue = value;
				encoded = null;
			}
		}

		internal void SetNumber(double A_0)
		{
			cellValue = A_0;
		}

		internal void EncodeFromText()
		{
			if (cellValue == null)
			{
				return;
			}
			if (cellValue is string)
			{
				string text = (string)cellValue;
				if (text.StartsWith("="))
				{
					// Without the two numbers, a formula string stays unencoded; the method
					// returns and does not fall back to the generic encoder.
					int[] array = record.xty.bben();
					if (array != null)
					{
						encoded = record.xve().ten().mdl(text, array[0], array[1], CalcOption.None, TextAlignment2.Left, true, true);
					}
					return;
				}
			}
			encoded = BinaryCodecHelper.ToBytes(record.xve(), cellValue);
		}

		internal void DecodeBytes()
		{
			if (encoded == null)
			{
				return;
			}
			// An encoded array of exactly 4 bytes when afpr() is true, or 2 otherwise, counts as
			// empty, so cellValue is left unchanged.
			int skipLength = record.xve().tdi().afpr() ? 4 : 2;
			if (encoded.Length == skipLength)
			{
				return;
			}
			// The generic decoder runs first, and the bytes are read as formula text only if it
			// yields null.
			cellValue = BinaryCodecHelper.FromBytes(record.xve(), encoded, -1);
			if (cellValue != null)
			{
				return;
			}
			int[] array = record.xty.bben();
			if (array == null)
			{
				return;
			}
			cellValue = record.xve().tco().aozj(-1, encoded, array[0], array[1], true);
		}

		internal string GetText()
		{
			if (encoded == null)
			{
				if (cellValue == null)
				{
					return null;
				}
				if (!(cellValue is string))
				{
					return cellValue.ToString();
				}
				string text = (string)cellValue;
				if (text.StartsWith("="))
				{
					return text.Substring(1);
				}
				return text;
			}
			int[] array = record.xty.bben();
			// Missing numbers default to 0 and 0 here, whereas EncodeFromText and DecodeBytes give
			// up.
			if (array == null)
			{
				array = new int[2];
			}
			int num = array[0];
			int num2 = array[1];
			string result = record.xve().tco().aozj(-1, encoded, num, num2, true);
			// This drops the "=" that SetText adds; SetText("A1+1") encodes "=A1+1", and GetText
			// then returns "A1+1".
			return result.Substring(1);
		}

		internal void SetText(string A_0)
		{
			string text = "=" + A_0;
			int[] array = record.xty.bben();
			if (array == null)
			{
				array = new int[2];
			}
			int num = array[0];
			int b = array[1];
			Bytes = record.xve().ten().mdl(text, num, b, CalcOption.None, TextAlignment2.Left, true, true);
		}

		internal double AsDouble
		{
			get
			{
				if (cellValue is double)
				{
					return (double)cellValue;
				}
				if (cellValue is int)
				{
					return (int)cellValue;
				}
				if (cellValue is DateTime)
				{
					DateTime from = (DateTime)cellValue;
					return DateConverter.avgo(from, record.xve().tdi().afok().zqz());
				}
				// Any other type, including null and strings, counts as 0.
				return 0d;
			}
		}

		internal bool IsText
		{
			get
			{
				if (encoded != null)
				{
					// Encoded bytes decide through the negated ReadFlag, while a plain string
					// counts as text only when it begins with an apostrophe.
					return !BinaryCodecHelper.ReadFlag(record.xve(), encoded, -1, false);
				}
				if (cellValue is string)
				{
					return ((string)cellValue).StartsWith("'");
				}
				return false;
			}
		}

		internal byte[] Bytes
		{
			get
			{
				if (encoded == null)
				{
					EncodeFromText();
				}
				return encoded;
			}
			set
			{
				encoded = value;
				cellValue = BinaryCodecHelper.FromBytes(record.xve(), value, -1);
			}
		}

		internal void WriteRange(bool A_0, int A_1, int A_2)
		{
			if (encoded != null)
			{
				// Only encoded bytes are rewritten, and a value held just as an object is left as
				// it is.
				encoded = CodecSelector.SelectCodec(A_0, encoded, -1, A_1, A_2, true);
			}
		}

		public ShapeKind Kind
		{
			get
			{
				return kind;
			}
			set
			{
				kind = value;
				// These kinds drop the cached object, so the next Value read decodes it from the
				// bytes.
				if (value == ShapeKind.Number || value == ShapeKind.Formula)
				{
					cellValue = null;
				}
			}
		}

		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}
	}
