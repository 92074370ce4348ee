/*
 * Reads a relationship element's attributes and derives names from them: FileName cuts Target
 * after its last slash, and ResolvePath rebuilds TargetMode against the owning EffectDocument2's
 * Label.
 */
using System.Xml;

internal class RelationshipElement : XmlElement
{
	private static readonly char[] Separators;

	internal static readonly string RelationshipName;

	public RelationshipElement(string prefix, string localName, string namespaceURI, XmlDocument doc)
		: base(prefix, localName, namespaceURI, doc)
	{
	}

	public string RelationId
	{
		get
		{
			return GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 12));
		}
	}

	public string FileName
	{
		get
		{
			string text = Target;
			// With no slash the whole target is the name; "x/y.xml" gives "y.xml".
			int num = text.LastIndexOf('/');
			if (num < 0)
			{
				return text;
			}
			return text.Substring(num + 1, text.Length - num - 1);
		}
	}

	public string Target
	{
		get
		{
			return GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 7));
		}
	}

	public string TargetMode
	{
		get
		{
			return GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 9));
		}
	}

	public string ResolvePath()
	{
		string result = TargetMode;
		// Empty and slash-rooted values come back unchanged.
		if (result.Length == 0 || result[0] == '/')
		{
			return result;
		}
		string pathToken = Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 18);
		if (result.IndexOf(pathToken) > 0)
		{
			return result;
		}
		// Joins Label and the value with '/', then splits; a token segment is cleared with the
		// nearest uncleared segment before it.
		string[] parts = string.Concat(((EffectDocument2)OwnerDocument).Label, "/", result).Split(Separators);
		for (int i = 0; i < parts.Length; i++)
		{
			if (parts[i] == pathToken)
			{
				parts[i] = null;
				int previous = i - 1;
				while (previous > 0 && parts[previous] == null)
				{
					previous--;
				}
				parts[previous] = null;
			}
		}
		result = string.Empty;
		foreach (string part in parts)
		{
			if (part != null && part.Length > 0)
			{
				// Each kept segment is prefixed by the token: token T, Label "a/b", value "T/c"
				// leave a and c, giving "TaTc".
				result = result + pathToken + part;
			}
		}
		return result;
	}

	static RelationshipElement()
	{
		Separators = new char[1] { '/' };
		RelationshipName = Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 6);
	}
}
