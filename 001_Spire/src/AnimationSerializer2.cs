/*
 * Keeps one ChartGrouping value, CurrentHandle, and moves it to and from a named child element.
 * The static constructor resolves that element name and a three-entry name table. ReadElement
 * turns the child's attribute back into an index through the table, and WriteElement stores the
 * index through the same table.
 */
using Spire.Presentation.Collections;

internal class AnimationSerializer2
{
	internal static string ElementName;
	internal static readonly NamedIndexList QualifiedNames;

	internal ChartGrouping CurrentHandle = ChartGrouping.Standard;

	static AnimationSerializer2()
	{
		string[] names;

		ElementName = AnimationEffectCollection.ResolveText("", 3);
		names = new string[3];
		names[0] = AnimationEffectCollection.ResolveText("", 3);
		names[1] = AnimationEffectCollection.ResolveText("", 3);
		names[2] = AnimationEffectCollection.ResolveText("", 3);
		QualifiedNames = new NamedIndexList(names);
	}

	internal void ReadElement(ElementNode node)
	{
		node = node.SelectSingleNode(ElementName, node.NamespaceURI);
		// Standard is passed as the fallback index and is also the field's initial value.
		CurrentHandle = (ChartGrouping)node.ReadIndexAttribute(QualifiedNames, AnimationEffectCollection.ResolveText("", 19), "", (int)ChartGrouping.Standard);
	}

	internal void WriteElement(ElementNode node)
	{
		node = node.GetOrCreateChild(ElementName, node.NamespaceURI);
		node.WriteIndexAttribute(QualifiedNames, AnimationEffectCollection.ResolveText("", 18), "", (int)CurrentHandle);
	}
}
