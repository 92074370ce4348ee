/*
 * Stores four integers for a drawing record and moves them to and from a stream in a fixed order,
 * first to fourth.
 */
using System;

[spr2295(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtChildAnchor)]
[System.CLSCompliant(false)]
partial class QuadValueRecord : RecordBase {
     public int GetFirstValue() {
            return apol;
     }
     public void SetFirstValue(int value) {
     apol = value;
     }
     public int GetSecondValue() {
            return apom;
     }
     public void SetSecondValue(int value) {
     apom = value;
     }
     public int GetThirdValue() {
            return apon;
     }
     public void SetThirdValue(int value) {
     apon = value;
     }
     public int GetFourthValue() {
            return apoo;
     }
     public void SetFourthValue(int value) {
     apoo = value;
     }
     public QuadValueRecord(RecordBase parent) : base(parent) {
     }
     public QuadValueRecord(RecordBase parent,byte[] data,int offset):base(parent, data, offset){
     }
     /// <summary>
     /// The length is fixed at 16 whatever the values are, and offset, breaks and records are not
     /// used; ReadFields must read the values in the same order they are written here.
     /// </summary>
     public override void WriteFields(System.IO.Stream stream, int offset, System.Collections.Generic.List<int> breaks, System.Collections.Generic.List<System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>> records) {
     m_iLength = 16;
     dqo(stream, apol);
     dqo(stream, apom);
     dqo(stream, apon);
     dqo(stream, apoo);
     }
     public override void ReadFields(System.IO.Stream stream) {
     apol = dqr(stream);
     apom = dqr(stream);
     apon = dqr(stream);
     apoo = dqr(stream);
     }
}
