/*
 * Renders pictures, cells and sheet areas into drawing groups that are collected on ᜈ.wkb. The two
 * group-building methods decode an image from a stream twice: first at the shape's size to read
 * its naturalSize, then rewound and reloaded at that size. They then optionally crop the image,
 * translate and scale it into the target bounds, and attach a link area. Shape and cell methods
 * fill shared state on ᜈ and register links in ᜢ and ᜠ, keyed by shape or by cell.vgj(). The
 * public entry points reset ᜈ, render, and return ᜈ.wkb.
 */
using System;
using System.IO;
using System.Collections;

internal partial class spr᩺ : __n208eb1d30645b263f7582b5b
{
    private __na6b56a06ba5d4baa73ebcea9 ᜁ(kc shape, System.IO.Stream imageStream, System.Drawing.RectangleF bounds)
	{
		__n85de65b048458852bc9d8207 image = __n85de65b048458852bc9d8207.ᜀ(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)shape.ᜂ().ᜬ(), (float)shape.ᜂ().ᝁ()), imageStream);
		System.Drawing.SizeF naturalSize = new System.Drawing.SizeF((float)image.ᜌ().ᜅ(), (float)image.ᜌ().ᜃ());
		// Rewinding is needed because the first decode consumed the stream; without it the second
		// decode would read from the end.
		imageStream.Position = 0L;
		image = __n85de65b048458852bc9d8207.ᜀ(new System.Drawing.PointF(0f, 0f), naturalSize, imageStream);
		__na6b56a06ba5d4baa73ebcea9 group = new __na6b56a06ba5d4baa73ebcea9();
		// If the product of image.ᜌ().ᜁ() and ᜎ() is below 0.0001, an empty group without the
		// image is returned.
		if (image.ᜌ().ᜁ() * image.ᜌ().ᜎ() < 0.0001)
		{
			return group;
		}
		((__n208eb1d30645b263f7582b5b)group).ᜁ((sprᱍ)image);
		float left = 0f;
		float top = 0f;
		System.Drawing.SizeF widthSize = image.ᜊ();
		float width = (float)widthSize.Width;
		System.Drawing.SizeF heightSize = image.ᜊ();
		float height = (float)heightSize.Height;
		// The rectangle is padded by half a unit on every side, so it is one unit wider and taller
		// than the image.
		System.Drawing.RectangleF imageBounds = new System.Drawing.RectangleF(left - 0.5f, top - 0.5f, width + 1f, height + 1f);
		group.ᜀ(new sprⲘ());
		float scaleX = bounds.Width / width;
		float scaleY = bounds.Height / height;
		// Translation and scale map the image origin onto bounds.X and bounds.Y and stretch its
		// width and height to fill bounds.
		group.ᜀ().ᜀ(-left * scaleX + bounds.X, -top * scaleY + bounds.Y);
		group.ᜀ().ᜁ(scaleX, scaleY);
		if (shape.ᜂ().ᝎ() == null)
		{
			return group;
		}
		// A link known to ᜟ gets its own area covering all of bounds, stored in ᜠ and added to
		// ᜈ.wkb. Any other link is attached to the image with imageBounds.
		if (ᜟ != null && ᜟ.ContainsKey((object)shape.ᜂ().ᝎ()))
		{
			abs link = (abs)ᜟ[(object)shape.ᜂ().ᝎ()];
			ᜢ[(object)shape] = (object)link;
			__n9f61bdee1d399cacfbb9d5cb linkArea = new __n9f61bdee1d399cacfbb9d5cb(new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + shape.GetHashCode());
			ᜠ[(object)shape] = (object)linkArea;
			((__n208eb1d30645b263f7582b5b)ᜈ.wkb).ᜁ((sprᱍ)linkArea);
		}
		else
		{
			image.ᜀ(new __n9f61bdee1d399cacfbb9d5cb(imageBounds, shape.ᜂ().ᝎ().ᜃ()));
		}
		return group;
	}

	private __na6b56a06ba5d4baa73ebcea9 ᜀ(kc shape, System.IO.Stream imageStream, System.Drawing.RectangleF bounds)
	{
		__n85de65b048458852bc9d8207 image = __n85de65b048458852bc9d8207.ᜀ(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)shape.ᜂ().ᜬ(), (float)shape.ᜂ().ᝁ()), imageStream);
		System.Drawing.SizeF naturalSize = new System.Drawing.SizeF((float)image.ᜌ().ᜅ(), (float)image.ᜌ().ᜃ());
		imageStream.Position = 0L;
		image = __n85de65b048458852bc9d8207.ᜀ(new System.Drawing.PointF(0f, 0f), naturalSize, imageStream);
		__na6b56a06ba5d4baa73ebcea9 group = new __na6b56a06ba5d4baa73ebcea9();
		if (image.ᜌ().ᜁ() * image.ᜌ().ᜎ() < 0.0001)
		{
			return group;
		}
		((__n208eb1d30645b263f7582b5b)group).ᜁ((sprᱍ)image);
		sprᢍ crop = shape.ᜂ().ᜡ();
		double cropLeft = crop.ᜂ();
		double cropRight = crop.ᜄ();
		double cropTop = crop.ᜃ();
		double cropBottom = crop.ᜁ();
		System.Drawing.SizeF leftSize = image.ᜊ();
		// Example: width 200, cropLeft 0.1 and cropRight 0.2 give left 20 and width 140. With
		// bounds.Width 70, scaleX is 0.5 and the x translation is bounds.X - 10, so the cropped
		// left edge lands on bounds.X.
		float left = (float)(leftSize.Width * cropLeft);
		System.Drawing.SizeF topSize = image.ᜊ();
		float top = (float)(topSize.Height * cropTop);
		System.Drawing.SizeF widthSize = image.ᜊ();
		float width = (float)(widthSize.Width * (1.0 - cropLeft - cropRight));
		System.Drawing.SizeF heightSize = image.ᜊ();
		float height = (float)(heightSize.Height * (1.0 - cropTop - cropBottom));
		System.Drawing.RectangleF imageBounds = new System.Drawing.RectangleF(left - 0.5f, top - 0.5f, width + 1f, height + 1f);
		// The sprᵿ built from the padded crop rectangle is set before the transform, which this
		// variant adds over the uncropped one.
		group.ᜀ(new sprᵿ(imageBounds));
		group.ᜀ(new sprⲘ());
		float scaleX = bounds.Width / width;
		float scaleY = bounds.Height / height;
		group.ᜀ().ᜀ(-left * scaleX + bounds.X, -top * scaleY + bounds.Y);
		group.ᜀ().ᜁ(scaleX, scaleY);
		if (shape.ᜂ().ᝎ() == null)
		{
			return group;
		}
		if (ᜟ != null && ᜟ.ContainsKey((object)shape.ᜂ().ᝎ()))
		{
			abs link = (abs)ᜟ[(object)shape.ᜂ().ᝎ()];
			ᜢ[(object)shape] = (object)link;
			__n9f61bdee1d399cacfbb9d5cb linkArea = new __n9f61bdee1d399cacfbb9d5cb(new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + shape.GetHashCode());
			ᜠ[(object)shape] = (object)linkArea;
			((__n208eb1d30645b263f7582b5b)ᜈ.wkb).ᜁ((sprᱍ)linkArea);
		}
		else
		{
			image.ᜀ(new __n9f61bdee1d399cacfbb9d5cb(imageBounds, shape.ᜂ().ᝎ().ᜃ()));
		}
		return group;
	}

	private void ᜀ(kc shape, bool unclipped)
	{
		// Values scaled by ᜑ[0] (wlb, wki) feed the x and width of bounds, and values scaled by
		// ᜑ[1] (wlc, wkh) feed the y and height.
		ᜈ.wlb = (float)shape.ᜊ() * (float)ᜑ[0];
		ᜈ.wlc = (float)shape.ᜅ() * (float)ᜑ[1];
		ᜈ.wkh = (float)shape.ᜏ() * (float)ᜑ[1];
		ᜈ.wki = (float)shape.ᜀ() * (float)ᜑ[0];
		// Any exception is swallowed, so a failing picture adds nothing to ᜈ and does not stop the
		// caller.
		try
		{
			System.IO.MemoryStream imageStream = this.ᜀ(shape);
			imageStream.Seek(0L, System.IO.SeekOrigin.Begin);
			// An empty stream or a zero-area bounds returns before any group is built.
			if (imageStream.Length <= 0L)
			{
				return;
			}
			if (ᜈ.wkh * ᜈ.wki == 0f)
			{
				return;
			}
			System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(ᜈ.wkj + ᜈ.wlb, ᜈ.wkk + ᜈ.wlc, ᜈ.wki, ᜈ.wkh);
			__na6b56a06ba5d4baa73ebcea9 group;
			// Shapes whose ᜁ() equals rm.ᜅ use the variant without cropping; all others are
			// cropped.
			if (shape.ᜁ() == rm.ᜅ)
			{
				group = ᜁ(shape, (System.IO.Stream)imageStream, bounds);
			}
			else
			{
				group = this.ᜀ(shape, (System.IO.Stream)imageStream, bounds);
			}
			// While ᜈ.ᜯ is set, or when unclipped is requested, the group gets a null clip.
			// Otherwise it is clipped to the same rectangle as bounds.
			if (ᜈ.ᜯ || unclipped)
			{
				group.ᜀ((__n030d291baa8f2b439b34b498)null);
			}
			else
			{
				group.ᜀ(new __n030d291baa8f2b439b34b498(new System.Drawing.RectangleF(ᜈ.wkj + ᜈ.wlb, ᜈ.wkk + ᜈ.wlc, ᜈ.wki, ᜈ.wkh)));
			}
			ᜈ.ᜀ((sprᱍ)group);
		}
		catch (System.Exception)
		{
		}
	}

	/// <summary>
	/// Returns the zero-based position of the first area whose ᜀ matches the cell's sheet value and
	/// whose ᜁ ranges contain cell.ᜇ() and cell.ᜊ(); for example, a match on the third area gives
	/// 2. It returns 0 when nothing matches.
	/// </summary>
	private static int ᜀ(System.Collections.ArrayList areas, sprᱤ cell)
	{
		int index = -1;
		foreach (ui area in areas)
		{
			index++;
			if (area.ᜀ != cell.vgj().kch().ous().ᜩ())
			{
				continue;
			}
			if (cell.ᜇ() < area.ᜁ.sbm || cell.ᜇ() > area.ᜁ.ᜂ)
			{
				continue;
			}
			if (cell.ᜊ() < area.ᜁ.ᜁ || cell.ᜊ() > area.ᜁ.ᜃ)
			{
				continue;
			}
			return index;
		}
		return 0;
	}

	private void ᜀ(sprᱤ cell)
	{
		ᜈ.wkh = (float)cell.ᜁ(xly, cell.ᜇ(), xma.ᜄ, cell.vgl()) * (float)ᜑ[1];
		ᜈ.wkm = cell.ᜀ(xly, cell.ᜇ(), xma.ᜄ, cell.vgl());
		ᜈ.wks = cell.vgi();
		ᜈ.wkr = cell.ᜑ().ᜬ();
		// wkq is true when xly.ᝇ().ᜐ() holds; otherwise it is false without ᜰ, or ᜰ.ᜋ.
		if (xly.ᝇ().ᜐ())
		{
			ᜈ.wkq = true;
		}
		else if (ᜰ == null)
		{
			ᜈ.wkq = false;
		}
		else
		{
			ᜈ.wkq = ᜰ.ᜋ;
		}
		bfe fill = cell.ᜑ();
		// A null fill returns early, so no link handling happens and wkp and wkt keep their
		// earlier values.
		if (fill == null)
		{
			return;
		}
		System.Drawing.Color fillColor = anf.ᜀ(fill);
		if (cell.ᜡ() != null)
		{
			if (ᜟ != null && ᜟ.ContainsKey((object)cell.ᜡ()))
			{
				abs link = (abs)ᜟ[(object)cell.ᜡ()];
				// A key object is created first, because ᜢ and ᜠ are keyed by cell.vgj().
				if (cell.vgj() == null)
				{
					cell.ᜀ(xmn.ᜄ(cell.ᜇ(), cell.ᜊ(), false));
				}
				ᜢ[(object)cell.vgj()] = (object)link;
				System.Drawing.RectangleF linkBounds = new System.Drawing.RectangleF(ᜈ.wkj, ᜈ.wkk, ᜈ.wki, ᜈ.wkh);
				__n9f61bdee1d399cacfbb9d5cb linkArea = new __n9f61bdee1d399cacfbb9d5cb(linkBounds, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.vgj().kch().ous().gwm() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.vgj().kci() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.vgj().ᜧ());
				ᜠ[(object)cell.vgj()] = (object)linkArea;
				((__n208eb1d30645b263f7582b5b)ᜈ.wkb).ᜁ((sprᱍ)linkArea);
			}
			else
			{
				int linkKind = cell.ᜡ().ᜀ(xlz.oku());
				// Only kinds 0 and 1 set ᜈ.ᜥ and ᜈ.ᜦ; other kinds leave them untouched.
				switch (linkKind)
				{
				case 0:
				case 1:
					ᜈ.ᜥ = true;
					ᜈ.ᜦ = cell.ᜡ().ᜃ();
					break;
				}
			}
		}
		ᜈ.wkp = fillColor;
		// A value of 255 leaves ᜈ.wkt unchanged.
		if (fill.spw() != 255)
		{
			ᜈ.wkt = fill.spw();
		}
	}

	private void ᜀ(lm sheet)
	{
		ᜈ.wkb = new __na6b56a06ba5d4baa73ebcea9();
		xj page = xly.gvy().ᜂ(0);
		afb pageSetup = xly.gvy().ᜂ(0).ᜋ();
		ᜈ.ᜟ = xly.gvp();
		ᜈ.ᜇ();
		ᜈ.ᜄ();
		ᜈ.ᜑ = null;
		ᜈ.wlb = 0f;
		ᜈ.wlc = 0f;
		ᜈ.ᜫ = ᜑ;
		float width = (float)(page.jea().ᜬ() * ᜑ[0]);
		float height = (float)(page.jea().ᝁ() * ᜑ[1]);
		// The scale is the smaller of the two ratios, so the page fits both ways. Example: ᜬ[0]
		// 612 with margins 0.75 + 0.75 gives (612 - 108) / 1008 = 0.5 for a width of 1008.
		float scale = (float)System.Math.Min((ᜬ[0] - (pageSetup.kur() + pageSetup.ᜎ()) * 72d) / width, (ᜬ[1] - (pageSetup.ᜈ() + pageSetup.kuu()) * 72d) / height);
		ᜈ.wki = width * scale;
		ᜈ.wkh = height * scale;
		xma.ᜉ = ᜬ[0];
		xma.ᜊ = ᜬ[1];
		// With zero area the page stream is skipped, but the closing calls on ᜈ still run.
		if (ᜈ.wkh * ᜈ.wki != 0f)
		{
			System.IO.MemoryStream pageStream = new System.IO.MemoryStream();
			page.ᜀ((System.IO.Stream)pageStream, ᜱ.ᜆ);
			pageStream.Seek(0L, System.IO.SeekOrigin.Begin);
			if (pageStream.Length > 0L)
			{
				ᜈ.ᜀ((System.IO.Stream)pageStream);
			}
		}
		ᜈ.ᜌ();
		ᜈ.ᜁ(0f, 0f);
	}

	public __na6b56a06ba5d4baa73ebcea9 ᜃ()
	{
		xmn = xly.gvp();
		ui area = xma;
		ᜤ = area.ᜀ;
		xly = xlz.oku().ᜊ(ᜤ);
		ᜑ = area.ᜂ;
		ᜦ = area.ᜁ.sbm;
		ᜨ = area.ᜁ.ᜁ;
		ᜧ = area.ᜁ.ᜂ;
		ᜪ = area.ᜁ.sbm;
		ᜌ = area.ᜇ;
		ᜍ = area.ᜈ;
		ᜎ = area.ᜉ;
		ᜏ = area.ᜊ;
		xmd = area.ᜎ;
		xme = area.ᜏ;
		xmf = area.ᜐ;
		xmg = area.ᜑ;
		xmi = area.ifq;
		xmc = area.ᜍ;
		float offsetY = area.ifr.Y;
		float offsetX = area.ifr.X;
		// Rendering the sheet as one page is tried first; if it throws, control falls through to
		// rendering the cell range with the area offset.
		if (xly.ᝏ() == sprẟ.ᜂ)
		{
			try
			{
				this.ᜀ(xly);
				return ᜈ.wkb;
			}
			catch
			{
			}
		}
		sprḩ range = new sprḩ(ᜦ, ᜨ, ᜧ, area.ᜁ.ᜃ);
		this.ᜀ(range, offsetX, offsetY);
		return ᜈ.wkb;
	}

	public __na6b56a06ba5d4baa73ebcea9 ᜄ()
	{
		// A non-empty kvb() selects the area-based path; otherwise the parameterless ᜀ() is used.
		if (xly.ᝇ().kvb() != null && xly.ᝇ().kvb().Length > 0)
		{
			return ᜃ();
		}
		return this.ᜀ();
	}

	public __na6b56a06ba5d4baa73ebcea9 ᜂ()
	{
		ᜈ.wkb = new __na6b56a06ba5d4baa73ebcea9();
		ᜈ.ᜎ();
		ᜈ.ᜂ();
		ᜈ.ᜇ();
		ᜈ.ᜄ();
		// A new sprḔ sharing ᜈ draws the area between the reset calls and the closing calls on ᜈ.
		xmb = new sprḔ(xlz, ᜈ);
		xmb.ᜀ(xly, ᜆ, ᜇ, xma);
		ᜈ.ᜈ();
		ᜈ.ᜏ();
		ᜈ.ᜌ();
		return ᜈ.wkb;
	}

	public __na6b56a06ba5d4baa73ebcea9 ᜁ(ref System.Drawing.RectangleF bounds)
	{
		float totalWidth = 0f;
		float totalHeight = 0f;
		__na6b56a06ba5d4baa73ebcea9 result = new __na6b56a06ba5d4baa73ebcea9();
		ᜈ.wkb = result;
		ᜉ = 0f;
		ᜊ = 0f;
		ᜈ.wkj = 0f;
		ᜈ.wkk = 0f;
		// The bounds are zeroed first, so every early return yields an empty group with zero size.
		bounds.Width = 0f;
		bounds.Height = 0f;
		if (xmf < 0 || xmg < 0)
		{
			return result;
		}
		if (xmf >= ᜮ.ᜁ)
		{
			return result;
		}
		for (int column = xmf; column <= xmg; column++)
		{
			// Widths from ova are multiplied by 72 and ᜑ[0]. Heights from ove inside ᜮ use only
			// ᜑ[1], while other rows use ᜇ(row) * 72 * ᜑ[1]; a negative row ends the loop.
			totalWidth += (float)(xly.gvp().ova(column) * 72d * ᜑ[0]);
		}
		for (int row = ᜮ.sbm; row <= ᜮ.ᜂ; row++)
		{
			totalHeight += (float)(xly.gvp().ove(row) * ᜑ[1]);
		}
		for (int row = xmd; row <= xme; row++)
		{
			if (row < 0)
			{
				break;
			}
			if (row < ᜮ.sbm || row > ᜮ.ᜂ)
			{
				totalHeight += (float)(xly.gvp().ᜇ(row) * 72d * ᜑ[1]);
			}
		}
		ᜈ.wkd = ᜮ.sbm;
		ᜈ.wke = System.Math.Min(ᜮ.ᜁ, xmf);
		ᜈ.wkf = ᜮ.ᜂ;
		ᜈ.wkg = System.Math.Max(ᜮ.ᜃ, xmg);
		ᜈ.ᜟ = xly.gvp();
		ᜈ.ᜎ();
		ᜈ.ᜂ();
		ᜈ.ᜇ();
		ᜈ.ᜄ();
		// ᜈ.ᜯ stays true while rendering, so pictures drawn meanwhile are not clipped; it is
		// cleared before returning.
		ᜈ.ᜯ = true;
		ᜉ = 0f;
		ᜊ = 0f;
		ᜈ.ᜫ = ᜑ;
		// Rows outside ᜮ are laid out first, then the rows of ᜮ, with ᜈ.wkk advancing by each
		// row's height.
		for (int row = xmd; row <= xme; row++)
		{
			if (row < 0)
			{
				break;
			}
			if (row >= ᜮ.sbm && row <= ᜮ.ᜂ)
			{
				continue;
			}
			double rowHeight = xly.gvp().ᜇ(row);
			ᜁ(row, ᜮ.sbm, xmf, ᜮ.ᜂ, xmg);
			ᜈ.wkk += (float)(rowHeight * 72d * ᜑ[1]);
		}
		for (int row = ᜮ.sbm; row <= ᜮ.ᜂ; row++)
		{
			double rowHeight = xly.gvp().ᜇ(row);
			ᜁ(row, ᜮ.sbm, xmf, ᜮ.ᜂ, xmg);
			ᜈ.wkk += (float)(rowHeight * 72d * ᜑ[1]);
		}
		for (int column = xmf; column <= xmg; column++)
		{
			ᜱ.ᜄ.Add((object)column);
		}
		bounds.X = 0f;
		bounds.Y = 0f;
		bounds.Width = totalWidth;
		bounds.Height = totalHeight;
		// The range widens the columns to include both ᜮ and xmf..xmg.
		sprḩ range = new sprḩ(ᜈ.wkd, ᜈ.wke, ᜈ.wkf, ᜈ.wkg);
		this.ᜀ(range, true);
		ᜈ.ᜀ(ᜊ, ᜉ, this);
		ᜈ.ᜁ(ᜊ, ᜉ, this);
		ᜈ.ᜈ();
		ᜈ.ᜏ();
		ᜈ.ᜁ(0f, 0f);
		ᜈ.ᜌ();
		ᜈ.ᜯ = false;
		return result;
	}
}
