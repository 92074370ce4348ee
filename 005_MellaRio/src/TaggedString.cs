/*
 * Pairs an int with a string and stores them as the int followed by the string, in the same order
 * on both paths. It is the entry type that NamedBlock reads and writes.
 */
using System;
using System.IO;

internal class TaggedString
{
	private int value;

	private string text;

	public int Value()
	{
		return value;
	}

	public string Text()
	{
		return text;
	}

	public TaggedString(int value, string text)
	{
		this.value = value;
		this.text = text;
	}

	public TaggedString(Stream stream)
	{
		byte[] buffer = new byte[4];
		value = BinaryHelper2.smethod_0(stream, buffer);
		text = BinaryHelper2.smethod_1(stream);
	}

	public void Save(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		BinaryHelper2.smethod_3(stream, value);
		BinaryHelper2.smethod_4(stream, text);
	}
}
