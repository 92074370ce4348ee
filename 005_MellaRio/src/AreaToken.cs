internal partial class AreaToken : AreaBase
{
		[System.Runtime.CompilerServices.SpecialName]
		public override int __n5feceb66ffc86f38d952786c()
		{
				// Masks aldh to its low 8 bits, so the result is always in 0–255; aldh holds the
				// lastColumn byte given to the constructors.
				return aldh & 255;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public override int FirstColumn()
		{
				// Same masking for aldg, the firstColumn byte, so the column stays in 0–255.
				return aldg & 255;
		}
		public AreaToken(ArgumentIndex kind, byte firstColumn, byte lastColumn) : base(kind)
		{
				// Every constructor stores only the two column bytes here and passes the rest to
				// the base.
				aldg = firstColumn;
				aldh = lastColumn;
		}
		public AreaToken(ArgumentIndex kind, ArgumentIndex first, ArgumentIndex second, byte firstColumn, byte lastColumn) : base(kind, first, second)
		{
				aldg = firstColumn;
				aldh = lastColumn;
		}
		public AreaToken(ArgumentIndex kind, ArgumentIndex[] first, ArgumentIndex[] second, byte firstColumn, byte lastColumn) : base(kind, first, second)
		{
				aldg = firstColumn;
				aldh = lastColumn;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public override bool IsVolatile()
		{
				// An area token is never volatile.
				return false;
		}
}
