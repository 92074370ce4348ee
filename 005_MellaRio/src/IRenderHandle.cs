/// <summary>
/// Holds a settable RenderContext2 handle and gives it up through Release.
/// </summary>
internal interface IRenderHandle
{
	RenderContext2 Handle{get; set;}

	void Release();
}
