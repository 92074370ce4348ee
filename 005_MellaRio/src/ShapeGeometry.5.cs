/*
 * Solves shape geometry: guide formulas are evaluated against a box's width and height, and the
 * results drive the construction of GraphicsPath objects. Operands are packed into one long, with
 * plain literals in the middle range, adjust values at ValueIndexBase and above, and guide slots
 * below FormulaIndexBase; ParseReference builds this encoding from text and FormatReference turns
 * it back. A geometry is either Custom, holding its own guides and paths from the constructor, or
 * a preset layout, whose guides and paths come from a preset object while its adjust values stay
 * per instance. BuildPaths runs ComputeGuides first, then hands the solved vertex and flag arrays
 * to each path.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Xml;

internal class ShapeGeometry
{
	/// <summary>
	/// Multiplying an angle operand by this gives the radians that Math.Sin, Math.Cos and Math.Tan
	/// expect; ArcTan divides by it to bring Math.Atan2's result back to the same unit.
	/// </summary>
	private const double AngleToRadians = 2.9088820866572157e-07;

	/// <summary>
	/// Count of built-in vertex slots (0 to 10) that come before the guide results, so guide i
	/// lands at vertex[i + IndexOffset].
	/// </summary>
	internal const int IndexOffset = 11;
	/// <summary>
	/// Values from FormulaIndexBase - 1 down to FormulaIndexBase - 11 encode the built-in slots,
	/// and MinEncodedIndex and below encode table guides, so MinEncodedIndex maps to vertex slot
	/// IndexOffset.
	/// </summary>
	internal const long MinEncodedIndex = -27273042329612L;
	internal const long FormulaIndexBase = -27273042329600L;
	internal const long ValueIndexBase = 27273042316901L;

	/// <summary>
	/// Supplies guides and paths whenever layoutMode is not Custom; only the Mode setter assigns
	/// it.
	/// </summary>
	private ShapeGeometry preset;

	/// <summary>
	/// Read through ValueIndexBase offsets; in preset modes this holds a new array built from the
	/// preset's entries.
	/// </summary>
	internal RecordGroup[] adjustValues;

	private ConnectionSite[] connectionSites;

	internal GeometryRecord[] adjustments;

	private Formula2[] guides;

	private FillRecord[] paths;

	/// <summary>
	/// One-element arrays are created only when the constructor gets a non-null primary, and the
	/// secondary entry is stored even if it is null.
	/// </summary>
	internal Dimensions[] primaryDimensions;
	internal Dimensions[] secondaryDimensions;

	internal static readonly GeometryRecord[] EmptyAdjustments;

	/// <summary>
	/// One name per built-in slot, read in FormatReference at index FormulaIndexBase - 1 - value.
	/// </summary>
	internal static readonly string[] ReservedGuideNames;

	private LayoutMode layoutMode = LayoutMode.None;

	static ShapeGeometry()
	{
		EmptyAdjustments = new GeometryRecord[0];
		ReservedGuideNames = new string[] { "", "", "", "", "", "", "", "", "", "", "" };
	}

	/// <summary>
	/// Leaves layoutMode at None with no preset, so Mode must be set to a preset layout before
	/// BuildPaths or ComputeGuides can read any geometry.
	/// </summary>
	public ShapeGeometry()
	{

	}

	public ShapeGeometry(RecordGroup[] adjustValues, Formula2[] guides, ConnectionSite[] connectionSites, GeometryRecord[] adjustments, FillRecord[] paths, Dimensions primary, Dimensions secondary)
	{
		this.adjustValues = adjustValues;
		this.connectionSites = connectionSites;
		this.adjustments = adjustments;
		this.guides = guides;
		this.paths = paths;
		// Passing geometry directly is the only way to reach Custom, because the Mode setter
		// ignores Custom.
		this.layoutMode = LayoutMode.Custom;

		if (primary != null)
		{
			this.primaryDimensions = new Dimensions[1];
			this.primaryDimensions[0] = primary;
			this.secondaryDimensions = new Dimensions[1];
			this.secondaryDimensions[0] = secondary;
		}
	}

	/// <summary>
	/// Empty text gives long.MaxValue, an optionally signed run of digits gives its literal, and a
	/// bare sign gives 0. Any other text is looked up in escher2symbol, and the stored int becomes
	/// an adjust-value reference if it is non-negative or a guide slot if it is negative.
	/// </summary>
	static internal long ParseReference(string svalue, IDictionary escher2symbol, ArrayList tableSymbols)
	{
		if (svalue == "")
		{
			return long.MaxValue;
		}

		int i = 0;
		int length = svalue.Length;

		while ((i < length) && (svalue[i] == ' '))
			i++;

		int sign = 1;

		if (svalue[i] == '-')
		{
			i++;
			sign = -1;

			while ((i < length) && (svalue[i] == ' '))
				i++;
		}
		else if (svalue[i] == '+')
		{
			i++;

			while ((i < length) && (svalue[i] == ' '))
				i++;
		}

		long val = 0;
		bool numeric = true;

		while (i < length)
		{
			char ch = svalue[i];
			if ((ch < '0') || (ch > '9'))
			{
				numeric = false;
				break;
			}

			val = val * 10 + (ch - '0');
			i++;
		}

		if (numeric)
		{
			return sign * val;
		}

		object val2 = escher2symbol[svalue];

		// An unknown name becomes a new multiply-divide guide registered under a fresh id, so
		// later uses of the same name reuse it. For example, "12abc4" gives a leading 12 and a
		// trailing divisor of 4, while "-abc" gives -1 and 1, because a zero on either side
		// becomes 1.
		if (val2 == null)
		{
			if (val == 0)
				val = 1;

			int last = length - 1;
			long factor = 1;
			long divisor = 0;

			while ((i < last) && (svalue[last] >= '0') && (svalue[last] <= '9'))
			{
				divisor += (svalue[last] - '0') * factor;
				last--;
				factor *= 10;
			}

			if (divisor == 0)
				divisor = 1;

			// Adding the placeholder first lets Count produce the id of the slot the entry will
			// take: with one entry, -1 - 11 gives -12, which encodes to MinEncodedIndex.
			tableSymbols.Add(null);
			val2 = -tableSymbols.Count - IndexOffset;
			escher2symbol[svalue] = val2;
			tableSymbols[tableSymbols.Count - 1] = new Formula2(svalue, GuideOperation.MultiplyDivide, ParseReference("", escher2symbol, tableSymbols), sign * val, divisor, true);
		}

		int svid = (int) val2;

		// Non-negative ids are shifted so that id 1 encodes as ValueIndexBase, which is adjust
		// value 0.
		if (svid >= 0)
		{
			return (ValueIndexBase - 1) + svid;
		}

		return FormulaIndexBase + svid;
	}

	internal LayoutMode Mode
	{
		get
		{
			return layoutMode;
		}

		// Setting the current mode or Custom does nothing. Leaving Custom discards the instance's
		// own geometry; the preset for the new mode is then fetched, and a null preset leaves
		// adjustValues unchanged.
		set
		{
			if (layoutMode == value)
				return;

			if (value == LayoutMode.Custom)
				return;

			if (layoutMode == LayoutMode.Custom)
			{
				adjustValues = null;
				connectionSites = null;
				adjustments = EmptyAdjustments;
				guides = null;
				paths = null;
				primaryDimensions = null;
				secondaryDimensions = null;
			}

			layoutMode = value;
			preset = PresetFactory.tqc(layoutMode);

			if (preset != null)
			{
				adjustValues = CloneSubpaths(preset.adjustValues);
			}
		}
	}

	/// <summary>
	/// Returns null when the active source has no paths. Otherwise it builds one GraphicsPath per
	/// path, passing this rather than source, so adjust values come from the instance even in
	/// preset modes.
	/// </summary>
	internal GraphicsPath[] BuildPaths(float left, float top, float width, float height)
	{
		ShapeGeometry source = this;

		if (layoutMode != LayoutMode.Custom)
			source = preset;

		FillRecord[] sourcePaths = source.paths;

		if (sourcePaths.Length == 0)
			return null;

		GraphicsPath[] shape = new GraphicsPath[sourcePaths.Length];

		GuideFlags[] segm_info;
		double[] vertex;
		ComputeGuides(width, height, out segm_info, out vertex);

		for (int i = 0; i < sourcePaths.Length; i++)
		{
			bool pathFlag;
			shape[i] = sourcePaths[i].aszb(this, vertex, segm_info, left, top, width, height, out pathFlag);
		}

		return shape;
	}

	internal float ResolveValue(double[] vertex, GuideFlags[] segment, long svalue)
	{
		GuideFlags pt_info = GuideFlags.None;

		float result = ResolveValue(vertex, segment, svalue, out pt_info);
		return result;
	}

	/// <summary>
	/// Does not check Resolved, so it expects vertex arrays already filled by ComputeGuides; guide
	/// slots also report their flags through pt_info.
	/// </summary>
	internal float ResolveValue(double[] vertex, GuideFlags[] segment, long svalue, out GuideFlags pt_info)
	{
		pt_info = GuideFlags.None;

		if (svalue < FormulaIndexBase)
		{
			int svid = (int)(FormulaIndexBase - svalue - 1);
			pt_info = segment[svid];

			return (float) vertex[svid];
		}

		if (svalue >= ValueIndexBase)
		{
			return adjustValues[(int)(svalue - ValueIndexBase)].zyq();
		}

		return svalue;
	}

	internal float ResolveAngle(double[] vertex, GuideFlags[] segment, long svalue)
	{
		GuideFlags pt_info;
		float result = ResolveValue(vertex, segment, svalue, out pt_info) / 60000f;
		return result;
	}

	/// <summary>
	/// Works like ResolveValue, except that a guide slot not yet marked Resolved yields NaN, which
	/// ComputeGuides treats as a signal to retry in a later pass. The ValueIndexBase test comes
	/// first so that long.MaxValue and adjust references never fall into the literal range.
	/// </summary>
	private double EvaluateOperand(double[] vertex, GuideFlags[] segment, long svalue, out GuideFlags pt_info)
	{
		pt_info = GuideFlags.None;

		if (svalue >= ValueIndexBase)
		{
			return adjustValues[(int)(svalue - ValueIndexBase)].zyq();
		}

		if (svalue >= FormulaIndexBase)
		{
			return svalue;
		}

		int svid = (int)(FormulaIndexBase - svalue - 1);

		if ((segment[svid] & GuideFlags.Resolved) != GuideFlags.Resolved)
		{
			return double.NaN;
		}

		pt_info = segment[svid];
		return vertex[svid];
	}

	internal void ComputeGuides(float width, float height, out GuideFlags[] segm_info, out double[] vertex)
	{
		ShapeGeometry source = this;

		if (layoutMode != LayoutMode.Custom)
			source = preset;

		Formula2[] formulas = source.guides;

		vertex = new double[formulas.Length + IndexOffset];
		segm_info = new GuideFlags[formulas.Length + IndexOffset];

		// The edge slots carry their side flags, and because each result ORs its operand flags,
		// every guide that depends on an edge inherits them.
		segm_info[7] = GuideFlags.Left;
		segm_info[8] = GuideFlags.Top;
		segm_info[9] = GuideFlags.Right;
		segm_info[10] = GuideFlags.Bottom;

		int first_unknown = 0;

		for (int frmId = 0; frmId < IndexOffset; frmId++)
		{
			ref GuideFlags segminfo = ref segm_info[frmId];
			segminfo = segminfo | GuideFlags.Resolved;
		}

		// Slots 3 and 4 hold the smaller and larger side, 5 and 6 the centre offsets, and 7 to 10
		// the left, top, right and bottom edges relative to the box.
		vertex[0] = 2.16e+07;
		vertex[1] = width;
		vertex[2] = height;
		vertex[3] = width > height ? height : width;
		vertex[4] = width > height ? width : height;
		vertex[5] = width / 2f;
		vertex[6] = height / 2f;
		vertex[7] = 0d;
		vertex[8] = 0d;
		vertex[9] = width;
		vertex[10] = height;

		// Any positive start value only serves to let the first pass run.
		int resolved = 10;

		// Passes repeat until one resolves nothing or none are deferred, and each pass starts at
		// the earliest deferred guide. For example, if guide 11 reads guide 12 and guide 12 reads
		// only width, pass one defers 11 and solves 12, pass two solves 11, and the loop ends.
		// Guides in a cycle remain 0.
		while ((resolved > 0) && (first_unknown < vertex.Length))
		{
			int start = first_unknown;
			first_unknown = vertex.Length;
			resolved = 0;

			for (int frmId = Math.Max(start, IndexOffset); frmId < vertex.Length; frmId++)
			{
				if ((segm_info[frmId] & GuideFlags.Resolved) == GuideFlags.Resolved)
					continue;

				Formula2 f = formulas[frmId - IndexOffset];

				GuideFlags cx, cy, cz;
				double dx = EvaluateOperand(vertex, segm_info, f.jpj, out cx);
				double dy = EvaluateOperand(vertex, segm_info, f.jpk, out cy);
				double dz = EvaluateOperand(vertex, segm_info, f.jpl, out cz);

				// A guide whose own result is NaN is still marked Resolved, but its dependents
				// read that NaN and stay deferred.
				if (double.IsNaN(dx) || double.IsNaN(dy) || double.IsNaN(dz))
				{
					if (frmId < first_unknown)
						first_unknown = frmId;
					continue;
				}

				switch (f.jpi)
				{
					case GuideOperation.MultiplyDivide: {vertex[frmId] = dx*dy/dz; break;}
					case GuideOperation.AddSubtract: {vertex[frmId] = dx+dy-dz; break;}
					case GuideOperation.AddDivide: {vertex[frmId] = (dx+dy)/dz; break;}
					case GuideOperation.IfElse: {vertex[frmId] = dx > 0d ? dy : dz; break;}
					case GuideOperation.Absolute: {vertex[frmId] = Math.Abs(dx); break;}
					case GuideOperation.ArcTan: {vertex[frmId] = Math.Atan2(dy, dx)/AngleToRadians; break;}
					case GuideOperation.CosineArcTan: {vertex[frmId] = dx*Math.Cos(Math.Atan2(dz, dy)); break;}
					case GuideOperation.Cosine: {vertex[frmId] = dx*Math.Cos(dy*AngleToRadians); break;}
					case GuideOperation.Maximum: {vertex[frmId] = Math.Max(dx,dy); break;}
					case GuideOperation.Minimum: {vertex[frmId] = Math.Min(dx,dy); break;}
					case GuideOperation.Modulo: {vertex[frmId] = Math.Sqrt(dx*dx+dy*dy+dz*dz); break;}
					case GuideOperation.Pin: {vertex[frmId] = dx > dy ? dx : dy > dz ? dz : dy; break;}
					case GuideOperation.SineArcTan: {vertex[frmId] = dx*Math.Sin(Math.Atan2(dz, dy)); break;}
					case GuideOperation.Sine: {vertex[frmId] = dx*Math.Sin(dy*AngleToRadians); break;}
					case GuideOperation.SquareRoot: {vertex[frmId] = Math.Sqrt(dx); break;}
					case GuideOperation.Tangent: {vertex[frmId] = dx*Math.Tan(dy*AngleToRadians); break;}
					case GuideOperation.Value: {vertex[frmId] = dx; break;}
				}

				segm_info[frmId] = cx | cy | cz | GuideFlags.Resolved;
				resolved++;
			}
		}
	}

	/// <summary>
	/// Reverses ParseReference. For example, MinEncodedIndex - 2 gives the name of symbols[2],
	/// long.MaxValue gives an empty string, and literals come back as invariant XML number text.
	/// </summary>
	static internal string FormatReference(long value, Formula2[] symbols, RecordGroup[] vertices)
	{
		if (value < FormulaIndexBase)
		{
			if (value > MinEncodedIndex)
			{
				return ReservedGuideNames[(int)(FormulaIndexBase - 1 - value)];
			}

			return symbols[(int)(MinEncodedIndex - value)].jpq();
		}

		if (value >= ValueIndexBase)
		{
			if (value == long.MaxValue)
			{
				return "";
			}

			return vertices[(int)(value - ValueIndexBase)].zyn;
		}

		return XmlConvert.ToString((int) value);
	}

	/// <summary>
	/// Builds a new RecordGroup from each element, so the returned array is never the one passed
	/// in; an empty input gives an empty array.
	/// </summary>
	static internal RecordGroup[] CloneSubpaths(RecordGroup[] vm_vertices)
	{
		RecordGroup[] clone = new RecordGroup[vm_vertices.Length];

		for (int i = 0; i < vm_vertices.Length; i++)
		{
			clone[i] = new RecordGroup(vm_vertices[i]);
		}

		return clone;
	}
}
