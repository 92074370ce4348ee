/// <summary>
/// Copies a chosen subset of glyphs from a TrueType-style glyph table into new streams, and can
/// also walk glyph outlines into point entries. AppendGlyph must call ReadOffsets first, because
/// both RebuildGlyphs and ReadGlyph index the offsets array it fills. RebuildGlyphs copies each
/// selected glyph and renumbers composite component references. A component that is not yet
/// selected gets added to both glyphIds and glyphMap. WriteOffsets then encodes newOffsets into
/// headerStream. BuildEntryTable instead reads points recursively through composite components, and
/// glyphsBeingRead stops reference cycles.
/// </summary>
internal class GlyphTableRebuilder
{
	/// <summary>
	/// Bit values of a composite glyph's per-component flags word; the copy path writes the whole
	/// word back unchanged, so bits that are never tested below are kept as they were.
	/// </summary>
	[System.Flags]
	private enum GlyphComponentFlags
	{
		ArgsAreWords = 1,
		ArgsAreXyValues = 2,
		RoundXyToGrid = 4,
		HasScale = 8,
		Reserved = 0x10,
		MoreComponents = 0x20,
		HasXyScale = 0x40,
		HasTwoByTwo = 0x80,
		HasInstructions = 0x100,
		UseMyMetrics = 0x200
	}

	private BinaryDataReader reader;

	private bool useShortOffsets;

	private GlyphInfoProvider glyphInfoProvider;

	/// <summary>
	/// Built by RebuildGlyphs from (new index, old index) pairs; a new index already present is not
	/// added again, so for duplicates the first old index wins.
	/// </summary>
	internal OffsetMap glyphMap;

	/// <summary>
	/// Glyph byte offsets relative to the glyph table start; entry i+1 minus entry i is glyph i's
	/// length, so the last entry only closes the glyph before it.
	/// </summary>
	private int[] offsets;

	/// <summary>
	/// One start offset per copied glyph in indexStream, plus a final 4-byte-aligned end offset.
	/// </summary>
	private System.Collections.ArrayList newOffsets;

	private System.IO.MemoryStream headerStream;

	private System.IO.MemoryStream indexStream;

	private System.IO.MemoryStream dataStream;

	/// <summary>
	/// Glyph indices on the current ReadGlyph recursion path.
	/// </summary>
	private System.Collections.Generic.HashSet<int> glyphsBeingRead = new System.Collections.Generic.HashSet<int>();

	internal System.IO.MemoryStream GetHeaderStream()
	{
		return headerStream;
	}

	internal System.IO.MemoryStream GetIndexStream()
	{
		return indexStream;
	}

	internal System.IO.MemoryStream GetDataStream()
	{
		return dataStream;
	}

	internal GlyphTableRebuilder(BinaryDataReader reader, bool useShortOffsets, GlyphInfoProvider glyphInfoProvider)
	{
		this.reader = reader;
		this.useShortOffsets = useShortOffsets;
		this.glyphInfoProvider = glyphInfoProvider;
	}

	/// <summary>
	/// Returns the position of the final end offset, which equals the number of glyphs copied; for
	/// example, three copied glyphs give four offsets and a result of 3.
	/// </summary>
	internal int AppendGlyph(TableRecord offsetsRecord, TableRecord glyphsRecord, OffsetMap glyphIds)
	{
		ReadOffsets(offsetsRecord);
		RebuildGlyphs(glyphsRecord, glyphIds);
		WriteOffsets();
		return newOffsets.Count - 1;
	}

	/// <summary>
	/// Hashtable keys are loop positions 0, 1, 2… of the inverted map, not new glyph indices; each
	/// entry holds the points of the old glyph stored at that position.
	/// </summary>
	internal System.Collections.Hashtable BuildEntryTable(TableRecord offsetsRecord, TableRecord glyphsRecord, OffsetMap glyphIds, int entryParameter)
	{
		ReadOffsets(offsetsRecord);
		System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
		OffsetMap invertedMap = InvertMap(glyphIds);
		for (int i = 0; i < invertedMap.aqng(); i++)
		{
			GlyphEntry glyphEntry = new GlyphEntry(entryParameter);
			int glyphIndex = (int)invertedMap.aqnn(i);
			ReadGlyph(glyphIndex, glyphsRecord, glyphEntry);
			hashtable[i] = glyphEntry;
		}
		return hashtable;
	}

	private void ReadGlyph(int glyphIndex, TableRecord glyphsRecord, GlyphEntry glyphEntry)
	{
		if (glyphIndex < 0 || glyphIndex >= offsets.Length)
		{
			throw new System.IO.InvalidDataException("Glyph index is outside the glyph offset table.");
		}
		// Equal consecutive offsets mean an empty glyph that contributes no points; the last index
		// has no successor, so this test never treats it as empty.
		if (glyphIndex + 1 < offsets.Length && offsets[glyphIndex + 1] == offsets[glyphIndex])
		{
			return;
		}
		// Meeting an index already on the recursion path means a composite cycle, which would
		// otherwise recurse without end.
		if (!glyphsBeingRead.Add(glyphIndex))
		{
			throw new System.IO.InvalidDataException("Composite glyph refers to itself.");
		}
		try
		{
			reader.__ne7f6c011776e8db7cd330b54().Position = glyphsRecord.alkp + offsets[glyphIndex];
			short contourCount = reader.__n6b86b273ff34fce19d6b804e();
			// The contour count is only peeked at, so the position is rewound 2 bytes; both
			// readers consume it themselves.
			reader.__ne7f6c011776e8db7cd330b54().Position -= 2L;
			if (contourCount < 0)
			{
				ReadCompositeGlyph(glyphEntry, glyphsRecord);
			}
			else
			{
				ReadSimpleGlyph(glyphEntry);
			}
		}
		finally
		{
			// Removal in finally lets one composite use the same component twice, and it keeps a
			// thrown read from leaving a stale entry.
			glyphsBeingRead.Remove(glyphIndex);
		}
	}

	private void ReadCompositeGlyph(GlyphEntry glyphEntry, TableRecord glyphsRecord)
	{
		// Skips the contour count and the four bounding-box values.
		reader.__n6b86b273ff34fce19d6b804e();
		reader.__n6b86b273ff34fce19d6b804e();
		reader.__n6b86b273ff34fce19d6b804e();
		reader.__n6b86b273ff34fce19d6b804e();
		reader.__n6b86b273ff34fce19d6b804e();
		GlyphComponentFlags flags;
		do
		{
			flags = (GlyphComponentFlags)reader.__n19581e27de7ced00ff1ce50b();
			int componentIndex = reader.__n19581e27de7ced00ff1ce50b();
			// Arguments are either two words or two bytes; their values are not needed to collect
			// points.
			if ((flags & GlyphComponentFlags.ArgsAreWords) != 0)
			{
				reader.__n19581e27de7ced00ff1ce50b();
				reader.__n19581e27de7ced00ff1ce50b();
			}
			else
			{
				reader.__n7902699be42c8a8e46fbbb45();
				reader.__n7902699be42c8a8e46fbbb45();
			}
			// Transform values are read only to advance the stream; at most one of the three scale
			// forms is honoured, tested in this order.
			if ((flags & GlyphComponentFlags.HasScale) != 0)
			{
				ReadF2Dot14();
			}
			else if ((flags & GlyphComponentFlags.HasXyScale) != 0)
			{
				ReadF2Dot14();
				ReadF2Dot14();
			}
			else if ((flags & GlyphComponentFlags.HasTwoByTwo) != 0)
			{
				ReadF2Dot14();
				ReadF2Dot14();
				ReadF2Dot14();
				ReadF2Dot14();
			}
			// Recursion moves the stream, so the position after this component's record is saved
			// and restored before the next flags are read.
			long position = reader.__ne7f6c011776e8db7cd330b54().Position;
			ReadGlyph(componentIndex, glyphsRecord, glyphEntry);
			reader.__ne7f6c011776e8db7cd330b54().Position = position;
		}
		while ((flags & GlyphComponentFlags.MoreComponents) != 0);
		if ((flags & GlyphComponentFlags.HasInstructions) != 0)
		{
			int instructionLength = reader.__n19581e27de7ced00ff1ce50b();
			reader.__n6b86b273ff34fce19d6b804e(instructionLength);
		}
	}

	/// <summary>
	/// Splits the value into an integer part by arithmetic shift and a 14-bit fraction; for
	/// example, 0x6000 gives 1 + 8192/16383 ≈ 1.5, and 0xC000 gives -1.
	/// </summary>
	private float ReadF2Dot14()
	{
		short value = reader.__n6b86b273ff34fce19d6b804e();
		int integerPart = value >> 14;
		float fraction = (value & 0x3FFF) / 16383f;
		return (float)integerPart + fraction;
	}

	private void ReadSimpleGlyph(GlyphEntry glyphEntry)
	{
		int contourCount = reader.__n6b86b273ff34fce19d6b804e();
		reader.__n6b86b273ff34fce19d6b804e();
		reader.__n6b86b273ff34fce19d6b804e();
		reader.__n6b86b273ff34fce19d6b804e();
		reader.__n6b86b273ff34fce19d6b804e();
		int[] endPoints = new int[contourCount];
		for (int i = 0; i < contourCount; i++)
		{
			endPoints[i] = reader.__n19581e27de7ced00ff1ce50b();
		}
		int pointCount = 0;
		for (int j = 0; j < endPoints.Length; j++)
		{
			// pointCount ends as one more than the running maximum end point; for example, end
			// points 3 and 7 give 4 and then 8.
			pointCount = 1 + ((pointCount < endPoints[j]) ? endPoints[j] : pointCount);
		}
		int instructionLength = reader.__n19581e27de7ced00ff1ce50b();
		reader.__n6b86b273ff34fce19d6b804e(instructionLength);
		byte[] pointFlags = new byte[pointCount];
		int index = 0;
		while (index < pointCount)
		{
			byte flag = (byte)reader.__n7902699be42c8a8e46fbbb45();
			pointFlags[index] = flag;
			bool[] decodedFlags = FlagDecoder.__n5feceb66ffc86f38d952786c(pointFlags[index]);
			// When decodedFlags[3] is set, the next byte repeats this flag that many more times,
			// clamped so that index stays inside pointFlags.
			if (decodedFlags[3])
			{
				int repeatCount = reader.__n7902699be42c8a8e46fbbb45();
				for (int k = 0; k < repeatCount && index + 1 < pointCount; k++)
				{
					index++;
					pointFlags[index] = flag;
				}
			}
			index++;
		}
		int[] xCoordinates = new int[pointCount];
		for (int m = 0; m < pointCount; m++)
		{
			bool[] decodedFlags = FlagDecoder.__n5feceb66ffc86f38d952786c(pointFlags[m]);
			// A one-byte x uses decodedFlags[4] as its sign (set means positive), so byte 5 with
			// it clear gives -5. Otherwise, a set flag keeps the array's current value and a clear
			// flag reads a 16-bit value.
			if (decodedFlags[1])
			{
				xCoordinates[m] = reader.__n7902699be42c8a8e46fbbb45() * (decodedFlags[4] ? 1 : (-1));
			}
			else
			{
				xCoordinates[m] = (decodedFlags[4] ? xCoordinates[m] : ((int)reader.__n6b86b273ff34fce19d6b804e()));
			}
		}
		int[] yCoordinates = new int[pointCount];
		for (int n = 0; n < pointCount; n++)
		{
			bool[] decodedFlags = FlagDecoder.__n5feceb66ffc86f38d952786c(pointFlags[n]);
			// Same scheme as x, using decodedFlags[2] and decodedFlags[5].
			if (decodedFlags[2])
			{
				yCoordinates[n] = reader.__n7902699be42c8a8e46fbbb45() * (decodedFlags[5] ? 1 : (-1));
			}
			else
			{
				yCoordinates[n] = (decodedFlags[5] ? yCoordinates[n] : ((int)reader.__n6b86b273ff34fce19d6b804e()));
			}
		}
		int contourIndex = 0;
		for (int p = 0; p < pointCount; p++)
		{
			bool[] decodedFlags = FlagDecoder.__n5feceb66ffc86f38d952786c(pointFlags[p]);
			// A point ends a contour when it equals the next expected end point, so the end points
			// must be ascending to be matched.
			bool isEndPoint = contourIndex < endPoints.Length && endPoints[contourIndex] == p;
			if (isEndPoint)
			{
				contourIndex++;
			}
			glyphEntry.sie().azwc(xCoordinates[p], yCoordinates[p], decodedFlags[0], isEndPoint);
		}
	}

	/// <summary>
	/// Swaps each key and value, so keys of the input become values of the result.
	/// </summary>
	private static OffsetMap InvertMap(OffsetMap map)
	{
		OffsetMap invertedMap = new OffsetMap();
		for (int i = 0; i < map.aqng(); i++)
		{
			int key = (int)map.aqno(i);
			int value = (int)map.aqnn(i);
			invertedMap.aqng(value, key);
		}
		return invertedMap;
	}

	/// <summary>
	/// The entry count is offsetsRecord.alkq divided by the entry size. The short format stores
	/// offset/2, so each value is doubled; for example, a stored 0x0010 gives byte offset 32.
	/// </summary>
	private void ReadOffsets(TableRecord offsetsRecord)
	{
		reader.__ne7f6c011776e8db7cd330b54().Position = offsetsRecord.alkp;
		if (!useShortOffsets)
		{
			int count = offsetsRecord.alkq / 4;
			offsets = new int[count];
			for (int i = 0; i < count; i++)
			{
				offsets[i] = (int)reader.__n4b227777d4dd1fc61c6f884f();
			}
		}
		else
		{
			int count2 = offsetsRecord.alkq / 2;
			offsets = new int[count2];
			for (int j = 0; j < count2; j++)
			{
				offsets[j] = reader.__n19581e27de7ced00ff1ce50b() * 2;
			}
		}
	}

	/// <summary>
	/// Mirrors ReadOffsets. The short format halves each offset and truncates it to ushort, so only
	/// even offsets up to 131070 round-trip. The finished stream replaces headerStream.
	/// </summary>
	private void WriteOffsets()
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		BigEndianWriter writer = new BigEndianWriter(memoryStream);
		if (!useShortOffsets)
		{
			for (int i = 0; i < newOffsets.Count; i++)
			{
				writer.__n4b227777d4dd1fc61c6f884f((int)newOffsets[i]);
			}
		}
		else
		{
			for (int j = 0; j < newOffsets.Count; j++)
			{
				writer.__n6b86b273ff34fce19d6b804e((int)(ushort)((int)newOffsets[j] / 2));
			}
		}
		writer.__n4e07408562bedb8b60ce05c1();
		headerStream = memoryStream;
	}

	private void RebuildGlyphs(TableRecord glyphsRecord, OffsetMap glyphIds)
	{
		glyphMap = new OffsetMap();
		for (int i = 0; i < glyphIds.aqng(); i++)
		{
			int oldIndex = glyphIds.aqno(i);
			int newIndex = (int)glyphIds.aqnn(i);
			if (!glyphMap.aqnm(newIndex))
			{
				glyphMap.aqng(newIndex, oldIndex);
			}
		}
		newOffsets = new System.Collections.ArrayList();
		indexStream = new System.IO.MemoryStream();
		BigEndianWriter glyphWriter = new BigEndianWriter(indexStream);
		dataStream = new System.IO.MemoryStream();
		BigEndianWriter componentWriter = new BigEndianWriter(dataStream);
		for (int j = 0; j < glyphMap.aqng(); j++)
		{
			int glyphIndex = (int)glyphMap.aqnn(j);
			// An index with no following offset has no measurable length; it is skipped and gets
			// no offset entry.
			if (glyphIndex >= offsets.Length - 1)
			{
				continue;
			}
			newOffsets.Add((int)glyphWriter.__n6b86b273ff34fce19d6b804e().Position);
			reader.__ne7f6c011776e8db7cd330b54().Position = glyphsRecord.alkp + offsets[glyphIndex];
			int glyphLength = offsets[glyphIndex + 1] - offsets[glyphIndex];
			int remaining = glyphLength;
			short contourCount = reader.__n6b86b273ff34fce19d6b804e();
			// A zero-length glyph records only its start offset, giving it zero length in the new
			// table.
			if (glyphLength > 0)
			{
				// Only a positive contour count is copied verbatim; a zero or negative count takes
				// the composite rewrite path.
				if (contourCount > 0)
				{
					reader.__ne7f6c011776e8db7cd330b54().Position -= 2L;
					byte[] glyphData = reader.__n6b86b273ff34fce19d6b804e(glyphLength);
					glyphWriter.__n6b86b273ff34fce19d6b804e(glyphData, 0, glyphData.Length);
				}
				else
				{
					glyphWriter.__n4e07408562bedb8b60ce05c1((int)contourCount);
					byte[] boundingBox = reader.__n6b86b273ff34fce19d6b804e(8);
					glyphWriter.__n6b86b273ff34fce19d6b804e(boundingBox, 0, boundingBox.Length);
					remaining -= boundingBox.Length;
					GlyphComponentFlags flags;
					do
					{
						flags = (GlyphComponentFlags)reader.__n19581e27de7ced00ff1ce50b();
						glyphWriter.__n6b86b273ff34fce19d6b804e((int)(ushort)flags);
						remaining -= 2;
						int componentIndex = reader.__n19581e27de7ced00ff1ce50b();
						// An unmapped component gets one more than glyphMap.aqno of the last
						// position. That number is added to both maps so later components reuse
						// it.
						object mappedIndex = glyphIds.aqnh(componentIndex);
						int newComponentIndex;
						if (mappedIndex == null)
						{
							int lastIndex = glyphMap.aqno(glyphMap.aqng() - 1);
							newComponentIndex = lastIndex + 1;
							glyphIds.aqng(componentIndex, newComponentIndex);
							glyphMap.aqng(newComponentIndex, componentIndex);
						}
						else
						{
							newComponentIndex = (int)mappedIndex;
						}
						// The argument and transform bytes are copied unchanged after the
						// rewritten component index.
						byte[] arguments = reader.__n6b86b273ff34fce19d6b804e(GetComponentArgumentLength(flags));
						glyphWriter.__n6b86b273ff34fce19d6b804e((int)(ushort)newComponentIndex);
						remaining -= 2;
						glyphWriter.__n6b86b273ff34fce19d6b804e(arguments, 0, arguments.Length);
						remaining -= arguments.Length;
					}
					while ((flags & GlyphComponentFlags.MoreComponents) != 0);
					if ((flags & GlyphComponentFlags.HasInstructions) != 0)
					{
						int instructionLength = reader.__n19581e27de7ced00ff1ce50b();
						byte[] instructions = reader.__n6b86b273ff34fce19d6b804e(instructionLength);
						glyphWriter.__n6b86b273ff34fce19d6b804e((int)(ushort)instructionLength);
						remaining -= 2;
						glyphWriter.__n6b86b273ff34fce19d6b804e(instructions, 0, instructions.Length);
						remaining -= instructions.Length;
					}
					// Source bytes left after the rewritten parts are skipped, and the same number
					// of zero bytes is written, so the glyph keeps its original length.
					if (remaining > 0)
					{
						reader.__n6b86b273ff34fce19d6b804e(remaining);
						glyphWriter.__n6b86b273ff34fce19d6b804e(new byte[20], 0, remaining);
					}
				}
			}
			// A component set is written to dataStream for every glyph that got an offset, empty
			// glyphs included.
			ComponentSet componentSet = glyphInfoProvider.astw(glyphIndex);
			componentSet.aqns(componentWriter);
		}
		glyphWriter.__n4e07408562bedb8b60ce05c1();
		// The end offset rounds the stream length up to a multiple of 4; for example, 37 becomes
		// 40, and the next write adds those 3 zero bytes.
		newOffsets.Add(((int)glyphWriter.__n6b86b273ff34fce19d6b804e().Position + 3) & -4);
		byte[] buffer = new byte[4];
		glyphWriter.__n6b86b273ff34fce19d6b804e(buffer, 0, (((int)glyphWriter.__n6b86b273ff34fce19d6b804e().Position + 3) & -4) - (int)glyphWriter.__n6b86b273ff34fce19d6b804e().Position);
		componentWriter.__n4e07408562bedb8b60ce05c1();
	}

	/// <summary>
	/// Counts the argument and transform bytes that follow the component index; for example,
	/// ArgsAreWords with HasXyScale gives 4 + 4 = 8.
	/// </summary>
	private static int GetComponentArgumentLength(GlyphComponentFlags flags)
	{
		int length = ((flags & GlyphComponentFlags.ArgsAreWords) != 0) ? 4 : 2;
		if ((flags & GlyphComponentFlags.HasScale) != 0)
		{
			length += 2;
		}
		else if ((flags & GlyphComponentFlags.HasXyScale) != 0)
		{
			length += 4;
		}
		else if ((flags & GlyphComponentFlags.HasTwoByTwo) != 0)
		{
			length += 8;
		}
		return length;
	}
}
