/*
 * Builds two- and three-level orthogonal arrays as a flat, row-major list of codes, NDV codes to a
 * row. Codes are -1 and 1 for two levels and -1, 0 and 1 for three. The two public methods only
 * fix the level for TAGUCHI_ARRAY. It sets the run count through its ref argument and appends to
 * ArrayTable without clearing it.
 */
using System.Collections;
using System.Collections.Generic;

namespace IXRANEX.Managed.DAFUL.DOE
{
    public class TaguchiDesign
    {
        public static void TAGUCHI_2LEVEL(ref int nRuns, int nDPS, ref ArrayList ArrayTable)
        {
            TAGUCHI_ARRAY(2, ref nRuns, nDPS, ref ArrayTable);
        }
        public static void TAGUCHI_3LEVEL(ref int nRuns, int nDPS, ref ArrayList ArrayTable)
        {
            TAGUCHI_ARRAY(3, ref nRuns, nDPS, ref ArrayTable);
        }
        // Standard array L(NLEVEL^NBASE): each basic column, then after it its sums with every
        // column before it, times 1 .. NLEVEL-1 (L4, L8, L16 ...; L9, L27, L81 ...).
        private static void TAGUCHI_ARRAY(int NLEVEL, ref int NRUN, int NDV, ref ArrayList ArrayTable)
        {
            int i, j, m, n;
            // Grows the array until it has at least NDV columns: for two levels and 8 parameters
            // the column count goes 3, 7, 15, so there are 4 basic columns and 16 runs.
            int NBASE = 2;
            int NCOL = NLEVEL + 1;
            NRUN = NLEVEL * NLEVEL;
            while (NCOL < NDV)
            {
                NBASE++;
                NCOL = NCOL * NLEVEL + 1;
                NRUN *= NLEVEL;
            }
            List<int[]> lstCols = new List<int[]>();
            for (i = 0; i < NBASE; i++)
            {
                // Counted before the basic column is added, so the basic column is combined only
                // with columns made from earlier basics.
                int nPrev = lstCols.Count;
                int[] lBasic = new int[NBASE];
                lBasic[i] = 1;
                lstCols.Add(lBasic);
                for (j = 0; j < nPrev; j++)
                {
                    for (m = 1; m < NLEVEL; m++)
                    {
                        int[] lCol = new int[NBASE];
                        for (n = 0; n < NBASE; n++)
                        {
                            // At three levels with two basics the columns come out as (1,0),
                            // (0,1), (1,1), (2,1).
                            lCol[n] = (m * lstCols[j][n] + lBasic[n]) % NLEVEL;
                        }
                        lstCols.Add(lCol);
                    }
                }
            }
            for (i = 0; i < NRUN; i++)
            {
                for (j = 0; j < NDV; j++)
                {
                    int LI = 0;
                    int nDigits = i;
                    // The base-NLEVEL digits of row i, the most significant paired with component
                    // 0, are dotted with the weights of column j.
                    for (n = NBASE - 1; n >= 0; n--)
                    {
                        LI += lstCols[j][n] * (nDigits % NLEVEL);
                        nDigits /= NLEVEL;
                    }
                    LI %= NLEVEL;
                    ArrayTable.Add(NLEVEL == 2 ? 2 * LI - 1 : LI - 1);
                }
            }
        }
    }
}
