// Another copy of VisibilitySerializer (moved out of adgc0bff82576c34010af298e3ba48ab677.cs); the copy in PresentationDocument.cs is built.
using System;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class VisibilitySerializer
{
	internal bool IsVisible = true;
	internal static string VisibilityName = TextLineFormatCollection.b(string.Empty, 14);

	internal void ReadVisibility(ElementNode A_0)
	{
		A_0 = A_0.dcg(VisibilityName, A_0.NamespaceURI);
		IsVisible = A_0.dcg(TextLineFormatCollection.b(string.Empty, 7), string.Empty, true);
	}

	internal void WriteVisibility(ElementNode A_0)
	{
		A_0 = A_0.dch(VisibilityName, A_0.NamespaceURI);
		A_0.dcj(TextLineFormatCollection.b(string.Empty, 6), string.Empty, IsVisible);
	}
}
