/*
 * A record class whose element id is 11010. The parameterless constructor stamps RecordId, and the
 * other constructor forwards the header fields and bytes to RecordBase2.
 */
using LanvoDex.Xml;
using Spire.License;
using Spire.Presentation.Collections;
using System.IO.Packaging;
using System.Xml.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Web;
using Microsoft.Win32;
using System.Xml.XPath;
using System.Security.AccessControl;
internal class TypedRecordCodec : RecordBase2
{
    internal const int ElementId = 11010;

    internal TypedRecordCodec()
    {
        this.RecordId = ElementId;
    }

    internal TypedRecordCodec(object owner, int type, int version, int length, byte[] data) : base(owner, type, version, length, data)
    {
    }

    internal override int GetElementId()
    {
        // This must stay equal to ElementId, which the constructor uses for RecordId.
        return 11010;
    }
}
