/*
 * Gathers the parts of one shape record and serializes them: a byte buffer made in the
 * constructor, a header and a trailer property bag, a table, and a list of raw byte entries. The
 * bags and the table are created on first access, so a part that was never touched is left out of
 * both ComputeLength and WriteBlock. WriteBlock writes an 8-byte block header carrying
 * ComputeLength's total, then an optional rectangle, the buffer fields, the header bag, a
 * non-empty trailer and the entries, and returns the offset after them. WriteRecords encodes the
 * shape's custom path groups into two header properties and then its fill settings, and
 * BuildRecords decodes those two properties back into path groups.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class ShapeContainer
{
	/// <summary>
	/// Owning shape, read for mode, format, fill data and the flags that decide which optional
	/// parts are sized and written.
	/// </summary>
	private ShapeObject shape;

	private Options options;

	/// <summary>
	/// Created in the constructor from the shape's state and never replaced, so Buffer() needs no
	/// lazy creation.
	/// </summary>
	private ByteBuffer3 buffer;

	/// <summary>
	/// Null until Header() is first called; code that must not create it tests the field directly.
	/// </summary>
	private PropertyBag2 header;

	private CellRange3 table;

	private PropertyBag2 trailer;

	/// <summary>
	/// Raw byte arrays appended verbatim after all other parts; their lengths are summed as-is,
	/// with no extra header bytes.
	/// </summary>
	private ArrayList entries;

	internal ShapeContainer(ShapeObject A_0, Options A_1)
	{
		shape = A_0;
		options = A_1;
		buffer = new ByteBuffer3(A_0.GetState(), 1025, 2560);
	}

	internal ShapeObject Package()
	{
		return shape;
	}

	internal ArrayList Entries()
	{
		if (entries == null)
		{
			entries = new ArrayList();
		}
		return entries;
	}

	/// <summary>
	/// Only parts that exist on the source are created here, because the source's fields are tested
	/// before any accessor runs. Entries are deep-copied array by array, so the two containers
	/// never share byte arrays. Existing entries are replaced only when the source has at least
	/// one; otherwise they are kept.
	/// </summary>
	internal void CopyEntriesFrom(ShapeContainer A_0)
	{
		if (A_0.header != null)
		{
			Header().CopyFrom(A_0.Header());
		}
		if (A_0.trailer != null)
		{
			Trailer().CopyFrom(A_0.trailer);
		}
		if (A_0.table != null)
		{
			Table().CopyFrom(A_0.Table());
		}
		if (A_0.buffer != null)
		{
			Buffer().CopyFrom(A_0.buffer);
		}
		if (A_0.entries != null && A_0.entries.Count > 0)
		{
			entries = new ArrayList();
			IEnumerator enumerator = A_0.entries.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					byte[] source = (byte[])enumerator.Current;
					byte[] b = new byte[source.Length];
					Array.Copy(source, 0, b, 0, b.Length);
					entries.Add(b);
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
	}

	internal PropertyBag2 Header()
	{
		if (header == null)
		{
			header = new PropertyBag2(this);
		}
		return header;
	}

	/// <summary>
	/// Unlike Trailer(), returns null rather than creating an empty bag.
	/// </summary>
	internal PropertyBag2 PeekTrailer()
	{
		return trailer;
	}

	/// <summary>
	/// After this, ComputeLength and WriteBlock skip the trailer until Trailer() creates a fresh
	/// one.
	/// </summary>
	internal void ResetTrailer()
	{
		trailer = null;
	}

	internal PropertyBag2 Trailer()
	{
		if (trailer == null)
		{
			trailer = new PropertyBag2(this);
		}
		return trailer;
	}

	internal Options Options()
	{
		return options;
	}

	internal CellRange3 Table()
	{
		if (table == null)
		{
			table = new CellRange3(this);
		}
		return table;
	}

	/// <summary>
	/// Accepts null, in which case the next Table() call builds a new empty range.
	/// </summary>
	internal void Table(CellRange3 A_0)
	{
		table = A_0;
	}

	internal ByteBuffer3 Buffer()
	{
		return buffer;
	}

	/// <summary>
	/// Each part adds its own length plus 8 bytes. For example, a header of length 40 and a
	/// rectangle give 40 + 8 + 24 = 72. The trailer counts only when it holds items, matching
	/// WriteBlock.
	/// </summary>
	internal int ComputeLength()
	{
		int num = 0;
		if (buffer != null)
		{
			num += Buffer().GetLength() + 8;
		}
		if (!shape.HasPendingWork())
		{
			num += Table().GetLength() + 8;
		}
		if (header != null)
		{
			num += Header().GetLength() + 8;
		}
		if (trailer != null && trailer.GetCount() > 0)
		{
			num += trailer.GetLength() + 8;
		}
		if (shape.HasActiveTarget())
		{
			num += 24;
		}
		if (shape.IsLinkable())
		{
			num += 8;
		}
		if (entries != null)
		{
			IEnumerator enumerator = entries.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					byte[] entry = (byte[])enumerator.Current;
					num += entry.Length;
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Returns null when the segment property 49478 is absent. The point property 49477 is
	/// optional, and without it the point list stays empty. Both arrays start with a 16-bit count
	/// in bytes 0-1, and the data begins at byte 6.
	/// </summary>
	internal ArrayList BuildRecords()
	{
		PropertyEntry entry = Header().GetProperty(49477);
		PropertyEntry entry2 = Header().GetProperty(49478);
		if (entry2 == null)
		{
			return null;
		}
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		byte[] array;
		if (entry != null)
		{
			array = (byte[])entry.GetValue();
			int num = BitConverter.ToUInt16(array, 0);
			// The marker bytes 240, 255 at offsets 4-5 mean 16-bit coordinates, 4 bytes per point;
			// any other value means 32-bit coordinates, 8 bytes per point. WriteRecords writes the
			// same markers.
			bool flag = array[4] == 240 && array[5] == byte.MaxValue;
			int num2 = 6;
			for (int num3 = 0; num3 < num; num3++)
			{
				if (flag)
				{
					arrayList2.Add(new Point(BitConverter.ToInt16(array, num2), BitConverter.ToInt16(array, num2 + 2)));
					num2 += 4;
				}
				else
				{
					arrayList2.Add(new Point(BitConverter.ToInt32(array, num2), BitConverter.ToInt32(array, num2 + 4)));
					num2 += 8;
				}
			}
		}
		array = (byte[])entry2.GetValue();
		int num4 = BitConverter.ToUInt16(array, 0);
		// num5 walks 2-byte segment words, and num6 is the index of the current point, shared
		// across segments and groups.
		int num5 = 6;
		int num6 = 0;
		GroupItem groupItem = new GroupItem();
		for (int num7 = 0; num7 < num4; num7++)
		{
			// The top three bits of the word's second byte give the kind, and its other 13 bits
			// give a repeat count. For example, bytes 0x03, 0x20 give kind value 1 and count 3.
			PathKind kind = ErrorConverter.Convert((array[num5 + 1] & 0xE0) >> 5);
			if (kind != PathKind.Unknown)
			{
				int count = ((array[num5 + 1] & 0x1F) << 8) + array[num5];
				PathPoints pathPoints;
				switch (kind)
				{
				case PathKind.Line:
					for (int i = 0; i < count; i++)
					{
						// Each line needs the point at num6 and the next one. When the list is too
						// short, the collected groups are cleared and this run of segments ends.
						if (num6 + 1 > arrayList2.Count - 1)
						{
							arrayList.Clear();
							break;
						}
						pathPoints = new PathPoints(PathKind.Line);
						// num6 advances only past the start point, so a line's end point becomes
						// the start of the next segment.
						pathPoints.Points().Add(arrayList2[num6++]);
						pathPoints.Points().Add(arrayList2[num6]);
						groupItem.Add(pathPoints);
					}
					break;
				case PathKind.Curve:
					for (int i = 0; i < count; i++)
					{
						if (num6 + 3 > arrayList2.Count - 1)
						{
							arrayList.Clear();
							break;
						}
						pathPoints = new PathPoints(PathKind.Curve);
						// A curve takes four points and advances three, again leaving its last
						// point shared with the following segment.
						pathPoints.Points().Add(arrayList2[num6++]);
						pathPoints.Points().Add(arrayList2[num6++]);
						pathPoints.Points().Add(arrayList2[num6++]);
						pathPoints.Points().Add(arrayList2[num6]);
						groupItem.Add(pathPoints);
					}
					break;
				case PathKind.Move:
					pathPoints = new PathPoints(PathKind.Move);
					// Move reads the point at num6 without advancing, so the next segment starts
					// from it.
					pathPoints.Points().Add(arrayList2[num6]);
					groupItem.Add(pathPoints);
					break;
				case PathKind.Close:
					pathPoints = new PathPoints(PathKind.Close);
					groupItem.Add(pathPoints);
					break;
				case PathKind.End:
					pathPoints = new PathPoints(PathKind.End);
					groupItem.Add(pathPoints);
					// End steps past the group's last point, closes the current group and starts a
					// new one.
					num6++;
					arrayList.Add(groupItem);
					groupItem = new GroupItem();
					break;
				case PathKind.Escape:
				{
					// The escape code is the low five bits of the second byte; WriteRecords emits
					// 170 and 171 there, whose low bits are 10 and 11.
					int code = array[num5 + 1] & 0x1F;
					if (code == 10)
					{
						groupItem.Command = PathCommand.NoFill;
						groupItem.UseDefaults = false;
					}
					else if (code == 11)
					{
						groupItem.HasStroke = false;
						groupItem.UseDefaults = false;
					}
					break;
				}
				}
			}
			num5 += 2;
		}
		return arrayList;
	}

	internal void WriteRecords()
	{
		// Path properties are rebuilt only for custom-mode shapes that have groups, but fill
		// properties are written for every shape.
		if (shape.GetMode() == ShapeMode.Custom)
		{
			NodeInfo format = shape.GetFormat();
			ArrayList groups = format.GetGroups();
			if (groups != null && groups.Count > 0)
			{
				// Normalize runs before Right and Bottom are read, so the stored bounds come from
				// the normalized geometry.
				format.Normalize();
				Header().SetProperty(320, LevelCode.Simple, 0);
				Header().SetProperty(321, LevelCode.Simple, 0);
				Header().SetProperty(322, LevelCode.Simple, (int)format.Right);
				Header().SetProperty(323, LevelCode.Simple, (int)format.Bottom);
				Header().SetProperty(324, LevelCode.Simple, 4);
				ArrayList points = new ArrayList();
				for (int i = 0; i < groups.Count; i++)
				{
					GroupItem group = (GroupItem)groups[i];
					for (int j = 0; j < group.Segments().Count; j++)
					{
						PathPoints segment = (PathPoints)group.Segments()[j];
						switch (segment.Kind())
						{
						// Only points not already shared are stored: a line's end, a curve's last
						// three, and a Move only when it opens a group. This mirrors how
						// BuildRecords advances num6.
						case PathKind.Line:
							points.Add((Point)segment.Points()[1]);
							break;
						case PathKind.Curve:
							points.Add((Point)segment.Points()[1]);
							points.Add((Point)segment.Points()[2]);
							points.Add((Point)segment.Points()[3]);
							break;
						case PathKind.Move:
							if (j == 0)
							{
								points.Add((Point)segment.Points()[0]);
							}
							break;
						}
					}
				}
				byte[] data;
				int offset;
				// With no points, property 49477 is not set, so any earlier value stays in the
				// header.
				if (points.Count > 0)
				{
					if (format.IsCompact)
					{
						// Each point needs 4 bytes in compact form or 8 bytes otherwise, plus a
						// 6-byte prefix. For example, 3 compact points need 18 bytes.
						data = new byte[4 * points.Count + 6];
					}
					else
					{
						data = new byte[8 * points.Count + 6];
					}
					Array.Copy(BitConverter.GetBytes(points.Count), 0, data, 0, 2);
					Array.Copy(BitConverter.GetBytes(points.Count), 0, data, 2, 2);
					if (format.IsCompact)
					{
						data[4] = 240;
						data[5] = 255;
					}
					else
					{
						Array.Copy(BitConverter.GetBytes(8), 0, data, 4, 2);
					}
					offset = 6;
					for (int i = 0; i < points.Count; i++)
					{
						Point point = (Point)points[i];
						if (format.IsCompact)
						{
							Array.Copy(BitConverter.GetBytes(point.X), 0, data, offset, 2);
							Array.Copy(BitConverter.GetBytes(point.Y), 0, data, offset + 2, 2);
							offset += 4;
						}
						else
						{
							Array.Copy(BitConverter.GetBytes(point.X), 0, data, offset, 4);
							Array.Copy(BitConverter.GetBytes(point.Y), 0, data, offset + 4, 4);
							offset += 8;
						}
					}
					Header().SetProperty(49477, LevelCode.Complex, data);
				}
				// GetSegmentLength is taken to be a byte count, so half of it is the number of
				// 2-byte words written into the count slots.
				data = new byte[format.GetSegmentLength() + 6];
				int half = format.GetSegmentLength() / 2;
				Array.Copy(BitConverter.GetBytes(half), 0, data, 0, 2);
				Array.Copy(BitConverter.GetBytes(half), 0, data, 2, 2);
				Array.Copy(BitConverter.GetBytes(2), 0, data, 4, 2);
				offset = 6;
				for (int i = 0; i < groups.Count; i++)
				{
					GroupItem group = (GroupItem)groups[i];
					for (int j = 0; j < group.Segments().Count; j++)
					{
						PathPoints segment = (PathPoints)group.Segments()[j];
						int code = ErrorConverter.Convert(segment.Kind());
						PathKind kind = segment.Kind();
						int count = 0;
						if (kind == PathKind.Line || kind == PathKind.Curve || kind == PathKind.Close)
						{
							count = 1;
						}
						// The kind code goes in the top three bits and the count in the low 13.
						// Line, curve and close get count 1, and every other kind gets 0.
						Array.Copy(BitConverter.GetBytes((code << 13) + count), 0, data, offset, 2);
						offset += 2;
						// After a Move word, optional escape words record NoFill and a missing
						// stroke, which BuildRecords reads back from codes 10 and 11.
						if (kind == PathKind.Move)
						{
							if (group.Command == PathCommand.NoFill)
							{
								data[offset++] = 0;
								data[offset++] = 170;
							}
							if (!group.HasStroke)
							{
								data[offset++] = 0;
								data[offset++] = 171;
							}
						}
					}
				}
				Header().SetProperty(49478, LevelCode.Complex, data);
			}
		}
		WriteFillProperties();
	}

	/// <summary>
	/// Written before any mode check, so these defaults are present even for modes that set nothing
	/// else.
	/// </summary>
	private void WriteFillDefaults()
	{
		Header().SetFlags(384, 447);
		Header().SetProperty(385, LevelCode.Simple, 134217793);
	}

	private void WriteFillProperties()
	{
		// Without a shape format no fill data is written at all, not even the defaults.
		ShapeFormat format = shape.GetShapeFormat();
		if (format == null)
		{
			return;
		}
		WriteFillDefaults();
		FillData fill = shape.GetFillData();
		// In automatic mode a solid fill is set only when the style reference supplies a fill
		// color; otherwise the fill data is left unchanged.
		if (format.Mode() == AlignmentKind.Automatic)
		{
			if (shape.GetStyleReference() != null && shape.GetStyleReference().Fill != null)
			{
				fill.SetFillType(FillType.Solid);
				fill.SetForeColor(shape.GetStyleReference().Fill.ColorValue.ToColor(shape.SourceInfo().GetTheme()));
			}
			return;
		}
		if (format.Mode() == AlignmentKind.NoFill)
		{
			Header().SetProperty(447, LevelCode.Simple, 1048576);
			return;
		}
		if (format.Mode() == AlignmentKind.Solid)
		{
			fill.SetFillType(FillType.Solid);
			fill.SetForeColor(format.GetLineFormat().GetColor());
			fill.SetForeColor(format.GetLineFormat().GetAlpha());
			return;
		}
		if (format.Mode() == AlignmentKind.Picture)
		{
			byte[] image = FillData.ConvertImage(format.GetShadowFormat().GetImageData());
			if (image != null)
			{
				fill.SetFillType(FillType.Picture);
				fill.SetImageData(image);
				fill.SetForeColor(format.GetShadowFormat().GetColor());
				fill.SetForeColor(format.GetShadowFormat().GetColorSource());
				fill.SetBackColor(format.GetShadowFormat().GetBackColor());
				fill.SetOpacity(1d - format.GetShadowFormat().GetTransparency());
			}
			return;
		}
		if (format.Mode() == AlignmentKind.Pattern)
		{
			ColumnBuffer pattern = format.GetTextFormat();
			// Picture patterns become a texture fill, and all other patterns become a pattern
			// fill.
			if (pattern.GetPattern() != BorderStyle6.Picture)
			{
				fill.SetFillType(FillType.Pattern);
			}
			else
			{
				fill.SetFillType(FillType.Texture);
			}
			if (pattern.GetImage() != null)
			{
				fill.SetImageData(pattern.GetImage().GetData());
			}
			fill.SetForeColor(pattern.GetColor());
			return;
		}
		if (format.Mode() != AlignmentKind.Gradient)
		{
			return;
		}
		GradientElement gradient = format.GetFillFormat();
		byte[] colors = null;
		// Only preset gradients supply a color table. A custom preset builds one 8-byte entry per
		// stop, and named presets take a built-in table.
		if (gradient.GetShadeMode() == ColorKind3.Preset)
		{
			if (gradient.GetSizeMode() == ColorIndex2.Custom)
			{
				Page3 stops = gradient.Stops;
				colors = new byte[stops.Count * 8 + 6];
				Array.Copy(BitConverter.GetBytes((ushort)stops.Count), 0, colors, 0, 2);
				Array.Copy(BitConverter.GetBytes((ushort)stops.Count), 0, colors, 2, 2);
				colors[4] = 8;
				int offset = 6;
				for (int i = 0; i < stops.Count; i++)
				{
					GradientStop stop = stops.GetItem(i);
					Color color = stop.ColorValue.ToColor(shape.SourceInfo().GetTheme());
					colors[offset] = color.R;
					colors[offset + 1] = color.G;
					colors[offset + 2] = color.B;
					// The stop position divided by 100 is stored as fixed point with 16 fractional
					// bits. For example, 5050 gives 50.5, so 32768 goes at offset +4 and 50 at
					// offset +6. Byte +3 stays zero.
					int whole = (int)(stop.GetPosition() / 100d);
					Array.Copy(BitConverter.GetBytes((ushort)((stop.GetPosition() / 100d - whole) * 65536d)), 0, colors, offset + 4, 2);
					Array.Copy(BitConverter.GetBytes((ushort)whole), 0, colors, offset + 6, 2);
					offset += 8;
				}
			}
			else
			{
				colors = FillData.GetPresetColors(gradient.GetSizeMode());
			}
		}
		if (colors != null)
		{
			fill.SetColors(colors);
		}
		// FromCenter maps to ShadeShape, FromCorner to ShadeCenter, and every other style to
		// Shade.
		switch (gradient.GetStyleKind())
		{
		case StyleKind.FromCenter:
			fill.SetFillType(FillType.ShadeShape);
			break;
		case StyleKind.FromCorner:
			fill.SetFillType(FillType.ShadeCenter);
			break;
		default:
			fill.SetFillType(FillType.Shade);
			break;
		}
		ColorKind3 shadeMode = gradient.GetShadeMode();
		if (shadeMode == ColorKind3.OneColor || shadeMode == ColorKind3.TwoColor)
		{
			fill.SetForeColor(gradient.ResolveStartColor());
		}
		if (shadeMode == ColorKind3.OneColor)
		{
			// For 0.25 the focus bytes are [1, 128], giving 268435456 + 128·65536 + 1·256 + 240 =
			// 276824560.
			byte[] focus = GetFocusBytes(gradient.GetSweep());
			int value = 268435456 + (focus[1] << 16) + (focus[0] << 8) + 240;
			fill.SetShadeFocus(value);
		}
		else if (shadeMode == ColorKind3.TwoColor)
		{
			fill.SetBackColor(gradient.ResolveEndColor());
		}
		switch (gradient.GetStyleKind())
		{
		case StyleKind.DiagonalUp:
			fill.SetAngle(-45f);
			break;
		case StyleKind.DiagonalDown:
			fill.SetAngle(-135f);
			break;
		case StyleKind.Vertical:
			fill.SetAngle(90f);
			break;
		}
		StyleKind style = gradient.GetStyleKind();
		int index = gradient.GetStyleIndex();
		// The style index picks the focus. DiagonalUp uses index 2 where the other styles use
		// index 1, and Horizontal presets swap the values for indexes 3 and 4.
		switch (style)
		{
		case StyleKind.DiagonalUp:
			if (index == 2)
			{
				fill.SetFocus(1f);
			}
			else if (index == 3)
			{
				fill.SetFocus(4.294967E+07f);
			}
			else if (index == 4)
			{
				fill.SetFocus(0.5f);
			}
			break;
		case StyleKind.FromCorner:
			fill.SetFocus(1f);
			break;
		case StyleKind.Horizontal:
			if (gradient.GetShadeMode() != ColorKind3.Preset)
			{
				if (index == 1)
				{
					fill.SetFocus(1f);
				}
				else if (index == 3)
				{
					fill.SetFocus(4.294967E+07f);
				}
				else if (index == 4)
				{
					fill.SetFocus(0.5f);
				}
			}
			else if (index == 1)
			{
				fill.SetFocus(1f);
			}
			else if (index == 3)
			{
				fill.SetFocus(0.5f);
			}
			else if (index == 4)
			{
				fill.SetFocus(4.294967E+07f);
			}
			break;
		default:
			if (index == 1)
			{
				fill.SetFocus(1f);
			}
			else if (index == 3)
			{
				fill.SetFocus(4.294967E+07f);
			}
			else if (index == 4)
			{
				fill.SetFocus(0.5f);
			}
			break;
		}
		// FromCenter sets all four edges to 32768. FromCorner sets left and right to 65536 for
		// index 2 or 4, and top and bottom for index 3 or 4. For example, index 4 sets all four
		// and index 1 sets none.
		if (style == StyleKind.FromCenter)
		{
			fill.SetFillToLeft(32768);
		}
		else if (style == StyleKind.FromCorner && (index == 2 || index == 4))
		{
			fill.SetFillToLeft(65536);
		}
		if (style == StyleKind.FromCenter)
		{
			fill.SetFillToTop(32768);
		}
		else if (style == StyleKind.FromCorner && (index == 3 || index == 4))
		{
			fill.SetFillToTop(65536);
		}
		if (style == StyleKind.FromCenter)
		{
			fill.SetFillToRight(32768);
		}
		else if (style == StyleKind.FromCorner && (index == 2 || index == 4))
		{
			fill.SetFillToRight(65536);
		}
		if (style == StyleKind.FromCenter)
		{
			fill.SetFillToBottom(32768);
		}
		else if (style == StyleKind.FromCorner && (index == 3 || index == 4))
		{
			fill.SetFillToBottom(65536);
		}
		// Shade modes other than these three leave the back color index untouched.
		switch (gradient.GetShadeMode())
		{
		case ColorKind3.OneColor:
			fill.SetBackColorIndex(1073741835);
			break;
		case ColorKind3.Preset:
			fill.SetBackColorIndex(0);
			break;
		case ColorKind3.TwoColor:
			fill.SetBackColorIndex(1073741827);
			break;
		}
	}

	/// <summary>
	/// Maps a sweep to a selector byte and a scaled amount. Below 0.5 it gives [1, sweep·512], so
	/// 0.25 gives [1, 128]. Exactly 0.5 gives [1, 255]. Above it gives [2, (1 − sweep)·512], so
	/// 0.75 gives [2, 128].
	/// </summary>
	private byte[] GetFocusBytes(double A_0)
	{
		byte[] result = new byte[2];
		if (A_0 < 0.5)
		{
			result[0] = 1;
			result[1] = (byte)(A_0 * 512d);
		}
		else if (A_0 == 0.5)
		{
			result[0] = 1;
			result[1] = byte.MaxValue;
		}
		else
		{
			result[0] = 2;
			result[1] = (byte)((1d - A_0) * 512d);
		}
		return result;
	}

	/// <summary>
	/// Writes into the caller's array starting at A_1 and returns the offset just past the block.
	/// The array must already be large enough. Bytes not assigned here, such as A_1 + 1, keep
	/// whatever the array held.
	/// </summary>
	internal int WriteBlock(byte[] A_0, int A_1, BorderStyle A_2)
	{
		A_0[A_1] = 15;
		A_0[A_1 + 2] = 4;
		A_0[A_1 + 3] = 240;
		Array.Copy(BitConverter.GetBytes(ComputeLength()), 0, A_0, A_1 + 4, 4);
		A_1 += 8;
		ushort num = 0;
		// The optional rectangle takes 8 header bytes plus 16 data bytes, the 24 counted in
		// ComputeLength. It stores right and bottom as Left + Width and Top + Height.
		if (shape.HasActiveTarget())
		{
			A_0[A_1] = 1;
			A_0[A_1 + 2] = 9;
			A_0[A_1 + 3] = 240;
			A_0[A_1 + 4] = 16;
			A_1 += 8;
			Array.Copy(BitConverter.GetBytes(A_2.Left), 0, A_0, A_1, 4);
			Array.Copy(BitConverter.GetBytes(A_2.Top), 0, A_0, A_1 + 4, 4);
			Array.Copy(BitConverter.GetBytes(A_2.Width + A_2.Left), 0, A_0, A_1 + 8, 4);
			Array.Copy(BitConverter.GetBytes(A_2.Height + A_2.Top), 0, A_0, A_1 + 12, 4);
			A_1 += 16;
		}
		if (buffer != null)
		{
			// The low bits hold 2 and the shape type is shifted up four bits; for example, type 1
			// gives 0x12.
			num = (ushort)(2 | (Buffer().GetShapeType() << 4));
			Array.Copy(BitConverter.GetBytes(num), 0, A_0, A_1, 2);
			A_0[A_1 + 2] = 10;
			A_0[A_1 + 3] = 240;
			A_0[A_1 + 4] = 8;
			A_1 += 8;
			Array.Copy(BitConverter.GetBytes(Buffer().GetShapeId()), 0, A_0, A_1, 4);
			Array.Copy(BitConverter.GetBytes(Buffer().GetFlags()), 0, A_0, A_1 + 4, 4);
			A_1 += 8;
		}
		if (header != null)
		{
			// Header and trailer Write each return how many bytes they used, which advances the
			// offset; the trailer is passed true and the header false.
			A_1 += Header().Write(shape, A_0, A_1, false);
		}
		if (trailer != null && trailer.GetCount() > 0)
		{
			A_1 += trailer.Write(shape, A_0, A_1, true);
		}
		if (entries != null)
		{
			IEnumerator enumerator = entries.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					byte[] entry = (byte[])enumerator.Current;
					Array.Copy(entry, 0, A_0, A_1, entry.Length);
					A_1 += entry.Length;
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		return A_1;
	}
}
