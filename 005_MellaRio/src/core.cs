/*
 * Turns one sheet's pictures, cell styles, chart sheets and cell ranges into a result object of
 * type __ne091590ee55907f97b31bcfa, most of it collected in ᜈ.wlu. The public entry ᜄ chooses ᜀ or
 * ᜃ. Both copy the settings in xnt into fields, then render a chart sheet through RenderChartSheet
 * or build a sprḩ range and call this.ᜀ with the stored offset. DrawPicture measures a picture
 * from the scale factors in ᜑ and hands the stream to RenderCroppedPicture or
 * RenderUncroppedPicture. Regions whose key is found in ᜟ are stored in ᜢ and ᜠ and added to
 * ᜈ.wlu.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal partial class spr᩺ : __n208eb1d30645b263f7582b5b
{
	/// <summary>
	/// Loads the image twice. The first load only reports the image's own size, and the second load
	/// uses that size. The whole image is then mapped onto A_2: for example, a 200-wide image drawn
	/// into a 100-wide A_2 gives num2 = 0.5 and an x offset of A_2.X.
	/// </summary>
	private __ne091590ee55907f97b31bcfa RenderUncroppedPicture(kg A_0, System.IO.Stream A_1, System.Drawing.RectangleF A_2)
	{
		RectangleF rectangleF = default(RectangleF);
		__n3f3c72983a43705a0e9944a5 image = __n3f3c72983a43705a0e9944a5.ᜀ(new PointF(0f, 0f), new SizeF((float)A_0.ᜂ().ᜬ(), (float)A_0.ᜂ().ᝁ()), A_1);
		SizeF sizeF = new SizeF((float)image.ᜌ().ᜅ(), (float)image.ᜌ().ᜃ());
		// The first load has consumed the stream, so without this rewind the second load would
		// start reading at the end.
		A_1.Position = 0L;
		image = __n3f3c72983a43705a0e9944a5.ᜀ(new PointF(0f, 0f), sizeF, A_1);
		__ne091590ee55907f97b31bcfa result = new __ne091590ee55907f97b31bcfa();
		int num = 0;
		// An image with near-zero area returns the empty result before anything is added to it.
		if (image.ᜌ().ᜁ() * image.ᜌ().ᜎ() < 0.0001)
		{
			return result;
		}
		((__n208eb1d30645b263f7582b5b)result).ᜁ(image);
		float x = 0f;
		float y = 0f;
		float width = (float)image.ᜊ().Width;
		float height = (float)image.ᜊ().Height;
		rectangleF = new RectangleF(x - 0.5f, y - 0.5f, width + 1f, height + 1f);
		result.ᜀ(new sprⲗ());
		float num2 = 1f;
		float num3 = 1f;
		num2 = A_2.Width / width;
		num3 = A_2.Height / height;
		result.ᜀ().ᜀ(-x * num2 + A_2.X, -y * num3 + A_2.Y);
		result.ᜀ().ᜁ(num2, num3);
		if (A_0.ᜂ().ᝎ() == null)
		{
			return result;
		}
		// When the key is found in ᜟ, the region covers A_2 and is recorded in ᜢ, ᜠ and ᜈ.wlu. Its
		// name includes the picture's hash code, which makes it distinct per picture.
		if (ᜟ != null && ᜟ.ContainsKey(A_0.ᜂ().ᝎ()))
		{
			abp value = (abp)ᜟ[A_0.ᜂ().ᝎ()];
			ᜢ[A_0] = value;
			__n9f61bdee1d399cacfbb9d5cb value2 = new __n9f61bdee1d399cacfbb9d5cb(new RectangleF(A_2.X, A_2.Y, A_2.Width, A_2.Height), $"{MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)}{A_0.GetHashCode()}");
			ᜠ[A_0] = value2;
			((__n208eb1d30645b263f7582b5b)ᜈ.wlu).ᜁ(value2);
		}
		else
		{
			image.ᜀ(new __n9f61bdee1d399cacfbb9d5cb(rectangleF, A_0.ᜂ().ᝎ().ᜃ()));
		}
		return result;
	}

	/// <summary>
	/// The crop values are fractions of the image size taken off each edge. For example, width 400
	/// with left 0.1 and right 0.2 gives x = 40 and width = 280. With A_2.Width 140, num2 = 0.5 and
	/// the x offset is A_2.X - 20, so the cropped left edge lands on A_2.X.
	/// </summary>
	private __ne091590ee55907f97b31bcfa RenderCroppedPicture(kg A_0, System.IO.Stream A_1, System.Drawing.RectangleF A_2)
	{
		RectangleF t = default(RectangleF);
		__n3f3c72983a43705a0e9944a5 image = __n3f3c72983a43705a0e9944a5.ᜀ(new PointF(0f, 0f), new SizeF((float)A_0.ᜂ().ᜬ(), (float)A_0.ᜂ().ᝁ()), A_1);
		SizeF sizeF = new SizeF((float)image.ᜌ().ᜅ(), (float)image.ᜌ().ᜃ());
		A_1.Position = 0L;
		image = __n3f3c72983a43705a0e9944a5.ᜀ(new PointF(0f, 0f), sizeF, A_1);
		__ne091590ee55907f97b31bcfa result = new __ne091590ee55907f97b31bcfa();
		int num = 3;
		if (image.ᜌ().ᜁ() * image.ᜌ().ᜎ() < 0.0001)
		{
			return result;
		}
		((__n208eb1d30645b263f7582b5b)result).ᜁ(image);
		sprᢎ crop = A_0.ᜂ().ᜡ();
		double left = crop.ᜂ();
		double right = crop.ᜄ();
		double top = crop.ᜃ();
		double bottom = crop.ᜁ();
		float x = (float)((double)image.ᜊ().Width * left);
		float y = (float)((double)image.ᜊ().Height * top);
		float width = (float)((double)image.ᜊ().Width * (1.0 - left - right));
		float height = (float)((double)image.ᜊ().Height * (1.0 - top - bottom));
		t = new RectangleF(x - 0.5f, y - 0.5f, width + 1f, height + 1f);
		result.ᜀ(new sprᶀ(t));
		result.ᜀ(new sprⲗ());
		float num2 = 1f;
		float num3 = 1f;
		num2 = A_2.Width / width;
		num3 = A_2.Height / height;
		result.ᜀ().ᜀ(-x * num2 + A_2.X, -y * num3 + A_2.Y);
		result.ᜀ().ᜁ(num2, num3);
		if (A_0.ᜂ().ᝎ() == null)
		{
			return result;
		}
		if (ᜟ != null && ᜟ.ContainsKey(A_0.ᜂ().ᝎ()))
		{
			abp value = (abp)ᜟ[A_0.ᜂ().ᝎ()];
			ᜢ[A_0] = value;
			__n9f61bdee1d399cacfbb9d5cb value2 = new __n9f61bdee1d399cacfbb9d5cb(new RectangleF(A_2.X, A_2.Y, A_2.Width, A_2.Height), $"{MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)}{A_0.GetHashCode()}");
			ᜠ[A_0] = value2;
			((__n208eb1d30645b263f7582b5b)ᜈ.wlu).ᜁ(value2);
		}
		else
		{
			image.ᜀ(new __n9f61bdee1d399cacfbb9d5cb(t, A_0.ᜂ().ᝎ().ᜃ()));
		}
		return result;
	}

	private void DrawPicture(kg A_0, bool A_1)
	{
		ᜈ.wmu = (float)A_0.ᜊ() * (float)ᜑ[0];
		ᜈ.wmv = (float)A_0.ᜅ() * (float)ᜑ[1];
		ᜈ.wma = (float)A_0.ᜏ() * (float)ᜑ[1];
		ᜈ.wmb = (float)A_0.ᜀ() * (float)ᜑ[0];
		try
		{
			MemoryStream memoryStream = ᜀ(A_0);
			memoryStream.Seek(0L, SeekOrigin.Begin);
			if (memoryStream.Length <= 0)
			{
				return;
			}
			// A zero width or height skips rendering.
			if (ᜈ.wma * ᜈ.wmb == 0f)
			{
				return;
			}
			RectangleF rectangle = new RectangleF(ᜈ.wmc + ᜈ.wmu, ᜈ.wmd + ᜈ.wmv, ᜈ.wmb, ᜈ.wma);
			__ne091590ee55907f97b31bcfa result = null;
			// Only pictures whose ᜁ() equals rq.ᜅ take the uncropped path.
			if (A_0.ᜁ() != rq.ᜅ)
			{
				result = RenderCroppedPicture(A_0, memoryStream, rectangle);
			}
			else
			{
				result = RenderUncroppedPicture(A_0, memoryStream, rectangle);
			}
			// When ᜈ.ᜯ or A_1 is set, ᜀ gets null; otherwise it gets the same rectangle the
			// picture was drawn into.
			if (ᜈ.ᜯ || A_1)
			{
				result.ᜀ((__n030d291baa8f2b439b34b498)null);
			}
			else
			{
				result.ᜀ(new __n030d291baa8f2b439b34b498(new RectangleF(ᜈ.wmc + ᜈ.wmu, ᜈ.wmd + ᜈ.wmv, ᜈ.wmb, ᜈ.wma)));
			}
			ᜈ.ᜀ(result);
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Returns the position, counting from 0, of the first item whose ᜀ matches the cell's owner
	/// id. The match also needs A_1.ᜊ() within item.ᜁ.ᜁ..ᜃ and A_1.ᜇ() within item.ᜁ.sde..ᜂ, with
	/// both bounds inclusive. For example, a match on the third item returns 2.
	/// </summary>
	private static int FindMergedAreaIndex(ArrayList A_0, sprᱡ A_1)
	{
		int index = -1;
		foreach (ul item in A_0)
		{
			index++;
			if (!(item.ᜀ != A_1.via().kdx().owl().ᜩ()) && !(A_1.ᜊ() > item.ᜁ.ᜃ) && !(A_1.ᜇ() > item.ᜁ.ᜂ) && !(A_1.ᜇ() < item.ᜁ.sde) && !(A_1.ᜊ() < item.ᜁ.ᜁ))
			{
				return index;
			}
		}
		return 0;
	}

	/// <summary>
	/// Writes the cell's height (scaled by ᜑ[1]) and other values into ᜈ fields.
	/// </summary>
	private void ApplyCellStyle(sprᱡ A_0)
	{
		int num = 13;
		ᜈ.wma = (float)A_0.ᜁ(xnr, A_0.ᜇ(), xnt.ᜄ, A_0.vic()) * (float)ᜑ[1];
		ᜈ.wmf = A_0.ᜀ(xnr, A_0.ᜇ(), xnt.ᜄ, A_0.vic());
		ᜈ.wml = A_0.vhz();
		ᜈ.wmk = A_0.ᜑ().ᜬ();
		bool wmj;
		// wmj is true when xnr.ᝇ().ᜐ() is true, false when ᜰ is null, and ᜰ.ᜋ otherwise.
		if (xnr.ᝇ().ᜐ())
		{
			wmj = true;
		}
		else if (ᜰ == null)
		{
			wmj = false;
		}
		else
		{
			wmj = ᜰ.ᜋ;
		}
		ᜈ.wmj = wmj;
		bfo fill = A_0.ᜑ();
		// A null fill returns before wmi and wmm are written, so they keep their earlier values.
		if (fill == null)
		{
			return;
		}
		Color wmi = amz.ᜀ(fill);
		if (A_0.ᜡ() != null)
		{
			if (ᜟ != null && ᜟ.ContainsKey(A_0.ᜡ()))
			{
				abp value = (abp)ᜟ[A_0.ᜡ()];
				// A_0.via() is created first because it is the key used in ᜢ and ᜠ below.
				if (A_0.via() == null)
				{
					A_0.ᜀ(xog.ᜄ(A_0.ᜇ(), A_0.ᜊ(), false));
				}
				ᜢ[A_0.via()] = value;
				RectangleF rectangle = new RectangleF(ᜈ.wmc, ᜈ.wmd, ᜈ.wmb, ᜈ.wma);
				__n9f61bdee1d399cacfbb9d5cb value2 = new __n9f61bdee1d399cacfbb9d5cb(rectangle, $"{MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)}{A_0.via().kdx().owl().gyc()}{MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)}{A_0.via().kdy()}{MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)}{A_0.via().ᜧ()}");
				ᜠ[A_0.via()] = value2;
				((__n208eb1d30645b263f7582b5b)ᜈ.wlu).ᜁ(value2);
			}
			else
			{
				int linkKind = A_0.ᜡ().ᜀ(xns.omn());
				// For any other key, only kinds 0 and 1 set ᜈ.ᜥ and ᜈ.ᜦ.
				if (linkKind == 0 || linkKind == 1)
				{
					ᜈ.ᜥ = true;
					ᜈ.ᜦ = A_0.ᜡ().ᜃ();
				}
			}
		}
		ᜈ.wmi = wmi;
		// wmm is written only when srn() is not 255.
		if (fill.srn() != 255)
		{
			ᜈ.wmm = fill.srn();
		}
	}

	/// <summary>
	/// Scales the first chart uniformly to fit the page. For example, with ᜬ[0] = 612 and side
	/// margins summing to 1, the space is 540; a 1080-wide chart gives 0.5. The smaller of the
	/// width and height ratios is used, which keeps the aspect ratio.
	/// </summary>
	private void RenderChartSheet(lp A_0)
	{
		ᜈ.wlu = new __ne091590ee55907f97b31bcfa();
		xk chart = xnr.gxo().ᜂ(0);
		aew pageSetup = xnr.gxo().ᜂ(0).ᜋ();
		ᜈ.ᜟ = xnr.gxf();
		ᜈ.ᜇ();
		ᜈ.ᜄ();
		float scale = 1f;
		ᜈ.ᜑ = null;
		ᜈ.wmu = 0f;
		ᜈ.wmv = 0f;
		ᜈ.ᜫ = ᜑ;
		float width = (float)(chart.jfq().ᜬ() * ᜑ[0]);
		float height = (float)(chart.jfq().ᝁ() * ᜑ[1]);
		scale = (float)Math.Min((ᜬ[0] - (pageSetup.kwg() + pageSetup.ᜎ()) * 72.0) / width, (ᜬ[1] - (pageSetup.ᜈ() + pageSetup.kwj()) * 72.0) / height);
		ᜈ.wmb = width * scale;
		ᜈ.wma = height * scale;
		xnt.ᜉ = ᜬ[0];
		xnt.ᜊ = ᜬ[1];
		// The chart is written to the stream only for a non-zero area, and passed on only if the
		// stream is non-empty. ᜈ.ᜌ and ᜈ.ᜁ still run in every case.
		if (ᜈ.wma * ᜈ.wmb != 0f)
		{
			MemoryStream memoryStream = new MemoryStream();
			chart.ᜀ(memoryStream, ᜱ.ᜆ);
			memoryStream.Seek(0L, SeekOrigin.Begin);
			if (memoryStream.Length > 0)
			{
				ᜈ.ᜀ(memoryStream);
			}
		}
		ᜈ.ᜌ();
		ᜈ.ᜁ(0f, 0f);
	}

	public __ne091590ee55907f97b31bcfa ᜃ()
	{
		xog = xnr.gxf();
		ul settings = xnt;
		ᜤ = settings.ᜀ;
		xnr = xns.omn().ᜊ(ᜤ);
		ᜑ = settings.ᜂ;
		ᜦ = settings.ᜁ.sde;
		ᜧ = settings.ᜁ.ᜂ;
		ᜨ = settings.ᜁ.ᜁ;
		ᜪ = settings.ᜁ.sde;
		ᜌ = settings.ᜇ;
		ᜍ = settings.ᜈ;
		ᜎ = settings.ᜉ;
		ᜏ = settings.ᜊ;
		xnw = settings.ᜎ;
		xnx = settings.ᜏ;
		xny = settings.ᜐ;
		xnz = settings.ᜑ;
		xob = settings.ihg;
		xnv = settings.ᜍ;
		float top = 0f;
		float left = 0f;
		top = settings.ihh.Y;
		left = settings.ihh.X;
		if (xnr.ᝏ() == sprẟ.ᜂ)
		{
			// If chart-sheet rendering throws, control falls through to the ordinary range
			// rendering below.
			try
			{
				RenderChartSheet(xnr);
				return ᜈ.wlu;
			}
			catch
			{
			}
		}
		sprḩ sprḩ = new sprḩ(ᜦ, ᜨ, ᜧ, settings.ᜁ.ᜃ);
		this.ᜀ(sprḩ, left, top);
		return ᜈ.wlu;
	}

	/// <summary>
	/// Unlike ᜃ, ᜨ and ᜪ keep the smaller of the setting and their current value. The sprḩ,
	/// however, is built from settings.ᜁ.ᜁ directly.
	/// </summary>
	public __ne091590ee55907f97b31bcfa ᜀ()
	{
		xog = xnr.gxf();
		ul settings = xnt;
		ᜤ = settings.ᜀ;
		xnr = xns.omn().ᜊ(ᜤ);
		ᜑ = settings.ᜂ;
		ᜦ = settings.ᜁ.sde;
		ᜧ = settings.ᜁ.ᜂ;
		ᜨ = Math.Min(settings.ᜁ.ᜁ, ᜨ);
		ᜪ = Math.Min(settings.ᜁ.sde, ᜪ);
		ᜌ = settings.ᜇ;
		ᜍ = settings.ᜈ;
		ᜎ = settings.ᜉ;
		ᜏ = settings.ᜊ;
		xnw = settings.ᜎ;
		xnx = settings.ᜏ;
		xny = settings.ᜐ;
		xnz = settings.ᜑ;
		xob = settings.ihg;
		xnv = settings.ᜍ;
		ᜦ = settings.ᜁ.sde;
		ᜧ = settings.ᜁ.ᜂ;
		float top = 0f;
		float left = 0f;
		top = settings.ihh.Y;
		left = settings.ihh.X;
		if (xnr.ᝏ() == sprẟ.ᜂ)
		{
			try
			{
				RenderChartSheet(xnr);
				return ᜈ.wlu;
			}
			catch
			{
			}
		}
		sprḩ sprḩ = new sprḩ(ᜦ, settings.ᜁ.ᜁ, ᜧ, settings.ᜁ.ᜃ);
		this.ᜀ(sprḩ, left, top);
		return ᜈ.wlu;
	}

	/// <summary>
	/// A null or empty kwq() selects ᜀ; any other value selects ᜃ.
	/// </summary>
	public __ne091590ee55907f97b31bcfa ᜄ()
	{
		if (xnr.ᝇ().kwq() == null)
		{
			return this.ᜀ();
		}
		if (xnr.ᝇ().kwq().Length <= 0)
		{
			return this.ᜀ();
		}
		return ᜃ();
	}

	/// <summary>
	/// Starts from a fresh ᜈ.wlu and runs the setup calls on ᜈ before sprḩ renders. The closing
	/// calls follow it, and the filled wlu is returned.
	/// </summary>
	public __ne091590ee55907f97b31bcfa ᜂ()
	{
		ᜈ.wlu = new __ne091590ee55907f97b31bcfa();
		ᜈ.ᜎ();
		ᜈ.ᜂ();
		ᜈ.ᜇ();
		ᜈ.ᜄ();
		xnu = new sprḔ(xns, ᜈ);
		xnu.ᜀ(xnr, ᜆ, ᜇ, xnt);
		ᜈ.ᜈ();
		ᜈ.ᜏ();
		ᜈ.ᜌ();
		return ᜈ.wlu;
	}
}
