/// <summary>
/// Holds a chart element's outline shape format and its notes bounds, each built from the shared
/// chart data and coloured from palette entries, with getters, setters and view accessors returning
/// the same two instances.
/// </summary>
internal class PageBundle : ChartObject {
	private Bounds2 notes;

	private ShapeFormat2 outline;

	internal PageBundle(ChartData2 data) {
		outline = new ShapeFormat2(data);
		notes = new Bounds2(data);
		notes.SetColor(data.GetPalette(false).GetColor(55));
		outline.FillColor(data.GetPalette(false).GetColor(40));
	}

	internal ShapeFormat2 GetOutline() {
		return outline;
	}

	internal void SetOutline(ShapeFormat2 value) {
		outline = value;
	}

	public ChartElement GetOutlineElement() {
		return outline;
	}

	internal Bounds2 GetNotes() {
		return notes;
	}

	internal void SetNotes(Bounds2 value) {
		notes = value;
	}

	public BrushOwner GetNotesView() {
		return notes;
	}
}
