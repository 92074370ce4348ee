/*
 * Treats a cell range as a style, keeping the range it came from and returning new border and font
 * wrappers on each call.
 */
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core.Spreadsheet;

class RangeStyle : CellBaseStyle 
{ 	 
	/// <summary>
	/// Set by both constructors from the range also passed to the base.
	/// </summary>
	private XlsRange range; 
	
	public RangeStyle(CellRange cellRange) : base(cellRange) 	
	{		
		range = cellRange; 	
	} 	
	
	public RangeStyle(XlsRange xlsRange, int index) : base(xlsRange, index) 	
	{ 		
		range = xlsRange; 	
	} 	
	
	public BordersCollection BorderCollectionView() 	
	{ 		
		return new BordersCollection(Borders); 	
	} 	
	
	public ExcelFont FontView() 	
	{ 		
		return new ExcelFont(Font); 	
	}
	
	public Workbook HostWorkbook() 	
	{ 		
		return Workbook.InnerWorkBook; 	
	} 
} 
