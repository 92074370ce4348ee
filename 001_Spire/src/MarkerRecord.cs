/*
 * Chart record with id 5001, which GetRecordId returns and which only the parameterless
 * constructor stores in dxc.
 */
using Spire.Presentation.Collections;

internal class MarkerRecord : RecordBase2
{
    internal const int FormatVersion = 5001;

    internal MarkerRecord():base()
    {
        dxc=5001;
    }

    internal MarkerRecord(object owner, int cChart, int cSeries,int cmidx,byte[] data)
        :base(owner,cChart,cSeries,cmidx,data)
    {
    }

    internal override int GetRecordId()
    {
        return 5001;
    }
}
