/*
 * Draws a worksheet region onto the canvas ᜈ, placing each item by summing row heights and column
 * widths (each times 72 and a factor in ᜑ) from the origin ᜊ/ᜉ. ᜀ(sprḩ, bool) places shapes, then
 * renders group items as EMF images. ᜁ(int, ...) sets each cell's left edge and width on ᜈ before
 * drawing it, then records it in ᜈ.wkt. The other methods change a run's font name when biv.ᜀ
 * rejects it for the run's text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

namespace MellaRio
{
	partial class TablePictureShapeImpl1 : __n4e0ab5482245502371a99386
	{
		/// <summary>
		/// Returns range unchanged; all output goes through ᜈ.
		/// </summary>
		private sprḩ ᜀ(sprḩ range, bool drawAll)
		{
			double left = 0.0;
			double top = 0.0;
			if (xmf != null)
			{
				foreach (ke shape in xmf)
				{
					if (!amu.ᜀ(shape, range, ᜤ))
					{
						continue;
					}
					ᜈ.ᜑ = null;
					if (!shape.ᜂ().enu())
					{
						continue;
					}
					left = ᜊ;
					top = ᜉ;
					// These loops measure from the region's first row to the shape's first row,
					// subtracting when the shape starts above, so top can go negative.
					for (int row = range.sbi; row < shape.ᜌ(); row++)
					{
						top += xmk.ᜇ(row) * 72.0 * ᜑ[1];
					}
					if (shape.ᜌ() < range.sbi)
					{
						for (int row = range.sbi - 1; row >= shape.ᜌ(); row--)
						{
							top -= xmk.ᜇ(row) * 72.0 * ᜑ[1];
						}
					}
					ᜈ.wkh = (float)top;
					for (int column = range.ᜁ; column < shape.ᜃ(); column++)
					{
						left += xmk.ouw(column) * 72.0 * ᜑ[0];
					}
					if (shape.ᜃ() < range.ᜁ)
					{
						for (int column = range.ᜁ - 1; column >= shape.ᜃ(); column--)
						{
							left -= xmk.ouw(column) * 72.0 * ᜑ[0];
						}
					}
					ᜈ.wkg = (float)left;
					// With drawAll every filtered shape is drawn; otherwise glm marks a drawn
					// shape so it appears in only one region.
					if (drawAll)
					{
						ᜂ(shape, drawAll);
						continue;
					}
					if (shape.glm)
					{
						continue;
					}
					// Column is X and row is Y, with inclusive ends: columns 2..4 and rows 5..6
					// give Rectangle(2, 5, 3, 2).
					Rectangle shapeArea = new Rectangle(shape.ᜃ(), shape.ᜌ(), shape.ᜆ() - shape.ᜃ() + 1, shape.ᜎ() - shape.ᜌ() + 1);
					Rectangle pageArea = new Rectangle(range.ᜁ, range.sbi, range.ᜃ - range.ᜁ + 1, range.ᜂ - range.sbi + 1);
					if (!pageArea.IntersectsWith(shapeArea))
					{
						continue;
					}
					ᜂ(shape, drawAll);
					shape.glm = true;
				}
			}
			if (xlv.gww() == null || xlv.gww().Count <= 0)
			{
				return range;
			}
			for (int groupIndex = 0; groupIndex < xlv.gww().Count; groupIndex++)
			{
				aji group = xlv.gww().ᜀ(groupIndex);
				sprᮊ items = group.ᜎ();
				// Only groups whose items report the same gwk value as xlv are drawn.
				if (items.ᜁ().gwk() != xlv.gwk())
				{
					continue;
				}
				for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
				{
					aww item = items.ᜀ(itemIndex);
					// An item is placed only when its anchor cell lies inside the region, and it
					// takes that one cell's size.
					if (item.ᜃ() < range.sbi || item.ᜃ() > range.ᜂ || item.ᜀ() < range.ᜁ || item.ᜀ() > range.ᜃ)
					{
						continue;
					}
					left = ᜊ;
					top = ᜉ;
					for (int row = range.sbi; row < item.ᜃ(); row++)
					{
						top += xmk.ᜇ(row) * 72.0 * ᜑ[1];
					}
					for (int column = range.ᜁ; column < item.ᜀ(); column++)
					{
						left += xmk.ouw(column) * 72.0 * ᜑ[0];
					}
					float width = (float)(xmk.ouw(item.ᜀ()) * 72.0 * ᜑ[0]);
					float height = (float)(xmk.ᜇ(item.ᜃ()) * 72.0 * ᜑ[1]);
					new __nddbe09fb9902709d1e237b9a();
					ConverterSetting setting = new ConverterSetting();
					setting.ImageFormat = ImageFormat.Emf;
					MemoryStream stream = new MemoryStream();
					item.ᜀ(stream, setting);
					__n3f3c72983a43705a0e9944a5 image = __n3f3c72983a43705a0e9944a5.ᜀ(new PointF((float)left, (float)top), new SizeF(width, height), stream);
					ᜈ.ᜀ((__n0cc781a308bada69a0ebce32)image);
				}
			}
			return range;
		}

		private void ᜁ(int index, int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			ᜈ.wjz = this;
			ArrayList cells = this.ᜀ(index, firstRow, firstColumn, lastRow, lastColumn);
			foreach (sprᱢ cell in cells)
			{
				float left = ᜊ;
				float offset = 0f;
				int startColumn = cell.ᜊ();
				// A negative vfx means the span runs leftward from ᜊ, so it starts vgh-1 columns
				// earlier, clamped at 0; ᜊ=5, vgh=3 gives 3.
				if (cell.vfx < 0)
				{
					startColumn = cell.ᜊ() - (cell.vgh() - 1);
					if (startColumn < 0)
					{
						startColumn = 0;
					}
				}
				for (int column = firstColumn; column < startColumn; column++)
				{
					offset += (float)xmk.ouw(column) * 72f * (float)ᜑ[0];
				}
				ᜈ.wkf = 0f;
				ᜈ.wki = 0;
				if (cell.vfx > 0)
				{
					int hidden = 0;
					// Each column whose ᜑ is zero extends the loop by one, up to index 16383.
					for (int column = startColumn; column < cell.ᜊ() + cell.vgh() + hidden && column <= 16383; column++)
					{
						if (xmk.ᜑ(column) == 0)
						{
							hidden++;
						}
						float width = (float)xmk.ouw(column) * 72f * (float)ᜑ[0];
						ᜈ.wkf += width;
						ᜈ.wki += xmk.ᜑ(column);
					}
				}
				else
				{
					// With vfx zero this covers only column ᜊ.
					for (int column = startColumn; column <= cell.ᜊ() && column <= 16383; column++)
					{
						float width = (float)xmk.ouw(column) * 72f * (float)ᜑ[0];
						ᜈ.wkf += width;
						ᜈ.wki += xmk.ᜑ(column);
					}
				}
				left += offset;
				if (xmc > 0 && firstColumn > xmc)
				{
					left += (float)ᜋ;
				}
				// When xlv.ᜡ() is true the cell is mirrored inside xlx.ifp: its offset from the
				// left edge is taken from the right edge, less the width, plus one.
				if (xlv.ᜡ())
				{
					ᜈ.wkg = xlx.ifp.Right - (left - xlx.ifp.Left) - ᜈ.wkf + 1f;
				}
				else
				{
					ᜈ.wkg = left;
				}
				if (ᜀ(xmk, cell))
				{
					ᜁ(cell);
				}
				// Key is row*1024 + column, so row 3, column 7 gives 3079; the first cell stored
				// under a key is kept.
				int key = (cell.ᜇ() << 10) + cell.ᜊ();
				if (!ᜈ.wkt.Contains(key))
				{
					ᜈ.wkt[key] = cell;
				}
			}
		}

		/// <summary>
		/// With vfx zero, column ᜊ is counted vgh times.
		/// </summary>
		private static bool ᜀ(atn columns, sprᱢ cell)
		{
			if (cell == null)
			{
				return false;
			}
			if (cell.ᜉ())
			{
				return false;
			}
			double total = 0.0;
			int column = cell.ᜊ();
			for (int count = 0; count < cell.vgh(); count++)
			{
				total += columns.ᜑ(column);
				column += cell.vfx;
			}
			return total > 0.0;
		}

		/// <summary>
		/// When biv.ᜀ rejects a run's font name, a new font copied from it takes the book default
		/// name, else fallbackFontName, else bvr.ᜀ.
		/// </summary>
		public static void ᜀ(ArrayList runs, asb book, string fallbackFontName)
		{
			foreach (yu item in runs)
			{
				if (item.ᜁ == null)
				{
					item.ᜁ = new sprⅬ(book.okq(), null);
				}
				if (biv.ᜀ(item.ᜁ.ᜃ(), item.ᜁ.lhy(), item.jhl))
				{
					continue;
				}
				sprⅬ defaultFont = book.oks().ᜤ();
				sprⅬ font = new sprⅬ(book.okq(), null);
				font.ᜀ(item.ᜁ);
				if (biv.ᜀ(defaultFont.ᜃ(), item.ᜁ.lhy(), item.jhl))
				{
					font.ᜃ(defaultFont.ᜃ());
				}
				else if (biv.ᜀ(fallbackFontName, item.ᜁ.lhy(), item.jhl))
				{
					font.ᜃ(fallbackFontName);
				}
				else
				{
					font.ᜃ(bvr.ᜀ);
				}
				item.ᜁ = font;
			}
		}

		private void ᜂ(sprᱢ cell)
		{
			foreach (yu item in cell.ᜀ())
			{
				// Text is appended before any check, so skipped runs still add to vfu.
				cell.vfu += item.jhl;
				if (item.ᜁ == null)
				{
					item.ᜁ = new sprⅬ(xlw.okq(), null);
				}
				// A null or empty run ends the method, so later runs are not appended.
				if (string.IsNullOrEmpty(item.jhl))
				{
					return;
				}
				bool hasWideChars = false;
				for (int index = 0; index < item.jhl.Length; index++)
				{
					if (item.jhl[index] > 127)
					{
						hasWideChars = true;
						break;
					}
				}
				// Runs with no character above 127 keep their font.
				if (!hasWideChars)
				{
					continue;
				}
				if (biv.ᜀ(item.ᜁ.ᜃ(), item.ᜁ.lhy(), item.jhl))
				{
					continue;
				}
				sprⅬ defaultFont = xlw.oks().ᜤ();
				sprⅬ font = new sprⅬ(xlw.okq(), null);
				font.ᜀ(item.ᜁ);
				if (biv.ᜀ(defaultFont.ᜃ(), item.ᜁ.lhy(), item.jhl))
				{
					font.ᜃ(defaultFont.ᜃ());
				}
				else if (biv.ᜀ(ᜯ.ᜃ(), item.ᜁ.lhy(), item.jhl))
				{
					font.ᜃ(ᜯ.ᜃ());
				}
				else
				{
					font.ᜃ(bvr.ᜀ);
				}
				item.ᜁ = font;
			}
		}
	}
}
