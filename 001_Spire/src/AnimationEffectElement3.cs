/*
 * Moves one animation element and its parts between an ElementNode tree and the fields of this
 * object. ReadXml starts at the wrapper child named ElementName if there is one, then checks for
 * each known child kind and builds a helper object that parses it into a single field or into one
 * of three lists. WriteXml always appends a new wrapper child and writes the held parts into it in
 * its own fixed order, which is not the order ReadXml looks for them. The paired TimingData and
 * EnterEffect methods read and replace TimingChild and LayerChild2.
 */
using System.Collections;
using Spire.Presentation.Collections;

internal class AnimationEffectElement3 : AnimationNodeBase
{
	internal override void ReadXml(ElementNode A_0)
	{
		ElementNode _loc2_;
		// If the wrapper child is present, parsing continues from it; otherwise A_0 itself is
		// treated as the wrapper, so both wrapped and bare input are accepted.
		if ((_loc2_ = A_0.FindChild(AnimationEffectElement3.ElementName, A_0.NamespaceURI)) != null)
		{
			A_0 = _loc2_;
		}
		// This is only a presence check: the helper is given the parent node A_0, not the child
		// that was found.
		if (A_0.FindChild(DataLabelSerializer.ElementName, A_0.NamespaceURI) != null)
		{
			this.TimingChild = new DataLabelSerializer();
			this.TimingChild.ReadXml(A_0);
		}
		if (A_0.FindChild(ElementCollection.RootName, A_0.NamespaceURI) != null)
		{
			this.TextRange = new ElementCollection();
			this.TextRange.ReadItems(A_0);
		}
		// The list is cleared before refilling, so calling ReadXml again replaces earlier items
		// instead of adding to them, and no matching children leaves it empty.
		this.ParagraphList.Clear();
		ElementNode[] array2 = A_0.FindChildren(BuildStepElement.ElementName, A_0.NamespaceURI);
		foreach (var current in array2)
		{
			BuildStepElement spr3 = new BuildStepElement();
			spr3.ReadXml(current);
			this.ParagraphList.Add(spr3);
		}
		this.StepElements.Clear();
		ElementNode[] array3 = A_0.FindChildren(ShapeSerializer.RootElementName, A_0.NamespaceURI);
		foreach (var current in array3)
		{
			ShapeSerializer spr4 = new ShapeSerializer();
			spr4.ReadChildren(current);
			this.StepElements.Add(spr4);
		}
		// The found child node is kept as it is, or null when absent, and WriteXml appends that
		// same node back.
		this.ConditionNode = A_0.FindChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", 5), A_0.NamespaceURI);
		if (A_0.FindChild(SoundEffectNode.ElementName, A_0.NamespaceURI) != null)
		{
			this.SoundEffect = new SoundEffectNode();
			this.SoundEffect.ReadXml(A_0);
		}
		if (A_0.FindChild(IntegerAttributeWrapper.AttributeName, A_0.NamespaceURI) != null)
		{
			this.ShapeTarget = new IntegerAttributeWrapper();
			this.ShapeTarget.ReadValue(A_0);
		}
		if (A_0.FindChild(ChartSpaceSerializer.RootElementName, A_0.NamespaceURI) != null)
		{
			this.SequenceChild = new ChartSpaceSerializer();
			this.SequenceChild.ReadParts(A_0);
		}
		// Explicit cast: null passes through, but a found node of another type throws
		// InvalidCastException.
		this.CommonTiming = (ExtensionElement)A_0.FindChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", 5), A_0.NamespaceURI);
		this.TargetElements.Clear();
		ElementNode[] array = A_0.FindChildren(ChildElementReader.NamespaceUri, A_0.NamespaceURI);
		foreach (var current in array)
		{
			ChildElementReader spr = new ChildElementReader();
			// Unlike the single-field helpers, each list helper is handed its own matching child
			// rather than the parent.
			spr.ReadChildElements(current);
			this.TargetElements.Add(spr);
		}
		if (A_0.FindChild(EffectTimingWriter.NodeName, A_0.NamespaceURI) != null)
		{
			this.TimingWriter = new EffectTimingWriter();
			this.TimingWriter.ReadTimingNode(A_0);
		}
		if (A_0.FindChild(ChartElementNode.ElementName, A_0.NamespaceURI) != null)
		{
			this.LayerChild2 = new ChartElementNode();
			this.LayerChild2.ReadXml(A_0, ChartElementNode.ElementName);
		}
	}
	internal override void WriteXml(ElementNode A_0)
	{
		// From here on A_0 is the new wrapper, so every part below is written inside it.
		A_0 = A_0.AppendChildElement(AnimationEffectElement3.ElementName, A_0.NamespaceURI);
		if (this.SoundEffect != null)
		{
			this.SoundEffect.WriteXml(A_0);
		}
		if (this.ShapeTarget != null)
		{
			this.ShapeTarget.WriteValue(A_0);
		}
		if (this.TimingWriter != null)
		{
			this.TimingWriter.WriteTimingNode(A_0);
		}
		if (this.CommonTiming != null)
		{
			A_0.AppendChild(this.CommonTiming);
		}
		if (this.SequenceChild != null)
		{
			this.SequenceChild.WriteParts(A_0);
		}
		foreach (BuildStepElement spr2 in this.ParagraphList)
		{
			spr2.WriteXml(A_0);
		}
		if (this.TextRange != null)
		{
			this.TextRange.WriteItems(A_0);
		}
		foreach (ChildElementReader spr in this.TargetElements)
		{
			spr.WriteChildElements(A_0);
		}
		// With three or more StepElements the method throws, and the parts already appended above
		// stay in the output tree.
		if (this.StepElements.Count > 2)
		{
			throw new ProcessingException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 17));
		}
		foreach (ShapeSerializer spr3 in this.StepElements)
		{
			spr3.WriteChildren(A_0);
		}
		if (this.TimingChild != null)
		{
			this.TimingChild.WriteXml(A_0);
		}
		if (this.LayerChild2 != null)
		{
			this.LayerChild2.WriteXml(A_0, ChartElementNode.ElementName);
		}
		if (this.ConditionNode != null)
		{
			// The node stored by ReadXml is appended directly, not rebuilt.
			A_0.AppendChild(this.ConditionNode);
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override DataLabelSerializer TimingData()
	{
		return this.TimingChild;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override void TimingData(DataLabelSerializer A_0)
	{
		this.TimingChild = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override ChartElementNode EnterEffect()
	{
		return this.LayerChild2;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override void EnterEffect(ChartElementNode A_0)
	{
		this.LayerChild2 = A_0;
	}
	/// <summary>
	/// Null unless ReadXml found the child or TimingData was given a value.
	/// </summary>
	internal DataLabelSerializer TimingChild;
	internal ArrayList StepElements = new ArrayList();
	internal ElementNode ConditionNode;
	internal ArrayList TargetElements = new ArrayList();
	internal ChartSpaceSerializer SequenceChild;
	/// <summary>
	/// Set by ReadXml or by EnterEffect(ChartElementNode), and read back through EnterEffect().
	/// </summary>
	internal ChartElementNode LayerChild2;
	internal static string ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 6);
}
