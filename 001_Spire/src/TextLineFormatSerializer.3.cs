using Spire.Presentation.Collections;

partial class TextLineFormatSerializer
    {
        internal bool IsEnabled = true;
        internal static string ElementName;

        internal void ReadElement(XmlElementNode A_0)
        {
            A_0 = A_0.ᜀ(ElementName, A_0.NamespaceURI);
            IsEnabled = A_0.ᜂ(TextLineFormatCollection.b("祐", 19), "", false);
        }

        internal void WriteElement(XmlElementNode A_0)
        {
            A_0 = A_0.ᜇ(ElementName, A_0.NamespaceURI);
            A_0.ᜀ(TextLineFormatCollection.b("杊", 3), "", IsEnabled);
        }

        static TextLineFormatSerializer()
        {
            ElementName = TextLineFormatCollection.b("骳", 1);
        }
    }
