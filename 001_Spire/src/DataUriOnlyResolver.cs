/*
 * Restricts DataUriResolver to URIs with one fixed prefix. The shared Instance passes matching
 * URIs to the base GetEntity and returns null for all others, so they never reach the base
 * resolver.
 */
using System;
using CollID = Spire.Presentation.Collections.AnimationEffectCollection;

internal class DataUriOnlyResolver : DataUriResolver
{
    // Fields
    internal static readonly DataUriOnlyResolver Instance;

    // Methods
    static DataUriOnlyResolver()
    {
        Instance = new DataUriOnlyResolver();
    }

    public override System.IO.Stream GetEntity(string uri)
    {
        int num = 7;
        if (uri.StartsWith(CollID.b("", num)))
        {
            return base.GetEntity(uri);
        }
        return null;
    }
}
