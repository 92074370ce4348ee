/*
 * Turns shape geometry into graphics paths by way of numbered formula slots. ParseReference packs
 * each operand into one long: literals stay as they are, guides sit at or above GuideIndexBase,
 * and computed slots sit below PathIndexBase. ComputeGuideValues fills eleven reserved slots from
 * the target size, then solves the formulas in repeated passes. GetGraphicsPaths hands the results
 * to each PathBuilder2. Unless Kind is Custom, the geometry comes from the preset loaded by the
 * Kind setter.
 */
using System;
using System.Collections;
using System.Xml;

class PresetShape
{
	const double AngleUnitToRadians = 2.9088820866572157e-07;
	internal const int ReservedSlotCount = 11;
	internal const long FormulaIndexBase = -27273042329612L;
	internal const long PathIndexBase = -27273042329600L;
	internal const long GuideIndexBase = 27273042316901L;
	/// <summary>
	/// Instance that supplies formulas and paths whenever kind is not Custom; the Kind setter sets
	/// it.
	/// </summary>
	PresetShape preset;
	internal DataRange[] guides;
	PathSegment[] segments;
	internal GuideTemplate[] guideTemplates;
	AxisSegment[] formulas;
	PathBuilder2[] paths;
	internal GuideHandle[] handles;
	internal GuideHandle[] secondaryHandles;
	internal static readonly GuideTemplate[] EmptyGuideTemplates;
	internal static readonly string[] PresetNames;
	ChartLayout2 kind = ChartLayout2.Undefined;

	/// <summary>
	/// Text made only of an optional sign and digits comes back as that signed literal. For any
	/// other text, leading digits (default 1) and trailing digits (the divisor, default 1) feed a
	/// new MultiplyDivide formula, and the text is remembered in references. Example: "2w3" gives
	/// number 2 and divisor 3. Its new slot index is -Count-11, so the first one added is -12.
	/// </summary>
	internal static long ParseReference(string text, IDictionary references, ArrayList formulaList)
	{
		if (text == "")
		{
			return long.MaxValue;
		}
		int start = 0;
		int end = text.Length;
		while (start < end && text[start] == ' ')
		{
			start++;
		}
		int sign = 1;
		if (text[start] == '-')
		{
			start++;
			sign = -1;
			while (start < end && text[start] == ' ')
			{
				start++;
			}
		}
		else if (text[start] == '+')
		{
			start++;
			while (start < end && text[start] == ' ')
			{
				start++;
			}
		}
		long number = 0L;
		while (true)
		{
			if (start >= end)
			{
				return sign * number;
			}
			char ch = text[start];
			if (ch < '0' || ch > '9')
			{
				break;
			}
			number = number * 10L + (ch - '0');
			start++;
		}
		// Indexes already stored that are zero or above come back as GuideIndexBase-1+index, so
		// EvaluateGuide reads guides[index-1].
		object index = references[text];
		if (index == null)
		{
			if (number == 0L)
			{
				number = 1L;
			}
			end--;
			long multiplier = 1L;
			long divisor = 0L;
			while (start < end && text[end] >= '0' && text[end] <= '9')
			{
				divisor += (text[end--] - '0') * multiplier;
				multiplier *= 10L;
			}
			if (divisor == 0L)
			{
				divisor = 1L;
			}
			formulaList.Add(null);
			// Adding the null first fixes Count, so the slot number is known before the formula is
			// built.
			index = -formulaList.Count - ReservedSlotCount;
			references[text] = index;
			formulaList[formulaList.Count - 1] = new AxisSegment(text, AxisKind.MultiplyDivide, ParseReference("", references, formulaList), sign * number, divisor, true);
		}
		int slot = (int)index;
		if (slot >= 0)
		{
			return GuideIndexBase - 1L + slot;
		}
		// Example: slot -12 becomes PathIndexBase-12, which EvaluateGuide maps back to values[11],
		// the first formula after the reserved slots.
		return PathIndexBase + slot;
	}

	internal ChartLayout2 Kind
	{
		get
		{
			return this.kind;
		}
		set
		{
			// Setting the same kind, or Custom, changes nothing; only the constructor that takes
			// geometry makes a shape Custom.
			if (this.kind == value)
			{
				return;
			}
			if (value == ChartLayout2.Custom)
			{
				return;
			}
			// Leaving Custom drops the shape's own geometry so that the preset's geometry takes
			// over.
			if (this.kind == ChartLayout2.Custom)
			{
				this.guides = null;
				this.segments = null;
				this.guideTemplates = EmptyGuideTemplates;
				this.formulas = null;
				this.paths = null;
				this.handles = null;
				this.secondaryHandles = null;
			}
			this.kind = value;
			this.preset = ShapeFactory.ump(this.kind);
			if (this.preset != null)
			{
				// The shape keeps its own array of new DataRange objects built from the preset's,
				// rather than the preset's array.
				this.guides = CloneGuides(this.preset.guides);
			}
		}
	}

	internal System.Drawing.Drawing2D.GraphicsPath[] GetGraphicsPaths(float left, float top, float width, float height)
	{
		PresetShape source = this;
		if (this.kind != ChartLayout2.Custom)
		{
			source = this.preset;
		}
		PathBuilder2[] builders = source.paths;
		// A shape with no paths gives null, not an empty array.
		if (builders.Length == 0)
		{
			return null;
		}
		System.Drawing.Drawing2D.GraphicsPath[] result = new System.Drawing.Drawing2D.GraphicsPath[builders.Length];
		PathPointType[] flags;
		double[] values;
		this.ComputeGuideValues(width, height, out flags, out values);
		for (int i = 0; i < builders.Length; i++)
		{
			bool ignored;
			result[i] = builders[i].ToPath(this, values, flags, left, top, width, height, out ignored);
		}
		return result;
	}

	internal float EvaluateGuide(double[] values, PathPointType[] flags, long reference)
	{
		PathPointType referenceFlags;
		float result = this.EvaluateGuide(values, flags, reference, out referenceFlags);
		return result;
	}

	internal float EvaluateGuide(double[] values, PathPointType[] flags, long reference, out PathPointType referenceFlags)
	{
		referenceFlags = default(PathPointType);
		// References from GuideIndexBase upward read a guide, those from PathIndexBase to
		// GuideIndexBase-1 are literals returned as they are, and those below PathIndexBase read
		// computed slot PathIndexBase-reference-1.
		if (reference >= PathIndexBase)
		{
			if (reference > GuideIndexBase - 1L)
			{
				return (float)this.guides[(int)(reference - GuideIndexBase)].abgz();
			}
			return reference;
		}
		referenceFlags = flags[(int)(PathIndexBase - reference - 1L)];
		return (float)values[(int)(PathIndexBase - reference - 1L)];
	}

	internal void ComputeGuideValues(float width, float height, out PathPointType[] flags, out double[] values)
	{
		PresetShape source = this;
		if (this.kind != ChartLayout2.Custom)
		{
			source = this.preset;
		}
		AxisSegment[] formulaList = source.formulas;
		values = new double[formulaList.Length + ReservedSlotCount];
		flags = new PathPointType[formulaList.Length + ReservedSlotCount];
		// Slots 7 to 10 are the shape's edges; their flags pass on through every formula that uses
		// them.
		flags[7] = PathPointType.Left;
		flags[8] = PathPointType.Top;
		flags[9] = PathPointType.Right;
		flags[10] = PathPointType.Bottom;
		for (int slot = 0; slot < ReservedSlotCount; slot++)
		{
			flags[slot] |= PathPointType.Computed;
		}
		values[0] = 21600000.0;
		values[1] = width;
		values[2] = height;
		values[3] = ((width > height) ? height : width);
		values[4] = ((width > height) ? width : height);
		values[5] = width / 2f;
		values[6] = height / 2f;
		values[7] = 0.0;
		values[8] = 0.0;
		values[9] = width;
		values[10] = height;
		int pending = 0;
		// Starting at 10 only lets the first pass run. Each pass solves every formula whose
		// operands are ready and remembers the lowest one that was not. Example: if slot 11 uses
		// slot 12, the first pass solves 12 and the second solves 11. A pass that solves nothing,
		// such as in a cycle, leaves the rest at 0 without the Computed flag.
		int computed = 10;
		while (computed > 0 && pending < values.Length)
		{
			int first = pending;
			pending = values.Length;
			computed = 0;
			for (int i = Math.Max(first, ReservedSlotCount); i < values.Length; i++)
			{
				if ((flags[i] & PathPointType.Computed) == PathPointType.Computed)
				{
					continue;
				}
				AxisSegment formula = formulaList[i - ReservedSlotCount];
				PathPointType xFlags;
				PathPointType yFlags;
				PathPointType zFlags;
				double x = this.EvaluateOperand(values, flags, formula.khn, out xFlags);
				double y = this.EvaluateOperand(values, flags, formula.kho, out yFlags);
				double z = this.EvaluateOperand(values, flags, formula.khp, out zFlags);
				// NaN from EvaluateOperand marks an operand that is not yet computed.
				if (double.IsNaN(x) || double.IsNaN(y) || double.IsNaN(z))
				{
					if (i < pending)
					{
						pending = i;
					}
					continue;
				}
				switch (formula.khm)
				{
				case AxisKind.MultiplyDivide:
					values[i] = x * y / z;
					break;
				case AxisKind.AddSubtract:
					values[i] = x + y - z;
					break;
				case AxisKind.AddDivide:
					values[i] = (x + y) / z;
					break;
				case AxisKind.IfElse:
					values[i] = ((x > 0.0) ? y : z);
					break;
				case AxisKind.Absolute:
					values[i] = Math.Abs(x);
					break;
				case AxisKind.ArcTangent:
					values[i] = Math.Atan2(y, x) / AngleUnitToRadians;
					break;
				case AxisKind.CosineArcTangent:
					values[i] = x * Math.Cos(Math.Atan2(z, y));
					break;
				case AxisKind.Cosine:
					values[i] = x * Math.Cos(y * AngleUnitToRadians);
					break;
				case AxisKind.Maximum:
					values[i] = Math.Max(x, y);
					break;
				case AxisKind.Minimum:
					values[i] = Math.Min(x, y);
					break;
				case AxisKind.Modulus:
					values[i] = Math.Sqrt(x * x + y * y + z * z);
					break;
				case AxisKind.Pin:
					// Gives x when x > y; otherwise z when y > z, else y.
					values[i] = ((x > y) ? x : ((y > z) ? z : y));
					break;
				case AxisKind.SineArcTangent:
					values[i] = x * Math.Sin(Math.Atan2(z, y));
					break;
				case AxisKind.Sine:
					values[i] = x * Math.Sin(y * AngleUnitToRadians);
					break;
				case AxisKind.SquareRoot:
					values[i] = Math.Sqrt(x);
					break;
				case AxisKind.Tangent:
					values[i] = x * Math.Tan(y * AngleUnitToRadians);
					break;
				case AxisKind.Value:
					values[i] = x;
					break;
				}
				// Each result takes on the flags of all three operands.
				flags[i] = xFlags | yFlags | zFlags | PathPointType.Computed;
				computed++;
			}
		}
	}

	internal static string FormatGuideReference(long reference, AxisSegment[] formulaList, DataRange[] guideList)
	{
		// Uses the same ranges as EvaluateGuide, except that long.MaxValue, the value
		// ParseReference returns for empty text, becomes "".
		if (reference >= PathIndexBase)
		{
			if (reference > GuideIndexBase - 1L)
			{
				if (reference != long.MaxValue)
				{
					return guideList[(int)(reference - GuideIndexBase)].abgw;
				}
				return "";
			}
			return XmlConvert.ToString((int)reference);
		}
		// Reserved slots 0 to 10 are written as names from PresetNames. Formulas start at
		// FormulaIndexBase, which is PathIndexBase-12.
		if (reference > FormulaIndexBase)
		{
			return PresetNames[(int)(PathIndexBase - 1L - reference)];
		}
		return formulaList[(int)(FormulaIndexBase - reference)].khu();
	}

	public PresetShape()
	{
	}

	public PresetShape(DataRange[] groups, AxisSegment[] names, PathSegment[] gridGuidePoints, GuideTemplate[] gridGuideOffsets, PathBuilder2[] formulae, GuideHandle clipX, GuideHandle clipY)
	{
		this.guides = groups;
		this.segments = gridGuidePoints;
		this.guideTemplates = gridGuideOffsets;
		this.formulas = names;
		this.paths = formulae;
		this.kind = ChartLayout2.Custom;
		// Handle arrays are made only when clipX is given; clipY is stored next to it, whatever
		// its value.
		if (clipX != null)
		{
			this.handles = new GuideHandle[1];
			this.handles[0] = clipX;
			this.secondaryHandles = new GuideHandle[1];
			this.secondaryHandles[0] = clipY;
		}
	}

	internal static DataRange[] CloneGuides(DataRange[] source)
	{
		DataRange[] array = new DataRange[source.Length];
		for (int i = 0; i < source.Length; i++)
		{
			array[i] = new DataRange(source[i]);
		}
		return array;
	}

	internal float EvaluateAngle(double[] values, PathPointType[] flags, long reference)
	{
		PathPointType referenceFlags;
		// The guide value is divided by 60000 to give the angle.
		float result = this.EvaluateGuide(values, flags, reference, out referenceFlags) / 60000f;
		return result;
	}

	/// <summary>
	/// Same ranges as EvaluateGuide, but a slot not yet marked Computed gives NaN instead of its
	/// value, so ComputeGuideValues can defer that formula.
	/// </summary>
	double EvaluateOperand(double[] values, PathPointType[] flags, long reference, out PathPointType referenceFlags)
	{
		referenceFlags = default(PathPointType);
		if (reference > GuideIndexBase - 1L)
		{
			return this.guides[(int)(reference - GuideIndexBase)].abgz();
		}
		if (reference >= PathIndexBase)
		{
			return reference;
		}
		int slot = (int)(PathIndexBase - reference - 1L);
		if ((flags[slot] & PathPointType.Computed) != PathPointType.Computed)
		{
			return double.NaN;
		}
		referenceFlags = flags[slot];
		return values[slot];
	}

	static PresetShape()
	{
		EmptyGuideTemplates = new GuideTemplate[0];
		PresetNames = new string[]
		{
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			""
		};
	}
}
