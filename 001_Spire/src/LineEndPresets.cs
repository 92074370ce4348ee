/*
 * Maps the 45 combinations of line-end type, length and width to preset names, and maps each name
 * back to its combination. The static constructor fills two parallel name arrays, indexed by a
 * slot number that GetIndex computes, and a Hashtable keyed by name. The getters read those arrays
 * directly. ResolvePresetForSize works the other way: it starts from a preset name and a measured
 * size and keeps the stored combination only when the size fits it. Otherwise it derives a width
 * from the size-to-line-width ratio and a length from the aspect of the path's bounding box.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using System;
using System.Collections;
using System.Drawing;

internal class LineEndPresets
{
	/// <summary>
	/// Primary name per slot; 45 slots are five types times three lengths times three widths.
	/// </summary>
	private static string[] presetNames;

	/// <summary>
	/// Second name per slot, filled in the same step as presetNames, so both arrays always agree on
	/// which call claimed a slot.
	/// </summary>
	private static string[] secondaryNames;

	/// <summary>
	/// Name to boxed {type, length, width} triple; unlike the arrays it gets an entry for every
	/// Register call, aliases included.
	/// </summary>
	private static Hashtable presetsByName;

	/// <summary>
	/// Indexed by the type's numeric value minus one, as GetTypeName reads it.
	/// </summary>
	private static string[] typeNames;

	/// <summary>
	/// The 45 full registrations run before the calls with -1 length and width, so those later
	/// calls find their slot already taken and only add a name lookup.
	/// </summary>
	static LineEndPresets()
	{
		presetNames = new string[45];
		secondaryNames = new string[45];
		presetsByName = new Hashtable();
		typeNames = new string[5]
		{
			AnimationEffectCollection.b("", 17),
			AnimationEffectCollection.b("", 17),
			AnimationEffectCollection.b("", 17),
			AnimationEffectCollection.b("", 17),
			AnimationEffectCollection.b("", 17)
		};
		Register(LineEndType.TriangleArrowHead, LineEndLength.Short, LineEndWidth.Narrow, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.TriangleArrowHead, LineEndLength.Medium, LineEndWidth.Narrow, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.TriangleArrowHead, LineEndLength.Long, LineEndWidth.Narrow, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.TriangleArrowHead, LineEndLength.Short, LineEndWidth.Medium, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.TriangleArrowHead, LineEndLength.Medium, LineEndWidth.Medium, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.TriangleArrowHead, LineEndLength.Long, LineEndWidth.Medium, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.TriangleArrowHead, LineEndLength.Short, LineEndWidth.Wide, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.TriangleArrowHead, LineEndLength.Medium, LineEndWidth.Wide, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.TriangleArrowHead, LineEndLength.Long, LineEndWidth.Wide, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Oval, LineEndLength.Short, LineEndWidth.Narrow, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Oval, LineEndLength.Medium, LineEndWidth.Narrow, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Oval, LineEndLength.Long, LineEndWidth.Narrow, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Oval, LineEndLength.Short, LineEndWidth.Medium, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Oval, LineEndLength.Medium, LineEndWidth.Medium, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Oval, LineEndLength.Long, LineEndWidth.Medium, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Oval, LineEndLength.Short, LineEndWidth.Wide, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Oval, LineEndLength.Medium, LineEndWidth.Wide, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Oval, LineEndLength.Long, LineEndWidth.Wide, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Stealth, LineEndLength.Short, LineEndWidth.Narrow, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Stealth, LineEndLength.Medium, LineEndWidth.Narrow, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Stealth, LineEndLength.Long, LineEndWidth.Narrow, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Stealth, LineEndLength.Short, LineEndWidth.Medium, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Stealth, LineEndLength.Medium, LineEndWidth.Medium, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Stealth, LineEndLength.Long, LineEndWidth.Medium, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Stealth, LineEndLength.Short, LineEndWidth.Wide, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Stealth, LineEndLength.Medium, LineEndWidth.Wide, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Stealth, LineEndLength.Long, LineEndWidth.Wide, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Diamond, LineEndLength.Short, LineEndWidth.Narrow, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Diamond, LineEndLength.Medium, LineEndWidth.Narrow, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Diamond, LineEndLength.Long, LineEndWidth.Narrow, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Diamond, LineEndLength.Short, LineEndWidth.Medium, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Diamond, LineEndLength.Medium, LineEndWidth.Medium, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Diamond, LineEndLength.Long, LineEndWidth.Medium, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Diamond, LineEndLength.Short, LineEndWidth.Wide, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Diamond, LineEndLength.Medium, LineEndWidth.Wide, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Diamond, LineEndLength.Long, LineEndWidth.Wide, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Triangle, LineEndLength.Short, LineEndWidth.Narrow, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Triangle, LineEndLength.Medium, LineEndWidth.Narrow, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Triangle, LineEndLength.Long, LineEndWidth.Narrow, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Triangle, LineEndLength.Short, LineEndWidth.Medium, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Triangle, LineEndLength.Medium, LineEndWidth.Medium, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Triangle, LineEndLength.Long, LineEndWidth.Medium, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Triangle, LineEndLength.Short, LineEndWidth.Wide, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Triangle, LineEndLength.Medium, LineEndWidth.Wide, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.Triangle, LineEndLength.Long, LineEndWidth.Wide, AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17));
		Register(LineEndType.TriangleArrowHead, (LineEndLength)(-1), (LineEndWidth)(-1), null, AnimationEffectCollection.b("", 17));
		Register(LineEndType.TriangleArrowHead, (LineEndLength)(-1), (LineEndWidth)(-1), null, AnimationEffectCollection.b("", 17));
		Register(LineEndType.TriangleArrowHead, (LineEndLength)(-1), (LineEndWidth)(-1), null, AnimationEffectCollection.b("", 17));
		Register(LineEndType.TriangleArrowHead, (LineEndLength)(-1), (LineEndWidth)(-1), null, AnimationEffectCollection.b("", 17));
		Register(LineEndType.TriangleArrowHead, (LineEndLength)(-1), (LineEndWidth)(-1), null, AnimationEffectCollection.b("", 17));
		Register(LineEndType.TriangleArrowHead, (LineEndLength)(-1), (LineEndWidth)(-1), null, AnimationEffectCollection.b("", 17));
		Register(LineEndType.Diamond, (LineEndLength)(-1), (LineEndWidth)(-1), null, AnimationEffectCollection.b("", 17));
		Register(LineEndType.Diamond, (LineEndLength)(-1), (LineEndWidth)(-1), null, AnimationEffectCollection.b("", 17));
		Register(LineEndType.Oval, (LineEndLength)(-1), (LineEndWidth)(-1), null, AnimationEffectCollection.b("", 17));
		Register(LineEndType.Triangle, (LineEndLength)(-1), (LineEndWidth)(-1), null, AnimationEffectCollection.b("", 17));
		Register(LineEndType.Stealth, (LineEndLength)(-1), (LineEndWidth)(-1), null, AnimationEffectCollection.b("", 17));
	}

	/// <summary>
	/// Flattens a combination into a slot number in a 9-wide block per type, 3-wide per length;
	/// e.g. values type 2, length 1, width 0 give 9 + 3 + 0 = 12.
	/// </summary>
	private static int GetIndex(LineEndType type, LineEndLength length, LineEndWidth width)
	{
		// A negative length or width, as the alias registrations pass, is read as Medium, so an
		// alias lands on its type's Medium/Medium slot.
		if ((sbyte)length < 0)
		{
			length = LineEndLength.Medium;
		}
		if ((sbyte)width < 0)
		{
			width = LineEndWidth.Medium;
		}
		// Nothing checks the range here, so callers of the getters must pass one of the five
		// registered types to stay inside 0..44.
		return ((sbyte)type - 1) * 9 + (sbyte)length * 3 + (sbyte)width;
	}

	/// <summary>
	/// The first call for a slot fixes its names, and later calls for that slot leave the arrays
	/// alone. Every call still adds its name to the Hashtable.
	/// </summary>
	private static void Register(LineEndType type, LineEndLength length, LineEndWidth width, string secondaryName, string name)
	{
		int index = GetIndex(type, length, width);
		if (presetNames[index] == null)
		{
			presetNames[index] = name;
			secondaryNames[index] = secondaryName;
		}
		// Hashtable.Add throws on a null or repeated key, so each registered name must be
		// distinct. A throw here surfaces from the static constructor as a
		// TypeInitializationException.
		presetsByName.Add(name, new object[3] { type, length, width });
	}

	/// <summary>
	/// Returns the first name registered for the slot, so an alias is never returned here.
	/// </summary>
	internal static string GetPresetName(LineEndType type, LineEndLength length, LineEndWidth width)
	{
		return presetNames[GetIndex(type, length, width)];
	}

	/// <summary>
	/// Falls back to a fixed string for any type whose value minus one lies outside the typeNames
	/// bounds.
	/// </summary>
	internal static string GetTypeName(LineEndType type)
	{
		if ((int)(type - 1) >= 0 && (int)(type - 1) < typeNames.Length)
		{
			return typeNames[(int)(type - 1)];
		}
		return AnimationEffectCollection.b("", 11);
	}

	/// <summary>
	/// Reads the same slot as GetPresetSecondaryName's sibling getter, from the parallel array.
	/// </summary>
	internal static string GetPresetSecondaryName(LineEndType type, LineEndLength length, LineEndWidth width)
	{
		return secondaryNames[GetIndex(type, length, width)];
	}

	/// <summary>
	/// Keeps a named preset when the measured extent matches it, otherwise rebuilds length and
	/// width from the extent and the path's shape while keeping the named type. The name must be
	/// non-null, since a Hashtable lookup throws on a null key.
	/// </summary>
	internal static void ResolvePresetForSize(string name, string path, double lineWidth, double extent, out LineEndType type, out LineEndLength length, out LineEndWidth width)
	{
		// An unknown name yields null here, which leaves type UnDefined and skips straight to the
		// derivation below.
		object[] array = (object[])presetsByName[name];
		type = LineEndType.UnDefined;
		if (array != null)
		{
			type = (LineEndType)array[0];
			length = (LineEndLength)array[1];
			width = (LineEndWidth)array[2];
			// The expected extent is (1 + 2^width) * lineWidth * 1.2, with negative alias widths
			// treated as 0. For example, width 1 and lineWidth 2 give 3 * 2 * 1.2 = 7.2, so any
			// extent from about 6.98 to 7.42 keeps the stored triple.
			double num = (double)(1 + (1 << global::System.Math.Max(0, (int)(sbyte)width))) * lineWidth * 1.2;
			if (extent > num * 0.97 && extent < num * 1.03)
			{
				// Only this path keeps a stored length or width, including an alias's -1 values.
				return;
			}
		}
		// A recognised name keeps its type even when its size did not match; only an unknown name
		// falls back to the arrowhead.
		if (type == LineEndType.UnDefined)
		{
			type = LineEndType.TriangleArrowHead;
		}
		// The extent is now measured in line widths. A lineWidth of zero makes it infinite, which
		// gives Wide, or NaN, which fails both tests and gives Medium.
		extent /= lineWidth;
		if (extent < 2.5)
		{
			width = LineEndWidth.Narrow;
		}
		else if (extent > 4.5)
		{
			width = LineEndWidth.Wide;
		}
		else
		{
			width = LineEndWidth.Medium;
		}
		// Length starts at width's numeric value and is shifted below according to how elongated
		// the path's bounding box is.
		length = (LineEndLength)width;
		RectangleF rectangleF = GeometryWriter.mtn(path);
		// Wide boxes move length down and tall boxes move it up. The 1.8 tests come before the 1.2
		// tests so the stronger shift wins.
		if (rectangleF.Width > rectangleF.Height * 1.8)
		{
			length = (LineEndLength)((sbyte)width - 2);
		}
		else if (rectangleF.Width > rectangleF.Height * 1.2)
		{
			length = (LineEndLength)((sbyte)width - 1);
		}
		else if (rectangleF.Height > rectangleF.Width * 1.8)
		{
			length = (LineEndLength)((sbyte)width + 2);
		}
		else if (rectangleF.Height > rectangleF.Width * 1.2)
		{
			length = (LineEndLength)((sbyte)width + 1);
		}
		// Clamps the shifted value to the three lengths. For example, width value 1 with a 20 by
		// 10 box gives 1 - 2 = -1, which becomes Short.
		if ((sbyte)length < 0)
		{
			length = LineEndLength.Short;
		}
		if ((sbyte)length > 2)
		{
			length = LineEndLength.Long;
		}
	}
}
