/*
 * Builds DOE design matrices as flat row-major lists of level codes, with one entry per factor per
 * run. GenerateDesignArray gets the run and column counts from GetDesignArraySize and allocates a
 * zeroed work table of runs*columns+1 ints. It hands that table to the builder for the chosen
 * method (0 Plackett-Burman, 1 full factorial, 2 parameter study), which fills it and appends its
 * rows to ArrayTable. Methods 3 and 4 go to TaguchiDesign instead, and any exception becomes a
 * false return.
 */
using System;
using System.Collections;

namespace IXRANEX.Managed.DAFUL.DOE
{
    public class DesignArrayMaker
    {
        /// <summary>
        /// ArrayTable is only appended to. For methods 0 to 2 the incoming nRuns is ignored and
        /// overwritten with the computed count; an iMethod outside 0 to 4 returns true and adds
        /// nothing.
        /// </summary>
        public static bool GenerateDesignArray(int iMethod, int nLevels, int nDPS, ref int nRuns, ref ArrayList ArrayTable)
        {
            try
            {
                int[] lICOM = new int[30];
                int nWork = 1000000;
                // Slots 1 and 2 receive the run and column counts; for methods 3 and 4 both stay
                // 0, so the work table has a single cell.
                int nSize = GetDesignArraySize(iMethod, nLevels, nDPS, ref lICOM[1], ref lICOM[2]);
                int[] nTable = new int[nSize];

                SetWorkPointers(ref lICOM, nWork);

                if (iMethod == 0)
                {
                    PLACKETT_BURMAN_2LEVEL(nTable, lICOM[1], lICOM[2], nDPS, ref ArrayTable);
                    nRuns = lICOM[1];                    
                }
                else if (iMethod == 1)
                {
                    FULL_FACTORIAL(nTable, lICOM[1], lICOM[2], nDPS, nLevels, ref ArrayTable);
                    nRuns = lICOM[1];
                }
                else if (iMethod == 2)
                {
                    PARAMETER_STUDY(nTable, lICOM[1], lICOM[2], nDPS, nLevels, ref ArrayTable);
                    nRuns = lICOM[1];
                }
                else if (iMethod == 3)
                {
                    TaguchiDesign.TAGUCHI_2LEVEL(ref nRuns, nDPS, ref ArrayTable);
                }
                else if (iMethod == 4)
                {
                    TaguchiDesign.TAGUCHI_3LEVEL(ref nRuns, nDPS, ref ArrayTable);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }            
        }
        /// <summary>
        /// Returns runs*columns+1; methods other than 0 to 2 leave both counts unchanged.
        /// </summary>
        private static int GetDesignArraySize(int iMethod, int nLevels, int nDPS, ref int nRuns, ref int nCols)
        {            
            if (iMethod == 0)
            {
                if (nDPS <= 3)
                {
                    nRuns = 4;
                    nCols = 4;
                }
                else
                {
                    int nIFLG = 0;
                    // Starts at the first multiple of four above nDPS, so the columns never number
                    // fewer than nDPS, and adds four runs until the generator passes. Example:
                    // nDPS=5 gives 8 runs; the squares 0..5 mod 7 hit 0,1,2,4, which is four ones
                    // against 7/2=3, so 8 runs and 7 columns stand.
                    nRuns = (nDPS / 4 + 1) * 4;
                    while (nIFLG == 0)
                    {
                        nCols = nRuns - 1;
                        CheckPlackettBurmanGenerator(ref nIFLG, nRuns, nCols, nDPS);
                        if (nIFLG == 0)
                        {
                            nRuns = nRuns + 4;
                        }
                    }
                }    
            }
            else if(iMethod == 1)
            {
                nRuns = (int)Math.Pow(nLevels, nDPS);
                nCols = nDPS;
            }
            else if(iMethod == 2)
            {                
                // Odd level counts share one all-centre run, so 2 factors at 3 levels give
                // 2*3-2+1=5 runs.
                if(nLevels % 2 == 0)
                {
                    nRuns = nDPS * nLevels;
                }
                else
                {
                    nRuns = nDPS * nLevels - nDPS + 1;
                }
                nCols = nDPS;
            }
            return nCols * nRuns + 1;
        }
        /// <summary>
        /// Sets IFLG to 1 when the generator row has at least nCols/2 ones, using integer division.
        /// That row has 1 at index 0 and at i*i mod nCols for i below nCols-1, and -1 elsewhere.
        /// Otherwise IFLG is left unchanged.
        /// </summary>
        private static void CheckPlackettBurmanGenerator(ref int IFLG, int nRUNs, int nCols, int nDPs)
        {
            int i, j, k;
            int[] lGenerator = new int[nCols];
            lGenerator[0] = 1;
            for (i = 1; i < nCols; i++)
            {
                lGenerator[i] = -1;
            }
            for (i = 0; i < nCols - 1; i++)
            {
                k = (int)(Math.Pow(i, 2.0)) % nCols;
                lGenerator[k] = 1;
            }
            j = 0;
            for (i = 0; i < nCols; i++)
            {
                if (lGenerator[i] == 1)
                {
                    j++;
                }
            }
            if (j < (nCols / 2)) return;
            IFLG = 1;
            for (i = 0; i < nCols; i++)
            {
                lGenerator[i] = 0;
            }
            return;
        }
        /// <summary>
        /// Slot 0 gets 1+rows*columns; only if that fits within IWMX are the offsets 1 and
        /// 1+rows*columns stored in slots 20 and 21.
        /// </summary>
        private static void SetWorkPointers(ref int[] IPNT, int IWMX)
        {
            IPNT[0] = 1 + IPNT[1] * IPNT[2];
            if (IPNT[0] > IWMX)
            {
                return;
            }
            IPNT[20] = 1;
            IPNT[21] = (IPNT[20] + IPNT[1] * IPNT[2]);
        }
        private static void PLACKETT_BURMAN_2LEVEL(int[] IWK, int NRUN, int NCOL, int NDV, ref ArrayList ArrayTable)
        {
            int i, j;

            // Two or three factors use the 4 by 4 table chosen by GetDesignArraySize, whose first
            // row is fixed as 1,-1,1,-1.
            if (NDV >= 2 && NDV <= 3)
            {
                IWK[NCOL - 4] = 1;
                IWK[NCOL - 3] = -1;
                IWK[NCOL - 2] = 1;
                IWK[NCOL - 1] = -1;
            }
            else
            {
                // The zeroed first cell becomes 1, and the loops below write the same generator
                // row the size check accepted, e.g. 1,1,1,-1,1,-1,-1 for NCOL=7.
                IWK[0]++;                
                for (j = 1; j < NCOL; j++)
                {
                    IWK[j] = -1;
                }
                for (j = 0; j < NCOL - 1; j++)
                {
                    int k = j * j % NCOL;
                    IWK[k] = 1;
                }
            }
            // Each middle row is the previous one shifted right by a column, with its first cell
            // copied from column NRUN-2, which is the last column when NCOL is NRUN-1. The last
            // row is all -1, and only the first NDV columns of each row are emitted.
            for (i = 1; i < NRUN - 1; i++)
            {
                IWK[i * NCOL] = IWK[(i - 1) * NCOL + (NRUN - 2)];
                for (j = 1; j < NCOL; j++)
                {
                    IWK[i * NCOL + j] = IWK[(i - 1) * NCOL + (j - 1)];
                }
            }
            for (j = 0; j < NCOL; j++)
            {
                IWK[NCOL * (NRUN - 1) + j] = -1;
            }

            for (i = 0; i < NRUN; i++)
            {
                for (j = 0; j < NDV; j++)
                {
                    ArrayTable.Add(IWK[i * NCOL + j]);
                }
            }
        }
        private static void FULL_FACTORIAL(int[] IWK, int NRUN, int NCOL, int NDV, int NLEVEL, ref ArrayList ArrayTable)
        {
            int nLDIV = NLEVEL % 2;

            int i, j;
            ArrayList alLevel = new ArrayList();
            // Level codes are symmetric around zero. Even counts skip zero (4 gives -2,-1,1,2),
            // while odd counts keep it (3 starts at -3/2=-1 and gives -1,0,1).
            if (nLDIV == 0)
            {
                int nLevel = -NLEVEL / 2;
                for (int n = 0; n < NLEVEL + 1; n++)
                {
                    if (nLevel != 0)
                    {
                        alLevel.Add(nLevel);
                        nLevel++;
                    }
                    else
                    {
                        nLevel++;
                        continue;
                    }                    
                }
            }
            else
            {
                int nLevel = -NLEVEL / 2;
                for (int n = 0; n < NLEVEL; n++)
                {
                    alLevel.Add(nLevel);
                    nLevel++;
                }
            }
            // Column i repeats each level for NLEVEL^i runs in turn, so column 0 changes fastest.
            // For NLEVEL=2 and NCOL=2 the runs are (-1,-1), (1,-1), (-1,1), (1,1).
            for (i = 0; i < NCOL; i++)
            {
                int k = 0;

                int LIDMX = (int)Math.Pow(NLEVEL, i);
                int LIDRPT = (int)Math.Pow(NLEVEL, NCOL - i);
                for (j = 0; j < LIDRPT; j++)
                {
                    for (int nIDX = 0; nIDX < LIDMX; nIDX++)
                    {
                        int LI = j % NLEVEL + 1;
                        IWK[k * NCOL + i] = (int)alLevel[LI - 1];
                        k++;
                    }
                }
            }
            for (i = 0; i < NRUN; i++)
            {
                for (j = 0; j < NCOL; j++)
                {
                    ArrayTable.Add(IWK[i * NCOL + j]);
                }
            }            
        }
        private static void PARAMETER_STUDY(int[] IWK, int NRUN, int NCOL, int NDV, int NLEVEL, ref ArrayList ArrayTable)
        {
            int ELDIV;
            // Odd level counts start with an all-zero centre run and use NLEVEL-1 non-zero levels;
            // even counts use all NLEVEL levels, skipping zero.
            if (NLEVEL % 2 != 0)
            {
                ELDIV = 0;
            }
            else
            {
                ELDIV = 1;
            }
            int i, j;
            ArrayList alLevel = new ArrayList();            
            int NLEVDX = NLEVEL;
            int NRIPNX = 0;
            if (ELDIV == 0)
            {
                for (i = 0; i < NDV; i++)
                {
                    IWK[i] = 0;
                }
                NRIPNX = NDV;
                NLEVDX--;                
            }
            int nLevel = -NLEVDX / 2;
            for (int n = 0; n < NLEVDX + 1; n++)
            {
                if (nLevel != 0)
                {
                    alLevel.Add(nLevel);
                    nLevel++;
                }
                else
                {
                    nLevel++;
                    continue;
                }
            }    
            // Each column's levels fill NLEVDX consecutive rows, and stepping NLEVDX*NDV+1 cells
            // moves down those rows and one column right, since a row is NDV cells. NDV=2 with
            // NLEVEL=3 gives the runs (0,0), (-1,0), (1,0), (0,-1), (0,1).
            int NCIPNT = 0;
            for (i = 0; i < NCOL; i++)
            {
                for (int n = 0; n < NLEVDX; n++)
                {
                    IWK[NRIPNX + NCIPNT + n * NCOL] = (int)alLevel[n];                    
                }
                NCIPNT += NLEVDX * NDV + 1;
            }
            for (i = 0; i < NRUN; i++)
            {
                for (j = 0; j < NCOL; j++)
                {
                    ArrayTable.Add(IWK[i * NCOL + j]);
                }
            }
        }
    }
}
