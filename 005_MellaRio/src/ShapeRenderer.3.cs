/*
 * Draws a small icon for a cell by picking one of several ordered thresholds and mapping the
 * result to an image. The archive and image cache are static and built by the first constructor
 * call, then shared by every instance. ComputeIndex gives a threshold position, DrawShape turns it
 * into an image index, and LoadImage fetches or caches the bitmap. DrawShape then places it inside
 * the cell area.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;
internal class ShapeRenderer : ItemRenderer
{
	private static ArchiveHeader archive;
	private static Hashtable imageCache;
	private RowData rowData;
	private ShapeOwner owner;
	private Cell2 cell;
	private Bounds2 bounds;
	public ShapeRenderer(RowData data, ShapeOwner shapeOwner, Cell2 targetCell, Bounds2 targetBounds)
	{
		if (archive == null)
		{
			string resourceName = StorageUtil.azqq(RecordTableEnumerator.b("", 13));
			archive = ArchiveHeader.gmz(resourceName);
			imageCache = new Hashtable();
		}
		rowData = data;
		owner = shapeOwner;
		cell = targetCell;
		bounds = targetBounds;
	}
	private ChartImage LoadImage(ShapeKind kind, int index)
	{
		// The cache key joins kind and index, so each kind and index pair is decoded from the
		// archive at most once per cache.
		string key = FormulaUtil2.hos(kind) + RecordTableEnumerator.b("", 15) + index + RecordTableEnumerator.b("", 15);
		ChartImage image = (ChartImage)imageCache[key];
		lock (imageCache)
		{
			if (image == null)
			{
				ArchiveEntry entry;
				entry = archive.goz(key);
				BinaryReader binaryReader = new BinaryReader(archive.gog(entry));
				byte[] array = new byte[entry.gsq()];
				binaryReader.Read(array, 0, array.Length);
				MemoryStream memoryStream = new MemoryStream(array);
				// Images are created at a fixed 12 by 12 size, which DrawShape's 6 and 12 offsets
				// depend on.
				image = ChartImage.__n454f63ac30c8322997ef025e(new PointF(0f, 0f), new SizeF(12f, 12f), memoryStream);
				imageCache[key] = image;
			}
		}
		return image;
	}
	/// <summary>
	/// Returns the highest position whose threshold the cell value passes. The test is inclusive
	/// when jzp is true and strict otherwise. Example: thresholds 0, 33, 67 and value 50 fail at 2
	/// and match at 1. Date axes and any exception give -1, and no match gives 0.
	/// </summary>
	private int ComputeIndex()
	{
		ArrayList arraylist = new ArrayList();
		try
		{
			foreach (CellData entry in rowData.ojb())
			{
				if (entry.jzn() != null)
				{
					arraylist.Add(ItemRenderer.__n5feceb66ffc86f38d952786c(cell, entry, bounds, owner));
				}
			}
			int num = rowData.ojb().Count - 1;
			while (num >= 0)
			{
				CellData item = rowData.ojb().aszp(num);
				double num2 = (double)arraylist[num];
				if (cell.tsf() == AxisKind2.Date || cell.tsf() == AxisKind2.DateTime)
				{
					return -1;
				}
				if (item.jzp())
				{
					if (cell.tsq() >= num2)
					{
						return num;
					}
				}
				else
				{
					if (cell.tsq() > num2)
					{
						return num;
					}
				}
				num--;
			}
			return 0;
		}
		catch
		{
			int result = -1;
			return result;
		}
	}
	public override GraphicsSurface DrawShape(RectangleF area, double[] scales, CellAlignment alignment)
	{
		int num = rowData.ojb().Count;
		int num2 = ComputeIndex();
		if (num2 != -1)
		{
			if (rowData.ojf())
			{
				// Reversed order mirrors the position, so with three entries position 0 becomes 2.
				num2 = num - 1 - num2;
			}
			ChartImage image = null;
			if (rowData.ojc() != ShapeKind.Unknown)
			{
				image = LoadImage(rowData.ojc(), num2);
			}
			else
			{
				if (rowData.oja().azvm(num2).jyz() != ShapeKind.NoIcons)
				{
					image = LoadImage(rowData.oja().azvm(num2).jyz(), rowData.oja().azvm(num2).jyy());
				}
			}
			GraphicsSurface surface = new GraphicsSurface();
			GraphicsSurface iconSurface = new GraphicsSurface();
			if (image != null)
			{
				((Container)iconSurface).__n5ef6fdf32513aa7cd11f72be(image);
				float num3 = (float)Math.Min(scales[0], scales[1]);
				float num4 = 0f;
				float num5 = area.Left;
				if (alignment == CellAlignment.Left)
				{
					// Centres the 12-unit icon vertically. Example: top 10, bottom 30 and scale 1
					// put it at 14 to 26.
					num4 = (area.Top + area.Bottom) / 2f - 6f * num3;
				}
				else
				{
					if (alignment != CellAlignment.Top)
					{
						// The icon sits against the bottom edge with one unit of margin.
						num4 = area.Bottom - 12f * num3 - 1f;
					}
					else
					{
						num4 = area.Top;
					}
				}
				if (!rowData.oje())
				{
					num5 = area.Left + area.Width / 2f - 6f * num3;
				}
				iconSurface.__n454f63ac30c8322997ef025e(new AffineTransform(num3, 0f, 0f, num3, num5, num4));
				surface.__n454f63ac30c8322997ef025e(GeometryHelper2.__n1253e9373e781b7500266caa(area));
				((Container)surface).__n5ef6fdf32513aa7cd11f72be(iconSurface);
			}
			// When no image applies, an empty surface is returned, unlike the null returned when
			// no position was found.
			return surface;
		}
		return null;
	}
	public override bool IsVisible()
	{
		return rowData.oje();
	}
}
