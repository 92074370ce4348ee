/*
 * Builds the binary record for the host record and writes it into a caller-supplied byte array.
 * The record has a fixed header, an optional child anchor, the buffer record, a primary and a
 * secondary property block, and any raw item arrays. The blocks and the layout are created lazily
 * by their accessors, so the null checks in EncodedSize, CopyItemsFrom and WriteRecord decide
 * which parts exist. WritePathCommands encodes the host geometry's paths as a vertex property and
 * a segment property in the primary block, then adds fill properties; ReadPathSegments parses
 * those two properties back into paths. EncodedSize supplies the length that WriteRecord stores in
 * its header.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PageEncoder
{
	/// <summary>
	/// Supplies the group-child, child-anchor and client-data flags, the geometry and the fill that
	/// decide what is sized and written.
	/// </summary>
	private RecordBase host;

	/// <summary>
	/// Only stored and handed back by Options(); no code in this class reads it.
	/// </summary>
	private EncoderOptions options;

	/// <summary>
	/// Assigned only in the constructor, so the null checks against it in this class pass once
	/// construction has finished.
	/// </summary>
	private ByteBuffer buffer;

	/// <summary>
	/// Created by the first call to PrimaryBlock(); while it is null it adds nothing to EncodedSize
	/// or WriteRecord.
	/// </summary>
	private BlockWriter primaryBlock;

	/// <summary>
	/// SetLayout may set this to null, and the next Layout() call then builds a fresh one.
	/// </summary>
	private CellRange2 layout;

	/// <summary>
	/// Unlike the primary block, this is sized and written only while it holds at least one entry.
	/// </summary>
	private BlockWriter secondaryBlock;

	/// <summary>
	/// Pre-encoded byte arrays appended as they are after everything else; EncodedSize counts their
	/// full lengths with no extra header.
	/// </summary>
	private ArrayList items;

	internal PageEncoder(RecordBase host, EncoderOptions options)
	{
		this.host = host;
		this.options = options;
		buffer = new ByteBuffer(host.ShapeType(), 1025, 2560);
	}

	internal RecordBase Host()
	{
		return host;
	}

	internal ArrayList Items()
	{
		if (items == null)
		{
			items = new ArrayList();
		}
		return items;
	}

	/// <summary>
	/// Copies each part the source has, using the lazy accessors so that missing targets get
	/// created. Parts the source lacks are left as they are here.
	/// </summary>
	internal void CopyItemsFrom(PageEncoder source)
	{
		if (source.buffer != null)
		{
			Buffer().CopyFrom(source.buffer);
		}
		if (source.primaryBlock != null)
		{
			PrimaryBlock().CopyFrom(source.primaryBlock);
		}
		if (source.items != null)
		{
			if (source.items.Count != 0)
			{
				// Each array is cloned so later edits in one encoder do not show in the other. A
				// null or empty source list keeps this encoder's own items.
				items = new ArrayList();
				foreach (byte[] item in source.items)
				{
					byte[] array = new byte[item.Length];
					Array.Copy(item, 0, array, 0, array.Length);
					items.Add(array);
				}
			}
		}
		if (source.secondaryBlock != null)
		{
			SecondaryBlock().CopyFrom(source.secondaryBlock);
		}
		if (source.layout != null)
		{
			// source.layout is non-null here, so source.Layout() returns it rather than creating a
			// new one.
			Layout().CopyFrom(source.Layout());
		}
	}

	internal BlockWriter PrimaryBlock()
	{
		if (primaryBlock == null)
		{
			primaryBlock = new BlockWriter(this);
		}
		return primaryBlock;
	}

	/// <summary>
	/// Returns the block without creating it; SecondaryBlock() would allocate an empty one.
	/// </summary>
	internal BlockWriter PeekSecondary()
	{
		return secondaryBlock;
	}

	/// <summary>
	/// After this the secondary block is neither sized nor written until SecondaryBlock() creates a
	/// new one.
	/// </summary>
	internal void ClearSecondary()
	{
		secondaryBlock = null;
	}

	internal BlockWriter SecondaryBlock()
	{
		if (secondaryBlock == null)
		{
			secondaryBlock = new BlockWriter(this);
		}
		return secondaryBlock;
	}

	internal EncoderOptions Options()
	{
		return options;
	}

	internal CellRange2 Layout()
	{
		if (layout == null)
		{
			layout = new CellRange2(this);
		}
		return layout;
	}

	internal void SetLayout(CellRange2 value)
	{
		layout = value;
	}

	internal ByteBuffer Buffer()
	{
		return buffer;
	}

	/// <summary>
	/// Adds each present part's payload plus its 8-byte header. Example: buffer 8, layout 10,
	/// primary 30, a child anchor, no client data and no items give 16 + 18 + 38 + 24 = 96.
	/// </summary>
	internal int EncodedSize()
	{
		int size = 0;
		if (buffer != null)
		{
			size += Buffer().GetLength() + 8;
		}
		if (!host.IsGroupChild())
		{
			size += Layout().GetLength() + 8;
		}
		if (primaryBlock != null)
		{
			size += PrimaryBlock().GetLength() + 8;
		}
		if (secondaryBlock != null && secondaryBlock.GetCount() > 0)
		{
			size += secondaryBlock.GetLength() + 8;
		}
		if (host.HasChildAnchor())
		{
			// An 8-byte header plus the four 4-byte coordinates that WriteRecord writes for the
			// anchor.
			size += 24;
		}
		if (host.HasClientData())
		{
			// Client data counts only a header here.
			size += 8;
		}
		if (items != null)
		{
			foreach (byte[] item in items)
			{
				size += item.Length;
			}
		}
		return size;
	}

	/// <summary>
	/// Returns null when the segment property is absent, and an empty list when that property's
	/// data is short. Otherwise each path is returned as it is closed by an End entry.
	/// </summary>
	internal ArrayList ReadPathSegments()
	{
		ResourceReader vertices = PrimaryBlock().GetProperty((ushort)49477);
		ResourceReader segmentInfo = PrimaryBlock().GetProperty((ushort)49478);
		if (segmentInfo == null)
		{
			return null;
		}
		ArrayList result = new ArrayList();
		ArrayList points = new ArrayList();
		byte[] data;
		if (vertices != null)
		{
			data = (byte[])vertices.GetValue();
			if (data != null && data.Length >= 6)
			{
				int pointCount = BitConverter.ToUInt16(data, 0);
				// Same marker that WritePathCommands writes when it uses 2-byte coordinates; any
				// other value means 4-byte coordinates.
				bool shortPoints = data[4] == 240 && data[5] == 255;
				int pointSize = shortPoints ? 4 : 8;
				int position = 6;
				// Stops at the stated count or at the end of the data, whichever comes first, so a
				// truncated array yields fewer points.
				for (int n = 0; n < pointCount && position + pointSize <= data.Length; n++)
				{
					if (shortPoints)
					{
						points.Add(new Point(BitConverter.ToInt16(data, position), BitConverter.ToInt16(data, position + 2)));
						position += 4;
					}
					else
					{
						points.Add(new Point(BitConverter.ToInt32(data, position), BitConverter.ToInt32(data, position + 4)));
						position += 8;
					}
				}
			}
		}
		data = (byte[])segmentInfo.GetValue();
		if (data == null || data.Length < 6)
		{
			return result;
		}
		int segmentCount = BitConverter.ToUInt16(data, 0);
		int offset = 6;
		int pointIndex = 0;
		RecordSizeTracker path = new RecordSizeTracker();
		// Entries start after the 6-byte header at a stride of 2; continue still runs the step, so
		// skipped entries advance too.
		for (int x = 0; x < segmentCount && offset + 2 <= data.Length; x++, offset += 2)
		{
			// The top three bits of the second byte give the kind and the low 13 bits give the
			// repeat. Bytes 3, 32 give kind code 1 with repeat 3.
			AnchorKind kind = ValueConverter.ToAnchorKind((data[offset + 1] & 224) >> 5);
			if (kind == AnchorKind.Unknown)
			{
				continue;
			}
			int repeat = ((data[offset + 1] & 31) << 8) + data[offset];
			PathSegment segment;
			switch (kind)
			{
			case AnchorKind.LineTo:
				for (int k = 0; k < repeat; k++)
				{
					// Each line uses the current point and the next, advancing by one, so
					// consecutive lines share an endpoint.
					if (pointIndex + 1 > points.Count - 1)
					{
						// Running out of points clears the paths already collected and leaves only
						// this repeat loop. The path in progress and later entries are still
						// processed.
						result.Clear();
						break;
					}
					segment = new PathSegment(AnchorKind.LineTo);
					segment.Points().Add(points[pointIndex++]);
					segment.Points().Add(points[pointIndex]);
					path.AddEntry(segment);
				}
				break;
			case AnchorKind.CurveTo:
				for (int k = 0; k < repeat; k++)
				{
					// A curve takes four points but advances by three, so its last point starts
					// the next segment.
					if (pointIndex + 3 > points.Count - 1)
					{
						result.Clear();
						break;
					}
					segment = new PathSegment(AnchorKind.CurveTo);
					segment.Points().Add(points[pointIndex++]);
					segment.Points().Add(points[pointIndex++]);
					segment.Points().Add(points[pointIndex++]);
					segment.Points().Add(points[pointIndex]);
					path.AddEntry(segment);
				}
				break;
			case AnchorKind.MoveTo:
				// MoveTo ignores the repeat count and does not advance pointIndex; the following
				// segment starts from the same point.
				if (pointIndex > points.Count - 1)
				{
					result.Clear();
					break;
				}
				segment = new PathSegment(AnchorKind.MoveTo);
				segment.Points().Add(points[pointIndex]);
				path.AddEntry(segment);
				break;
			case AnchorKind.Close:
				segment = new PathSegment(AnchorKind.Close);
				path.AddEntry(segment);
				break;
			// Advancing pointIndex here skips the last point of the closed path, so the next
			// path's MoveTo reads a fresh vertex.
			case AnchorKind.End:
				segment = new PathSegment(AnchorKind.End);
				path.AddEntry(segment);
				pointIndex++;
				result.Add(path);
				path = new RecordSizeTracker();
				break;
			case AnchorKind.Escape:
			{
				// The low five bits of the second byte are the escape code. The writer's bytes 170
				// and 171 give 170 & 31 = 10 and 171 & 31 = 11.
				int escapeCode = data[offset + 1] & 31;
				if (escapeCode == 10)
				{
					path.Mode = ShapeKind2.NoFill;
					path.hasCompactSize = false;
				}
				else if (escapeCode == 11)
				{
					path.UseCompactSize = false;
					path.hasCompactSize = false;
				}
				break;
			}
			}
		}
		// Segments after the last End entry never reach the result.
		return result;
	}

	internal void WritePathCommands()
	{
		// Only geometry kind 0 encodes paths, but WriteFill runs for every host.
		if ((int)host.GeometryKind() == 0)
		{
			Canvas3 geometry = host.GetGeometry();
			ArrayList paths = geometry.GetPaths();
			if (paths != null && paths.Count > 0)
			{
				geometry.Prepare();
				PrimaryBlock().SetProperty((ushort)320, CellValueType.Integer, 0);
				PrimaryBlock().SetProperty((ushort)321, CellValueType.Integer, 0);
				PrimaryBlock().SetProperty((ushort)322, CellValueType.Integer, (int)geometry.Width);
				PrimaryBlock().SetProperty((ushort)323, CellValueType.Integer, (int)geometry.Height);
				PrimaryBlock().SetProperty((ushort)324, CellValueType.Integer, 4);
				ArrayList points = new ArrayList();
				// Collects only the points that start no segment. For Move, Line, Line, End this
				// gives three points, the Move point and each line's end. ReadPathSegments
				// rebuilds the lines from pairs 0-1 and 1-2, and its End step moves past point 2.
				for (int d = 0; d < paths.Count; d++)
				{
					RecordSizeTracker path = (RecordSizeTracker)paths[d];
					for (int g = 0; g < path.Entries().Count; g++)
					{
						PathSegment segment = (PathSegment)path.Entries()[g];
						switch (segment.Kind())
						{
						case AnchorKind.LineTo:
							points.Add((Point)segment.Points()[1]);
							break;
						case AnchorKind.CurveTo:
							points.Add((Point)segment.Points()[1]);
							points.Add((Point)segment.Points()[2]);
							points.Add((Point)segment.Points()[3]);
							break;
						case AnchorKind.MoveTo:
							// Later MoveTo entries contribute no point, matching the reader, which
							// reuses the current point for MoveTo.
							if (g == 0)
							{
								points.Add((Point)segment.Points()[0]);
							}
							break;
						}
					}
				}
				byte[] data;
				int offset;
				// A 6-byte header followed by 4 or 8 bytes per point; three short points need 18
				// bytes.
				if (points.Count > 0)
				{
					if (geometry.UseShortPoints)
					{
						data = new byte[4 * points.Count + 6];
					}
					else
					{
						data = new byte[8 * points.Count + 6];
					}
					// Only the low two bytes of each int are kept, so the count is stored as a
					// 16-bit value.
					Array.Copy(BitConverter.GetBytes(points.Count), 0, data, 0, 2);
					Array.Copy(BitConverter.GetBytes(points.Count), 0, data, 2, 2);
					if (!geometry.UseShortPoints)
					{
						// Element size 8 for 4-byte coordinates, or the short-point marker that
						// ReadPathSegments checks.
						Array.Copy(BitConverter.GetBytes(8), 0, data, 4, 2);
					}
					else
					{
						data[4] = 240;
						data[5] = 255;
					}
					offset = 6;
					for (int o = 0; o < points.Count; o++)
					{
						Point point = (Point)points[o];
						if (!geometry.UseShortPoints)
						{
							Array.Copy(BitConverter.GetBytes(point.X), 0, data, offset, 4);
							Array.Copy(BitConverter.GetBytes(point.Y), 0, data, offset + 4, 4);
							offset += 8;
						}
						else
						{
							Array.Copy(BitConverter.GetBytes(point.X), 0, data, offset, 2);
							Array.Copy(BitConverter.GetBytes(point.Y), 0, data, offset + 2, 2);
							offset += 4;
						}
					}
					PrimaryBlock().SetProperty((ushort)49477, CellValueType.Binary, data);
				}
				// GetSegmentSize sizes the buffer, so it must count every two-byte word written
				// below, including the escape words after MoveTo.
				data = new byte[geometry.GetSegmentSize() + 6];
				int segmentCount = geometry.GetSegmentSize() / 2;
				Array.Copy(BitConverter.GetBytes(segmentCount), 0, data, 0, 2);
				Array.Copy(BitConverter.GetBytes(segmentCount), 0, data, 2, 2);
				Array.Copy(BitConverter.GetBytes(2), 0, data, 4, 2);
				offset = 6;
				for (int t = 0; t < paths.Count; t++)
				{
					RecordSizeTracker path = (RecordSizeTracker)paths[t];
					for (int x = 0; x < path.Entries().Count; x++)
					{
						PathSegment segment = (PathSegment)path.Entries()[x];
						int count = 0;
						int code = ValueConverter.ToCode(segment.Kind());
						switch (segment.Kind())
						{
						case AnchorKind.LineTo:
						case AnchorKind.CurveTo:
						case AnchorKind.Close:
							count = 1;
							break;
						}
						// Kind code in the top three bits, count in the low bits. Code 1 with
						// count 1 gives 8193, stored as bytes 1, 32.
						Array.Copy(BitConverter.GetBytes((code << 13) + count), 0, data, offset, 2);
						offset += 2;
						if (segment.Kind() == AnchorKind.MoveTo)
						{
							// These escape words let ReadPathSegments restore Mode and
							// UseCompactSize for the path.
							if (path.Mode == ShapeKind2.NoFill)
							{
								data[offset++] = 0;
								data[offset++] = 170;
							}
							if (!path.UseCompactSize)
							{
								data[offset++] = 0;
								data[offset++] = 171;
							}
						}
					}
				}
				PrimaryBlock().SetProperty((ushort)49478, CellValueType.Binary, data);
			}
		}
		WriteFill();
	}

	/// <summary>
	/// Written before any fill-specific values, so the calls that follow can override these
	/// properties.
	/// </summary>
	private void WriteDefaultFill()
	{
		PrimaryBlock().SetProperty((ushort)384, (ushort)447);
		PrimaryBlock().SetProperty((ushort)385, CellValueType.Integer, 134217793);
	}

	private void WriteFill()
	{
		FillInfo fill = host.GetFillInfo();
		// A null fill leaves all fill properties untouched, defaults included.
		if (fill == null)
		{
			return;
		}
		WriteDefaultFill();
		GradientWriter writer = host.GetFillWriter();
		switch (fill.GetFillType())
		{
		case ColorMode2.Automatic:
			// Automatic fill sets a solid colour only when the host's style carries one; otherwise
			// only the defaults remain.
			if (host.GetStyle() != null && host.GetStyle().SolidFill != null)
			{
				writer.SetFill(ChoiceKind.Solid);
				writer.SetShade(host.GetStyle().SolidFill.Color.ToColor(host.GetWorkbook().GetPalette()));
			}
			break;
		case ColorMode2.None:
			PrimaryBlock().SetProperty((ushort)447, CellValueType.Integer, 1048576);
			break;
		case ColorMode2.Solid:
			writer.SetFill(ChoiceKind.Solid);
			writer.SetShade(fill.GetSolid().GetColor());
			writer.SetShade(fill.GetSolid().GetTransparency());
			break;
		case ColorMode2.Pattern:
		{
			byte[] bits = GradientWriter.GetPatternBits(fill.GetPattern().GetPatternType());
			if (bits == null)
			{
				return;
			}
			writer.SetFill(ChoiceKind.Pattern);
			writer.SetBlip(bits);
			writer.SetShade(fill.GetPattern().GetForeColor());
			writer.SetShade(fill.GetPattern().GetBackColor());
			writer.SetFill(fill.GetPattern().GetFillMode());
			writer.SetBlend(1d - fill.GetPattern().GetTransparency());
			break;
		}
		case ColorMode2.Picture:
		{
			FillImageRef image = fill.GetPicture();
			// Every mode other than Stretch is written as a texture.
			if (image.GetMode() != ColorThemeIndex.Stretch)
			{
				writer.SetFill(ChoiceKind.Texture);
			}
			else
			{
				writer.SetFill(ChoiceKind.Picture);
			}
			if (image.GetImage() != null)
			{
				writer.SetBlip(image.GetImage().GetData());
			}
			writer.SetShade(image.GetTransparency());
			break;
		}
		case ColorMode2.Gradient:
		{
			ColorStopList gradient = fill.GetGradient();
			byte[] colors = null;
			if (gradient.GetColorBinding() == BindingKind.Preset)
			{
				if (gradient.GetPreset() != ColorPaletteIndex.Custom)
				{
					colors = GradientWriter.GetPresetColors(gradient.GetPreset());
				}
				else
				{
					ConverterContext2 stops = gradient.GetStops();
					// A 6-byte header with the count twice and element size 8, then 8 bytes per
					// stop: RGB, a zero byte, and the position as a 16-bit fraction followed by a
					// 16-bit whole part.
					colors = new byte[stops.Count * 8 + 6];
					Array.Copy(BitConverter.GetBytes((ushort)stops.Count), 0, colors, 0, 2);
					Array.Copy(BitConverter.GetBytes((ushort)stops.Count), 0, colors, 2, 2);
					colors[4] = 8;
					int offset = 6;
					for (int n = 0; n < stops.Count; n++)
					{
						FillStyle2 stop = stops.GetItem(n);
						Color color = stop.borders.ToColor(host.GetWorkbook().GetPalette());
						colors[offset] = color.R;
						colors[offset + 1] = color.G;
						colors[offset + 2] = color.B;
						// The scale is divided by 100. A scale of 250 gives whole 2 and fraction
						// 0.5 * 65536 = 32768.
						int whole = (int)(stop.GetScale() / 100d);
						Array.Copy(BitConverter.GetBytes((ushort)((stop.GetScale() / 100d - whole) * 65536d)), 0, colors, offset + 4, 2);
						Array.Copy(BitConverter.GetBytes((ushort)whole), 0, colors, offset + 6, 2);
						offset += 8;
					}
				}
			}
			if (colors != null)
			{
				writer.SetBlend(colors);
			}
			// The fill kind depends only on the style; every style other than the two centre
			// styles uses ShadeScale.
			switch (gradient.GetStyle())
			{
			case TextDirectionKind.FromCenter:
				writer.SetFill(ChoiceKind.ShadeShape);
				break;
			case TextDirectionKind.FromCorner:
				writer.SetFill(ChoiceKind.ShadeCenter);
				break;
			default:
				writer.SetFill(ChoiceKind.ShadeScale);
				break;
			}
			if (gradient.GetColorBinding() == BindingKind.OneColor || gradient.GetColorBinding() == BindingKind.TwoColor)
			{
				writer.SetShade(gradient.GetColor1());
			}
			switch (gradient.GetColorBinding())
			{
			case BindingKind.OneColor:
			{
				byte[] shade = GetShadeBytes(gradient.GetDarkness());
				// Example: darkness 0.25 gives shade {1, 128}, so 268435456 + (128 << 16) + (1 <<
				// 8) + 240 = 276824560.
				int backColor = 268435456 + (shade[1] << 16) + (shade[0] << 8) + 240;
				writer.SetBackColor(backColor);
				break;
			}
			case BindingKind.TwoColor:
				writer.SetFill(gradient.GetColor2());
				break;
			}
			// Only these three styles set an angle; the others leave it unset.
			switch (gradient.GetStyle())
			{
			case TextDirectionKind.DiagonalUp:
				writer.SetShade(-45f);
				break;
			case TextDirectionKind.DiagonalDown:
				writer.SetShade(-135f);
				break;
			case TextDirectionKind.Horizontal:
				writer.SetShade(90f);
				break;
			}
			int variant;
			// Each style maps its variant to one of three values. Variants not listed set nothing.
			// FromCorner always sets 1.
			switch (gradient.GetStyle())
			{
			case TextDirectionKind.DiagonalUp:
				variant = gradient.GetVariant();
				if (variant == 2)
				{
					writer.SetFill(1f);
				}
				else if (variant == 3)
				{
					writer.SetFill(4.294967E+07f);
				}
				else if (variant == 4)
				{
					writer.SetFill(0.5f);
				}
				break;
			case TextDirectionKind.FromCorner:
				writer.SetFill(1f);
				break;
			case TextDirectionKind.Vertical:
				// With a preset binding, vertical variants 3 and 4 take each other's values
				// compared with the other bindings.
				if (gradient.GetColorBinding() == BindingKind.Preset)
				{
					variant = gradient.GetVariant();
					if (variant == 1)
					{
						writer.SetFill(1f);
					}
					else if (variant == 3)
					{
						writer.SetFill(0.5f);
					}
					else if (variant == 4)
					{
						writer.SetFill(4.294967E+07f);
					}
				}
				else
				{
					variant = gradient.GetVariant();
					if (variant == 1)
					{
						writer.SetFill(1f);
					}
					else if (variant == 3)
					{
						writer.SetFill(4.294967E+07f);
					}
					else if (variant == 4)
					{
						writer.SetFill(0.5f);
					}
				}
				break;
			default:
				variant = gradient.GetVariant();
				if (variant == 1)
				{
					writer.SetFill(1f);
				}
				else if (variant == 3)
				{
					writer.SetFill(4.294967E+07f);
				}
				else if (variant == 4)
				{
					writer.SetFill(0.5f);
				}
				break;
			}
			// FromCenter sets 32768, half of 65536, on blend, left, top and right. FromCorner sets
			// 65536 on blend and top for variants 2 and 4, and on left and right for variants 3
			// and 4.
			if (gradient.GetStyle() == TextDirectionKind.FromCenter)
			{
				writer.SetBlend(32768);
			}
			else if (gradient.GetStyle() == TextDirectionKind.FromCorner)
			{
				variant = gradient.GetVariant();
				if (variant == 2 || variant == 4)
				{
					writer.SetBlend(65536);
				}
			}
			if (gradient.GetStyle() == TextDirectionKind.FromCenter)
			{
				writer.SetToLeft(32768);
			}
			else if (gradient.GetStyle() == TextDirectionKind.FromCorner)
			{
				variant = gradient.GetVariant();
				if (variant == 3 || variant == 4)
				{
					writer.SetToLeft(65536);
				}
			}
			if (gradient.GetStyle() == TextDirectionKind.FromCenter)
			{
				writer.SetToTop(32768);
			}
			else if (gradient.GetStyle() == TextDirectionKind.FromCorner)
			{
				variant = gradient.GetVariant();
				if (variant == 2 || variant == 4)
				{
					writer.SetToTop(65536);
				}
			}
			if (gradient.GetStyle() == TextDirectionKind.FromCenter)
			{
				writer.SetToRight(32768);
			}
			else if (gradient.GetStyle() == TextDirectionKind.FromCorner)
			{
				variant = gradient.GetVariant();
				if (variant == 3 || variant == 4)
				{
					writer.SetToRight(65536);
				}
			}
			// Bindings other than these three set no value here.
			switch (gradient.GetColorBinding())
			{
			case BindingKind.OneColor:
				writer.SetFill(1073741835);
				break;
			case BindingKind.Preset:
				writer.SetFill(0);
				break;
			case BindingKind.TwoColor:
				writer.SetFill(1073741827);
				break;
			}
			break;
		}
		}
	}

	/// <summary>
	/// Splits a 0 to 1 value into a selector byte and a magnitude scaled by 512. Both 0.25 and 0.75
	/// give magnitude 128, with selectors 1 and 2.
	/// </summary>
	private byte[] GetShadeBytes(double value)
	{
		byte[] shade = new byte[2];
		if (value < 0.5)
		{
			shade[0] = 1;
			shade[1] = (byte)(value * 512d);
		}
		else if (value == 0.5)
		{
			shade[0] = 1;
			shade[1] = 255;
		}
		else
		{
			shade[0] = 2;
			shade[1] = (byte)((1d - value) * 512d);
		}
		return shade;
	}

	/// <summary>
	/// Writes the record at offset and returns the offset just past it. Array.Copy throws if data
	/// is too short. Parts appear in a fixed order: header, child anchor, buffer, primary block,
	/// non-empty secondary block, items.
	/// </summary>
	internal int WriteRecord(byte[] data, int offset, WriteContext context)
	{
		data[offset] = 15;
		data[offset + 2] = 4;
		data[offset + 3] = 240;
		// The header's 4-byte length field is EncodedSize(), computed from the same presence
		// checks used below.
		Array.Copy(BitConverter.GetBytes(EncodedSize()), 0, data, offset + 4, 4);
		offset += 8;
		ushort header = 0;
		if (host.HasChildAnchor())
		{
			data[offset] = 1;
			data[offset + 2] = 9;
			data[offset + 3] = 240;
			data[offset + 4] = 16;
			offset += 8;
			Array.Copy(BitConverter.GetBytes(context.Left), 0, data, offset, 4);
			Array.Copy(BitConverter.GetBytes(context.Top), 0, data, offset + 4, 4);
			// The anchor stores left and top, then right and bottom computed as left + width and
			// top + height.
			Array.Copy(BitConverter.GetBytes(context.Width + context.Left), 0, data, offset + 8, 4);
			Array.Copy(BitConverter.GetBytes(context.Height + context.Top), 0, data, offset + 12, 4);
			offset += 16;
		}
		if (buffer != null)
		{
			header = 2;
			// The low four bits hold 2 and the shape type sits above them; shape type 1 gives
			// header 18.
			header = (ushort)(header | (ushort)(Buffer().GetShapeType() << 4));
			Array.Copy(BitConverter.GetBytes(header), 0, data, offset, 2);
			data[offset + 2] = 10;
			data[offset + 3] = 240;
			data[offset + 4] = 8;
			offset += 8;
			Array.Copy(BitConverter.GetBytes(Buffer().GetShapeId()), 0, data, offset, 4);
			Array.Copy(BitConverter.GetBytes(Buffer().GetFlags()), 0, data, offset + 4, 4);
			offset += 8;
		}
		if (primaryBlock != null)
		{
			// Each block's Write returns the number of bytes it wrote. The last argument is false
			// for the primary block and true for the secondary block.
			offset += PrimaryBlock().Write(host, data, offset, false);
		}
		if (secondaryBlock != null && secondaryBlock.GetCount() > 0)
		{
			offset += secondaryBlock.Write(host, data, offset, true);
		}
		if (items != null)
		{
			foreach (byte[] item in items)
			{
				Array.Copy(item, 0, data, offset, item.Length);
				offset += item.Length;
			}
		}
		return offset;
	}
}
