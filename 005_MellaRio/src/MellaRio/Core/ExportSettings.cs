#pragma warning disable 1591

namespace MellaRio.Core
{
	internal class ExportSettings
	{
		internal FileSource Options;

		internal string Title;

		internal string Footer;

		internal string Header;

		internal string Prefix;

		internal string Suffix;
	}
}
