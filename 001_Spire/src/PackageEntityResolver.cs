using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal class PackageEntityResolver : XmlUrlResolver
{
	private Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();

	public PackageEntityResolver(sprẶ package, bool rebasePaths)
	{
		entries = new Dictionary<string, byte[]>();
		string prefix = "ms-package://";
		foreach (ResourceEntry item in package)
		{
			if (item.__n8b3ded6986c981496ff2e029())
			{
				continue;
			}
			byte[] data = new byte[item.ᜢ()];
			Stream stream = item.__nf1d07b80994e46a0992108fb();
			try
			{
				int offset = 0;
				// Read may return fewer bytes than asked, so the loop repeats; if the stream ends
				// early, the rest of the buffer stays zero.
				while (offset < data.Length)
				{
					int read = stream.Read(data, offset, data.Length - offset);
					if (read == 0)
					{
						break;
					}
					offset += read;
				}
			}
			finally
			{
				stream?.Dispose();
			}
			if (!rebasePaths)
			{
				AddEntry(prefix + item.__n7e6de8310002e8a3b1672ab1(), data);
				continue;
			}
			if (!item.__n7e6de8310002e8a3b1672ab1().StartsWith(prefix))
			{
				AddEntry(prefix + item.__n7e6de8310002e8a3b1672ab1(), data);
				continue;
			}
			// Only when rebasePaths is set and the name already starts with the prefix are the
			// name's first five characters dropped before the prefix is added.
			AddEntry(prefix + item.__n7e6de8310002e8a3b1672ab1().Substring(5), data);
		}
	}

	public PackageEntityResolver(Dictionary<string, byte[]> source)
	{
		entries = new Dictionary<string, byte[]>(source);
	}

	private void AddEntry(string key, byte[] data)
	{
		// Dictionary.Add throws ArgumentException when two items produce the same key, which stops
		// the constructor.
		entries.Add(key, data);
	}

	public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
	{
		// Unknown or null URIs return null without falling back to the base resolver, and any
		// exception while building the stream also ends in null.
		if (absoluteUri != null && entries.ContainsKey(absoluteUri.AbsoluteUri))
		{
			try
			{
				// Each call wraps the stored array in a new non-writable stream, so separate
				// readers never share a position.
				return new MemoryStream(entries[absoluteUri.AbsoluteUri], writable: false);
			}
			catch (Exception)
			{
			}
		}
		return null;
	}
}
