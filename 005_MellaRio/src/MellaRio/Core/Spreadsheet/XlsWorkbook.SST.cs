namespace MellaRio.Core.Spreadsheet
{
	internal partial class XlsWorkbook
	{
		private SSTDictionary innerSST;

		/// <summary>The workbook's shared string table, which the readers fill and the writers write.</summary>
		public SSTDictionary InnerSST
		{
			get
			{
				if (innerSST == null)
					innerSST = new SSTDictionary(this);
				return innerSST;
			}
		}
	}
}
