/*
 * Reads and writes one XML element that carries seven boolean attributes and up to four child
 * slots. The slots are a main choice among six child types, a second choice between two, a third
 * choice between a child type and a Guid text value, and one last child element. Parsing reads the
 * attributes first, then walks the child elements, looking up each local name in a shared
 * name-to-index table in sprⴙ that is built on first use. Unknown children are skipped. Writing
 * emits the true flags as attributes, then the main, second and third choices and the last
 * element, always in that order. The factory delegates bound in ᜀ() build an empty slot on request
 * and throw if that slot is already filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Spire.Presentation.Collections
{
	/// <summary>
	/// Each slot holds either nothing or one value; the choice slots wrap their value in aab, which
	/// also stores the name used to pick the concrete type when writing.
	/// </summary>
	internal class sprᮢ : ef
	{
		public const bool ype = false;
		public const bool ypf = false;
		public const bool ypg = false;
		public const bool yph = false;
		public const bool ypi = false;
		public const bool ypj = false;
		public const bool ypk = false;

#region 属性和方法
		/// <summary>
		/// The seven flags are filled from attributes by ReadAttributes and reset to false by ᜂ().
		/// They are written only when true, so a false flag round-trips as an absent attribute.
		/// </summary>
		private bool flag1;
		private bool flag2;
		private bool flag3;
		private bool flag4;
		private bool flag5;
		private bool flag6;
		private bool flag7;
		/// <summary>
		/// mainChoice holds one of six child types; whichever matching child the parser meets last
		/// replaces any earlier one.
		/// </summary>
		private aab mainChoice;
		private aab secondChoice;
		private aab thirdChoice;
		private sprℿ lastElement;
		/// <summary>
		/// These delegates are created in ᜀ() and handed out by ᜉ, ᜌ, ᜑ, ᜈ and ᜅ, so they stay null
		/// until ᜀ() has run.
		/// </summary>
		private aab.aac mainChoiceFactory;
		private aab.aac secondChoiceFactory;
		private aab.aac thirdChoiceFactory;
		private sprᩍ.lo lastElementFactory;
		private sprᩍ.lp lastElementSetter;

		/// <summary>
		/// The reader is passed on to the ef base constructor; the parsing body below is
		/// ᜀ(XmlReader).
		/// </summary>
		public sprᮢ(XmlReader A_0)
			: base(A_0) { }
		public sprᮢ() { }

		protected override void ᜀ(XmlReader A_0)
		{
			// The element's own name is saved so the loop can stop at its matching end tag.
			string elementName = A_0.LocalName;
			ReadAttributes(A_0);
			// An empty element has no children and no end tag, so reading on would consume the
			// following sibling nodes.
			if (A_0.IsEmptyElement)
				return;

			// After Skip() the reader already rests on the next node, so Read() is suppressed for
			// one pass to avoid stepping over that node. After a child constructor the loop calls
			// Read(), so it relies on the child leaving the reader on the child's final node.
			bool skipped = false;
			while (true)
			{
				// At EOF, Read() returns false and parsing ends.
				if (!skipped || A_0.EOF)
				{
					if (!A_0.Read())
						return;
				}

				if (A_0.NodeType == XmlNodeType.EndElement && A_0.LocalName == elementName)
					return;

				skipped = false;
				// Text, whitespace and comments fall through to the next Read() without calling
				// Skip().
				if (A_0.NodeType != XmlNodeType.Element)
					continue;

				string name = A_0.LocalName;
				if (name != null)
				{
					// The table is stored in a static field of sprⴙ, so it is built on first use
					// and then reused by every instance.
					if (sprⴙ.ᥲ == null)
					{
						Dictionary<string, int> map = new Dictionary<string, int>(11);
						map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), 0);
						map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), 1);
						map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), 2);
						map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), 3);
						map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), 4);
						map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), 5);
						map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), 6);
						map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), 7);
						map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), 8);
						map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), 9);
						map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), 10);
						sprⴙ.ᥲ = map;
					}

					int index;
					// A name missing from the table falls through to Skip(), which discards the
					// whole child subtree.
					if (sprⴙ.ᥲ.TryGetValue(name, out index))
					{
						switch (index)
						{
							case 0:
								// Cases 0 to 5 all assign mainChoice, cases 6 and 7 assign
								// secondChoice, and cases 8 and 9 assign thirdChoice. Each slot
								// therefore keeps only its most recent child.
								mainChoice = aab.ᜀ<sprᱚ>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), new sprᱚ(A_0));
								continue;
							case 1:
								mainChoice = aab.ᜀ<sprᯋ>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), new sprᯋ(A_0));
								continue;
							case 2:
								mainChoice = aab.ᜀ<sprⱷ>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), new sprⱷ(A_0));
								continue;
							case 3:
								mainChoice = aab.ᜀ<gt>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), new gt(A_0));
								continue;
							case 4:
								mainChoice = aab.ᜀ<sprἂ>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), new sprἂ(A_0));
								continue;
							case 5:
								mainChoice = aab.ᜀ<ge>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), new ge(A_0));
								continue;
							case 6:
								secondChoice = aab.ᜀ<aju>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), new aju(A_0));
								continue;
							case 7:
								secondChoice = aab.ᜀ<sprᮧ>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), new sprᮧ(A_0));
								continue;
							case 8:
								thirdChoice = aab.ᜀ<avc>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), new avc(A_0));
								continue;
							case 9:
								// This moves onto the child's text node and parses it with the
								// Guid constructor, which throws FormatException on text that is
								// not in a Guid format. The loop's next Read() then reaches the
								// child's end tag, which is not an element and is passed over.
								A_0.Read();
								thirdChoice = aab.ᜀ(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 13), new Guid(A_0.Value));
								continue;
							case 10:
								lastElement = new sprℿ(A_0);
								continue;
						}
					}
				}

				// Skip() moves past the current element and all of its descendants.
				A_0.Skip();
				skipped = true;
			}
		}

		private void ReadAttributes(XmlReader A_0)
		{
			// Each attribute is visited in turn; ones with the given prefix, or whose name from
			// ᜂ(A_0) is null, are ignored.
			while (A_0.MoveToNextAttribute())
			{
				if (A_0.Prefix == TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 12))
					continue;

				string name = ᜂ(A_0);
				if (name == null)
					continue;

				// This is a separate shared table for attribute names, also built once in sprⴙ.
				if (sprⴙ.ᥳ == null)
				{
					Dictionary<string, int> map = new Dictionary<string, int>(7);
					map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 12), 0);
					map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 12), 1);
					map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 12), 2);
					map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 12), 3);
					map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 12), 4);
					map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 12), 5);
					map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 12), 6);
					sprⴙ.ᥳ = map;
				}

				int index;
				if (!sprⴙ.ᥳ.TryGetValue(name, out index))
					continue;

				switch (index)
				{
					case 0:
						// XmlConvert.ToBoolean accepts "true", "false", "1" and "0", and throws
						// FormatException for any other text.
						flag1 = XmlConvert.ToBoolean(A_0.Value);
						break;
					case 1:
						flag2 = XmlConvert.ToBoolean(A_0.Value);
						break;
					case 2:
						flag3 = XmlConvert.ToBoolean(A_0.Value);
						break;
					case 3:
						flag4 = XmlConvert.ToBoolean(A_0.Value);
						break;
					case 4:
						flag5 = XmlConvert.ToBoolean(A_0.Value);
						break;
					case 5:
						flag6 = XmlConvert.ToBoolean(A_0.Value);
						break;
					case 6:
						flag7 = XmlConvert.ToBoolean(A_0.Value);
						break;
				}
			}

			// This returns the reader from the attribute back to the element, so the caller's
			// IsEmptyElement check and Read() act on the element itself.
			A_0.MoveToElement();
		}

		/// <summary>
		/// Only the flags are reset here; the choice slots and lastElement keep their values.
		/// </summary>
		protected override void ᜂ()
		{
			flag1 = false;
			flag2 = false;
			flag3 = false;
			flag4 = false;
			flag5 = false;
			flag6 = false;
			flag7 = false;
		}

		/// <summary>
		/// This binds the private builders below to the delegate fields so callers can create a
		/// slot's value without reaching the fields.
		/// </summary>
		protected override void ᜀ()
		{
			mainChoiceFactory = new aab.aac(CreateMainChoice);
			secondChoiceFactory = new aab.aac(CreateSecondChoice);
			thirdChoiceFactory = new aab.aac(CreateThirdChoice);
			lastElementFactory = new sprᩍ.lo(CreateLastElement);
			lastElementSetter = new sprᩍ.lp(SetLastElement);
		}

		protected override void ᜁ()
		{
		}

		/// <summary>
		/// A_0 is the local name and A_2 the namespace; passing a null prefix lets the writer pick
		/// or reuse one.
		/// </summary>
		public override void ᜀ(string A_0, XmlWriter A_1, string A_2)
		{
			A_1.WriteStartElement(A_0, A_2, null);

			if (flag1)
				A_1.WriteAttributeString(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0),
					flag1 ? TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0) : TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0));
			if (flag2)
				A_1.WriteAttributeString(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0),
					flag2 ? TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0) : TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0));
			if (flag3)
				A_1.WriteAttributeString(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0),
					flag3 ? TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0) : TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0));
			if (flag4)
				A_1.WriteAttributeString(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0),
					flag4 ? TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0) : TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0));
			if (flag5)
				A_1.WriteAttributeString(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0),
					flag5 ? TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0) : TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0));
			if (flag6)
				A_1.WriteAttributeString(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0),
					flag6 ? TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0) : TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0));
			if (flag7)
				A_1.WriteAttributeString(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0),
					flag7 ? TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0) : TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0));

			string mainName;
			// ᜂ() returns the name stored with the wrapped value. That name picks the type used to
			// unwrap it with ᜁ<T>(), and a name missing from the ᥴ table writes nothing for this
			// slot.
			if (mainChoice != null && (mainName = mainChoice.ᜂ()) != null)
			{
				// The writer uses its own table, ᥴ, separate from the parser's ᥲ and from adzd in
				// CreateMainChoice.
				if (sprⴙ.ᥴ == null)
				{
					Dictionary<string, int> map = new Dictionary<string, int>(6);
					map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), 0);
					map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), 1);
					map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), 2);
					map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), 3);
					map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), 4);
					map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), 5);
					sprⴙ.ᥴ = map;
				}

				int index;
				if (sprⴙ.ᥴ.TryGetValue(mainName, out index))
				{
					switch (index)
					{
						case 0:
							mainChoice.ᜁ<sprᱚ>().ᜀ(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), A_1, mainChoice.ᜂ());
							break;
						case 1:
							mainChoice.ᜁ<sprᯋ>().ᜀ(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), A_1, mainChoice.ᜂ());
							break;
						case 2:
							mainChoice.ᜁ<sprⱷ>().ᜀ(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), A_1, mainChoice.ᜂ());
							break;
						case 3:
							mainChoice.ᜁ<gt>().ᜀ(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), A_1, mainChoice.ᜂ());
							break;
						case 4:
							mainChoice.ᜁ<sprἂ>().ᜀ(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), A_1, mainChoice.ᜂ());
							break;
						case 5:
							mainChoice.ᜁ<ge>().ᜀ(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), A_1, mainChoice.ᜂ());
							break;
					}
				}
			}

			string secondName;
			// The stored name selects between the two child types; any other name writes nothing.
			if (secondChoice != null && (secondName = secondChoice.ᜂ()) != null)
			{
				if (secondName == TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0))
					secondChoice.ᜁ<aju>().ᜀ(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), A_1, secondChoice.ᜂ());
				else if (secondName == TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0))
					secondChoice.ᜁ<sprᮧ>().ᜀ(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), A_1, secondChoice.ᜂ());
			}

			string thirdName;
			if (thirdChoice != null && (thirdName = thirdChoice.ᜂ()) != null)
			{
				// The Guid branch writes through the inherited ᜀ helper. XmlConvert.ToString gives
				// the hyphenated form, which is then uppercased, so
				// 0f8fad5b-d9cb-469f-a165-70867728950e becomes
				// 0F8FAD5B-D9CB-469F-A165-70867728950E before the two fixed strings are added
				// around it.
				if (thirdName == TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0))
					thirdChoice.ᜁ<avc>().ᜀ(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), A_1, thirdChoice.ᜂ());
				else if (thirdName == TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0))
					ᜀ(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), A_1,
						TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0),
						TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0) +
						XmlConvert.ToString(thirdChoice.ᜁ<Guid>()).ToUpper() +
						TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), false);
			}

			// The last element is written after all three choices, which sets the child order in
			// the output.
			if (lastElement != null)
				lastElement.ᜀ(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0), A_1,
					TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 0));

			A_1.WriteEndElement();
		}

		public delegate void ccz(sprᮢ A_0);
		public delegate void cda(sprᮢ A_0);
		public delegate sprᮢ ccy();

		/// <summary>
		/// This returns the builder for lastElement, which is null until ᜀ() has run.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		public sprᩍ.lo ᜈ()
		{
			return lastElementFactory;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public sprᩍ.lp ᜅ()
		{
			return lastElementSetter;
		}

		/// <summary>
		/// This throws if lastElement is already set; otherwise it stores a new empty sprℿ and
		/// returns it, so the caller fills the same object the writer later emits.
		/// </summary>
		private sprᩍ CreateLastElement()
		{
			if (lastElement != null)
				throw new Exception(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 15));

			lastElement = new sprℿ();
			return lastElement;
		}

		/// <summary>
		/// The cast throws InvalidCastException for any sprᩍ that is not a sprℿ; passing null
		/// clears the slot.
		/// </summary>
		private void SetLastElement(sprᩍ A_0)
		{
			lastElement = (sprℿ)A_0;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public aab.aac ᜌ()
		{
			return secondChoiceFactory;
		}

		/// <summary>
		/// This throws if the slot is filled or the name is null or unmatched. Otherwise it stores
		/// a new empty aju or sprᮧ, chosen by the name, and returns the wrapper.
		/// </summary>
		private aab CreateSecondChoice(string A_0)
		{
			if (secondChoice != null)
				throw new Exception(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 18));

			if (A_0 == null)
				throw new Exception(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 18) + A_0);

			if (A_0 == TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 18))
				secondChoice = aab.ᜀ<aju>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 18), new aju());
			else if (A_0 == TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 18))
				secondChoice = aab.ᜀ<sprᮧ>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 18), new sprᮧ());
			else
				throw new Exception(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 18) + A_0);

			return secondChoice;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public aab.aac ᜉ()
		{
			return mainChoiceFactory;
		}

		/// <summary>
		/// This follows the same once-only rule as the second choice but selects among six types
		/// through the shared adzd table. A name the table does not contain throws before the
		/// switch.
		/// </summary>
		private aab CreateMainChoice(string A_0)
		{
			if (mainChoice != null)
				throw new Exception(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 7));

			if (A_0 == null)
				throw new Exception(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 7) + A_0);

			if (sprⴙ.adzd == null)
			{
				Dictionary<string, int> map = new Dictionary<string, int>(6);
				map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 7), 0);
				map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 7), 1);
				map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 7), 2);
				map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 7), 3);
				map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 7), 4);
				map.Add(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 7), 5);
				sprⴙ.adzd = map;
			}

			int index;
			if (!sprⴙ.adzd.TryGetValue(A_0, out index))
				throw new Exception(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 7) + A_0);

			switch (index)
			{
				case 0:
					mainChoice = aab.ᜀ<sprᱚ>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 7), new sprᱚ());
					break;
				case 1:
					mainChoice = aab.ᜀ<sprᯋ>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 7), new sprᯋ());
					break;
				case 2:
					mainChoice = aab.ᜀ<sprⱷ>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 7), new sprⱷ());
					break;
				case 3:
					mainChoice = aab.ᜀ<gt>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 7), new gt());
					break;
				case 4:
					mainChoice = aab.ᜀ<sprἂ>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 7), new sprἂ());
					break;
				case 5:
					mainChoice = aab.ᜀ<ge>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 7), new ge());
					break;
				default:
					throw new Exception(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 7) + A_0);
			}

			return mainChoice;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public aab.aac ᜑ()
		{
			return thirdChoiceFactory;
		}

		/// <summary>
		/// The Guid branch stores default(Guid) under its name, so writing right after creation
		/// emits that value until the slot is replaced through ᜂ(aab).
		/// </summary>
		private aab CreateThirdChoice(string A_0)
		{
			if (thirdChoice != null)
				throw new Exception(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 4));

			if (A_0 == null)
				throw new Exception(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 4) + A_0);

			if (A_0 == TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 4))
				thirdChoice = aab.ᜀ<avc>(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 4), new avc());
			else if (A_0 == TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 4))
				thirdChoice = aab.ᜀ(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 4), default(Guid));
			else
				throw new Exception(TextLineFormatCollection.b("v冹梻椽丿婁梸杭丿枣桹", 4) + A_0);

			return thirdChoice;
		}

		/// <summary>
		/// The flag accessors are paired as getter and setter: ᜇ/ᜆ(bool) for flag1, ᜐ/ᜀ(bool) for
		/// flag2, yqb/ᜄ(bool) for flag3, yqc/ᜁ(bool) for flag4, ᜎ/ᜂ(bool) for flag5, ᜍ/ᜃ(bool) for
		/// flag6 and ᜆ()/ᜅ(bool) for flag7. ᜆ and ᜅ are overloaded with unrelated meanings: ᜆ()
		/// reads flag7 while ᜆ(bool) sets flag1, and ᜅ(bool) sets flag7 while ᜅ() returns the
		/// lastElement setter.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		public bool ᜇ()
		{
			return flag1;
		}
		[global::System.Runtime.CompilerServices.SpecialName]
		public void ᜆ(bool A_0)
		{
			flag1 = A_0;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public bool ᜐ()
		{
			return flag2;
		}
		[global::System.Runtime.CompilerServices.SpecialName]
		public void ᜀ(bool A_0)
		{
			flag2 = A_0;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public bool yqb()
		{
			return flag3;
		}
		[global::System.Runtime.CompilerServices.SpecialName]
		public void ᜄ(bool A_0)
		{
			flag3 = A_0;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public bool yqc()
		{
			return flag4;
		}
		[global::System.Runtime.CompilerServices.SpecialName]
		public void ᜁ(bool A_0)
		{
			flag4 = A_0;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public bool ᜎ()
		{
			return flag5;
		}
		[global::System.Runtime.CompilerServices.SpecialName]
		public void ᜂ(bool A_0)
		{
			flag5 = A_0;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public bool ᜍ()
		{
			return flag6;
		}
		[global::System.Runtime.CompilerServices.SpecialName]
		public void ᜃ(bool A_0)
		{
			flag6 = A_0;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public bool ᜆ()
		{
			return flag7;
		}
		[global::System.Runtime.CompilerServices.SpecialName]
		public void ᜅ(bool A_0)
		{
			flag7 = A_0;
		}

		/// <summary>
		/// Unlike the factory builders, these setters replace a filled slot without any check, and
		/// they accept null to clear it.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		public aab ᜄ()
		{
			return mainChoice;
		}
		[global::System.Runtime.CompilerServices.SpecialName]
		public void ᜀ(aab A_0)
		{
			mainChoice = A_0;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public aab ᜏ()
		{
			return secondChoice;
		}
		[global::System.Runtime.CompilerServices.SpecialName]
		public void ᜁ(aab A_0)
		{
			secondChoice = A_0;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public aab ᜊ()
		{
			return thirdChoice;
		}
		[global::System.Runtime.CompilerServices.SpecialName]
		public void ᜂ(aab A_0)
		{
			thirdChoice = A_0;
		}

		/// <summary>
		/// lastElement is returned as its base type sprᩍ; it can only be replaced through the
		/// delegate from ᜅ() or by parsing.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		public sprᩍ ᜋ()
		{
			return lastElement;
		}
#endregion
	}
}
