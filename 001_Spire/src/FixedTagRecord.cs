/*
 * Defines a record whose tag is fixed at 5001. The parameterless constructor sets RecordType to
 * that tag and the override returns it, while the other constructor passes all its arguments to
 * the base class.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Security;
using System.Xml.Schema;
using System.Xml.Serialization;
using Spire.Presentation;
using LanvoDex;
using System.Windows.Forms;

internal class FixedTagRecord : RecordBase {
    internal const int RecordTag = 5001;
    internal FixedTagRecord() {
        this.RecordType = 5001;
    }
    internal FixedTagRecord(object owner, int recordType, int instance, int length, byte[] data) : base(owner, recordType, instance, length, data) {
    }
    internal override int __n5feceb66ffc86f38d952786c() {
        return 5001;
    }
}
