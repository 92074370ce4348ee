/*
 * Resolves URIs and opens them as streams, decoding URIs with a fixed prefix itself. GetEntity
 * parses the prefix, the media part and the ';' parameters by hand. It decodes the payload after
 * the ',' as Base64 or URL-encoded bytes into a MemoryStream and hands every other URI to an
 * XmlUrlResolver.
 */
using System;
using System.IO;
using System.Web;
using System.Xml;
using CollID = Spire.Presentation.Collections.AnimationEffectCollection;

internal class DataUriResolver
{
    // Fields
    private const string DataScheme = "data:";
    private const string Base64Token = "base64";
    private readonly XmlUrlResolver urlResolver = new XmlUrlResolver();

    // Methods
    public virtual string ResolveUri(string baseUri, string relativeUri)
    {
        // Any failure while parsing or combining, such as a relative baseUri, yields null instead
        // of an exception.
        string str;
        try
        {
            if (baseUri != null)
            {
                return new Uri(new Uri(baseUri), relativeUri).ToString();
            }
            str = new Uri(relativeUri).ToString();
        }
        catch (Exception)
        {
            str = null;
        }
        return str;
    }

    public virtual Stream GetEntity(string uri)
    {
        int index = 14;
        // The prefix match ignores case because the candidate substring is lowercased. The strict
        // length check keeps Substring from throwing and requires at least one character after the
        // prefix.
        if ((uri.Length > CollID.b("", index).Length) && (uri.Substring(0, CollID.b("", index).Length).ToLower() == CollID.b("", index)))
        {
            bool isBase64 = false;
            int start = CollID.b("", index).Length;
            int pos = start;
            // Skips the media part up to the first ',' or ';'.
            while ((pos < uri.Length) && (uri[pos] != ',') && (uri[pos] != ';'))
            {
                pos++;
            }
            while ((pos < uri.Length) && (uri[pos] == ';'))
            {
                pos++;
                // Each parameter is trimmed of spaces and control characters (anything <= ' ') on
                // both sides. For example, with ";  p ,QQ==" remaining, start lands on 'p', pos
                // stops at ',', and end backs off the trailing space, so the parameter is "p".
                while ((pos < uri.Length) && (uri[pos] <= ' '))
                {
                    pos++;
                }
                start = pos;
                while ((pos < uri.Length) && (uri[pos] != ',') && (uri[pos] != ';'))
                {
                    pos++;
                }
                int end = pos;
                while ((start < end) && (uri[end - 1] <= ' '))
                {
                    end--;
                }
                if (uri.Substring(start, end - start).ToLower() == CollID.b("", index))
                {
                    isBase64 = true;
                }
            }
            // Without a ',' the URI is not decoded here and falls through to the XmlUrlResolver
            // below.
            if ((pos < uri.Length) && (uri[pos] == ','))
            {
                pos++;
                if (isBase64)
                {
                    // Convert.FromBase64String throws FormatException on a malformed payload. The
                    // other branch turns percent escapes into bytes.
                    return new MemoryStream(Convert.FromBase64String(uri.Substring(pos)));
                }
                return new MemoryStream(HttpUtility.UrlDecodeToBytes(uri.Substring(pos)));
            }
        }
        try
        {
            // Only NotSupportedException is caught. A string that is not an absolute URI makes new
            // Uri throw UriFormatException out of this method.
            return (this.urlResolver.GetEntity(new Uri(uri), "", typeof(Stream)) as Stream);
        }
        catch (NotSupportedException)
        {
        }
        return null;
    }
}
