/*
 * Holds four show flags and an extension list, which are read from and written to one optional
 * child element. A missing element on read resets everything. WriteTo writes the element only when
 * a flag is set or the extension list is not empty, so a default state round-trips as no element
 * at all.
 */
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class TextFormatState
{
    private const string ElementName = "hf";
    private bool showValue;
    private bool showCategoryName;
    private bool showSeriesName;
    private bool showPercent;
    /// <summary>
    /// Created once and reused: reading and Reset act on this same instance instead of replacing
    /// it.
    /// </summary>
    private ExtensionList extensionList = new ExtensionList();

    internal bool ShowPercent
    {
        get
        {
            return showPercent;
        }
        set
        {
            showPercent = value;
        }
    }
    internal bool ShowCategoryName
    {
        get
        {
            return showCategoryName;
        }
        set
        {
            showCategoryName = value;
        }
    }
    internal bool ShowValue
    {
        get
        {
            return showValue;
        }
        set
        {
            showValue = value;
        }
    }
    internal bool ShowSeriesName
    {
        get
        {
            return showSeriesName;
        }
        set
        {
            showSeriesName = value;
        }
    }

    internal TextFormatState()
    {
    }

    internal TextFormatState(XmlElementNode node)
    {
        ReadFrom(node);
    }

    internal void ReadFrom(XmlElementNode node)
    {
        // The same string is used as both the element name and the namespace URI.
        LoadFormat(node, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
    }

    internal void LoadFormat(XmlElementNode node, string name, string namespaceUri)
    {
        XmlElementNode element = node.ᜀ(name, namespaceUri);
        if (element != null)
        {
            showValue = element.ᜂ(TextLineFormatCollection.b("", 11), "", true);
            showPercent = element.ᜂ(TextLineFormatCollection.b("", 11), "", true);
            showCategoryName = element.ᜂ(TextLineFormatCollection.b("", 11), "", true);
            showSeriesName = element.ᜂ(TextLineFormatCollection.b("", 11), "", true);
            extensionList.ᜁ(element);
        }
        else
        {
            // A missing element leaves every flag false, which matches WriteTo writing nothing for
            // that state.
            Reset();
        }
    }

    internal void WriteTo(XmlElementNode node)
    {
        XmlElementNode element;
        // An all-false state with no extensions writes nothing, and LoadFormat turns the missing
        // element back into that state through Reset.
        if (showValue || showPercent || showCategoryName || showSeriesName || !extensionList.IsEmpty)
        {
            element = node.ᜇ("hf", TextLineFormatCollection.b("", 6));
            element.ᜀ(TextLineFormatCollection.b("", 6), "", showValue, true);
            element.ᜀ(TextLineFormatCollection.b("", 6), "", showPercent, true);
            element.ᜀ(TextLineFormatCollection.b("", 6), "", showCategoryName, true);
            element.ᜀ(TextLineFormatCollection.b("", 6), "", showSeriesName, true);
            extensionList.ᜀ(element);
        }
    }

    internal void Reset()
    {
        // Reset keeps the same ExtensionList object and sets all four flags to false.
        extensionList.ᜀ();
        showValue = false;
        showCategoryName = false;
        showSeriesName = false;
        showPercent = false;
    }
}
