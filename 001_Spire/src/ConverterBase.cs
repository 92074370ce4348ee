// ConverterBase: the base of the handlers of an HTML text parse (HtmlParagraphConverter, and HtmlTextParser, which
// names it ElementHandler: one class, see src/GlobalUsings.cs). Written from its subclasses: each event is a virtual
// step that does nothing unless a subclass overrides it. The parser that raises these events is not in this
// fragment, so which of an event's two names it calls cannot be read; each named step hands on to its other name.
// The step that takes a ParagraphCollection is not declared: no ParagraphCollection class stands in the code.
using System.Collections;
using System.Collections.Generic;

internal abstract class ConverterBase
{
    internal virtual void StartElement(int depth, string tagName, IDictionary attributes, Dictionary<string, object> styles, ArrayList classNames) { __n5feceb66ffc86f38d952786c(depth, tagName, attributes, styles, classNames); }
    internal virtual void __n5feceb66ffc86f38d952786c(int depth, string tagName, IDictionary attributes, Dictionary<string, object> styles, ArrayList classNames) { }

    internal virtual void ProcessText(int level, string text, Dictionary<string, object> attributes) { __n5feceb66ffc86f38d952786c(level, text, attributes); }
    internal virtual void __n5feceb66ffc86f38d952786c(int level, string text, Dictionary<string, object> attributes) { }

    internal virtual void HandleText(string text) { __n5feceb66ffc86f38d952786c(text); }
    internal virtual void __n5feceb66ffc86f38d952786c(string text) { }

    internal virtual void __n5feceb66ffc86f38d952786c(string tag, IDictionary attributes) { }
}
