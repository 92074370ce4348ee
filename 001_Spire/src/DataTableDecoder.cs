using System;
using System.Collections;
using System.Text;

internal class DataTableDecoder
{
        private const short DecimalPointNibble = (short)0x0A;
    private const short ExponentNibble = (short)0x0B;
    private const short NegativeExponentNibble = (short)0x0C;
    private const short ReservedNibble = (short)0x0D;
    private const short MinusNibble = (short)0x0E;
    private const short EndNibble = (short)0x0F;

        private readonly byte[] data;
    private int position;
    private readonly Hashtable entries = new Hashtable();
    private ArrayList operands = new ArrayList();

        internal DataTableDecoder(byte[] data) { this.data = data; }

    internal Hashtable ParseTable() {            
        for (; this.position < data.Length; this.ReadOperand())
			;

        return this.entries;
    }

        private void ReadOperand() {
        
        byte[] vals = new byte[5]; 
        
        vals[0] = this.ReadByte();

        if (vals[0] <= (short)0x15) {

            if (vals[0] == (short)0x0C) {                
                vals[1] = this.ReadByte();                
                this.entries.Add((1200 + vals[1]), this.operands);                
            }
            else
                this.entries.Add((int)vals[0], this.operands);
            this.operands = new ArrayList();
        }
        else if (vals[0] == (short)0x1E) {
            this.operands.Add(((this.ReadReal())));
        }
        else if (vals[0] >= (short)0x20 && vals[0] <= (short)0xF6) {            
            this.operands.Add((vals[0] - 0x8B));
        }
        else {
            vals[1] = this.ReadByte();
            if (vals[0] >= (short)0xF7 && vals[0] <= (short)0xFA) { 
                // +ve 2 byte            
                this.operands.Add(((vals[0] - 0xF7) * 256 + vals[1] + 108));
            }
            else if (vals[0] >= (short)0xFB && vals[0] <= (short)0xFE) {       
                // -ve 2 byte            
                this.operands.Add(- ((vals[0] - 0xFB) * 256) - vals[1] - 108);
            }
            else {
                vals[2] = this.ReadByte();
                if (vals[0] == (short)0x1C) {
                    // Shortint            
                    this.operands.Add((short)((vals[1] << 8) | vals[2])); 
                }
                else {
                    vals[3] = this.ReadByte();
                    vals[4] = this.ReadByte();
                    if (vals[0] != (short)0x1D)
                        throw new ArgumentException();
                    // Longint            
                    this.operands.Add(
                        ((vals[1] << 24) | (vals[2] << 16) |
                        (vals[3] << 8) | vals[4]));
                }
            }
        }
    }

        /// <summary> [1e byte b0 b1] :
    /// 
    /// Most significant 4 bits of b0 give the first value as follows: 
    /// '0' thru '9' represent digits 0 thru 9
    /// 'a' represents a decimal point
    /// 'b' represents 'E+'
    /// 'c' represents 'E-'
    /// 'e' represents a negative sign
    /// 'f' is a terminator
    /// 
    /// The least significant 4 bits of b0 represent the second value in 
    /// the same manner
    /// </summary> 
    private double ReadReal() {    
        StringBuilder b = new StringBuilder();
        bool exitSent = false;
        
        for (short[] nbs = new short[2]; !exitSent; ) {
            // multiple loops can occur for large decimal values
                
            // get the next 2 nibbles
            short vals = (short)(this.ReadByte());
            nbs[0] = (short)((vals & 0xF0) >> 4);
            nbs[1] = (short)(vals & 0x0F);

            // for each nibble of each byte...
            for (int i = 0; i < 2; i++) {                                       
                switch (nbs[i]) {
                    case (short)0x0A:  // .
                        b.Append(".");
                        break;
                    case (short)0x0B:  // 'E+'
                        b.Append("E+");
                        break;
                    case (short)0x0C:  // 'E-'
                        b.Append("E-");
                        break;
                    case (short)0x0D:
                        throw new ArgumentException();
                    case (short)0x0E:
                        // negative sign
                        b.Append("-");
                        break;
                    case (short)0x0F:
                        // stop when we receive the stop value, 0xF
                        exitSent = true;
                        break;
                    default:
                        // digits 0 - 9
                        b.Append(nbs[i]);
                        break;
                }                                                                
            }
        }

        return (TextDecoder.ParseDouble(b.ToString()));
    }
		private byte ReadByte() { return (this.data[this.position++]); }
	}
