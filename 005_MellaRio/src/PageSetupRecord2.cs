/*
 * Builds a 16-byte record holding left, top, width and height as fixed-point point values at
 * offsets 0, 4, 8 and 12. Left and top are written only for a visible book and otherwise stay
 * zero.
 */
using System;
using System.Text;

internal class PageSetupRecord2 : BiffRecord3
{
	internal PageSetupRecord2(SheetRenderer2 renderer)
	{
		this.SetCode((short)4098);
		this.SetLength((short)16);
		this.buffer = new byte[16];
		if (renderer.Book().GetVisibility() == ReadState.Visible)
		{
			this.WriteScaledCoordinate(renderer, renderer.ViewState().GetLeft(), 0);
			this.WriteScaledCoordinate(renderer, renderer.ViewState().GetTop(), 4);
		}
		this.WriteScaledCoordinate(renderer, renderer.ViewState().GetWidth(), 8);
		this.WriteScaledCoordinate(renderer, renderer.ViewState().GetHeight(), 12);
	}

	/// <summary>
	/// Converts pixels to points using the workbook DPI, stores the whole part at offset+2 and the
	/// fraction scaled by 65535 at offset. At 96 DPI, 50 px is 37.5 points, stored as 37 and 32768.
	/// </summary>
	internal void WriteScaledCoordinate(SheetRenderer2 renderer, int pixels, int offset)
	{
		double num = pixels * 72f / renderer.WorkbookInfoValue().GetDpi();
		Array.Copy(BitConverter.GetBytes((ushort)num), 0, this.buffer, offset + 2, 2);
		num -= (double)((int)num);
		Array.Copy(BitConverter.GetBytes((ushort)(num * 65535.0 + 0.5)), 0, this.buffer, offset, 2);
	}
}
