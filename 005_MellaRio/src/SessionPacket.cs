/*
 * A session-kind Shape holding a Mapping. Apply copies base state, then the source's mapping when
 * it has one.
 */
#nullable disable
internal class SessionPacket : Shape
{
	internal SessionPacket(Owner owner)
		: base(owner, PacketKind.Session, (object) owner)
	{
		this.eim = new Mapping(this);
	}

	internal void Apply(SessionPacket source, CellMapping mapping)
	{
		base.eix((Shape) source, mapping);
		if (source.eim == null)
			return;
		this.enm().tqj(source.eim);
	}
}
