/*
 * Picks an icon for a cell by comparing the cell's value with one computed value per owner item.
 * It then loads that icon as a 12-by-12 image from a shared package and places it in the cell
 * bounds. LayoutBars calls FindMatchingIndex, then LoadIcon, and builds the transforms. The
 * package and the image cache are static, so all instances share them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Threading;

internal partial class ImageTableLayout : spr3931
{
	public ImageTableLayout(spr1325 owner, spr3112 style, CellTarget target, spr5817 context)
	{
		int num = 12;
		// The first constructor call creates the shared package and cache.
		if (ImageTableLayout.ajve == null)
		{
			ImageTableLayout.ajve = spr2014.fdj(spr5572.aybd(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)));
			ImageTableLayout.ajvf = new Hashtable();
		}
		this.ajva = owner;
		this.ajvb = style;
		this.ajvc = target;
		this.ajvd = context;
	}

	private CachedImage LoadIcon(spr335 kind, int index)
	{
		// The key joins the kind's text and the index, so each kind and index pair has one cache
		// entry.
		string text = spr2732.gfc(kind) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + index + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		CachedImage result = (CachedImage)ImageTableLayout.ajvf[text];
		Hashtable syncRoot;
		Monitor.Enter(syncRoot = ImageTableLayout.ajvf);
		try
		{
			if (result == null)
			{
				spr444 entry = ImageTableLayout.ajve.ffj(text);
				BinaryReader binaryReader = new BinaryReader(ImageTableLayout.ajve.feq(entry));
				// The buffer is sized from the entry's length, and the whole entry is read into
				// memory before the image is built.
				byte[] array = new byte[(int)entry.fja()];
				binaryReader.Read(array, 0, array.Length);
				MemoryStream stream = new MemoryStream(array);
				// The image is built at the origin at 12 by 12; LayoutBars scales and positions
				// it.
				result = CachedImage.__nad57366865126e55649ecb23(new PointF(0f, 0f), new SizeF(12f, 12f), stream);
				ImageTableLayout.ajvf[text] = result;
			}
		}
		finally
		{
			Monitor.Exit(syncRoot);
		}
		return result;
	}

	private int FindMatchingIndex()
	{
		ArrayList values = new ArrayList();
		try
		{
			foreach (spr469 item in this.ajva.mwo())
			{
				if (item.inq() != null)
				{
					object value = spr3931.__n5feceb66ffc86f38d952786c(this.ajvc, item, this.ajvd, this.ajvb);
					values.Add(value);
				}
			}
			// Scans from the last item down and returns the first index whose value the cell's
			// sfa() passes: >= if ins(), else >. For values 0, 33, 67 and sfa 50, index 2 fails
			// and index 1 is returned. If none pass, the result is 0; seo() of 6 or 7, or any
			// exception, gives -1.
			for (int index = this.ajva.mwo().Count - 1; index >= 0; index--)
			{
				spr469 item = this.ajva.mwo().arkg(index);
				double threshold = (double)values[index];
				if (this.ajvc.seo() == (spr3856)7)
				{
					return -1;
				}
				if (this.ajvc.seo() == (spr3856)6)
				{
					return -1;
				}
				if (item.ins())
				{
					if (this.ajvc.sfa() >= threshold)
					{
						return index;
					}
				}
				else if (this.ajvc.sfa() > threshold)
				{
					return index;
				}
			}
			return 0;
		}
		catch
		{
			return -1;
		}
	}

	public override GraphicsTransform LayoutBars(RectangleF bounds, double[] scales, spr3194 alignment)
	{
		int count = this.ajva.mwo().Count;
		int index = this.FindMatchingIndex();
		if (index == -1)
		{
			return null;
		}
		if (this.ajva.mws())
		{
			// Mirrors the index; with count 3, index 0 becomes 2.
			index = count - 1 - index;
		}
		CachedImage image = null;
		// Unless mwp() is 21, that one kind is used with the matched index; otherwise the item in
		// mwn() supplies kind and index, and kind 20 gives no image.
		if (this.ajva.mwp() != (spr335)21)
		{
			image = this.LoadIcon(this.ajva.mwp(), index);
		}
		else if (this.ajva.mwn().ayfz(index).inc() != (spr335)20)
		{
			image = this.LoadIcon(this.ajva.mwn().ayfz(index).inc(), this.ajva.mwn().ayfz(index).inb());
		}
		else
		{
			image = null;
		}
		GraphicsTransform result = new GraphicsTransform();
		GraphicsTransform content = new GraphicsTransform();
		if (image == null)
		{
			return result;
		}
		((DrawingCanvas)content).__n16dc368a89b428b248548431((DrawingElement)image);
		// The smaller scale keeps the 12-unit icon square.
		float scale = (float)System.Math.Min(scales[0], scales[1]);
		float top = 0f;
		float left = bounds.Left;
		spr3194 align = alignment;
		// For bounds top 0, bottom 40 and scale 1, alignment 1 gives top 14, alignment 9 gives 0,
		// and any other value gives 27.
		if (align == (spr3194)1)
		{
			top = (bounds.Top + bounds.Bottom) / 2f - 6f * scale;
		}
		else if (align != (spr3194)9)
		{
			top = bounds.Bottom - 12f * scale - 1f;
		}
		else
		{
			top = bounds.Top;
		}
		// Centres horizontally unless mwr() is set, which keeps the left edge.
		if (!this.ajva.mwr())
		{
			left = bounds.Left + bounds.Width / 2f - 6f * scale;
		}
		content.__nad57366865126e55649ecb23(new AffineMatrix(scale, 0f, 0f, scale, left, top));
		result.__nad57366865126e55649ecb23(spr1917.__n37834f2f25762f23e1f74a53(bounds));
		((DrawingCanvas)result).__n16dc368a89b428b248548431((DrawingElement)content);
		return result;
	}

	public override bool HasRows()
	{
		// Reports the same flag that keeps the icon left-aligned.
		return this.ajva.mwr();
	}
}
