/*
 * Declares typed reads of named attributes; ReadEnum also takes the target Type, since an Enum
 * return cannot say which enum to produce.
 */
using System;
using System.Drawing;

internal interface IAttributeReader
{
	bool ReadBool(string name);

	string ReadString(string name);

	int ReadInt(string name);

	short ReadShort(string name);

	float ReadFloat(string name);

	double ReadDouble(string name);

	bool ReadFlag(string name);

	byte ReadByte(string name);

	Enum ReadEnum(string name, Type type);

	Color ReadColor(string name);

	DateTime ReadDate(string name);
}
