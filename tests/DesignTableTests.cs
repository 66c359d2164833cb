/*
 * Checks the code tables that CalculateDesigns makes for each DOE type: run counts, the exact rows
 * of small tables, and that larger ones are balanced and orthogonal. Columns feeds it fresh
 * parameters and reads the columns back in the order given. The out overload starts the run count
 * at 0.
 */
using System.Collections.Generic;
using System.Linq;
using IXRANEX.Managed.DAFUL.DOE;
using Xunit;

namespace IXRANEX.Managed.DAFUL.DOE.Tests
{
    public class DesignTableTests
    {
        // The columns of the table, one a parameter, in the order the parameters were given.
        static List<int>[] Columns(DOEType type, int nParams, ref int level, ref int run)
        {
            List<DesignParameterInfo> parameters = Enumerable.Range(0, nParams).Select(n => new DesignParameterInfo()).ToList();
            Dictionary<DesignParameterInfo, List<int>> designs = DesignParameterInfo.CalculateDesigns(type, parameters, ref level, ref run);
            return designs == null ? null : parameters.Select(p => designs[p]).ToArray();
        }

        static List<int>[] Columns(DOEType type, int nParams, int level, out int run)
        {
            run = 0;
            return Columns(type, nParams, ref level, ref run);
        }

        static string Rows(List<int>[] columns)
        {
            // Rows are joined by slashes and the codes of a row by spaces, so "0 -1" means the
            // first parameter at 0 and the second at -1.
            return string.Join(" / ", Enumerable.Range(0, columns[0].Count).Select(r => string.Join(" ", columns.Select(c => c[r]))));
        }

        // The rows of the table in the levels 1, 2 ... of the codes given, as the standard tables write them.
        static string Levels(List<int>[] columns, params int[] codes)
        {
            // A code that is not among those given turns into 0.
            return string.Join(" ", Enumerable.Range(0, columns[0].Count).Select(r => string.Concat(columns.Select(c => System.Array.IndexOf(codes, c[r]) + 1))));
        }

        // Every column holds each code equally often, and every two columns each pair of codes.
        static void AssertBalancedAndOrthogonal(List<int>[] columns, int run)
        {
            foreach (List<int> column in columns)
            {
                Assert.Equal(run, column.Count);
                // Single on the distinct counts means every code of the column occurs the same
                // number of times.
                Assert.Single(column.GroupBy(c => c).Select(g => g.Count()).Distinct());
            }
            for (int i = 0; i < columns.Length; i++)
            {
                for (int j = i + 1; j < columns.Length; j++)
                {
                    int nPairs = columns[i].Distinct().Count() * columns[j].Distinct().Count();
                    var counts = columns[i].Zip(columns[j]).GroupBy(p => p).Select(g => g.Count()).ToList();
                    Assert.Equal(nPairs, counts.Count);
                    // Every pair of codes must occur, each run / nPairs times; in L9 with three
                    // codes, each of the 9 pairs occurs once.
                    Assert.All(counts, c => Assert.Equal(run / nPairs, c));
                }
            }
        }

        [Fact]
        public void PlackettBurmanBuildsTheCyclicTwoLevelTable()
        {
            List<int>[] columns = Columns(DOEType.Placket_Burman, 5, 2, out int run);

            Assert.Equal(8, run);
            // Each row but the last is the row above shifted one place to the right, and the last
            // row is all -1.
            Assert.Equal("1 1 1 -1 1 / -1 1 1 1 -1 / -1 -1 1 1 1 / 1 -1 -1 1 1 / -1 1 -1 -1 1 / 1 -1 1 -1 -1 / 1 1 -1 1 -1 / -1 -1 -1 -1 -1",
                Rows(columns));
        }

        [Fact]
        public void PlackettBurmanTakesTheSmallestRunCountWithAPrimeGenerator()
        {
            for (int nParams = 1; nParams <= 48; nParams++)
            {
                // A table of N runs holds at most N - 1 parameters, so 8 parameters need 12 runs;
                // the counts 16, 28, 36, 40, 52 and 56 never occur.
                int expected = nParams <= 3 ? 4 : nParams < 8 ? 8 : nParams < 12 ? 12 : nParams < 20 ? 20
                    : nParams < 24 ? 24 : nParams < 32 ? 32 : nParams < 44 ? 44 : nParams < 48 ? 48 : 60;
                List<int>[] columns = Columns(DOEType.Placket_Burman, nParams, 2, out int run);

                Assert.Equal(expected, run);
                AssertBalancedAndOrthogonal(columns, run);
            }
        }

        [Fact]
        public void FullFactorialVariesTheFirstParameterFastest()
        {
            List<int>[] columns = Columns(DOEType.Full_Factorial, 2, 3, out int run);

            Assert.Equal(9, run);
            // The level 3 codes are -1, 0 and 1; the first parameter changes every run and the
            // second every three runs.
            Assert.Equal("-1 -1 / 0 -1 / 1 -1 / -1 0 / 0 0 / 1 0 / -1 1 / 0 1 / 1 1", Rows(columns));
            // An even level has no zero code: level 4 gives -2, -1, 1 and 2, and 4 squared gives
            // 16 runs.
            Assert.Equal(new[] { -2, -1, 1, 2, -2 }, Columns(DOEType.Full_Factorial, 2, 4, out run)[0].Take(5));
            Assert.Equal(16, run);
        }

        [Fact]
        public void ParameterStudyMovesOneParameterAtATime()
        {
            // At level 3 the first run leaves all parameters at 0, and each later pair of runs
            // moves one parameter to -1 and then 1. At level 2 there is no all-zero run.
            Assert.Equal("0 0 / -1 0 / 1 0 / 0 -1 / 0 1", Rows(Columns(DOEType.Parameter_Study, 2, 3, out int run)));
            Assert.Equal(5, run);
            Assert.Equal("-1 0 / 1 0 / 0 -1 / 0 1", Rows(Columns(DOEType.Parameter_Study, 2, 2, out run)));
            Assert.Equal(4, run);
        }

        [Fact]
        public void OrthogonalArrayGivesTheStandardTaguchiTables()
        {
            // Levels numbers the codes as the standard tables do: -1 is level 1 and 1 is the
            // highest level.
            Assert.Equal("111 122 212 221", Levels(Columns(DOEType.Orthogonal_Array, 3, 2, out int run), -1, 1));
            Assert.Equal(4, run);
            Assert.Equal("1111111 1112222 1221122 1222211 2121212 2122121 2211221 2212112",
                Levels(Columns(DOEType.Orthogonal_Array, 7, 2, out run), -1, 1));
            Assert.Equal(8, run);
            Assert.Equal("1111 1222 1333 2123 2231 2312 3132 3213 3321", Levels(Columns(DOEType.Orthogonal_Array, 4, 3, out run), -1, 0, 1));
            Assert.Equal(9, run);
        }

        /// <summary>
        /// Two levels hold 3, 7 and 15 columns in 4, 8 and 16 runs, and three levels hold 4, 13 and
        /// 40 columns in 9, 27 and 81 runs. One parameter more than a size holds moves the table to
        /// the next size.
        /// </summary>
        [Theory]
        [InlineData(2, 3, 4)]
        [InlineData(2, 7, 8)]
        [InlineData(2, 8, 16)]
        [InlineData(2, 15, 16)]
        [InlineData(3, 4, 9)]
        [InlineData(3, 5, 27)]
        [InlineData(3, 13, 27)]
        [InlineData(3, 14, 81)]
        public void OrthogonalArrayTakesTheSmallestArrayWithEnoughColumns(int level, int nParams, int expected)
        {
            List<int>[] columns = Columns(DOEType.Orthogonal_Array, nParams, level, out int run);

            Assert.Equal(expected, run);
            AssertBalancedAndOrthogonal(columns, run);
        }

        [Fact]
        public void UserDefineKeepsTheRunCountAndDerivesTheLevel()
        {
            int level = 0, run = 10;
            List<int>[] columns = Columns(DOEType.User_Define, 2, ref level, ref run);

            // The run count stays 10 while the level becomes 4, and each column holds 4 squared,
            // 16 codes, which is more than the 10 runs.
            Assert.Equal(4, level);
            Assert.Equal(10, run);
            Assert.Equal(16, columns[0].Count);
        }

        [Fact]
        public void ATableThatCannotBeMadeIsNull()
        {
            // A negative level leaves no table, and CalculateDesigns returns null.
            Assert.Null(Columns(DOEType.Parameter_Study, 2, -2, out int run));
        }
    }
}
