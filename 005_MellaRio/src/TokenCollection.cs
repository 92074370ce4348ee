/*
 * Keeps a list of CellValue4 items sharing the owner given at construction; Add wraps each value
 * in a new CellValue4 tied to that owner, once per value in the params overload.
 */
using System.Collections;

internal class TokenCollection : CollectionBase, NodeList2
{
	private CellValue4 owner;

	internal TokenCollection(CellValue4 parent)
	{
		owner = parent;
	}

	public ArgumentList this[int index]
	{
		get { return (ArgumentList)InnerList[index]; }
	}

	internal CellValue4 GetValue(int index)
	{
		return (CellValue4)InnerList[index];
	}

	public ArgumentList Add(object value)
	{
		CellValue4 cellValue = new CellValue4(owner, value);
		InnerList.Add(cellValue);
		return cellValue;
	}

	public void Add(params object[] values)
	{
		for (int i = 0; i < values.Length; i++)
		{
			Add(values[i]);
		}
	}
}
