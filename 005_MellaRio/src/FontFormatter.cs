/// <summary>
/// Copies a stored font setting, held in font, onto several kinds of target objects. The
/// constructor builds that CellFontInfo from its two arguments. The public Apply overloads split
/// their target into parts and pass each part to another Apply overload. BorderStyle3,
/// WorksheetCell and Cell3 then also receive Flag. The private Apply does the actual copy: it
/// copies the BooleanKind, and the color as well when that kind is True.
/// </summary>
internal class FontFormatter
{
	private CellFontInfo font;

	internal ItemBase Item;

	internal bool Flag;

	internal CellFontInfo Font
	{
		get
		{
			return font;
		}
		set
		{
			font = value;
		}
	}

	internal BooleanKind Kind
	{
		get
		{
			return font.oqi();
		}
		set
		{
			font.oqf(value);
		}
	}

	internal FontFormatter(SheetContext2 A_0, object A_1)
	{
		font = new CellFontInfo(A_0, A_1);
	}

	/// <summary>
	/// Kind is always copied; color is copied only when it is True, so any other kind leaves the
	/// target's color unchanged.
	/// </summary>
	private void Apply(CellFontInfo A_0)
	{
		A_0.oqf(font.oqi());
		if (font.oqi() != BooleanKind.True)
		{
			return;
		}
		// The target's source kind is set before its matching color value is copied, so the two
		// agree; a Theme source, for example, copies only the bbdv value.
		if (font.oqk().bbdr() == ColorSourceKind.Rgb)
		{
			A_0.oqk().bbdo(ColorSourceKind.Rgb);
			A_0.oqk().bbds().tua(font.oqk().bbds());
		}
		else if (font.oqk().bbdr() == ColorSourceKind.Theme)
		{
			A_0.oqk().bbdo(ColorSourceKind.Theme);
			A_0.oqk().bbdv().abap(font.oqk().bbdv());
		}
		else if (font.oqk().bbdr() == ColorSourceKind.Indexed)
		{
			A_0.oqk().bbdo(ColorSourceKind.Indexed);
			A_0.oqk().bbdt().aggt(font.oqk().bbdt());
		}
		else
		{
			// Any other source kind is carried over as is, together with the bbdu value.
			A_0.oqk().bbdo(font.oqk().bbdr());
			A_0.oqk().bbdu().augo(font.oqk().bbdu());
		}
	}

	internal void Apply(BorderStyle3 A_0)
	{
		Apply(A_0.rjq());
		Apply(A_0.rjo());
		A_0.rkp(Flag);
	}

	internal void Apply(WorksheetCell A_0)
	{
		Apply(A_0.auhw());
		Apply(A_0.StyleInfo());
		A_0.aujg(Flag);
	}

	internal void Apply(Cell3 A_0)
	{
		Apply(A_0.abcw());
		Apply(A_0.abcu());
		A_0.abcp(Flag);
	}

	internal void Apply(FooterModel A_0)
	{
		Apply((CellFontInfo)A_0);
		Apply(A_0.oqs());
	}

	internal void Apply(CellDisplayStyle A_0, Workbook3 A_1)
	{
		Apply(A_0.agho());
		Apply(A_0.aghn());
	}

	internal void Apply(ItemBase A_0)
	{
		// A null Item leaves the target untouched.
		if (Item != null)
		{
			A_0.ared(Item);
		}
	}

	internal void Apply(RecordPart A_0)
	{
		Apply(A_0.abbv());
		Apply(A_0.abbs());
	}
}
