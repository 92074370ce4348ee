/*
 * Writes a function call's first argument or a subscript's fallback under an XML element named at
 * construction. Both entry points call WriteElement, which gets the element from the context,
 * passes the extra value to method_31 only when set, then hands method_0's result to method_11.
 */
using System.Xml;


internal class ElementWriter2 : IVariableInfo, IFunctionBody
{
    private readonly string elementName;

    private readonly string extraValue;

    /// <summary>
    /// Leaves extraValue null, so WriteElement skips method_31.
    /// </summary>
    public ElementWriter2(string elementName) : this(elementName, null)
    {
    }

    public ElementWriter2(string elementName, string extraValue)
    {
        this.elementName = elementName;
        this.extraValue = extraValue;
    }

    public virtual void WriteFirstValue(XmlWriterContext context, XmlElement parent, FunctionExpression function)
    {
        // Later arguments are ignored.
        WriteElement(context, parent, function.Arguments()[0]);
    }

    public virtual void WriteValue(XmlWriterContext context, XmlElement parent, SubscriptExpression subscript)
    {
        WriteElement(context, parent, subscript.Fallback());
    }

    protected internal virtual void WriteElement(XmlWriterContext context, XmlElement parent, Expression expression)
    {
        XmlElement c = context.method_17(parent, this.elementName);
        if (this.extraValue != null)
        {
            // The single extra value is wrapped as a one-element array.
            context.method_31(c, new string[]
            {
                this.extraValue
            });
        }
        context.method_11(c, expression.method_0(), true);
    }
}
