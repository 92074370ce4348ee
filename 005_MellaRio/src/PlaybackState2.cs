/// <summary>
/// Two codes, 0 and 1; default is Code0.
/// </summary>
internal enum PlaybackState2
{
	Code0 = 0,
	Code1 = 1
}
