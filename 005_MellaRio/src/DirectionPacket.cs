/// <summary>
/// Builds a record with a two-byte payload whose first byte codes the direction as 1, 2 or 3, or
/// stays zero for any other direction.
/// </summary>
internal class DirectionPacket : PacketBase {
	internal DirectionPacket(Direction direction) {
		fyz(51);
		fyv(2);
		fyr = new byte[2];
		switch (direction) {
			case Direction.ETO_CatAxisVal2:
			{
				fyr[1 - 1] = 2;
				break;
			}
			case Direction.ETO_CatAxis2:
			{
				fyr[1 - 1] = 3;
				break;
			}
			case Direction.ETO_ClusterValMetai_Pos:
			{
				fyr[1 - 1] = 1;
				break;
			}
		}
	}
}
