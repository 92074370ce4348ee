/*
 * Draws a shape made of two curly-bracket curves along the left and right edges of its bounds,
 * then draws its text. The arc radius comes from an optional first stored adjustment, scaled by
 * the shorter side. The filled region joining both brackets is painted first, then the outline is
 * stroked as separate open figures. DrawText runs last, so the text sits on top.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Media;
using System.Windows.Forms.Layout;

internal class BraceShape : ShapeBase2
{
	internal BraceShape(RenderContext2 A_0, float A_1, float A_2, spr័ A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void Draw()
	{
		float adjust;
		// Without stored adjustments, or with an empty list, the default adjust value is used;
		// otherwise the first item is converted to float.
		if (transform.tnk == null)
		{
			adjust = 8333f;
		}
		else
		{
			adjust = 8333f;
			if (transform.tnk.Items.Count > 0)
			{
				adjust = Convert.ToSingle(transform.tnk.Items[0]);
			}
		}
		var x = transform.ᜈ();
		var y = transform.ᜭ();
		var width = transform.ᜏ().Width;
		var height = transform.ᜏ().Height;
		var pen = BrushFactory3.ᜀ(transform.ᜊ());
		// The adjust value is in hundred-thousandths of the shorter side: for a 200 by 100 box
		// with adjust 10000, radius is 10000 * 100 / 100000 = 10.
		var radius = adjust * Math.Min(width, height) / 100000f;
		if (!transform.ᜮ().ᜂ())
		{
			// The eight arcs run clockwise around both brackets, the right side top to bottom and
			// the left side bottom to top, and CloseFigure joins them into one region for the
			// brush.
			var fillPath = new GraphicsPath();
			fillPath.AddArc(x + width - 3f * radius, y, 2f * radius, 2f * radius, 270f, 90f);
			fillPath.AddArc(x + width - radius, y + height / 2f - 2f * radius, 2f * radius, 2f * radius, 180f, -90f);
			fillPath.AddArc(x + width - radius, y + height / 2f, 2f * radius, 2f * radius, 270f, -90f);
			fillPath.AddArc(x + width - 3f * radius, y + height - 2f * radius, 2f * radius, 2f * radius, 0f, 90f);
			fillPath.AddArc(x + radius, y + height - 2f * radius, 2f * radius, 2f * radius, 90f, 90f);
			fillPath.AddArc(x - radius, y + height / 2f, 2f * radius, 2f * radius, 0f, -90f);
			fillPath.AddArc(x - radius, y + height / 2f - 2f * radius, 2f * radius, 2f * radius, 90f, -90f);
			fillPath.AddArc(x + radius, y, 2f * radius, 2f * radius, 180f, 90f);
			fillPath.CloseFigure();
			var brush = BrushFactory3.ᜀ(transform.ᜮ(), fillPath);
			canvas.ᜀ(brush, fillPath);
		}
		if (!transform.ᜊ().ᜊ())
		{
			// StartFigure before each half splits the stroke into two open figures, so the pen
			// draws no line between the right and left brackets and none closing either one.
			var outlinePath = new GraphicsPath();
			outlinePath.StartFigure();
			outlinePath.AddArc(x + width - 3f * radius, y, 2f * radius, 2f * radius, 270f, 90f);
			outlinePath.AddArc(x + width - radius, y + height / 2f - 2f * radius, 2f * radius, 2f * radius, 180f, -90f);
			outlinePath.AddArc(x + width - radius, y + height / 2f, 2f * radius, 2f * radius, 270f, -90f);
			outlinePath.AddArc(x + width - 3f * radius, y + height - 2f * radius, 2f * radius, 2f * radius, 0f, 90f);
			outlinePath.StartFigure();
			outlinePath.AddArc(x + radius, y + height - 2f * radius, 2f * radius, 2f * radius, 90f, 90f);
			outlinePath.AddArc(x - radius, y + height / 2f, 2f * radius, 2f * radius, 0f, -90f);
			outlinePath.AddArc(x - radius, y + height / 2f - 2f * radius, 2f * radius, 2f * radius, 90f, -90f);
			outlinePath.AddArc(x + radius, y, 2f * radius, 2f * radius, 180f, 90f);
			outlinePath.StartFigure();
			canvas.ᜀ(pen, outlinePath);
		}
		base.DrawText();
	}
}
