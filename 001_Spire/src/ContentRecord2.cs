    /// <summary>
    /// Record whose data lives in its child records: the parsing constructor hands everything to
    /// RecordBase, and Header and Content fetch children with ids 4100 and 4114 through
    /// getChildById, casting them to StyleRecord2 and ElementContent.
    /// </summary>
    internal class ContentRecord2 : RecordBase, IEffectOwner
    {
        internal const int RecordKind = 4110;

        internal ContentRecord2()
        {
            this.RecordType = ContentRecord2.RecordKind;
        }

        internal ContentRecord2(object parent, int type, int version, int recordLen, byte[] b) 
            : base(parent, type, version, recordLen, b)
        { 
        }
        internal override int getRecordId()
        {
            return ContentRecord2.RecordKind;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public StyleRecord2 Header()
        {
            return (StyleRecord2)getChildById(4100);
        }

        internal ElementContent Content()
        {
            return (ElementContent)getChildById(4114);
        }
    }
