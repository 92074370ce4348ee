/*
 * Copies a shape's text box formatting into writer objects: border, fill, font and text colour,
 * rotation, text content or runs, and alignment. WriteTextBox is the entry point; it sends border
 * data to WriteBorder and fill data to WriteFill. Both of those can reach WriteFillFormat, which
 * picks a pattern, gradient (WriteColorScale) or picture (WritePictureFill) path. The instance
 * fields isDirty, sheet, factory and context change which values are written and how some are
 * scaled.
 */
using System;
using System.IO;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class DocumentExporter : IDisposable
{
	void WriteTextBox(ShapeTextBox A_0, CellWriter3 A_1, bool A_2)
	{
		string a = null;
		bool b = false;

		GridCell c = null;
		this.WriteBorder(A_0.rkd(), A_1.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e());
		this.WriteFill(A_0.rkf(), A_1.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c());
		// The shape-level font and colour are applied only when rkh is set or rki differs from -1,
		// and the cell-level branch further down can overwrite them.
		if (A_0.rkh() != null || A_0.rki() != -1)
		{
			A_1.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.CreateFont(A_0.__n2c624232cdd221771294dfbb()));
			if (!A_0.__n2c624232cdd221771294dfbb().xpc.gzn())
			{
				System.Drawing.Color g = A_0.__n2c624232cdd221771294dfbb().xqo();
				if (!(g.IsEmpty))
				{
					System.Drawing.Color n = A_0.__n2c624232cdd221771294dfbb().xqo();
					// A non-empty colour with alpha 0 would be invisible, so its RGB is kept and
					// ORed with 0xFF000000 to force alpha 255; e.g. 0x00336699 becomes 0xFF336699.
					if (!(n.A == 0))
					{
						A_1.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(A_0.__n2c624232cdd221771294dfbb().xqo());
					}
					else
					{
						CellFill s = A_1.__n5feceb66ffc86f38d952786c();
						System.Drawing.Color o = A_0.__n2c624232cdd221771294dfbb().xqo();
						s.__n5feceb66ffc86f38d952786c(System.Drawing.Color.FromArgb(o.ToArgb() | -16777216));
					}
				}
			}
		}

		// Both branches write the same two values when rkm is false. The difference is the third
		// value (rjs or rju): with isDirty set it is written even when rkm is true, and otherwise
		// only when rkm is false.
		if (isDirty)
		{
			if (!A_0.rkm())
			{
				A_1.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(A_0.rkw());
				A_1.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(A_0.rky());
			}
			A_1.__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f(A_0.rjs() || A_0.rju());
		}
		else
		{
			if (!A_0.rkm())
			{
				A_1.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(A_0.rkw());
				A_1.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(A_0.rky());
				A_1.__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f(A_0.rjs() || A_0.rju());
			}
		}

		A_1.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(true);
		A_1.__n5feceb66ffc86f38d952786c(A_0.GetRotation());
		// An auto-size shape takes its text from the sheet's first entry, not from BuildText. This
		// happens only when A_2 is true and the sheet has exactly one entry or the amng rule holds
		// for rpc. When A_2 is false and parent is null, no text is written at all.
		if ((A_0.GetIsAutoSize()))
		{
			if (A_2)
			{
				if ((sheet.rpe().Count == 1) || AttributeRules.amng(sheet.rpc()))
				{
					if ((sheet.rpe().aksa(0).auje() != null))
					{
						a = this.ReadCellText(sheet.rpe().aksa(0));
						if (a != null)
						{
							// Text that is found goes to the factory, not to A_1; A_1 only
							// receives the fallback value in the other cases.
							factory.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(a);
						}
						else
						{
							A_1.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 13));
						}
					}
					else
					{
						A_1.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 13));
					}
				}
				else
				{
					A_1.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 13));
				}
			}
			else
			{
				if (A_0.parent != null)
				{
					A_1.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 13));
				}
			}
		}
		else if (A_1.__nd4735e3a265e16eee03f5971() != null)
		{
			A_1.__n5feceb66ffc86f38d952786c(A_0.BuildText());

			// With several cells, WriteRuns decides the result. Only when it returns true, or when
			// there is exactly one cell, are the first cell's font and colour applied to the whole
			// box.
			if (A_0.GetCells() != null)
			{
				b = false;
				if ((A_0.GetCells().Count > 1))
				{
					b = this.WriteRuns(A_0.GetCells(), A_0.BuildText(), (A_1.__nef2d127de37b942baad06145()));
				}
				if ((b || (A_0.GetCells().Count == 1)))
				{
					c = (GridCell)A_0.GetCells()[0];
					A_1.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.CreateFont(c.GetEntry()));
					System.Drawing.Color i = c.GetEntry().xqo();
					if (!(i.IsEmpty))
					{
						System.Drawing.Color l = c.GetEntry().xqo();
						if (!(l.A == 0))
						{
							A_1.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(c.GetEntry().xqo());
						}
						else
						{
							CellFill cr = A_1.__n5feceb66ffc86f38d952786c();
							System.Drawing.Color n = c.GetEntry().xqo();
							cr.__n5feceb66ffc86f38d952786c(System.Drawing.Color.FromArgb(n.ToArgb() | -16777216));
						}
					}
				}
			}
		}
		else
		{
			A_1.__n5feceb66ffc86f38d952786c("");
		}

		A_1.__n5feceb66ffc86f38d952786c(NameResolver.kkf(A_0.GetHorizontalAlign()));
		A_1.__n6b86b273ff34fce19d6b804e(NameResolver.kkf(A_0.GetVerticalAlign()));
	}
	/// <summary>
	/// Builds the style by ORing a flag for each attribute that is set; e.g. bold plus italic gives
	/// Bold | Italic, and any non-zero xqh value adds Underline.
	/// </summary>
	System.Drawing.Font CreateFont(CellData3 A_0)
	{
		System.Drawing.FontStyle a = System.Drawing.FontStyle.Regular;
		if (A_0.xpx())
		{
			a |= System.Drawing.FontStyle.Bold;
		}
		if ((int)A_0.xqh() != 0)
		{
			a |= System.Drawing.FontStyle.Underline;
		}
		if (A_0.xpw())
		{
			a |= System.Drawing.FontStyle.Italic;
		}
		if (A_0.xqa())
		{
			a |= System.Drawing.FontStyle.Strikeout;
		}
		double b = A_0.xqk();
		string c = A_0.xqi();
		System.Drawing.Font d;
		// The Font constructor throws when the family does not support the requested style. The
		// catch asks FontFactory.aqyw for a style through aalq and builds the font again at the
		// same name and size.
		try
		{
			d = new System.Drawing.Font(c, (float)b, a);
		}
		catch (System.Exception)
		{
			CharWidthTable f = FontFactory.aqyw(c, a, false);
			d = new System.Drawing.Font(A_0.xqi(), (float)b, f.aalq());
		}
		return d;
	}
	/// <summary>
	/// Compares only name, size and the four style flags, so fonts that differ in other properties
	/// still count as equal.
	/// </summary>
	bool FontsEqual(System.Drawing.Font A_0, System.Drawing.Font A_1)
	{
		if (A_0.Name != A_1.Name)
		{
			return false;
		}
		if (A_0.Size != A_1.Size)
		{
			return false;
		}
		if (A_0.Bold != A_1.Bold)
		{
			return false;
		}
		if (A_0.Italic != A_1.Italic)
		{
			return false;
		}
		if (A_0.Strikeout != A_1.Strikeout)
		{
			return false;
		}
		if (A_0.Underline != A_1.Underline)
		{
			return false;
		}
		return true;
	}
	void WriteBorder(AttributeNode A_0, BorderWriter A_1)
	{
		System.Drawing.Color a = default(System.Drawing.Color);
		// A null node writes nothing. When arfz is false the node is written as None, and when
		// arga is true as Solid; in both cases no colour or line values follow.
		if (A_0 == null)
		{
			return;
		}
		if (!A_0.arfz())
		{
			A_1.__n5feceb66ffc86f38d952786c(AnchorMode.None);
			return;
		}
		if (A_0.arga())
		{
			A_1.__n5feceb66ffc86f38d952786c(AnchorMode.Solid);
			return;
		}
		A_1.__n5feceb66ffc86f38d952786c(NameResolver.kkf(A_0.arfq()));
		a = A_0.arfh();
		// An empty colour writes true and no colour; otherwise false is written, then the colour
		// adjusted by arfi.
		if (!a.IsEmpty)
		{
			A_1.__n5feceb66ffc86f38d952786c(false);
			A_1.__n5feceb66ffc86f38d952786c(this.AdjustBrightness(A_0.arfh(), A_0.arfi()));
		}
		else
		{
			A_1.__n5feceb66ffc86f38d952786c(true);
		}
		// Without isDirty only two values are written and the rest of the node is skipped.
		if (!isDirty)
		{
			A_1.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(NameResolver.kkf(A_0.arfn()));
			A_1.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((double)NameResolver.kkf(A_0.arfo()));
			return;
		}
		if (A_0.arfs())
		{
			// arfp is scaled by tel/72; e.g. arfp 2 with tel 96 gives 2 * 96 / 72 ≈ 2.67.
			A_1.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(A_0.arfp() * sheet.rov().tel() / 72.0);
		}
		A_1.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(NameResolver.kkf(A_0.arew()));
		A_1.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(NameResolver.kkf(A_0.arex()));
		A_1.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(NameResolver.kkf(A_0.arey()));
		A_1.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(NameResolver.kkf(A_0.arez()));
		A_1.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(NameResolver.kkf(A_0.arfd()));
		A_1.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(NameResolver.kkf(A_0.arfa()));
		A_1.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(NameResolver.kkf(A_0.arff()));
		A_1.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(NameResolver.kkf(A_0.arfe()));
		A_1.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(NameResolver.kkf(A_0.arfb()));
		A_1.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(NameResolver.kkf(A_0.arfg()));
		if (A_0.argc() != null)
		{
			this.WriteFillFormat(A_0.argc(), A_1.__n4e07408562bedb8b60ce05c1());
		}
	}
	void WriteFill(CellFormat7 A_0, FillWriter A_1)
	{
		System.Drawing.Color a = default(System.Drawing.Color);
		System.Drawing.Color b = default(System.Drawing.Color);
		if (A_0 == null)
		{
			return;
		}
		A_1.__n5feceb66ffc86f38d952786c(NameResolver.kkf(A_0.oqx()));
		// The two pattern colours are read only in Pattern mode, and each one is skipped when
		// empty. This leaves the writer's existing colours in place.
		if (A_0.oqx() == BorderStyle8.Pattern)
		{
			a = A_0.oqt();
			if (!a.IsEmpty)
			{
				A_1.__n5feceb66ffc86f38d952786c(this.AdjustBrightness(A_0.oqt(), A_0.ora()));
			}
			b = A_0.oqv();
			if (!b.IsEmpty)
			{
				A_1.__n6b86b273ff34fce19d6b804e(this.AdjustBrightness(A_0.oqv(), A_0.ora()));
			}
		}
		if (A_0.oqq())
		{
			this.WriteFillFormat(A_0.oqz(), A_1);
		}
		A_1.__n5feceb66ffc86f38d952786c(A_0.oqy());
	}
	void WriteFillFormat(FillFormat2 A_0, FillWriter A_1)
	{
		GradientFill2 a = A_1.__nd4735e3a265e16eee03f5971();
		// Modes not listed in the switch return without writing, so the writer keeps its previous
		// state.
		switch (A_0.bbej())
		{
			case FillMode.Pattern:
				A_1.__n5feceb66ffc86f38d952786c(AnchorMode.Pattern);
				System.Drawing.Color b = this.ToOpaque(A_0.bbeh().oqv());
				System.Drawing.Color n = this.ToOpaque(A_0.bbeh().oqt());
				a.__n5feceb66ffc86f38d952786c(b, n, NameResolver.kkf(A_0.bbex()));
				return;
			case FillMode.Gradient:
				A_1.__n5feceb66ffc86f38d952786c(AnchorMode.Gradient);
				this.WriteColorScale(A_0.bbek(), a.__n5feceb66ffc86f38d952786c());
				return;
			case FillMode.Texture:
				A_1.__n5feceb66ffc86f38d952786c(AnchorMode.Picture);
				// The picture bytes are decoded with Image.FromStream, which throws if they are
				// not a readable image. Settings are written through WritePictureFill before the
				// image itself is assigned.
				byte[] c = A_0.bbel().aghm();
				System.IO.MemoryStream d = new System.IO.MemoryStream(c);
				System.Drawing.Image g = System.Drawing.Image.FromStream(d);
				this.WritePictureFill(A_0, A_0.bbel(), a.__n6b86b273ff34fce19d6b804e());
				a.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(g);
				return;
			default:
				return;
		}
	}
	void WriteColorScale(ColorScaleModel A_0, ColorScaleWriter A_1)
	{
		CellFill2 a;
		// A scalar and two resolved values are written first, then one stop for each entry in tuq,
		// in list order.
		A_1.__n5feceb66ffc86f38d952786c((float)A_0.tux());
		A_1.__n5feceb66ffc86f38d952786c(NameResolver.kkf(A_0.tuv()));
		A_1.__n5feceb66ffc86f38d952786c(NameResolver.kkf(A_0.tuw()));
		for (int c = 0; c < A_0.tuq().Count; c++)
		{
			a = A_0.tuq().apib(c);
			int d = a.Effects.gzl(context);
			int e = d & 255;
			int g = (d & 65280) >> 8;
			int i = (d & 16711680) >> 16;
			System.Drawing.Color l = a.Color().Color;
			e = l.R;
			System.Drawing.Color n = a.Color().Color;
			g = n.G;
			System.Drawing.Color o = a.Color().Color;
			i = o.B;
			// The final colour takes its RGB from the stop's colour and its alpha from Percent
			// mapped onto 0–255 with integer division; e.g. 50 percent gives 50 * 255 / 100 = 127.
			System.Drawing.Color j = System.Drawing.Color.FromArgb(a.Percent() * 255 / 100, e, g, i);
			A_1.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(j, (float)a.Ratio());
		}
	}
	void WritePictureFill(FillFormat2 A_0, FormulaInfo A_1, PictureWriter A_2)
	{
		// The ora value is written before the null check, so it is set even when A_1 is null.
		A_2.__n5feceb66ffc86f38d952786c(A_0.bbeh().ora());
		if (A_1 == null)
		{
			return;
		}
		A_2.__n5feceb66ffc86f38d952786c(A_1.aghn());
		// aghn chooses which source fills the writer: agho values when it is false, aghq values
		// when it is true. The chosen flag is written first.
		if (!A_1.aghn())
		{
			A_2.__n5feceb66ffc86f38d952786c(NameResolver.kkf(A_1.agho().hcm()));
			A_2.__n4b227777d4dd1fc61c6f884f(A_1.agho().hco());
			A_2.__nef2d127de37b942baad06145(A_1.agho().hcq());
			A_2.__ne7f6c011776e8db7cd330b54(A_1.agho().hcl());
			A_2.__n7902699be42c8a8e46fbbb45(A_1.agho().hcp());
			A_2.__n2c624232cdd221771294dfbb(A_1.agho().hcn());
			return;
		}
		A_2.__n5feceb66ffc86f38d952786c(A_1.aghq().aphg());
		A_2.__n6b86b273ff34fce19d6b804e(A_1.aghq().aphi());
		A_2.__nd4735e3a265e16eee03f5971(A_1.aghq().aphk());
		A_2.__n4e07408562bedb8b60ce05c1(A_1.aghq().aphj());
		A_2.__n5feceb66ffc86f38d952786c(NameResolver.kkf(A_1.aghq().aphl()));
		A_2.__n5feceb66ffc86f38d952786c(NameResolver.kkf(A_1.aghq().aphh()));
	}
}
