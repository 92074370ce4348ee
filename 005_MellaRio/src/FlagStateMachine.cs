/// <summary>
/// Keeps a two-byte payload whose first byte starts at 1 and is reset to 0 for no-color surface
/// kinds.
/// </summary>
internal class FlagStateMachine : PacketBase
{
	internal FlagStateMachine()
	{
		this.fye(4159);
		this.fya(2);
		this.fxw = new byte[2];
		this.fxw[0] = 1;
	}

	internal void ProcessTokens(RecordKind kind, DrawingObject drawing)
	{
		switch (kind)
		{
		case RecordKind.Surface3DNoColor:
		case RecordKind.SurfaceContourNoColor:
			this.fxw[0] = 0;
			break;
		}
		if (drawing.IsUpdating())
		{
			// Applied after the switch, so an updating no-color surface yields 2, otherwise 3.
			this.fxw[0] |= 2;
		}
	}
}
