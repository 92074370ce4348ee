/*
 * Resolves a relative URI against an optional base URI and opens a stream for an absolute URI.
 * Data URIs are parsed by hand: the media type is skipped, each semicolon parameter is trimmed and
 * compared case-insensitively with base64, and the text after the comma is base64-decoded or
 * URL-decoded into a memory stream. Other URIs go to WebRequest or XmlUrlResolver.
 * SharedResourceResolver offers one shared instance that keeps the base behaviour.
 */
using System;

internal class ResourceUriResolver{
	private const string DataScheme = "data:";
	private const string Base64Token = "base64";
	public virtual string ResolveUri(string baseUri, string relativeUri){
		string result;
		try{
			if(baseUri != null)
			{
			result = new Uri(new Uri(baseUri), relativeUri).ToString();
			}			else			{
			result = new Uri(relativeUri).ToString();
			}
		}		catch(Exception){
			// Any failure to build the URI, such as a malformed string or a relative URI with no
			// base, gives null instead of an exception.
			result = null;
		}
		return result;
	}
	private readonly System.Xml.XmlUrlResolver urlResolver = new System.Xml.XmlUrlResolver();
	public virtual System.IO.Stream GetEntity(string absoluteUri){
		if(absoluteUri.Length > DataScheme.Length)
		{
			if(absoluteUri.Substring(0, DataScheme.Length).ToLower(System.Globalization.CultureInfo.InvariantCulture) == DataScheme)
			{
				bool isBase64 = false;
				int position = DataScheme.Length;
				while(position < absoluteUri.Length){
					if(absoluteUri[position] == ',' || absoluteUri[position] == ';')
						break;
					position++;
				}
				
				// For "data:text/plain; BASE64 ,..." the parameter is trimmed of spaces to
				// "BASE64", which sets isBase64.
				while(position < absoluteUri.Length && absoluteUri[position] == ';'){
					position++;
					while(position < absoluteUri.Length){
						if(absoluteUri[position] > ' ')
							break;
						position++;
					}
					
					int parameterStart = position;
					while(position < absoluteUri.Length){
						if(absoluteUri[position] == ',' || absoluteUri[position] == ';')
							break;
						position++;
					}
					
					int parameterEnd = position;
					while(parameterEnd > parameterStart){
						if(absoluteUri[parameterEnd-1] > ' ')
							break;
						parameterEnd--;
					}
					
					if(absoluteUri.Substring(parameterStart, parameterEnd - parameterStart).ToLower(System.Globalization.CultureInfo.InvariantCulture) == Base64Token)
						isBase64 = true;
				}
				
				// With no comma there is no payload, so the URI falls through to the general
				// handlers below.
				if(position < absoluteUri.Length && absoluteUri[position] == ',')
				{
					position++;
					if(!isBase64)
					{
						return new System.IO.MemoryStream(System.Web.HttpUtility.UrlDecodeToBytes(absoluteUri.Substring(position)));
					}
					return new System.IO.MemoryStream(System.Convert.FromBase64String(absoluteUri.Substring(position)));
				}
			}
		}
		try
		{
			if(absoluteUri.StartsWith("data:"))
			{
				return System.Net.WebRequest.Create(absoluteUri).GetResponse().GetResponseStream();
			}
			return this.urlResolver.GetEntity(new Uri(absoluteUri), "", typeof(System.IO.Stream)) as System.IO.Stream;
		}
		catch (System.NotSupportedException) { return null; } }}
internal class SharedResourceResolver:ResourceUriResolver{
	internal static readonly SharedResourceResolver Instance = new SharedResourceResolver();
	
	public override System.IO.Stream GetEntity(string absoluteUri){
		return base.GetEntity(absoluteUri);
	}}
