/*
 * Models an attribute token in a parsed formula: a flag byte, a 16-bit operand and, when the
 * choose bit is set, a table of 16-bit jump entries. InfillPTG reads the flags, operand and
 * optional table from a DataProvider and moves the caller's offset past the token. ToByteArray
 * writes the same fields behind a leading token-code byte, and GetSize gives that length for both
 * directions. The flag bits decide how the token renders: PushTokens and ToString produce runs of
 * spaces for the extended form, nothing when every flag is clear, and otherwise defer to the base
 * class or return fixed text.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Formulas;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Reflection;
using System.Collections.Generic;


using System.Globalization;

namespace MellaRio.Core.Parser.Biff_Records.Formula
{
	/// <summary>
	/// Attribute token whose meaning depends on which flag bits are set, and whose operand is read
	/// either as one 16-bit value or as two separate bytes.
	/// </summary>
	[CLSCompliant(false), FormulaTokenAttribute(FormulaToken.tAttr)]
	internal class AttrToken : FunctionVarToken
	{
		/// <summary>
		/// Flag bits, one per Is* property: 0x01 volatile, 0x02 if, 0x04 choose, 0x08 goto, 0x10
		/// skip, 0x20 sum, 0x40 extended.
		/// </summary>
		private byte m_data;
		/// <summary>
		/// Operand: for choose it is the jump-entry count minus one; for extended the low byte
		/// holds bits such as HasSpace and the high byte holds a space count.
		/// </summary>
		private ushort m_offset;
		/// <summary>
		/// Filled only by InfillPTG when the choose bit is set.
		/// </summary>
		private ushort[] m_jumptable;

		#region constructors
		public AttrToken() : base()
		{
			this.m_data = 0;
			this.m_offset = 0;
			this.ParamCount = 1;
			this.TokenCode = FormulaToken.tAttr;
		}
		public AttrToken(DataProvider data, int Offset, ExcelVersion version)
			: base(data, Offset, version)
		{
		}

		public AttrToken(byte ormula, ushort offset)
		{
			this.TokenCode = FormulaToken.tAttr;
			m_data = ormula;
			m_offset = offset;
			// ParamCount is 0 only when the flags equal exactly 1, so a token flagged volatile and
			// nothing else takes no argument; any other value, including 0, gives one.
			this.ParamCount = m_data != 1 ? (byte)1 : (byte)0;
		}
		/// <summary>
		/// The casts truncate, so an ormula of 0x141 keeps only 0x41.
		/// </summary>
		public AttrToken(int ormula, int offset)
			: this((byte)ormula, (ushort)offset)
		{
		}
		#endregion

		#region properties

		public byte Flags
		{
			get
			{
				return this.m_data;
			}
		}

		public ushort Offset
		{
			get
			{
				return this.m_offset;
			}
			set
			{
				this.m_offset = value;
			}
		}

		public int LowByte
		{
			get
			{
				return this.m_offset & byte.MaxValue;
			}
			internal set
			{
				// 65280 is 0xFF00, so the high byte is kept and only the low byte replaced: 0x1234
				// with value 0x56 becomes 0x1256.
				this.m_offset = (ushort)((int)this.m_offset & 65280 | value & (int)byte.MaxValue);
			}
		}


		public int HighByte
		{
			get
			{
				// Returns -1 when the operand is not split into bytes.
				return !(this.IsExtended) ? -1 : (int)(this.m_offset >> 8);
			}
			set
			{
				if (!this.IsExtended)
				{
					throw new NotSupportedException();
				}
				if (value >= 1)
				{
					if (value <= (int)byte.MaxValue)
					{
						// Keeps the low byte and sets the high one: offset 0x0004 with value 3
						// becomes 0x0304.
						this.m_offset = (ushort)(((int)this.m_offset & (int)byte.MaxValue) + (value << 8));
						return;
					}
				}
				// Any value outside 1 to 255, including 0, reaches this throw.
				throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
			}
		}

		public bool HasSpace
		{
			get
			{
				return this.IsExtended && ((int)this.m_offset & 4) != 0;
			}
			set
			{
				if (!this.IsExtended)
				{
					throw new NotSupportedException();
				}
				// -5 is the complement of 4, so only bit 0x04 is cleared and the rest of the
				// operand stays.
				this.m_offset = (ushort)(!value ? (int)this.m_offset & -5 : (int)this.m_offset | 4);

			}
		}

		public bool IsVolatile
		{
			get
			{
				return (m_data & 0x01) == 0x01;
			}
			set
			{
				if (value)
				{
					m_data |= 0x01;
				}
				else
				{
					m_data &= unchecked((byte)~0x01);
				}
			}
		}

		public bool IsIf
		{
			get
			{
				return (m_data & 0x02) == 0x02;
			}
			set
			{
				if (value)
				{
					m_data |= 0x02;
				}
				else
				{
					m_data &= unchecked((byte)~0x02);
				}
			}
		}
		public bool IsChoose
		{
			get
			{
				return (m_data & 0x04) == 0x04;
			}
			set
			{
				m_data = value ? (byte)(m_data | 0x04) : (byte)(m_data & ~0x04);
			}
        }

        public bool IsGoto
        {
            get
            {
                return (m_data & 0x08) == 0x08;
            }
            set
            {
                if (value)
                {
                    m_data |= 0x08;
                }
                else
                {
                    m_data &= unchecked((byte)~0x08);
                }
            }
        }

        public bool IsSkip
        {
            get
            {
                return (m_data & 0x10) == 0x10;
            }
            set
            {
                if (value)
                {
                    m_data |= 0x10;
                }
                else
                {
                    m_data &= unchecked((byte)~0x10);
                }
            }
        }
        public bool IsSum
        {
            get
            {
                return (m_data & 0x20) == 0x20;
            }
            set
            {
                m_data = value ? (byte)(m_data | 0x20) : (byte)(m_data & ~0x20);
            }
        }


        public bool IsExtended
        {
            get
            {
                return ((m_data & 0x40) == 0x40);
            }
            set
            {
                if (value)
                {
                    m_data |= 0x40;
                }
                else
                {
                    m_data &= unchecked((byte)~0x40);
                }
            }
        }

        #endregion
        #region methods

        public override int GetSize(ExcelVersion version)
        {
            if (this.IsChoose)
            {
                // Four bytes (code, flags, operand) plus two per jump entry: three entries give
                // 10.
                return 4 + this.m_jumptable.Length * 2;
            }
            return 4;
        }

        #region FormulaToString

        public override void PushTokens(FormulaUtil provider, Stack<object> stack, bool isShared)
        {
            string outString = String.Empty;
            object o;
            string sFormula;

            if (this.IsExtended)
            {
                // HighByte cannot be -1 here because the extended bit is set, so the count is 0 to
                // 255.
                outString = new string(' ', this.HighByte);
                if (!this.HasSpace)
                {
                    // Without the space bit, the token itself goes on the stack instead of text.
                    stack.Push(this);
                    return;
                }
                o = stack.Pop();
                sFormula = o.ToString();
                // When the top entry starts with a space and ends with the given suffix, the
                // spaces are attached to the entry below it instead; the popped top is pushed back
                // afterwards so the stack order is unchanged.
                if (sFormula.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) && sFormula[0] == ' ')
                {
                    sFormula = stack.Pop().ToString();
                }
                else
                {
                    o = null;
                }
                stack.Push(sFormula + outString);
                if (o != null)
                {
                    stack.Push(o);
                }
                return;
            }
            // With no flags set, the token adds nothing to the stack.
            if (this.m_data == 0)
            {
                return;
            }
            base.PushTokens(provider, stack, isShared);
        }
        #endregion

        public override string ToString(FormulaUtil formula, int row, int column, bool isShared, NumberFormatInfo numberFormatInfo, bool formulaR1C1)
        {
            int n;

            // Checked in this order, so a token with several bits set returns the result of the
            // first match; skip, if and goto, like the final fallback, return the same fixed text.
            if (this.IsSkip)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("亜宥庥媲掯妈娰", 1376);
            }
            if (this.IsIf)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("亜宥庥媲掯妈娰", 1376);
            }
            if (this.IsGoto)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("亜宥庥媲掯妈娰", 1376);
            }
            if (this.IsChoose)
            {
                return string.Empty;
            }
            if (this.IsExtended)
            {
                n = this.HighByte;
                return new string(' ', n);
            }
            if (this.m_data == 0)
            {
                return string.Empty;
            }
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("亜宥庥媲掯妈娰", 1376);
        }
        #region implemented methods

        public override byte[] ToByteArray(ExcelVersion version)
        {
            byte[] data = new byte[this.GetSize(version)];
            int Offset = 0;
            // The first byte is a fixed token code; InfillPTG does not read it, since its offset
            // starts at the flag byte.
            data[Offset] = 25;
            Offset += 1;
            data[Offset] = this.m_data;
            Offset += 1;
            // The operand is written in the byte order BitConverter uses on the running platform.
            Buffer.BlockCopy(BitConverter.GetBytes(this.m_offset), 0, data, Offset, 2);
            Offset += 2;
            if (this.IsChoose)
            {
                // BlockCopy counts bytes, and GetSize minus the four header bytes equals two bytes
                // per table entry.
                Buffer.BlockCopy(this.m_jumptable, 0, data, Offset, this.GetSize(version) - Offset);
            }
            return data;
        }
        #region InfillPTG

        public override void InfillPTG(DataProvider datas, ref int Offset, ExcelVersion version)
        {
            int Arrays_Count;
            int i;

            // Remembers where the flag byte was, so the final offset can be set from the token
            // size.
            int nloc1 = Offset;
            this.TokenCode = FormulaToken.tAttr;
            this.m_data = datas.ReadByte(Offset++);
            this.m_offset = datas.ReadUInt16(Offset);
            Offset += 2;
            if (this.IsChoose)
            {
                // The operand stores one less than the entry count: an operand of 2 reads three
                // entries.
                Arrays_Count = this.m_offset + 1;
                this.m_jumptable = new ushort[Arrays_Count];
                for (i = 0; i < Arrays_Count; i++)
                {
                    this.m_jumptable[i] = datas.ReadUInt16(Offset);
                    Offset += 2;
                }
            }
            else
            {
                // Same rule as the constructor: only flags equal to exactly 1 give zero
                // parameters. Choose tokens keep their current ParamCount.
                this.ParamCount = this.m_data == 1 ? (byte)0 : (byte)1;
            }
            // GetSize counts the token-code byte in front of the flag byte, so subtracting 1
            // leaves Offset just past the token. With a plain token starting at 10, this gives 10
            // + 4 - 1 = 13.
            Offset = nloc1 + this.GetSize(version) - 1;
        }
        #endregion
        #endregion
        #endregion

    }
}
