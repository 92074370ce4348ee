/// <summary>
/// Dispatches math-related XML elements by local name: ReadMathChildren iterates the children of
/// the current element and hands each to ReadMathElement, which parses runs, formulas and math
/// paragraphs, ignores proofErr, and recurses into any other element that is not a break or run.
/// </summary>
internal class MathContentReader
{
    private MathContentReader()
    {
    }

    internal static void ReadMathChildren(ReaderBase reader)
    {
        PartReaderBase xmlReader = reader.GetPayload();
        xmlReader.MoveToContent();
        // The container's local name bounds the loop, which stops once the reader leaves that
        // element.
        string text = xmlReader.GetLocalName();
        while (xmlReader.ReadChildOf(text))
        {
            ReadMathElement(reader);
        }
    }

    internal static void ReadMathElement(ReaderBase reader)
    {
        string a = reader.GetPayload().GetLocalName();
        if (a == "r")
        {
            WordRunParser.ParseRun(reader);
        }
        else if (a == "proofErr")
        {
        }
        else if (a == "oMath")
        {
            FormulaReader.ReadMath(reader);
        }
        else if (a == "oMathPara")
        {
            FormulaReader.ReadMathParagraph(reader);
        }
        else if (!WordRunParser.TryParseBreakOrRun(reader, new CharacterFormat((IBindingHost)reader.GetOwner())))
        {
            // Unrecognized wrappers are descended so math nested inside them is still read.
            ReadMathChildren(reader);
        }
    }
}
