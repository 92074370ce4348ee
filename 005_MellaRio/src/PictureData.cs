/*
 * Stores a picture record on top of RecordBase, keeping the image bytes as an indexed entry in a
 * shared list and other state as numbered integer and string properties. ItemCount, stored under
 * key 16644, is one more than the entry's index, so zero means no entry. Data, Picture, Format and
 * the size properties all read through LastEntry. Flags, stored under key 262, decides whether
 * SourceLink is returned and whether Picture falls back to a file path or URL.
 */
using System;
using System.IO;
using System.Net;
using System.Drawing;
using System.Drawing.Imaging;

internal class PictureData : RecordBase
{
	/// <summary>
	/// Opacity is kept only in this field and is never written to the record's properties.
	/// </summary>
	private byte opacity = 1;

	internal PictureData(CellList cells)
		: base(cells, RecordKind3.sg, cells)
	{
	}

	internal void CopyFrom(PictureData source, CopyContext context)
	{
		// When the records differ by frt() and context.abdj is false, frw().vfh is cleared after
		// copying; the flag is also passed to the entry lookup.
		bool sameBook = source.frt() == frt();
		if (source.fph != null)
		{
			fph = new ShapeFill2();
			fph.amgp = source.fph.amgp;
			fph.amgq = source.fph.amgq;
			fph.amgr = source.fph.amgr;
		}
		frl(source.fvo());
		frv().avoe(source.frv());
		if (source.frw() != null)
		{
			frw().vfp(source.frw());
		}
		if (!sameBook && !context.abdj)
		{
			frw().vfh = null;
		}
		if (source.LastEntry != null)
		{
			ItemCount = frr().vco().apen().angl(source.LastEntry, source.ItemCount, sameBook);
		}
	}

	public void SetIndexAndLevel(int index, int level)
	{
		// Out-of-range input is ignored without error, leaving the record unchanged.
		if (level < 0 || level > 255)
		{
			return;
		}
		if (index < 0 || index > 65535)
		{
			return;
		}
		fqe(index, 0, level, 0);
	}

	public void UpdateLayout(int offset, int position)
	{
		// The alignment is switched to PresetFormula only while the layout values are written,
		// then restored.
		Alignment previousAlignment = fsp();
		fql(Alignment.PresetFormula);
		frv().avok().fow(0);
		frv().avok().foz(offset);
		int oqs = frv().avok().fpg();
		int[] array = frk(position + 1, 0, oqs);
		frv().avok().fou(array[0]);
		frv().avok().fpd(array[1]);
		fql(previousAlignment);
	}

	internal SheetEntry2 LastEntry
	{
		get
		{
			// With ItemCount 3 the entry at index 2 is returned; zero or negative gives null.
			if (ItemCount < 1)
			{
				return null;
			}
			return frr().vco().apen().angl(ItemCount - 1);
		}
	}

	internal EntryStyle LastEntryStyle
	{
		get
		{
			// Requires ItemCount of at least 1, since LastEntry is used without a null check; the
			// same holds for Width and Height.
			return LastEntry.apfi();
		}
	}

	public int Width
	{
		get
		{
			return LastEntry.apfm();
		}
	}

	public int Height
	{
		get
		{
			return LastEntry.apfd();
		}
	}

	internal int ItemCount
	{
		get
		{
			return frv().avof().azdo(16644, 0);
		}
		set
		{
			frv().avof().azdp(16644, CellValueType.Integer, value);
		}
	}

	public Color Tint
	{
		get
		{
			return fqt().acgf();
		}
		set
		{
			fqt().acgc(value);
		}
	}

	public double Scale
	{
		get
		{
			return fqt().acfz();
		}
		set
		{
			fqt().acgc(value);
		}
	}

	public byte[] Data
	{
		get
		{
			if (ItemCount <= 0)
			{
				return null;
			}
			SheetEntry2 entry = LastEntry;
			return entry.apfb();
		}
		set
		{
			// The old count is reset to zero and passed to frr().vct before new data is added, so
			// a null value just clears the picture.
			if (ItemCount != -1)
			{
				int index = ItemCount;
				ItemCount = 0;
				frr().vct(index);
			}
			if (value == null)
			{
				return;
			}
			MemoryStream memoryStream = new MemoryStream(value);
			// The new entry's index plus one becomes the count, e.g. index 4 gives ItemCount 5.
			ItemCount = frr().vco().apen().angl(memoryStream) + 1;
		}
	}

	public string SourceLink
	{
		get
		{
			// 0xA tests bits 2 and 8, so the link is returned when either the IsHidden or the
			// IsLocked bit is set.
			if ((Flags & 0xA) != 0)
			{
				return frv().avof().azdp(49413);
			}
			return null;
		}
		set
		{
			frv().avof().azdp(49413, CellValueType.String, value);
			// 14 sets bits 2, 4 and 8 and clears bit 1; any stored entry is then passed to apfl
			// and key 16644 removed.
			Flags = 14;
			if (frv().avof().azdt(16644) != null)
			{
				LastEntry.apfl();
				frv().avof().azdn(16644);
			}
		}
	}

	internal int Flags
	{
		get
		{
			return frv().avof().azdo(262, 0);
		}
		set
		{
			frv().avof().azdp(262, CellValueType.Integer, value);
		}
	}

	internal bool IsHidden
	{
		get
		{
			return (Flags & 2) != 0;
		}
	}

	internal bool IsLocked
	{
		get
		{
			return (Flags & 8) != 0;
		}
	}

	internal bool IsEmbedded
	{
		get
		{
			return (Flags & 4) != 0;
		}
	}

	internal bool IsVisible
	{
		get
		{
			return (Flags & 1) != 0;
		}
	}

	internal bool IsEmpty
	{
		get
		{
			return Flags == 0;
		}
	}

	internal Image Picture
	{
		get
		{
			if (Data != null)
			{
				Stream stream = new MemoryStream(Data);
				if (stream.Length != 0L)
				{
					return Image.FromStream(stream);
				}
				return null;
			}
			// Without the IsLocked bit no link is followed.
			if (!IsLocked)
			{
				return null;
			}
			string text = SourceLink;
			// Text without "://" is treated as a local path; otherwise it is downloaded, and any
			// failure returns null.
			if (text.IndexOf("://") < 0)
			{
				if (!File.Exists(text))
				{
					return null;
				}
				return Image.FromFile(text);
			}
			try
			{
				Stream remoteStream = new WebClient().OpenRead(text);
				if (remoteStream == null)
				{
					return null;
				}
				return Image.FromStream(remoteStream);
			}
			catch
			{
				return null;
			}
		}
	}

	internal byte Opacity
	{
		get
		{
			return opacity;
		}
		set
		{
			opacity = value;
		}
	}

	public ImageFormat Format
	{
		get
		{
			SheetEntry2 entry = LastEntry;
			if (entry == null)
			{
				// Bmp is the fallback when there is no entry, no style, or the style's acik() is
				// null.
				return ImageFormat.Bmp;
			}
			if (entry.apfi() == null)
			{
				return ImageFormat.Bmp;
			}
			if (entry.apfi().acik() != null)
			{
				return entry.apfa();
			}
			return ImageFormat.Bmp;
		}
	}

	public double WidthPoints
	{
		get
		{
			return fuu(Width);
		}
	}

	public double HeightPoints
	{
		get
		{
			return fuu(Height);
		}
	}

	public double WidthInPixels
	{
		get
		{
			return fqs(Width);
		}
	}

	public double HeightInPixels
	{
		get
		{
			return fqs(Height);
		}
	}
}
