/// <summary>
/// Page orientation: default, portrait or landscape, plus Reserved3 through Reserved8.
/// </summary>
internal enum PageOrientation2
{
	Default,
	Portrait,
	Landscape,
	Reserved3,
	Reserved4,
	Reserved5,
	Reserved6,
	Reserved7,
	Reserved8
}
