/*
 * Reads and writes a shape's formatting as numbered keys in a property store reached through its
 * cell. Getters pass a default to the store, and several translate between enum values and stored
 * integer codes. For direction and alignment, a code of 0 removes the key instead of storing it.
 * Several setters first call fru on the cell with a flag before writing. The border lives only in
 * a field here and never touches the store.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal class ShapeFormat
{
	private Cell4 cell;
	private HyperlinkInfo hyperlink;
	private BorderStyle2 border;
	internal ShapeFormat(Cell4 A_0)
	{
		cell = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal BorderStyle2 Border()
	{
		return border;
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal void Border(BorderStyle2 A_0)
	{
		border = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal PropertyBitsHelper GetPropertyStore()
	{
		return cell.fth().awwm();
	}

	/// <summary>
	/// Reads only key 453 from the store, not the hyperlink field, and returns null when the key is
	/// absent.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    internal HyperlinkInfo Hyperlink()
	{
		if (GetPropertyStore().bamw(453) != null)
		{
			return (HyperlinkInfo)GetPropertyStore().bamw(453).jhh();
		}
		return null;
	}

	/// <summary>
	/// A null argument is ignored, so this setter cannot clear an existing hyperlink.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    internal void Hyperlink(HyperlinkInfo A_0)
	{
		if (A_0 != null)
		{
			hyperlink = A_0;
			GetPropertyStore().bamx(453, (PropertyKind2)6, (object)hyperlink);
		}
	}

	/// <summary>
	/// The cell kind picks the value handed to the store lookup: no cell gives true, kinds 8 and 24
	/// give false, and every other kind gives true.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public bool Visible()
	{
		bool result;
		if (cell == null)
		{
			result = true;
		}
		else
		{
			ObjectKind kind = cell.ftx();
			if (kind == (ObjectKind)8)
			{
				result = false;
			}
			else if (kind == (ObjectKind)24)
			{
				result = false;
			}
			else
			{
				result = true;
			}
		}
		return GetPropertyStore().banb(511, 3, result);
	}

	[System.Runtime.CompilerServices.SpecialName]
    public void Visible(bool A_0)
	{
		GetPropertyStore().bamx(511, 3, A_0);
	}

	/// <summary>
	/// Stored code 1 reads as direction 4, 2 as 3, 3 as 2 and 4 as 1; a code of 0, or any other
	/// code, reads as 0.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public TextDirection Direction()
	{
		int num = GetPropertyStore().banb(461, 0);
		int num2 = num;
		if (num2 != 0)
		{
			if (num2 != 1)
			{
				if (num2 == 2)
				{
					return (TextDirection)3;
				}
				if (num2 == 3)
				{
					return (TextDirection)2;
				}
				if (num2 != 4)
				{
					return (TextDirection)0;
				}
				return (TextDirection)1;
			}
			else
			{
				return (TextDirection)4;
			}
		}
		else
		{
			return (TextDirection)0;
		}
	}

	/// <summary>
	/// Works as the inverse of the getter, so direction 2 is stored as 3 and reads back as 2.
	/// Direction 0, or any value outside 0 to 4, leaves the code at 0 and deletes key 461.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public void Direction(TextDirection A_0)
	{
		cell.fru((UpdateFlags)4294967296L);
		int num = 0;
		switch (A_0)
		{
		case (TextDirection)0:
			num = 0;
			break;
		case (TextDirection)1:
			num = 4;
			break;
		case (TextDirection)2:
			num = 3;
			break;
		case (TextDirection)3:
			num = 2;
			break;
		case (TextDirection)4:
			num = 1;
			break;
		}
		if (num == 0)
		{
			GetPropertyStore().bamy(461);
			return;
		}
		GetPropertyStore().bamx(461, (PropertyKind2)0, (object)num);
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal bool HasFill()
	{
		return GetPropertyStore().banc(448);
	}

	/// <summary>
	/// Falls back to black when the key is missing, and also returns black whenever ColorCheck.afyi
	/// flags the stored color.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public Color FillColor()
	{
		Color color = GetPropertyStore().bamx(448, Color.Black);
		if (ColorCheck.afyi(color))
		{
			return Color.Black;
		}
		return color;
	}

	[System.Runtime.CompilerServices.SpecialName]
    public void FillColor(Color A_0)
	{
		cell.fru((UpdateFlags)34359738368L);
		GetPropertyStore().bamx(448, (PropertyKind2)1, (object)A_0);
		// Setting a fill also sets the visibility entry to true, so a hidden shape shows again.
		Visible(true);
	}

	[System.Runtime.CompilerServices.SpecialName]
    public Color LineColor()
	{
		return GetPropertyStore().bamx(450, Color.White);
	}

	[System.Runtime.CompilerServices.SpecialName]
    public void LineColor(Color A_0)
	{
		GetPropertyStore().bamx(450, (PropertyKind2)1, (object)A_0);
	}

	/// <summary>
	/// Stored code 2 is shared by kinds 5 and 7, and key 471 equal to 1 selects kind 5. Codes
	/// without a case, including 6, read as 0.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public AlignmentKind Alignment()
	{
		int num = GetPropertyStore().banb(462, 0);
		switch (num)
		{
		case 0:
			return (AlignmentKind)6;
		case 2:
			if (GetPropertyStore().banb(471, 0) != 1)
			{
				return (AlignmentKind)7;
			}
			return (AlignmentKind)5;
		case 7:
			return (AlignmentKind)3;
		case 8:
			return (AlignmentKind)1;
		case 9:
			return (AlignmentKind)4;
		case 10:
			return (AlignmentKind)2;
		default:
			return (AlignmentKind)0;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
    public void Alignment(AlignmentKind A_0)
	{
		cell.fru((UpdateFlags)549755813888L);
		int num = 0;
		// Key 471 is cleared first so that a 1 left over from an earlier kind 5 cannot turn a
		// later code 2 into kind 5 on read.
		GetPropertyStore().bamy(471);
		switch (A_0)
		{
		case (AlignmentKind)0:
			num = 6;
			break;
		case (AlignmentKind)1:
			num = 8;
			break;
		case (AlignmentKind)2:
			num = 10;
			break;
		case (AlignmentKind)3:
			num = 7;
			break;
		case (AlignmentKind)4:
			num = 9;
			break;
		// For example, kind 5 writes 471 = 1 and 462 = 2, which the getter reads back as 5; kind 7
		// writes only 462 = 2.
		case (AlignmentKind)5:
			GetPropertyStore().bamx(471, (PropertyKind2)0, (object)1);
			num = 2;
			break;
		case (AlignmentKind)6:
			num = 0;
			break;
		case (AlignmentKind)7:
			num = 2;
			break;
		}
		// Kind 6 maps to code 0, so key 462 is removed and the getter's case 0 returns 6.
		if (num == 0)
		{
			GetPropertyStore().bamy(462);
			return;
		}
		GetPropertyStore().bamx(462, (PropertyKind2)0, (object)num);
	}

	/// <summary>
	/// Opacity defaults to 1, so a shape with no key 449 reads as transparency 0.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public double Transparency()
	{
		return 1.0 - Opacity();
	}

	[System.Runtime.CompilerServices.SpecialName]
    public void Transparency(double A_0)
	{
		cell.fru((UpdateFlags)34359738368L);
		Opacity(1.0 - A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal double Opacity()
	{
		return GetPropertyStore().banb(449, 1f);
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal void Opacity(double A_0)
	{
		GetPropertyStore().bamx(449, (float)A_0);
	}

	internal bool HasProperty(PropertyId A_0)
	{
		return GetPropertyStore().bamx((ushort)A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal Mode NodeKind()
	{
		return (Mode)17;
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal void NodeKind(Mode A_0)
	{
	}

	/// <summary>
	/// The default of 9525 is replaced by frs().atav(cell) only when the afog() check passes and
	/// frs() is non-null. The stored integer is divided by 12700, so 9525 reads as 0.75.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public double LineWidth()
	{
		int num = 9525;
		if (cell.ftf().tby().afog() && cell.frs() != null)
		{
			num = cell.frs().atav(cell);
		}
		return GetPropertyStore().banb(459, num) / 12700f;
	}

	/// <summary>
	/// Adding 0.5 before the int cast rounds positive widths to the nearest unit: 0.75 gives
	/// 9525.5, which is stored as 9525.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public void LineWidth(double A_0)
	{
		cell.fru((UpdateFlags)1073741824L);
		GetPropertyStore().bamx(459, (PropertyKind2)0, (object)(int)(A_0 * 12700.0 + 0.5));
	}

	/// <summary>
	/// This accessor and the ones after it store the enum's integer value unchanged under their own
	/// key, passing 0 as the default when reading.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    internal LineAlignment2 VerticalAlignment()
	{
		return (LineAlignment2)GetPropertyStore().banb(464, 0);
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal void VerticalAlignment(LineAlignment2 A_0)
	{
		GetPropertyStore().bamx(464, (PropertyKind2)0, (object)(int)A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal TextWrap Wrap()
	{
		return (TextWrap)GetPropertyStore().banb(466, 0);
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal void Wrap(TextWrap A_0)
	{
		GetPropertyStore().bamx(466, (PropertyKind2)0, (object)(int)A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal ShapeRotation Rotation()
	{
		return (ShapeRotation)GetPropertyStore().banb(467, 0);
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal void Rotation(ShapeRotation A_0)
	{
		GetPropertyStore().bamx(467, (PropertyKind2)0, (object)(int)A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal LineAlignment2 HorizontalAlignment()
	{
		return (LineAlignment2)GetPropertyStore().banb(465, 0);
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal void HorizontalAlignment(LineAlignment2 A_0)
	{
		GetPropertyStore().bamx(465, (PropertyKind2)0, (object)(int)A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal TextWrap Overflow()
	{
		return (TextWrap)GetPropertyStore().banb(468, 0);
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal void Overflow(TextWrap A_0)
	{
		GetPropertyStore().bamx(468, (PropertyKind2)0, (object)(int)A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal ShapeRotation Flip()
	{
		return (ShapeRotation)GetPropertyStore().banb(469, 0);
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal void Flip(ShapeRotation A_0)
	{
		GetPropertyStore().bamx(469, (PropertyKind2)0, (object)(int)A_0);
	}
}
