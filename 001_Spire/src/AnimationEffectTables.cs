/*
 * Turns packed grid records of vertex coordinates and segment commands into custom-shape path
 * data. ReadNodes and ReadCoordinates unpack each row into two signed halves, 16-bit for style 4
 * rows and 32-bit for style 8, and pass each through DecodeInt. BuildPaths then walks the segment
 * commands in order, reading the decoded coordinate array through one shared cursor. It groups
 * connector kinds and their values into AnimationTrack subpaths, and arc and curve values come
 * from ComputeLayout working on the shared formulas list.
 */
using System;
using System.Collections;

internal partial class AnimationEffectTables
{
	internal const int Bias = 11;

	internal const long NegativeLimit = -27273042329612L;

	internal const long NegativeBase = -27273042329600L;

	internal const long PositiveLimit = 27273042316901L;

	private const double Tolerance = 2.9088820866572157E-07;

	private static readonly string[] Names;

	private AnimationEffectTables.AdjustRecord[] Guides;

	internal AnimationEffectTables.BlockEntry[] Paths;

	private FormulaTerm[] Extras;

	/// <summary>
	/// Replaced as a whole by each BuildPaths run.
	/// </summary>
	private AnimationTrack[] Subpaths;

	internal AnimationEffectTables.AdjustGuide[] LeftEdges;

	internal AnimationEffectTables.AdjustGuide[] ColumnRanges;

	private AnimationEffectTables Parent;

	/// <summary>
	/// Starts as an empty array rather than null.
	/// </summary>
	internal Spire.Presentation.ShapeAdjust[] Adjusts = new Spire.Presentation.ShapeAdjust[0];

	/// <summary>
	/// Stays None unless the seven-argument constructor sets it to Custom.
	/// </summary>
	private Spire.Presentation.ShapeType shapeType = Spire.Presentation.ShapeType.None;

	internal static readonly AnimationEffectTables.BlockEntry[] DefaultPaths;

	internal static readonly NamedIndexList ShapeTypeName;

	private static readonly string[] Labels;

	internal static readonly string[] ShapeNames;

	internal static object[] Cache;

	internal static readonly string[] Headers;

	private static readonly BidirectionalMap Converter;

	public AnimationEffectTables()
	{
	}

	/// <summary>
	/// Stores the given array references directly, and the table is always marked Custom.
	/// </summary>
	public AnimationEffectTables(Spire.Presentation.ShapeAdjust[] adjusts, FormulaTerm[] extras, AnimationEffectTables.AdjustRecord[] guides, AnimationEffectTables.BlockEntry[] paths, AnimationTrack[] subpaths, AnimationEffectTables.AdjustGuide leftEdge, AnimationEffectTables.AdjustGuide columnRange)
	{
		this.Adjusts = adjusts;
		this.Guides = guides;
		this.Paths = paths;
		this.Extras = extras;
		this.Subpaths = subpaths;
		this.shapeType = Spire.Presentation.ShapeType.Custom;
		// When leftEdge is null both edge arrays stay null; otherwise columnRange is wrapped even
		// if it is null.
		if (leftEdge != null)
		{
			this.LeftEdges = new AnimationEffectTables.AdjustGuide[]
			{
				leftEdge
			};
			this.ColumnRanges = new AnimationEffectTables.AdjustGuide[]
			{
				columnRange
			};
		}
	}

	/// <summary>
	/// Returns null for any style other than 4 or 8, otherwise one AdjustGuide per row with the low
	/// half first; a style 4 row of 0x00050003 gives AdjustGuide(3, 5).
	/// </summary>
	internal static AnimationEffectTables.AdjustGuide[] ReadNodes(GridRecord record)
	{
		if (record.Style() != 4 && record.Style() != 8)
		{
			return null;
		}
		AnimationEffectTables.AdjustGuide[] array = new AnimationEffectTables.AdjustGuide[record.RowCount()];
		if (record.Style() == 4)
		{
			for (int i = 0; i < record.RowCount(); i++)
			{
				uint packed = record.nxl(i);
				// Casting to short sign-extends, so a 16-bit half can never fall below -2147479552
				// and DecodeInt always returns it unchanged.
				array[i] = new AnimationEffectTables.AdjustGuide(AnimationEffectTables.DecodeInt((short)(packed & 65535u)), AnimationEffectTables.DecodeInt((short)(packed >> 16)));
			}
		}
		else
		{
			for (int i = 0; i < record.RowCount(); i++)
			{
				ulong packed = record.GetUInt64(i);
				array[i] = new AnimationEffectTables.AdjustGuide(AnimationEffectTables.DecodeInt((int)(packed & 4294967295UL)), AnimationEffectTables.DecodeInt((int)(packed >> 32)));
			}
		}
		return array;
	}

	/// <summary>
	/// Uses the same unpacking as ReadNodes but flattens the result into interleaved x, y pairs, so
	/// the array holds twice the row count.
	/// </summary>
	internal static long[] ReadCoordinates(GridRecord record)
	{
		if (record.Style() != 4 && record.Style() != 8)
		{
			return null;
		}
		long[] array = new long[record.RowCount() * 2];
		if (record.Style() == 4)
		{
			for (int i = 0; i < record.RowCount(); i++)
			{
				uint packed = record.nxl(i);
				array[2 * i] = AnimationEffectTables.DecodeInt((short)(packed & 65535u));
				array[2 * i + 1] = AnimationEffectTables.DecodeInt((short)(packed >> 16));
			}
		}
		else
		{
			for (int i = 0; i < record.RowCount(); i++)
			{
				ulong packed = record.GetUInt64(i);
				array[2 * i] = AnimationEffectTables.DecodeInt((int)(packed & 4294967295UL));
				array[2 * i + 1] = AnimationEffectTables.DecodeInt((int)(packed >> 32));
			}
		}
		return array;
	}

	/// <summary>
	/// Ranges are tested in order: values of 1024 and up map below NegativeBase (1030 gives
	/// NegativeBase - 18), 327 to 336 map to PositiveLimit plus the offset and raise maxIndex to
	/// the highest offset seen, 320 to 323 map to NegativeBase - (offset + 7) - 1 (321 gives
	/// NegativeBase - 9), and anything else passes through.
	/// </summary>
	private static long DecodeWithCursor(int value, ref int maxIndex)
	{
		if (value >= 1024)
		{
			int offset = value - 1024;
			return NegativeBase - offset - Bias - 1L;
		}
		if (value >= 327 && value < 337)
		{
			int index = value - 327;
			if (index > maxIndex)
			{
				maxIndex = index;
			}
			return index + PositiveLimit;
		}
		if (value >= 320 && value <= 323)
		{
			int guide = value - 320 + 7;
			return NegativeBase - guide - 1L;
		}
		return value;
	}

	/// <summary>
	/// Only values within 4096 of int.MinValue are remapped; masking clears the sign bit, so
	/// int.MinValue + 5 gives NegativeBase - 17.
	/// </summary>
	private static long DecodeInt(int value)
	{
		if (value < -2147479552)
		{
			int index = value & int.MaxValue;
			return NegativeBase - index - Bias - 1L;
		}
		return value;
	}

	/// <summary>
	/// Applies the same shift as DecodeInt's remapping branch with no mask or range test, so 0
	/// gives NegativeBase - 12.
	/// </summary>
	private static long DecodeOffset(int value)
	{
		return NegativeBase - value - Bias - 1L;
	}

	/// <summary>
	/// The top four bits of each command pick the operation and the low bits carry counts. source
	/// is the cursor into coordinates, while kinds and values hold the open subpath. needsMove says
	/// whether that subpath still lacks its first point.
	/// </summary>
	private void BuildPaths(GridRecord segments, ArrayList formulas, long[] coordinates, long pathWidth, long pathHeight)
	{
		ArrayList tracks = new ArrayList();
		ArrayList values = new ArrayList(coordinates.Length + 16);
		CodeKind fillMode = CodeKind.Normal;
		bool filled = true;
		bool stroked = true;
		int start = 0;
		int source = 0;
		int row = 0;
		bool needsMove = true;
		ArrayList kinds = new ArrayList();
		if (segments != null && segments.RowCount() != 0)
		{
			while (row < segments.RowCount())
			{
				// row is advanced before decoding, so an exception is logged and the walk goes on
				// with the next command.
				try
				{
					ushort command = (ushort)segments.nxl(row++);
					int count;
					switch ((byte)(command >> 12))
					{
					// The low 12 bits give the line count, and each line reads one pair. Command
					// 0x0003 on a fresh subpath reads 8 values for one MoveTo and three LineTo.
					case 0:
						if (needsMove)
						{
							kinds.Add(ConnectorType.MoveTo);
							AnimationEffectTables.CopyRange(values, coordinates, source, 2);
							source += 2;
							needsMove = false;
						}
						count = command & 4095;
						AnimationEffectTables.CopyRange(values, coordinates, source, count * 2);
						source += count * 2;
						while (count-- > 0)
						{
							kinds.Add(ConnectorType.LineTo);
						}
						break;
					// Each cubic reads three pairs, so 0x2002 after the implicit move reads 12
					// values.
					case 2:
						if (needsMove)
						{
							kinds.Add(ConnectorType.MoveTo);
							AnimationEffectTables.CopyRange(values, coordinates, source, 2);
							source += 2;
							needsMove = false;
						}
						count = command & 4095;
						AnimationEffectTables.CopyRange(values, coordinates, source, count * 6);
						source += count * 6;
						while (count-- > 0)
						{
							kinds.Add(ConnectorType.CubicBezierTo);
						}
						break;
					// An explicit move always starts a point, whatever needsMove says.
					case 4:
						kinds.Add(ConnectorType.MoveTo);
						AnimationEffectTables.CopyRange(values, coordinates, source, 2);
						source += 2;
						needsMove = false;
						break;
					// Close reads no coordinates.
					case 6:
						kinds.Add(ConnectorType.Close);
						break;
					// Ends the subpath. The low four bits choose the fill mode and bit 256 clear
					// means stroked, so 0x8101 gives LightenLess without a stroke.
					case 8:
						switch (command & 15)
						{
						case 1:
							fillMode = CodeKind.LightenLess;
							break;
						case 2:
							fillMode = CodeKind.DarkenLess;
							break;
						case 3:
							fillMode = CodeKind.None;
							break;
						case 4:
							break;
						case 5:
							fillMode = CodeKind.Lighten;
							break;
						case 6:
							fillMode = CodeKind.Darken;
							break;
						default:
							fillMode = CodeKind.Normal;
							break;
						}
						stroked = ((command & 256) == 0);
						tracks.Add(new AnimationTrack((ConnectorType[])kinds.ToArray(typeof(ConnectorType)), values, 0, values.Count, pathWidth, pathHeight, fillMode, filled, stroked));
						// Resets to defaults so the next subpath must begin with a move.
						fillMode = CodeKind.Normal;
						filled = true;
						stroked = true;
						kinds.Clear();
						values.Clear();
						start = values.Count;
						needsMove = true;
						break;
					case 10:
					case 11:
					{
						// The low eight bits give the count and bits 8 to 11 give the sub-kind.
						count = command & 255;
						byte kind = (byte)((command & 3840) >> 8);
						switch (kind)
						{
						case 3:
						case 4:
						case 5:
						{
							// With a count of 2 and one bounding box of four values, it moves to
							// the right edge at mid-height and draws one arc. The radii are half
							// the width and height, the start is 0 and the sweep is 21600000.
							if (count == 2)
							{
								long left = coordinates[source++];
								long top = coordinates[source++];
								long right = coordinates[source++];
								long bottom = coordinates[source++];
								kinds.Add(ConnectorType.MoveTo);
								values.Add(right);
								values.Add(AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddDivide, top, bottom, 2L));
								kinds.Add(ConnectorType.ArcTo);
								long width = AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, right, 0L, left);
								long height = AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, bottom, 0L, top);
								values.Add(AnimationEffectTables.ComputeLayout(formulas, EffectKind.MultiplyDivide, width, 1L, 2L));
								values.Add(AnimationEffectTables.ComputeLayout(formulas, EffectKind.MultiplyDivide, height, 1L, 2L));
								values.Add(0L);
								values.Add(21600000L);
								break;
							}
							// The throw is caught by the surrounding handler, so a bad count only
							// drops the rest of this command.
							if (count % 4 != 0)
							{
								throw new Exception(Spire.Presentation.Collections.AnimationEffectCollection.b("泰州泿浵渷洹涻渵购溹渻滿带溮渲渳汵洷汹洸湠湁嚰泼湺滽洷洱", 2) + command.ToString());
							}
							// Each group of four reads eight values: the bounding box, the start
							// point and the end point.
							while (count > 0)
							{
								long left = coordinates[source++];
								long top = coordinates[source++];
								long right = coordinates[source++];
								long bottom = coordinates[source++];
								long startX = coordinates[source++];
								long startY = coordinates[source++];
								long endX = coordinates[source++];
								long endY = coordinates[source++];
								// The first arc of a subpath moves to its start point, and later
								// ones draw a line to it.
								if (needsMove)
								{
									kinds.Add(ConnectorType.MoveTo);
									needsMove = false;
								}
								else
								{
									kinds.Add(ConnectorType.LineTo);
								}
								values.Add(startX);
								values.Add(startY);
								kinds.Add(ConnectorType.ArcTo);
								long width = AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, right, 0L, left);
								long height = AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, bottom, 0L, top);
								values.Add(AnimationEffectTables.ComputeLayout(formulas, EffectKind.MultiplyDivide, width, 1L, 2L));
								values.Add(AnimationEffectTables.ComputeLayout(formulas, EffectKind.MultiplyDivide, height, 1L, 2L));
								long centerX = AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddDivide, left, right, 2L);
								long centerY = AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddDivide, top, bottom, 2L);
								long startDeltaX = AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, startX, 0L, centerX);
								long startDeltaY = AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, startY, 0L, centerY);
								long endDeltaX = AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, endX, 0L, centerX);
								long endDeltaY = AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, endY, 0L, centerY);
								// Angles come from the vectors running from the box center to the
								// start and end points, and the sweep is end minus start.
								long startAngle = AnimationEffectTables.ComputeLayout(formulas, EffectKind.ArcTan2, startDeltaX, startDeltaY, 0L);
								long endAngle = AnimationEffectTables.ComputeLayout(formulas, EffectKind.ArcTan2, endDeltaX, endDeltaY, 0L);
								values.Add(startAngle);
								long sweep = AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, endAngle, 0L, startAngle);
								// Kind 5 offers sweep and sweep + 21600000 as the IfElse
								// alternatives, while the other kinds offer sweep - 21600000 and
								// sweep, in the reverse order.
								if (kind == 5)
								{
									values.Add(AnimationEffectTables.ComputeLayout(formulas, EffectKind.IfElse, sweep, sweep, AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, sweep, 21600000L, 0L)));
								}
								else
								{
									values.Add(AnimationEffectTables.ComputeLayout(formulas, EffectKind.IfElse, sweep, AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, sweep, 0L, 21600000L), sweep));
								}
								count -= 4;
							}
							break;
						}
						// Sub-kinds 10 and 11 change only fill flags and read no coordinates.
						case 10:
							fillMode = CodeKind.None;
							break;
						case 11:
							filled = false;
							break;
						default:
						{
							if (count == 0)
							{
								break;
							}
							if (needsMove)
							{
								kinds.Add(ConnectorType.MoveTo);
								AnimationEffectTables.CopyRange(values, coordinates, source, 2);
								source += 2;
								needsMove = false;
							}
							// The start is the last pair already read, and the next pair is only
							// looked at, not consumed, to fix one direction for the whole run;
							// kind 7 flips its sign.
							long startX = coordinates[source - 2];
							long startY = coordinates[source - 1];
							long endX = coordinates[source];
							long endY = coordinates[source + 1];
							long deltaX = AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, endX, 0L, startX);
							long deltaY = AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, endY, 0L, startY);
							int sign = (kind != 7) ? 1 : -1;
							long direction = AnimationEffectTables.ComputeLayout(formulas, EffectKind.IfElse, AnimationEffectTables.ComputeLayout(formulas, EffectKind.MultiplyDivide, deltaX, deltaY, 1L), sign, -sign);
							// Each curve reads one pair. Its two control points are built from
							// half-deltas, picked by the product test, so consecutive curves
							// alternate from the start point.
							while (count-- > 0)
							{
								endX = coordinates[source++];
								endY = coordinates[source++];
								deltaX = AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, endX, 0L, startX);
								deltaY = AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, endY, 0L, startY);
								long test = AnimationEffectTables.ComputeLayout(formulas, EffectKind.MultiplyDivide, deltaX, deltaY, direction);
								long halfX = AnimationEffectTables.ComputeLayout(formulas, EffectKind.MultiplyDivide, deltaX, 1L, 2L);
								long halfY = AnimationEffectTables.ComputeLayout(formulas, EffectKind.MultiplyDivide, deltaY, 1L, 2L);
								kinds.Add(ConnectorType.CubicBezierTo);
								values.Add(AnimationEffectTables.ComputeLayout(formulas, EffectKind.IfElse, test, startX, AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, startX, halfX, 0L)));
								values.Add(AnimationEffectTables.ComputeLayout(formulas, EffectKind.IfElse, test, AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, startY, halfY, 0L), startY));
								values.Add(AnimationEffectTables.ComputeLayout(formulas, EffectKind.IfElse, test, AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, endX, 0L, halfX), endX));
								values.Add(AnimationEffectTables.ComputeLayout(formulas, EffectKind.IfElse, test, endY, AnimationEffectTables.ComputeLayout(formulas, EffectKind.AddSubtract, endY, 0L, halfY)));
								values.Add(endX);
								values.Add(endY);
								startX = endX;
								startY = endY;
							}
							break;
						}
						}
						break;
					}
					}
				}
				catch (Exception ex)
				{
					GraphicsUtils.LogException(ex);
				}
			}
		}
		else
		{
			// With no segment commands, fewer than four coordinates returns early and leaves
			// Subpaths as it was.
			if (coordinates == null || coordinates.Length < 4)
			{
				return;
			}
			kinds.Capacity = coordinates.Length / 2;
			kinds.Add(ConnectorType.MoveTo);
		}
		// Flushes whatever was added after the last end-of-subpath command, using the fill flags
		// gathered since then.
		if (start < values.Count)
		{
			tracks.Add(new AnimationTrack((ConnectorType[])kinds.ToArray(typeof(ConnectorType)), values, 0, values.Count, pathWidth, pathHeight, fillMode, filled, stroked));
		}
		this.Subpaths = (AnimationTrack[])tracks.ToArray(typeof(AnimationTrack));
	}

	/// <summary>
	/// Appends count boxed values from index onward. Reading past the end of source throws, and
	/// BuildPaths catches and logs it.
	/// </summary>
	private static void CopyRange(ArrayList target, long[] source, int index, int count)
	{
		int end = index + count;
		while (index < end)
		{
			target.Add(source[index++]);
		}
	}
}
