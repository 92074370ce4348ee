/// <summary>
/// Builds a fixed record with a set code and a two-byte payload.
/// </summary>
internal class Record01AB : BiffRecord {
    
    public Record01AB() {
        this.SetCode(427);
        // The declared length must match the two bytes assigned below.
        this.SetLength(2);
        this.Data = new byte[] { 1, 0 };
    }
}
