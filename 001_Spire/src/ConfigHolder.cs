/*
 * Holds a clone of the given options, or fresh defaults when null is passed.
 */
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using spire.license;
using spire.license.utilities;
using System.Runtime;
using Spire.Presentation.Collections;

internal class ConfigHolder
{
	internal DefaultOptions Config;

	public ConfigHolder(DefaultOptions options)
	{
		this.Config = (options != null ? options.Clone() : new DefaultOptions());
	}
}
