/*
 * Resolves URI strings to absolute form and opens them as streams. Inline data URIs are decoded in
 * memory and every other URI is handed to an XmlUrlResolver. OpenStream reads a media-type
 * segment, then semicolon-separated parameters, then a comma before the payload. The payload is
 * base64-decoded if any parameter matches the marker, and URL-decoded otherwise.
 */
using System;
using System.IO;
using System.Xml;
using System.Web;
namespace Spire.Presentation.Collections;
internal class DataUrlResolver
{
	private readonly XmlUrlResolver urlResolver = new XmlUrlResolver();

	private const string DataPrefix = "data:";

	private const string Base64Marker = "base64";

	public virtual string ResolveUri(string baseUri, string relativeUri)
	{
		// Any failure, such as a malformed URI, yields null rather than an exception.
		try
		{
			if (baseUri == null)
			{
				return new Uri(relativeUri).ToString();
			}
			return new Uri(new Uri(baseUri), relativeUri).ToString();
		}
		catch (Exception)
		{
			return null;
		}
	}

	public virtual Stream OpenStream(string uri)
	{
		// The URI must be strictly longer than the prefix, and the prefix is compared
		// case-insensitively. A null uri throws here.
		if (uri.Length > TextLineFormatCollection.b("", 14).Length && uri.Substring(0, TextLineFormatCollection.b("", 14).Length).ToLower() == TextLineFormatCollection.b("", 14))
		{
			bool isBase64 = false;
			int start = TextLineFormatCollection.b("", 14).Length;
			int pos = start;
			while (pos < uri.Length && uri[pos] != ',' && uri[pos] != ';')
			{
				pos++;
			}
			// Each ';' starts a parameter. Characters at or below ' ' are trimmed from both ends
			// before the comparison.
			while (pos < uri.Length && uri[pos] == ';')
			{
				pos++;
				while (pos < uri.Length && uri[pos] <= ' ')
				{
					pos++;
				}
				start = pos;
				while (pos < uri.Length && uri[pos] != ',' && uri[pos] != ';')
				{
					pos++;
				}
				int end = pos;
				while (start < end && uri[end - 1] <= ' ')
				{
					end--;
				}
				if (uri.Substring(start, end - start).ToLower() == TextLineFormatCollection.b("", 14))
				{
					isBase64 = true;
				}
			}
			// With no comma, the input falls through to the resolver below.
			if (pos < uri.Length && uri[pos] == ',')
			{
				pos++;
				if (isBase64)
				{
					// Invalid base64 throws FormatException, which is not caught.
					return new MemoryStream(Convert.FromBase64String(uri.Substring(pos)));
				}
				return new MemoryStream(HttpUtility.UrlDecodeToBytes(uri.Substring(pos)));
			}
		}
		try
		{
			// Only NotSupportedException is caught. A relative uri makes the Uri constructor
			// throw, and that exception propagates.
			return urlResolver.GetEntity(new Uri(uri), null, typeof(Stream)) as Stream;
		}
		catch (NotSupportedException)
		{
			return null;
		}
	}
}
