/*
 * Four small serializers, each keeping values from a named child of an ElementNode and writing
 * them back under the same name. The Read methods reassign their argument to the result of dcg
 * with the class's element name and the node's namespace before reading from it; ReadGroup does
 * this only when needed. Each Write method reassigns its argument to the result of dch with that
 * name before writing. EnumAttributeSerializer takes its element name from the AttributeKind2
 * given to its constructor. GroupSerializer composes other serializers the same way
 * ShapeSerializer does.
 */
using System;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class EnumAttributeSerializer
{
	/// <summary>
	/// Fixed at construction; it only selects AttributeName and is never written out itself.
	/// </summary>
	internal readonly AttributeKind2 Kind;
	internal string AttributeName;
	/// <summary>
	/// Starts true, so an instance that was never read writes true.
	/// </summary>
	internal bool IsEnabled = true;

	internal EnumAttributeSerializer(AttributeKind2 A_0)
	{
		this.Kind = A_0;
		// A Kind outside the seven cases listed leaves AttributeName null.
		switch (this.Kind)
		{
		case AttributeKind2.Notes:
			AttributeName = TextLineFormatCollection.b(string.Empty, 13);
			break;
		case AttributeKind2.Body:
			AttributeName = TextLineFormatCollection.b(string.Empty, 13);
			break;
		case AttributeKind2.None:
			AttributeName = TextLineFormatCollection.b(string.Empty, 13);
			break;
		case AttributeKind2.Outline:
			AttributeName = TextLineFormatCollection.b(string.Empty, 13);
			break;
		case AttributeKind2.Handout:
			AttributeName = TextLineFormatCollection.b(string.Empty, 13);
			break;
		case AttributeKind2.Title:
			AttributeName = TextLineFormatCollection.b(string.Empty, 13);
			break;
		case AttributeKind2.Custom:
			AttributeName = TextLineFormatCollection.b(string.Empty, 13);
			break;
		}
	}

	internal void ReadEnumAttribute(ElementNode A_0)
	{
		A_0 = A_0.dcg(AttributeName, A_0.NamespaceURI);
		// The trailing true is the same value IsEnabled starts with.
		IsEnabled = A_0.dcg(TextLineFormatCollection.b(string.Empty, 8), string.Empty, true);
	}

	internal void WriteEnumAttribute(ElementNode A_0)
	{
		A_0 = A_0.dch(AttributeName, A_0.NamespaceURI);
		A_0.dcj(TextLineFormatCollection.b(string.Empty, 6), string.Empty, IsEnabled);
	}
}


internal class ReferenceSerializer
{
	/// <summary>
	/// Starts as the empty string, not null, so WriteReference has a value for SetAttribute even
	/// before any read.
	/// </summary>
	internal string ReferenceId = string.Empty;
	internal bool IsResolved = true;
	internal static string ReferenceName = TextLineFormatCollection.b(string.Empty, 14);

	internal void ReadReference(ElementNode A_0)
	{
		A_0 = A_0.dcg(ReferenceName, A_0.NamespaceURI);
		// ReferenceId comes from GetAttribute on the child found above, and IsResolved comes from
		// a dcg call on that same child.
		ReferenceId = A_0.GetAttribute(TextLineFormatCollection.b(string.Empty, 9));
		IsResolved = A_0.dcg(TextLineFormatCollection.b(string.Empty, 9), string.Empty, true);
	}

	internal void WriteReference(ElementNode A_0)
	{
		A_0 = A_0.dch(ReferenceName, A_0.NamespaceURI);
		A_0.SetAttribute(TextLineFormatCollection.b(string.Empty, 7), ReferenceId);
		A_0.dcj(TextLineFormatCollection.b(string.Empty, 7), string.Empty, IsResolved);
	}
}

internal class ScaleSerializer
{
	/// <summary>
	/// Stays 0 until ReadScale runs; the read passes 0f as its trailing argument.
	/// </summary>
	internal float ScaleFactor;
	internal static string ScaleName = TextLineFormatCollection.b(string.Empty, 9);

	internal void ReadScale(ElementNode A_0)
	{
		A_0 = A_0.dcg(ScaleName, A_0.NamespaceURI);
		ScaleFactor = A_0.__n4b227777d4dd1fc61c6f884f(TextLineFormatCollection.b(string.Empty, 19), string.Empty, 0f);
	}

	internal void WriteScale(ElementNode A_0)
	{
		A_0 = A_0.dch(ScaleName, A_0.NamespaceURI);
		A_0.dcg(TextLineFormatCollection.b(string.Empty, 1), string.Empty, ScaleFactor, float.NaN);
	}
}

internal class GroupSerializer
{
	/// <summary>
	/// Kept as a node and appended whole by WriteGroup.
	/// </summary>
	internal ElementNode GroupElement;
	internal ContainerElement TextRun;
	internal FlagSerializer2 Border;
	internal IndexElement Effect;
	internal ActiveSlideWriter SlideWriter;
	internal static string GroupName = TextLineFormatCollection.b(string.Empty, 19);

	internal void ReadGroup(ElementNode A_0)
	{
		// ReadGroup accepts either the group node itself or its parent, and calls dcg only when
		// A_0's LocalName differs from GroupName.
		if (!A_0.LocalName.Equals(GroupName))
		{
			A_0 = A_0.dcg(GroupName, A_0.NamespaceURI);
		}
		GroupElement = A_0.dcg(TextLineFormatCollection.b(string.Empty, 7), A_0.NamespaceURI);
		if (A_0.dcg(ContainerElement.ContainerElementName, A_0.NamespaceURI) != null)
		{
			TextRun = new ContainerElement();
			TextRun.ReadContainer(A_0);
		}
		if (A_0.dcg(FlagSerializer2.aydy, A_0.NamespaceURI) != null)
		{
			Border = new FlagSerializer2();
			Border.ReadFlag(A_0);
		}
		if (A_0.dcg(IndexElement.PriorityElementName, A_0.NamespaceURI) != null)
		{
			Effect = new IndexElement();
			Effect.ReadPriority(A_0);
		}
		if (A_0.dcg(TextLineFormatCollection.b(string.Empty, 7), A_0.NamespaceURI) != null)
		{
			// Created with a null IActiveSlide and then filled by atoe from A_0.
			SlideWriter = new ActiveSlideWriter((IActiveSlide)null);
			SlideWriter.atoe(A_0, TextLineFormatCollection.b(string.Empty, 7), A_0.NamespaceURI);
		}
	}

	internal void WriteGroup(ElementNode A_0)
	{
		A_0 = A_0.dch(GroupName, A_0.NamespaceURI);
		// Children are written as Effect, Border, TextRun, SlideWriter, then GroupElement, an
		// order unlike the one ReadGroup visits them in; null fields are skipped.
		if (Effect != null)
		{
			Effect.WritePriority(A_0);
		}
		if (Border != null)
		{
			Border.WriteFlag(A_0);
		}
		if (TextRun != null)
		{
			TextRun.WriteContainer(A_0);
		}
		if (SlideWriter != null)
		{
			SlideWriter.atof(A_0, TextLineFormatCollection.b(string.Empty, 3), A_0.NamespaceURI);
		}
		if (GroupElement != null)
		{
			A_0.AppendChild(GroupElement);
		}
	}
}
