public class ReaderSettings 
{
	internal int Count;

	internal FillKind2 Mode = FillKind2.Default;

	public ReaderSettings()
	{
	}
}
