/// <summary>
/// Holds a conversion's target endpoint and its separator character, which starts as '#' until set
/// through the property.
/// </summary>
class ConvertContext
	{
		private Endpoint target;
		private char separator = '#';

		internal Endpoint Target
		{
			get
			{
				return this.target;
			}
			set
			{
				this.target = value;
			}
		}

		internal char Separator
		{
			get
			{
				return this.separator;
			}
			set
			{
				this.separator = value;
			}
		}

		public ConvertContext()
		{
		}
	}
