/*
 * Serializes six texts taken from an afb into the inherited byte field flp. Each text joins three
 * indexed lookups, and the buffer is sized from their lengths. When any text is non-empty, a flag
 * byte and then the six texts are written in a fixed order, with each empty text stored as a
 * four-byte 0xff marker.
 */
using System;
using sprᰙᰙਟ.Charts.ᰙᰛ;

namespace sprᰙᰙਟ.Charts.ᰙᰝ
{
    internal class sprᨛ : ev
    {
        #region Constructor
        internal sprᨛ()
        {
            // Every instance sets the inherited field ᜁ to 479.
            this.ᜁ = 479;
        }
        #endregion

        #region Methods
        internal void ᜀ(afb source)
        {
            string firstText;
            string secondText;
            string thirdText;
            string fourthText;
            string fifthText;
            string sixthText;
            // Each text concatenates one source method's results for indices 0, 1 and 2.
            firstText=source.ᜊ(0)+source.ᜊ(1)+source.ᜊ(2);
            secondText=source.ᜑ(0)+source.ᜑ(1)+source.ᜑ(2);
            thirdText=source.ᜈ(0)+source.ᜈ(1)+source.ᜈ(2);
            fourthText=source.ᜁ(0)+source.ᜁ(1)+source.ᜁ(2);
            fifthText=source.ᜐ(0)+source.ᜐ(1)+source.ᜐ(2);
            sixthText=source.kvb(0)+source.kvb(1)+source.kvb(2);
            // 26 is the two leading bytes plus six four-byte markers, and each character adds two
            // bytes; for example, if "ab" is the only non-empty text, the size is 26 + 4 = 30
            // bytes.
            int size=26+2*firstText.Length+2*secondText.Length+2*thirdText.Length+2*fourthText.Length+2*fifthText.Length+2*sixthText.Length;
            this.flp=new byte[size];
            byte flags=0;
            // If all six texts are empty, nothing is written and flp stays a zero-filled 26-byte
            // array.
            if(firstText.Length>0||secondText.Length>0||thirdText.Length>0||fourthText.Length>0||fifthText.Length>0||sixthText.Length>0)
            {
                if(source.ᜡ())
                {
                    flags|=0x01;
                }
                if(source.ᜱ())
                {
                    flags|=0x02;
                }
                if(source.ᜯ())
                {
                    flags|=0x04;
                }
                if(source.ᜉ())
                {
                    flags|=0x08;
                }
                // Bits 0x01 through 0x08 record four boolean queries on source, and higher bits
                // stay clear.
                this.flp[0]=flags;
                // Writing starts at index 2, so the byte at index 1 stays zero.
                int offset=2;
                byte[] marker=new byte[] {0xff, 0xff, 0xff, 0xff};
                // The write order is fifth, sixth, third, fourth, first, second, not the order the
                // texts were built; sprᨾ.ᜀ moves offset forward itself through the ref parameter.
                if(fifthText.Length>0)
                {
                    sprᨾ.ᜀ(this.flp, ref offset, fifthText);
                }
                else
                {
                    Array.Copy(marker, 0, this.flp, offset, 4);
                    offset+=4;
                }
                if(sixthText.Length>0)
                {
                    sprᨾ.ᜀ(this.flp, ref offset, sixthText);
                }
                else
                {
                    Array.Copy(marker, 0, this.flp, offset, 4);
                    offset+=4;
                }
                if(thirdText.Length>0)
                {
                    sprᨾ.ᜀ(this.flp, ref offset, thirdText);
                }
                else
                {
                    Array.Copy(marker, 0, this.flp, offset, 4);
                    offset+=4;
                }
                if(fourthText.Length>0)
                {
                    sprᨾ.ᜀ(this.flp, ref offset, fourthText);
                }
                else
                {
                    Array.Copy(marker, 0, this.flp, offset, 4);
                    offset+=4;
                }
                if(firstText.Length>0)
                {
                    sprᨾ.ᜀ(this.flp, ref offset, firstText);
                }
                else
                {
                    Array.Copy(marker, 0, this.flp, offset, 4);
                    offset+=4;
                }
                if(secondText.Length>0)
                {
                    sprᨾ.ᜀ(this.flp, ref offset, secondText);
                }
                else
                {
                    Array.Copy(marker, 0, this.flp, offset, 4);
                    offset+=4;
                }
            }
        }
        #endregion
    }
}
