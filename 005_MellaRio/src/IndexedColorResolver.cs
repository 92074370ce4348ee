/*
 * Maps indexes 1–56 to ColorMapper entries 8–63 by adding 7; any other index gives Color.Empty.
 */
using System.Drawing;

internal class IndexedColorResolver : ColorSource {
    private ColorMapper mapper;

    internal IndexedColorResolver(ColorMapper colorMapper) {
        mapper = colorMapper;
    }

    public Color GetColor(int index) {
        if (index <= 56 && index > 0) {
            return mapper.GetColor(index + 7);
        }
        return Color.Empty;
    }
}
