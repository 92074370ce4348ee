/// <summary>
/// Sets up a two-byte record body after passing 51 and 2 to fyn and fyj. The first byte holds the
/// FormatSettings value (Low 1, Next 2, High 3); any other value leaves it 0.
/// </summary>
internal class FlagRecord : BaseRecord
{
    internal FlagRecord(FormatSettings position)
    {
        fyn((short)51);
        fyj(2);
        fyf = new byte[2];

        FormatSettings type = position;

        switch (type)
        {
            case FormatSettings.Next:
                fyf[0] = 2;
                break;
            case FormatSettings.High:
                fyf[0] = 3;
                break;
            case FormatSettings.Low:
                fyf[0] = 1;
                break;
            default:
                break;
        }
    }
}
