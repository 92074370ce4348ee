/*
 * Reads and writes a binary header that holds one or two payload sections, each tagged by a Guid
 * and located by an offset. The constructor parses the fixed fields from a stream and builds a
 * PayloadBlock per section. ToBytes rewrites the header, computing fresh offsets from the block
 * sizes. EnsureSecondary switches a one-section header to two sections on demand. Mode 2 means two
 * sections and governs every optional field and block.
 */
using System;
using System.IO;
using Spire.Presentation.Collections;

internal class PackageHeader
{
	private readonly ushort formatVersion;

	private readonly uint systemId;

	private Guid classId;

	private uint mode;

	private Guid primaryFormatId;

	private Guid secondaryFormatId;

	private PayloadBlock primary;

	private PayloadBlock secondary;

	internal static readonly Guid ModeGuidA;

	internal static readonly Guid ModeGuidB;

	/// <summary>
	/// The stream constructor replaces this default with the value it reads; BuildEmpty writes the
	/// same constant directly.
	/// </summary>
	private readonly ushort byteOrder = 65534;

	public PackageHeader(Stream stream)
	{
		BinaryReader binaryReader = new BinaryReader(stream);
		byteOrder = binaryReader.ReadUInt16();
		formatVersion = binaryReader.ReadUInt16();
		systemId = binaryReader.ReadUInt32();
		classId = new Guid(binaryReader.ReadBytes(16));
		mode = binaryReader.ReadUInt32();
		primaryFormatId = new Guid(binaryReader.ReadBytes(16));
		uint num = binaryReader.ReadUInt32();
		uint num2 = 0u;
		if (mode == 2)
		{
			secondaryFormatId = new Guid(binaryReader.ReadBytes(16));
			num2 = binaryReader.ReadUInt32();
		}
		primary = new PayloadBlock(stream, num, 0);
		if (mode == 2)
		{
			// If the second block fails validation it is logged and dropped and the mode falls
			// back to 1, so ToBytes later writes a one-section header.
			try
			{
				secondary = new PayloadBlock(stream, num2, 1);
			}
			catch (ValidationException ex)
			{
				GraphicsUtils.LogException(ex);
				secondary = null;
				mode = 1u;
			}
		}
	}

	internal byte[] ToBytes()
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		binaryWriter.Write(byteOrder);
		binaryWriter.Write(formatVersion);
		binaryWriter.Write(systemId);
		binaryWriter.Write(classId.ToByteArray());
		binaryWriter.Write(mode);
		binaryWriter.Write(primaryFormatId.ToByteArray());
		// The fixed fields take 2+2+4+16+4+16 = 44 bytes, so the first section starts after its
		// own 4-byte offset field at 48; in mode 2 the second Guid and offset add 20, giving 68.
		uint num = (uint)memoryStream.Position + 4u;
		if (mode == 2)
		{
			num += 20u;
		}
		binaryWriter.Write(num);
		byte[] array = primary.ntt();
		if (mode == 2)
		{
			binaryWriter.Write(secondaryFormatId.ToByteArray());
			// The second section starts right after the first, e.g. 68 plus a 100-byte first block
			// gives 168.
			num += (uint)array.Length;
			binaryWriter.Write(num);
		}
		binaryWriter.Write(array);
		if (mode == 2)
		{
			binaryWriter.Write(secondary.ntt());
		}
		binaryWriter.Close();
		return memoryStream.ToArray();
	}

	internal static byte[] BuildEmpty(Guid formatId)
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		binaryWriter.Write((ushort)65534);
		binaryWriter.Write((ushort)0);
		binaryWriter.Write(131334u);
		binaryWriter.Write(Guid.Empty.ToByteArray());
		binaryWriter.Write(1u);
		binaryWriter.Write(formatId.ToByteArray());
		binaryWriter.Write((uint)(memoryStream.Position + 4));
		PayloadBlock block = new PayloadBlock();
		// Index 2 is removed before index 0 so that index 0 still names the original first entry;
		// the other order would shift the entries and remove a different item.
		block.ntp().RemoveAt(2);
		block.ntp().RemoveAt(0);
		byte[] value = block.ntt();
		binaryWriter.Write(value);
		binaryWriter.Close();
		return memoryStream.ToArray();
	}

	/// <summary>
	/// Changes nothing when a second section exists; otherwise it sets mode 2 and a new empty
	/// block, which ToBytes then writes after the first.
	/// </summary>
	internal PayloadBlock EnsureSecondary()
	{
		if (secondary == null)
		{
			mode = 2u;
			secondaryFormatId = new Guid(AnimationEffectCollection.b("", 7));
			secondary = new PayloadBlock();
		}
		return secondary;
	}

	/// <summary>
	/// ToBytes reads Secondary whenever Mode is 2, so setting 2 here needs Secondary assigned too.
	/// </summary>
	internal uint Mode
	{
		get
		{
			return mode;
		}
		set
		{
			mode = value;
		}
	}

	internal PayloadBlock Primary
	{
		get
		{
			return primary;
		}
		set
		{
			primary = value;
		}
	}

	internal PayloadBlock Secondary
	{
		get
		{
			return secondary;
		}
		set
		{
			secondary = value;
		}
	}

	static PackageHeader()
	{
		ModeGuidA = new Guid(AnimationEffectCollection.b("", 1));
		ModeGuidB = new Guid(AnimationEffectCollection.b("", 1));
	}
}
