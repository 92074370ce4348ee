internal partial class ByteOperand : AreaBase
	{
		/// <summary>
		/// Each constructor forwards its border styles to AreaBase and keeps the byte that Code and
		/// Precedence report.
		/// </summary>
		public ByteOperand(BorderStyle A_0, byte A_1) : base(A_0)
		{
			this.operandByte = A_1;
		}
		

		public ByteOperand(BorderStyle A_0, BorderStyle A_1, BorderStyle A_2, byte A_3) : base(A_0, A_1, A_2)
		{
			this.operandByte = A_3;
		}
		

		public ByteOperand(BorderStyle A_0, BorderStyle[] A_1, BorderStyle[] A_2, byte A_3) : base(A_0, A_1, A_2)
		{
			this.operandByte = A_3;
		}
		

		public override int Code
		{
			get
			{
				// Masking with 0xff keeps the int in 0 to 255, the range a byte already has, so
				// Code equals the stored byte.
				return (int)this.operandByte & 0xff;
			}
		}
		

		public override int Precedence
		{
			get
			{
				// Uses the same masked byte as Code, so both properties return the same number.
				return (int)this.operandByte & 0xff;
			}
		}
		

		public override bool IsValid
		{
			get
			{
				return true;
			}
		}
		
	}
