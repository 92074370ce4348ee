/*
 * Stores one content string through a get and set overload.
 */
using System.Xml.Serialization;

internal class OpenXmlProps : PropsBase {
    private string _data;

    public string Content() {
        return _data;
    }

    public void Content(string value) {
        _data = value;
    }
}
