partial class ByteConstants
{
    /// <summary>
    /// Each field holds a single-element array whose only byte equals the number in the field's
    /// name, so ByteValue18 is {18}; together the twenty fields cover the values 3 through 22.
    /// </summary>
    internal static byte[] ByteValue18;
    
    internal static byte[] ByteValue19;
    
    internal static byte[] ByteValue20;
    
    internal static byte[] ByteValue21;
    
    internal static byte[] ByteValue22;
    
    /// <summary>
    /// The second run of fields, ByteValue3 through ByteValue17, comes after ByteValue22 in
    /// declaration order.
    /// </summary>
    internal static byte[] ByteValue3;
    
    internal static byte[] ByteValue4;
    
    internal static byte[] ByteValue5;
    
    internal static byte[] ByteValue6;
    
    internal static byte[] ByteValue7;
    
    internal static byte[] ByteValue8;
    
    internal static byte[] ByteValue9;
    
    internal static byte[] ByteValue10;
    
    internal static byte[] ByteValue11;
    
    internal static byte[] ByteValue12;
    
    internal static byte[] ByteValue13;
    
    internal static byte[] ByteValue14;
    
    internal static byte[] ByteValue15;
    
    internal static byte[] ByteValue16;
    
    internal static byte[] ByteValue17;
    
    /// <summary>
    /// The static constructor runs once, before the first access to any static member, so every
    /// field is set whenever it is read; each assignment is independent of the others, so their
    /// order does not matter.
    /// </summary>
    static ByteConstants()
    {
        // Each field hands every reader the same array instance, and its element can be written,
        // so a write is seen by all readers.
        ByteValue18 = new byte[1]
        {
            18
        };
        ByteValue19 = new byte[1]
        {
            19
        };
        ByteValue20 = new byte[1]
        {
            20
        };
        ByteValue21 = new byte[1]
        {
            21
        };
        ByteValue22 = new byte[1]
        {
            22
        };
        ByteValue3 = new byte[1]
        {
            3
        };
        ByteValue4 = new byte[1]
        {
            4
        };
        ByteValue5 = new byte[1]
        {
            5
        };
        ByteValue6 = new byte[1]
        {
            6
        };
        ByteValue7 = new byte[1]
        {
            7
        };
        ByteValue8 = new byte[1]
        {
            8
        };
        ByteValue9 = new byte[1]
        {
            9
        };
        ByteValue10 = new byte[1]
        {
            10
        };
        ByteValue11 = new byte[1]
        {
            11
        };
        ByteValue12 = new byte[1]
        {
            12
        };
        ByteValue13 = new byte[1]
        {
            13
        };
        ByteValue14 = new byte[1]
        {
            14
        };
        ByteValue15 = new byte[1]
        {
            15
        };
        ByteValue16 = new byte[1]
        {
            16
        };
        // This is the last assignment, after which all twenty fields hold their arrays.
        ByteValue17 = new byte[1]
        {
            17
        };
    }
}
