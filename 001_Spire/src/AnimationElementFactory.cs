    partial class AnimationElementFactory : ContentRegistryBase
    {
        /// <summary>
        /// The static constructor fills the shared string fields, each from a call to
        /// AnimationEffectCollection.b with an index argument. It then builds the map zuq that
        /// GetRegistry hands to the base class. The strings must be assigned before the map is
        /// created and filled, because a static field read before its assignment would still be
        /// null. Every instance of the class shares these fields and this one map.
        /// </summary>
        static AnimationElementFactory()
        {
            string name = string.Empty;
            zur = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zus = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zut = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zuu = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zuv = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zuw = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zux = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zuy = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zuz = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zva = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zvb = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zvc = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zvd = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zve = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zvf = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zvg = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zvh = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zvi = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zvj = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zvk = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zvl = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zvm = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            zvn = global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 11);
            // The map is constructed with zur, and each qqe call below adds one entry. An entry is
            // a triple: one of the string fields, a name read from a static member of the
            // registered type, and that Type. The first argument is zur, zut, zux, zuy, zuz or
            // zva, which matches how these fields are later passed as the namespace argument of
            // GetElementsByTagName and AppendChildElement.
            zuq = new AnimationEffectMap(zur);
            zuq.qqe(zur, EffectKindAlpha.lyu, typeof(EffectKindAlpha));
            zuq.qqe(zux, AnimationNode.cwf, typeof(AnimationNode));
            zuq.qqe(zux, EffectKindGamma.rry, typeof(EffectKindGamma));
            zuq.qqe(zux, EffectKindDelta.qox, typeof(EffectKindDelta));
            zuq.qqe(zux, EffectKindEpsilon.fxp, typeof(EffectKindEpsilon));
            zuq.qqe(zux, EffectAttributeElement2.PrefixNamespace, typeof(EffectAttributeElement2));
            zuq.qqe(zux, EffectKindEta.uff, typeof(EffectKindEta));
            zuq.qqe(zux, EffectKindTheta.nvy, typeof(EffectKindTheta));
            zuq.qqe(zux, AttributeColorElement.ColorAttributeName, typeof(AttributeColorElement));
            zuq.qqe(zux, PresetElement.elementNameKey, typeof(PresetElement));
            zuq.qqe(zux, ShapeAttributes.TagName, typeof(ShapeAttributes));
            zuq.qqe(zux, EffectKindMu.uek, typeof(EffectKindMu));
            zuq.qqe(zux, StyleElement2.FirstName, typeof(StyleElement2));
            zuq.qqe(zux, MeasureElement.PrimaryTag, typeof(MeasureElement));
            zuq.qqe(zux, NumericElement.AltPrefix, typeof(NumericElement));
            zuq.qqe(zux, EffectKindPi.roy, typeof(EffectKindPi));
            zuq.qqe(zux, BlindsEffect.fzq, typeof(BlindsEffect));
            zuq.qqe(zux, EffectElement.ExtraAttribute, typeof(EffectElement));
            zuq.qqe(zuy, ChildListElement.TitleAttributeName, typeof(ChildListElement));
            zuq.qqe(zuy, DissolveEffect.hdv, typeof(DissolveEffect));
            zuq.qqe(zux, ChildGroup.uep, typeof(ChildGroup));
            zuq.qqe(zva, ColorAttributeElement.ValueAttributeName, typeof(ColorAttributeElement));
            zuq.qqe(zva, StyledElement.styleKey, typeof(StyledElement));
            zuq.qqe(zva, LocaleAttributeElement.ElementName, typeof(LocaleAttributeElement));
            zuq.qqe(zva, TimingElement.DefaultValue, typeof(TimingElement));
            zuq.qqe(zux, EnumElement.RootName, typeof(EnumElement));
            zuq.qqe(zuz, MotionEffectElement.TagName, typeof(MotionEffectElement));
            zuq.qqe(zuz, StyleAttributeElement.FirstAttributeName, typeof(StyleAttributeElement));
            zuq.qqe(zuz, NamedShapeElement.KeyAttribute, typeof(NamedShapeElement));
            zuq.qqe(zuz, ElementAttributeAccessor.AttributeName, typeof(ElementAttributeAccessor));
            zuq.qqe(zuz, AttributeElement2.DefaultPrefix, typeof(AttributeElement2));
            zuq.qqe(zuz, TextAttributeElement2.TextElementName, typeof(TextAttributeElement2));
            zuq.qqe(zuz, TextAttributes.FormatName, typeof(TextAttributes));
            zuq.qqe(zuz, TextAttributeElement.DefaultAttributeName, typeof(TextAttributeElement));
            zuq.qqe(zuz, EffectKindEtaTwo.fxy, typeof(EffectKindEtaTwo));
            zuq.qqe(zuz, EffectKindThetaTwo.hcx, typeof(EffectKindThetaTwo));
            zuq.qqe(zva, ChildNode.ggh, typeof(ChildNode));
            zuq.qqe(zva, ShapeStyleElement2.PrimaryName, typeof(ShapeStyleElement2));
            zuq.qqe(zux, EffectListElement.ContainerName, typeof(EffectListElement));
            zuq.qqe(zut, EnumAttributeElement.DefaultName, typeof(EnumAttributeElement));
            zuq.qqe(zux, EffectKindNuTwo.otu, typeof(EffectKindNuTwo));
            zuq.qqe(zux, NamespacedAttributeElement.DefaultPrefix, typeof(NamespacedAttributeElement));
            zuq.qqe(zux, StyleElement.DefaultKey, typeof(StyleElement));
            zuq.qqe(zux, PointNode.lze, typeof(PointNode));
            zuq.qqe(zva, BuildElement.ElementTag, typeof(BuildElement));
            zuq.qqe(zva, SettingsElement.FallbackValue, typeof(SettingsElement));
            zuq.qqe(zva, ChildCollection.hff, typeof(ChildCollection));
            zuq.qqe(zuy, EffectKindRhoTwo.igw, typeof(EffectKindRhoTwo));
            zuq.qqe(zut, EffectKindSigmaTwo.rtq, typeof(EffectKindSigmaTwo));
            zuq.qqe(zut, EffectKindTauTwo.hdt, typeof(EffectKindTauTwo));
            zuq.qqe(zut, EffectKindUpsilonTwo.vcm, typeof(EffectKindUpsilonTwo));
            zuq.qqe(zuy, EffectKindPhiTwo.ihk, typeof(EffectKindPhiTwo));
            zuq.qqe(zva, EffectKindChiTwo.jpl, typeof(EffectKindChiTwo));
            zuq.qqe(zuy, RelationshipElement2.ReferenceAttributeName, typeof(RelationshipElement2));
            zuq.qqe(zva, EffectTargetElement.TagName, typeof(EffectTargetElement));
            zuq.qqe(zva, FormulaXmlElement.EmptyValue, typeof(FormulaXmlElement));
            zuq.qqe(zva, AttributeElement.DefaultName, typeof(AttributeElement));
            zuq.qqe(zva, NamedElement.labelKey, typeof(NamedElement));
            zuq.qqe(zva, ShapeGroup.run, typeof(ShapeGroup));
            zuq.qqe(zva, EffectKindDeltaThree.zwa, typeof(EffectKindDeltaThree));
            zuq.qqe(zva, PresentationXmlElement.Prefix, typeof(PresentationXmlElement));
            zuq.qqe(zva, AnimationEffectElement2.PrimaryAttributeName, typeof(AnimationEffectElement2));
            zuq.qqe(zva, PointListElement2.AttributeKey, typeof(PointListElement2));
            zuq.qqe(zva, PointListElement.PointsAttribute, typeof(PointListElement));
            zuq.qqe(zva, TimeNodeElement2.ElementName, typeof(TimeNodeElement2));
            zuq.qqe(zva, ValueElement.ElementName, typeof(ValueElement));
            zuq.qqe(zuy, EffectXmlElement2.ElementNamespace, typeof(EffectXmlElement2));
            zuq.qqe(zuy, BehaviorElement.ElementName, typeof(BehaviorElement));
            zuq.qqe(zuy, EffectKindNuThree.kqg, typeof(EffectKindNuThree));
        }

        /// <summary>
        /// The instance constructor only forwards the part context to ContentRegistryBase. All
        /// registrations live in the static map, so a new instance adds no state of its own here.
        /// </summary>
        public AnimationElementFactory(PartContext A_0)
            :
            base(A_0)
        {
        }

        /// <summary>
        /// Collects every matching descendant in the zux namespace, in the document order that
        /// GetElementsByTagName returns. If nothing matches, the result is an empty array, not
        /// null. The explicit cast throws InvalidCastException if a matching node is not a
        /// NamespacedAttributeElement.
        /// </summary>
        internal NamespacedAttributeElement[] Elements()
        {
            string name = string.Empty;
            global::System.Xml.XmlNodeList nodes = this.GetElementsByTagName(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 10), zux);
            // The array is sized from nodes.Count, so the index loop fills every slot exactly
            // once.
            NamespacedAttributeElement[] elements = new NamespacedAttributeElement[nodes.Count];
            int index = 0;
            while (index < nodes.Count)
            {
                elements[index] = (NamespacedAttributeElement)nodes.Item(index);
                index++;
            }

            return elements;
        }

        /// <summary>
        /// Returns three floats. The first two are read from the first PointNode whose parent
        /// StyleElement value equals the summary of the first element from Elements. The third is
        /// 1.0 when that node's mbd() is ToggleState2.On, otherwise 0.0. If nothing matches, fixed
        /// fallback values are returned instead.
        /// </summary>
        internal float[] Bounds()
        {
            string name = string.Empty;
            float[] bounds = new float[3];
            bounds[2] = 0.0f;
            global::System.Xml.XmlNodeList pointNodes = this.GetElementsByTagName(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 7), zux);
            // The summary stays as this empty literal when Elements() yields no element, so only a
            // parent whose GetValue() returns "" can match in that case.
            global::System.String summary = "";
            NamespacedAttributeElement[] elements = Elements();
            NamespacedAttributeElement firstElement = elements.Length > 0 ? elements[0] : null;
            if (firstElement != null)
            {
                summary = firstElement.Summary();
            }

            // The typed foreach variable casts each matched node to PointNode. A matching node of
            // another type throws InvalidCastException. The `as` cast on the parent yields null
            // for a non-StyleElement parent.
            foreach (PointNode pointNode in pointNodes)
            {
                // The comparison is the ordinal string equality operator. The first point node in
                // document order that passes wins, and later matches are never examined.
                if ((pointNode.ParentNode as StyleElement).GetValue() == summary)
                {
                    // mag() and mah() results are narrowed to float here, so very precise double
                    // values lose digits.
                    bounds[0] = (global::System.Single)pointNode.mag();
                    bounds[1] = (global::System.Single)pointNode.mah();
                    // The flag slot was already set to 0.0 when the array was created, so it only
                    // changes when the state is On.
                    if (pointNode.mbd() == ToggleState2.On)
                    {
                        bounds[2] = 1.0f;
                    }

                    return bounds;
                }
            }

            // These fallback values are reached when no point node exists or none has a parent
            // with the matching value. The flag is reset to 0.0 explicitly.
            bounds[0] = 793.75f;
            bounds[1] = 595.25f;
            bounds[2] = 0.0f;
            return bounds;
        }

        /// <summary>
        /// Performs a linear scan over all descendants in the zva namespace and returns the first
        /// whose GetPrefix() equals A_0 by ordinal comparison, or null when none does. A descendant
        /// of another type with the same name throws InvalidCastException from the typed foreach.
        /// </summary>
        internal LocaleAttributeElement FindValueElement(global::System.String A_0)
        {
            global::System.Xml.XmlNodeList nodes = this.GetElementsByTagName(global::Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 0), zva);
            {
                foreach (LocaleAttributeElement element in nodes)
                {
                    if (element.GetPrefix() != A_0)
                    {
                        continue;
                    }

                    return element;
                }
            }

            return null;
        }

        /// <summary>
        /// Always appends a new element under the container returned by TertiaryFactory, with no
        /// lookup first. Repeated calls with the same arguments therefore produce repeated
        /// elements.
        /// </summary>
        internal void AddValueElement(global::System.String A_0, global::System.String A_1)
        {
            string name = string.Empty;
            LocaleAttributeElement element = (LocaleAttributeElement)this.TertiaryFactory().AppendChildElement(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 18), zva);
            element.SetLocalName(A_0);
            element.SetLocale(A_1);
        }

        /// <summary>
        /// Appends a new ColorAttributeElement under TertiaryFactory's container and stores A_0
        /// through SetCaption. It does not check for an existing element with the same caption.
        /// </summary>
        internal ColorAttributeElement AddNameElement(global::System.String A_0)
        {
            string name = string.Empty;
            ColorAttributeElement element = (ColorAttributeElement)this.TertiaryFactory().AppendChildElement(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 7), zva);
            element.SetCaption(A_0);
            return element;
        }

        /// <summary>
        /// Returns the first zva descendant whose GetCaption() equals A_0, or null. The search
        /// follows the same first-match, document-order rule as FindValueElement.
        /// </summary>
        internal ColorAttributeElement FindNameElement(global::System.String A_0)
        {
            global::System.Xml.XmlNodeList nodes = this.GetElementsByTagName(global::Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 0), zva);
            {
                foreach (ColorAttributeElement element in nodes)
                {
                    if (element.GetCaption() != A_0)
                    {
                        continue;
                    }

                    return element;
                }
            }

            return null;
        }

        /// <summary>
        /// Appends a new StyledElement under TertiaryFactory's container, passes A_0 to
        /// Description, and returns the new element so the caller can set more on it.
        /// </summary>
        internal StyledElement AddBoundsElement(global::System.String A_0)
        {
            string name = string.Empty;
            StyledElement element = (StyledElement)this.TertiaryFactory().AppendChildElement(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 9), zva);
            element.Description(A_0);
            return element;
        }

        /// <summary>
        /// Returns the first matching zva descendant whose Caption() equals A_0, or null when there
        /// is none.
        /// </summary>
        internal StyledElement FindBoundsElement(global::System.String A_0)
        {
            global::System.Xml.XmlNodeList nodes = this.GetElementsByTagName(global::Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 13), zva);
            {
                foreach (StyledElement element in nodes)
                {
                    if (element.Caption() != A_0)
                    {
                        continue;
                    }

                    return element;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first matching zva descendant whose Target() equals A_0, or null. A null A_0
        /// matches only an element whose Target() is also null.
        /// </summary>
        internal NamedElement FindMarkerElement(global::System.String A_0)
        {
            string name = string.Empty;
            global::System.Xml.XmlNodeList nodes = this.GetElementsByTagName(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 16), zva);
            {
                foreach (NamedElement element in nodes)
                {
                    if (element.Target() != A_0)
                    {
                        continue;
                    }

                    return element;
                }
            }

            return null;
        }

        /// <summary>
        /// Appends a fresh NamedElement under TertiaryFactory's container with Target set to A_0.
        /// No duplicate check is made.
        /// </summary>
        internal NamedElement AddMarkerElement(global::System.String A_0)
        {
            string name = string.Empty;
            NamedElement element = (NamedElement)this.TertiaryFactory().AppendChildElement(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 1), zva);
            element.Target(A_0);
            return element;
        }

        /// <summary>
        /// This is a get-or-create method. It looks only at direct children of this node, not at
        /// all descendants, and requires the local name, the zva namespace, Label() == A_0 and
        /// Value() == A_1. A_2 plays no part in the match, so an existing element is returned
        /// unchanged even when its Target differs from A_2.
        /// </summary>
        internal NamedElement FindMarkerWithAttributes(global::System.String A_0, global::System.String A_1, global::System.String A_2)
        {
            string name = string.Empty;
            foreach (global::System.Xml.XmlNode node in this.ChildNodes)
            {
                NamedElement element = node as NamedElement;
                if (element != null && element.LocalName == global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 14) && element.NamespaceURI == zva && element.Label() == A_0 && element.Value() == A_1)
                {
                    return element;
                }
            }

            // This is reached only when no direct child matched. The new element receives all
            // three values, so a second call with the same A_0 and A_1 finds it, provided it lands
            // among this node's direct children.
            NamedElement newElement = (NamedElement)this.TertiaryFactory().AppendChildElement(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 14), zva);
            newElement.Label(A_0);
            newElement.Value(A_1);
            newElement.Target(A_2);
            return newElement;
        }

        /// <summary>
        /// Returns the first zva descendant whose Kind() equals A_0, or null when none matches.
        /// </summary>
        internal TimingElement FindStyleElement(global::System.String A_0)
        {
            global::System.Xml.XmlNodeList nodes = this.GetElementsByTagName(global::Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 3), zva);
            {
                foreach (TimingElement element in nodes)
                {
                    if (element.Kind() != A_0)
                    {
                        continue;
                    }

                    return element;
                }
            }

            return null;
        }

        /// <summary>
        /// Appends a new TimingElement under TertiaryFactory's container and sets its Kind to A_0.
        /// It does not look for an existing one.
        /// </summary>
        internal TimingElement AddStyleElement(global::System.String A_0)
        {
            string name = string.Empty;
            TimingElement element = (TimingElement)this.TertiaryFactory().AppendChildElement(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 6), zva);
            element.Kind(A_0);
            return element;
        }

        /// <summary>
        /// Hands the base class the single static map. Type registrations therefore cannot differ
        /// between instances.
        /// </summary>
        protected override AnimationEffectMap GetRegistry()
        {
            return zuq;
        }

        /// <summary>
        /// Each of the three *Factory methods passes a name from b and the zur field to hfu and
        /// returns the resulting PresentationXmlElement2. GetShapeNode appends under the Primary
        /// one, BuildTransformPair under the Secondary one, and the Add and
        /// FindMarkerWithAttributes methods under the Tertiary one.
        /// </summary>
        internal PresentationXmlElement2 PrimaryFactory()
        {
            string name = string.Empty;
            return this.hfu(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 0), zur);
        }

        internal PresentationXmlElement2 SecondaryFactory()
        {
            string name = string.Empty;
            return this.hfu(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 17), zur);
        }

        internal PresentationXmlElement2 TertiaryFactory()
        {
            string name = string.Empty;
            return this.hfu(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 3), zur);
        }

        /// <summary>
        /// Despite its name, this always appends a new element with Title A_0 rather than looking
        /// one up. When BuildTransformPair has already stored a style in zup, that style is passed
        /// to ContentPart. Calling BuildTransformPair first is therefore what makes the link
        /// appear.
        /// </summary>
        internal NamespacedAttributeElement GetShapeNode(global::System.String A_0)
        {
            string name = string.Empty;
            NamespacedAttributeElement element = (NamespacedAttributeElement)this.PrimaryFactory().AppendChildElement(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 3), zux);
            element.Title(A_0);
            if (zup != null)
            {
                element.ContentPart(zup);
            }

            return element;
        }

        /// <summary>
        /// Appends two StyleElements under SecondaryFactory's container, each holding one
        /// PointNode, and writes A_0 and A_1 into the points through mai and lzr in crossed order.
        /// A_2 only decides which pair gets which order and which style is kept in zup. The floats
        /// widen to double exactly.
        /// </summary>
        internal void BuildTransformPair(global::System.Single A_0, global::System.Single A_1, global::System.Int32 A_2)
        {
            string name = string.Empty;
            StyleElement firstStyle = (StyleElement)this.SecondaryFactory().AppendChildElement(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 10), zux);
            firstStyle.SetValue(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 10));
            PointNode firstPoint = (PointNode)firstStyle.AppendChildElement(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 10), zux);
            StyleElement secondStyle = (StyleElement)this.SecondaryFactory().AppendChildElement(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 10), zux);
            secondStyle.SetValue(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 10));
            PointNode secondPoint = (PointNode)secondStyle.AppendChildElement(global::Spire.Presentation.Collections.AnimationEffectCollection.b(name, 10), zux);
            // Worked example with A_0=10, A_1=20. When A_2 is 0, the first point gets mai 10 and
            // lzr 20, the second gets mai 20 and lzr 10, and zup is the first style. Any nonzero
            // A_2 swaps this, so the second point gets 10 and 20 and zup is the second style.
            // Either way, zup holds the style whose point has mai A_0 and lzr A_1.
            if (A_2 != 0)
            {
                secondPoint.mai((global::System.Double)A_0);
                secondPoint.lzr((global::System.Double)A_1);
                firstPoint.mai((global::System.Double)A_1);
                firstPoint.lzr((global::System.Double)A_0);
                // zup is read later by GetShapeNode, so the most recent call here decides which
                // style new shape nodes reference.
                zup = secondStyle;
            }
            else
            {
                firstPoint.mai((global::System.Double)A_0);
                firstPoint.lzr((global::System.Double)A_1);
                secondPoint.mai((global::System.Double)A_1);
                secondPoint.lzr((global::System.Double)A_0);
                zup = firstStyle;
            }

            // These flags are set after the branch and do not depend on A_2. The second point
            // always gets On, even when zup holds the first style.
            firstPoint.mag(ToggleState2.Off);
            secondPoint.mag(ToggleState2.On);
        }
    }
