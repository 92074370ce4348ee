/*
 * Keeps records in insertion order, addressed by unsigned index, and treats them as a tree. The
 * search starts at the child of record 0 and walks left-then-right sibling links, with GetChildAt
 * turning invalid links into null. SaveToStream writes every record in order and pads the result.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

partial class RecordCollection2
{
	private ArrayList list = new ArrayList();
	internal Record2 this[uint index]
	{
		get
		{
			return (Record2)list[(int)index];
		}
		set
		{
			list[(int)index] = value;
		}
	}
	internal int Count
	{
		get
		{
			return list.Count;
		}
	}
	internal void Add(Record2 record)
	{
		list.Add(record);
	}
	internal Record2 FindRecord(string name)
	{
		// Record 0 must exist; on an empty list the indexer throws before any search starts.
		Record2 start = GetChildAt(this[0u], this[0u].ChildId);
		return SearchTree(start, name);
	}
	private Record2 SearchTree(Record2 record, string name)
	{
		// The node is tested before its left subtree and then its right, so the first match in
		// that order wins.
		if (record.Name == name)
		{
			return record;
		}
		Record2 left = GetChildAt(record, record.LeftSiblingId);
		Record2 found;
		if (left != null)
		{
			found = SearchTree(left, name);
			if (found != null)
			{
				return found;
			}
		}
		Record2 right = GetChildAt(record, record.RightSiblingId);
		if (right != null)
		{
			found = SearchTree(right, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
	internal Record2 GetChildAt(Record2 record, uint index)
	{
		// uint.MaxValue or an out-of-range index means no link, and a link that points back at the
		// record itself also yields null.
		if (index == uint.MaxValue || index >= list.Count)
		{
			return null;
		}
		if (record == this[index])
		{
			return null;
		}
		return this[index];
	}
	internal MemoryStream SaveToStream()
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(memoryStream, Encoding.Unicode);
		for (uint num = 0u; num < (uint)list.Count; num += 1u)
		{
			this[num].Write(writer);
		}
		Record2 padding = new Record2();
		// Blank records are appended until the length is a multiple of 512, so a stream already
		// 1024 bytes long gets none.
		while (memoryStream.Length % 512L != 0L)
		{
			padding.Write(writer);
		}
		return memoryStream;
	}
}
