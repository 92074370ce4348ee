internal partial class AnimationEffectTables
{
	internal void BuildGeometry(int width, int height, GridRecord pathRecord, GridRecord coordinateRecord, BinaryBlob formulaBlob, BinaryBlob rectangleBlob, GridRecord handleRecord)
	{
		shapeType = Spire.Presentation.ShapeType.Custom;
		long scaleX = DecodeInt(width);
		long scaleY = DecodeInt(height);
		long[] coordinates = ReadCoordinates(coordinateRecord);
		// The list is pre-filled with one null per declared entry so that `terms[index] = ...` can
		// assign by position. An ArrayList indexer rejects positions at or beyond Count. Slots
		// whose kind is not handled below stay null.
		System.Collections.ArrayList terms = new System.Collections.ArrayList();
		// The blob needs more than its 6-byte header: a 16-bit entry count, two skipped bytes and
		// a 16-bit entry size. Smaller or null blobs leave `terms` empty.
		if (formulaBlob != null && formulaBlob.bxr() > 6)
		{
			byte[] data = formulaBlob.bxq();
			int offset = 0;
			int count = EndianBinaryCodec.ReadInt16At(data, offset);
			for (int n = 0; n < count; n++)
			{
				terms.Add(null);
			}
			offset += 2;
			offset += 2;
			int entrySize = EndianBinaryCodec.ReadInt16At(data, offset);
			offset += 2;
			// Entries are parsed only when each is 8 bytes and all of them fit after the header.
			// For example, a count of 3 needs at least 3 * 8 + 6 = 30 bytes. Otherwise `terms`
			// keeps only its null placeholders.
			if (entrySize == 8 && count * 8 + 6 <= formulaBlob.bxr())
			{
				// Starts at -1 and is passed by ref to every DecodeWithCursor call. If it ends at
				// 0 or more, Adjusts is sized to maxAdjust + 1 (for example 2 gives three slots).
				// If it stays -1, Adjusts is left as it was.
				int maxAdjust = -1;
				for (int index = 0; index < count; index++)
				{
					// Each entry is a 16-bit flag word followed by three 16-bit arguments, so the
					// offset advances 8 bytes per entry.
					ushort flags = (ushort)EndianBinaryCodec.ReadUInt16At(data, offset);
					offset += 2;
					short first = EndianBinaryCodec.ReadInt16At(data, offset);
					offset += 2;
					short second = EndianBinaryCodec.ReadInt16At(data, offset);
					offset += 2;
					short third = EndianBinaryCodec.ReadInt16At(data, offset);
					offset += 2;

					long arg1;
					// Flag bits 8192, 16384 and 32768 mark the first, second and third argument
					// for decoding through DecodeWithCursor. With the bit clear, the raw short is
					// used as a literal.
					if ((flags & 8192) == 0)
					{
						arg1 = first;
					}
					else
					{
						arg1 = DecodeWithCursor(first, ref maxAdjust);
					}
					long arg2;
					if ((flags & 16384) == 0)
					{
						arg2 = second;
					}
					else
					{
						arg2 = DecodeWithCursor(second, ref maxAdjust);
					}
					long arg3;
					if ((flags & 32768) == 0)
					{
						arg3 = third;
					}
					else
					{
						arg3 = DecodeWithCursor(third, ref maxAdjust);
					}

					string name = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13) + index;
					// The low byte of the flags selects the operation. Values outside 0 to 16
					// match no case and leave this slot null.
					int kind = flags & 255;
					switch (kind)
					{
					case 0:
						terms[index] = new FormulaTerm(name, (EffectKind)1, arg1, arg2, arg3);
						break;
					case 1:
						// For this kind a third argument of 0 is replaced by 1, so the stored term
						// never carries a zero there.
						if (arg3 == 0L)
						{
							arg3 = 1L;
						}
						terms[index] = new FormulaTerm(name, (EffectKind)0, arg1, arg2, arg3);
						break;
					case 2:
						// This kind ignores the decoded third argument and always stores 2.
						terms[index] = new FormulaTerm(name, (EffectKind)2, arg1, arg2, 2L);
						break;
					case 3:
						terms[index] = new FormulaTerm(name, (EffectKind)4, arg1, 0L, 0L);
						break;
					case 4:
						terms[index] = new FormulaTerm(name, (EffectKind)9, arg1, arg2, 0L);
						break;
					case 5:
						terms[index] = new FormulaTerm(name, (EffectKind)8, arg1, arg2, 0L);
						break;
					case 6:
						terms[index] = new FormulaTerm(name, (EffectKind)3, arg1, arg2, arg3);
						break;
					case 7:
						terms[index] = new FormulaTerm(name, (EffectKind)10, arg1, arg2, arg3);
						break;
					case 8:
						// Kinds 8, 9, 10, 14, 15 and 16 call ComputeLayout immediately with the
						// terms built so far. Its result becomes an operand of the stored term, so
						// these entries can only rely on earlier slots being filled.
						terms[index] = new FormulaTerm(name, (EffectKind)0, ComputeLayout(terms, (EffectKind)5, arg1, arg2, 0L), 65536L, 60000L);
						break;
					case 9:
						terms[index] = new FormulaTerm(name, (EffectKind)13, arg1, ComputeLayout(terms, (EffectKind)0, arg2, 60000L, 65536L), 0L);
						break;
					case 10:
						terms[index] = new FormulaTerm(name, (EffectKind)7, arg1, ComputeLayout(terms, (EffectKind)0, arg2, 60000L, 65536L), 0L);
						break;
					case 11:
						terms[index] = new FormulaTerm(name, (EffectKind)6, arg1, arg2, arg3);
						break;
					case 12:
						terms[index] = new FormulaTerm(name, (EffectKind)12, arg1, arg2, arg3);
						break;
					case 13:
						terms[index] = new FormulaTerm(name, (EffectKind)14, arg1, 0L, 0L);
						break;
					case 14:
						terms[index] = new FormulaTerm(name, (EffectKind)1, arg1, ComputeLayout(terms, (EffectKind)0, 65536L, ComputeLayout(terms, (EffectKind)1, arg2, 0L, arg3), 1L), 0L);
						break;
					case 15:
					{
						// The product is computed once and then passed as both operands of the
						// inner ComputeLayout call.
						long product = ComputeLayout(terms, (EffectKind)0, arg1, 0L, arg2);
						terms[index] = new FormulaTerm(name, (EffectKind)0, arg3, ComputeLayout(terms, (EffectKind)14, ComputeLayout(terms, (EffectKind)1, 1L, 0L, ComputeLayout(terms, (EffectKind)0, product, product, 0L)), 0L, 0L), 0L);
						break;
					}
					case 16:
						terms[index] = new FormulaTerm(name, (EffectKind)15, arg1, ComputeLayout(terms, (EffectKind)0, arg2, 60000L, 65536L), 0L);
						break;
					}
				}
				if (maxAdjust >= 0)
				{
					Adjusts = new Spire.Presentation.ShapeAdjust[maxAdjust + 1];
				}
			}
		}

		// BuildCellMap reads Subpaths and the completed `terms` list, so it must run after
		// BuildPaths and after the formula loop.
		BuildPaths(pathRecord, terms, coordinates, scaleX, scaleY);
		AnimationEffectTables.CellFlags[] cells = BuildCellMap(Subpaths, terms, scaleX, scaleY);
		// Extras becomes a typed copy of `terms`, including any null placeholders. The rectangle
		// decoding below starts from this array.
		Extras = (FormulaTerm[])terms.ToArray(typeof(FormulaTerm));

		// The rectangle blob uses the same 6-byte header as the formula blob. Entries are either
		// four 16-bit values (8 bytes) or four 32-bit values (16 bytes).
		if (rectangleBlob != null && rectangleBlob.bxr() > 6)
		{
			byte[] rectData = rectangleBlob.bxq();
			int position = 0;
			int rectCount = EndianBinaryCodec.ReadInt16At(rectData, position);
			position += 2;
			position += 2;
			int rectSize = EndianBinaryCodec.ReadInt16At(rectData, position);
			position += 2;
			// For example, 2 rows of 16 bytes need at least 38 bytes; any other entry size skips
			// the rectangles entirely.
			if ((rectSize == 8 || rectSize == 16) && rectCount * rectSize + 6 <= rectangleBlob.bxr())
			{
				LeftEdges = new AnimationEffectTables.AdjustGuide[rectCount];
				ColumnRanges = new AnimationEffectTables.AdjustGuide[rectCount];
				// In each row, the first two values form a LeftEdges pair and the last two form a
				// ColumnRanges pair. Each pair's start goes through DecodeValue and its end
				// through DecodeAltValue, all sharing `extended` and `cells`.
				RangeDecoder decoder = new RangeDecoder(scaleX, scaleY);
				// The decoder works on a growable copy of Extras. In the 16-byte branch, Extras is
				// rebuilt from this copy after every row, so it matches whatever `extended` holds.
				System.Collections.ArrayList extended = new System.Collections.ArrayList(Extras);
				if (rectSize != 16)
				{
					for (int row = 0; row < rectCount; row++)
					{
						long start = decoder.DecodeValue(extended, DecodeInt(EndianBinaryCodec.ReadInt16At(rectData, position)), cells);
						long end = decoder.DecodeAltValue(extended, DecodeInt(EndianBinaryCodec.ReadInt16At(rectData, position + 2)), cells);
						LeftEdges[row] = new AnimationEffectTables.AdjustGuide(start, end);
						start = decoder.DecodeValue(extended, DecodeInt(EndianBinaryCodec.ReadInt16At(rectData, position + 4)), cells);
						end = decoder.DecodeAltValue(extended, DecodeInt(EndianBinaryCodec.ReadInt16At(rectData, position + 6)), cells);
						ColumnRanges[row] = new AnimationEffectTables.AdjustGuide(start, end);
						position += 8;
					}
				}
				else
				{
					for (int row = 0; row < rectCount; row++)
					{
						long start = decoder.DecodeValue(extended, DecodeInt(EndianBinaryCodec.ReadInt32At(rectData, position)), cells);
						long end = decoder.DecodeAltValue(extended, DecodeInt(EndianBinaryCodec.ReadInt32At(rectData, position + 4)), cells);
						LeftEdges[row] = new AnimationEffectTables.AdjustGuide(start, end);
						start = decoder.DecodeValue(extended, DecodeInt(EndianBinaryCodec.ReadInt32At(rectData, position + 8)), cells);
						end = decoder.DecodeAltValue(extended, DecodeInt(EndianBinaryCodec.ReadInt32At(rectData, position + 12)), cells);
						ColumnRanges[row] = new AnimationEffectTables.AdjustGuide(start, end);
						Extras = (FormulaTerm[])extended.ToArray(typeof(FormulaTerm));
						position += 16;
					}
				}
			}
		}

		// Each node pair read from the handle record becomes an AdjustRecord with the pair's start
		// and end and 0 as its third value.
		if (handleRecord != null)
		{
			AnimationEffectTables.AdjustGuide[] handles = ReadNodes(handleRecord);
			Guides = new AnimationEffectTables.AdjustRecord[handles.Length];
			for (int n = 0; n < handles.Length; n++)
			{
				Guides[n] = new AnimationEffectTables.AdjustRecord(handles[n].Start, handles[n].End, 0L);
			}
		}
		// LayoutEffects runs last, once paths, terms, rectangles and guides are all in place.
		LayoutEffects();
	}

	internal Spire.Presentation.ShapeType GetShapeType()
	{
		return shapeType;
	}

	/// <summary>
	/// The method returns without change when the type is unchanged or the new value is 0. Leaving
	/// type 0 clears every custom table and restores DefaultPaths. Adjusts then comes from
	/// CloneAdjusts of the preset's Adjusts; if the factory returns null, Adjusts keeps its earlier
	/// value.
	/// </summary>
	internal void SetShapeType(Spire.Presentation.ShapeType value)
	{
		if (shapeType == value)
		{
			return;
		}
		if (value == 0)
		{
			return;
		}
		if (shapeType == 0)
		{
			Adjusts = null;
			Guides = null;
			Paths = DefaultPaths;
			Extras = null;
			Subpaths = null;
			LeftEdges = null;
			ColumnRanges = null;
		}
		shapeType = value;
		Parent = ShapeGeometryFactory2.GetGeometry(shapeType);
		if (Parent != null)
		{
			Adjusts = CloneAdjusts(Parent.Adjusts);
		}
	}

	internal void LoadParameters(ElementNode element)
	{
		// The named child is looked up under Labels. A missing child reaches LoadGeometry as null
		// and sets the type to None.
		string name = Spire.Presentation.Collections.AnimationEffectCollection.b("", 16);
		ElementNode geometry = element.__nd4735e3a265e16eee03f5971(Labels, name);
		LoadGeometry(geometry);
	}

	internal void LoadGeometry(ElementNode element)
	{
		if (element == null)
		{
			shapeType = Spire.Presentation.ShapeType.None;
			return;
		}
		string ns = Spire.Presentation.Collections.AnimationEffectCollection.b("", 10);
		System.Collections.IDictionary adjustMap;
		// When the element's local name matches, it is read as a preset. The type attribute
		// defaults to 1, and adjust values are read against the preset's own adjusts. The early
		// return leaves every custom table untouched.
		if (element.LocalName == Spire.Presentation.Collections.AnimationEffectCollection.b("", 10))
		{
			shapeType = (Spire.Presentation.ShapeType)element.bbg(ShapeTypeName, Spire.Presentation.Collections.AnimationEffectCollection.b("", 10), "", 1);
			Parent = ShapeGeometryFactory2.GetGeometry(shapeType);
			if (Parent != null)
			{
				Adjusts = ReadAdjusts(element, Parent.Adjusts, out adjustMap);
			}
			return;
		}

		// Custom branch: ReadAdjusts fills `adjustMap`, and ReadShapeRefs builds `references`.
		// Both are then shared by the guides, paths, rectangle and tracks, so these two reads must
		// come first.
		Adjusts = ReadAdjusts(element, null, out adjustMap);
		shapeType = Spire.Presentation.ShapeType.Custom;
		System.Collections.ArrayList references = ReadShapeRefs(element, adjustMap);
		Guides = ReadEntries(element, adjustMap, references);
		Paths = ReadGuides(element, adjustMap, references);
		ElementNode rect = element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 10), ns);
		// A single rectangle element yields one-element LeftEdges and ColumnRanges arrays, each
		// built from two of its attributes.
		if (rect != null)
		{
			LeftEdges = new AnimationEffectTables.AdjustGuide[1];
			LeftEdges[0] = new AnimationEffectTables.AdjustGuide(rect.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 10), ""), rect.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 10), ""), adjustMap, references);
			ColumnRanges = new AnimationEffectTables.AdjustGuide[1];
			ColumnRanges[0] = new AnimationEffectTables.AdjustGuide(rect.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 10), ""), rect.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 10), ""), adjustMap, references);
		}

		ElementNode pathList = element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 10), Spire.Presentation.Collections.AnimationEffectCollection.b("", 10));
		if (pathList != null)
		{
			System.Collections.ArrayList tracks = new System.Collections.ArrayList();
			// Only element children with the matching local name become tracks; text, comments and
			// other elements are skipped. With no path list, Subpaths keeps its previous value.
			foreach (System.Xml.XmlNode node in pathList)
			{
				ElementNode child = node as ElementNode;
				if (child != null && child.LocalName == Spire.Presentation.Collections.AnimationEffectCollection.b("", 10))
				{
					tracks.Add(new AnimationTrack(child, adjustMap, references));
				}
			}
			Subpaths = (AnimationTrack[])tracks.ToArray(typeof(AnimationTrack));
		}
		// The references collected while reading guides, paths, the rectangle and tracks become
		// Extras.
		Extras = (FormulaTerm[])references.ToArray(typeof(FormulaTerm));
	}

	internal void SaveGeometry(ElementNode parent)
	{
		string ns = Spire.Presentation.Collections.AnimationEffectCollection.b("", 6);
		// The None type writes only the bare element and nothing else.
		if (shapeType == Spire.Presentation.ShapeType.None)
		{
			parent.bbg(Labels, ns);
			return;
		}

		string elementName;
		if (shapeType == 0)
		{
			elementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 6);
		}
		else
		{
			elementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 6);
		}
		ElementNode geometry = parent.bbg(Labels, elementName, ns);
		WriteAdjusts(geometry, Adjusts);
		// A nonzero type is saved as its integer attribute after the adjusts, and nothing custom
		// is written.
		if (shapeType != 0)
		{
			geometry.bbg(ShapeTypeName, Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), "", (int)shapeType, -1);
			return;
		}

		WriteShapeAdjusts(geometry, Extras, Adjusts);
		WriteEffects(geometry);
		WriteTimingNodes(geometry);
		// Only entry 0 of each array is saved. ColumnRanges must be non-null whenever LeftEdges
		// is; every loader above sets the two together.
		if (LeftEdges != null)
		{
			ElementNode rect = geometry.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), ns);
			rect.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), "", FormatReference(LeftEdges[0].Start, Extras, Adjusts));
			rect.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), "", FormatReference(LeftEdges[0].End, Extras, Adjusts));
			rect.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), "", FormatReference(ColumnRanges[0].Start, Extras, Adjusts));
			rect.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), "", FormatReference(ColumnRanges[0].End, Extras, Adjusts));
		}

		geometry.__nef2d127de37b942baad06145(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), Spire.Presentation.Collections.AnimationEffectCollection.b("", 6));
		ElementNode pathList = geometry.bbk(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), ns);
		// The path list is emptied before writing so that repeated saves do not accumulate
		// duplicate track children.
		pathList.RemoveAll();
		AnimationTrack[] tracks = Subpaths;
		// Subpaths must be non-null for a type-0 geometry, because every track is written here
		// with the shared Extras and Adjusts.
		for (int n = 0; n < tracks.Length; n++)
		{
			AnimationTrack track = tracks[n];
			track.frn(pathList, Extras, Adjusts);
		}
	}

	internal float EvaluateAdjust(double[] values, AnimationEffectTables.CellFlags[] cells, long index)
	{
		AnimationEffectTables.CellFlags flags = default(AnimationEffectTables.CellFlags);
		float result = EvaluateAdjustRaw(values, cells, index, out flags);
		return result;
	}

	/// <summary>
	/// The raw value is divided by 60000, so a raw 30000 yields 0.5.
	/// </summary>
	internal float EvaluateAdjustScaled(double[] values, AnimationEffectTables.CellFlags[] cells, long index)
	{
		AnimationEffectTables.CellFlags flags;
		return EvaluateAdjustRaw(values, cells, index, out flags) / 60000f;
	}

	/// <summary>
	/// Three index ranges are handled. Below the lower bound, the index names a computed cell at
	/// -27273042329600 - index - 1, so -27273042329601 reads slot 0 of both `values` and `cells`.
	/// Above the upper bound, it names Adjusts[index - 27273042316900 - 1]. In between, the index
	/// itself is the literal value.
	/// </summary>
	internal float EvaluateAdjustRaw(double[] values, AnimationEffectTables.CellFlags[] cells, long index, out AnimationEffectTables.CellFlags flags)
	{
		flags = default(AnimationEffectTables.CellFlags);
		if (index < -27273042329600L)
		{
			flags = cells[-27273042329600L - index - 1L];
			return (float)values[-27273042329600L - index - 1L];
		}
		if (index > 27273042316900L)
		{
			return Adjusts[index - 27273042316900L - 1L].RawValue;
		}
		return index;
	}

	/// <summary>
	/// The map holds 11 leading fixed slots followed by one slot per formula. It repeatedly
	/// resolves formulas whose three operands are all fixed, merging their operand flags, until a
	/// pass resolves nothing. Then it hands tracks that depend on size or range cells to their own
	/// frn.
	/// </summary>
	private static CellFlags[] BuildCellMap(AnimationTrack[] parameters, System.Collections.ArrayList formulas, long width, long height)
	{
		CellFlags flags1;
		CellFlags flags2;
		CellFlags flags3;
		CellFlags dependencies;
		FormulaTerm formula;
		CellFlags[] vtype = new CellFlags[formulas.Count + 11];
		int first = 0, temp, resolved;
		int j, i, z;
		long[] references;
		bool t;

		for (i = 0; i < 11; i++)
		{
			vtype[i] = CellFlags.fixedPos;
		}

		// Slots 7 to 10 carry the width, height and two range flags. Any formula reading them
		// inherits those flags through the OR below.
		vtype[7] |= CellFlags.width;
		vtype[8] |= CellFlags.height;
		vtype[9] |= CellFlags.xRange;
		vtype[10] |= CellFlags.yRange;

		// Any positive start value just lets the first pass run.
		resolved = 10;
		while (resolved > 0 && first < vtype.Length)
		{
			temp = first;
			// `first` is reset each pass and lowered to the lowest unresolved slot seen, so the
			// next pass starts there. Formulas in a cycle, or depending on a null or unresolved
			// term, never gain fixedPos.
			first = vtype.Length;
			resolved = 0;
			for (z = System.Math.Max(temp, 11); z < vtype.Length; z++)
			{
				if ((vtype[z] & CellFlags.fixedPos) == CellFlags.fixedPos) continue;

				formula = (FormulaTerm)formulas[z - 11];
				flags1 = GetCell(vtype, formula.Origin);
				flags2 = GetCell(vtype, formula.Extent);
				flags3 = GetCell(vtype, formula.Stride);
				if ((flags1 & CellFlags.fixedPos) == CellFlags.fixedPos &&
					(flags2 & CellFlags.fixedPos) == CellFlags.fixedPos &&
					(flags3 & CellFlags.fixedPos) == CellFlags.fixedPos)
				{
					// The resolved slot takes the union of its operands' flags. For example, an
					// operand in slot 7 makes this formula carry the width flag.
					vtype[z] = flags1 | flags2 | flags3;
					resolved++;
					ClampValue(formulas, ref formula.Origin, width, height);
					ClampValue(formulas, ref formula.Extent, width, height);
					ClampValue(formulas, ref formula.Stride, width, height);
				}
				else if (z < first)
				{
					first = z;
				}
			}
		}

		dependencies = CellFlags.width | CellFlags.height | CellFlags.xRange | CellFlags.yRange;
		for (j = 0; j < parameters.Length; j++)
		{
			references = parameters[j].fre;
			// A track is marked when frg or frh is a computed-cell reference, or when any entry of
			// fre points to a cell carrying a size or range flag.
			t = parameters[j].frg < -27273042329600L || parameters[j].frh < -27273042329600L;
			if (!t)
			{
				for (z = 0; z < references.Length; z++)
				{
					// Literals and adjust references cannot carry cell flags, so they are skipped.
					if (references[z] >= -27273042329600L) continue;
					if ((vtype[(int)(-27273042329600L - references[z] - 1)] & dependencies) != 0)
					{
						t = true;
						break;
					}
				}
			}

			if (t)
			{
				parameters[j].frn(formulas, vtype);
			}
		}

		return vtype;
	}
}
