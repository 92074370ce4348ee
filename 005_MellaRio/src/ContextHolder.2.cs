internal partial class ContextHolder
	{
		#region Vars
        internal ArrowType Arrow;
		/// <summary>
		/// Arrow has no initializer and keeps its type's default; Options is created with the
		/// holder.
		/// </summary>
		internal ThemeColor Options = new ThemeColor ( false );
		#endregion Vars
    }
