/*
 * Parses shape-geometry operands into long reference codes and evaluates guide formulas over them
 * to build the value table that path rendering reads. Codes below NegativeReferenceBase index that
 * table, which holds eleven reserved size-derived slots followed by the guides. Codes from
 * PositiveReferenceBase upward index DefinedNames, and codes in between are literal integers. When
 * Status is not ᜀ, guides and paths are read from the source instance, which only the Status
 * setter assigns.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Xml;

class FormulaContext
{
	// well-known constants
	private const double RadiansPerAngleUnit = 2.9088820866572157e-07;
	internal const int ReservedCount = 11;
	internal const long MinReferenceIndex = -27273042329612;
	internal const long NegativeReferenceBase = -27273042329600;
	internal const long PositiveReferenceBase = 27273042316901;

	// shared instance for the current status
	private FormulaContext source = null;

	internal ChartSeriesValue[] DefinedNames = null;
	private ColorStop[] colorStops = null;
	internal sprṡ[] CellValues = null;
	private DataPoint2[] guides = null;
	private ChannelData[] geometryPaths = null;
	internal PointPair[] PrimaryHandlers = null;
	internal PointPair[] SecondaryHandlers = null;

	// constants
	internal readonly static sprṡ[] EmptyCellValues = new sprṡ[0];
	/// <summary>
	/// Names of the eleven reserved table slots in slot order; FormatReference maps slot codes back
	/// to these strings.
	/// </summary>
	internal readonly static string[] StringTable = new[] { "w", "h", "ss", "d", "wd2", "hd2", "cd4", "3cd4", "5cd4", "7cd4", "9cd4" };

	// instance variables
	private ChartPosition status = ChartPosition.ᜀ;

	public FormulaContext()
	{
	}

	/// <summary>
	/// Sets status to ᜁ and wraps the handlers in one-element arrays. Both arrays are created only
	/// when primaryHandler is non-null, whatever secondaryHandler holds.
	/// </summary>
	public FormulaContext(ChartSeriesValue[] definedNames, DataPoint2[] guides, ColorStop[] colorStops, sprṡ[] cellValues, ChannelData[] geometryPaths, PointPair primaryHandler, PointPair secondaryHandler)
	{
		DefinedNames = definedNames;
		this.colorStops = colorStops;
		CellValues = cellValues;
		this.guides = guides;
		this.geometryPaths = geometryPaths;
		status = ChartPosition.ᜁ;
		if (primaryHandler != null)
		{
			PrimaryHandlers = new PointPair[1];
			PrimaryHandlers[0] = primaryHandler;
			SecondaryHandlers = new PointPair[1];
			SecondaryHandlers[0] = secondaryHandler;
		}
	}

	#region Shape geometry pre-processing

	// Syntax feature scanner
	internal static long ParseIndex(string text, IDictionary names, ArrayList guideList)
	{
		// Empty text gives long.MaxValue and all-space text gives 0. An optionally signed integer
		// returns itself, so "-12" gives -12. Any other text is looked up whole in names and, when
		// absent, is registered as a new guide with a negative code.
		int s, e;

		// flags, initialize to default values
		long value;
		long sign = +1;

		// other locals
		char c;
		object v;
		int i;
		long factor, limit;
		string mvc;

		if (text == "") { return (long.MaxValue); }

		s = 0;
		e = text.Length;

		// pre-processing to remove all leading spaces
		for (; s < e && text[s] == ' '; s++) ;

		// leading sign, followed by spaces
		if (s < e && text[s] == '-')
		{
			s++;
			sign = -1;
			for (; s < e && text[s] == ' '; s++) ;
		}
		else if (s < e && text[s] == '+')
		{
			s++;
			for (; s < e && text[s] == ' '; s++) ;
		}

		// handle integer operands
		value = 0;
		for (; s < e; s++)
		{
			c = text[s];
			if (c < '0' || '9' < c) { break; }
			value = value * 10 + (c - '0');
		}
		// The scan reached the end, so only spaces, a sign and digits were present and the text is
		// a literal.
		if (s >= e) { return (sign * value); }

		// find known name, or register a new one
		v = names[(object)text];
		if (v == null)
		{
			// For "-2x5" the sign is -1 and value is 2, and the trailing-digit scan below sets
			// limit to 5, so the new guide gets -2 and 5. A missing number or missing trailing
			// digits default to 1.
			if (value == 0) { value = 1; }

			// trailing integer of the name
			e--;
			factor = 1;
			limit = 0;
			for (; s < e && '0' <= text[e] && text[e] <= '9'; e--)
			{
				limit += (text[e] - '0') * factor;
				factor *= 10;
			}
			if (limit == 0) { limit = 1; }

			mvc = "";
			// Adding the placeholder first makes Count include the new guide. The first guide
			// stores -1 - 11 = -12 and returns NegativeReferenceBase - 12, which equals
			// MinReferenceIndex.
			guideList.Add(null);
			names[(object)text] = v = (object)(-guideList.Count - ReservedCount);
			guideList[guideList.Count - 1] = new DataPoint2(text, sprẙ.ᜀ, ParseIndex(mvc, names, guideList), sign * value, limit, true);
		}

		// result
		i = (int)v;
		// The cast requires names to hold boxed ints. A stored value i of zero or more becomes
		// DefinedNames[i - 1] once PositiveReferenceBase is subtracted.
		if (i >= 0) { return (PositiveReferenceBase - 1 + i); } else { return (NegativeReferenceBase + i); }
	}

	internal ChartPosition Status
	{
		get
		{
			return (status);
		}
		set
		{
			// Setting the same status, or ᜀ, is ignored, so ᜀ cannot be restored through this
			// setter once it has been left.
			if (status == value) { return; }
			if (value == ChartPosition.ᜀ) { return; }
			if (status == ChartPosition.ᜀ)
			{
				// clear out any data pre-existing in a newly extended instance
				DefinedNames = null;
				colorStops = null;
				CellValues = EmptyCellValues;
				guides = null;
				geometryPaths = null;
				PrimaryHandlers = null;
				SecondaryHandlers = null;
			}
			status = value;
			// DefinedNames is replaced by new objects built from the source's names, so this
			// instance does not share the source's array.
			source = sprṝ.ᜀ(status);
			if (source != null)
			{
				DefinedNames = CloneDefinedNames(source.DefinedNames);
			}
		}
	}

	#endregion // Shape geometry pre-processing

	#region Shape renderer

	internal GraphicsPath[] RenderShapes(float x, float y, float width, float height)
	{
		GraphicsPath[] returnValues;
		StyleFlags[] roleBase;
		double[] dblBase;
		int i;
		bool flag;
		FormulaContext s = this;

		if (s.status != ChartPosition.ᜀ) { s = source; }

		// geometric paths are computed in the shape's own coordinate space
		var paths = s.geometryPaths;
		// An empty path set returns null rather than an empty array.
		if (paths.Length == 0) { return (null); }
		returnValues = new GraphicsPath[paths.Length];

		// make the geometry-wide pre-processing benefits available
		ComputeGeometry(width, height, out roleBase, out dblBase);

		// render paths
		for (i = 0; i < returnValues.Length; i++)
		{
			returnValues[i] = paths[i].ᜀ(this, dblBase, roleBase, x, y, width, height, out flag);
		}

		// return return values
		return (returnValues);
	}
	#endregion // Shape renderer

	internal float EvaluateValue(double[] values, StyleFlags[] roleBase, long v)
	{
		StyleFlags role = StyleFlags.ᜀ;
		float returnValues = EvaluateValueFlagged(values, roleBase, v, out role);
		return (returnValues);
	}

	internal float EvaluateValueFlagged(double[] values, StyleFlags[] roleBase, long v, out StyleFlags role)
	{
		int index;

		role = StyleFlags.ᜀ;
		// Table codes count downward: NegativeReferenceBase - 1 maps to slot 0, and the first
		// guide, NegativeReferenceBase - 12, maps to slot 11.
		if (v < NegativeReferenceBase)
		{
			index = (int)(NegativeReferenceBase - v - 1);
			role = roleBase[index];
			return ((float)values[index]);
		}
		if (v >= PositiveReferenceBase) { return (DefinedNames[(int)(v - PositiveReferenceBase)].ᜀ()); }
		return (v);
	}

	internal float EvaluateMinutes(double[] values, StyleFlags[] roleBase, long v)
	{
		StyleFlags role;
		float returnValues = EvaluateValueFlagged(values, roleBase, v, out role) / 60000f;
		return (returnValues);
	}

	// operand value, NaN while the referenced formula is not yet evaluated
	private double ResolveOperand(double[] values, StyleFlags[] roleBase, long v, out StyleFlags role)
	{
		// Unlike EvaluateValueFlagged, returns NaN for a table slot not yet flagged ᜅ, which lets
		// ComputeGeometry defer a guide to a later pass. Literals and defined names always
		// resolve.
		int index;

		role = StyleFlags.ᜀ;
		if (v >= PositiveReferenceBase) { return (DefinedNames[(int)(v - PositiveReferenceBase)].ᜀ()); }
		if (v >= NegativeReferenceBase) { return (v); }
		index = (int)(NegativeReferenceBase - v - 1);
		if ((roleBase[index] & StyleFlags.ᜅ) != StyleFlags.ᜅ) { return (double.NaN); }
		role = roleBase[index];
		return (values[index]);
	}

	// Geometric parameters' pre-processing, e.g. formula evaluation
	internal void ComputeGeometry(float width, float height, out StyleFlags[] roleBase, out double[] dblBase)
	{
		FormulaContext context = this;
		if (status != ChartPosition.ᜀ) { context = source; }

		// geometry computations and calculations
		var adjustments = context.guides;
		int loop, firstPending, resolved;
		DataPoint2 laborHourV;
		StyleFlags blueRole, redRole, grayRole;
		double blueX, redMinusGray, grayV;
		sprẙ calculation;

		// initialize geometric parameters' space
		dblBase = new double[adjustments.Length + ReservedCount];
		roleBase = new StyleFlags[adjustments.Length + ReservedCount];

		// cardinal geometric values
		roleBase[7] = StyleFlags.ᜁ;
		roleBase[8] = StyleFlags.ᜃ;
		roleBase[9] = StyleFlags.ᜂ;
		roleBase[10] = StyleFlags.ᜄ;
		// Flagging every reserved slot ᜅ makes them count as already evaluated for ResolveOperand.
		for (loop = 0; loop < ReservedCount; loop++)
		{
			roleBase[loop] |= StyleFlags.ᜅ;
		}

		// initialize preset geometric parameters
		dblBase[0] = 21600000.0;
		dblBase[1] = width;
		dblBase[2] = height;
		// Slot 3 takes the smaller side and slot 4 the larger, so 200 by 100 gives 100 and 200.
		dblBase[3] = width > height ? height : width;
		dblBase[4] = width > height ? width : height;
		dblBase[5] = width / 2f;
		dblBase[6] = height / 2f;
		dblBase[7] = 0.0;
		dblBase[8] = 0.0;
		dblBase[9] = width;
		dblBase[10] = height;

		// repeat passes while formulas get evaluated and others are still pending
		resolved = 10;
		firstPending = 0;
		while (resolved > 0 && firstPending < dblBase.Length)
		{
			// Each pass restarts at the earliest guide the previous pass deferred, because every
			// guide before it is already evaluated.
			loop = Math.Max(firstPending, ReservedCount);
			firstPending = dblBase.Length;
			resolved = 0;
			for (; loop < dblBase.Length; loop++)
			{
				if ((roleBase[loop] & StyleFlags.ᜅ) == StyleFlags.ᜅ) { continue; }

				// The guide's ᜃ, ᜄ and ᜅ operands feed the first, second and third arguments of
				// the formula.
				laborHourV = adjustments[loop - ReservedCount];
				grayV = ResolveOperand(dblBase, roleBase, laborHourV.ᜃ, out grayRole);
				redMinusGray = ResolveOperand(dblBase, roleBase, laborHourV.ᜄ, out redRole);
				blueX = ResolveOperand(dblBase, roleBase, laborHourV.ᜅ, out blueRole);

				// NaN detects operands that are not evaluated yet
				if (double.IsNaN(grayV) || double.IsNaN(redMinusGray) || double.IsNaN(blueX))
				{
					if (loop < firstPending) { firstPending = loop; }
					continue;
				}

				// formula evaluation to produce formula results
				calculation = laborHourV.ᜂ;
				switch (calculation)
				{
					case sprẙ.ᜀ:		// */
						dblBase[loop] = grayV * redMinusGray / blueX;
						break;
					case sprẙ.ᜁ:		// +-
						dblBase[loop] = grayV + redMinusGray - blueX;
						break;
					case sprẙ.ᜂ:		// +/
						dblBase[loop] = (grayV + redMinusGray) / blueX;
						break;
					case sprẙ.ᜃ:		// ?:
						dblBase[loop] = grayV > 0 ? redMinusGray : blueX;
						break;
					case sprẙ.ᜄ:		// abs
						dblBase[loop] = Math.Abs(grayV);
						break;
					case sprẙ.ᜅ:		// atan2
						// Math.Atan2 takes y first, so the second operand is y and the first is x.
						// The angle in radians is then divided back into angle units.
						dblBase[loop] = Math.Atan2(redMinusGray, grayV) / RadiansPerAngleUnit;
						break;
					case sprẙ.ᜆ:		// cos of atan2
						dblBase[loop] = grayV * Math.Cos(Math.Atan2(blueX, redMinusGray));
						break;
					case sprẙ.ᜇ:		// cos
						// Angle operands are converted to radians with RadiansPerAngleUnit before
						// the trigonometric call.
						dblBase[loop] = grayV * Math.Cos(redMinusGray * RadiansPerAngleUnit);
						break;
					case sprẙ.ᜈ:		// max
						dblBase[loop] = Math.Max(grayV, redMinusGray);
						break;
					case sprẙ.ᜉ:		// min
						dblBase[loop] = Math.Min(grayV, redMinusGray);
						break;
					case sprẙ.ᜊ:		// mod
						// This case takes the square root of the sum of the squares of all three
						// operands.
						dblBase[loop] = Math.Sqrt((grayV * grayV) + (redMinusGray * redMinusGray) + (blueX * blueX));
						break;
					case sprẙ.ᜋ:		// pin
						dblBase[loop] = grayV > redMinusGray ? grayV : (redMinusGray > blueX ? blueX : redMinusGray);
						break;
					case sprẙ.ᜌ:		// sin of atan2
						dblBase[loop] = grayV * Math.Sin(Math.Atan2(blueX, redMinusGray));
						break;
					case sprẙ.ᜍ:		// sin
						dblBase[loop] = grayV * Math.Sin(redMinusGray * RadiansPerAngleUnit);
						break;
					case sprẙ.ᜎ:		// sqrt
						dblBase[loop] = Math.Sqrt(grayV);
						break;
					case sprẙ.ᜏ:		// tan
						dblBase[loop] = grayV * Math.Tan(redMinusGray * RadiansPerAngleUnit);
						break;
					case sprẙ.ᜐ:		// value
						dblBase[loop] = grayV;
						break;
					default:
						break;
				}

				// post-process, regardless of valid formula and result
				roleBase[loop] = grayRole | redRole | blueRole | StyleFlags.ᜅ;
				resolved++;
			}
		}
	}

	// Provide guide variables that serve formula references
	internal static string FormatReference(long value, DataPoint2[] guideList, ChartSeriesValue[] definedNames)
	{
		// FormatReference undoes ParseIndex's encoding. NegativeReferenceBase - 1 down to - 11
		// give StringTable[0] to [10], and MinReferenceIndex and below give guideList[0] onward.
		// Literals are formatted with XmlConvert, long.MaxValue gives the empty string, and higher
		// codes give the defined name's mvc.
		if (value < NegativeReferenceBase)
		{
			// cardinal relative variables
			if (value > MinReferenceIndex) { return (StringTable[(int)(NegativeReferenceBase - 1 - value)]); }
			return (guideList[(int)(MinReferenceIndex - value)].ᜀ());
		}

		// literal value range
		if (value < PositiveReferenceBase) { return (XmlConvert.ToString((int)value)); }
		if (value == long.MaxValue) { return (""); }

		// defined names
		return (definedNames[(int)(value - PositiveReferenceBase)].mvc);
	}

	internal static ChartSeriesValue[] CloneDefinedNames(ChartSeriesValue[] names)
	{
		// Builds a new array holding a new ChartSeriesValue constructed from each element. A null
		// argument throws at names.Length.
		ChartSeriesValue[] copies = new ChartSeriesValue[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			copies[i] = new ChartSeriesValue(names[i]);
		}
		return (copies);
	}
}
