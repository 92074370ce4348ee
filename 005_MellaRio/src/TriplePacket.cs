/// <summary>
/// Keeps three ushort values instead of filling fyr; the override writes fyy(), fyu() and then the
/// three values to the sink in that order.
/// </summary>
internal class TriplePacket : PacketBase {
	private ushort first;
	private ushort second;
	private ushort third;

	internal TriplePacket(ushort firstValue, ushort secondValue, ushort thirdValue) {
		fyz(513);
		fyv(6);
		first = firstValue;
		second = secondValue;
		third = thirdValue;
	}

	internal override void __n5feceb66ffc86f38d952786c(ByteSink sink) {
		sink.abrc(fyy());
		sink.abrc(fyu());
		sink.abrc(first);
		sink.abrc(second);
		sink.abrc(third);
	}
}
