/// <summary>
/// Holds integer constants for use elsewhere; several share a value, since EightAlt and EightAlt2
/// equal Eight. The private constructor blocks instantiation.
/// </summary>
sealed class FormatConstants
{
  public const int NegativeOne = -0x01;
  
  public const int NegativeTwo = -0x02;
  
  public const int NegativeThree = -0x03;
  public const int NegativeFour = -0x04;
  
  internal const int Four = 0x04;
  
  internal const int Two = 0x02;
  
  internal const int Eight = 0x08;
  
  internal const int Sixteen = 0x10;
  
  internal const int EightAlt = 0x08;
  
  internal const int EightAlt2 = 0x08;

  
  private FormatConstants()
  {
  }
}
