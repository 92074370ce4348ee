/*
 * Builds and edits the core-properties XML part of a presentation package. The static constructor
 * resolves the namespace strings and fills one shared registry mapping element names to
 * LayoutNodeFactory, and GetConstructorRegistry hands that registry to the XmlPart base.
 * InitializeDocument gives a new part its XML declaration and a root element that declares the
 * namespaces. SetProperty then writes each property into its element, creating the element only
 * for a meaningful value. Date values are stored through FormatDateTime and read back with
 * DateTime.Parse.
 */
using System;
using System.Globalization;
using System.Xml;
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
	internal partial class CorePropertiesDocument : XmlPart
	{
		/// <summary>
		/// Serves as the registry's default namespace and the namespace of the root element and of
		/// several property elements.
		/// </summary>
		internal static readonly string CoreNamespace;
		internal static readonly string ElementsNamespace;
		internal static readonly string TermsNamespace;
		internal static readonly string TypeNamespace;
		internal static readonly string SchemaInstanceNamespace;
		/// <summary>
		/// Shared by every instance and filled once by the static constructor.
		/// </summary>
		internal static readonly ElementConstructorRegistry Registry;

		/// <summary>
		/// The namespace fields are assigned first because the registry constructor and every
		/// registration read them; moving the registry lines above them would pass null namespaces.
		/// Fourteen labels, indexes 0 to 13, are registered across three namespaces, all built by
		/// LayoutNodeFactory.
		/// </summary>
		static CorePropertiesDocument()
		{
			int key = 1;
			CoreNamespace = AnimationEffectCollection.Decode("४१४३com३०८५opentस३१६०package१८४८core१०१५propertiesऩभயᝧ९൩ᑫ", key);
			ElementsNamespace = AnimationEffectCollection.Decode("ँண˝ṟॳƙὝ४१०२com५२९८opentஓ४१८५package १६२९core०६८९propertiesडसᕦ८൸ᑯಥᡅ७ୣ०८໯ᥝ", key);
			TermsNamespace = AnimationEffectCollection.Decode("ँண˚", key);
			TypeNamespace = AnimationEffectCollection.Decode("ँண˝įॶƽἼश३६८९शঀ७४", key);
			SchemaInstanceNamespace = AnimationEffectCollection.Decode("ँண˝Ἱƹथॳ१३ॐὺॶঅৌন్൬ശᝧ५ᕥ", key);
			Registry = new ElementConstructorRegistry(CoreNamespace);
			Registry.RegisterConstructor(ElementsNamespace, LayoutNodeFactory.DefaultLabels[0], typeof(LayoutNodeFactory));
			Registry.RegisterConstructor(ElementsNamespace, LayoutNodeFactory.DefaultLabels[1], typeof(LayoutNodeFactory));
			Registry.RegisterConstructor(ElementsNamespace, LayoutNodeFactory.DefaultLabels[2], typeof(LayoutNodeFactory));
			Registry.RegisterConstructor(CoreNamespace, LayoutNodeFactory.DefaultLabels[3], typeof(LayoutNodeFactory));
			Registry.RegisterConstructor(ElementsNamespace, LayoutNodeFactory.DefaultLabels[4], typeof(LayoutNodeFactory));
			Registry.RegisterConstructor(CoreNamespace, LayoutNodeFactory.DefaultLabels[5], typeof(LayoutNodeFactory));
			Registry.RegisterConstructor(TermsNamespace, LayoutNodeFactory.DefaultLabels[6], typeof(LayoutNodeFactory));
			Registry.RegisterConstructor(TermsNamespace, LayoutNodeFactory.DefaultLabels[7], typeof(LayoutNodeFactory));
			Registry.RegisterConstructor(CoreNamespace, LayoutNodeFactory.DefaultLabels[8], typeof(LayoutNodeFactory));
			Registry.RegisterConstructor(CoreNamespace, LayoutNodeFactory.DefaultLabels[9], typeof(LayoutNodeFactory));
			Registry.RegisterConstructor(CoreNamespace, LayoutNodeFactory.DefaultLabels[10], typeof(LayoutNodeFactory));
			Registry.RegisterConstructor(CoreNamespace, LayoutNodeFactory.DefaultLabels[11], typeof(LayoutNodeFactory));
			Registry.RegisterConstructor(CoreNamespace, LayoutNodeFactory.DefaultLabels[12], typeof(LayoutNodeFactory));
			Registry.RegisterConstructor(CoreNamespace, LayoutNodeFactory.DefaultLabels[13], typeof(LayoutNodeFactory));
		}

		public CorePropertiesDocument(PresentationPackage package)
			: base(package)
		{
		}

		/// <summary>
		/// Lets the XmlPart base build elements through the shared static registry, so every
		/// instance creates the same node types.
		/// </summary>
		protected override ElementConstructorRegistry GetConstructorRegistry()
		{
			return Registry;
		}

		/// <summary>
		/// For each kind, an existing element is overwritten, and a missing one is created under
		/// the root only when the value is not empty. The casts throw for a value of the wrong
		/// type, such as a non-string for a text kind or a null for a date kind. Unknown kinds are
		/// ignored.
		/// </summary>
		public void SetProperty(PropertyKind kind, object value)
		{
			ElementNode root = GetRootElement();
			int key = 14;
			switch (kind)
			{
			case PropertyKind.Title:
				// An existing element is updated even with an empty string, so clearing a property
				// keeps its element rather than removing it.
				if (titleElement != null)
				{
					titleElement.InnerText = (string)value;
				}
				else if ((string)value != "")
				{
					root.GetOrCreateChild(AnimationEffectCollection.Decode("भɪᡧܨᕣ", key), ElementsNamespace).InnerText = (string)value;
				}
				return;
			case PropertyKind.Subject:
				if (subjectElement != null)
				{
					subjectElement.InnerText = (string)value;
				}
				else if ((string)value != "")
				{
					root.GetOrCreateChild(AnimationEffectCollection.Decode("भɪᡧܨᕣ", key), ElementsNamespace).InnerText = (string)value;
				}
				return;
			case PropertyKind.Creator:
				if (creatorElement != null)
				{
					creatorElement.InnerText = (string)value;
				}
				else if ((string)value != "")
				{
					root.GetOrCreateChild(AnimationEffectCollection.Decode("भɪᡧܨᕣ", key), ElementsNamespace).InnerText = (string)value;
				}
				return;
			case PropertyKind.Keywords:
				if (keywordsElement != null)
				{
					keywordsElement.InnerText = (string)value;
				}
				else if ((string)value != "")
				{
					root.GetOrCreateChild(AnimationEffectCollection.Decode("भߪघᝯ", key), CoreNamespace).InnerText = (string)value;
				}
				return;
			case PropertyKind.Description:
				if (descriptionElement != null)
				{
					descriptionElement.InnerText = (string)value;
				}
				else if ((string)value != "")
				{
					root.GetOrCreateChild(AnimationEffectCollection.Decode("भɪᡧܨᕣ", key), ElementsNamespace).InnerText = (string)value;
				}
				return;
			case PropertyKind.LastModifiedBy:
				if (lastModifiedByElement != null)
				{
					lastModifiedByElement.InnerText = (string)value;
				}
				else if ((string)value != "")
				{
					root.GetOrCreateChild(AnimationEffectCollection.Decode("भɪᡧܨᕣ", key), CoreNamespace).InnerText = (string)value;
				}
				return;
			// An existing element takes any value through ToString, but a new element is created
			// only when the value is a boxed int. A numeric string is therefore ignored when the
			// element does not yet exist.
			case PropertyKind.Revision:
				if (revisionElement != null)
				{
					revisionElement.InnerText = value.ToString();
				}
				else if (value is int)
				{
					root.GetOrCreateChild(AnimationEffectCollection.Decode("भɪᡧܨᕣ", key), CoreNamespace).InnerText = value.ToString();
				}
				return;
			// DateTime.MinValue counts as unset, so no element is created for it. A new element
			// gets an attribute in the schema-instance namespace before SetCreated formats and
			// stores the value.
			case PropertyKind.Created:
				if (createdElement != null)
				{
					SetCreated((DateTime)value);
				}
				else if ((DateTime)value != DateTime.MinValue)
				{
					root.GetOrCreateChild(AnimationEffectCollection.Decode("भ˽ଷᝰʻᴜᩚ", key), TermsNamespace).SetAttribute(AnimationEffectCollection.Decode("ँ१Ἑǣᥴ❻ᩰԚᴽᕺ", key), SchemaInstanceNamespace, AnimationEffectCollection.Decode("भƮ", key));
					SetCreated((DateTime)value);
				}
				return;
			case PropertyKind.Modified:
				if (modifiedElement != null)
				{
					SetModified((DateTime)value);
				}
				else if ((DateTime)value != DateTime.MinValue)
				{
					root.GetOrCreateChild(AnimationEffectCollection.Decode("भ˽ଷᝰʻᴜᩚ", key), TermsNamespace).SetAttribute(AnimationEffectCollection.Decode("ँ१Ἑǣᥴ❻ᩰԚᴽᕺ", key), SchemaInstanceNamespace, AnimationEffectCollection.Decode("भƮ", key));
					SetModified((DateTime)value);
				}
				return;
			// The element is created without text, and SetLastPrinted then formats and stores the
			// value.
			case PropertyKind.LastPrinted:
				if (lastPrintedElement != null)
				{
					SetLastPrinted((DateTime)value);
				}
				else if ((DateTime)value != DateTime.MinValue)
				{
					root.GetOrCreateChild(AnimationEffectCollection.Decode("भɪᡧܨᕣ", key), CoreNamespace);
					SetLastPrinted((DateTime)value);
				}
				return;
			case PropertyKind.Category:
				if (categoryElement != null)
				{
					categoryElement.InnerText = (string)value;
				}
				else if ((string)value != "")
				{
					root.GetOrCreateChild(AnimationEffectCollection.Decode("भɪᡧܨᕣ", key), CoreNamespace).InnerText = (string)value;
				}
				return;
			case PropertyKind.ContentStatus:
				if (contentStatusElement != null)
				{
					contentStatusElement.InnerText = (string)value;
				}
				else if ((string)value != "")
				{
					root.GetOrCreateChild(AnimationEffectCollection.Decode("भɪᡧܨᕣ", key), CoreNamespace).InnerText = (string)value;
				}
				return;
			case PropertyKind.Version:
				if (versionElement != null)
				{
					versionElement.InnerText = (string)value;
				}
				else if ((string)value != "")
				{
					root.GetOrCreateChild(AnimationEffectCollection.Decode("भɪᡧܨᕣ", key), CoreNamespace).InnerText = (string)value;
				}
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// With AdjustToUniversal, a trailing Z produced by FormatDateTime makes the parse treat
		/// the text as UTC and return a UTC value.
		/// </summary>
		public DateTime GetCreated()
		{
			return DateTime.Parse(createdElement.InnerText, CultureInfo.CurrentCulture, DateTimeStyles.AdjustToUniversal);
		}

		public void SetCreated(DateTime value)
		{
			createdElement.InnerText = FormatDateTime(value);
		}

		public DateTime GetModified()
		{
			return DateTime.Parse(modifiedElement.InnerText, CultureInfo.CurrentCulture, DateTimeStyles.AdjustToUniversal);
		}

		public void SetModified(DateTime value)
		{
			modifiedElement.InnerText = FormatDateTime(value);
		}

		public DateTime GetLastPrinted()
		{
			return DateTime.Parse(lastPrintedElement.InnerText, CultureInfo.CurrentCulture, DateTimeStyles.AdjustToUniversal);
		}

		public void SetLastPrinted(DateTime value)
		{
			lastPrintedElement.InnerText = FormatDateTime(value);
		}

		/// <summary>
		/// GetDateTimeFormats lists the value in every standard pattern of the current culture. The
		/// first pattern containing 'Z' is the universal sortable one, a date and time separated by
		/// a space and ending in Z, and swapping the space for 'T' gives date, T, time, Z. If no
		/// pattern contains 'Z', the plain ToString result is returned.
		/// </summary>
		internal static string FormatDateTime(DateTime value)
		{
			string text = value.ToString();
			string[] formats = value.GetDateTimeFormats();
			for (int i = 0; i < formats.Length; i++)
			{
				if (formats[i].IndexOf('Z') != -1)
				{
					text = formats[i].Replace(' ', 'T');
					break;
				}
			}
			return text;
		}

		/// <summary>
		/// Prepares a new, empty part. InsertBefore with a null reference node appends, so the
		/// declaration comes first and the root element second.
		/// </summary>
		internal void InitializeDocument()
		{
			int key = 6;
			InsertBefore(CreateXmlDeclaration(AnimationEffectCollection.Decode("ँ˜ಓ", key), AnimationEffectCollection.Decode("ँ˶ಓ", key), AnimationEffectCollection.Decode("ँ˷", key)), null);
			// The root is created through the registry, so its node type follows the same name
			// mapping as the registered property elements.
			XmlElement xmlElement = GetRegistry().CreateElement(AnimationEffectCollection.Decode("ँண˂", key), AnimationEffectCollection.Decode("ँண˅", key), CoreNamespace, this);
			InsertBefore(xmlElement, null);
			// These attributes declare the prefixes for the elements, terms, type and
			// schema-instance namespaces on the root, so child elements and attributes in those
			// namespaces can use them.
			xmlElement.SetAttribute(AnimationEffectCollection.Decode("भ˞", key), ElementsNamespace);
			xmlElement.SetAttribute(AnimationEffectCollection.Decode("भ˟", key), TermsNamespace);
			xmlElement.SetAttribute(AnimationEffectCollection.Decode("भ˔", key), TypeNamespace);
			xmlElement.SetAttribute(AnimationEffectCollection.Decode("भːಉ", key), SchemaInstanceNamespace);
		}
	}
}
