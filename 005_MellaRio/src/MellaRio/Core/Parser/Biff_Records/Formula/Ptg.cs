using System;
using System.Globalization;

namespace MellaRio.Core.Parser.Biff_Records.Formula
{
	/// <summary>
	/// One parsed-expression token (ptg) of a BIFF formula (MS-XLS): a token code byte, then the
	/// token's own data, which each token class reads (InfillPTG), sizes (GetSize), writes
	/// (ToByteArray) and prints as formula text (ToString).
	/// </summary>
	[CLSCompliant(false)]
	internal abstract class Ptg : ICloneable
	{
		private FormulaToken m_code;

		protected Ptg()
		{
		}

		/// <summary>Reads the token at the offset: its code byte, then its data (InfillPTG).</summary>
		protected Ptg(DataProvider provider, int offset, ExcelVersion version)
		{
			m_code = (FormulaToken)provider.ReadByte(offset);
			offset++;
			InfillPTG(provider, ref offset, version);
		}

		public virtual FormulaToken TokenCode
		{
			get { return m_code; }
			set { m_code = value; }
		}

		/// <summary>The size of the token in bytes, its code byte included.</summary>
		public virtual int GetSize(ExcelVersion version)
		{
			return 1;
		}

		/// <summary>Reads the token's data after its code byte and moves the offset past it.</summary>
		public virtual void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
		{
		}

		/// <summary>The token as bytes: an array of GetSize bytes with the code byte first.</summary>
		public virtual byte[] ToByteArray(ExcelVersion version)
		{
			byte[] data = new byte[GetSize(version)];
			data[0] = (byte)m_code;
			return data;
		}

		/// <summary>The token as formula text, for the cell at the row and column.</summary>
		public virtual string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, NumberFormatInfo numberFormat, bool isForSerialization)
		{
			return m_code.ToString();
		}

		public override string ToString()
		{
			return ToString(null, 0, 0, false, NumberFormatInfo.InvariantInfo, false);
		}

		public virtual object Clone()
		{
			return MemberwiseClone();
		}
	}
}
