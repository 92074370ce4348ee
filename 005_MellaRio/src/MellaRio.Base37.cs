/// <summary>
/// One gradient stop: a colour and a float position, each with its own getter and setter method.
/// </summary>
internal interface IGradientStop
{
	[System.Runtime.CompilerServices.SpecialName]
	System.Drawing.Color StopColor();

	[System.Runtime.CompilerServices.SpecialName]
	void SetStopColor(System.Drawing.Color value);

	[System.Runtime.CompilerServices.SpecialName]
	float StopPosition();

	[System.Runtime.CompilerServices.SpecialName]
	void SetStopPosition(float value);
}
