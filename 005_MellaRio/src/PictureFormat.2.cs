/// <summary>
/// Image formats, with Unknown as 0 for an unrecognized type.
/// </summary>
internal enum PictureFormat
{
	Unknown,
	Emf,
	Wmf,
	Pict,
	Jpeg,
	Png,
	Dib,
	Gif,
	Tiff,
	Bmp,
	Icon,
	Exif,
	MemoryBmp,
	Svg,
	Wdp,
	Pcx,
	Tga,
	Eps,
	Ps,
	Pdf,
	Xps,
	Raw
}
