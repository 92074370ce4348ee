/// <summary>
/// Represents BorderRecord class.
/// </summary>
internal class BorderRecord : PacketBase
{
	/// <summary>
	/// Constructor.
	/// </summary>
	internal BorderRecord()
	{
		fyz((short)4120);
		fyv(2);
		fyr = new byte[2];
	}

	/// <summary>
	/// Sets the style flag.
	/// </summary>
	/// <param name="value"></param>
	internal void WriteBorderStyle(TokenKind5 value)
	{
		switch (value)
		{
			case TokenKind5.StrongEncryptionTypeProtect:
			case TokenKind5.StrongEncryptionTypeShare:
				{
					fyr[0] = 1;
					return;
				}
			case TokenKind5.WeakEncryptionTypeProtect:
			case TokenKind5.WeakEncryptionTypeShare:
				{
					fyr[0] = 3;
					return;
				}
			default:
				return;
		}
	}
}
