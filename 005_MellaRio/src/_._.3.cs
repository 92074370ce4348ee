using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Drawing;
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

internal class ArcShape : ShapeBase2
{
	internal ArcShape(RenderContext2 A_0, float A_1, float A_2, spr័ A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	/// <summary>
	/// Builds the arc within the given size, placed at the shape's original position, not at A_0's
	/// location. The path is closed, so the chord joins the two ends.
	/// </summary>
	internal override GraphicsPath CreateOutline(RectangleF A_0)
	{
		var x = originalLeft;
		var y = originalTop;
		var width = A_0.Width;
		var height = A_0.Height;
		var graphicsPath = new GraphicsPath();
		float startAngle = 0f;
		float endAngle = 0f;
		if (transform.tnk == null)
		{
			startAngle = 38f;
			endAngle = 270f;
		}
		else if (transform.tnk.Items.Count <= 0)
		{
			startAngle = 38f;
			endAngle = 270f;
		}
		else
		{
			// Stored angles are in sixtieths of a thousandth of a degree. For example, 2280000 /
			// 60000 = 38 degrees. This branch reads the second entry only when it is present.
			startAngle = Convert.ToSingle(transform.tnk.Items[0]) / 60000f;
			endAngle = transform.tnk.Items.Count > 1 ? Convert.ToSingle(transform.tnk.Items[1]) / 60000f : 270f;
		}
		// The sweep runs clockwise from the start angle to the end angle. The defaults 38 and 270
		// give a 232-degree sweep.
		float sweepAngle = endAngle - startAngle;
		if (sweepAngle < 0f) sweepAngle += 360f;
		graphicsPath.AddArc(x, y, width, height, startAngle, sweepAngle);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
