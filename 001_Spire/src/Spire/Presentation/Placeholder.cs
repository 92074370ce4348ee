// Placeholder: written from its callers (this fragment holds no definition of it). What a placeholder shape stands
// for on its slide (DrawingML p:ph, under the shape's nvPr): its kind and its index, by which the slide loaders match a
// slide's placeholder to its layout's and master's. A placeholder with no idx has the index UInt32.MaxValue (the
// slide's placeholder index skips those); one with no type is an object placeholder (the schema's default).
namespace Spire.Presentation
{
    public class Placeholder
    {
        private static readonly string[] TypeNames =
            { "body", "ctrTitle", "chart", "clipArt", "dt", "dgm", "ftr", "hdr", "media", "obj", "pic", "sldImg", "sldNum", "subTitle", "tbl", "title" };
        private static readonly PlaceholderType[] Types =
        {
            PlaceholderType.Body, PlaceholderType.CenteredTitle, PlaceholderType.Chart, PlaceholderType.ClipArt,
            PlaceholderType.DateAndTime, PlaceholderType.Diagram, PlaceholderType.Footer, PlaceholderType.Header,
            PlaceholderType.Media, PlaceholderType.Object, PlaceholderType.Picture, PlaceholderType.SlideImage,
            PlaceholderType.SlideNumber, PlaceholderType.Subtitle, PlaceholderType.Table, PlaceholderType.Title
        };

        internal Placeholder(PlaceholderType type, uint index)
        {
            Type = type;
            Index = index;
        }

        public PlaceholderType Type { get; }

        public uint Index { get; }

        /// <summary>The placeholder a p:ph element describes.</summary>
        internal static Placeholder Read(ElementNode ph)
        {
            int kind = System.Array.IndexOf(TypeNames, ph.GetAttribute("type", "", "obj"));
            long index = ph.GetAttributeOrDefault("idx", "", -1L);
            return new Placeholder(kind < 0 ? PlaceholderType.NotDefined : Types[kind], index < 0 || index > uint.MaxValue ? uint.MaxValue : (uint)index);
        }
    }
}
