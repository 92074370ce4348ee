/*
 * Holds a pattern fill's preset type with its foreground and background colors, and converts it
 * between element nodes, binary property records, hatch descriptions and rendered bitmap tiles.
 * The static constructor builds the name tables, loads one grayscale grid per pattern from a
 * package stream, and maps each preset name to its index, so lookups and rendering need no further
 * setup. Reading methods set patternType and fill the two ColorFormat objects this instance owns,
 * and writing methods emit those same values. Color resolution and image storage reach the slide
 * and presentation through the parent passed at construction.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;

namespace Spire.Presentation.Drawing
{
	public class PatternFillFormat : IActiveSlide
	{
		/// <summary>
		/// Keys are the Int16 record keys widened to int and boxed, so lookups must use an int key,
		/// as RenderTile does with (int)patternType, and not a short or the enum itself.
		/// </summary>
		internal static readonly IDictionary DefaultBitmaps;
		/// <summary>
		/// Holds 48 preset names. GetPresetName maps PictureEffect value n to index n-1, which
		/// matches the 1..48 loop in ReadFrom.
		/// </summary>
		private static readonly string[] PatternNames;
		/// <summary>
		/// The same 48 names followed by six plain hatch names, 54 in all. The position of a name
		/// is its PatternFillType value, both in CreatePatternTypes and in SerializeFill.
		/// </summary>
		internal static readonly string[] DefaultPatternNames;
		/// <summary>
		/// Reverse lookup from name to index built from DefaultPatternNames. For example, "pct5"
		/// maps to 0, "wave" to 47 and "diagCross" to 53.
		/// </summary>
		private static readonly Hashtable PatternTypes;

		/// <summary>
		/// The order of steps matters: resourcePath must be assigned before InitBitmaps reads it,
		/// and DefaultPatternNames must exist before CreatePatternTypes walks it.
		/// </summary>
		static PatternFillFormat()
		{
            string text = "";
            PatternFillFormat.resourcePath = text;
            PatternFillFormat.PatternNames = new string[]
			{
                "pct5", "pct10", "pct20", "pct25", "pct30", "pct40", "pct50", "pct60", "pct70", "pct75", "pct80", "pct90", "dkHorz", "dkVert",
                "dkDnDiag", "dkUpDiag", "smChecker", "trellis", "ltHorz", "ltVert", "ltDnDiag", "ltUpDiag", "smGrid", "dotDmnd", "wdDnDiag",
                "wdUpDiag", "dashDnDiag", "dashUpDiag", "narVert", "narHorz", "dashVert", "dashHorz", "lgConfetti", "lgGrid", "horzBrick",
                "lgCheck", "smConfetti", "zigZag", "solidDmnd", "diagBrick", "openDmnd", "plaid", "sphere", "weave", "dotGrid", "divot",
				"shingle", "wave"
			};
			PatternFillFormat.DefaultPatternNames = new string[]
			{
                "pct5", "pct10", "pct20", "pct25", "pct30", "pct40", "pct50", "pct60", "pct70", "pct75", "pct80", "pct90", "dkHorz", "dkVert",
                "dkDnDiag", "dkUpDiag", "smChecker", "trellis", "ltHorz", "ltVert", "ltDnDiag", "ltUpDiag", "smGrid", "dotDmnd", "wdDnDiag",
                "wdUpDiag", "dashDnDiag", "dashUpDiag", "narVert", "narHorz", "dashVert", "dashHorz", "lgConfetti", "lgGrid", "horzBrick",
                "lgCheck", "smConfetti", "zigZag", "solidDmnd", "diagBrick", "openDmnd", "plaid", "sphere", "weave", "dotGrid", "divot",
				"shingle", "wave", "horz", "vert", "cross", "dnDiag", "upDiag", "diagCross"
			};
			PatternFillFormat.DefaultBitmaps = PatternFillFormat.InitBitmaps(PatternFillFormat.resourcePath);
			PatternFillFormat.PatternTypes = PatternFillFormat.CreatePatternTypes(PatternFillFormat.DefaultPatternNames);
            string text2 = "smConfetti";
            PatternFillFormat.defaultKey = text2;
		}

		/// <summary>
		/// Both colors start as black. The parent may be null, in which case the explicit
		/// IActiveSlide members return null.
		/// </summary>
		internal PatternFillFormat(IActiveSlide parent)
		{
			this.foregroundColor = new ColorFormat(this, KnownColors.Black);
			this.backgroundColor = new ColorFormat(this, KnownColors.Black);
            this.parent = parent;
		}

		/// <summary>
		/// Keeps this instance's own ColorFormat objects and calls CopyFrom on them rather than
		/// replacing the references. The parent is not copied.
		/// </summary>
		internal void CopyFrom(PatternFillFormat srcPatternFillFormat)
		{
			this.patternType = srcPatternFillFormat.patternType;
			this.foregroundColor.CopyFrom(srcPatternFillFormat.foregroundColor);
			this.backgroundColor.CopyFrom(srcPatternFillFormat.backgroundColor);
		}

		internal void LoadFrom(PatternFillRecord r)
		{
			this.patternType = r.GetPatternType();
			this.foregroundColor.CopyFrom(r.GetForeColor());
			this.backgroundColor.CopyFrom(r.GetBackColor());
		}

		/// <summary>
		/// Despite its name, this sets state from the element. The attribute value is looked up in
		/// PatternTypes, and any name not in the table yields None.
		/// </summary>
		internal void WriteTo(ElementNode src)
		{
            string ns = "";
            string name = src.GetAttribute("", "", "");
			object obj = PatternFillFormat.PatternTypes[name];
            if (obj != null)
			{
                // The table stores indices as boxed int, so the value is unboxed to int before the
                // cast to the enum.
                this.patternType = (PatternFillType)((int)obj);
            }
            else
			{
                this.patternType = PatternFillType.None;
            }
            ElementNode foreground = src.GetChild("", ns);
            ElementNode background = src.GetChild("", ns);
            // A missing child element leaves the corresponding color as it was.
            if (foreground != null)
			{
                this.foregroundColor.ReadFrom(foreground, false);
            }
            if (background != null)
			{
                this.backgroundColor.ReadFrom(background, false);
            }
        }

		/// <summary>
		/// Each color is read from a pair of property ids with a shared default. The pattern type
		/// is derived from the blip property only.
		/// </summary>
		internal void ReadFrom(LeafNode source, ActiveSlide.ResourceContext context)
		{
            this.ForegroundColor.ReadFrom(source, 385, 386, 16777215U);
            this.BackgroundColor.ReadFrom(source, 387, 388, 16777215U);
            Cell2 blipCell = PropertyHelper.GetProperty(source, 390) as Cell2;
            // Reset first, so that a missing blip property or a GUID matching no preset leaves the
            // type as None.
            this.PatternType = PatternFillType.None;
			if (blipCell != null)
			{
                // The property value is a 1-based index into BlipIds, hence the subtraction of
                // one.
                Guid guid = context.DrawingGroup.BlipIds[blipCell.GetValue() - 1U];
                using (ResXResourceSet resXResourceSet = new ResXResourceSet(new MemoryStream(LicenseSupport.LoadResourceBytes(PatternFillFormat.resourcePath))))
				{
                    // Compares the blip's GUID with the GUID stored under each preset's name for
                    // PictureEffect values 1 to 48, and converts a matching effect to a
                    // PatternFillType.
                    for (int num = 1; num < 49; num++)
					{
                        Guid id = (Guid)resXResourceSet.GetObject(PatternFillFormat.GetPresetName((PictureEffect)num) + "");
                        if (!object.Equals(guid, id))
						{
                            continue;
                        }
                        this.PatternType = PatternTypeConverter.ToPatternFillType((PictureEffect)num);
					}
				}
			}
		}

		/// <summary>
		/// Maps PictureEffect n to PatternNames[n-1], so 1 gives "pct5" and 48 gives "wave". Any
		/// value outside 1 to 48 falls back to index 3, "pct25".
		/// </summary>
		private static string GetPresetName(PictureEffect patternType)
		{
			int num = (int)patternType - 1;
			if (num >= 0 && num < PatternFillFormat.PatternNames.Length)
			{
				return PatternFillFormat.PatternNames[num];
			}
			return PatternFillFormat.PatternNames[3];
		}

		internal void SerializeFill(ElementNode dest)
		{
            // Clamped before indexing so a negative value becomes 0 and writes "pct5". For
            // example, value 5 writes "pct40".
            int num = ElementNode.Clamp((int)this.patternType, 0, PatternFillFormat.DefaultPatternNames.Length);
            dest.SetAttribute("", string.Empty, PatternFillFormat.DefaultPatternNames[num], "");
            this.WriteColor(dest, "", this.foregroundColor, KnownColors.Black);
            this.WriteColor(dest, "", this.backgroundColor, KnownColors.Black);
        }

		public PatternFillType PatternType
		{
			get
			{
				return this.patternType;
			}
			set
			{
				this.patternType = value;
			}
		}

		public ColorFormat ForegroundColor
		{
			get
			{
				return this.foregroundColor;
			}
		}

		public ColorFormat BackgroundColor
		{
			get
			{
				return this.backgroundColor;
			}
		}

		/// <summary>
		/// Always adds the child element, but writes color content into it only when the known
		/// color differs from the default. A color equal to the default leaves an empty element.
		/// </summary>
		private void WriteColor(ElementNode dest, string tag, ColorFormat color, KnownColors defaultColorName)
		{
            string value = "";
            dest.AddElement(tag, value);
			if (color.KnownColor != defaultColorName)
			{
                color.WriteTo(dest, tag, true);
            }
        }

        /// <summary>
        /// Uses the given colors as they are and ignores the stored foreground and background.
        /// </summary>
        public Bitmap GetTileImage(System.Drawing.Color background, System.Drawing.Color foreground)
        {
            return PatternFillFormat.RenderTile(false, this.PatternType, background, foreground);
        }

        /// <summary>
        /// Resolves the stored colors against the parent's slide through a ColorAdjuster built from
        /// styleColor. This reads this.parent directly, so it needs a non-null parent, unlike
        /// IActiveSlide.Slide.
        /// </summary>
        public Bitmap GetTileImage(System.Drawing.Color styleColor)
        {
            ActiveSlide slide = this.parent.Slide;
            ColorFormat.ColorAdjuster adjuster = new ColorFormat.ColorAdjuster(styleColor);
            return PatternFillFormat.RenderTile(false, this.PatternType, this.backgroundColor.GetActualColor(slide, adjuster), 
                this.foregroundColor.GetActualColor(slide, adjuster));
        }

        /// <summary>
        /// Hashtable.Add throws on a repeated key, so every name in the array must be unique. Each
        /// value is the name's index boxed as int.
        /// </summary>
        private static Hashtable CreatePatternTypes(string[] names)
		{
			Hashtable hashtable = new Hashtable(names.Length);
			for (int num = 0; num < names.Length; num++)
			{
				hashtable.Add(names[num], num);
			}
			return hashtable;
		}

        /// <summary>
        /// Reads records until the end of the entry stream. Each record is an Int16 key, a width
        /// byte, a height byte, then height times width level bytes, row by row.
        /// </summary>
        private static IDictionary InitBitmaps(string resourceTemplate)
		{
			IDictionary result = new Hashtable();
			Stream stream = LicenseSupport.GetLicenseType();
			try
			{
				OutputPackage package = OutputPackage.Open(stream);
				try
				{
					PackageEntry entry = package.GetEntry(resourceTemplate);
					Stream entryStream = entry.OpenStream();
					try
					{
						BinaryReader binaryReader = new BinaryReader(entryStream);
						try
						{
							// True only between records. Reaching the end of the stream there is
							// the normal way out of the loop, while reaching it inside a record is
							// treated as corrupt data.
							bool atRecordStart = true;
							try
							{
								while (true)
								{
									// Marks which of the 256 possible byte levels occur in this
									// grid only, so it is recreated for each record.
									BitArray usedLevels = new BitArray(256, false);
									atRecordStart = true;
									int key = binaryReader.ReadInt16();
									atRecordStart = false;
									int width = binaryReader.ReadByte();
									int height = binaryReader.ReadByte();
									// Indexed [row, column]. A zero width or height gives an empty
									// grid with a LevelCount of 0.
									byte[,] grid = new byte[height, width];
									for (int y = 0; y < height; y++)
									{
										for (int x = 0; x < width; x++)
										{
											grid[y, x] = binaryReader.ReadByte();
											usedLevels[(int)grid[y, x]] = true;
										}
									}
									PatternData patternData = new PatternData();
									patternData.Grid = grid;
									// Counts distinct levels, so a grid containing only 0 and 255
									// bytes gets a LevelCount of 2.
									patternData.LevelCount = 0;
									for (int i = 0; i < usedLevels.Count; i++)
									{
										if (usedLevels[i])
										{
											patternData.LevelCount++;
										}
									}
									// A later record with the same key replaces the earlier one.
									result[key] = patternData;
								}
							}
							catch (EndOfStreamException ex)
							{
								ErrorLogger.Log(ex);
							}
							// A stream that ends after the key or partway through the grid bytes
							// throws here, after the exception has been logged.
							if (!atRecordStart)
							{
								throw new AppException("");
							}
						}
						finally
						{
							// The reader, entry stream, package and source stream are disposed in
							// the reverse order of opening, even when a read fails.
							if (binaryReader != null)
							{
								((IDisposable)binaryReader).Dispose();
							}
						}
					}
					finally
					{
						if (entryStream != null)
						{
							entryStream.Dispose();
						}
					}
				}
				finally
				{
					if (package != null)
					{
						((IDisposable)package).Dispose();
					}
				}
			}
			finally
			{
				if (stream != null)
				{
					stream.Dispose();
				}
			}
			return result;
		}

		internal static Bitmap RenderTile(bool forExport, PatternFillType patternType, System.Drawing.Color background, System.Drawing.Color foreground)
		{
			// A pattern type with no loaded grid falls back to the entry with key 1.
			PatternData patternData = (PatternData)PatternFillFormat.DefaultBitmaps[(int)patternType];
			if (patternData == null)
			{
				patternData = (PatternData)PatternFillFormat.DefaultBitmaps[1];
			}
			// A 32-bit ARGB bitmap is used only when either color is translucent. Otherwise 24-bit
			// RGB is enough and the alpha channel is dropped.
			bool flag = background.A < 255 || foreground.A < 255;
			int width = patternData.Grid.GetUpperBound(1) + 1;
			int height = patternData.Grid.GetUpperBound(0) + 1;
			PixelFormat format = flag ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb;
			Bitmap bitmap = new Bitmap(width, height, format);
			for (int row = 0; row <= patternData.Grid.GetUpperBound(0); row++)
			{
				for (int column = 0; column <= patternData.Grid.GetUpperBound(1); column++)
				{
					// Each grid byte is a blend weight: 0 gives the background, 255 gives the
					// foreground. For example, level 128 with foreground R 255 and background R 0
					// gives round(255 × 0.502) = 128.
					float num4 = patternData.Grid[row, column] / 255f;
					float num5 = 1f - num4;
					System.Drawing.Color color = System.Drawing.Color.FromArgb((int)Math.Round((double)(foreground.A * num4 + background.A * num5)), (int)Math.Round((double)(foreground.R * num4 + background.R * num5)), (int)Math.Round((double)(foreground.G * num4 + background.G * num5)), (int)Math.Round((double)(foreground.B * num4 + background.B * num5)));
					bitmap.SetPixel(column, row, color);
				}
			}
			// The pixel size equals the grid size, and the tile is marked as 72 dpi.
			bitmap.SetResolution(72f, 72f);
			return bitmap;
		}

		/// <summary>
		/// Sets only the foreground color. Crossed hatches become DiagonalCross at any angle but
		/// 900. Otherwise, spacing below 25 selects the light or Cross variant.
		/// </summary>
		internal void ReadPreset(HatchFillData source)
		{
			this.foregroundColor.Color = source.GetColor();
			if (source.GetKind() != HatchKind.Single)
			{
				if (source.GetAngle() != 900)
				{
					this.PatternType = PatternFillType.DiagonalCross;
					return;
				}
				this.PatternType = source.GetSpacing() < 25d ? PatternFillType.Cross : PatternFillType.LargeGrid;
				return;
			}
			int angle = source.GetAngle();
			// Angles 0 and 3600 are treated alike. Any angle below 0 or above 3600 falls through
			// to None.
			if (angle == 0 || angle == 3600)
			{
				// For example, a single hatch at angle 0 with spacing 14.4 becomes
				// LightHorizontal.
				this.PatternType = source.GetSpacing() < 25d ? PatternFillType.LightHorizontal : PatternFillType.Horizontal;
				return;
			}
			if (angle == 900)
			{
				this.PatternType = source.GetSpacing() < 25d ? PatternFillType.LightVertical : PatternFillType.Vertical;
				return;
			}
			if (angle > 0 && angle < 900)
			{
				this.PatternType = PatternFillType.LightUpwardDiagonal;
				return;
			}
			if (angle > 900 && angle < 3600)
			{
				this.PatternType = PatternFillType.LightDownwardDiagonal;
				return;
			}
			this.PatternType = PatternFillType.None;
		}

		/// <summary>
		/// Renders the tile with the resolved colors, appends it to the presentation's image store
		/// and registers it under "a" plus the next id. This needs a parent that yields a slide and
		/// a presentation.
		/// </summary>
		internal void SaveTileImage(FillWriter writer, ListContext context, ColorFormat.ColorAdjuster adjuster)
		{
			writer.SetFillKind(FillKind.Picture);
			// Post-increment reserves the current id and advances the counter, so each saved fill
			// gets its own name.
			int num = context.NextId++;
			string text = "a" + num;
			writer.SetImageName(text);
			ActiveSlide slide = ((IActiveSlide)this).Slide;
			EmbeddedImage image = ((IActivePresentation)this).Presentation.ImageStore.GetImages().Append(PatternFillFormat.RenderTile(true, this.PatternType, this.BackgroundColor.GetActualColor(slide, adjuster), this.ForegroundColor.GetActualColor(slide, adjuster))) as EmbeddedImage;
			context.Styles.Add(text, context.AddImage(image));
		}

		/// <summary>
		/// Approximates each preset by a hatch kind, angle and spacing. Name and color are always
		/// set before the switch, even for types that return early.
		/// </summary>
		internal void SavePattern(FillWriter writer, ListContext context)
		{
			int num = context.NextId++;
			string text = "" + num;
			writer.SetStyleName(text);
			HatchFillData hatch = context.Styles.AddHatch(text);
			hatch.SetName(text);
			hatch.SetColor(this.foregroundColor.Color);
			switch (this.PatternType)
			{
				case PatternFillType.UnDefined:
				case PatternFillType.None:
				case PatternFillType.Percent05:
				case PatternFillType.Percent10:
				case PatternFillType.Percent20:
				case PatternFillType.Percent25:
				case PatternFillType.Percent30:
				case PatternFillType.Percent40:
				case PatternFillType.Percent50:
				case PatternFillType.Percent60:
				case PatternFillType.Percent70:
				case PatternFillType.Percent80:
				case PatternFillType.Percent90:
				case PatternFillType.LargeConfetti:
				case PatternFillType.SmallConfetti:
				case PatternFillType.Zigzag:
				case PatternFillType.Sphere:
				case PatternFillType.Weave:
				case PatternFillType.Divot:
				case PatternFillType.DarkVertical:
				case PatternFillType.LightVertical:
				case PatternFillType.NarrowVertical:
				case PatternFillType.DashedVertical:
					hatch.SetKind(HatchKind.Single);
					hatch.SetAngle(900);
					hatch.SetSpacing(2.89);
					return;
				// These two types, and any value not listed, keep only the name and color, with no
				// kind, angle or spacing.
				case PatternFillType.Percent75:
				case PatternFillType.DarkUpwardDiagonal:
					return;
				case PatternFillType.DarkHorizontal:
				case PatternFillType.LightHorizontal:
				case PatternFillType.NarrowHorizontal:
				case PatternFillType.DashedHorizontal:
				case PatternFillType.Wave:
					hatch.SetAngle(0);
					hatch.SetKind(HatchKind.Single);
					hatch.SetSpacing(2.89);
					return;
				case PatternFillType.DarkDownwardDiagonal:
				case PatternFillType.LightDownwardDiagonal:
				case PatternFillType.WideDownwardDiagonal:
				case PatternFillType.DashedUpwardDiagonal:
				case PatternFillType.Shingle:
					hatch.SetKind(HatchKind.Single);
					hatch.SetAngle(2700);
					hatch.SetSpacing(14.4);
					return;
				case PatternFillType.SmallCheckerBoard:
				case PatternFillType.Trellis:
				case PatternFillType.Plaid:
				case PatternFillType.DottedDiamond:
				case PatternFillType.LargeCheckerBoard:
					hatch.SetKind(HatchKind.Crossed);
					hatch.SetAngle(450);
					hatch.SetSpacing(2.89);
					return;
				case PatternFillType.LightUpwardDiagonal:
				case PatternFillType.WideUpwardDiagonal:
				case PatternFillType.DashedDownwardDiagonal:
					hatch.SetKind(HatchKind.Single);
					hatch.SetAngle(450);
					hatch.SetSpacing(14.4);
					return;
				case PatternFillType.SmallGrid:
				case PatternFillType.HorizontalBrick:
				case PatternFillType.SolidDiamond:
				case PatternFillType.DottedGrid:
					hatch.SetKind(HatchKind.Crossed);
					hatch.SetAngle(900);
					hatch.SetSpacing(2.89);
					return;
				// For example, Cross writes a crossed hatch at 900 with spacing 14.4, which
				// ReadPreset maps back to Cross because 14.4 is below 25.
				case PatternFillType.LargeGrid:
				case PatternFillType.Cross:
					hatch.SetKind(HatchKind.Crossed);
					hatch.SetAngle(900);
					hatch.SetSpacing(14.4);
					return;
				case PatternFillType.DiagonalBrick:
				case PatternFillType.OutlinedDiamond:
				case PatternFillType.DiagonalCross:
					hatch.SetKind(HatchKind.Crossed);
					hatch.SetAngle(2700);
					hatch.SetSpacing(2.89);
					return;
				case PatternFillType.Horizontal:
					hatch.SetKind(HatchKind.Single);
					hatch.SetAngle(0);
					hatch.SetSpacing(14.4);
					return;
				case PatternFillType.Vertical:
					hatch.SetKind(HatchKind.Single);
					hatch.SetAngle(900);
					hatch.SetSpacing(14.4);
					return;
				case PatternFillType.DownwardDiagonal:
					hatch.SetKind(HatchKind.Single);
					hatch.SetAngle(2700);
					hatch.SetSpacing(20d);
					return;
				case PatternFillType.UpwardDiagonal:
					hatch.SetKind(HatchKind.Single);
					hatch.SetAngle(450);
					hatch.SetSpacing(20d);
					return;
				default:
					return;
			}
		}

		/// <summary>
		/// Returns null when there is no parent, instead of throwing.
		/// </summary>
		ActiveSlide IActiveSlide.Slide
		{
			get
			{
				if (this.parent == null)
				{
					return null;
				}
				return this.parent.Slide;
			}
		}

		Presentation IActivePresentation.Presentation
		{
			get
			{
				if (this.parent == null)
				{
					return null;
				}
				return this.parent.Presentation;
			}
		}

        /// <summary>
        /// The grid holds blend levels indexed [row, column], and LevelCount is the number of
        /// distinct byte values in it.
        /// </summary>
        private class PatternData
        {
            internal byte[,] Grid;
            internal int LevelCount;
        }

        /// <summary>
        /// Declared here but assigned in the static constructor before InitBitmaps and ReadFrom use
        /// it.
        /// </summary>
        private static readonly string resourcePath;
        private PatternFillType patternType;
        private ColorFormat foregroundColor;
        private ColorFormat backgroundColor;
        private IActiveSlide parent;
        internal static readonly string defaultKey;
    }
}
