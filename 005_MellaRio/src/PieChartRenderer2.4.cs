/*
 * Finds which pie sector, given start angles and sweeps, contains an angle, or returns -1 if none
 * does.
 */
using MellaRio;
using System.Windows.Forms;
using MellaRio.Core.Charts;

using MellaRio.Core;
using MellaRio.Core.Convertors;

using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Spreadsheet.PageSetup;
using MellaRio.Core.Spreadsheet.Encryption;


using MellaRio.Charts;

internal partial struct PieChartRenderer2
{
    private static int FindSectorIndex(double[] A_0, double[] A_1, double A_2)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
            // An angle on a shared edge belongs to the sector that ends there.
            if (A_2 > A_0[i] % 360 && A_2 <= A_0[i] % 360 + A_1[i])
            {
                return i;
            }
        }

        // Retries for sectors that wrap past 360: a sector with start 300 and sweep 90 covers
        // angle 20 only when it is checked as 380.
        A_2 += 360;

        for (int index = 0; index < A_0.Length; index++)
        {
            if (A_2 > A_0[index] % 360 && A_2 <= A_0[index] % 360 + A_1[index])
            {
                return index;
            }
        }

        return -1;
    }
}
