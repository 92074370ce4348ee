/*
 * Lays out and draws cell-anchored content for a sheet range, and picks fonts for text runs.
 * Positions are found by summing per-row heights and per-column widths, each scaled by 72 and an
 * axis factor in ᜑ, starting from the origin ᜊ, ᜉ. The results go into fields of ᜈ before each
 * drawing call. Unless drawing is forced, the glw flag keeps a shape from being drawn twice, and
 * embedded items are exported as EMF images. A text run whose font fails biu.ᜀ gets a copied font
 * carrying the first fallback name that passes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class spr᩻ : __nb467d377b5dd617bdccac8a2
{
	private sprḫ ᜀ(sprḫ range, bool force)
	{
		double left = 0.0;
		double top = 0.0;
		if (xmp != null)
		{
			foreach (kb shape in xmp)
			{
				if (!amv.ᜀ(shape, range, ᜤ))
				{
					continue;
				}
				ᜈ.ᜑ = null;
				if (!shape.ᜂ().eoc())
				{
					continue;
				}
				left = ᜊ;
				top = ᜉ;
				// The loop adds the heights of the rows from the range's first row up to the
				// shape's row. A range starting at row 2 with a shape at row 5 adds rows 2, 3 and
				// 4.
				for (int row = range.sbs; row < shape.ᜌ(); row++)
				{
					top += xmu.ᜇ(row) * 72.0 * (double)ᜑ[1];
				}
				// A shape above the range gets a negative offset: with the range at row 2 and the
				// shape at row 0, rows 1 and 0 are subtracted.
				if (shape.ᜌ() < range.sbs)
				{
					for (int row = range.sbs - 1; row >= shape.ᜌ(); row--)
					{
						top -= xmu.ᜇ(row) * 72.0 * (double)ᜑ[1];
					}
				}
				ᜈ.wkr = (float)top;
				for (int column = range.ᜁ; column < shape.ᜃ(); column++)
				{
					left += xmu.ovg(column) * 72.0 * (double)ᜑ[0];
				}
				if (shape.ᜃ() < range.ᜁ)
				{
					for (int column = range.ᜁ - 1; column >= shape.ᜃ(); column--)
					{
						left -= xmu.ovg(column) * 72.0 * (double)ᜑ[0];
					}
				}
				ᜈ.wkq = (float)left;
				// Forced drawing ignores both the glw flag and the intersection test.
				if (force)
				{
					ᜂ(shape, force);
					continue;
				}
				if (shape.glw)
				{
					continue;
				}
				// Rectangles use the column as X and the row as Y with inclusive ends, so columns
				// 3 to 5 give a width of 3.
				Rectangle shapeBounds = new Rectangle(shape.ᜃ(), shape.ᜌ(), shape.ᜆ() - shape.ᜃ() + 1, shape.ᜎ() - shape.ᜌ() + 1);
				Rectangle rangeBounds = new Rectangle(range.ᜁ, range.sbs, range.ᜃ - range.ᜁ + 1, range.ᜂ - range.sbs + 1);
				if (!rangeBounds.IntersectsWith(shapeBounds))
				{
					continue;
				}
				ᜂ(shape, force);
				// Marking the shape stops later non-forced calls from drawing it again.
				shape.glw = true;
			}
		}
		if (xmf.gxg() == null || xmf.gxg().Count <= 0)
		{
			return range;
		}
		for (int i = 0; i < xmf.gxg().Count; i++)
		{
			ajf ajf = xmf.gxg().ᜀ(i);
			sprᮊ sprᮊ = ajf.ᜎ();
			if (sprᮊ.ᜁ().gwu() != xmf.gwu())
			{
				continue;
			}
			for (int j = 0; j < sprᮊ.Count; j++)
			{
				awz item = sprᮊ.ᜀ(j);
				// Only items whose anchor cell lies inside the range, ends included, are exported.
				if (item.ᜃ() < range.sbs || item.ᜃ() > range.ᜂ || item.ᜀ() < range.ᜁ || item.ᜀ() > range.ᜃ)
				{
					continue;
				}
				left = ᜊ;
				top = ᜉ;
				for (int row = range.sbs; row < item.ᜃ(); row++)
				{
					top += xmu.ᜇ(row) * 72.0 * (double)ᜑ[1];
				}
				for (int column = range.ᜁ; column < item.ᜀ(); column++)
				{
					left += xmu.ovg(column) * 72.0 * (double)ᜑ[0];
				}
				// The image takes the anchor cell's own width and height.
				float width = (float)(xmu.ovg(item.ᜀ()) * 72.0 * (double)ᜑ[0]);
				float height = (float)(xmu.ᜇ(item.ᜃ()) * 72.0 * (double)ᜑ[1]);
				new __n35e6670774f1adacf1373d72();
				ConverterSetting setting = new ConverterSetting();
				setting.ImageFormat = ImageFormat.Emf;
				MemoryStream stream = new MemoryStream();
				item.ᜀ(stream, setting);
				__n85de65b048458852bc9d8207 image = __n85de65b048458852bc9d8207.ᜀ(new PointF((float)left, (float)top), new SizeF(width, height), stream);
				ᜈ.ᜀ(image);
			}
		}
		return range;
	}

	private void ᜁ(int param1, int param2, int firstColumn, int param4, int param5)
	{
		ᜈ.wkj = this;
		ArrayList arrayList = ᜀ(param1, param2, firstColumn, param4, param5);
		foreach (sprᱢ item in arrayList)
		{
			float num = (float)ᜊ;
			float num2 = 0f;
			int num3 = item.ᜊ();
			// With a negative vgh the span reaches left from ᜊ(), so the start moves back vgr()-1
			// columns and is clamped at 0. For example, ᜊ()=2 and vgr()=4 give a start of 0.
			if (item.vgh < 0)
			{
				num3 = item.ᜊ() - (item.vgr() - 1);
				if (num3 < 0)
				{
					num3 = 0;
				}
			}
			for (int i = firstColumn; i < num3; i++)
			{
				num2 += (float)xmu.ovg(i) * 72f * (float)ᜑ[0];
			}
			ᜈ.wkp = 0f;
			ᜈ.wks = 0;
			if (item.vgh <= 0)
			{
				for (int k = num3; k <= item.ᜊ() && k <= 16383; k++)
				{
					float num6 = (float)xmu.ovg(k) * 72f * (float)ᜑ[0];
					ᜈ.wkp += num6;
					ᜈ.wks += xmu.ᜑ(k);
				}
			}
			else
			{
				int num4 = 0;
				// Each column where xmu.ᜑ is zero extends the loop by one, so vgr() counts only
				// nonzero columns. The 16383 bound ends the scan.
				for (int j = num3; j < item.ᜊ() + item.vgr() + num4 && j <= 16383; j++)
				{
					if (xmu.ᜑ(j) == 0)
					{
						num4++;
					}
					float num5 = (float)xmu.ovg(j) * 72f * (float)ᜑ[0];
					ᜈ.wkp += num5;
					ᜈ.wks += xmu.ᜑ(j);
				}
			}
			num += num2;
			if (xmm > 0 && firstColumn > xmm)
			{
				num += (float)ᜋ;
			}
			if (xmf.ᜡ())
			{
				// In a mirrored layout, x is reflected within ifz from its right edge, then the
				// span width is subtracted.
				ᜈ.wkq = xmh.ifz.Right - (num - xmh.ifz.Left) - ᜈ.wkp + 1f;
			}
			else
			{
				ᜈ.wkq = num;
			}
			if (ᜀ(xmu, item))
			{
				ᜁ(item);
			}
			// Only the first item for each key is stored. For example, ᜇ()=3 and ᜊ()=5 give key
			// 3077.
			int key = (item.ᜇ() << 10) + item.ᜊ();
			if (!ᜈ.wld.Contains(key))
			{
				ᜈ.wld[key] = item;
			}
		}
	}

	private static bool ᜀ(atq A_0, sprᱢ A_1)
	{
		if (A_1 != null)
		{
			if (A_1.ᜉ())
			{
				return false;
			}
			double a = 0.0;
			int i = 0;
			int num = A_1.ᜊ();
			// The loop steps vgr() times from ᜊ() by vgh. ᜊ()=4, vgr()=3 and vgh=-1 sum columns 4,
			// 3 and 2.
			while (i < A_1.vgr())
			{
				a += A_0.ᜑ(num);
				i++;
				num += A_1.vgh;
			}
			if (a > 0.0)
			{
				return true;
			}
			return false;
		}
		return false;
	}

	public static void ᜀ(ArrayList A_0, asb A_1, string A_2)
	{
		foreach (yr item in A_0)
		{
			if (item.ᜁ == null)
			{
				item.ᜁ = new sprⅭ(A_1.ola(), null);
			}
			// A run whose current font already passes is left unchanged.
			if (biu.ᜀ(item.ᜁ.ᜃ(), item.ᜁ.lig(), item.jhv))
			{
				continue;
			}
			sprⅭ sprⅭ = A_1.olc().ᜤ();
			// The copy is the one changed and assigned, so the run's former font object is not
			// modified.
			sprⅭ sprⅭ2 = new sprⅭ(A_1.ola(), null);
			sprⅭ2.ᜀ(item.ᜁ);
			if (biu.ᜀ(sprⅭ.ᜃ(), item.ᜁ.lig(), item.jhv))
			{
				sprⅭ2.ᜃ(sprⅭ.ᜃ());
			}
			else if (biu.ᜀ(A_2, item.ᜁ.lig(), item.jhv))
			{
				sprⅭ2.ᜃ(A_2);
			}
			else
			{
				sprⅭ2.ᜃ(bvq.ᜀ);
			}
			item.ᜁ = sprⅭ2;
		}
	}

	private void ᜂ(sprᱢ A_0)
	{
		foreach (yr item in A_0.ᜀ())
		{
			bool flag = false;
			// Text is appended before the empty check, so vge gathers every run's text in order.
			A_0.vge += item.jhv;
			if (item.ᜁ == null)
			{
				item.ᜁ = new sprⅭ(xmg.ola(), null);
			}
			// An empty run needs no font check, so it is skipped and later runs are still
			// processed.
			if (string.IsNullOrEmpty(item.jhv))
			{
				continue;
			}
			for (int i = 0; i < item.jhv.Length; i++)
			{
				// A run made only of characters up to 0x7F skips the fallback check.
				if (item.jhv[i] > '\u007f')
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				continue;
			}
			if (biu.ᜀ(item.ᜁ.ᜃ(), item.ᜁ.lig(), item.jhv))
			{
				continue;
			}
			sprⅭ sprⅭ2 = xmg.olc().ᜤ();
			sprⅭ sprⅭ3 = new sprⅭ(xmg.ola(), null);
			sprⅭ3.ᜀ(item.ᜁ);
			if (biu.ᜀ(sprⅭ2.ᜃ(), item.ᜁ.lig(), item.jhv))
			{
				sprⅭ3.ᜃ(sprⅭ2.ᜃ());
			}
			else if (biu.ᜀ(ᜯ.ᜃ(), item.ᜁ.lig(), item.jhv))
			{
				sprⅭ3.ᜃ(ᜯ.ᜃ());
			}
			else
			{
				sprⅭ3.ᜃ(bvq.ᜀ);
			}
			item.ᜁ = sprⅭ3;
		}
	}
}
