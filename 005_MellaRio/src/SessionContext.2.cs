internal partial class SessionContext
{
	internal SessionData context;

	internal SessionHandler handler;

	/// <summary>
	/// Each instance gets its own two SessionFlags objects, both built with false.
	/// </summary>
	internal SessionFlags primary = new SessionFlags(false);

	internal SessionFlags secondary = new SessionFlags(false);
}
