/*
 * Builds a container record that by default holds a StyleRecord2 and an AttributeItem. The style
 * is exposed as DefaultStyle and the attribute's text as Caption.
 */
namespace Spire.Presentation
{
    internal class StyledTextContainer : RecordBase, IEffectOwner
    {
        internal StyledTextContainer() : base()
        {
            RecordType = 4112;

            this.Packed = 0xf;
            this.bfk.Add(new StyleRecord2());
            this.bfk.Add(new AttributeItem("", 0));
        }

        internal StyledTextContainer(object owner, int recordType, int offset, int length, byte[] buffer) : base(owner, recordType, offset, length, buffer)
        {

        }

        internal override int __n5feceb66ffc86f38d952786c()
        {
            return 4112;
        }

        public StyleRecord2 DefaultStyle
        {
            get
            {
                // This is a hard cast: a null from bfl passes through as null, but an object of
                // another type throws InvalidCastException.
                return (StyleRecord2)this.bfl(4100);
            }
        }

        internal string Caption
        {
            get
            {
                AttributeItem item = (AttributeItem)this.bfl(4026);
                if (item != null)
                {
                    return item.jcg();
                }
                // Without a matching item, the caption reads as an empty string.
                return "";
            }
            set
            {
                // Walks backwards so each RemoveAt does not shift children not yet visited.
                // Afterwards exactly one AttributeItem remains, appended last.
                for (int i = this.bfk.Count - 1; i >= 0; i--)
                {
                    if (this.bfk[i] is AttributeItem)
                    {
                        this.bfk.RemoveAt(i);
                    }
                }
                this.bfk.Add(new AttributeItem(value, 0));
            }
        }

        internal const int RecordTypeId = 4112;
    }
}
