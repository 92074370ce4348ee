/// <summary>
/// Produces a relationship id string. A non-empty RelationshipName takes priority; otherwise, if
/// UseNumericId is set, the result is rId plus the number, such as rId7 for 7; otherwise it is the
/// empty string. WriteRelationshipId writes that result under the given tag.
/// </summary>
internal class RelationshipIdHolder
{
	internal uint RelationshipNumber;

	internal string RelationshipName;

	internal bool UseNumericId;

	public RelationshipIdHolder()
	{
	}

	internal void WriteRelationshipId(byte tag, PacketBuffer buffer)
	{
		buffer.WriteOptionalTaggedUnicode(tag, GetRelationshipId());
	}

	internal string GetRelationshipId()
	{
		string result;
		if (!string.IsNullOrEmpty(this.RelationshipName))
		{
			result = this.RelationshipName;
		}
		else if (this.UseNumericId)
		{
			result = "rId" + this.RelationshipNumber.ToString();
		}
		else
		{
			result = "";
		}
		return result;
	}
}
