internal partial class MsoRecordFactory
{
    /// <summary>
    /// Builds the prototype table once, before first use, from each type in UnitConverter.uom, in
    /// array order.
    /// </summary>
    static MsoRecordFactory()
    {
        records = new System.Collections.Generic.Dictionary<int, BiffRecordBase>();
        System.Type[] types = UnitConverter.uom;
        int index = 0;
        int count = types.Length;
        
        for(; index < count; index++)
        {
            System.Type type = types[index];
            
            RegisterRecordType(type);
        }
    }

    private static void RegisterRecordType(System.Type type)
    {
        // Only the first MsoRecordAttribute is used as the key; inherited attributes are not
        // looked at.
        MsoRecordAttribute[] attributes = (MsoRecordAttribute[])type.GetCustomAttributes(typeof(MsoRecordAttribute), false);
        BiffRecordBase record;
        
        // Types without the attribute are skipped, not rejected.
        if(attributes == null || attributes.Length == 0)
        {
            return;
        }
        // One shared prototype per type, made through its parameterless constructor.
        record = (BiffRecordBase)System.Activator.CreateInstance(type);
        // Dictionary.Add throws on a duplicate key, so two types mapping to one record kind make
        // the static constructor fail with TypeInitializationException.
        records.Add((int)attributes[0].aypm(), record);
    }

    [System.CLSCompliant(false)]
    public static BiffRecordBase CreateRecord(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords recordType)
    {
        BiffRecordBase record;
        
        // The indexer throws KeyNotFoundException for an unregistered record type; it does not
        // return null.
        record = records[(int)recordType];
        if(record != null)
        {
            // Callers get a clone, not the cached prototype held in records.
            record = (BiffRecordBase)record.Clone();
        }
        return record;
    }
    private MsoRecordFactory()
    {
    }
    
    private static System.Collections.Generic.Dictionary<int, BiffRecordBase> records;
}
