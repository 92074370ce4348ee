/// <summary>
/// Builds a 0x1018 record of two zero bytes; WriteOption sets byte 0 to 1 for either Left kind, 3
/// for either Right kind, otherwise unchanged.
/// </summary>
internal class WindowOptionsRecord:RecordBase
{
 internal WindowOptionsRecord()
{
fxp(
0x1018);
fxl(2);
fxh=new byte[2];
}
 internal void WriteOption(TokenKind2 option)
{
TokenKind2 kind=option;
switch(kind)
{
case TokenKind2.Left:
case TokenKind2.LeftXlsaddrx:
fxh[0]=1;
break;
case TokenKind2.Right:
case TokenKind2.RightXlsaddrx:
fxh[0]=3;
break;
default:
break;
}
}
}
