/*
 * Turns a flat table of 128-byte directory entries into a tree of named nodes, and back again.
 * Compose takes entry 0 as the root, and ReadStorage and CollectSiblings walk each storage's
 * sibling links to gather its children, recursing into storage-type entries. visitedEntries stops
 * any entry from being read twice during one walk. ExtractStream goes the other way: Flatten
 * rebuilds each container's children into a name-ordered binary tree through BuildTree and
 * InsertNode, the flattened nodes are numbered, and ToEntryBytes encodes each node with its links
 * given as those numbers.
 */
using System;
using System.Collections;
using System.Text;

internal class OleStorageBuilder
{
	private const int EntrySize = 128;

	public const byte UnknownKind = 0;

	public const byte StorageKind = 1;

	public const byte StreamKind = 2;

	public const byte RootKind = 3;

	public const byte ChildKind = 4;

	public const byte FreeKind = 5;

	private ElementContainer root;

	private ChunkProvider provider;

	/// <summary>
	/// Shared by every ReadStorage and CollectSiblings call within one Compose, so an entry reached
	/// from two parents is attached only the first time.
	/// </summary>
	private Hashtable visitedEntries = new Hashtable();

	public void Compose(ChunkProvider chunks)
	{
		provider = chunks;
		CompoundFileHeader header = chunks.GetHeader();
		IIntSource fat = chunks.GetFat();
		BinaryBlob2 directory = new BinaryBlob2((int)header.GetFatSectorCount(), (IntArrayBase)fat, chunks);
		visitedEntries = new Hashtable();
		// The root is marked up front so that a sibling link pointing back to entry 0 does not add
		// it again as a child.
		visitedEntries[0] = true;
		root = (ElementContainer)ReadStorage(ReadEntryBytes(0, directory), directory);
	}

	private NamedTreeNode ReadStorage(byte[] entry, BinaryBlob2 directory)
	{
		ElementContainer container = CreateContainer(entry);
		// The child id (offset 76) names one child, and the sibling links from it reach all the
		// others.
		ArrayList children = CollectSiblings(GetChildId(entry), directory);
		for (int i = 0; i < children.Count; i++)
		{
			byte[] child = (byte[])children[i];
			byte kind = GetEntryType(child);
			// Type bytes matching StorageKind or FreeKind recurse as containers; every other
			// value, including 0, becomes a stream node.
			if (kind == StorageKind || kind == FreeKind)
			{
				container.Add(ReadStorage(child, directory));
			}
			else
			{
				container.Add((NamedTreeNode)CreateStreamEntry(child));
			}
		}
		return container;
	}

	private ElementContainer CreateContainer(byte[] entry)
	{
		ElementContainer container = new ElementContainer();
		container.Name(GetEntryName(entry));
		container.Index(GetStartSector(entry));
		// The start sector is kept as Index and the size as Level, and ToEntryBytes writes them
		// back to the same offsets.
		container.Level(GetSize(entry));
		return container;
	}

	private BinaryBlob2 CreateStreamEntry(byte[] entry)
	{
		BinaryBlob2 stream = new BinaryBlob2(GetSize(entry));
		stream.Index(GetStartSector(entry));
		stream.Name(GetEntryName(entry));
		stream.Level(GetSize(entry));
		return stream;
	}

	/// <summary>
	/// Clears old links first, because an earlier Flatten may have linked these nodes. The first
	/// list item becomes the root whatever its name. An empty list gives null, so FirstChild is
	/// then written as -1.
	/// </summary>
	private NamedTreeNode BuildTree(ArrayList nodes)
	{
		if (nodes.Count == 0)
		{
			return null;
		}
		for (int i = 0; i < nodes.Count; i++)
		{
			NamedTreeNode node = (NamedTreeNode)nodes[i];
			node.FirstChild(null);
			node.NextSibling(null);
			node.PreviousSibling(null);
		}
		NamedTreeNode first = (NamedTreeNode)nodes[0];
		for (int i = 1; i < nodes.Count; i++)
		{
			InsertNode(first, (NamedTreeNode)nodes[i]);
		}
		return first;
	}

	/// <summary>
	/// Goes through Flatten, so it also rewrites every container's child links.
	/// </summary>
	public ArrayList GetEntries()
	{
		return Flatten(root);
	}

	public void ResetState()
	{
	}

	public BinaryBlob2 ExtractStream()
	{
		// The root's type byte at offset 66 becomes 5, the same value as FreeKind.
		root.Priority((short)5);
		ArrayList entries = Flatten(root);
		for (int i = 0; i < entries.Count; i++)
		{
			NamedTreeNode node = (NamedTreeNode)entries[i];
			// Orders must be set before any node is encoded, because ToEntryBytes writes links as
			// the linked node's order; the root gets 0.
			node.Order(i);
		}
		BinaryBlob2 result = new BinaryBlob2();
		for (int i = 0; i < entries.Count; i++)
		{
			result.Append(ToEntryBytes((NamedTreeNode)entries[i]));
		}
		return result;
	}

	private byte[] ToEntryBytes(NamedTreeNode node)
	{
		byte[] array = new byte[128];
		string text;
		// Keeping at most 31 characters caps the name at 62 bytes, so it ends before the length
		// byte at offset 64.
		if (node.Name().Length > 31)
		{
			text = node.Name().Substring(0, 31);
		}
		else
		{
			text = node.Name();
		}
		UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
		byte[] bytes = unicodeEncoding.GetBytes(text);
		Array.Copy(bytes, 0, array, 0, bytes.Length);
		// The length includes a two-byte terminator: "Root" is 8 bytes, so 10 is stored, and the
		// zeroed array supplies the terminator.
		array[64] = (byte)(bytes.Length + 2);
		array[65] = 0;
		array[66] = (byte)node.Priority();
		// A missing link is all ones, which reads back as -1, and CollectSiblings treats that as
		// no link.
		if (node.NextSibling() == null)
		{
			array[68] = byte.MaxValue;
			array[69] = byte.MaxValue;
			array[70] = byte.MaxValue;
			array[71] = byte.MaxValue;
		}
		else
		{
			array[68] = (byte)(node.NextSibling().Order() & 0xFF);
			array[69] = (byte)((node.NextSibling().Order() >> 8) & 0xFF);
			array[70] = (byte)((node.NextSibling().Order() >> 16) & 0xFF);
			array[71] = (byte)((node.NextSibling().Order() >> 24) & 0xFF);
		}
		if (node.PreviousSibling() == null)
		{
			array[72] = byte.MaxValue;
			array[73] = byte.MaxValue;
			array[74] = byte.MaxValue;
			array[75] = byte.MaxValue;
		}
		else
		{
			array[72] = (byte)(node.PreviousSibling().Order() & 0xFF);
			array[73] = (byte)((node.PreviousSibling().Order() >> 8) & 0xFF);
			array[74] = (byte)((node.PreviousSibling().Order() >> 16) & 0xFF);
			array[75] = (byte)((node.PreviousSibling().Order() >> 24) & 0xFF);
		}
		if (node.FirstChild() == null)
		{
			array[76] = byte.MaxValue;
			array[77] = byte.MaxValue;
			array[78] = byte.MaxValue;
			array[79] = byte.MaxValue;
		}
		else
		{
			array[76] = (byte)(node.FirstChild().Order() & 0xFF);
			array[77] = (byte)((node.FirstChild().Order() >> 8) & 0xFF);
			array[78] = (byte)((node.FirstChild().Order() >> 16) & 0xFF);
			array[79] = (byte)((node.FirstChild().Order() >> 24) & 0xFF);
		}
		// Index and Level are written low byte first at the offsets GetStartSector and GetSize
		// read.
		array[116] = (byte)(node.Index() & 0xFF);
		array[117] = (byte)((node.Index() >> 8) & 0xFF);
		array[118] = (byte)((node.Index() >> 16) & 0xFF);
		array[119] = (byte)((node.Index() >> 24) & 0xFF);
		array[120] = (byte)(node.Level() & 0xFF);
		array[121] = (byte)((node.Level() >> 8) & 0xFF);
		array[122] = (byte)((node.Level() >> 16) & 0xFF);
		array[123] = (byte)((node.Level() >> 24) & 0xFF);
		return array;
	}

	/// <summary>
	/// Lists the container, then its items in GetItems order, expanding sub-containers in place: a
	/// root holding A, S(B) and C gives root, A, S, B, C. It also sets each container's FirstChild
	/// to its rebuilt tree root.
	/// </summary>
	private ArrayList Flatten(ElementContainer container)
	{
		ArrayList result = new ArrayList();
		ArrayList items = container.GetItems();
		NamedTreeNode first = BuildTree(items);
		container.FirstChild(first);
		result.Add(container);
		for (int i = 0; i < items.Count; i++)
		{
			NamedTreeNode item = (NamedTreeNode)items[i];
			if (!(item is ElementContainer))
			{
				result.Add(item);
			}
			else
			{
				result.AddRange(Flatten((ElementContainer)item));
			}
		}
		return result;
	}

	private ArrayList CollectSiblings(int id, BinaryBlob2 directory)
	{
		ArrayList arrayList = new ArrayList(1);
		if (id < 0)
		{
			return arrayList;
		}
		// Uses an explicit stack instead of recursion; right is pushed before left, so the left
		// branch comes off the stack first.
		Stack pending = new Stack();
		pending.Push(id);
		while (pending.Count > 0)
		{
			int current = (int)pending.Pop();
			// Skipping negative and already-seen ids stops cyclic or shared links from looping or
			// adding duplicates.
			if (current < 0 || visitedEntries.ContainsKey(current))
			{
				continue;
			}
			visitedEntries[current] = true;
			byte[] entry = ReadEntryBytes(current, directory);
			arrayList.Add(entry);
			int left = GetLeftSiblingId(entry);
			int right = GetRightSiblingId(entry);
			if (right > -1)
			{
				pending.Push(right);
			}
			if (left > -1)
			{
				pending.Push(left);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Returns the root entry's start-sector field (offset 116) through Index, and leaves the
	/// stored root untouched.
	/// </summary>
	public int GetStreamSize(ChunkProvider chunks)
	{
		CompoundFileHeader header = chunks.GetHeader();
		IIntSource fat = chunks.GetFat();
		BinaryBlob2 directory = new BinaryBlob2((int)header.GetFatSectorCount(), (IntArrayBase)fat, chunks);
		ElementContainer container = CreateContainer(ReadEntryBytes(0, directory));
		return container.Index();
	}

	/// <summary>
	/// A node that compares lower than the parent goes to NextSibling (offset 68), and any other
	/// node, equal names included, goes to PreviousSibling. Nothing rebalances the tree, so input
	/// sorted by name makes one long chain and deep recursion.
	/// </summary>
	private void InsertNode(NamedTreeNode parent, NamedTreeNode node)
	{
		if (parent.CompareName(node) > 0)
		{
			if (parent.NextSibling() == null)
			{
				parent.NextSibling(node);
				return;
			}
			InsertNode(parent.NextSibling(), node);
			return;
		}
		if (parent.PreviousSibling() == null)
		{
			parent.PreviousSibling(node);
			return;
		}
		InsertNode(parent.PreviousSibling(), node);
	}

	private byte GetEntryType(byte[] entry)
	{
		return entry[66];
	}

	private int GetLeftSiblingId(byte[] entry)
	{
		// Offset 68 is the slot ToEntryBytes fills from NextSibling.
		return EndianBinaryCodec.ReadInt32At(entry, 68);
	}

	private int GetRightSiblingId(byte[] entry)
	{
		return EndianBinaryCodec.ReadInt32At(entry, 72);
	}

	private int GetChildId(byte[] entry)
	{
		return EndianBinaryCodec.ReadInt32At(entry, 76);
	}

	private int GetStartSector(byte[] entry)
	{
		return EndianBinaryCodec.ReadInt32At(entry, 116);
	}

	private int GetSize(byte[] entry)
	{
		return EndianBinaryCodec.ReadInt32At(entry, 120);
	}

	private string GetEntryName(byte[] entry)
	{
		int length = entry[64];
		UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
		// Subtracts the two-byte terminator counted in the length byte: 10 gives 8 bytes, which is
		// 4 characters.
		return unicodeEncoding.GetString(entry, 0, length - 2);
	}

	public ElementContainer GetRoot()
	{
		return root;
	}

	public void SetRoot(ElementContainer container)
	{
		root = container;
	}

	private byte[] ReadEntryBytes(int id, BinaryBlob2 directory)
	{
		byte[] entry = new byte[EntrySize];
		byte[] data = directory.GetData();
		// The product is taken as long so a large id cannot overflow past the check. Id 3 needs
		// bytes 384 to 511, so data must hold at least 512 bytes.
		if (id < 0 || (long)id * EntrySize + EntrySize > data.Length)
		{
			throw new ArgumentOutOfRangeException("id");
		}
		Array.Copy(data, id * EntrySize, entry, 0, EntrySize);
		return entry;
	}
}
