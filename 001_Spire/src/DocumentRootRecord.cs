/// <summary>
/// A root record of type 4102. The parameterless constructor builds a new tree with version 15 and
/// a DocumentContainer child. Child and FindOleObject read back the record that bfl returns for
/// type 4101.
/// </summary>
internal class DocumentRootRecord : RecordBase, IEffectOwner, AnimationEffect4
{
    internal const int DocumentRootTypeId = 4102;
    
    // constructors
    internal DocumentRootRecord() : base()
    {
        this.RecordType = DocumentRootTypeId;
        this.SetVersion(15);
        // Only the parameterless constructor adds this child. The parsing constructor adds nothing
        // itself.
        this.bfk.Add(new DocumentContainer());
    }
    
    internal DocumentRootRecord(object owner, int rn_type, int rn_pos, int rn_size, byte[] rn_data) : base(owner, rn_type, rn_pos, rn_size, rn_data)
    {
    }

    // methods
    internal override int GetRecordType()
    {
        return DocumentRootTypeId;
    }

    public DocumentContainer Child
    {
        get
        {
            return (DocumentContainer)this.bfl(4101);
        }
    }
        
    public StyleRecord2 FindOleObject
    {
        get
        {
            // If no 4101 child is found, the result stays null and Header is never read.
            StyleRecord2 rn_fields = null;
            
            DocumentContainer container = Child;
            if (container != null) {
                rn_fields = container.Header;
            }
                    
            return rn_fields;
        }
    }
}
