/*
 * Reads and writes one XML element that has up to four attributes and one typed value child.
 * ReadXml first reads the attributes through ReadAttributes. It then walks the child elements,
 * looking up each name in a lazily built static table and switching on the index it finds. Some
 * cases parse the child's text as an int, float, double, string, DateTime or bool and store it
 * through ChoiceContainer.sof, and every other child is skipped. WriteXml does the reverse: it
 * writes the attributes, then maps the name from value.sog through a second table to pick how the
 * value child is written.
 */
using System;

internal partial class TextLineFormatEntry : ElementBase
{
	protected override void ReadXml (System.Xml.XmlReader r)
	{
		// _skipped marks that r.Skip() has already moved the reader onto the next node, so the
		// next pass must not call Read again or it would step over a sibling.
		bool _skipped = false;
		string _text = null;
		string strName = null;
		int key;

		string _localName = r.LocalName;
		ReadAttributes (r);

		// An empty element has no children and no end tag, so reading on from here would run into
		// the parent's content.
		if (r.IsEmptyElement) return;

		while (true) {
			if (!_skipped || r.EOF) {
				if (!r.Read ()) break;
			}
			// The loop ends only at this element's own end tag; any nested element with the same
			// name is consumed whole by Skip before it can match here.
			if (r.NodeType == System.Xml.XmlNodeType.EndElement && r.LocalName == _localName) break;

			_skipped = false;
			if (r.NodeType == System.Xml.XmlNodeType.Element) {
				if ((strName = r.LocalName) != null) {
					#region Element dispatch
					// The table is created once, on first use, and is shared by every instance
					// through LookupTables.
					if (LookupTables.StringIndexTable087 == null) {
						LookupTables.StringIndexTable087 = new System.Collections.Generic.Dictionary<string, int> (34) { {"", 0}, {"", 1}, {"", 2}, {"", 3}, {"", 4}, {"", 5}, {"", 6}, {"", 7}, {"", 8}, {"", 9}, {"", 10}, {"", 11}, {"", 12}, {"", 13}, {"", 14}, {"", 15}, {"", 16}, {"", 17}, {"", 18}, {"", 19}, {"", 20}, {"", 21}, {"", 22}, {"", 23}, {"", 24}, {"", 25}, {"", 26}, {"", 27}, {"", 28}, {"", 29}, {"", 30}, {"", 31}, {"", 32}, {"", 33} };
					}
					// Names missing from the table take the else branch and are skipped like
					// unused cases.
					if (LookupTables.StringIndexTable087.TryGetValue (strName, out key)) {
						switch (key)
						{
						case 0: r.Skip(); _skipped = true; break;
						case 1: r.Skip(); _skipped = true; break;
						case 2: r.Skip(); _skipped = true; break;
						case 3: r.Skip(); _skipped = true; break;
						case 4: r.Skip(); _skipped = true; break;
						case 5: r.Skip(); _skipped = true; break;
						case 6: r.Skip(); _skipped = true; break;
						case 7: r.Skip(); _skipped = true; break;
						// Read moves onto the child's text node, whose text is parsed; the child's
						// end tag is passed by the next loop Read. An empty child leaves no text
						// node to parse, and int.Parse then throws FormatException.
						case 8: r.Read(); value = ChoiceContainer.sof("", int.Parse(r.Value)); break;
						case 9: r.Skip(); _skipped = true; break;
						case 10: r.Skip(); _skipped = true; break;
						case 11: r.Skip(); _skipped = true; break;
						case 12: r.Skip(); _skipped = true; break;
						case 13: r.Skip(); _skipped = true; break;
						case 14: r.Skip(); _skipped = true; break;
						case 15: r.Skip(); _skipped = true; break;
						// Invariant culture means "1.5" parses the same on every locale and
						// matches the XmlConvert output that WriteXml produces.
						case 16: r.Read(); value = ChoiceContainer.sof("", float.Parse(r.Value, System.Globalization.CultureInfo.InvariantCulture)); break;
						case 17: r.Read(); value = ChoiceContainer.sof("", double.Parse(r.Value, System.Globalization.CultureInfo.InvariantCulture)); break;
						case 18: r.Skip(); _skipped = true; break;
						case 19: r.Skip(); _skipped = true; break;
						case 20:
							// ReadString stops at the first non-text node, so the loop keeps
							// reading and appending until it reaches an end tag, joining text that
							// nested markup has split.
							_text = r.ReadString();
							if (!r.IsEmptyElement) {
								while (r.NodeType != System.Xml.XmlNodeType.EndElement) {
									r.Read();
									_text += r.ReadString();
								}
							}
							value = ChoiceContainer.sof("", _text);
							break;
						case 21: r.Skip(); _skipped = true; break;
						case 22: r.Skip(); _skipped = true; break;
						// AdjustToUniversal turns a value that carries an offset into UTC, while
						// the text itself is parsed by the current culture's rules.
						case 23: r.Read(); value = ChoiceContainer.sof("", DateTime.Parse(r.Value, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.AdjustToUniversal)); break;
						// XmlConvert.ToBoolean accepts the XML Schema forms "true", "false", "1"
						// and "0" and throws on anything else.
						case 24: r.Read(); value = ChoiceContainer.sof("", System.Xml.XmlConvert.ToBoolean(r.Value)); break;
						case 25: r.Skip(); _skipped = true; break;
						case 26: r.Skip(); _skipped = true; break;
						case 27: r.Skip(); _skipped = true; break;
						case 28: r.Skip(); _skipped = true; break;
						case 29: r.Skip(); _skipped = true; break;
						case 30: r.Skip(); _skipped = true; break;
						case 31: r.Skip(); _skipped = true; break;
						case 32: r.Skip(); _skipped = true; break;
						case 33: r.Skip(); _skipped = true; break;
						default: r.Skip(); _skipped = true; break;
						}
					} else {
						r.Skip();
						_skipped = true;
					}
					#endregion
				} else {
					r.Skip();
					_skipped = true;
				}
			}
		}
	}

	/// <summary>
	/// Attribute matching runs before any child is read, and an attribute it cannot match throws.
	/// </summary>
	private void ReadAttributes(System.Xml.XmlReader r) {
		string _namespace = r.NamespaceURI;
		string _tempStr;
		while(r.MoveToNextAttribute()) {
			// Unprefixed attributes are passed over, so only prefixed ones reach the comparisons
			// below.
			if (r.Prefix == "") continue;
			// A prefix bound to the element's own namespace is matched by local name; any other
			// prefix is matched by its full qualified name.
			if (r.LookupNamespace(r.Prefix) == _namespace) {
				_tempStr = r.LocalName;
			} else {
				_tempStr = r.Name;
			}
			if (_tempStr == null) throw new Exception("Attribute '" + r.Name + "' is unknown!");
			if (_tempStr == "") {
				title = r.Value;
			} else if (_tempStr == "") {
				index = System.Xml.XmlConvert.ToInt32(r.Value);
			} else if (_tempStr == "") {
				label = r.Value;
			} else if (_tempStr == "") {
				tag = r.Value;
			} else {
				throw new Exception("Attribute '" + r.Name + "' is unknown!");
			}
		}
		// The reader is left on the last attribute after the loop, and ReadXml's IsEmptyElement
		// check needs it back on the element.
		r.MoveToElement();
	}

	internal
	 TextLineFormatEntry (System.Xml.XmlReader r) : base(r)
	{
	}
	internal
	 TextLineFormatEntry ()
	{
	}

	protected override void ClearState ()
	{
	}

	protected override void ResetState ()
	{
	}

	protected override void InitializeState ()
	{
	}

	public override void WriteXml (string prefix, System.Xml.XmlWriter w, string localName)
	{
		// The namespace passed is null, so the element's namespace is resolved from the given
		// prefix.
		w.WriteStartElement (prefix, localName, null);
			w.WriteAttributeString ("", title);
			w.WriteAttributeString ("", System.Xml.XmlConvert.ToString (index));
		// Title and index are always written; label and tag are written only when non-null.
		if (label != null)
			w.WriteAttributeString ("", label);
		if (tag != null)
			w.WriteAttributeString ("", tag);
		if (value != null) {
			// A null type name, or one missing from the table, writes no value child at all.
			string _typeName = value.sog();
			if (_typeName != null) {
				if (LookupTables.StringIndexTable088 == null) {LookupTables.StringIndexTable088 = new System.Collections.Generic.Dictionary<string, int>(6)  {{"", 0},{"", 1},{"", 2},{"", 3},{"", 4},{"", 5},};}
				int key;
				if (LookupTables.StringIndexTable088.TryGetValue (_typeName, out key)) {
		switch(key)
		{
case 0:
// The numeric cases use XmlConvert so the text is culture-invariant and parses back through the
// invariant read cases.
w.WriteElementString ("", System.Xml.XmlConvert.ToString (value.soi<int>()));
		break;
case 1:
w.WriteElementString ("", System.Xml.XmlConvert.ToString (value.soi<float>()));
		break;
case 2:
w.WriteElementString ("", System.Xml.XmlConvert.ToString (value.soi<double>()));
		break;
case 3:
w.WriteElementString ("", value.soi<string>());
		break;
case 4:
w.WriteElementString ("", System.Xml.XmlConvert.ToString (value.soi<System.DateTime>(), ""));
		break;
case 5:
w.WriteElementString ("", System.Xml.XmlConvert.ToString (value.soi<bool>()));
		break;
default:
		break;
}
				}
			}
		}
		w.WriteEndElement ();
	}

        public
        string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        public
        int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        public
        string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }

        internal
        string Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        public ChoiceContainer Value
        {
            get
            {
                // this.value names the field, because inside the setter the bare word value is the
                // incoming argument.
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }
}
