/*
 * Constructs a ParserBase from the given context and option object, adding nothing.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Exceptions;
using MellaRio.Core.Parser.Biff_Records;

internal class ParserNodeWrapper : ParserBase
{
	internal ParserNodeWrapper(ParseContext context, object opt)
		: base(context, opt)
	{
	}
}
