/*
 * A ColorsPart subclass whose static constructor decodes three strings and fills one TypeMap
 * shared by every instance, passing element classes' static names alongside their types. Registry
 * hands that table to the base class. The typed accessors pass a name and Prefix to the inherited
 * ᜀ and cast what it returns to the expected class. The static constructor runs before any member
 * is first used, so the table and strings are ready before any instance exists.
 */
using System.Collections;
using Spire.Presentation.Collections;

internal class ThemeColorsPart : ColorsPart {
    internal static TypeMap TypeTable;
    internal static string Prefix;
    internal static string Suffix;
    internal static readonly string KeyName;
    internal ArrayList PendingItems = new ArrayList();

    static ThemeColorsPart() {
        // This is the single decode argument for every string in this constructor.
        int length = 3;

        Prefix = TextLineFormatCollection.b("\u7500\u7A6C\u7C79\u7C5B\u74A6\u786D\u785C\u7948\u71B3\u7C54\u7C3C\u7D38\u7D78\u7D47\u749A\u749B\u76F5", length);
        Suffix = TextLineFormatCollection.b("\u7500\u7A6C\u7C79\u7C5B\u74A6\u786D\u785C\u7948\u71B3\u7C53\u7C57\u7C4B\u7C41\u7C74\u7C22", length);
        KeyName = TextLineFormatCollection.b("\u7500\u7A6C\u7C79\u7C5B\u74A6\u786D\u785C\u7948\u71B3\u7C54\u7C3C\u7D38\u7D78\u7D48\u7D47\u7C6D\u7C74\u7C69\u7C47\u7C66\u7C69\u7C4A\u7C41\u7C57\u7D03\u7C4F\u7C5A\u7C79\u7D5F\u7D0F\u7935\u7878\u7B3E\u7470", length);

        // The table starts from KeyName and the base XmlElementNode type. Most following calls
        // pass another class's static name with its type.
        TypeTable = new TypeMap(KeyName, typeof(XmlElementNode));
        TypeTable.ᜀ(ColorFormat2.ᜀ, typeof(ColorFormat2));
        TypeTable.ᜀ(ColorPalette2.ᜀ, typeof(ColorPalette2));
        // Reading NamedXmlElement.TagName here, and XmlNamespaceElement.NamespaceTag below, runs
        // those classes' static constructors first, so the names are already decoded when passed.
        TypeTable.ᜀ(NamedXmlElement.TagName, typeof(NamedXmlElement));
        TypeTable.ᜀ(global::ThemeBinding.ᜀ, typeof(ThemeBinding));
        TypeTable.ᜀ(XmlNamespaceElement.NamespaceTag, typeof(XmlNamespaceElement));
        TypeTable.ᜀ(MediaPartType.mth, typeof(MediaPartType));
        TypeTable.ᜀ(NamespaceNode.abmw, typeof(NamespaceNode));
        TypeTable.ᜀ(sprᾞ.ElementName, typeof(sprᾞ));
        TypeTable.ᜀ(BlipFillData.ᜁ, typeof(BlipFillData));
        TypeTable.ᜀ(spr᳛.ᜀ, typeof(spr᳛));
        TypeTable.ᜀ(ChartPartType.aapb, typeof(ChartPartType));
        TypeTable.ᜀ(ImagePartType.ᜀ, typeof(ImagePartType));
        TypeTable.ᜀ(sprⴖ.vsm, typeof(sprⴖ));
        TypeTable.ᜀ(sprᾉ.ᜀ, typeof(sprᾉ));
        TypeTable.ᜀ(LayoutPartType.nmu, typeof(LayoutPartType));
        TypeTable.ᜀ(dhz.actj, typeof(dhz));
        TypeTable.ᜀ(czq.ᜀ, typeof(czq));
        TypeTable.ᜀ(aj.dvh, typeof(aj));
        TypeTable.ᜀ(axj.ᜀ, typeof(axj));
        TypeTable.ᜀ(sprΎ.ᜀ, typeof(sprΎ));
        // This call passes only a decoded name, with no type.
        TypeTable.ᜀ(TextLineFormatCollection.b("\u7500\u7A6C\u7C79\u7C5B\u74A6\u786D\u785C\u7948\u71B3\u7C54\u7C3C\u7D38\u7D78\u7D53\u7C4B\u7C7C\u7C69\u7C47\u7C66\u7C69\u7C4A\u7C4B\u7C5D\u7210\u7C48\u7C67\u719A\u717B\u754E\u722E", length));
        TypeTable.ᜀ(BlipFillData.ᜁ, typeof(BlipFillData));
        TypeTable.ᜀ(SlidePartType.uze, typeof(SlidePartType));
        TypeTable.ᜀ(ParagraphSpacing.ᜀ, typeof(ParagraphSpacing));
        TypeTable.ᜀ(sprὫ.yzn, typeof(sprὫ));
        TypeTable.ᜀ(spr᳛.ᜀ, typeof(spr᳛));
        // This entry passes an extra argument, the first element of sprᲿ.ᜀ, between the name and
        // the type.
        TypeTable.ᜀ(TextLineFormatCollection.b("\u7500\u7A6C\u7C79\u7C5B\u74A6\u786D\u785C\u7948\u71B3\u7C54\u7C3C\u7D38\u7D78\u7D53\u7C4B\u7C7C\u7C74\u7C75\u7C48\u7C66\u7C7B\u7C50", length), sprᲿ.ᜀ[0], typeof(sprᲿ));
    }

    public ThemeColorsPart(ContextBase context) : base(context) {
    }

    /// <summary>
    /// Returns the static table, so every instance shares one registry, and a change to it reaches
    /// all of them.
    /// </summary>
    protected override TypeMap Registry() {
        return TypeTable;
    }

    internal ColorFormat2 StyleFormat() {
        int length = 5;

        // Unlike the other accessors, this one uses a name decoded here instead of the class's own
        // static name. The explicit cast throws InvalidCastException if another type comes back,
        // while null passes through.
        return (ColorFormat2)this.ᜀ(TextLineFormatCollection.b("\u755A\u71B3\u7528\u71BA\u71BA\u7139", length), Prefix);
    }

    internal ColorPalette2 ColorPalette() {
        return (ColorPalette2)this.ᜀ(ColorPalette2.ᜀ, Prefix);
    }

    internal NamedXmlElement TagElement() {
        return (NamedXmlElement)this.ᜀ(NamedXmlElement.TagName, Prefix);
    }

    internal ThemeBinding ThemeBinding() {
        return (ThemeBinding)this.ᜀ(global::ThemeBinding.ᜀ, Prefix);
    }
}
