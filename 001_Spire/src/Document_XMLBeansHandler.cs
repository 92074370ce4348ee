/*
 * Models several binary records and two small helpers, one an XML element with string-keyed
 * attribute properties and one a column binder. Each binary record keeps its payload in private
 * fields. One override parses those fields from a byte buffer at fixed offsets. Another writes
 * them back at the same offsets and returns the size reported by the parameterless
 * __n4e07408562bedb8b60ce05c1, so a caller can advance its write position by that count.
 * IntegerRecord parses inside its data constructor. A record built with a parameterless
 * constructor keeps zero or default fields until properties are set.
 */
using System;
using System.Xml;

/// <summary>
/// Exposes two XML attributes as string properties. XmlElement.GetAttribute with an empty namespace
/// returns an empty string, not null, when the attribute is absent.
/// </summary>
internal class AttributeElement3 : XmlElement
{
	/// <summary>
	/// Assigned once in the static constructor, so it is set before any member of the class runs.
	/// </summary>
	internal static readonly string DefaultAttributeName;
	/// <summary>
	/// Passes all four arguments to XmlElement unchanged and adds no attributes, so both properties
	/// start out empty.
	/// </summary>
	public AttributeElement3(string prefix, string localName, string namespaceURI, XmlDocument doc) : base(prefix, localName, namespaceURI, doc)
	{
	}
	public string Caption
	{
		get
		{
			return this.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), "");
		}
		set
		{
			// SetAttribute adds the attribute if it is missing and otherwise replaces its value.
			this.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 5), "", value);
		}
	}
	public string Description
	{
		get
		{
			return this.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 17), "");
		}
		set
		{
			this.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), "", value);
		}
	}

	static AttributeElement3()
	{
		AttributeElement3.DefaultAttributeName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 11);
	}
}
/// <summary>
/// Holds one 32-bit integer payload of exactly 4 bytes, under type code 4056.
/// </summary>
internal class IntegerRecord : BinaryRecord
{
	internal const int TypeCode = 4056;
	internal ItemContainer2 Owner2;
	private int intValue;
	internal IntegerRecord()
	{
		this.RecordType = 4056;
	}
	/// <summary>
	/// Owner is read through container.Container.Owner, so both container and its Container must be
	/// non-null here.
	/// </summary>
	internal IntegerRecord(ItemContainer2 container)
	{
		this.RecordType = 4056;
		this.Owner2 = container;
		this.Owner = container.Container.Owner;
	}
	/// <summary>
	/// Unlike the other two constructors, this one keeps the recordType it is given and parses at
	/// once, so Value is filled in when it returns.
	/// </summary>
	internal IntegerRecord(object owner, int recordType, int offset, int length, byte[] data, ItemContainer2 container)
	{
		this.RecordType = recordType;
		this.Owner2 = container;
		this.Owner = owner;
		this.__n5feceb66ffc86f38d952786c(data, offset, length);
	}
	protected override void __n5feceb66ffc86f38d952786c(byte[] buffer, int offset, int length)
	{
		this.intValue = EndianBinaryCodec.ReadInt32At(buffer, offset);
	}
	/// <summary>
	/// Writes Value at offset and returns 4. For example, a write at offset 10 leaves the next
	/// record at 14, so the buffer needs at least offset + 4 bytes.
	/// </summary>
	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		EndianBinaryCodec.WriteInt32At(buffer, offset, this.intValue);
		return this.__n4e07408562bedb8b60ce05c1();
	}
	internal override int __n4e07408562bedb8b60ce05c1()
	{
		return 4;
	}
	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 4056;
	}
	internal int Value
	{
		get
		{
			return this.intValue;
		}
		set
		{
			this.intValue = value;
		}
	}
}
internal class DocumentContainer : RecordBase
{
	internal const int TypeCode = 4101;
	/// <summary>
	/// A new container starts with two children, a StyleRecord2 and an AttributeItem holding the
	/// default string, so Header and Title have something to find before any data is loaded.
	/// </summary>
	internal DocumentContainer()
	{
		this.RecordType = 4101;
		this.n4e07408562bedb8b60ce05c1(15);
		this.bfk.Add(new StyleRecord2());
		this.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), 0));
	}
	internal DocumentContainer(object owner, int recordType, int offset, int length, byte[] data) : base(owner, recordType, offset, length, data)
	{
	}
	internal override int n5feceb66ffc86f38d952786c()
	{
		return 4101;
	}
	internal StyleRecord2 Header
	{
		get
		{
			return (StyleRecord2) this.bfl(4100);
		}
	}
	internal string Title
	{
		get
		{
			// When bfl finds nothing, the getter falls back to the same default string that the
			// constructor stores.
			AttributeItem item = (AttributeItem) this.bfl(4026);
			if (item != null)
			{
				return item.jcg();
			}
			return Spire.Presentation.Collections.AnimationEffectCollection.b("", 0);
		}
		set
		{
			// Walking backwards keeps RemoveAt from shifting items not yet visited. Traced on
			// [StyleRecord2, AttributeItem, AttributeItem]: num=2 is removed, num=1 is removed,
			// num=0 is kept, and the append then gives [StyleRecord2, AttributeItem].
			for (int num = this.bfk.Count - 1; num >= 0; num--)
			{
				if (this.bfk[num] is AttributeItem)
				{
					this.bfk.RemoveAt(num);
				}
			}
			this.bfk.Add(new AttributeItem(value, 0));
		}
	}
}
/// <summary>
/// Uses an 8-byte payload: a 4-byte id, then red, green and blue in bytes 4 to 6, with byte 7
/// written as zero.
/// </summary>
internal class ColorRecord : BinaryRecord
{
	internal const int TypeCode = 4045;
	private int id;
	private byte red;
	private byte green;
	private byte blue;
	/// <summary>
	/// A fresh record has id 0 and all three channels at 0, which is black.
	/// </summary>
	internal ColorRecord()
	{
		this.RecordType = 4045;
		base.__n4e07408562bedb8b60ce05c1(0);
		this.id = 0;
		this.red = 0;
		this.green = 0;
		this.blue = 0;
	}
	internal ColorRecord(object owner, int recordType, int offset, int length, byte[] data) : base(owner, recordType, offset, length, data)
	{
	}
	/// <summary>
	/// Byte 7 is not read, so any nonzero value there is dropped and later written back as 0.
	/// </summary>
	protected override void __n5feceb66ffc86f38d952786c(byte[] buffer, int offset, int length)
	{
		this.id = EndianBinaryCodec.ReadInt32At(buffer, offset);
		this.red = buffer[offset + 4];
		this.green = buffer[offset + 5];
		this.blue = buffer[offset + 6];
	}
	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		EndianBinaryCodec.WriteInt32At(buffer, offset, this.id);
		buffer[offset + 4] = this.red;
		buffer[offset + 5] = this.green;
		buffer[offset + 6] = this.blue;
		buffer[offset + 7] = 0;
		return this.__n4e07408562bedb8b60ce05c1();
	}
	internal override int __n4e07408562bedb8b60ce05c1()
	{
		return 8;
	}
	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 4045;
	}
	internal int Id
	{
		get
		{
			return this.id;
		}
		set
		{
			this.id = value;
		}
	}
	internal byte Red
	{
		get
		{
			return this.red;
		}
		set
		{
			this.red = value;
		}
	}
	internal byte Green
	{
		get
		{
			return this.green;
		}
		set
		{
			this.green = value;
		}
	}
	internal byte Blue
	{
		get
		{
			return this.blue;
		}
		set
		{
			this.blue = value;
		}
	}
}
/// <summary>
/// Uses a 40-byte layout: eight 32-bit integers at offsets 0 to 28, two 16-bit values at 32 and 34,
/// and four flag bytes at 36 to 39.
/// </summary>
internal class ShapeRecord3 : BinaryRecord
{
	internal const int TypeCode = 1001;
	private int sizeWidth;
	private int sizeHeight;
	private int marginWidth;
	private int marginHeight;
	private int boundsWidth;
	private int boundsHeight;
	private int rotation;
	private int opacity;
	private short weight;
	private short mode;
	private bool isLocked;
	private bool isVisible;
	private bool isHidden;
	private bool isSelected;
	internal ShapeRecord3()
	{
		this.RecordType = 1001;
	}
	internal ShapeRecord3(object owner, int recordType, int offset, int length, byte[] data) : base(owner, recordType, offset, length, data)
	{
	}
	protected override void __n5feceb66ffc86f38d952786c(byte[] buffer, int offset, int length)
	{
		this.sizeWidth = EndianBinaryCodec.ReadInt32At(buffer, offset);
		this.sizeHeight = EndianBinaryCodec.ReadInt32At(buffer, offset + 4);
		this.marginWidth = EndianBinaryCodec.ReadInt32At(buffer, offset + 8);
		this.marginHeight = EndianBinaryCodec.ReadInt32At(buffer, offset + 12);
		this.boundsWidth = EndianBinaryCodec.ReadInt32At(buffer, offset + 16);
		this.boundsHeight = EndianBinaryCodec.ReadInt32At(buffer, offset + 20);
		this.rotation = EndianBinaryCodec.ReadInt32At(buffer, offset + 24);
		this.opacity = EndianBinaryCodec.ReadInt32At(buffer, offset + 28);
		this.weight = EndianBinaryCodec.ReadInt16At(buffer, offset + 32);
		this.mode = EndianBinaryCodec.ReadInt16At(buffer, offset + 34);
		// A flag is true only when its byte is exactly 1. A byte of 2 reads as false and is
		// written back as 0.
		this.isLocked = (EndianBinaryCodec.ReadUnsignedByteAt(buffer, offset + 36) == 1);
		this.isVisible = (EndianBinaryCodec.ReadUnsignedByteAt(buffer, offset + 37) == 1);
		this.isHidden = (EndianBinaryCodec.ReadUnsignedByteAt(buffer, offset + 38) == 1);
		this.isSelected = (EndianBinaryCodec.ReadUnsignedByteAt(buffer, offset + 39) == 1);
	}
	/// <summary>
	/// Uses the same offsets as the parse, so parsing and then writing reproduces the 40 bytes,
	/// except flag bytes other than 0 or 1.
	/// </summary>
	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		EndianBinaryCodec.WriteInt32At(buffer, offset, this.sizeWidth);
		EndianBinaryCodec.WriteInt32At(buffer, 4 + offset, this.sizeHeight);
		EndianBinaryCodec.WriteInt32At(buffer, 8 + offset, this.marginWidth);
		EndianBinaryCodec.WriteInt32At(buffer, 12 + offset, this.marginHeight);
		EndianBinaryCodec.WriteInt32At(buffer, 16 + offset, this.boundsWidth);
		EndianBinaryCodec.WriteInt32At(buffer, 20 + offset, this.boundsHeight);
		EndianBinaryCodec.WriteInt32At(buffer, 24 + offset, this.rotation);
		EndianBinaryCodec.WriteInt32At(buffer, 28 + offset, this.opacity);
		EndianBinaryCodec.WriteInt16At(buffer, 32 + offset, this.weight);
		EndianBinaryCodec.WriteInt16At(buffer, 34 + offset, this.mode);
		buffer[36 + offset] = (this.isLocked ? (byte)1 : (byte)0);
		buffer[37 + offset] = (this.isVisible ? (byte)1 : (byte)0);
		buffer[38 + offset] = (this.isHidden ? (byte)1 : (byte)0);
		buffer[39 + offset] = (this.isSelected ? (byte)1 : (byte)0);
		return this.__n4e07408562bedb8b60ce05c1();
	}
	internal override int __n4e07408562bedb8b60ce05c1()
	{
		return 40;
	}
	/// <summary>
	/// Size is a struct, so the getter returns a copy. Changing Width on the result leaves the
	/// record unchanged; assign a whole new Size instead.
	/// </summary>
	internal System.Drawing.Size Size
	{
		get
		{
			return new System.Drawing.Size(this.sizeWidth, this.sizeHeight);
		}
		set
		{
			this.sizeWidth = value.Width;
			this.sizeHeight = value.Height;
		}
	}
	internal System.Drawing.Size Margin
	{
		get
		{
			return new System.Drawing.Size(this.marginWidth, this.marginHeight);
		}
		set
		{
			this.marginWidth = value.Width;
			this.marginHeight = value.Height;
		}
	}
	internal System.Drawing.Size Bounds
	{
		get
		{
			return new System.Drawing.Size(this.boundsWidth, this.boundsHeight);
		}
		set
		{
			this.boundsWidth = value.Width;
			this.boundsHeight = value.Height;
		}
	}
	internal int Rotation
	{
		get
		{
			return this.rotation;
		}
		set
		{
			this.rotation = value;
		}
	}
	internal int Opacity
	{
		get
		{
			return this.opacity;
		}
		set
		{
			this.opacity = value;
		}
	}
	internal short Weight
	{
		get
		{
			return this.weight;
		}
		set
		{
			this.weight = value;
		}
	}
	/// <summary>
	/// Stored as a short. The setter narrows the enum value to 16 bits, so only values in that
	/// range round-trip.
	/// </summary>
	internal ShadowType Mode
	{
		get
		{
			return (ShadowType) this.mode;
		}
		set
		{
			this.mode = (short) value;
		}
	}
	internal bool IsLocked
	{
		get
		{
			return this.isLocked;
		}
		set
		{
			this.isLocked = value;
		}
	}
	internal bool IsVisible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}
	internal bool IsHidden
	{
		get
		{
			return this.isHidden;
		}
		set
		{
			this.isHidden = value;
		}
	}
	internal bool IsSelected
	{
		get
		{
			return this.isSelected;
		}
		set
		{
			this.isSelected = value;
		}
	}
	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 1001;
	}
}
/// <summary>
/// Carries no payload fields, only type code 61757. The parameterless constructor sets RecordType,
/// and the data constructor passes everything to RecordBase.
/// </summary>
internal class ClientMarkerRecord : RecordBase
{
	internal const int TypeCode = 61757;
	internal ClientMarkerRecord()
	{
		this.RecordType = 61757;
	}
	internal ClientMarkerRecord(object owner, int recordType, int offset, int length, byte[] data) : base(owner, recordType, offset, length, data)
	{
	}
	internal override int n5feceb66ffc86f38d952786c()
	{
		return 61757;
	}
}
internal class ColumnBinder : PropertyTracker
{
	private static readonly string[] columnNames;
	internal ColumnBinder()
	{
	}
	/// <summary>
	/// Passes the shared static name array and one string to the inherited cqh, reusing the same
	/// array instance on every call.
	/// </summary>
	internal void BindColumns(ElementNode node)
	{
		this.cqh(node, ColumnBinder.columnNames, Spire.Presentation.Collections.AnimationEffectCollection.b("", 6));
	}

	/// <summary>
	/// Fills the array before the first BindColumns call can read it.
	/// </summary>
	static ColumnBinder()
	{
		ColumnBinder.columnNames = new string[]
		{
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 11),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 11),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 11)
		};
	}
}
