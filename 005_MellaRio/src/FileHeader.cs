/*
 * Reads and writes a header made of a four-character signature followed by flags, length and
 * checksum integers, in that order. It also computes a checksum by summing a byte range as
 * big-endian 32-bit words.
 */
using System;

partial class FileHeader
	{
	internal const int HeaderSize =16;

	internal string Signature;

	internal int Flags;

	internal int Length;

	internal int Checksum;

	internal FileHeader(ByteReader reader)
	{
		Signature=new string(reader.aknv(4));
		Flags=reader.aknu();
		Length=reader.aknu();
		Checksum=reader.aknu();
	}

	internal void Write(ByteWriter writer)
	{
		// Each character is cast to a byte, so only its low eight bits are written.
		for(int index=0;index<Signature.Length;index++)
		{
			writer.aknr((byte)Signature[index]);
		}
		writer.aknq(Flags);
		writer.aknq(Length);
		writer.aknq(Checksum);
	}

	internal static int ComputeChecksum(byte[] data,int offset,int length)
	{
		int sum =0;
		int pos =offset;
		int wordCount =length/4;
		int word =0;
		while(word<wordCount)
		{
			byte b =data[pos++];
			byte b2 =data[pos++];
			byte b3 =data[pos++];
			byte b4 =data[pos++];
			// Bytes combine big-endian; for example, 01 02 03 04 gives 0x01020304.
			int value =b4|(b3<<8)|((int)b2<<16)|((int)b<<24);
			sum += value;
			word++;
		}
		// Up to three leftover bytes fill the high end of one more word with zeros below; for
		// example, trailing bytes 01 02 add 0x01020000.
		int first =pos<offset+length?data[pos++]:0;
		int second =pos<offset+length?data[pos++]:0;
		int third =pos<offset+length?data[pos++]:0;
		int rest =0|(third<<8)|(second<<16)|(first<<24);
		sum += rest;
		return sum;
	}
	}
