/// <summary>
/// Converts between TextKind values and strings through a StringIndexMap that the static
/// constructor fills once with two strings; Parse looks up a name's index and Format does the
/// reverse.
/// </summary>
internal class CodeConverter {
	
	private static readonly StringIndexMap names;
	
	internal static TextKind Parse( string value ) {
		
		return ( TextKind )names.GetIndex( value );
		
	}
	
	internal static string Format( TextKind kind ) {
		
		return names.GetName( ( int )kind );
		
	}
	
	static CodeConverter() {
		
		string[] values = new string[]{Spire.Presentation.Collections.TextLineFormatCollection.b( "TaggItem",16 ),Spire.Presentation.Collections.TextLineFormatCollection.b( "TaggItem",16 )};
		names = new StringIndexMap(values);
		
	}
}
