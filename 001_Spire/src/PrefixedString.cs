using System;
using System.Text;


/// <summary>
/// A record holding a reference value followed by a fixed-size Unicode text.
/// </summary>
internal class PrefixedString : BinaryRecord {
    /// <summary>
    /// Standard Record Identifier.
    /// </summary>
    internal new const int FixedSize = 4117;

    internal string Text;
    internal string CleanText;
    private ItemContainer2 container;
    private int payloadLength;

    #region Constructor
    internal PrefixedString() {
        // default constructor
        this.RecordType = FixedSize;
    }

    internal PrefixedString(ItemContainer2 owner) {
    }

    /// <summary>
    /// Constructs the record and fills its fields.
    /// </summary>
    /// <param name="data">Data of the record</param>
    internal PrefixedString(object loader, int position, int dataOffset, int dataSize, byte[] data, ItemContainer2 owner)
        : base(loader, position, dataOffset, dataSize, data) {
        container = owner;
        Fill(data, dataOffset, dataSize);
    }

    #endregion

    /// <summary>
    /// Fills the fields of the record based on the contents of data.
    /// </summary>
    /// <param name="data"></param>
    protected override void Fill(byte[] data, int offset, int size) {
        payloadLength = EndianBinaryCodec.ReadInt32At(data, offset);
        offset += 4;
        // Reading Name
        System.Text.UnicodeEncoding uEncoding = new System.Text.UnicodeEncoding();
        int byteCount = Math.Min(size - 4, data.Length - offset);
        char[] charArray = byteCount > 0 ? uEncoding.GetChars(data, offset, byteCount) : new char[0];
        int i = 0;
        while (i < charArray.Length)
        {
            if (i + 1 < charArray.Length && charArray[i + 1] == 0)
                break;
            i++;
        }
        Text = new string(charArray, 0, i);
        CleanText = Text.Replace("\0", "");
    }

    /// <summary>
    /// The data is serialized and filled into the given byte[].
    /// </summary>
    /// <param name="offset">The array offset bytes will start getting filled into.</param>
    internal override int Serialize(int offset, byte[] buffer) {
        EndianBinaryCodec.WriteInt32At(buffer, offset, payloadLength);
        offset += 4;

        // Serialize Name 
        System.Text.UnicodeEncoding uEncoding = new System.Text.UnicodeEncoding();
        byte[] name = uEncoding.GetBytes(Text);
        int count = name.Length < 128 ? name.Length : 128;
        int i = 0;
        while (i < count)
        {
            buffer[offset + i] = name[i];
            i++;
        }

        int j = count;
        while (j < 128)
            buffer[offset + j++] = 0x0;
        return 132;
    }

    internal override int OnGetSize() {
        return 132;
    }

    internal override int OnGetSid() {
        return FixedSize;
    }

    #region Internal Properties

    internal int PayloadLength {
        get {
            return payloadLength;
        }
        set {
            payloadLength = value;
        }
    }

    #endregion

}
