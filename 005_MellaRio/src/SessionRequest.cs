/// <summary>
/// Options object carrying a ConnectionMode. The copying constructor sets Default first, so
/// CopyFrom can overwrite it.
/// </summary>
internal class SessionRequest : BaseOptions
{
 public SessionRequest()
 {
  Mode = ConnectionMode.Default;
 }

 public SessionRequest(ConnectionMode mode)
 {
  Mode = mode;
 }

 internal SessionRequest(BaseOptions source)
 {
  Mode = ConnectionMode.Default;
  CopyFrom(source);
 }
}
