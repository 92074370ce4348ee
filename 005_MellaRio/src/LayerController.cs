/*
 * Holds a presentation's list of format entries, along with a render mode and a view context built
 * from the presentation's aqpf. The mode and the view are read and set through paired accessors.
 */
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal class LayerController
{
	internal Presentation owner;

	internal ArrayList entries;

	internal int index;

	internal RenderMode2 mode;

	internal CellRangeContext viewState;

	/// <summary>
	/// Seeds the list with one ExtendedFormat whose single CellArray has a jtn list holding just 0,
	/// so the list starts with exactly one entry.
	/// </summary>
	internal LayerController(Presentation A_0)
	{
		owner = A_0;
		if (entries == null)
		{
			entries = new ArrayList();
		}
		ExtendedFormat format = new ExtendedFormat();
		format.SetShrunk(false);
		CellArray cellArray = new CellArray();
		format.aong.Add(cellArray);
		cellArray.juf(65534);
		cellArray.juc(false);
		cellArray.jtn = new ArrayList();
		cellArray.jtn.Add(0);
		entries.Add(format);
		mode = (RenderMode2)2;
		viewState = new CellRangeContext(A_0.aqpf);
		viewState.bbcq = true;
	}

	/// <summary>
	/// Unlike the other constructor, this one leaves entries empty, and the bool argument is never
	/// read.
	/// </summary>
	internal LayerController(Presentation A_0, bool A_1)
	{
		owner = A_0;
		if (entries == null)
		{
			entries = new ArrayList();
		}
		mode = (RenderMode2)2;
		viewState = new CellRangeContext(A_0.aqpf);
		viewState.bbcq = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
    public RenderMode2 Mode()
	{
		return mode;
	}

	[System.Runtime.CompilerServices.SpecialName]
    public void Mode(RenderMode2 A_0)
	{
		mode = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
    public CellRangeContext CurrentView()
	{
		return viewState;
	}
}
