partial class TextPair
  {
    /// <summary>
    /// Both fields start as null until code in the assembly assigns them.
    /// </summary>
    internal string FirstValue;
    internal string SecondValue;
     }
