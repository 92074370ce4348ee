internal partial class AnimationEffectTables
{
	internal void ApplyGeometry(LayoutHolder holder, SlideTiming timing)
	{
		GridRecord first = timing.GetSlide().bxi()[325] as GridRecord;
		GridRecord second = timing.GetSlide().bxi()[326] as GridRecord;
		int width = 21600;
		int height = 21600;
		FlagRecord flags = timing.GetSlide().bxi()[322] as FlagRecord;
		if (flags != null)
		{
			width = (int)flags.Flags();
		}
		flags = timing.GetSlide().bxi()[323] as FlagRecord;
		if (flags != null)
		{
			height = (int)flags.Flags();
		}
		BinaryBlob firstBlob = timing.GetSlide().bxi()[342] as BinaryBlob;
		BinaryBlob secondBlob = timing.GetSlide().bxi()[343] as BinaryBlob;
		GridRecord third = timing.GetSlide().bxi()[337] as GridRecord;
		this.BuildGeometry(width, height, second, first, firstBlob, secondBlob, third);
	}
}
