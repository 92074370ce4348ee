/*
 * Searches the relationship child elements below this element by relation id or by name, over one
 * node list that is fetched on first use and then reused by both lookups.
 */
using System;
using System.Collections;
using System.Xml;

internal class EffectElement3 : XmlElement
{
	private XmlNodeList relationshipNodes;

	internal static readonly string ElementTag;

	public EffectElement3(string prefix, string localName, string namespaceUri, XmlDocument document)
		: base(prefix, localName, namespaceUri, document)
	{
	}

	/// <summary>
	/// Returns the first relationship whose RelationId equals relationId exactly, or null when none
	/// does.
	/// </summary>
	public RelationshipElement FindEffect(string relationId)
	{
		foreach (RelationshipElement relationship in RelationshipNodes)
		{
			if (relationship.RelationId == relationId)
			{
				return relationship;
			}
		}
		return null;
	}

	public RelationshipElement[] FindEffects(string name)
	{
		ArrayList list = new ArrayList();
		XmlNodeList nodes = RelationshipNodes;
		// A slash in name selects a match on Target, otherwise on FileName; for example
		// "media/a.png" is compared with Target and "a.png" with FileName.
		if (name.IndexOf('/') >= 0)
		{
			foreach (RelationshipElement relationship in nodes)
			{
				if (relationship.Target == name)
				{
					list.Add(relationship);
				}
			}
		}
		else
		{
			foreach (RelationshipElement relationship in nodes)
			{
				if (relationship.FileName == name)
				{
					list.Add(relationship);
				}
			}
		}
		// Returns an empty array when nothing matches.
		return (RelationshipElement[])list.ToArray(typeof(RelationshipElement));
	}

	private XmlNodeList RelationshipNodes
	{
		get
		{
			if (relationshipNodes == null)
			{
				relationshipNodes = GetElementsByTagName(RelationshipElement.RelationshipName);
			}
			return relationshipNodes;
		}
	}

	static EffectElement3()
	{
		ElementTag = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 7);
	}
}
