namespace Spire.Presentation
{
    // TextFont: written from its callers (this fragment holds no definition of it). A font of text by its typeface
    // name, with the pitch-and-family and character-set bytes that the text writers pass on (0: not given).
    public class TextFont
    {
        private readonly string fontName;

        public TextFont(string fontName)
        {
            this.fontName = fontName;
        }

        public string FontName
        {
            get { return fontName; }
        }

        public byte PitchFamily
        {
            get { return 0; }
        }

        public byte CharSet
        {
            get { return 0; }
        }
    }
}
