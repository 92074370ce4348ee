/// <summary>
/// Builds a five-byte payload: the value's position as four BitConverter bytes in machine byte
/// order, then one code byte that GetKindCode picks for the value's error kind.
/// </summary>
internal class HeaderWriter2 : SerializableRecord {
	internal HeaderWriter2() {
		Kind = 370;
	}
	internal void WriteHeader(DynamicValue value) {
		Payload = new byte[5];
		System.Array.Copy(System.BitConverter.GetBytes(value.Position), 0, Payload, 0, 4);
		byte code = GetKindCode((ErrorValue)value.Payload);
		Payload[4] = code;
	}
	internal static byte GetKindCode(ErrorValue error) {
		switch (error) {
		case ErrorValue.Div0:
			return 7;
		case ErrorValue.NotAvailable:
			return 42;
		case ErrorValue.Name:
			return 29;
		case ErrorValue.Num:
			return 36;
		case ErrorValue.Ref:
			return 23;
		case ErrorValue.Value:
			return 15;
		// Any error kind not listed, including undefined enum values, gets code 0.
		default:
			return 0;
		}
	}
}
