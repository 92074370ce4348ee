/*
 * Writes formula references as text: a formula of cell, area or external reference kind is turned
 * into its text and passed through a reference rewrite before being appended to the builder.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

partial class SheetXmlWriter3 
{   
	private static void AppendFormula(CellFormula formula, StringBuilder builder) 	
	{ 		
		// A null formula appends nothing, as does any kind outside the three listed below.
		if (formula == null)return;
		switch (formula.GetKind())
		{ 		
		case NodeKind.CellReference: 			
		case NodeKind.AreaReference: 
		case NodeKind.ExternalReference: 
			builder.Append(ToText(formula));
			break; 		
		}
	} 
	
	private static string ToText(CellFormula formula) 	
	{
		string reference = formula.GetText();
		return ParseReference(reference);
	}
		
	private static string ParseReference(string reference) 	
	{  	
		// Text not starting with the marker token is returned unchanged; otherwise the first
		// character is dropped and every occurrence of the token is removed.
		if (!reference.StartsWith(RecordTableEnumerator.b("",16))) return reference; 		
		reference = reference.Substring(1); 			
		reference = reference.Replace(RecordTableEnumerator.b("",16), ""); 		
		if (reference.IndexOf(RecordTableEnumerator.b("",16)) < 0) return reference;  		
		string[] strings = reference.Split('!'); 		
		string sheetName = strings[0]; 	
		string[] strArr = strings[1].Split(':'); 		
		string text = ""; 		
		string text2 = ""; 		
		for (int i = 0; i < strArr.Length; i++) 		
		{ 			
			text = text + text2 + sheetName + RecordTableEnumerator.b("",16) + strArr[i]; 			
			text2 = RecordTableEnumerator.b("",16); 		
		} 		
		return text;	
	}
}
