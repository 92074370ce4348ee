/*
 * Creates XML element nodes that, when their local name matches one value from
 * TextLineFormatCollection.b, add themselves to the owning ConfigDocument's fog collection.
 */
using System.Xml;

internal class NamedElement : ElementNode
{
   internal static readonly string[] MatchNames;
   public NamedElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
   {
      string name;
      if ((name = localName) != null)
      {
         // On a match the document must be a ConfigDocument, or the cast throws.
         if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", 13))
         {
            ((ConfigDocument)document).fog.Add(this);
         }
         return;
      }
   }

   static NamedElement()
   {
      MatchNames = new string[]
      {
         Spire.Presentation.Collections.TextLineFormatCollection.b("", 7)
      };
   }
}
