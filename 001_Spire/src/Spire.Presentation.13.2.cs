/// <summary>
/// Defines XML parts and binary records used when reading and writing a presentation package, plus
/// a loader that pulls a property table out of a record stream. The two XmlPart subclasses hand
/// their base class a static element-constructor registry, and one of them also uses an
/// EffectCoordinator to write shapes on attach and rebuild its children on refresh. The RecordBase2
/// subclasses read their fields from a BinaryReader, write them to a BinaryWriter, and report a
/// TotalLength that includes 8 bytes beyond the fields. ChildListRecord keeps either opaque bytes
/// or parsed child records, depending on bxg().krc(). SlideLoader skips header records, then parses
/// a dictionary into a PropertyTable.
/// </summary>
internal class EffectListRecord2 : XmlPart
{
	private static readonly ElementConstructorRegistry Constructors;

	public EffectListRecord2(PresentationPackage package)
		: base(package)
	{
	}

	protected override ElementConstructorRegistry GetElementRegistry()
	{
		return Constructors;
	}

	static EffectListRecord2()
	{
		// This registry gets no RegisterConstructor calls, unlike the one in EffectRegistryRecord.
		Constructors = new ElementConstructorRegistry((string)null);
	}
}
internal class EffectRegistryRecord : XmlPart
{
	private static readonly ElementConstructorRegistry Constructors;

	private EffectCoordinator coordinator;

	static EffectRegistryRecord()
	{
		int key = 16;
		// All five calls build their first argument the same way, with key 16. Each
		// RegisterConstructor pairs a name with the node type to create for it.
		Constructors = new ElementConstructorRegistry(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), typeof(ElementNode));
		Constructors.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), EffectGroupType.kkg[0], typeof(EffectGroupType));
		Constructors.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), EmphasisEffectType.syi, typeof(EmphasisEffectType));
		Constructors.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), ExtensionElement.rjc, typeof(ExtensionElement));
		Constructors.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), ConfigStrings.ResourceText, typeof(ConfigStrings));
	}

	public EffectRegistryRecord(PresentationPackage package)
		: base(package)
	{
		// Each instance gets its own coordinator, which OnAttach and OnRefresh both use.
		coordinator = new EffectCoordinator();
		hf = true;
	}

	protected override ElementConstructorRegistry GetElementRegistry()
	{
		return Constructors;
	}

	internal override void OnAttach()
	{
		// Shapes are written before the base attach logic runs.
		coordinator.WriteShapes(this);
		base.OnAttach();
	}

	internal override void OnRefresh()
	{
		// Existing children are cleared before the coordinator adds a shape, so repeated refreshes
		// do not pile up earlier nodes.
		this.RemoveAll();
		coordinator.AddShape(this);
		base.OnRefresh();
	}
}
internal class OffsetRecord : RecordBase2
{
	private int flags;

	private int size;

	internal OffsetRecord()
		: base(61448, 0)
	{
	}

	/// <summary>
	/// Offset is not kept in this record; it is read and written through the object returned by
	/// bxg(), while Flags and Size are plain fields.
	/// </summary>
	internal int Offset()
	{
		return bxg().kre();
	}

	internal void Offset(int value)
	{
		bxg().krd(value);
	}

	internal int Flags()
	{
		return flags;
	}

	internal void Flags(int value)
	{
		flags = value;
	}

	internal int Size()
	{
		return size;
	}

	internal void Size(int value)
	{
		size = value;
	}

	/// <summary>
	/// Two Int32 values make 8 bytes of fields; with the 8 header bytes this gives the fixed
	/// TotalLength of 16.
	/// </summary>
	protected override void ReadFields(System.IO.BinaryReader reader)
	{
		flags = reader.ReadInt32();
		size = reader.ReadInt32();
	}

	protected override void WriteFields(System.IO.BinaryWriter writer)
	{
		writer.Write(flags);
		writer.Write(size);
	}

	internal override int TotalLength()
	{
		return 16;
	}
}
internal class ChildListRecord : RecordBase2
{
	private System.Collections.ArrayList children;

	private byte[] rawData;

	internal ChildListRecord()
		: base(61457, 0)
	{
		children = new System.Collections.ArrayList();
	}

	protected override void ReadFields(System.IO.BinaryReader reader)
	{
		// When krc() is false, the body of krg() bytes is kept unparsed and later written back
		// byte for byte.
		if (!bxg().krc())
		{
			rawData = reader.ReadBytes(bxg().krg());
			return;
		}
		// A zero or negative length gives an empty child list without reading anything.
		if (bxg().krg() <= 0)
		{
			children = new System.Collections.ArrayList();
			return;
		}
		byte[] bytes = reader.ReadBytes(bxg().krg());
		children = RecordFactory.bga(bxg().kqx, bytes, 0, bytes.Length);
	}

	protected override void WriteFields(System.IO.BinaryWriter writer)
	{
		if (!bxg().krc())
		{
			writer.Write(rawData);
			return;
		}
		// The buffer holds, for each child, an 8-byte header (Int16, UInt16, Int32) followed by
		// its body. For example, children of 10 and 4 bytes give 30 bytes, and the second child
		// starts at offset 18.
		byte[] array = new byte[TotalLength() - 8];
		int offset = 0;
		for (int i = 0; i < children.Count; i++)
		{
			BinaryRecord record = (BinaryRecord)children[i];
			EndianBinaryCodec.WriteInt16At(array, offset, record.get_Packed());
			EndianBinaryCodec.WriteUInt16At(array, offset + 2, record.__n5feceb66ffc86f38d952786c());
			EndianBinaryCodec.WriteInt32At(array, offset + 4, record.__n4e07408562bedb8b60ce05c1());
			offset += record.__n5feceb66ffc86f38d952786c(offset + 8, array) + 8;
		}
		writer.Write(array);
	}

	internal override int TotalLength()
	{
		// In raw mode the length is the raw bytes plus 8, so 20 raw bytes give 28.
		if (!bxg().krc())
		{
			return rawData.Length + 8;
		}
		int total = 0;
		for (int i = 0; i < children.Count; i++)
		{
			BinaryRecord record = (BinaryRecord)children[i];
			total += record.__n4e07408562bedb8b60ce05c1() + 8;
		}
		return 8 + total;
	}

	internal System.Collections.ArrayList Children()
	{
		return children;
	}

	internal byte[] RawData()
	{
		return rawData;
	}

	internal void RawData(byte[] value)
	{
		rawData = value;
	}

	/// <summary>
	/// Each finder returns the first child of its type in list order, or null. In raw mode the list
	/// stays as the constructor made it.
	/// </summary>
	internal MotionEffect FindFirstOfTypeA()
	{
		for (int i = 0; i < children.Count; i++)
		{
			if (children[i] is MotionEffect)
			{
				return (MotionEffect)children[i];
			}
		}
		return null;
	}

	internal TimestampRecord FindFirstOfTypeB()
	{
		for (int i = 0; i < children.Count; i++)
		{
			if (children[i] is TimestampRecord)
			{
				return (TimestampRecord)children[i];
			}
		}
		return null;
	}

	internal ContainerRecord2 FindFirstOfTypeC()
	{
		for (int i = 0; i < children.Count; i++)
		{
			if (children[i] is ContainerRecord2)
			{
				return (ContainerRecord2)children[i];
			}
		}
		return null;
	}

	internal LevelRecord FindFirstOfTypeD()
	{
		for (int i = 0; i < children.Count; i++)
		{
			if (children[i] is LevelRecord)
			{
				return (LevelRecord)children[i];
			}
		}
		return null;
	}

	internal DataBlockRecord FindFirstDataBlock()
	{
		for (int i = 0; i < children.Count; i++)
		{
			if (children[i] is DataBlockRecord)
			{
				return (DataBlockRecord)children[i];
			}
		}
		return null;
	}

	internal override void Accept(RecordVisitor visitor)
	{
		// A null visitor does nothing; otherwise every child gets the visitor, in list order.
		if (visitor != null)
		{
			foreach (BinaryRecord record in children)
			{
				record.__n5feceb66ffc86f38d952786c(visitor);
			}
		}
	}
}
internal class BoundsRecord5 : RecordBase2, FrameTarget
{
	private System.Drawing.Rectangle bounds;

	internal BoundsRecord5()
		: base(61456, 0)
	{
		bounds = new System.Drawing.Rectangle(0, 0, 0, 0);
	}

	protected override void ReadFields(System.IO.BinaryReader reader)
	{
		int left;
		int top;
		int right;
		int bottom;
		// A 16-byte body is read as four Int32 values in left, top, right, bottom order. Any other
		// length is read as four Int16 values in top, left, right, bottom order.
		if (bxg().krg() == 16)
		{
			left = reader.ReadInt32();
			top = reader.ReadInt32();
			right = reader.ReadInt32();
			bottom = reader.ReadInt32();
		}
		else
		{
			top = reader.ReadInt16();
			left = reader.ReadInt16();
			right = reader.ReadInt16();
			bottom = reader.ReadInt16();
		}
		// Min and Abs normalize reversed edges, so left 50 and right 10 give X 10 and Width 40.
		bounds = new System.Drawing.Rectangle(System.Math.Min(left, right), System.Math.Min(top, bottom), System.Math.Abs(right - left), System.Math.Abs(bottom - top));
	}

	protected override void WriteFields(System.IO.BinaryWriter writer)
	{
		// Output always uses the Int16 layout, top, left, right, bottom, whichever form was read.
		writer.Write((short)bounds.Y);
		writer.Write((short)bounds.X);
		writer.Write((short)(bounds.X + bounds.Width));
		writer.Write((short)(bounds.Y + bounds.Height));
	}

	internal override int TotalLength()
	{
		return 16;
	}

	public int Left()
	{
		return bounds.X;
	}

	/// <summary>
	/// Setting X or Y leaves Width and Height unchanged, so Left and Top move the rectangle rather
	/// than resize it.
	/// </summary>
	public void Left(int value)
	{
		bounds.X = value;
	}

	public int Top()
	{
		return bounds.Y;
	}

	public void Top(int value)
	{
		bounds.Y = value;
	}

	public int Width()
	{
		return bounds.Width;
	}

	public void Width(int value)
	{
		bounds.Width = value;
	}

	public int Height()
	{
		return bounds.Height;
	}

	public void Height(int value)
	{
		bounds.Height = value;
	}
}
internal partial class SlideLoader : StreamSerializer
{
	private SlideReader reader;

	private PropertyTable properties;

	internal SlideLoader(RecordReader source)
	{
		reader = new SlideReader(source);
		// The header must be consumed before the puk reads below.
		SkipHeader();
		// The first puk result is discarded. The second is kept in lfs, and its ipc() output is
		// parsed into the property table.
		reader.puk();
		lfs = reader.puk();
		DictionaryParser parser = new DictionaryParser(lfs.ipc());
		properties = new PropertyTable(parser.Parse());
	}

	internal bool IsReady()
	{
		// The loader counts as ready only when the property table has non-null Records().
		return !(properties.Records() == null);
	}

	private void SkipHeader()
	{
		// Three pug reads followed by one pui read, in this order.
		reader.pug();
		reader.pug();
		reader.pug();
		reader.pui();
	}

	internal override void WriteTo(RecordWriter writer)
	{
		int key = 15;
		throw new System.NotImplementedException(Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
	}
}
