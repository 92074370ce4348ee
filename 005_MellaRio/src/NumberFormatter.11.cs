/*
 * Formats numbers in scientific notation, in three overrides. The first rounds a value's mantissa
 * with DoubleMath.ydy and aluu. The second finds the decimal and exponent marks in rendered
 * characters. The third parses the exponent part of a format pattern into a DigitBuffer2. The
 * parser sets aluu and aluv, which the other two overrides read.
 */
using System;
using System.Collections.Generic;
	
class NumberFormatter:NumberFormatBase
{
	internal NumberFormatter(FormatContext context, string format) : base(context, format)
	{
	}
	
	protected override double __n5feceb66ffc86f38d952786c(double value)
	{
		// Zero returns early because Log10(0) is negative infinity.
		if (value==0)
		{
			return 0;
		}
		bool negative=false;
		if (value<0)
		{
			negative=true;
			value=-value;
		}
		// Scales the magnitude into [1,10): 1234.5 gives exponent 3, scale 1000 and mantissa
		// 1.2345, which is rounded and multiplied back before the sign is restored.
		int  exponent=(int) Math.Floor(Math.Log10(value));
		double  scale=Math.Pow(10, exponent);
		value=value/scale;
		// Adds a tiny bias to the mantissa before DoubleMath.ydy rounds it.
		value=value+5e-15;
		value=DoubleMath.ydy(value, aluu);
		value=value*scale;
		if (negative)
		{
			return -value;
		}
		return value;
	}
	
	protected override char[] __n5feceb66ffc86f38d952786c(char[] chars, int[] positions, int[] flags)
	{
		// positions[1] ends at the last aden() character before the first e or E, else at that e,
		// else at the array length.
		positions[1]=-1;
		for (int index=0; index<chars.Length; index++)
		{
			if (chars[index]==aden())
			{
				positions[1]=index;
				flags[1]=1;
				continue;
			}
			if (chars[index]!='e' && chars[index]!='E')
			{
				continue;
			}
			if (positions[1]<0)
			{
				positions[1]=index;
				flags[1]=0;
			}
			positions[2]=index;
			// An e with nothing after it leaves the array and flags[2] unchanged.
			if (index+1>=chars.Length)
			{
				return chars;
			}
			if (chars[index+1]=='-' || chars[index+1]=='+')
			{
				flags[2]=2;
			}
			else if (!aluv)
			{
				flags[2]=1;
			}
			else
			{
				// With aluv true and no sign present, a '+' is inserted after the e, so "1E5"
				// becomes "1E+5", and positions[3] records the new length.
				char[]  result=new char[chars.Length+1];
				Array.Copy(chars, 0, result, 0, index+1);
				result[index+1]='+';
				Array.Copy(chars, index+1, result, index+2, chars.Length-index-1);
				chars=result;
				flags[2]=2;
				positions[3]=chars.Length;
			}
			return chars;
		}
		if (positions[1]<0)
		{
			positions[1]=chars.Length;
			flags[1]=0;
		}
		positions[2]=chars.Length;
		flags[2]=0;
		return chars;
	}
	
	protected override void __n5feceb66ffc86f38d952786c(char[] format, int index, int end, DigitBuffer2 buffer)
	{
		// Once a '0' is seen, later '#' exponent digits are written as '0', so "E0#" yields "E00".
		bool hasZero=false;
		bool expectSign=false;
		aluv=true;
		aluu=idr.aavq();
		idr.aavo(-1);
		idr.aavt(-1);
		while (index<end)
		{
			char  current=format[index];
			if (current!='E' && current!='e')
			{
				index=aden(format, index, end, buffer);
				continue;
			}
			// While idr.aavu() is non-negative, further E characters are copied literally to
			// axrp().
			if (idr.aavu()>=0)
			{
				buffer.axrp().Append(format[index]);
				index++;
				continue;
			}
			if (idr.aavr()>=0)
			{
				alut=idr.aavr();
				buffer.axro(false, idr.aavr()+1);
			}
			else
			{
				alut=buffer.axrq().Length;
				buffer.axro(true, alut);
				buffer.axro(true, alut);
			}
			idr.aavt(buffer.axrq().Length);
			buffer.axrq().Append('E');
			hasZero=false;
			expectSign=true;
			index++;
			while (index<end)
			{
				char  symbol=format[index];
				switch (symbol)
				{
				case '#':
					buffer.axrn();
					buffer.axrq().Append(hasZero?'0':'#');
					index++;
					break;
				case '0':
					buffer.axrn();
					hasZero=true;
					buffer.axrq().Append('0');
					index++;
					break;
				case '?':
					buffer.axro(false);
					buffer.axrn();
					buffer.axrq().Append(hasZero?'0':'#');
					index++;
					break;
				case '+':
					// Only the first sign in the exponent part is consumed. A '-' there sets aluv
					// false, which stops the '+' insertion when rendering.
					if (expectSign)
					{
						expectSign=false;
						index++;
					}
					else
					{
						index=aden(format, index, end, buffer);
					}
					break;
				case '-':
					if (expectSign)
					{
						expectSign=false;
						aluv=false;
						index++;
					}
					else
					{
						index=aden(format, index, end, buffer);
					}
					break;
				case '.':
					buffer.axrp().Append(aden());
					index++;
					// Everything after the '.' is handled here up to end, with '#' skipped.
					while (index<end)
					{
						if (format[index]=='#')
						{
							index++;
						}
						else
						{
							index=etr(format, index, end, buffer.axrp());
						}
					}
					break;
				default:
					index=aden(format, index, end, buffer);
					break;
				}
			}
		}
		buffer.axro(true, buffer.axrq().Length);
		// Every '#' after position idr.aavu() is removed, and a '0' is appended if nothing then
		// follows that position, so a pattern like E## still leaves one digit.
		int  position=buffer.axrq().Length-1;
		while (position>idr.aavu())
		{
			if (buffer.axrq()[position]=='#')
			{
				buffer.axrq().Remove(position, 1);
			}
			position--;
		}
		if (idr.aavu()+1==buffer.axrq().Length)
		{
			buffer.axrq().Append('0');
		}
	}
}
