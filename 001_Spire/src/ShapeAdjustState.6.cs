/*
 * Fills the class's static lookup tables once, before any ShapeAdjustState instance is created or
 * static member is used. Every string entry comes from TextLineFormatCollection.b with the one key
 * set at the start. Operator codes and fill modes are stored as flat arrays of alternating key and
 * value.
 */
using System;

using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class ShapeAdjustState
{
	static ShapeAdjustState()
	{
		// Changing this key changes every string entry built below, since each call passes it.
		int key = 9;

		PathTagNames = new string[] { TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key) };

		EmptyNodes = new ColumnSpec[0];

		// The 187 entries are built in index order and then handed to AttributeNameSet together
		// with the argument 1.
		string[] names = new string[187];
		for (int i = 0; i < names.Length; i++)
		{
			names[i] = TextLineFormatCollection.b("", key);
		}
		Namespace = new AttributeNameSet(1, names);

		nameParts = new string[] { TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key) };

		KnownNames = new string[]
		{
			TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key)
		};

		// Each even index holds a source code and the next odd index holds what it maps to; codes
		// 14 and 15 have no pair, and 16 maps to 15.
		OperatorMap = new object[]
		{
			0, 1,
			1, 0,
			2, 2,
			3, 4,
			4, 9,
			5, 8,
			6, 3,
			7, (ArithmeticOp)10,
			8, (ArithmeticOp)5,
			9, (ArithmeticOp)13,
			10, (ArithmeticOp)7,
			11, (ArithmeticOp)6,
			12, (ArithmeticOp)12,
			13, (ArithmeticOp)14,
			16, (ArithmeticOp)15
		};

		NameTable = new string[]
		{
			TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key)
		};

		// Six pairs, each a FillSourceMode followed by the ShapeElementFillSource it goes with,
		// e.g. None with NoFill and Normal with Shape.
		Enum[] fillPairs = new Enum[]
		{
			FillSourceMode.None, ShapeElementFillSource.NoFill,
			FillSourceMode.Normal, ShapeElementFillSource.Shape,
			FillSourceMode.Lighten, ShapeElementFillSource.Lighten,
			FillSourceMode.LightenLess, ShapeElementFillSource.LightenLess,
			FillSourceMode.Darken, ShapeElementFillSource.Darken,
			FillSourceMode.DarkenLess, ShapeElementFillSource.DarkenLess
		};
		ValueConverter = new TypeLookup(fillPairs);
	}
}
