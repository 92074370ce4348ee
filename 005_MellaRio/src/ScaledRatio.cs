/// <summary>
/// Keeps an amount as an integer scaled by sprⱠ.heu, plus a visibility flag that starts true;
/// CopyFrom copies both.
/// </summary>
internal class ScaledRatio
{
	internal int ScaledValue;

	private bool isVisible = true;

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsVisible()
	{
		return isVisible;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsVisible(bool value)
	{
		isVisible = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double Amount()
	{
		return ScaledValue / sprⱠ.heu;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Amount(double value)
	{
		// The cast truncates toward zero, so precision finer than one scaled unit is lost.
		ScaledValue = (int)(value * sprⱠ.heu);
	}

	internal void CopyFrom(ScaledRatio other)
	{
		isVisible = other.isVisible;
		ScaledValue = other.ScaledValue;
	}
}
