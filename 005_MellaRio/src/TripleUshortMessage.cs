/// <summary>
/// Keeps three ushort values with no byte buffer and writes fwf(), fwb() and then those values in
/// order through the writer.
/// </summary>
internal class TripleUshortMessage : BiffRecord3 {
	private ushort first;
	private ushort second;
	private ushort third;
	internal TripleUshortMessage(ushort firstValue, ushort secondValue, ushort thirdValue) {
		fwg((short)513);
		fwc(6);
		first = firstValue;
		second = secondValue;
		third = thirdValue;
	}
	internal override void __n5feceb66ffc86f38d952786c(BinaryRecordWriter writer) {
		writer.aaub(fwf());
		writer.aaub(fwb());
		writer.aaub(first);
		writer.aaub(second);
		writer.aaub(third);
	}
}
