/*
 * Maps a text style element to three boolean flags and up to five child format objects, and writes
 * it back. ReadXml reads the flags from attributes, then builds each child from the element whose
 * local name matches and skips unknown elements. ResetDefaults sets all three flags to true, and
 * WriteXml emits a flag only when it is false, so with those defaults an omitted attribute stands
 * for true. CreateChildren binds factory and handler delegates to this instance, letting other
 * code create a child once through a factory or replace it through a handler.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;

/// <summary>
/// Reads and writes a text style with its bold, italic and underline flags and its formats.
/// </summary>
internal partial class TextStyleReader : ElementReaderBase
{
    protected override void ReadXml(XmlReader A_0)
        {
            bool flag = false;
            string localName = A_0.LocalName;
            this.ReadAttributes(A_0);
            if (A_0.IsEmptyElement)
            {
                return;
            }
            // flag marks that Skip has already advanced the reader onto the next node, so that
            // node is examined as is rather than passed over by another Read; at end of input Read
            // returns false and the loop ends.
            while ((flag && !A_0.EOF) || A_0.Read())
            {
                if (A_0.NodeType == XmlNodeType.EndElement && A_0.LocalName == localName)
                {
                    break;
                }
                flag = false;
                if (A_0.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                string str = A_0.LocalName;
                // Each recognised element replaces any object read earlier for the same field, so
                // a repeated element keeps only the last one.
                switch (str)
                {
                    case "Language":
                        this.outerFormat = new OuterFormat(A_0);
                        break;

                    case "alignment":
                        this.fillFormat = new FillFormat2(A_0);
                        break;

                    case "bullet":
                        this.lineFormat = new LineFormat2(A_0);
                        break;

                    case "DocumentLink":
                        this.shadowFormat = new ShadowFormat(A_0);
                        break;

                    case "SpellingError":
                        this.glowFormat = new ExtensionRecord(A_0);
                        break;

                    default:
                        A_0.Skip();
                        flag = true;
                        break;
                }
            }
        }

        private void ReadAttributes(XmlReader A_0)
        {
            while (A_0.MoveToNextAttribute())
            {
                // Namespace declarations with the xmlns prefix carry no style data and are passed
                // over.
                if (A_0.Prefix == "xmlns")
                {
                    continue;
                }
                // Attributes for which GetAttributeName gives null are ignored, as are any names
                // other than the three tested below.
                string localName = this.GetAttributeName(A_0);
                if (localName == null)
                {
                    continue;
                }
                if (localName == "smtId")
                {
                    // XmlConvert.ToBoolean accepts true, false, 1 and 0 with surrounding
                    // whitespace trimmed and throws FormatException for anything else, which
                    // aborts reading.
                    this.boldFlag = XmlConvert.ToBoolean(A_0.Value);
                }
                else if (localName == "smtClean")
                {
                    this.italicFlag = XmlConvert.ToBoolean(A_0.Value);
                }
                else if (localName == "caps")
                {
                    this.underlineFlag = XmlConvert.ToBoolean(A_0.Value);
                }
            }
            // Returns the reader from the last attribute to the element node; ReadXml checks
            // IsEmptyElement right after this, and that property describes the element only when
            // the reader is positioned on it.
            A_0.MoveToElement();
        }

        public TextStyleReader(XmlReader A_0) : base(A_0)
        {
        }

    public TextStyleReader()
        {
        }

        /// <summary>
        /// WriteXml omits any flag that still holds this default of true.
        /// </summary>
        protected override void ResetDefaults()
        {
            this.boldFlag = true;
            this.italicFlag = true;
            this.underlineFlag = true;
        }

        /// <summary>
        /// Each delegate is bound to this instance, so a caller holding one creates or sets the
        /// child on this particular style object.
        /// </summary>
        protected override void CreateChildren()
        {
            this.fillFactory = new FillFormat2.FillFactory(this.CreateFillFormat);
            this.fillHandler = new FillFormat2.FillHandler(this.SetFillFormat);
            this.lineFactory = new LineFormat2.LineFactory(this.CreateLineFormat);
            this.lineHandler = new LineFormat2.LineHandler(this.SetLineFormat);
            this.shadowFactory = new ShadowFormat.ShadowFactory(this.CreateShadowFormat);
            this.shadowHandler = new ShadowFormat.ShadowHandler(this.SetShadowFormat);
            this.extensionFactory = new BulletBlock.ExtensionFactory(this.CreateExtensionRecord);
            this.extensionHandler = new BulletBlock.ExtensionSetter(this.SetExtensionRecord);
        }

        protected override void CreateOuterFormat()
        {
            this.outerFormat = new OuterFormat();
        }

        public override void WriteXml(string A_0, XmlWriter A_1, string A_2)
        {
            // Each namespace declaration is added only when the writer has no prefix in scope for
            // that URI, so an enclosing element that already declares it is not repeated here.
            A_1.WriteStartElement("jl7", A_2, "");
            if (A_1.LookupPrefix("http://schemas.microsoft.com/office/powerpoint/2010/main") == null)
            {
                A_1.WriteAttributeString("xmlns", "p14", null, "http://schemas.microsoft.com/office/powerpoint/2010/main");
            }
            if (A_1.LookupPrefix("http://schemas.microsoft.com/office/drawing/2010/main") == null)
            {
                A_1.WriteAttributeString("xmlns", "smart", null, "http://schemas.microsoft.com/office/drawing/2010/main");
            }
            if (A_1.LookupPrefix("http://schemas.microsoft.com/office/powerpoint/2010/main") == null)
            {
                A_1.WriteAttributeString("xmlns", "mso13-cpg", null, "http://schemas.microsoft.com/office/powerpoint/2010/main");
            }
            if (A_1.LookupPrefix("http://schemas.microsoft.com/office/powerpoint/2010/main") == null)
            {
                A_1.WriteAttributeString("xmlns", "mso13-inner-cnt", null, "http://schemas.microsoft.com/office/powerpoint/2010/main");
            }
            // Only a false flag is written, so the conditional always yields 0 here; for example
            // boldFlag false gives smtId="0", while boldFlag true writes no smtId at all.
            if (!this.boldFlag)
            {
                A_1.WriteAttributeString("smtId", this.boldFlag ? "1" : "0");
            }
            if (!this.italicFlag)
            {
                A_1.WriteAttributeString("smtClean", this.italicFlag ? "1" : "0");
            }
            if (!this.underlineFlag)
            {
                A_1.WriteAttributeString("caps", this.underlineFlag ? "1" : "0");
            }
            // outerFormat is written without a null check, so it must come from a Language child
            // or from CreateOuterFormat before writing. The optional children follow in this fixed
            // order, whatever order they were read in.
            this.outerFormat.WriteXml("jl7", A_1, "Language");
            if (this.fillFormat != null)
            {
                this.fillFormat.WriteXml("jl7", A_1, "alignment");
            }
            if (this.lineFormat != null)
            {
                this.lineFormat.WriteXml("jl7", A_1, "bullet");
            }
            if (this.shadowFormat != null)
            {
                this.shadowFormat.WriteXml("jl7", A_1, "DocumentLink");
            }
            if (this.glowFormat != null)
            {
                this.glowFormat.WriteXml("jl7", A_1, "SpellingError");
            }
            A_1.WriteEndElement();
        }

    public FillFormat2.FillFactory FillFactory()
        {
            return this.fillFactory;
        }

    public FillFormat2.FillHandler FillHandler()
        {
            return this.fillHandler;
        }

        /// <summary>
        /// Acts as the fill factory: it creates the fill format at most once and throws if one
        /// already exists, whether read from XML or made earlier. SetFillFormat has no such check
        /// and overwrites, even with null.
        /// </summary>
        private FillFormat2 CreateFillFormat()
        {
            if (this.fillFormat != null)
            {
                throw new Exception("The fill format is already set.");
            }
            this.fillFormat = new FillFormat2();
            return this.fillFormat;
        }

        private void SetFillFormat(FillFormat2 A_0)
        {
            this.fillFormat = A_0;
        }

    public LineFormat2.LineFactory LineFactory()
        {
            return this.lineFactory;
        }

    public LineFormat2.LineHandler LineHandler()
        {
            return this.lineHandler;
        }

        /// <summary>
        /// Same once-only rule as CreateFillFormat, applied to the line format.
        /// </summary>
        private LineFormat2 CreateLineFormat()
        {
            if (this.lineFormat != null)
            {
                throw new Exception("The line format is already set.");
            }
            this.lineFormat = new LineFormat2();
            return this.lineFormat;
        }

        private void SetLineFormat(LineFormat2 A_0)
        {
            this.lineFormat = A_0;
        }

    public ShadowFormat.ShadowFactory ShadowFactory()
        {
            return this.shadowFactory;
        }

    public ShadowFormat.ShadowHandler ShadowHandler()
        {
            return this.shadowHandler;
        }

        /// <summary>
        /// Same once-only rule, applied to the shadow format.
        /// </summary>
        private ShadowFormat CreateShadowFormat()
        {
            if (this.shadowFormat != null)
            {
                throw new Exception("The shadow format is already set.");
            }
            this.shadowFormat = new ShadowFormat();
            return this.shadowFormat;
        }

        private void SetShadowFormat(ShadowFormat A_0)
        {
            this.shadowFormat = A_0;
        }

    public BulletBlock.ExtensionFactory ExtensionFactory()
        {
            return this.extensionFactory;
        }

    public BulletBlock.ExtensionSetter ExtensionHandler()
        {
            return this.extensionHandler;
        }

        /// <summary>
        /// Creates an ExtensionRecord, keeps it in glowFormat and returns it as its BulletBlock
        /// base type; it throws when one is already set, like the other factories.
        /// </summary>
        private BulletBlock CreateExtensionRecord()
        {
            if (this.glowFormat != null)
            {
                throw new Exception("The extension is already set.");
            }
            this.glowFormat = new ExtensionRecord();
            return this.glowFormat;
        }

        private void SetExtensionRecord(BulletBlock A_0)
        {
            // The cast throws InvalidCastException for a BulletBlock that is not an
            // ExtensionRecord; null passes the cast and clears the field.
            this.glowFormat = (ExtensionRecord)A_0;
        }

    public bool IsBold()
        {
            return this.boldFlag;
        }

    public void SetBold(bool A_0)
        {
            this.boldFlag = A_0;
        }

    public bool IsItalic()
        {
            return this.italicFlag;
        }

    public void SetItalic(bool A_0)
        {
            this.italicFlag = A_0;
        }

    public bool IsUnderlined()
        {
            return this.underlineFlag;
        }

    public void SetUnderlined(bool A_0)
        {
            this.underlineFlag = A_0;
        }

    /// <summary>
    /// The child accessors return null for an optional child that was neither read nor created or
    /// set.
    /// </summary>
    public OuterFormat OuterFormat()
        {
            return this.outerFormat;
        }

    public FillFormat2 FillFormat()
        {
            return this.fillFormat;
        }

    public LineFormat2 LineFormat()
        {
            return this.lineFormat;
        }

    public ShadowFormat ShadowFormat()
        {
            return this.shadowFormat;
        }

    public BulletBlock GlowFormat()
        {
            return this.glowFormat;
        }
}
