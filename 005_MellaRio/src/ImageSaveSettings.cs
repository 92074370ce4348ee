/// <summary>
/// Holds an image together with the codec and encoder parameters used to save it, as three get/set
/// pairs over private fields. Because this is a struct, a copy has its own fields, so a setter
/// called on a copy leaves the original unchanged.
/// </summary>
internal struct ImageSaveSettings
{
	private System.Drawing.Image picture;

	private ImageCodec encoder;

	private System.Drawing.Imaging.EncoderParameters options;

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.Image get_Picture()
	{
		return picture;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void set_Picture(System.Drawing.Image value)
	{
		picture = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ImageCodec get_Encoder()
	{
		return encoder;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void set_Encoder(ImageCodec value)
	{
		encoder = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.Imaging.EncoderParameters get_Options()
	{
		return options;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void set_Options(System.Drawing.Imaging.EncoderParameters value)
	{
		options = value;
	}
}
