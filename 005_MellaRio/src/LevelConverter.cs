/// <summary>
/// Maps an ElementDescriptor to a stored byte level, turning Reference into 1, Array into 32, and
/// Value or any other descriptor into 0. Level maps that byte back, so anything other than 1 or 32
/// reads back as Value. Lookup and Convert return Value for every index, Offset and Length are
/// zero, and IsEnabled is always true.
/// </summary>
internal class LevelConverter : BaseConverter
{
   private readonly byte level;
   public LevelConverter(ElementDescriptor descriptor)
   {
      byte b = 0;
      switch (descriptor)
      {
         case ElementDescriptor.Reference:
            b = 1;
            break;
         case ElementDescriptor.Array:
            b = 32;
            break;
         case ElementDescriptor.Value:
            break;
      }
      this.level = b;
   }
   [System.Runtime.CompilerServices.SpecialName]
   public ElementDescriptor Level()
   {
      if (this.level == 1)
      {
         return ElementDescriptor.Reference;
      }
      if (this.level != 32)
      {
         return ElementDescriptor.Value;
      }
      return ElementDescriptor.Array;
   }
   public ElementDescriptor Lookup(int index)
   {
      return ElementDescriptor.Value;
   }
   public ElementDescriptor Convert(int index)
   {
      return ElementDescriptor.Value;
   }
   [System.Runtime.CompilerServices.SpecialName]
   public int Offset()
   {
      return 0;
   }
   [System.Runtime.CompilerServices.SpecialName]
   public int Length()
   {
      return 0;
   }
   [System.Runtime.CompilerServices.SpecialName]
   public bool IsEnabled()
   {
      return true;
   }
}
