/*
 * Converts shape geometry into an editable custom form and writes it out as XML. CopySource turns
 * a shape that still has a BaseGeometry into a custom one: it builds fresh copies of each of the
 * base's arrays and then drops the base link. The three Load methods mark the shape custom and,
 * when they have input, reset the arrays and rebuild them from a measured value, a trimmed text,
 * or shape data with adjustments, formulas and an 'N'-separated path. WriteAttributes writes
 * adjustments, paths and formulas to an XML writer. EncodeAdjustValue turns a stored long into a
 * literal number, a name or an index reference.
 */
using System;
using System.Collections;
using System.Xml;
using Spire.Presentation;

internal partial class ShapeGeometry2
{
	internal void CopySource()
	{
		// Custom shapes already own their arrays, and without a base there is nothing to copy, so
		// both cases leave the object unchanged.
		if (ShapeKind == ShapeType.Custom)
		{
			return;
		}
		if (BaseGeometry == null)
		{
			return;
		}
		// Setting the kind first also means a later call returns at the first check.
		ShapeKind = ShapeType.Custom;
		if (Adjustments != null)
		{
			// Adjustments are kept as the same array and only have their flag cleared.
			// WriteAttributes writes only adjustments whose flag is false, so after this every one
			// of them is written.
			ShapeAdjust[] array = Adjustments;
			for (int i = 0; i < array.Length; i++)
			{
				ShapeAdjust shapeAdjust = array[i];
				shapeAdjust.ᜂ = false;
			}
		}
		// Each array is cleared and then rebuilt element by element from the base's fields, so a
		// base array that is null leaves null here.
		Entries = null;
		if (BaseGeometry.Entries != null)
		{
			Entries = new ShapeGeometry2.GuideDefinition[BaseGeometry.Entries.Length];
			for (int j = 0; j < BaseGeometry.Entries.Length; j++)
			{
				Entries[j] = new ShapeGeometry2.GuideDefinition(BaseGeometry.Entries[j].ᜀ.ᜀ, BaseGeometry.Entries[j].ᜀ.ᜁ, BaseGeometry.Entries[j].ᜁ);
			}
		}
		Commands = null;
		if (BaseGeometry.Commands != null)
		{
			Commands = new ShapeGeometry2.FillStyle[BaseGeometry.Commands.Length];
			for (int k = 0; k < BaseGeometry.Commands.Length; k++)
			{
				Commands[k] = new ShapeGeometry2.FillStyle(BaseGeometry.Commands[k].ᜀ, BaseGeometry.Commands[k].ᜁ, BaseGeometry.Commands[k].ᜂ, BaseGeometry.Commands[k].ᜃ, BaseGeometry.Commands[k].ᜄ, BaseGeometry.Commands[k].ᜅ, BaseGeometry.Commands[k].ᜆ, BaseGeometry.Commands[k].ᜇ.ᜀ, BaseGeometry.Commands[k].ᜇ.ᜁ);
			}
		}
		Attributes = null;
		if (BaseGeometry.Attributes != null)
		{
			Attributes = new FormulaTerm[BaseGeometry.Attributes.Length];
			for (int l = 0; l < BaseGeometry.Attributes.Length; l++)
			{
				Attributes[l] = new FormulaTerm(BaseGeometry.Attributes[l].ᜀ(), BaseGeometry.Attributes[l].ᜂ, BaseGeometry.Attributes[l].ᜃ, BaseGeometry.Attributes[l].ᜄ, BaseGeometry.Attributes[l].ᜅ, BaseGeometry.Attributes[l].ᜇ);
			}
		}
		Dimensions = null;
		if (BaseGeometry.Dimensions != null)
		{
			Dimensions = new ChildShape[BaseGeometry.Dimensions.Length];
			for (int m = 0; m < BaseGeometry.Dimensions.Length; m++)
			{
				Dimensions[m] = new ChildShape(BaseGeometry.Dimensions[m].aczr, BaseGeometry.Dimensions[m].aczq, BaseGeometry.Dimensions[m].ᜂ, BaseGeometry.Dimensions[m].ᜃ, BaseGeometry.Dimensions[m].ᜄ, BaseGeometry.Dimensions[m].ᜅ, BaseGeometry.Dimensions[m].ᜆ);
			}
		}
		if (BaseGeometry.Connectors != null)
		{
			Connectors = new ShapeGeometry2.ConnectorInfo[BaseGeometry.Connectors.Length];
			for (int n = 0; n < BaseGeometry.Connectors.Length; n++)
			{
				Connectors[n] = new ShapeGeometry2.ConnectorInfo(BaseGeometry.Connectors[n].ᜀ, BaseGeometry.Connectors[n].ᜁ);
			}
		}
		else
		{
			Connectors = null;
		}
		if (BaseGeometry.EndHandles != null)
		{
			EndHandles = new ShapeGeometry2.ConnectorInfo[BaseGeometry.EndHandles.Length];
			for (int num = 0; num < BaseGeometry.EndHandles.Length; num++)
			{
				EndHandles[num] = new ShapeGeometry2.ConnectorInfo(BaseGeometry.EndHandles[num].ᜀ, BaseGeometry.EndHandles[num].ᜁ);
			}
		}
		else
		{
			EndHandles = null;
		}
		// Dropping the link last matters: every copy above reads through BaseGeometry.
		BaseGeometry = null;
	}

	internal void LoadSingleMeasure(ShapeInfo info)
	{
		// Adjustments and Attributes become empty arrays rather than null, so the writer's loops
		// run zero times.
		ShapeKind = ShapeType.Custom;
		Adjustments = new ShapeAdjust[0];
		Entries = null;
		Commands = DefaultCommands;
		Attributes = new FormulaTerm[0];
		Dimensions = null;
		Connectors = null;
		EndHandles = null;
		ArrayList arrayList = new ArrayList();
		// Math.Abs makes width and height non-negative whichever corner is larger; bounds of 100
		// and 40 give 60.
		arrayList.Add(new ChildShape(info.ᜀ(), (long)Math.Abs(info.ᜃ().ᜂ() - info.ᜃ().ᜃ()), (long)Math.Abs(info.ᜃ().ᜁ() - info.ᜃ().ᜀ())));
		Dimensions = (ChildShape[])arrayList.ToArray(typeof(ChildShape));
	}

	internal void LoadTextMeasures(TextInfo textInfo)
	{
		ShapeKind = ShapeType.Custom;
		Adjustments = new ShapeAdjust[0];
		Entries = null;
		Commands = DefaultCommands;
		Attributes = new FormulaTerm[0];
		Dimensions = null;
		Connectors = null;
		EndHandles = null;
		string text = textInfo.ᜃ().Trim();
		ArrayList arrayList = new ArrayList();
		// Whitespace-only text adds nothing, so Dimensions ends up as an empty array rather than
		// null.
		if (text.Length > 0)
		{
			arrayList.Add(new ChildShape(text.Trim(), (long)Math.Abs(textInfo.ᜂ().ᜂ() - textInfo.ᜂ().ᜃ()), (long)Math.Abs(textInfo.ᜂ().ᜁ() - textInfo.ᜂ().ᜀ())));
		}
		Dimensions = (ChildShape[])arrayList.ToArray(typeof(ChildShape));
	}

	internal void LoadFromShape(ShapeData2 data)
	{
		ShapeKind = ShapeType.Custom;
		// With no inner data, only the kind changes and every existing array is kept.
		if (data.ᜁ() == null)
		{
			return;
		}
		Adjustments = null;
		Entries = null;
		Commands = DefaultCommands;
		Attributes = null;
		Dimensions = null;
		Connectors = null;
		EndHandles = null;
		Adjustments = new ShapeAdjust[data.ᜁ().ᜇ().Count];
		int index = 0;
		// Adjustments follow the dictionary's enumeration order. The casts throw if a key or value
		// is not a string.
		foreach (DictionaryEntry dictionaryEntry in data.ᜁ().ᜇ())
		{
			Adjustments[index] = new ShapeAdjust((string)dictionaryEntry.Key, (string)dictionaryEntry.Value);
			index++;
		}
		// The capacity comes from ᜊ(), but the loop count comes from ᜠ(). Each formula value is
		// looked up in ᜊ() by the ᜠ() item at that position.
		ArrayList arrayList = new ArrayList(data.ᜁ().ᜊ().Count);
		for (index = 0; index < data.ᜁ().ᜠ().Count; index++)
		{
			// The null placeholder gives the list a slot at this index. Each FormulaTerm receives
			// the list itself, so while its constructor runs, entries 0 to index-1 are filled and
			// this slot is still null.
			arrayList.Add(null);
			arrayList[index] = new FormulaTerm((string)data.ᜁ().ᜠ()[index], (string)data.ᜁ().ᜊ()[data.ᜁ().ᜠ()[index]], (IDictionary)data.ᜁ().addu, arrayList);
		}
		Attributes = (FormulaTerm[])arrayList.ToArray(typeof(FormulaTerm));
		string text = data.ᜁ().ᜭ().Trim();
		// Splitting on 'N' yields one path per piece, and empty pieces are skipped; for example,
		// "aNNb" gives two paths. Every path gets the same absolute width and height.
		string[] array = text.Split('N');
		ArrayList arrayList2 = new ArrayList();
		for (index = 0; index < array.Length; index++)
		{
			if (array[index].Length > 0)
			{
				arrayList2.Add(new ChildShape(array[index], (long)Math.Abs(data.ᜁ().ᜮ().ᜂ() - data.ᜁ().ᜮ().ᜃ()), (long)Math.Abs(data.ᜁ().ᜮ().ᜁ() - data.ᜁ().ᜮ().ᜀ()), (IDictionary)data.ᜁ().addu, arrayList, data.ᜁ().ᜯ()));
			}
		}
		Dimensions = (ChildShape[])arrayList2.ToArray(typeof(ChildShape));
		// Exactly one connector and one end handle are created, and both share the dictionary and
		// formula list used by the paths.
		Connectors = new ShapeGeometry2.ConnectorInfo[1];
		EndHandles = new ShapeGeometry2.ConnectorInfo[1];
		Connectors[0] = new ShapeGeometry2.ConnectorInfo(Spire.Presentation.Collections.GradientStopDataCollection.b("", 0), Spire.Presentation.Collections.GradientStopDataCollection.b("", 0), (IDictionary)data.ᜁ().addu, arrayList);
		EndHandles[0] = new ShapeGeometry2.ConnectorInfo(Spire.Presentation.Collections.GradientStopDataCollection.b("", 0), Spire.Presentation.Collections.GradientStopDataCollection.b("", 0), (IDictionary)data.ᜁ().addu, arrayList);
	}

	internal void WriteAttributes(ShapeData2 data)
	{
		XmlNodeWriter writer = (XmlNodeWriter)data.ᜂ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 17), sprṤ.ᜋ);
		string[] names = new string[0];
		if (Adjustments != null)
		{
			// names has one slot per adjustment but is filled only for written adjustments, in
			// order. Flags [false, true, false] give [a0, a2, null], so a name's index counts
			// written adjustments only.
			names = new string[Adjustments.Length];
			int count = 0;
			ShapeAdjust[] array = Adjustments;
			for (int i = 0; i < array.Length; i++)
			{
				ShapeAdjust shapeAdjust = array[i];
				if (!shapeAdjust.ᜂ)
				{
					writer.SetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 17), Spire.Presentation.Collections.GradientStopDataCollection.b("", 17), XmlConvert.ToString(shapeAdjust.RawValue));
					names[count++] = shapeAdjust.afhm;
				}
			}
		}
		if (Dimensions != null)
		{
			string text = "";
			ChildShape[] array2 = Dimensions;
			for (int j = 0; j < array2.Length; j++)
			{
				ChildShape childShape = array2[j];
				// Every path's text is followed by the separator, including the last one.
				text = text + childShape.ᜀ(Attributes, Adjustments, names) + Spire.Presentation.Collections.GradientStopDataCollection.b("", 17);
			}
			writer.SetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 17), Spire.Presentation.Collections.GradientStopDataCollection.b("", 17), text);
		}
		// Only the first path's two values are written here.
		writer.SetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 17), Spire.Presentation.Collections.GradientStopDataCollection.b("", 17), Spire.Presentation.Collections.GradientStopDataCollection.b("", 17) + Dimensions[0].ᜂ.ToString() + Spire.Presentation.Collections.GradientStopDataCollection.b("", 17) + Dimensions[0].ᜃ.ToString());
		if (Attributes == null)
		{
			return;
		}
		for (int k = 0; k < Attributes.Length; k++)
		{
			FormulaTerm item = Attributes[k];
			// Formulas whose flag is set get no child element; each of the others gets one element
			// with two attributes.
			if (!item.ᜇ)
			{
				XmlElementWriter element = (XmlElementWriter)((sprḒ)writer).ᜂ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 17), sprṤ.ᜋ);
				element.SetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 17), item.ᜀ());
				element.SetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 17), item.ᜀ(Attributes, Adjustments, names));
			}
		}
	}

	internal static string EncodeAdjustValue(long value, FormulaTerm[] shapes, ShapeAdjust[] adjusts, string[] names)
	{
		// Values from -27273042329600 to 27273042316900 are written as plain integers.
		if (value >= -27273042329600L)
		{
			if (value <= 27273042316900L)
			{
				return XmlConvert.ToString(value);
			}
			if (value == long.MaxValue)
			{
				return "";
			}
			// Values above the range index adjusts from 1, so 27273042316901 maps to adjusts[0].
			return Spire.Presentation.Collections.GradientStopDataCollection.b("", 8) + adjusts[value - 27273042316900L - 1L].afhm;
		}
		// Values from -27273042329601 down to -27273042329611 map to AdjustNameTable positions 0
		// to 10. For example, -27273042329603 gives position 2.
		if (value > -27273042329612L)
		{
			return AdjustNameTable[-27273042329601L - value];
		}
		// At -27273042329612 and below, the offset selects a formula, and the index of that
		// formula's name in names is written. If the name is absent, IndexOf gives -1.
		return Spire.Presentation.Collections.GradientStopDataCollection.b("", 8) + Array.IndexOf(names, shapes[-27273042329612L - value].ᜀ()).ToString();
	}
}
