/*
 * A record of type 1002 that carries no payload. Writing puts out no bytes, and reading takes up
 * zero bytes, because ReadValue returns GetDefaultSize, which is 0. The parameterless constructor
 * stamps RecordId, and the other constructor hands the parsed header and data to the base.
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
internal class FixedIntegerCodec : RecordBase
{
    internal const int TypeId = 1002;

    internal FixedIntegerCodec()
    {
        this.RecordId = TypeId;
    }

    internal FixedIntegerCodec(object owner, int type, int version, int length, byte[] data) : base(owner, type, version, length, data)
    {
    }

    protected override void WriteValue(byte[] buffer, int offset, int count)
    {
    }

    internal override int ReadValue(int offset, byte[] buffer)
    {
        return this.GetDefaultSize();
    }

    internal override int GetDefaultSize()
    {
        return 0;
    }

    internal override int GetTypeId()
    {
        // This literal must stay equal to TypeId, because the constructor stamps RecordId from
        // that constant.
        return 1002;
    }
}
