/// <summary>
/// Holds twenty byte constants, Code3 through Code22, each equal to its numeric suffix. The class
/// is abstract and declares no other members, so it serves only as a holder for these values.
/// </summary>
internal abstract class TokenCode2
{
    // Variables
    public const byte Code3 = 3;
    public const byte Code4 = 4;
    public const byte Code5 = 5;
    public const byte Code6 = 6;
    public const byte Code7 = 7;
    public const byte Code8 = 8;
    public const byte Code9 = 9;
    public const byte Code10 = 10;
    public const byte Code11 = 11;
    public const byte Code12 = 12;
    public const byte Code13 = 13;
    public const byte Code14 = 14;
    public const byte Code15 = 15;
    public const byte Code16 = 16;
    public const byte Code17 = 17;
    public const byte Code18 = 18;
    public const byte Code19 = 19;
    public const byte Code20 = 20;
    public const byte Code21 = 21;
    public const byte Code22 = 22;
}
