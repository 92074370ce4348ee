/*
 * Builds an ArrayList of EmbeddedImage records from a workbook's node collections, converting each
 * ObjectStream into one record and appending records in collection order.
 */
using System.Collections;

internal class NodeRecordList : ArrayList
{

	internal static EmbeddedImage ToRecord(ObjectStream A_0)
	{
		EmbeddedImage embeddedImage = new EmbeddedImage();
		embeddedImage.aqmf(A_0.aqna());
		embeddedImage.aqmf(A_0.aqnb());
		// The flag is true only when aqnn() returns exactly 4.
		embeddedImage.aqmc = A_0.aqnn() == 4;
		return embeddedImage;
	}

	internal void AddNodes(NodeCollection A_0)
	{
		foreach (ObjectStream currentItem in A_0)
		{
			EmbeddedImage embeddedImage = NodeRecordList.ToRecord(currentItem);
			this.Add(embeddedImage);
		}
	}

	internal void AppendLeft(Workbook2 A_0)
	{
		NodeCollection r0;
		// Nothing is added when either accessor returns null or the collection is empty.
		if (A_0.tfp() == null || A_0.tfp().aqmo() == null || A_0.tfp().aqmn().Count == 0)
		{
			return;
		}
		r0 = A_0.tfo().aqmn();
		this.AddNodes(r0);
	}

	internal void AppendRight(Workbook2 A_0)
	{
		NodeCollection r0;
		if (A_0.tfr() == null || A_0.tfr().aqmo() == null || A_0.tfr().aqmn().Count == 0)
		{
			return;
		}
		r0 = A_0.tfq().aqmn();
		this.AddNodes(r0);
	}

	/// <summary>
	/// The cast throws if a non-EmbeddedImage was added through the base class.
	/// </summary>
	public new EmbeddedImage this[int index]
	{
		get { return (EmbeddedImage) base[index]; }
	}
}
