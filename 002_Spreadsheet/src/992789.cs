/*
 * Plain data holders with public fields: four integer indexes, and a cell's level, bounds and
 * border style array.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

internal class IndexQuad
{
	public int FirstIndex;

	public int SecondIndex;

	public int ThirdIndex;

	public int FourthIndex;

	public IndexQuad()
	{
	}
}

internal class BorderedCell
{
	public int Level;

	public Rectangle Bounds;

	public BorderStyleInfo[] Shapes;

	public BorderedCell()
	{
	}
}
