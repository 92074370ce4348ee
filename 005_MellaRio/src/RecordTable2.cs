/*
 * Keeps a grid of rows for a BindingContext, where each row is an object array with one slot per
 * column, plus per-column ValueFlags and NullFlags. ResetBuffers sizes the grid from the owner and
 * reads the column flags from each ChartFormat2 in Owner.amel. CollectStrings turns one column
 * into integer indexes into a list of distinct values, which it hands to the format and marks in
 * ValueFlags. WriteBinary then writes each row as a header of those indexes, followed by a buffer
 * holding the row's other values.
 */
using System;
using System.Collections;

internal partial class RecordTable2
{

	internal ArrayList Rows;

	internal bool[] ValueFlags;

	internal bool[] NullFlags;

	internal BindingContext Owner;

	internal RecordTable2(BindingContext A_0)
	{
		Owner = A_0;
	}

	internal RecordTable2(BindingContext A_0, int A_1, int A_2)
	{
		Owner = A_0;
		Rows = new ArrayList(A_1);
		ValueFlags = new bool[A_2];
		int a=0;
		while (true)
		{
			if (a >= A_1)
			{
				break;
			}
			Rows.Add(new object[A_2]);
			a++;
		}
	}

	internal void ResetBuffers()
	{
		int c;
		ChartFormat2 d;
		// The row count is the smaller of the two owner counts, and each row has Owner.amee slots.
		int a = Math.Min(Owner.ameg, Owner.amei);
		Rows = new ArrayList(a);
		for (int b = 0; b < a; b++)
		{
			Rows.Add(new object[Owner.amee]);
		}
		ValueFlags = new bool[Owner.amee];
		NullFlags = new bool[Owner.amee];
		for (c = 0; c < Owner.amel.Count; c++)
		{
			d = (ChartFormat2)Owner.amel[c];
			if (d.aqph())
			{
				continue;
			}
			// Formats past the column count, or whose aqph() returns true, leave their flags
			// false.
			if (c >= ValueFlags.Length)
			{
				continue;
			}
			ValueFlags[c] = d.aqot();
			NullFlags[c] = d.aqov();
		}
	}

	internal void CollectStrings(ChartFormat2 A_0)
	{
		ArrayList c;
		Hashtable d;
		int e=-1;
		int g;
		bool i;
		int l;
		object n;
		PendingWriteState o;
		object s;
		PendingWriteState t;
		int w;
		// Rows at or beyond Owner.ameg get no index, so they keep their original values.
		int[] a = new int[Owner.ameg];
		int b = A_0.aqpr();
		// A column already turned into indexes is left alone, so a second call changes nothing.
		if (ValueFlags[b])
		{
			return;
		}
		c = new ArrayList();
		d = new Hashtable();
		g = 0;
		i = false;
		for (l = 0; l < Rows.Count; l++)
		{
			n = ((object[])Rows[l])[b];
			if (n != null)
			{
				// When amfg sets i, values are matched by their uppercase string, so "a" and "A"
				// share an index.
				n = BindingContext.amfg(n, A_0, out i);
			}
			if (n == null)
			{
				// Every null shares one index, taken when the first null appears. For example,
				// "a", null, "A", null with i set gives 0, 1, 0, 1, and the list has two entries.
				if (e == -1)
				{
					int cr = g;
					g = cr + 1;
					e = cr;
					o = new PendingWriteState();
					o.Value = null;
					c.Add(o);
				}
				if (l < a.Length)
				{
					a[l] = e;
				}
				continue;
			}
			if (i)
			{
				s = d[((string)n).ToUpper()];
			}
			else
			{
				s = d[n];
			}
			if (s != null)
			{
				if (l < a.Length)
				{
					a[l] = (int)s;
				}
				continue;
			}
			if (l < a.Length)
			{
				a[l] = g;
			}
			if (i)
			{
				d.Add(((string)n).ToUpper(), g++);
			}
			else
			{
				d.Add(n, g++);
			}
			t = new PendingWriteState();
			t.Value = n;
			c.Add(t);
		}
		// With 32767 or more entries, the format gets aqph(true) and no list, and the column keeps
		// its raw values.
		if (c.Count >= 32767)
		{
			A_0.aqph(true);
			A_0.aqoe = null;
			return;
		}
		A_0.aqoe = c;
		A_0.aqou(true);
		if (a.Length <= 0)
		{
			return;
		}
		ValueFlags[b] = true;
		for (w = 0; w < Rows.Count; w++)
		{
			if (w >= a.Length)
			{
				continue;
			}
			((object[])Rows[w])[b] = a[w];
		}
	}

	internal int CountFlags()
	{
		int a = 0;
		for (int b = 0; b < ValueFlags.Length; b++)
		{
			if (ValueFlags[b])
			{
				a++;
			}
		}
		return a;
	}

	internal void WriteBinary(ByteSink A_0)
	{
		int c;
		ChartFormat2 d;
		byte[] e;
		byte[] g = null;
		int i = 0;
		int l = 0;
		int a = CountFlags();
		// Indexes take two bytes each if 256 or more columns are indexed, or if any format without
		// aqol has 256 or more entries.
		bool b = a >= 256;
		if (!b)
		{
			for (c = 0; c < Owner.amel.Count; c++)
			{
				d = (ChartFormat2)Owner.amel[c];
				if (d.aqoe == null || d.aqoe.Count < 256 || d.aqol != null)
				{
					continue;
				}
				b = true;
				break;
			}
		}
		if (b)
		{
			// The header is four bytes plus one or two bytes per indexed column. For example,
			// three narrow columns give 7 bytes with e[2] set to 3.
			e = new byte[4 + a * 2];
			Array.Copy(BitConverter.GetBytes((ushort)(a * 2)), 0, e, 2, 2);
		}
		else
		{
			e = new byte[4 + a];
			e[2] = (byte)a;
		}
		e[0] = 200;
		for (int n = 0; n < Rows.Count; n++)
		{
			object[] o = (object[])Rows[n];
			int r;
			TypeCode x;
			int t;
			TypeCode y;
			l = 0;
			i = 0;
			// The first pass sizes the value buffer: 4 bytes per null, 6 per bool, 12 per int,
			// double or DateTime, and 6 plus bbkk per string.
			for (r = 0; r < o.Length; r++)
			{
				if (ValueFlags[r])
				{
					if (o[r] == null)
					{
						continue;
					}
					if (b)
					{
						Array.Copy(BitConverter.GetBytes((ushort)(int)o[r]), 0, e, 4 + i * 2, 2);
					}
					else
					{
						e[4 + i] = (byte)(int)o[r];
					}
					i++;
					continue;
				}
				if (o[r] == null)
				{
					l = l + 4;
					continue;
				}
				x = Type.GetTypeCode(o[r].GetType());
				switch (x)
				{
					case TypeCode.Boolean:
					{
						l = l + 6;
						break;
					}
					case TypeCode.Int32:
					case TypeCode.Double:
					case TypeCode.DateTime:
					{
						l = l + 12;
						break;
					}
					case TypeCode.String:
					{
						l = l + (6 + NameValidator.bbkk((string)o[r]));
						break;
					}
				}
			}
			A_0.abrc(e);
			// The buffer is only reallocated when it is too small, so only its first l bytes are
			// passed on.
			if (g == null || g.Length < l)
			{
				g = new byte[l];
			}
			i = 0;
			for (t = 0; t < o.Length; t++)
			{
				if (ValueFlags[t])
				{
					continue;
				}
				if (o[t] == null)
				{
					// Each aqpi call returns how many bytes it wrote, which moves the offset
					// forward.
					i = i + ChartFormat2.aqpi(g, i);
					continue;
				}
				y = Type.GetTypeCode(o[t].GetType());
				switch (y)
				{
					case TypeCode.Boolean:
					{
						i = i + ChartFormat2.aqpi(g, i, (bool)o[t]);
						break;
					}
					case TypeCode.Int32:
					{
						// Int32 values are written as doubles, which matches the 12 bytes counted
						// for them.
						i = i + ChartFormat2.aqpi(g, i, (double)(int)o[t]);
						break;
					}
					case TypeCode.Double:
					{
						i = i + ChartFormat2.aqpi(g, i, (double)o[t]);
						break;
					}
					case TypeCode.DateTime:
					{
						i = i + ChartFormat2.aqpi(g, i, (DateTime)o[t]);
						break;
					}
					case TypeCode.String:
					{
						i = i + ChartFormat2.aqpi(g, i, (string)o[t]);
						break;
					}
				}
			}
			A_0.abrc(g, l);
		}
	}
}
