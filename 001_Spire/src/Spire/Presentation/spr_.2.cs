/*
 * Holds one XML element's attribute values, at most one child chosen from two kinds, and an
 * optional extension list. The ᜀ(XmlReader) override fills these from a reader: ReadAttributes
 * first, then a walk over the child elements. The ᜀ(string, XmlWriter, string) override writes
 * them back and leaves out any attribute whose field still holds its default. Those defaults come
 * from ᜂ(), and ᜀ() binds the creator and setter delegates that callers fetch through ᜍ, ᜅ and ᜄ
 * to build or replace the child parts.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Collections.Generic;
using Spire.Presentation.Collections;
namespace Spire.Presentation{
	internal class sprᷝ : ef
	{
		/// <summary>
		/// These values match the defaults that ᜂ() gives objectName, showAsIcon, imageWidth and
		/// imageHeight, and the writer omits an attribute whose field still equals its default.
		/// </summary>
		public const string tgs ="";
		public const bool tgt = false;
		public const double tgu = double.NaN;
		public const double tgv = double.NaN;
		private string shapeId;
		private string objectName;
		private bool showAsIcon;
		private string relationshipId;
		/// <summary>
		/// Stored as the attribute's integer divided by 12700, and NaN when the attribute is
		/// absent, so 254000 in the XML reads as 20.0.
		/// </summary>
		private double imageWidth;
		private double imageHeight;
		private string programId;
		/// <summary>
		/// Holds at most one of the two child kinds, sprᬦ or bxi, tagged with its element name;
		/// during parsing a later matching child replaces an earlier one.
		/// </summary>
		private aab objectChoice;
		private bxg extensionList;
		private aab.aac choiceFactory;
		private bwb.bwc extensionListFactory;
		private bwb.bwd extensionListSetter;
		public sprᷝ(XmlReader A_0) : base(A_0)
		{
		}
		public sprᷝ()
		{
		}
		protected override void ᜀ(XmlReader reader)
		{
			string localName;
			bool skipped;
			string childName;
			
			localName = reader.LocalName;
			// Attributes are read first, and ReadAttributes leaves the reader back on the element,
			// where IsEmptyElement is meaningful; a self-closing element has no children to walk.
			ReadAttributes(reader);
			
			if (reader.IsEmptyElement) {
				return;
			}
			
			// skipped records that reader.Skip() has already moved past a child, so no extra Read
			// is issued and the following node is not lost; at EOF Read is still called, returns
			// false and ends the loop.
			skipped = false;
			while (true) {
				if (!skipped || reader.EOF) {
					if (!reader.Read()) {
						return;
					}
				}
				
				// Only the end tag with this element's own local name stops the walk, while text,
				// comments and other non-element nodes fall through to continue.
				if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName) {
					return;
				}
				
				skipped = false;
				if (reader.NodeType != XmlNodeType.Element) {
					continue;
				}
				
				// Each child takes the first branch whose name matches, and an unrecognized child
				// is skipped whole, subtree included.
				childName = reader.LocalName;
				if (childName == TextLineFormatCollection.b("", 10)) {
					objectChoice = aab.ᜀ<sprᬦ>(TextLineFormatCollection.b("", 10), new sprᬦ(reader));
				} else if (childName == TextLineFormatCollection.b("", 10)) {
					objectChoice = aab.ᜀ<bxi>(TextLineFormatCollection.b("", 10), new bxi(reader));
				} else if (childName == TextLineFormatCollection.b("", 10)) {
					extensionList = new bxg(reader);
				} else {
					reader.Skip();
					skipped = true;
				}
			}
		}
		protected override void ᜂ()
		{
			
			// Only these four fields get defaults; the string IDs stay null, so each one is
			// written only after it has been set.
			objectName = "";
			showAsIcon = false;
			imageWidth = double.NaN;
			imageHeight = double.NaN;
		}
		protected override void ᜀ()
		{
			
			// The delegates are bound to this instance's private methods, so calling them changes
			// this object's fields.
			choiceFactory = new aab.aac(CreateChoice);
			extensionListFactory = new bwb.bwc(CreateExtensionList);
			extensionListSetter = new bwb.bwd(SetExtensionList);
		}
		protected override void ᜁ()
		{
			
		}
		private void ReadAttributes(XmlReader A_0)
		{
			
			// The name-to-index table is built once and kept in a static field of sprⴙ, shared by
			// all instances, and the switch below depends on the indexes 0 to 6 assigned here.
			if (sprⴙ.aduf == null) {
				System.Collections.Generic.Dictionary<System.String, System.Int32> dictionary = new System.Collections.Generic.Dictionary<System.String, System.Int32>(7);
				dictionary.Add(TextLineFormatCollection.b("", 4), 0);
				dictionary.Add(TextLineFormatCollection.b("", 4), 1);
				dictionary.Add(TextLineFormatCollection.b("", 4), 2);
				dictionary.Add(TextLineFormatCollection.b("", 4), 3);
				dictionary.Add(TextLineFormatCollection.b("", 4), 4);
				dictionary.Add(TextLineFormatCollection.b("", 4), 5);
				dictionary.Add(TextLineFormatCollection.b("", 4), 6);
				sprⴙ.aduf = dictionary;
			}
			while (A_0.MoveToNextAttribute()) {
				string value;
				int num;
				// Attributes with this prefix are passed over, as are names that ᜂ(A_0) maps to
				// null or that are missing from the table.
				if (A_0.Prefix == TextLineFormatCollection.b("", 4)) {
					continue;
				}
				if ((value = ᜂ(A_0)) != null && sprⴙ.aduf.TryGetValue(value, out num)) {
					switch (num) {
					case 0:
						shapeId = A_0.Value;
						break;
					case 1:
						objectName = A_0.Value;
						break;
					case 3:
						relationshipId = A_0.Value;
						break;
					case 4:
						// For example, "127000" becomes 10.0, and a non-integer value makes
						// XmlConvert.ToInt64 throw.
						imageWidth = (double)XmlConvert.ToInt64(A_0.Value) / 12700.0;
						break;
					case 5:
						imageHeight = (double)XmlConvert.ToInt64(A_0.Value) / 12700.0;
						break;
					case 2:
						showAsIcon = XmlConvert.ToBoolean(A_0.Value);
						break;
					case 6:
						programId = A_0.Value;
						break;
					}
				}
			}
			// Moves the reader from the last attribute back to the element node, which
			// ᜀ(XmlReader) needs before it checks IsEmptyElement.
			A_0.MoveToElement();
		}
		public override void ᜀ(string A_0, XmlWriter A_1, string A_2)
		{
			string value;
			
			A_1.WriteStartElement(TextLineFormatCollection.b("", 16), A_2, TextLineFormatCollection.b("", 16));
			// A namespace declaration is added only when the writer has no prefix in scope for
			// that namespace, so nested output does not repeat it.
			if (A_1.LookupPrefix(TextLineFormatCollection.b("", 16)) == null) {
				A_1.WriteAttributeString(TextLineFormatCollection.b("", 16), TextLineFormatCollection.b("", 16), (string)null, TextLineFormatCollection.b("", 16));
			}
			if (A_1.LookupPrefix(TextLineFormatCollection.b("", 16)) == null) {
				A_1.WriteAttributeString(TextLineFormatCollection.b("", 16), TextLineFormatCollection.b("", 16), (string)null, TextLineFormatCollection.b("", 16));
			}
			if (shapeId != null) {
				A_1.WriteAttributeString(TextLineFormatCollection.b("", 16), shapeId);
			}
			if (objectName != "") {
				A_1.WriteAttributeString(TextLineFormatCollection.b("", 16), objectName);
			}
			if (showAsIcon) {
				A_1.WriteAttributeString(TextLineFormatCollection.b("", 16), TextLineFormatCollection.b("", 16));
			}
			if (relationshipId != null) {
				A_1.WriteAttributeString(TextLineFormatCollection.b("", 16), relationshipId);
			}
			// Reverses the read conversion and rounds to the nearest integer, so 10.0 writes
			// 127000 and 10.00001 also writes 127000.
			if (!double.IsNaN(imageWidth)) {
				A_1.WriteAttributeString(TextLineFormatCollection.b("", 16), XmlConvert.ToString((long)System.Math.Round(imageWidth * 12700.0)));
			}
			if (!double.IsNaN(imageHeight)) {
				A_1.WriteAttributeString(TextLineFormatCollection.b("", 16), XmlConvert.ToString((long)System.Math.Round(imageHeight * 12700.0)));
			}
			if (programId != null) {
				A_1.WriteAttributeString(TextLineFormatCollection.b("", 16), programId);
			}
			if (objectChoice != null) {
				// The child is written according to the name it was tagged with, and a tag that
				// matches neither branch writes nothing.
				value = objectChoice.ᜂ();
				if (value == TextLineFormatCollection.b("", 16)) {
					objectChoice.ᜁ<sprᬦ>().ᜀ(TextLineFormatCollection.b("", 16), A_1, objectChoice.ᜂ());
				} else {
					if (value == TextLineFormatCollection.b("", 16)) {
						objectChoice.ᜁ<bxi>().ᜀ(TextLineFormatCollection.b("", 16), A_1, objectChoice.ᜂ());
					}
				}
			}
			// The extension list, when present, comes after the choice child and just before the
			// element is closed.
			if (extensionList == null) {
				A_1.WriteEndElement();
				return;
			}
			extensionList.ᜀ(TextLineFormatCollection.b("", 16), A_1, TextLineFormatCollection.b("", 16));
			A_1.WriteEndElement();
		}
		[SpecialName]
		public bwb.bwc ᜅ()
		{
			return this.extensionListFactory;
		}
		/// <summary>
		/// Backs the delegate from ᜅ(): it creates an empty bxg only when none exists and throws
		/// otherwise, whereas SetExtensionList, reached through ᜄ(), replaces the list without
		/// checking.
		/// </summary>
		private bwb CreateExtensionList()
		{
			if (this.extensionList != null) {
				throw new System.Exception(TextLineFormatCollection.b("", 12));
			}
			this.extensionList = new bxg();
			return this.extensionList;
		}
		private void SetExtensionList(bwb A_0)
		{
			this.extensionList = (bxg)A_0;
		}
		[SpecialName]
		public bwb.bwd ᜄ()
		{
			return this.extensionListSetter;
		}
		[SpecialName]
		public aab.aac ᜍ()
		{
			return this.choiceFactory;
		}
		/// <summary>
		/// Backs the delegate from ᜍ() and creates an empty child of the named kind; it throws when
		/// a choice is already set, and for a null or unrecognized name it throws with the name
		/// appended to the message.
		/// </summary>
		private aab CreateChoice(string A_0)
		{
			if (this.objectChoice != null) {
				throw new System.Exception(TextLineFormatCollection.b("", 8));
			}
			if (A_0 != null) {
				if (A_0 == TextLineFormatCollection.b("", 8)) {
					this.objectChoice = aab.ᜀ<sprᬦ>(TextLineFormatCollection.b("", 8), new sprᬦ());
					return this.objectChoice;
				}
				if (A_0 == TextLineFormatCollection.b("", 8)) {
					this.objectChoice = aab.ᜀ<bxi>(TextLineFormatCollection.b("", 8), new bxi());
					return this.objectChoice;
				}
			}
			throw new System.Exception(TextLineFormatCollection.b("", 8) + A_0);
		}
		[SpecialName]
		public string ᜌ()
		{
			return this.shapeId;
		}
		[SpecialName]
		public void ᜄ(string A_0)
		{
			this.shapeId = A_0;
		}
		[SpecialName]
		public string ᜎ()
		{
			return this.objectName;
		}
		[SpecialName]
		public void ᜂ(string A_0)
		{
			this.objectName = A_0;
		}
		[SpecialName]
		public bool ᜋ()
		{
			return this.showAsIcon;
		}
		[SpecialName]
		public void ᜀ(bool A_0)
		{
			this.showAsIcon = A_0;
		}
		[SpecialName]
		public string ᜊ()
		{
			return this.relationshipId;
		}
		[SpecialName]
		public void ᜁ(string A_0)
		{
			this.relationshipId = A_0;
		}
		[SpecialName]
		public double ᜆ()
		{
			return this.imageWidth;
		}
		[SpecialName]
		public void ᜀ(double A_0)
		{
			this.imageWidth = A_0;
		}
		[SpecialName]
		public double ᜏ()
		{
			return this.imageHeight;
		}
		[SpecialName]
		public void ᜁ(double A_0)
		{
			this.imageHeight = A_0;
		}
		[SpecialName]
		public string ᜈ()
		{
			return this.programId;
		}
		[SpecialName]
		public void ᜃ(string A_0)
		{
			this.programId = A_0;
		}
		[SpecialName]
		public aab ᜉ()
		{
			return this.objectChoice;
		}
		/// <summary>
		/// Unlike CreateChoice, this setter replaces any existing choice without checking.
		/// </summary>
		[SpecialName]
		public void ᜀ(aab A_0)
		{
			this.objectChoice = A_0;
		}
		[SpecialName]
		public bwb ᜇ()
		{
			return this.extensionList;
		}
		/// <summary>
		/// Delegate types that take or return an instance of this class.
		/// </summary>
		public delegate void app(sprᷝ A_0);
		public delegate void apo(sprᷝ A_0);
		public delegate sprᷝ apn();
	}
}
