/// <summary>
/// Holds a shadow's preset value, distance, direction and at most one child element, and moves them
/// to and from XML. ReadXml first reads the attributes through ReadAttributes, then walks the child
/// nodes until this element's end tag, keeping a recognized child in fill and skipping any other.
/// WriteXml always writes the preset, writes distance and direction only when they differ from
/// their defaults, and then writes the child, with the name stored with it choosing its type.
/// CreateChoice builds an empty child on request and rejects a second one; it is reached through
/// Handler once InitializeHandlers has set the delegate.
/// </summary>
internal class PresetShadowElement :XmlElementBase2 {
	public const double DefaultDistance = 0;

	public const float DefaultDirection = 0f;
	
	private Spire.Presentation.PresetShadowValue preset;
	
	private double distance;
	
	private float direction;
	
	private ChildElement fill;
	
	private ChildElement.ElementHandler handler;

	protected override void ReadXml(System.Xml.XmlReader reader) {
		
		// When reader.Skip() has already moved the reader onto the next node, skipped is true, so
		// the loop does not call Read again and step over that node.
		bool skipped = false;
		
		string name = null;
		
		string elementName = reader.LocalName;
		this.ReadAttributes(reader);
		// An empty element has no children and no end tag, so reading stops once the attributes
		// are taken.
		if (reader.IsEmptyElement) {
			return;
		}
		for (
		; ; ) {
			// The loop reads again only if the last pass did not skip, or if the reader is at EOF;
			// when Read returns false the input is over and the loop ends.
			if (((skipped == false) 
						|| reader.EOF)) {
				if ((reader.Read() == false)) {
					break;
				}
			}
			if (((reader.NodeType == System.Xml.XmlNodeType.EndElement) 
						&& (reader.LocalName == elementName))) {
				break;
			}
			skipped = false;
			if ((reader.NodeType == System.Xml.XmlNodeType.Element)) {
				name = reader.LocalName;
				// Each recognized child overwrites fill, so if several are present, the last one
				// read is the one kept.
				if ((name == Spire.Presentation.Collections.TextLineFormatCollection.b("",13))) {
					this.fill = ChildElement.ᜀ<ElementMargins>(Spire.Presentation.Collections.TextLineFormatCollection.b("",13), new ElementMargins(reader));
				}
				else {
					if ((name == Spire.Presentation.Collections.TextLineFormatCollection.b("",13))) {
						this.fill = ChildElement.ᜀ<BulletFormat>(Spire.Presentation.Collections.TextLineFormatCollection.b("",13), new BulletFormat(reader));
					}
					else {
						if ((name == Spire.Presentation.Collections.TextLineFormatCollection.b("",13))) {
							this.fill = ChildElement.ᜀ<GradientFill>(Spire.Presentation.Collections.TextLineFormatCollection.b("",13), new GradientFill(reader));
						}
						else {
							if ((name == Spire.Presentation.Collections.TextLineFormatCollection.b("",13))) {
								this.fill = ChildElement.ᜀ<ColorScheme3>(Spire.Presentation.Collections.TextLineFormatCollection.b("",13), new ColorScheme3(reader));
							}
							else {
								if ((name == Spire.Presentation.Collections.TextLineFormatCollection.b("",13))) {
									this.fill = ChildElement.ᜀ<FontFormat>(Spire.Presentation.Collections.TextLineFormatCollection.b("",13), new FontFormat(reader));
								}
								else {
									if ((name == Spire.Presentation.Collections.TextLineFormatCollection.b("",13))) {
										this.fill = ChildElement.ᜀ<AlignmentFormat>(Spire.Presentation.Collections.TextLineFormatCollection.b("",13), new AlignmentFormat(reader));
									}
									else {
										// Skip consumes the whole unknown subtree and leaves the
										// reader on the following node, which the next pass
										// examines without reading first.
										reader.Skip();
										skipped = true;
									}
								}
							}
						}
					}
				}
			}
		}
	}

	private void ReadAttributes(System.Xml.XmlReader reader) {
		string name = null;
		for (
		; reader.MoveToNextAttribute(); ) {
			// Attributes whose prefix equals this string are passed over.
			if ((reader.Prefix == Spire.Presentation.Collections.TextLineFormatCollection.b("",12))) {
				continue;
			}
			name = this.ᜂ(reader);
			if ((name == null)) {
				continue;
			}
			if ((name == Spire.Presentation.Collections.TextLineFormatCollection.b("",12))) {
				this.preset = ShadowValueConverter.ᜀ(reader.Value);
			}
			else {
				if ((name == Spire.Presentation.Collections.TextLineFormatCollection.b("",12))) {
					// The integer is divided by 12700, so 25400 becomes 2.0. ToInt64 throws on
					// text that is not an integer.
					this.distance = (System.Xml.XmlConvert.ToInt64(reader.Value) / (double)(12700));
				}
				else {
					if ((name == Spire.Presentation.Collections.TextLineFormatCollection.b("",12))) {
						// The integer is divided by 60000, so 5400000 becomes 90.
						this.direction = (System.Xml.XmlConvert.ToInt32(reader.Value) / (float)(60000));
					}
				}
			}
		}
		// Return to the element.
		reader.MoveToElement();
	}

	public delegate void ShadowVisitor(PresetShadowElement element);

	public delegate void ShadowCallback(PresetShadowElement element);

	public delegate PresetShadowElement ShadowFactory();
	public PresetShadowElement(System.Xml.XmlReader reader) : 
			base(reader) {
	}

	public PresetShadowElement() {
	}
	/// <summary>
	/// Only distance and direction are reset; preset and fill keep their current values.
	/// </summary>
	protected override void ResetValues() {
		this.distance = DefaultDistance;
		this.direction = DefaultDirection;
	}
	protected override void InitializeHandlers() {
		// Handler returns null until this has run.
		this.handler = new ChildElement.ElementHandler(this.CreateChoice);
	}
	protected override void Prepare() {
	}

	public override void WriteXml(string prefix, System.Xml.XmlWriter writer, string localName) {
		writer.WriteStartElement(prefix, localName, null);
		writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("",12), ShadowValueConverter.ᜀ(this.preset));
		// Distance is written only when it is not 0. It is multiplied by 12700 and rounded, so 2.0
		// gives 25400 and 2.00001 also gives 25400.
		if ((this.distance != DefaultDistance)) {
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("",12), System.Xml.XmlConvert.ToString(((long)(System.Math.Round((this.distance * (double)(12700)))))));
		}
		if ((this.direction != DefaultDirection)) {
			// Direction is written only when it is not 0, using the same multiply-and-round step
			// with 60000: 90 gives 5400000.
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("",12), System.Xml.XmlConvert.ToString(((int)(System.Math.Round(((double)(this.direction 
										* (float)(60000))))))));
		}
		if ((this.fill != null)) {
			// The name stored with the child selects the type fetched through ᜁ. The same name is
			// passed as the element name the child writes under.
			string choice = this.fill.ᜂ();
			if ((choice == Spire.Presentation.Collections.TextLineFormatCollection.b("",12))) {
				this.fill.ᜁ<ElementMargins>().WriteElement(Spire.Presentation.Collections.TextLineFormatCollection.b("",12), writer, this.fill.ᜂ());
			}
			else {
				if ((choice == Spire.Presentation.Collections.TextLineFormatCollection.b("",12))) {
					this.fill.ᜁ<BulletFormat>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("",12), writer, this.fill.ᜂ());
				}
				else {
					if ((choice == Spire.Presentation.Collections.TextLineFormatCollection.b("",12))) {
						this.fill.ᜁ<GradientFill>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("",12), writer, this.fill.ᜂ());
					}
					else {
						if ((choice == Spire.Presentation.Collections.TextLineFormatCollection.b("",12))) {
							this.fill.ᜁ<ColorScheme3>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("",12), writer, this.fill.ᜂ());
						}
						else {
							if ((choice == Spire.Presentation.Collections.TextLineFormatCollection.b("",12))) {
								this.fill.ᜁ<FontFormat>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("",12), writer, this.fill.ᜂ());
							}
							else {
								if ((choice == Spire.Presentation.Collections.TextLineFormatCollection.b("",12))) {
									this.fill.ᜁ<AlignmentFormat>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("",12), writer, this.fill.ᜂ());
								}
							}
						}
					}
				}
			}
		}
		writer.WriteEndElement();
	}
	public ChildElement.ElementHandler Handler {
		get {
			return this.handler;
		}
	}

	private ChildElement CreateChoice(string name) {
		
		// Only one child is allowed, so a second request throws before anything is created.
		if ((this.fill != null)) {
			throw new System.Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("",12));
		}
		if ((name == Spire.Presentation.Collections.TextLineFormatCollection.b("",12))) {
			this.fill = ChildElement.ᜀ<ElementMargins>(Spire.Presentation.Collections.TextLineFormatCollection.b("",12), new ElementMargins());
		}
		else {
			if ((name == Spire.Presentation.Collections.TextLineFormatCollection.b("",12))) {
				this.fill = ChildElement.ᜀ<BulletFormat>(Spire.Presentation.Collections.TextLineFormatCollection.b("",12), new BulletFormat());
			}
			else {
				if ((name == Spire.Presentation.Collections.TextLineFormatCollection.b("",12))) {
					this.fill = ChildElement.ᜀ<GradientFill>(Spire.Presentation.Collections.TextLineFormatCollection.b("",12), new GradientFill());
				}
				else {
					if ((name == Spire.Presentation.Collections.TextLineFormatCollection.b("",12))) {
						this.fill = ChildElement.ᜀ<ColorScheme3>(Spire.Presentation.Collections.TextLineFormatCollection.b("",12), new ColorScheme3());
					}
					else {
						if ((name == Spire.Presentation.Collections.TextLineFormatCollection.b("",12))) {
							this.fill = ChildElement.ᜀ<FontFormat>(Spire.Presentation.Collections.TextLineFormatCollection.b("",12), new FontFormat());
						}
						else {
							if ((name == Spire.Presentation.Collections.TextLineFormatCollection.b("",12))) {
								this.fill = ChildElement.ᜀ<AlignmentFormat>(Spire.Presentation.Collections.TextLineFormatCollection.b("",12), new AlignmentFormat());
							}
							else {
								// A name that matches no branch throws, with the name appended to
								// the message.
								throw new System.Exception((Spire.Presentation.Collections.TextLineFormatCollection.b("",12) 
												+ name));
							}
						}
					}
				}
			}
		}
		// The new child is also stored in fill, so WriteXml emits it.
		return this.fill;
	}

	public Spire.Presentation.PresetShadowValue Preset {
		get {
			return this.preset;
		}
		set {
			this.preset = value;
		}
	}

	public double Distance {
		get {
			return this.distance;
		}
		set {
			this.distance = value;
		}
	}

	public float Direction {
		get {
			return this.direction;
		}
		set {
			this.direction = value;
		}
	}

	/// <summary>
	/// The setter replaces fill directly, without the one-child check in CreateChoice.
	/// </summary>
	public ChildElement Fill {
		get {
			return this.fill;
		}
		set {
			this.fill = value;
		}
	}
}
