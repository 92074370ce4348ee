using System;
using System.Collections;

/// <summary>
/// Keeps an ordered list of PictureShape3 objects whose positions serve as short indexes. IndexOf
/// reuses an existing entry for an equivalent picture, or appends the picture and returns its new
/// index.
/// </summary>
internal class NodeList3
{
	internal ArrayList Nodes;

	public int Count
	{
		get
		{
			return this.Nodes.Count;
		}
	}

	public PictureShape3 this[int index]
	{
		get
		{
			return (PictureShape3)this.Nodes[index];
		}
	}

	internal NodeList3()
	{
		this.Nodes = new ArrayList();
	}

	public short IndexOf(PictureShape3 picture)
	{
		Guid id = picture.imageData.edu();
		for (short i = 0; i < this.Nodes.Count; i++)
		{
			PictureShape3 item = (PictureShape3)this.Nodes[i];
			if (!id.Equals(item.imageData.edu()))
			{
				continue;
			}
			if (picture.imageData.edx() != item.imageData.edx())
			{
				continue;
			}
			if (!object.ReferenceEquals(picture.imageData.edy(), item.imageData.edy()))
			{
				continue;
			}
			if (picture.imageData.edw().Length != item.imageData.edw().Length)
			{
				continue;
			}
			// A nonempty Guid counts as a match once the other fields agree; with Guid.Empty the
			// image bytes must also be equal byte for byte.
			if (!id.Equals(Guid.Empty) || GraphicsUtils.BytesEqual(picture.imageData.edw(), item.imageData.edw()))
			{
				return i;
			}
		}
		// With no match found, IndexOf grows the list and returns the new position.
		return this.Add(picture);
	}

	internal short Add(PictureShape3 picture)
	{
		return (short)this.Nodes.Add(picture);
	}

	internal void Clear()
	{
		this.Nodes.Clear();
	}

	internal void RemoveAt(int index)
	{
		this.Nodes.RemoveAt(index);
	}

	internal void Remove(PictureShape3 picture)
	{
		this.Nodes.Remove(picture);
	}

	public IEnumerator GetEnumerator()
	{
		return this.Nodes.GetEnumerator();
	}
}
