using System;
using System.Collections.Generic;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class CodeTranslator
{
#region 
#if !CLOUD
        static internal PageSetupKind ParseStatus(string A_0)
        {
            int theValue;
            if (LookupTables.bctc == null)
                LookupTables.bctc = new Dictionary<string, Int32>(10)
                   {
                       {TypeHelper.s_09[4], 0},
                       {TypeHelper.s_09[4], 1},
                       {TypeHelper.s_09[4], 2},
                       {TypeHelper.s_09[4], 3},
                       {TypeHelper.s_09[4], 4},
                       {TypeHelper.s_09[4], 5},
                       {TypeHelper.s_09[4], 6},
                       {TypeHelper.s_09[4], 7},
                       {TypeHelper.s_09[4], 8},
                       {TypeHelper.s_09[4], 9}
                   };

            if (A_0 != null && LookupTables.bctc.TryGetValue(A_0, out theValue))
            {
                switch (theValue)
                {
                    case 0:
                        return PageSetupKind.apt;
                    case 1:
                        return PageSetupKind.anxu;
                    case 2:
                        return PageSetupKind.anyg;
                    case 3:
                        return PageSetupKind.aqa;
                    case 4:
                        return PageSetupKind.aqi;
                    case 5:
                        return PageSetupKind.aqm;
                    case 6:
                        return PageSetupKind.any;
                    case 7:
                        return PageSetupKind.aqu;
                    case 8:
                        return PageSetupKind.aqq;
                    case 9:
                        return PageSetupKind.aqy;
                }
            }

            return PageSetupKind.apt;
        }

#endif
        #endregion
        #region 
#if !CLOUD
        static internal SheetProtection ParseKind(string A_0)
        {
            int theValuel;
            if (LookupTables.bctd == null)
                LookupTables.bctd = new Dictionary<string, Int32>(8)
                      {
                          {TypeHelper.s_09[7], 0},
                          {TypeHelper.s_09[7], 1},
                          {TypeHelper.s_09[7], 2},
                          {TypeHelper.s_09[7], 3},
                          {TypeHelper.s_09[7], 4},
                          {TypeHelper.s_09[7], 5},
                          {TypeHelper.s_09[7], 6},
                          {TypeHelper.s_09[7], 7}
                      };

            if (A_0 != null && LookupTables.bctd.TryGetValue(A_0, out theValuel))
            {
                switch (theValuel)
                {
                    case 0:
                        return SheetProtection.onUpdate;
                    case 1:
                        return SheetProtection.onFile;
                    case 2:
                        return SheetProtection.apps;
                    case 3:
                        return SheetProtection.manual;
                    case 4:
                        return SheetProtection.automatic;
                    case 5:
                        return SheetProtection.autoRemote;
                    case 6:
                        return SheetProtection.automaticExceptTable;
                    case 7:
                        return SheetProtection.dependent;
                }
            }

            return SheetProtection.onUpdate;
        }
        static internal string FormatKind(SheetProtection A_0)
        {
            switch (A_0)
            {
                case SheetProtection.onUpdate:
                    return "";
                case SheetProtection.onFile:
                    return "";
                case SheetProtection.apps:
                    return "";
                case SheetProtection.manual:
                    return "";
                case SheetProtection.automatic:
                    return "";
                case SheetProtection.autoRemote:
                    return "";
                case SheetProtection.automaticExceptTable:
                    return "";
                case SheetProtection.dependent:
                    return "";
            }

            return "";
        }
#endif
        #endregion
        #region 
#if !CLOUD
        static internal CellKind4 ParseCode(string A_0)
        {
            int theVal;
            if (LookupTables.bcte == null)
                LookupTables.bcte = new Dictionary<string, Int32>(15)
                  {
                      {TypeHelper.s_09[15], 0},
                      {TypeHelper.s_09[15], 1},
                      {TypeHelper.s_09[15], 2},
                      {TypeHelper.s_09[15], 3},
                      {TypeHelper.s_09[15], 4},
                      {TypeHelper.s_09[15], 5},
                      {TypeHelper.s_09[15], 6},
                      {TypeHelper.s_09[15], 7},
                      {TypeHelper.s_09[15], 8},
                      {TypeHelper.s_09[15], 9},
                      {TypeHelper.s_09[15], 10},
                      {TypeHelper.s_09[15], 11},
                      {TypeHelper.s_09[15], 12},
                      {TypeHelper.s_09[15], 13},
                      {TypeHelper.s_09[15], 14}
                  };

            if (A_0 != null && LookupTables.bcte.TryGetValue(A_0, out theVal))
            {
                switch (theVal)
                {
                    case 0:
                        return CellKind4.allFunctions;
                    case 1:
                        return CellKind4.anhelp;
                    case 2:
                        return CellKind4.anhk;
                    case 3:
                        return CellKind4.ee;
                    case 4:
                        return CellKind4.anhp;
                    case 5:
                        return CellKind4.anhq;
                    case 6:
                        return CellKind4.loss;
                    case 7:
                        return CellKind4.lookupReference;
                    case 8:
                        return CellKind4.math;
                    case 9:
                        return CellKind4.gi;
                    case 10:
                        return CellKind4.operators;
                    case 11:
                        return CellKind4.ei;
                    case 12:
                        return CellKind4.anhw;
                    case 13:
                        return CellKind4.anhx;
                    case 14:
                        return CellKind4.userDefined;
                }
            }

            return CellKind4.allFunctions;
        }

        static internal string FormatCode(CellKind4 A_0)
        {
            switch (A_0)
            {
                case CellKind4.allFunctions:
                    return TypeHelper.s_09[8];
                case CellKind4.anhelp:
                    return TypeHelper.s_09[12];
                case CellKind4.anhk:
                    return TypeHelper.s_09[2];
                case CellKind4.ee:
                    return TypeHelper.s_09[11];
                case CellKind4.anhp:
                    return TypeHelper.s_09[3];
                case CellKind4.anhq:
                    return TypeHelper.s_09[5];
                case CellKind4.loss:
                    return TypeHelper.s_09[6];
                case CellKind4.lookupReference:
                    return TypeHelper.s_09[7];
                case CellKind4.math:
                    return TypeHelper.s_09[9];
                case CellKind4.gi:
                    return TypeHelper.s_09[10];
                case CellKind4.operators:
                    return TypeHelper.s_09[13];
                case CellKind4.ei:
                    return TypeHelper.s_09[11];
                case CellKind4.anhw:
                    return TypeHelper.s_09[14];
                case CellKind4.anhx:
                    return TypeHelper.s_09[11];
                case CellKind4.userDefined:
                    return TypeHelper.s_09[16];
            }

            return "";
        }
#endif
        #endregion
        #region 
        static internal Level2 ParseLevel(string A_0)
        {
            if (A_0 == TypeHelper.s_09[3])
                return Level2.anhy;
            else if (A_0 == TypeHelper.s_09[5])
                return Level2.anhz;
            else if (A_0 == TypeHelper.s_09[11])
                return Level2.anhx;
            else
                return Level2.anhx;

        }

        static internal string FormatLevel(Level2 A_0)
        {
            switch (A_0)
            {
                case Level2.anhy:
                    return TypeHelper.s_09[3];
                case Level2.anhz:
                    return TypeHelper.s_09[5];
                case Level2.anhx:
                    return TypeHelper.s_09[11];
            }

            return TypeHelper.s_09[11];
        }
        #endregion
        #region 
#if !CLOUD
        static internal Size2 ParseSize(string A_0)
        {
            if (A_0 == TypeHelper.s_09[2])
                return Size2.anhf;
            else if (A_0 == TypeHelper.s_09[16])
                return Size2.anhg;
            else if (A_0 == TypeHelper.s_09[13])
                return Size2.anhh;
            else if (A_0 == TypeHelper.s_09[12])
                return Size2.anhi;
            else if (A_0 == TypeHelper.s_09[19])
                return Size2.almw;
            else
                return Size2.anhg;

        }

        static internal string FormatSize(Size2 A_0)
        {
            switch (A_0)
            {
                case Size2.anhf:
                    return TypeHelper.s_09[2];
                case Size2.anhg:
                    return TypeHelper.s_09[16];
                case Size2.anhh:
                    return TypeHelper.s_09[13];
                case Size2.anhi:
                    return TypeHelper.s_09[12];
                case Size2.almw:
                    return TypeHelper.s_09[2];
            }

            return TypeHelper.s_09[2];
        }
#endif
        #endregion
        #region 
#if !CLOUD
        static internal string ExtractSegment(string A_0)
        {
            int fIndex = A_0.LastIndexOf(TypeHelper.s_09[8]);
            int llindex = A_0.LastIndexOf('\\');
            if (fIndex != -1)
            {
                return A_0.Substring(llindex + 1, fIndex - llindex - 1);
            }
            else
            {
                return string.Empty;
            }
        }

        static internal string BuildDocument(string A_0, RecordTable4 A_1)
        {

            StringBuilder xmlString = new StringBuilder(8000);
            xmlString.Append(TypeHelper.s_09[3]);
            if (A_1 == null || A_1.afap == null)
            {
                xmlString.Append(TypeHelper.s_09[13]);
            }
            else
            {
                xmlString.Append(A_1.afap.Count + 1);
            }

            xmlString.Append(TypeHelper.s_09[1]);
            xmlString.Append(TypeHelper.s_09[0]);
            xmlString.Append(ExtractSegment(A_0));
            xmlString.Append(TypeHelper.s_09[14]);
            xmlString.Append(TypeHelper.s_09[6]);
            xmlString.Append(TypeHelper.s_09[1]);
            xmlString.Append(TypeHelper.s_09[31]);
            xmlString.Append(TypeHelper.s_09[32]);
            xmlString.Append(TypeHelper.s_09[33]);
            xmlString.Append(TypeHelper.s_09[34]);
            xmlString.Append(TypeHelper.s_09[35]);
            xmlString.Append(TypeHelper.s_09[36]);
            xmlString.Append(TypeHelper.s_09[37]);
            xmlString.Append(A_0);
            xmlString.Append(TypeHelper.s_09[30]);
            xmlString.Append(TypeHelper.s_09[28]);
            xmlString.Append(TypeHelper.s_09[29]);
            xmlString.Append(TypeHelper.s_09[27]);
            return xmlString.ToString();
        }
#endif
        internal static string FormatNumber(int A_0)
        {
            System.Text.StringBuilder sb = new StringBuilder();
            sb.Append(TypeHelper.s_09[21]);
            sb.Append(A_0);
            sb.Append(TypeHelper.s_09[0]);
            sb.Append(TypeHelper.s_09[20]);
            return sb.ToString();
        }
        #endregion
}
