/*
 * An XML element that keeps two helpers, an AnimationXmlState and a PaddingValues, each built from
 * the element and saved back into it, plus one attribute in the element's own namespace.
 * ProcessDescendants first runs the base step and then creates both helpers, which replaces any
 * helpers set through Connector or Binder. ProcessChildElements saves both helpers before its base
 * step. It therefore needs ProcessDescendants or both setters to have run first, or the saves hit
 * null fields.
 */
using System.Xml;

#pragma warning disable 1591

internal class NamespaceAttributeElement : PresentationXmlElement2
	{
		protected AnimationXmlState ConnectorHandler;

		protected PaddingValues BinderHandler;

		internal static readonly string NamespaceAttributeName =
			Spire.Presentation.Collections.AnimationEffectCollection.b(
				"\x0003000C\x000B0010\x00020015\x0000000D\x000B0008\x00040019\x00080019" +
				"\x00060000\x00060001\x000E0002\x0009001C\x000A0001\x000D000F",
				1);

		public NamespaceAttributeElement(string prefix, string localName, string namespaceUri, XmlDocument document)
			: base(prefix, localName, namespaceUri, document)
		{
		}

		internal override void ProcessDescendants()
		{
			base.ProcessDescendants();
			ConnectorHandler = new AnimationXmlState(this);
			BinderHandler = new PaddingValues(this);
		}

		internal override void ProcessChildElements()
		{
			ConnectorHandler.Save(this);
			BinderHandler.Save(this);
			base.ProcessChildElements();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public AnimationXmlState Connector()
		{
			return ConnectorHandler;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void Connector(AnimationXmlState value)
		{
			ConnectorHandler = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public PaddingValues Binder()
		{
			return BinderHandler;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void Binder(PaddingValues value)
		{
			BinderHandler = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string AttributeValue()
		{
			// The attribute name is built at call time, and the lookup passes the element's
			// NamespaceURI, so only an attribute in that same namespace is found.
			return GetAttribute(
				Spire.Presentation.Collections.AnimationEffectCollection.b(
					"\x000F0006\x000B000E\x000F0017\x00000008\x00000004\x000A000D\x000C0010" +
					"\x0001001B\x00040003\x0007001A\x000F000F\x000E0008" + (char) ('v' - 23),
					8),
				
				NamespaceURI);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void AttributeValue(string value)
		{
			SetAttribute(
				Spire.Presentation.Collections.AnimationEffectCollection.b(
					"\x0001000F\x00000007\x000C000F\x00000004\x00020012\x00060005\x0004000C" +
					"\x000B000D\x000A0018\x00080005\x000C001C\x000E0001\x00000003\x000D000D" +
					'\u0013',
					10),
				NamespaceURI,
				value);
		}
	}
