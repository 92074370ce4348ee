/// <summary>
/// Keeps display state for a border-style engine it creates and exposes: a unit status, a custom
/// label, an index, two alignments, and visible and dirty flags. The constructor starts with no
/// frame, left alignment on both sides and visible set. Setting the index hides the element again,
/// and the label falls back to text chosen by the status when no custom label is set.
/// </summary>
internal class ShapeController : IMotionPathSource
{
	private BorderStyle3 engine;

	private DisplayUnitCode status;

	private int index;

	private TextAlignment leftMargin;

	private TextAlignment rightMargin;

	private bool dirty;

	private bool visible;

	/// <summary>
	/// An empty string means no custom label, so GetLabel falls back to the status.
	/// </summary>
	private string label = "";

	internal bool GetVisible()
	{
		return visible;
	}

	internal void SetVisible(bool value)
	{
		visible = value;
	}

	internal ShapeController(ChartData2 data, object owner, RenderStage stage)
	{
		engine = new BorderStyle3(data, owner, stage);
		index = 0;
		engine.GetFrame().SetKind(FrameKind.None);
		leftMargin = TextAlignment.Left;
		rightMargin = TextAlignment.Left;
		visible = true;
	}

	internal BorderStyle3 GetEngine()
	{
		return engine;
	}

	public ContentNode GetNode()
	{
		return engine;
	}

	public DisplayUnitCode GetStatus()
	{
		return status;
	}

	public void SetStatus(DisplayUnitCode value)
	{
		status = value;
	}

	public string GetLabel()
	{
		if (label != "")
		{
			return label;
		}
		switch (status)
		{
			case DisplayUnitCode.Trillions:
				return Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
			case DisplayUnitCode.Billions:
				return Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
			case DisplayUnitCode.Millions:
				return Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
			case DisplayUnitCode.Thousands:
				return Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
			case DisplayUnitCode.Hundreds:
				return Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
			case DisplayUnitCode.None:
				return Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
			default:
				return Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		}
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public int GetIndex()
	{
		return index;
	}

	/// <summary>
	/// Assigning an index always clears visibility; call SetVisible afterwards to show it again.
	/// </summary>
	public void SetIndex(int value)
	{
		index = value;
		SetVisible(false);
	}

	public TextAlignment GetLeftMargin()
	{
		return leftMargin;
	}

	public void SetLeftMargin(TextAlignment value)
	{
		leftMargin = value;
	}

	public TextAlignment GetRightMargin()
	{
		return rightMargin;
	}

	public void SetRightMargin(TextAlignment value)
	{
		rightMargin = value;
	}

	public bool IsDirty()
	{
		return dirty;
	}

	public void SetDirty(bool value)
	{
		dirty = value;
	}
}
