/*
 * Builds an XML element node that, when Build runs, adds one attribute whose name and value both
 * come from a single string-table lookup. It also reads a separate string from that table into a
 * static key once, when the type is first initialized.
 */
using System.Xml;

using Spire.Presentation.Collections;

internal class AnimationEffectBuilder : ElementNode
{
  internal static readonly string AnimationKey;

  ///////////////////////////////////////////////////////////////////////////
  // Constructors
  ///////////////////////////////////////////////////////////////////////////

  #region Constructors (1)

  public AnimationEffectBuilder(string prefix, string localName, string namespaceUri, XmlDocument document)
    : base(
      prefix,
      localName,
      namespaceUri,
      document)
  {
  }

  #endregion Constructors

  ///////////////////////////////////////////////////////////////////////////
  // Instance Methods
  ///////////////////////////////////////////////////////////////////////////

  #region Instance Methods (1)

  internal override void Build()
  {
    int index = 15;
    // The base Build runs before the attribute is set. The name and value are the same lookup, so
    // both hold the same string.
    base.Build();
    this.SetAttribute(
      AnimationEffectCollection.GetString(null, index),
      AnimationEffectCollection.GetString(null, index));
  }

  #endregion Instance Methods

  ///////////////////////////////////////////////////////////////////////////
  // Static Constructor
  ///////////////////////////////////////////////////////////////////////////

  #region Static Constructor (1)

  static AnimationEffectBuilder()
  {
    int index = 13;
    AnimationEffectBuilder.AnimationKey = AnimationEffectCollection.GetString(null, index);
  }

  #endregion Static Constructor
}
