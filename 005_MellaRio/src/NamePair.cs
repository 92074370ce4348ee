partial class NamePair
  {
    internal string Source;
    internal string Target;

     /// <summary>
     /// Both names are stored exactly as given, with no null check.
     /// </summary>
     internal  NamePair(string source, string target)
    {
      this.Source = source;
      this.Target = target;
    }
    }
