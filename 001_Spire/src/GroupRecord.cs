/// <summary>
/// A record of type 4103 that, when newly built, holds one DocumentContainer. GetShapeRecord finds
/// it through bfl with code 4101, and FindShapeReference returns that container's Header() or null
/// when no container is found.
/// </summary>
internal class GroupRecord : RecordBase, IEffectOwner, AnimationEffect4
{
	internal const int GroupTypeId = 4103;

	internal GroupRecord()
	{
		base.RecordType = 4103;
		__n4e07408562bedb8b60ce05c1((short)15);
		base.bfk.Add(new DocumentContainer());
	}

	internal GroupRecord(object owner, int recordType, int offset, int length, byte[] data)
		: base(owner, recordType, offset, length, data)
	{
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 4103;
	}

	public DocumentContainer GetShapeRecord()
	{
		return (DocumentContainer)bfl(4101);
	}

	public StyleRecord2 FindShapeReference()
	{
		StyleRecord2 result = null;
		DocumentContainer container;
		if ((container = GetShapeRecord()) != null)
		{
			result = container.Header();
		}
		return result;
	}
}
