/*
 * Positions and draws the content of one sheet area, with metafile output for embedded shapes.
 * Object and text positions are measured from the origin in ᜊ and ᜉ by adding each row or column
 * size, times 72 and a scale from ᜑ, for every row or column between the area's start and the
 * item. Before each draw call, DrawObjects and DrawTextRuns write the computed offsets into fields
 * of ᜈ, so those fields hold per-item state. The font helpers copy a run's font, change the copy's
 * name and then assign the copy back.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace MellaRio.Core.Converter.Exporting.EMF
{
	internal class EmfPageRenderer : __n208eb1d30645b263f7582b5b
	{
		/// <summary>
		/// Returns area unchanged and draws in two passes: first the items of xmi that anf.ᜀ
		/// accepts, then the shapes anchored inside the area.
		/// </summary>
		private sprḩ DrawObjects(sprḩ area, bool force)
		{
			double num = 0.0;
			double num2 = 0.0;
			if (this.xmi != null)
			{
				IEnumerator enumerator = this.xmi.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						kc current = (kc)enumerator.Current;
						if (!anf.ᜀ(current, area, this.ᜤ))
						{
							continue;
						}
						this.ᜈ.ᜑ = null;
						if (!current.ᜂ().enw())
						{
							continue;
						}
						num = this.ᜊ;
						num2 = this.ᜉ;
						// Example: area starts at row 2 and the item is at row 5, so the sizes of
						// rows 2, 3 and 4 are added to the vertical offset.
						for (int i = area.sbm; i < current.ᜌ(); i++)
						{
							num2 += this.xmn.ᜇ(i) * 72.0 * (double)this.ᜑ[1];
						}
						// An item above the area gets a negative offset. For row 0 with area start
						// 2, rows 1 and 0 are subtracted.
						if (current.ᜌ() < area.sbm)
						{
							for (int j = area.sbm - 1; j >= current.ᜌ(); j--)
							{
								num2 -= this.xmn.ᜇ(j) * 72.0 * (double)this.ᜑ[1];
							}
						}
						this.ᜈ.wkk = (float)num2;
						for (int k = area.ᜁ; k < current.ᜃ(); k++)
						{
							num += this.xmn.ova(k) * 72.0 * (double)this.ᜑ[0];
						}
						if (current.ᜃ() < area.ᜁ)
						{
							for (int l = area.ᜁ - 1; l >= current.ᜃ(); l--)
							{
								num -= this.xmn.ova(l) * 72.0 * (double)this.ᜑ[0];
							}
						}
						this.ᜈ.wkj = (float)num;
						if (force)
						{
							this.ᜂ(current, force);
						}
						else if (!current.glo)
						{
							// The bounds are inclusive, hence the +1. Columns 3 to 5 give a width
							// of 3.
							Rectangle rectangle3 = new Rectangle(current.ᜃ(), current.ᜌ(), current.ᜆ() - current.ᜃ() + 1, current.ᜎ() - current.ᜌ() + 1);
							Rectangle rectangle4 = new Rectangle(area.ᜁ, area.sbm, area.ᜃ - area.ᜁ + 1, area.ᜂ - area.sbm + 1);
							if (rectangle4.IntersectsWith(rectangle3))
							{
								this.ᜂ(current, force);
								current.glo = true;
							}
						}
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			if (this.xly.gwy() == null || this.xly.gwy().Count <= 0)
			{
				return area;
			}
			for (int m = 0; m < this.xly.gwy().Count; m++)
			{
				ajp ajp = this.xly.gwy().ᜀ(m);
				sprᮉ shapes = ajp.ᜎ();
				// Only shapes whose owner's gwm matches xly.gwm() are placed.
				if (shapes.ᜁ().gwm() != this.xly.gwm())
				{
					continue;
				}
				for (int n = 0; n < shapes.Count; n++)
				{
					axe axe = shapes.ᜀ(n);
					// A shape is placed only if its anchor row and column fall inside the area's
					// inclusive bounds.
					if (axe.ᜃ() < area.sbm || axe.ᜃ() > area.ᜂ || axe.ᜀ() < area.ᜁ || axe.ᜀ() > area.ᜃ)
					{
						continue;
					}
					num = this.ᜊ;
					num2 = this.ᜉ;
					for (int num8 = area.sbm; num8 < axe.ᜃ(); num8++)
					{
						num2 += this.xmn.ᜇ(num8) * 72.0 * (double)this.ᜑ[1];
					}
					for (int num5 = area.ᜁ; num5 < axe.ᜀ(); num5++)
					{
						num += this.xmn.ova(num5) * 72.0 * (double)this.ᜑ[0];
					}
					// The picture takes the size of the single anchor column and row.
					float width = (float)(this.xmn.ova(axe.ᜀ()) * 72.0 * (double)this.ᜑ[0]);
					float height = (float)(this.xmn.ᜇ(axe.ᜃ()) * 72.0 * (double)this.ᜑ[1]);
					new __na6b56a06ba5d4baa73ebcea9();
					ConverterSetting converterSetting = new ConverterSetting();
					converterSetting.ImageFormat = ImageFormat.Emf;
					MemoryStream memoryStream = new MemoryStream();
					// The shape is exported as EMF into a memory stream, which is wrapped as a
					// picture at the computed point.
					axe.ᜀ(memoryStream, converterSetting);
					__n85de65b048458852bc9d8207 picture = __n85de65b048458852bc9d8207.ᜀ(new PointF((float)num, (float)num2), new SizeF(width, height), memoryStream);
					this.ᜈ.ᜀ((sprᱍ)picture);
				}
			}
			return area;
		}

		private void DrawTextRuns(int startRow, int endRow, int startColumn, int endColumn, int pageIndex)
		{
			this.ᜈ.wkc = this;
			ArrayList runs = this.ᜀ(startRow, endRow, startColumn, endColumn, pageIndex);
			IEnumerator enumerator = runs.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					sprᱤ sprᱤ = (sprᱤ)enumerator.Current;
					float num = this.ᜊ;
					float num2 = 0f;
					int num3 = sprᱤ.ᜊ();
					// A negative vgc means the run spans leftward. Column 5 with vgm 3 starts at
					// column 3, clamped to 0.
					if (sprᱤ.vgc < 0)
					{
						num3 = sprᱤ.ᜊ() - (sprᱤ.vgm() - 1);
						if (num3 < 0)
						{
							num3 = 0;
						}
					}
					for (int i = startColumn; i < num3; i++)
					{
						num2 += (float)this.xmn.ova(i) * 72f * (float)this.ᜑ[0];
					}
					this.ᜈ.wki = 0f;
					this.ᜈ.wkl = 0;
					// wki accumulates the scaled width of the run's span, and wkl accumulates the
					// xmn.ᜑ values over that span. Indexes stop at 16383.
					if (sprᱤ.vgc <= 0)
					{
						for (int j = num3; j <= sprᱤ.ᜊ() && j <= 16383; j++)
						{
							float num4 = (float)this.xmn.ova(j) * 72f * (float)this.ᜑ[0];
							this.ᜈ.wki += num4;
							this.ᜈ.wkl += this.xmn.ᜑ(j);
						}
					}
					else
					{
						int num5 = 0;
						// Each column whose ᜑ value is 0 extends the loop by one. At column 4 with
						// vgm 2, a zero at column 5 makes the loop cover columns 4, 5 and 6.
						for (int k = num3; k < sprᱤ.ᜊ() + sprᱤ.vgm() + num5 && k <= 16383; k++)
						{
							if (this.xmn.ᜑ(k) == 0)
							{
								num5++;
							}
							float num6 = (float)this.xmn.ova(k) * 72f * (float)this.ᜑ[0];
							this.ᜈ.wki += num6;
							this.ᜈ.wkl += this.xmn.ᜑ(k);
						}
					}
					num += num2;
					// The ᜋ offset is added only when startColumn lies beyond xmf.
					if (this.xmf > 0 && startColumn > this.xmf)
					{
						num += (float)this.ᜋ;
					}
					if (this.xly.ᜡ())
					{
						// Mirrors the position inside ifr. With Left 0, Right 500, num 100 and
						// width 50, wkj is 500 - 100 - 50 + 1 = 351.
						this.ᜈ.wkj = this.xma.ifr.Right - (num - this.xma.ifr.Left) - this.ᜈ.wki + 1f;
					}
					else
					{
						this.ᜈ.wkj = num;
					}
					if (EmfPageRenderer.HasVisibleColumns(this.xmn, sprᱤ))
					{
						this.ᜁ(sprᱤ);
					}
					// The key packs the row value shifted 10 bits plus the column value. The first
					// run stored under a key is kept.
					int key = (sprᱤ.ᜇ() << 10) + sprᱤ.ᜊ();
					if (!this.ᜈ.wkw.Contains(key))
					{
						this.ᜈ.wkw[key] = sprᱤ;
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns true when the ᜑ values summed over vgm columns are positive. The sum starts at
		/// the run's column and steps by vgc each time.
		/// </summary>
		private static bool HasVisibleColumns(atw columns, sprᱤ run)
		{
			if (run == null)
			{
				return false;
			}
			if (run.ᜉ())
			{
				return false;
			}
			double num = 0.0;
			int num2 = 0;
			int num3 = run.ᜊ();
			while (num2 < run.vgm())
			{
				num += columns.ᜑ(num3);
				num2++;
				num3 += run.vgc;
			}
			return num > 0.0;
		}

		/// <summary>
		/// For each run whose font can't render its text, tries three names in turn: the book's
		/// default font, then fallbackFontName, then bvt.ᜀ.
		/// </summary>
		public static void ApplyFallbackFonts(ArrayList runs, ash book, string fallbackFontName)
		{
			IEnumerator enumerator = runs.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					yy yy = (yy)enumerator.Current;
					if (yy.ᜁ == null)
					{
						yy.ᜁ = new sprⅪ(book.oku(), null);
					}
					if (bix.ᜀ(yy.ᜁ.ᜃ(), yy.ᜁ.lia(), yy.jhn))
					{
						continue;
					}
					sprⅪ defaultFont = book.okw().ᜤ();
					// The copy leaves the original font object unchanged.
					sprⅪ sprⅪ = new sprⅪ(book.oku(), null);
					sprⅪ.ᜀ(yy.ᜁ);
					if (bix.ᜀ(defaultFont.ᜃ(), yy.ᜁ.lia(), yy.jhn))
					{
						sprⅪ.ᜃ(defaultFont.ᜃ());
					}
					else if (bix.ᜀ(fallbackFontName, yy.ᜁ.lia(), yy.jhn))
					{
						sprⅪ.ᜃ(fallbackFontName);
					}
					else
					{
						sprⅪ.ᜃ(bvt.ᜀ);
					}
					yy.ᜁ = sprⅪ;
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		private void ApplyRunFallbackFonts(sprᱤ cell)
		{
			IEnumerator enumerator = cell.ᜀ().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					yy yy = (yy)enumerator.Current;
					// The text is appended before the empty check, so the text of every run before
					// the first empty one ends up in vfz.
					cell.vfz += yy.jhn;
					if (yy.ᜁ == null)
					{
						yy.ᜁ = new sprⅪ(this.xlz.oku(), null);
					}
					bool flag = false;
					// An empty run ends the whole loop, so the runs after it are neither appended
					// nor checked.
					if (string.IsNullOrEmpty(yy.jhn))
					{
						break;
					}
					// Runs made only of characters up to 0x7F keep their font.
					for (int i = 0; i < yy.jhn.Length; i++)
					{
						if (yy.jhn[i] <= '\u007f')
						{
							continue;
						}
						flag = true;
						break;
					}
					if (!flag)
					{
						continue;
					}
					if (bix.ᜀ(yy.ᜁ.ᜃ(), yy.ᜁ.lia(), yy.jhn))
					{
						continue;
					}
					sprⅪ defaultFont = this.xlz.okw().ᜤ();
					sprⅪ sprⅪ = new sprⅪ(this.xlz.oku(), null);
					sprⅪ.ᜀ(yy.ᜁ);
					if (bix.ᜀ(defaultFont.ᜃ(), yy.ᜁ.lia(), yy.jhn))
					{
						sprⅪ.ᜃ(defaultFont.ᜃ());
					}
					else if (bix.ᜀ(this.ᜯ.ᜃ(), yy.ᜁ.lia(), yy.jhn))
					{
						sprⅪ.ᜃ(this.ᜯ.ᜃ());
					}
					else
					{
						sprⅪ.ᜃ(bvt.ᜀ);
					}
					yy.ᜁ = sprⅪ;
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
	}
}
