/*
 * Drawing container record. A newly built one is initialised with fcw(15) and fcy(1). Write resets
 * fcy to the current length of nkx() before the base container serializes, so the written value
 * tracks the contents at write time rather than that initial 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

    [MsoRecordAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtBstoreContainer)]
    [CLSCompliant(false)]
	internal class BlipStoreContainer : EscherContainer
	{
		public BlipStoreContainer(BiffRecord A_0)
			: base(A_0)
		{
			fcw(15);
			fcy((ushort)1);
		}

		public BlipStoreContainer(BiffRecord A_0, byte[] A_1, int A_2) : base(A_0
			, A_1, A_2)
		{
		}

		public BlipStoreContainer(BiffRecord A_0, byte[] A_1, int A_2, RecordContext2 A_3)
			: base(A_0, A_1, A_2, A_3)
		{
		}

		public override void Write(Stream A_0, int A_1, List<int> A_2, List<List<BiffRecordRaw>> A_3)
		{
			fcy((ushort)nkx().Length);
			base.Write(A_0, A_1, A_2, A_3);
		}
	}
