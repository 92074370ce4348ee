/*
 * A class-only attribute carrying a ProviderType; the private parameterless constructor forces
 * every use to supply one.
 */
using System;

[AttributeUsage(AttributeTargets.Class)]
internal sealed class ProviderAttribute : Attribute
{
	private ProviderType provider;

	private ProviderAttribute() { }

	public ProviderAttribute(ProviderType providerType)
	{
		provider = providerType;
	}

	public ProviderType Provider
	{
		get { return provider; }
	}
}
