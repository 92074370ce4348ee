using Spire.Presentation.Collections;

class TextLineFlagSerializer
    {
        internal bool IsFlagged = true;
        internal static string FlagElementName;

        internal void ReadFlag(XmlElementNode A_0)
        {
            A_0 = A_0.ᜀ(FlagElementName, A_0.NamespaceURI);
            IsFlagged = A_0.ᜂ(TextLineFormatCollection.b("祈", 15), "", true);
        }

        internal void WriteFlag(XmlElementNode A_0)
        {
            A_0 = A_0.ᜇ(FlagElementName, A_0.NamespaceURI);
            A_0.ᜀ(TextLineFormatCollection.b("杌", 12), "", IsFlagged, true);
        }

        static TextLineFlagSerializer()
        {
            FlagElementName = TextLineFormatCollection.b("骷", 5);
        }
    }
