/*
 * Wraps a presentation XML element whose attributes are read and written through typed
 * getter/setter pairs built on the PresentationXmlElement2 base helpers. The enum accessors go
 * through converted-integer helpers with the shared KnownNames table and ValueNamespace. The
 * length (double) and boolean accessors use the element's own NamespaceURI. Each getter passes a
 * fallback value (0, 0d or false) to its helper. The static constructor fills the name table and
 * namespace strings before any accessor can use them.
 */
using System.Xml;

    internal class EffectAttributeElement2 : PresentationXmlElement2
    {
        public EffectAttributeElement2(string aPrefix, string aName, string aUri, XmlDocument aDoc) : 
            base(aPrefix, aName, aUri, aDoc) 
        { }

        [System.Runtime.CompilerServices.SpecialName]
        public AnimationKind Kind()
        {
            // The stored integer is cast directly to AnimationKind, so a number outside the enum's
            // defined members comes back as an undefined enum value instead of failing; 0 is the
            // fallback handed to the helper.
            return (AnimationKind)GetConvertedIntAttribute(KnownNames,
                    __nc3ca60d654712e46aad02be2(), ValueNamespace, 0);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Kind(AnimationKind value)
        {
            // Writes the enum's underlying integer through the same KnownNames table and
            // ValueNamespace the getter reads with.
            SetConvertedIntAttribute(KnownNames, __nc3ca60d654712e46aad02be2(), ValueNamespace, (int)value);
        }


        [System.Runtime.CompilerServices.SpecialName]
        public AnimationKind Alignment()
        {
            return (AnimationKind)GetConvertedIntAttribute(KnownNames,
                    __nc3ca60d654712e46aad02be2(), ValueNamespace, 0);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Alignment(AnimationKind value)
        {
            SetConvertedIntAttribute(KnownNames, __nc3ca60d654712e46aad02be2(), ValueNamespace, (int)value);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public double Delay()
        {
            // Read as a length attribute in the element's own NamespaceURI rather than
            // ValueNamespace, with 0d as the fallback.
            return GetLengthAttribute(__nc3ca60d654712e46aad02be2(), NamespaceURI, 0d);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Delay(double value)
        {
            SetLengthAttribute(__nc3ca60d654712e46aad02be2(), NamespaceURI, value);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public double Speed()
        {
            return GetLengthAttribute(__nc3ca60d654712e46aad02be2(), NamespaceURI, 0d);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Speed(double value)
        {
            SetLengthAttribute(__nc3ca60d654712e46aad02be2(), NamespaceURI, value);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool Reversed()
        {
            // false is the fallback handed to the helper.
            return GetBoolAttribute(__nc3ca60d654712e46aad02be2(), NamespaceURI, false);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Reversed(bool value)
        {
            SetBoolAttribute(__nc3ca60d654712e46aad02be2(), NamespaceURI, value);
        }

        /// <summary>
        /// Name table passed to the converted-integer helpers; the static constructor builds it
        /// with three entries.
        /// </summary>
        internal static readonly IndexedNames KnownNames;
        internal static readonly string PrefixNamespace;
        internal static readonly string ValueNamespace;
        internal static readonly string AlternateNamespace;
        /// <summary>
        /// Runs once before the type is first used, so every static field is set before any
        /// accessor reads it.
        /// </summary>
        static EffectAttributeElement2()
        {
            KnownNames = new IndexedNames(new string[3]
            { __nc3ca60d654712e46aad02be2(), __nc3ca60d654712e46aad02be2(), __nc3ca60d654712e46aad02be2() });
            PrefixNamespace = __nc3ca60d654712e46aad02be2();
            ValueNamespace = __nc3ca60d654712e46aad02be2();
            AlternateNamespace = __nc3ca60d654712e46aad02be2();
        }
    }
