/*
 * Holds a record of type 61446 made of three integer fields and a list of IntPoint entries, each
 * pairing a key in X with a usage count in Y. OnRead and OnWrite mirror each other in field order,
 * and GetByteLength has to stay in step with what OnWrite emits. Allocate hands out ids in blocks
 * of 1024 per entry, and FillSlots reports the block bases of one key.
 */
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.IO;

using System.Runtime.CompilerServices;

using Spire.Presentation.Collections;

using Spire.Presentation.Diagrams;

using Spire.Presentation.Drawing;

internal partial class EffectTable : RecordBase2
{
	internal EffectTable() : base(61446, 0)
	{
		wik = new ArrayList();
	}
	public override string Describe()
	{
		StringBuilder builder;
		builder = new StringBuilder();
		builder.AppendFormat(AnimationEffectCollection.b("", 4), base.Describe());
		builder.AppendFormat(AnimationEffectCollection.b("", 4), wih, wik.Count, wii, wij);
		{
			int loopTo = (wik.Count) - (1);

			for (int i = 0; (i <= loopTo); i++)
			{
				builder.AppendFormat(AnimationEffectCollection.b("", 4), wik[i].ToString());
			}
		}
		return builder.ToString();
	}
	protected override void OnRead(BinaryReader reader)
	{
		wih = reader.ReadInt32();
		int count;
		// The stored count is one more than the number of entries, and OnWrite adds the one back,
		// so an empty list is written as 1.
		count = (reader.ReadInt32()) - (1);
		wii = reader.ReadInt32();
		wij = reader.ReadInt32();

		{
			for (int i = 0; (i < count); i++)
			{
				wik.Add(new IntPoint(reader));
			}
		}
	}
	protected override void OnWrite(BinaryWriter writer)
	{
		writer.Write(wih);
		writer.Write(wik.Count + 1);
		writer.Write(wii);
		writer.Write(wij);
		int i;

		{
			int loopTo = (wik.Count-1);

			for (i = 0; (i <= loopTo); i++)
			{
				{
					var withBlock = (IntPoint) (wik[i]);
					withBlock.Write(writer);
				}
			}
		}
	}
	internal override int GetByteLength()
	{
		int length;
		// Starts from 24 fixed bytes, then adds each entry's own length.
		length = 24;
		int loopTo = wik.Count - 1;

		{
			for (int i = 0; (i <= loopTo); i++)
			{
				{
					var withBlock = (IntPoint) (wik[i]);
					length = (length) + (withBlock.ByteLength());
				}
			}
		}
		return length;
	}
	internal int GetLeadingValue()
	{
		return wih;
	}
	internal void SetLeadingValue(int value)
	{
		wih = value;
	}
	internal int GetSecondValue()
	{
		return wii;
	}
	internal void SetSecondValue(int value)
	{
		wii = value;
	}
	internal int GetThirdValue()
	{
		return wij;
	}
	internal void SetThirdValue(int value)
	{
		wij = value;
	}
	/// <summary>
	/// Returns 0 for an empty list or when no X is positive.
	/// </summary>
	internal int GetMaxKey()
	{
		int maxZ;
		maxZ = 0;

		{
			int loopTo = wik.Count - 1;

			for (int i = 0; (i <= loopTo); i++)
			{
				{
					var withBlock = (IntPoint) (wik[i]);

					if (withBlock.X > maxZ)
					{
						maxZ = withBlock.X;
					}
				}
			}
		}
		return maxZ;
	}
	/// <summary>
	/// Returns the smallest positive key below the maximum that no entry uses, or the maximum plus
	/// one: X values 1, 2, 4 give 3; 1, 2, 3 give 4; an empty list gives 1.
	/// </summary>
	internal int CountUniqueKeys()
	{
		Hashtable htEle;
		int maxZ;
		maxZ = GetMaxKey();
		htEle = new Hashtable(wik.Count);
		int loopTo = wik.Count - 1;

		{
			for (int i = 0; (i <= loopTo); i++)
			{
				{
					var withBlock = (IntPoint) (wik[i]);

					if (withBlock.X > 0)
					{
						htEle[withBlock.X] = withBlock.X;
					}
				}
			}
		}
		for (int key = 1; key < maxZ; key++)
		{
			if (!htEle.ContainsKey(key))
			{
				return key;
			}
		}
		return maxZ + 1;
	}
	internal ArrayList GetItems()
	{
		return wik;
	}
	/// <summary>
	/// Entry i owns ids (i+1)*1024 through (i+1)*1024+1023. The first entry for splineId with Y
	/// below 1023 returns its base plus Y and then bumps Y, so index 0 with Y 5 yields 1029.
	/// </summary>
	internal int Allocate(int splineId)
	{
		int i;

		{
			for (i = 0; (i <= wik.Count - 1); i++)
			{
				if (((IntPoint) (wik[i])).X != splineId)
				{
					continue;
				}
				{
					var withBlock = (IntPoint) (wik[i]);
					if (withBlock.Y < 1023)
					{
						int idx;
						idx = (i + 1) * 1024 + withBlock.Y;
						withBlock.Y += 1;
						return idx;
					}
				}
			}
		}
		// With no room left, the new entry's base id (Count*1024 after the add) is handed out now,
		// which is why Y starts at 1.
		wik.Add(new IntPoint(splineId, 1));
		return wik.Count * 1024;
	}
	internal void FillSlots(SortedList htEle, int splineId, bool withCount)
	{
		for (int i = 0; (i <= wik.Count - 1); i++)
		{
			IntPoint ele;
			ele = (IntPoint) (wik[i]);

			if (ele.X != splineId)
			{
				continue;
			}
			int key;
			key = (i + 1) * 1024;
			// A key already present is kept, so values already in the SortedList are never
			// overwritten.
			if (htEle.ContainsKey(key))
			{
				continue;
			}
			htEle[key] = withCount ? ele.Y : 0;
		}
	}
}
