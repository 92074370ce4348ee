/*
 * Base class for cell objects that carry a text string and a hidden flag, both plain fields with
 * accessors. Paint draws nothing by default, so subclasses do their own drawing. GetFont returns
 * the fx value of the owning worksheet's Spreadsheet.
 */
using System.Drawing;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms;

internal abstract class TextCellObject : Spire.Spreadsheet.Forms.CellObjectBase, Spire.Spreadsheet.Forms.IOleControl
{
	private string _text;

	private bool _hidden;

	internal TextCellObject(Worksheet2 A_0, int A_1, int A_2, string A_3) : base(A_0, A_1, A_2)
	{
		_text = A_3;
	}

	public string Text
	{
		get
		{
			return _text;
		}
		set
		{
			_text = value;
		}
	}

	internal bool IsHidden()
	{
		return _hidden;
	}

	internal void SetHidden(bool A_0)
	{
		_hidden = A_0;
	}

	/// <summary>
	/// Empty here, so a subclass that does not override it leaves its cell rectangle undrawn.
	/// </summary>
	protected internal virtual void Paint(System.Drawing.Graphics A_0, System.Drawing.Rectangle A_1)
	{
	}

	internal System.Drawing.Font GetFont()
	{
		return _worksheet.Spreadsheet.fx;
	}
}
