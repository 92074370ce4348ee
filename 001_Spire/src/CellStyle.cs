/*
 * Wraps a binary record and exposes a title and four byte-sized enum values stored in it. The copy
 * constructor clones another style's record bytes into a new record of type 4023 and copies the
 * packed value. It then sets the suffix to one above the container's MaxChildValue and adds the
 * record to that container. Equals2 compares the title and the four byte fields, but not the
 * ordinal.
 */
using System.Runtime.CompilerServices;

internal sealed class CellStyle {

    private Record record;


    internal CellStyle(Record record) {
        this.record = record;
    }


    public CellStyle(PresentationDocument document, CellStyle source) {
        // The buffer is sized from the source record so the whole payload is copied into a new
        // array.
        byte[] array = new byte[source.record.__n4e07408562bedb8b60ce05c1()];
        source.record.__n5feceb66ffc86f38d952786c(0, array);
        Record copy = new Record(document, 4023, 0, array.Length, array);
        ((BinaryRecord)copy).__n4e07408562bedb8b60ce05c1(source.record.get_Packed());
        this.record = copy;
        ValueRecordContainer container = document.Presentation().nby().hzs().lrj();
        // For example, if MaxChildValue returns 7, the new record's suffix, read back by Ordinal,
        // is 8.
        this.record.set_Suffix((short)(container.MaxChildValue() + 1));
        container.bfk.Add(this.record);
    }


    [SpecialName]
    public int Ordinal() {
        return this.record.get_Suffix();
    }


    [SpecialName]
    public string Title() {
        return this.record.uau();
    }


    [SpecialName]
    public void SetTitle(string value) {
        this.record.__n5feceb66ffc86f38d952786c(value);
    }


    [SpecialName]
    public SizeCode Alignment() {
        return (SizeCode)this.record.uav();
    }


    [SpecialName]
    public void SetAlignment(SizeCode value) {
        this.record.uau((byte)value);
    }


    [SpecialName]
    public DirectionType Direction() {
        return (DirectionType)this.record.uaw();
    }


    [SpecialName]
    public void SetDirection(DirectionType value) {
        this.record.__n4e07408562bedb8b60ce05c1((byte)value);
    }


    [SpecialName]
    public WeightType Weight() {
        return (WeightType)this.record.uax();
    }


    [SpecialName]
    public void SetWeight(WeightType value) {
        this.record.uaw((byte)value);
    }


    [SpecialName]
    public SizeKind Kind() {
        return (SizeKind)this.record.uay();
    }


    [SpecialName]
    public void SetKind(SizeKind value) {
        this.record.__n5feceb66ffc86f38d952786c((byte)value);
    }


    /// <summary>
    /// This is a separate method, not an override of object.Equals, so equality checks must call it
    /// directly.
    /// </summary>
    public bool Equals2(object obj) {
        if (obj == null) {
            return false;
        }
        if (!(obj is CellStyle)) {
            return false;
        }
        CellStyle other = (CellStyle)obj;
        if (!this.record.uau().Equals(other.record.uau())) {
            return false;
        }
        if (this.record.uav() != other.record.uav()) {
            return false;
        }
        if (this.record.uaw() != other.record.uaw()) {
            return false;
        }
        if (this.record.uax() != other.record.uax()) {
            return false;
        }
        if (this.record.uay() != other.record.uay()) {
            return false;
        }
        return true;
    }


    public override int GetHashCode() {
        return 0;
    }
}
