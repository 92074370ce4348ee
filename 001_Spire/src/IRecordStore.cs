/// <summary>
/// Contract of three members keyed by integer id, returning BorderStyle2, text, or nothing.
/// </summary>
internal interface IRecordStore
{
	BorderStyle2 CreateRecord(int id, byte[] data, string first, string second, string third);
	string GetRecordText(int id, int index);
	void StoreRecord(int id, byte[] data);
}
