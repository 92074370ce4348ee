/*
 * Chooses one branch of a node by comparing a value from the cell with a position computed for
 * each branch, then draws a picture for that branch inside a clipped drawing group.
 * BuildArrowGroup calls FindSelectedIndex and may mirror the index it returns. The index or the
 * node's category picks the category passed to CreateArrowPicture. The resulting 12-by-12 picture
 * is then scaled and offset to the requested vertical placement within the given bounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;

internal class ExpanderArrowRenderer : TreeRendererBase
{
	public ExpanderArrowRenderer(NodeData A_0, DataContext A_1, Cell3 A_2, ArrowTheme A_3)
	{
		if (pcr == null)
		{
			pcs = new Hashtable();
		}
		pcn = A_0;
		pco = A_1;
		pcp = A_2;
		pcq = A_3;
	}

	private Image GetCachedImage(Category2 category)
	{
		Image result = (Image)pcs[category];
		bool lockTaken = false;
		try
		{
			Monitor.Enter(pcs, ref lockTaken);
			if (result == null)
			{
				pcs[category] = result;
			}
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(pcs);
			}
		}
		return result;
	}

	private PictureShape2 CreateArrowPicture(Category2 category, int index)
	{
		GetCachedImage(category);
		Bitmap bitmap = new Bitmap(16, 16);
		MemoryStream memoryStream = new MemoryStream();
		bitmap.Save(memoryStream, ImageFormat.Png);
		return PictureShape2.__nd6d824abba4afde81129c71d(new PointF(0f, 0f), new SizeF(12f, 12f), memoryStream);
	}

	/// <summary>
	/// Walks the branches from last to first, skipping those with no position, and returns the
	/// first index whose position the cell value exceeds (or equals, when ayrt() is true). Under
	/// Distributed or Justify alignment it returns -1 at the first positioned branch. It returns 0
	/// when nothing matches and -1 on any exception. Example: positions 10, 20, 30 with value 25
	/// give index 1.
	/// </summary>
	private int FindSelectedIndex()
	{
		ArrayList arrayList = new ArrayList();
		ArrayList records = new ArrayList();
		try
		{
			foreach (Branch branch in pcn.acpb())
			{
				records.Add(branch);
				if (branch.ayrl() != null)
				{
					arrayList.Add(TreeRendererBase.__n5feceb66ffc86f38d952786c(pcp, branch, pcq, pco));
				}
				else
				{
					arrayList.Add(null);
				}
			}
			// Both lists were filled in step with the branch collection, so this index addresses
			// records and arrayList alike.
			int index = pcn.acpb().Count - 1;
			for (; index >= 0; index--)
			{
				Branch branch = (Branch)records[index];
				if (arrayList[index] == null)
				{
					continue;
				}
				double position = (double)arrayList[index];
				if (pcp.airj() == Align.Distributed)
				{
					return -1;
				}
				if (pcp.airj() == Align.Justify)
				{
					return -1;
				}
				if (branch.ayrt())
				{
					if (pcp.airt() >= position)
					{
						return index;
					}
				}
				else if (pcp.airt() > position)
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

	public override DrawingGroup BuildArrowGroup(RectangleF bounds, double[] scales, ArrowDirection direction)
	{
		int count = pcn.acpb().Count;
		int index = FindSelectedIndex();
		// A result of -1 yields null, not an empty group.
		if (index == -1)
		{
			return null;
		}
		if (!pcn.acpe())
		{
			// When acpe() is false the index is mirrored; with 5 branches, index 1 becomes 3.
			index = count - 1 - index;
		}
		PictureShape2 picture = null;
		if (pcn.acpc() != Category2.None)
		{
			picture = CreateArrowPicture(pcn.acpc(), index);
		}
		else if (pcn.acoy().jko(index).asod() != Category2.Automatic)
		{
			pcn.acoz(pcn.acoy().jko(index).asod());
			picture = CreateArrowPicture(pcn.acpc(), index);
		}
		DrawingGroup group = new DrawingGroup();
		DrawingGroup arrowGroup = new DrawingGroup();
		if (picture == null)
		{
			return group;
		}
		arrowGroup.__nd6d824abba4afde81129c71d(picture);
		// The smaller of the two scales is applied to both axes, so the picture keeps its square
		// shape.
		float scale = (float)Math.Min(scales[0], scales[1]);
		float top = 0f;
		float left = bounds.Left;
		if (direction == ArrowDirection.Middle)
		{
			// Centering subtracts half the scaled 12-unit height (6 * scale); any direction other
			// than Middle or Top keeps the picture one unit above the bottom edge.
			top = (bounds.Top + bounds.Bottom) / 2f - 6f * scale;
		}
		else if (direction != ArrowDirection.Top)
		{
			top = bounds.Bottom - 12f * scale - 1f;
		}
		else
		{
			top = bounds.Top;
		}
		if (!pcn.acpd())
		{
			// When acpd() is false the picture is centered horizontally; otherwise it stays at the
			// left edge.
			left = bounds.Left + bounds.Width / 2f - 6f * scale;
		}
		arrowGroup.__nd6d824abba4afde81129c71d(new TransformMatrix(scale, 0f, 0f, scale, left, top));
		group.__nd6d824abba4afde81129c71d(new ClipRegion(bounds));
		group.__nd6d824abba4afde81129c71d(arrowGroup);
		return group;
	}

	public override bool IsExpandable()
	{
		return pcn.acpd();
	}
}
