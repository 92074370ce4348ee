/*
 * Reads and writes one XML element that carries four optional attributes, one choice-style content
 * slot and two optional child elements. ᜀ(XmlReader) fills the fields from a reader, and ᜀ(string,
 * XmlWriter, string) writes them back out, leaving attributes out while they equal their defaults.
 * The content slot holds one of 41 element kinds, chosen by a name looked up in lazily built
 * tables kept in static fields of dol. The three switches in reading, writing and CreateContent
 * pair each index with the same wrapped type, so they must stay in step. The factory and setter
 * delegates let other code create or replace the content and children, and create each one only
 * once.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Spire.Presentation.Drawing
{
	/// <summary>
	/// GradientStopDataCollection
	/// </summary>
	internal class GradientStopDataCollection : ee
	{
		/// <summary>
		/// Value that ᜂ() gives flag; the writer emits the flag attribute only when flag is false.
		/// </summary>
		public const bool DefaultFlag = true;

		/// <summary>
		/// Equal to uint.MaxValue; the writer leaves out the number attribute while number holds
		/// this value.
		/// </summary>
		public const uint DefaultNumber = 4294967295u;

		/// <summary>
		/// Reset to DefaultIdentifier by ᜂ() and written only when it differs from it by the !=
		/// test.
		/// </summary>
		private bjt identifier;

		private bool flag;

		private uint number;

		/// <summary>
		/// A null value means the attribute is not written, while an empty string is written.
		/// </summary>
		private string text;

		/// <summary>
		/// The single choice slot; the reader overwrites it with each known element, so the last
		/// one read is kept.
		/// </summary>
		private bqb content;

		private sprℐ firstChild;

		private bxo secondChild;

		/// <summary>
		/// These delegate fields stay null until ᜀ() binds them to this instance's private methods.
		/// </summary>
		private bqb.bqc contentFactory;

		private sprℐ.apr firstChildFactory;

		private sprℐ.apt firstChildSetter;

		private sprᩋ.wb secondChildFactory;

		private sprᩋ.wc secondChildSetter;

		public delegate void Handler(GradientStopDataCollection item);

		public delegate void Callback(GradientStopDataCollection item);

		public delegate GradientStopDataCollection Factory();

		/// <summary>
		/// Parsed once in the static constructor and used both as the reset value and as the
		/// comparison in the writer.
		/// </summary>
		public static readonly bjt DefaultIdentifier;

		static GradientStopDataCollection()
		{
			DefaultIdentifier = bjs.ᜀ(ResourceString(2));
		}

		public GradientStopDataCollection(XmlReader reader) : base(reader)
		{
		}

		public GradientStopDataCollection()
		{
		}

		/// <summary>
		/// Every string the class compares or writes is fetched here by integer key instead of
		/// being written inline.
		/// </summary>
		private static string ResourceString(int key)
		{
			return Spire.Presentation.Collections.GradientStopDataCollection.b("", key);
		}

		/// <summary>
		/// Builds a dictionary with capacity count, giving each ResourceString(key) result the next
		/// index from 0 to count - 1. The callers store the table in a static field of dol so it is
		/// built only once.
		/// </summary>
		private static Dictionary<string, int> CreateNameTable(int count, int key)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(count);
			for (int index = 0; index < count; index++)
			{
				table.Add(ResourceString(key), index);
			}
			return table;
		}

		/// <summary>
		/// Reads the attributes first, then walks the child nodes until the end tag whose local
		/// name matches the start element. Text, whitespace and other non-element nodes are passed
		/// over.
		/// </summary>
		protected override void ᜀ(XmlReader reader)
		{
			int key = 6;
			string elementName = reader.LocalName;
			ReadAttributes(reader);
			// An empty element has no end tag to wait for, so the loop would run past it into
			// sibling nodes.
			if (reader.IsEmptyElement)
			{
				return;
			}
			// After reader.Skip() the reader already sits on the next node, so Read() must not run
			// again. For example, in <e><u/><k/></e> with u unknown, Skip leaves the reader on k,
			// and an extra Read would lose k.
			bool skipped = false;
			while (true)
			{
				if (!skipped || reader.EOF)
				{
					if (!reader.Read())
					{
						return;
					}
				}
				// Compares only the local name, so a nested element with the same local name and a
				// different prefix would end the loop early.
				if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
				{
					return;
				}
				skipped = false;
				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				string name = reader.LocalName;
				int index;
				if (name == null)
				{
					reader.Skip();
					skipped = true;
					continue;
				}
				// The 43-entry table maps indices 0 to 40 to content kinds and 41 and 42 to the
				// two children.
				if (dol.adsc == null)
				{
					dol.adsc = CreateNameTable(43, key);
				}
				// Unknown element names are skipped whole, subtree included, without an error.
				if (!dol.adsc.TryGetValue(name, out index))
				{
					reader.Skip();
					skipped = true;
					continue;
				}
				switch (index)
				{
					// Each case builds its type from the reader, which consumes the child element,
					// and wraps it in bqb with a name. skipped stays false, so the next pass calls
					// Read().
					case 0:
						content = bqb.ᜀ<dmc>(ResourceString(key), new dmc(reader));
						break;
					case 1:
						content = bqb.ᜀ<dmc>(ResourceString(key), new dmc(reader));
						break;
					case 2:
						content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ(reader));
						break;
					case 3:
						content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ(reader));
						break;
					case 4:
						content = bqb.ᜀ<dmc>(ResourceString(key), new dmc(reader));
						break;
					case 5:
						content = bqb.ᜀ<clk>(ResourceString(key), new clk(reader));
						break;
					case 6:
						content = bqb.ᜀ<sprệ>(ResourceString(key), new sprệ(reader));
						break;
					case 7:
						content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ(reader));
						break;
					case 8:
						content = bqb.ᜀ<sprệ>(ResourceString(key), new sprệ(reader));
						break;
					case 9:
						content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ(reader));
						break;
					case 10:
						content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ(reader));
						break;
					case 11:
						content = bqb.ᜀ<clk>(ResourceString(key), new clk(reader));
						break;
					case 12:
						content = bqb.ᜀ<brc>(ResourceString(key), new brc(reader));
						break;
					case 13:
						content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ(reader));
						break;
					case 14:
						content = bqb.ᜀ<dmc>(ResourceString(key), new dmc(reader));
						break;
					case 15:
						content = bqb.ᜀ<sprᥝ>(ResourceString(key), new sprᥝ(reader));
						break;
					case 16:
						content = bqb.ᜀ<sprⲌ>(ResourceString(key), new sprⲌ(reader));
						break;
					case 17:
						content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ(reader));
						break;
					case 18:
						content = bqb.ᜀ<acg>(ResourceString(key), new acg(reader));
						break;
					case 19:
						content = bqb.ᜀ<brc>(ResourceString(key), new brc(reader));
						break;
					case 20:
						content = bqb.ᜀ<sprἚ>(ResourceString(key), new sprἚ(reader));
						break;
					case 21:
						content = bqb.ᜀ<brc>(ResourceString(key), new brc(reader));
						break;
					case 22:
						content = bqb.ᜀ<arj>(ResourceString(key), new arj(reader));
						break;
					case 23:
						content = bqb.ᜀ<arj>(ResourceString(key), new arj(reader));
						break;
					case 24:
						content = bqb.ᜀ<clo>(ResourceString(key), new clo(reader));
						break;
					case 25:
						content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ(reader));
						break;
					case 26:
						content = bqb.ᜀ<sprổ>(ResourceString(key), new sprổ(reader));
						break;
					case 27:
						content = bqb.ᜀ<dmc>(ResourceString(key), new dmc(reader));
						break;
					case 28:
						content = bqb.ᜀ<dmc>(ResourceString(key), new dmc(reader));
						break;
					case 29:
						content = bqb.ᜀ<arj>(ResourceString(key), new arj(reader));
						break;
					case 30:
						content = bqb.ᜀ<arj>(ResourceString(key), new arj(reader));
						break;
					case 31:
						content = bqb.ᜀ<arj>(ResourceString(key), new arj(reader));
						break;
					case 32:
						content = bqb.ᜀ<brc>(ResourceString(key), new brc(reader));
						break;
					case 33:
						content = bqb.ᜀ<sprᝡ>(ResourceString(key), new sprᝡ(reader));
						break;
					case 34:
						content = bqb.ᜀ<sprἚ>(ResourceString(key), new sprἚ(reader));
						break;
					case 35:
						content = bqb.ᜀ<dgo>(ResourceString(key), new dgo(reader));
						break;
					case 36:
						content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ(reader));
						break;
					case 37:
						content = bqb.ᜀ<aec>(ResourceString(key), new aec(reader));
						break;
					case 38:
						content = bqb.ᜀ<arc>(ResourceString(key), new arc(reader));
						break;
					case 39:
						content = bqb.ᜀ<acg>(ResourceString(key), new acg(reader));
						break;
					case 40:
						content = bqb.ᜀ<sprᶸ>(ResourceString(key), new sprᶸ(reader));
						break;
					case 41:
						// A second occurrence replaces the first child without any check, unlike
						// CreateFirstChild.
						firstChild = new sprℐ(reader);
						break;
					case 42:
						secondChild = new bxo(reader);
						break;
					default:
						reader.Skip();
						skipped = true;
						break;
				}
			}
		}

		/// <summary>
		/// Walks every attribute of the current element and returns the reader to the element at
		/// the end. Attributes whose prefix matches the first resource string are passed over, and
		/// so are those for which ᜂ(reader) returns null.
		/// </summary>
		private void ReadAttributes(XmlReader reader)
		{
			int key = 1;
			while (reader.MoveToNextAttribute())
			{
				if (reader.Prefix == ResourceString(key))
				{
					continue;
				}
				string name = ᜂ(reader);
				if (name == null)
				{
					continue;
				}
				if (name == ResourceString(key))
				{
					identifier = bjs.ᜀ(reader.Value);
				}
				else if (name == ResourceString(key))
				{
					// XmlConvert.ToBoolean accepts "true", "false", "1" and "0", surrounded by
					// whitespace or not, and throws FormatException on anything else.
					flag = XmlConvert.ToBoolean(reader.Value);
				}
				else if (name == ResourceString(key))
				{
					// Parsed as a long and then cast. In the default unchecked context "-1"
					// becomes 4294967295, the same as DefaultNumber. Text outside the long range
					// throws OverflowException.
					number = (uint)XmlConvert.ToInt64(reader.Value);
				}
				else if (name == ResourceString(key))
				{
					text = reader.Value;
				}
			}
			// Without moving back, IsEmptyElement and the caller's Read() would act on the last
			// attribute instead of the element.
			reader.MoveToElement();
		}

		/// <summary>
		/// Restores only the three attributes that have defaults; text, the content slot and the
		/// children keep their values.
		/// </summary>
		protected override void ᜂ()
		{
			identifier = DefaultIdentifier;
			flag = DefaultFlag;
			number = DefaultNumber;
		}

		/// <summary>
		/// Each delegate is bound to this instance, so creating through it fills this object's
		/// fields.
		/// </summary>
		protected override void ᜀ()
		{
			contentFactory = new bqb.bqc(CreateContent);
			firstChildFactory = new sprℐ.apr(CreateFirstChild);
			firstChildSetter = new sprℐ.apt(SetFirstChild);
			secondChildFactory = new sprᩋ.wb(CreateSecondChild);
			secondChildSetter = new sprᩋ.wc(SetSecondChild);
		}

		protected override void ᜁ()
		{
		}

		/// <summary>
		/// Writes the start tag, then the attributes, then the content and children. The order
		/// matters because XmlWriter throws InvalidOperationException if an attribute is written
		/// after child content has started.
		/// </summary>
		public override void ᜀ(string prefix, XmlWriter writer, string localName)
		{
			int key = 13;
			writer.WriteStartElement(prefix, localName, null);
			if (identifier != DefaultIdentifier)
			{
				writer.WriteAttributeString(ResourceString(key), bjs.ᜀ(identifier));
			}
			// The flag is written only when false, as a fixed string, because true is the default
			// that a reader assumes.
			if (!flag)
			{
				writer.WriteAttributeString(ResourceString(key), ResourceString(key));
			}
			if (number != DefaultNumber)
			{
				// XmlConvert.ToString writes the uint in invariant decimal form, for example 42
				// becomes "42".
				writer.WriteAttributeString(ResourceString(key), XmlConvert.ToString(number));
			}
			if (text != null)
			{
				writer.WriteAttributeString(ResourceString(key), text);
			}
			// The element name of the content picks the case through the 41-entry table. If that
			// name is null or missing from the table, the content is dropped from the output
			// without an error.
			if (content != null)
			{
				string name = content.ᜂ();
				int index;
				if (name != null)
				{
					if (dol.ក == null)
					{
						dol.ក = CreateNameTable(41, key);
					}
					if (dol.ក.TryGetValue(name, out index))
					{
						switch (index)
						{
							case 0:
								// ᜁ<T>() gets the wrapped value as the type that the matching read
								// and create cases stored, and writes it under the content's own
								// element name.
								content.ᜁ<dmc>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 1:
								content.ᜁ<dmc>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 2:
								content.ᜁ<sprⷔ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 3:
								content.ᜁ<sprⷔ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 4:
								content.ᜁ<dmc>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 5:
								content.ᜁ<clk>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 6:
								content.ᜁ<sprệ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 7:
								content.ᜁ<sprⷔ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 8:
								content.ᜁ<sprệ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 9:
								content.ᜁ<sprⷔ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 10:
								content.ᜁ<sprⷔ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 11:
								content.ᜁ<clk>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 12:
								content.ᜁ<brc>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 13:
								content.ᜁ<sprⷔ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 14:
								content.ᜁ<dmc>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 15:
								content.ᜁ<sprᥝ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 16:
								content.ᜁ<sprⲌ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 17:
								content.ᜁ<sprⷔ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 18:
								content.ᜁ<acg>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 19:
								content.ᜁ<brc>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 20:
								content.ᜁ<sprἚ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 21:
								content.ᜁ<brc>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 22:
								content.ᜁ<arj>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 23:
								content.ᜁ<arj>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 24:
								content.ᜁ<clo>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 25:
								content.ᜁ<sprⷔ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 26:
								content.ᜁ<sprổ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 27:
								content.ᜁ<dmc>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 28:
								content.ᜁ<dmc>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 29:
								content.ᜁ<arj>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 30:
								content.ᜁ<arj>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 31:
								content.ᜁ<arj>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 32:
								content.ᜁ<brc>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 33:
								content.ᜁ<sprᝡ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 34:
								content.ᜁ<sprἚ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 35:
								content.ᜁ<dgo>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 36:
								content.ᜁ<sprⷔ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 37:
								content.ᜁ<aec>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 38:
								content.ᜁ<arc>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 39:
								content.ᜁ<acg>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
							case 40:
								content.ᜁ<sprᶸ>().ᜀ(ResourceString(key), writer, content.ᜂ());
								break;
						}
					}
				}
			}
			// The children are written after the content, with prefix and element name taken from
			// resource strings instead of from the child objects.
			if (firstChild != null)
			{
				firstChild.ᜀ(ResourceString(key), writer, ResourceString(key));
			}
			if (secondChild != null)
			{
				secondChild.ᜀ(ResourceString(key), writer, ResourceString(key));
			}
			writer.WriteEndElement();
		}

		public sprℐ.apr FirstChildFactory
		{
			get { return firstChildFactory; }
		}

		public sprℐ.apt FirstChildSetter
		{
			get { return firstChildSetter; }
		}

		/// <summary>
		/// Creates the first child only once: a second call throws unless SetFirstChild has cleared
		/// the field with null first.
		/// </summary>
		private sprℐ CreateFirstChild()
		{
			int key = 14;
			if (firstChild != null)
			{
				throw new Exception(ResourceString(key));
			}
			firstChild = new sprℐ();
			return firstChild;
		}

		/// <summary>
		/// Replaces the first child directly, null included, and skips the one-shot check.
		/// </summary>
		private void SetFirstChild(sprℐ value)
		{
			firstChild = value;
		}

		public sprᩋ.wb SecondChildFactory
		{
			get { return secondChildFactory; }
		}

		public sprᩋ.wc SecondChildSetter
		{
			get { return secondChildSetter; }
		}

		/// <summary>
		/// Stores a new bxo but returns it as sprᩋ, so callers see only the base type.
		/// </summary>
		private sprᩋ CreateSecondChild()
		{
			int key = 4;
			if (secondChild != null)
			{
				throw new Exception(ResourceString(key));
			}
			secondChild = new bxo();
			return secondChild;
		}

		/// <summary>
		/// The cast throws InvalidCastException for any sprᩋ that is not a bxo, while null passes
		/// through and clears the child.
		/// </summary>
		private void SetSecondChild(sprᩋ value)
		{
			secondChild = (bxo)value;
		}

		public bqb.bqc ContentFactory
		{
			get { return contentFactory; }
		}

		/// <summary>
		/// Creates an empty content object for a known element name and stores it. It throws when
		/// content already exists, when the name is null and when the name is not in the 41-entry
		/// table. For example, a name that maps to index 5 yields a new clk wrapped in bqb.
		/// </summary>
		private bqb CreateContent(string elementName)
		{
			int key = 14;
			if (content != null)
			{
				throw new Exception(ResourceString(key));
			}
			int index;
			if (elementName == null)
			{
				throw new Exception(ResourceString(key) + elementName);
			}
			// This table is kept apart from the writer's dol.ក table, yet both are built with
			// count 41 from the same key.
			if (dol.ខ == null)
			{
				dol.ខ = CreateNameTable(41, key);
			}
			if (!dol.ខ.TryGetValue(elementName, out index))
			{
				throw new Exception(ResourceString(key) + elementName);
			}
			switch (index)
			{
				case 0:
					content = bqb.ᜀ<dmc>(ResourceString(key), new dmc());
					break;
				case 1:
					content = bqb.ᜀ<dmc>(ResourceString(key), new dmc());
					break;
				case 2:
					content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ());
					break;
				case 3:
					content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ());
					break;
				case 4:
					content = bqb.ᜀ<dmc>(ResourceString(key), new dmc());
					break;
				case 5:
					content = bqb.ᜀ<clk>(ResourceString(key), new clk());
					break;
				case 6:
					content = bqb.ᜀ<sprệ>(ResourceString(key), new sprệ());
					break;
				case 7:
					content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ());
					break;
				case 8:
					content = bqb.ᜀ<sprệ>(ResourceString(key), new sprệ());
					break;
				case 9:
					content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ());
					break;
				case 10:
					content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ());
					break;
				case 11:
					content = bqb.ᜀ<clk>(ResourceString(key), new clk());
					break;
				case 12:
					content = bqb.ᜀ<brc>(ResourceString(key), new brc());
					break;
				case 13:
					content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ());
					break;
				case 14:
					content = bqb.ᜀ<dmc>(ResourceString(key), new dmc());
					break;
				case 15:
					content = bqb.ᜀ<sprᥝ>(ResourceString(key), new sprᥝ());
					break;
				case 16:
					content = bqb.ᜀ<sprⲌ>(ResourceString(key), new sprⲌ());
					break;
				case 17:
					content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ());
					break;
				case 18:
					content = bqb.ᜀ<acg>(ResourceString(key), new acg());
					break;
				case 19:
					content = bqb.ᜀ<brc>(ResourceString(key), new brc());
					break;
				case 20:
					content = bqb.ᜀ<sprἚ>(ResourceString(key), new sprἚ());
					break;
				case 21:
					content = bqb.ᜀ<brc>(ResourceString(key), new brc());
					break;
				case 22:
					content = bqb.ᜀ<arj>(ResourceString(key), new arj());
					break;
				case 23:
					content = bqb.ᜀ<arj>(ResourceString(key), new arj());
					break;
				case 24:
					content = bqb.ᜀ<clo>(ResourceString(key), new clo());
					break;
				case 25:
					content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ());
					break;
				case 26:
					content = bqb.ᜀ<sprổ>(ResourceString(key), new sprổ());
					break;
				case 27:
					content = bqb.ᜀ<dmc>(ResourceString(key), new dmc());
					break;
				case 28:
					content = bqb.ᜀ<dmc>(ResourceString(key), new dmc());
					break;
				case 29:
					content = bqb.ᜀ<arj>(ResourceString(key), new arj());
					break;
				case 30:
					content = bqb.ᜀ<arj>(ResourceString(key), new arj());
					break;
				case 31:
					content = bqb.ᜀ<arj>(ResourceString(key), new arj());
					break;
				case 32:
					content = bqb.ᜀ<brc>(ResourceString(key), new brc());
					break;
				case 33:
					content = bqb.ᜀ<sprᝡ>(ResourceString(key), new sprᝡ());
					break;
				case 34:
					content = bqb.ᜀ<sprἚ>(ResourceString(key), new sprἚ());
					break;
				case 35:
					content = bqb.ᜀ<dgo>(ResourceString(key), new dgo());
					break;
				case 36:
					content = bqb.ᜀ<sprⷔ>(ResourceString(key), new sprⷔ());
					break;
				case 37:
					content = bqb.ᜀ<aec>(ResourceString(key), new aec());
					break;
				case 38:
					content = bqb.ᜀ<arc>(ResourceString(key), new arc());
					break;
				case 39:
					content = bqb.ᜀ<acg>(ResourceString(key), new acg());
					break;
				case 40:
					content = bqb.ᜀ<sprᶸ>(ResourceString(key), new sprᶸ());
					break;
				// This case is reached only if the table held an index above 40.
				default:
					throw new Exception(ResourceString(key) + elementName);
			}
			return content;
		}

		public bjt Identifier
		{
			get { return identifier; }
			set { identifier = value; }
		}

		public bool Flag
		{
			get { return flag; }
			set { flag = value; }
		}

		/// <summary>
		/// No validation is done; setting uint.MaxValue makes the writer leave the attribute out.
		/// </summary>
		public uint Number
		{
			get { return number; }
			set { number = value; }
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		/// <summary>
		/// Assigning here bypasses CreateContent's check that no content exists yet, and allows
		/// null.
		/// </summary>
		public bqb Content
		{
			get { return content; }
			set { content = value; }
		}

		/// <summary>
		/// Read-only here: changes go through FirstChildSetter or FirstChildFactory.
		/// </summary>
		public sprℐ FirstChild
		{
			get { return firstChild; }
		}

		/// <summary>
		/// Returns the stored bxo typed as sprᩋ, and null when no second child was read or created.
		/// </summary>
		public sprᩋ SecondChild
		{
			get { return secondChild; }
		}
	}
}
