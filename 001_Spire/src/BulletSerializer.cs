/*
 * Reads and writes one child element that may hold fill, shadow and spacing parts, along with one
 * raw child node that is stored unparsed. ReadRun moves into the child named by ElementName and
 * creates each part only when its element is present there. WriteRun adds that child and writes
 * only the non-null parts, in the order fill, spacing, shadow, then the raw node. ColorMode and
 * Hyperlink are neither read nor written here.
 */
using Spire.Presentation;
internal class BulletSerializer
{
    internal FillSerializer Fill;
    internal ElementNode Run;
    internal ParagraphSpacingWriter Outline;
    internal ShadowSerializer Shadow;
    internal ColorModeSettings ColorMode;
    internal IntValueElement Hyperlink;
    internal static string ElementName = string.Empty;
    internal void ReadRun(ElementNode A_0)
    {
        // A_0 is reassigned, so every later lookup runs inside the child rather than inside the
        // node that was passed in.
        A_0 = A_0.GetChild(BulletSerializer.ElementName, A_0.NamespaceURI);
        this.Run = A_0.GetChild(string.Empty, A_0.NamespaceURI);
        if (A_0.GetChild(FillSerializer.ElementName, A_0.NamespaceURI) != null)
        {
            this.Fill = new FillSerializer();
            this.Fill.Read(A_0);
        }

        if (A_0.GetChild(ShadowSerializer.ElementName, A_0.NamespaceURI) != null)
        {
            this.Shadow = new ShadowSerializer();
            this.Shadow.Read(A_0);
        }

        if (A_0.GetChild(ParagraphSpacingWriter.SpacingAttributeName, A_0.NamespaceURI) != null)
        {
            this.Outline = new ParagraphSpacingWriter();
            // The spacing part is filled by ResetSpacing, not by a Read method.
            this.Outline.ResetSpacing(A_0);
        }
    }

    internal void WriteRun(ElementNode A_0)
    {
        A_0 = A_0.AddChild(BulletSerializer.ElementName, A_0.NamespaceURI);
        if (this.Fill != null)
        {
            this.Fill.Write(A_0);
        }

        if (this.Outline != null)
        {
            this.Outline.WriteSpacing(A_0);
        }

        if (this.Shadow != null)
        {
            this.Shadow.Write(A_0);
        }

        if (this.Run != null)
        {
            A_0.AppendChild(this.Run);
        }
    }

}
