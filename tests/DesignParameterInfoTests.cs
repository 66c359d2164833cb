/*
 * Checks DesignParameterInfo on its own: how case codes become values between the bounds, and how
 * the target's value is read and written through TypeOfValue. It also checks how notices from the
 * target move the bounds or are passed up. Linked gives a parameter on X one case per code, with
 * run indexes 0, 1, 2 and so on, and values are compared to nine decimal places.
 */
using System.Collections.Generic;
using IXRANEX.Managed.DAFUL.DOE;
using Xunit;

namespace IXRANEX.Managed.DAFUL.DOE.Tests
{
    public class DesignParameterInfoTests
    {
        static DesignParameterInfo Linked(ObjectBase target, double dLower, double dUpper, params int[] codes)
        {
            DesignParameterInfo dp = new DesignParameterInfo { Target = target, TypeOfValue = DesignParameterInfo.ValueType.X, _Lower = dLower, _Upper = dUpper };
            for (int n = 0; n < codes.Length; n++)
            {
                dp.Cases.Add(new DesignParameterCase { Case = codes[n], RunIndex = n });
            }
            return dp;
        }

        static DesignPoint Point(double x)
        {
            return new DesignPoint { Point = new PointExpression(x, 0, 0), IsDesignParam = true };
        }

        static void AssertValues(double[] expected, DesignParameterInfo dp)
        {
            Assert.Equal(expected.Length, dp.Values.Length);
            for (int n = 0; n < expected.Length; n++)
            {
                Assert.Equal(expected[n], dp.Values[n], 9);
            }
        }

        [Fact]
        public void CasesTakeTheirValuesFromTheirCodes()
        {
            DesignParameterInfo dp = Linked(Point(10), 8, 12, 1, -1, 0, 1, -1);
            // Case 2 is an input, so its own value 99 is kept instead of the one its code gives.
            // Case 3 does not run, so it has no place in Values.
            dp.Cases[2].IsInput = true;
            dp.Cases[2].Value = 99;
            dp.Cases[3].IsRun = false;

            dp.ChangeCaseValue(DesignParameterInfo.GetCaseFormat(dp.GetCases()), 3);

            // At level 3 with current 10 and bounds 8 to 12, code 1 gives 12 and code -1 gives 8.
            AssertValues(new double[] { 12, 8, 99, 8 }, dp);
            // IsSameCases compares every code, including the one that does not run, so a changed
            // last code or a shorter list differs.
            Assert.True(dp.IsSameCases(new List<int> { 1, -1, 0, 1, -1 }));
            Assert.False(dp.IsSameCases(new List<int> { 1, -1, 0, 1, 1 }));
            Assert.False(dp.IsSameCases(new List<int> { 1, -1, 0, 1 }));
        }

        /// <summary>
        /// At odd level 7 with bounds 7 to 16 and current 10, each step below current is (10 - 7) /
        /// 3 = 1 and each step above is (16 - 10) / 3 = 2. Even level 4 has no zero code and
        /// spreads evenly over the bounds in steps of (16 - 7) / 3 = 3.
        /// </summary>
        [Theory]
        [InlineData(7, new[] { -3, -2, -1, 0, 1, 2, 3 }, new double[] { 7, 8, 9, 10, 12, 14, 16 })]
        [InlineData(4, new[] { -2, -1, 1, 2 }, new double[] { 7, 10, 13, 16 })]
        public void CaseValuesAreSpreadAroundCurrentForOddLevelsAndEvenlyForEvenLevels(int nLevel, int[] codes, double[] expected)
        {
            DesignParameterInfo dp = Linked(Point(10), 7, 16, codes);

            dp.ChangeCaseValue(DesignParameterInfo.GetCaseFormat(dp.GetCases()), (uint)nLevel);

            AssertValues(expected, dp);
        }

        [Fact]
        public void TheTargetValueIsReadAndWrittenThroughItsValueType()
        {
            DesignPoint point = new DesignPoint { Point = new PointExpression(1, 2, 3) };
            // The Reference is followed to its Prototype, and ValueType.Z reads and writes only
            // the point's Z.
            DesignParameterInfo z = new DesignParameterInfo { Target = new Reference { Prototype = point }, TypeOfValue = DesignParameterInfo.ValueType.Z };
            DesignVariable variable = new DesignVariable { Variable = new Variable(4) };
            DesignParameterInfo value = new DesignParameterInfo { Target = variable, TypeOfValue = DesignParameterInfo.ValueType.None };

            Assert.Equal(3, z.Current);
            Assert.True(z.ChangeTargetValue(5));
            Assert.Equal(new double[] { 1, 2, 5 }, new[] { point.X, point.Y, point.Z });
            Assert.Equal(4, value.Current);
            Assert.True(value.ChangeTargetValue(6));
            Assert.Equal(6, variable.Value);
        }

        [Fact]
        public void ChangeTargetValueRefusesATargetThatDoesNotFitTheValueType()
        {
            // Without a TypeOfValue the parameter uses X, which a DesignVariable lacks, and None
            // does not fit a point, so both return false.
            DesignParameterInfo x = new DesignParameterInfo { Target = new DesignVariable { Variable = new Variable(4) } };
            DesignParameterInfo value = new DesignParameterInfo { Target = Point(1), TypeOfValue = DesignParameterInfo.ValueType.None };

            Assert.False(x.ChangeTargetValue(1));
            Assert.False(value.ChangeTargetValue(1));
        }

        [Fact]
        public void AChangedTargetMovesTheBoundsAroundItAndTheCaseValuesWithThem()
        {
            DesignPoint point = Point(20);
            DesignParameterInfo dp = Linked(point, 0, 1, -2, -1, 0, 1, 2);
            // The level, 5, comes from the attribute holding the parameter, since
            // LinkRequestUpdate is given none.
            new DOESimulationAttribute { _Level = 5 }.DesignParameters = new[] { dp };

            dp.LinkRequestUpdate(point, new LinkEventArgs(NotifyReason.GeometryChanged));
            // The notice replaces the bounds 0 to 1 with 18 to 22, a tenth of 20 each way. Codes
            // -2 to 2 then step by (20 - 18) / 2 = 1; at current 0 the bounds become -1 and 1.
            AssertValues(new double[] { 18, 19, 20, 21, 22 }, dp);

            point.Point = new PointExpression(-20, 0, 0);
            dp.LinkRequestUpdate(point, new LinkEventArgs(NotifyReason.ValueChange));
            AssertValues(new double[] { -22, -21, -20, -19, -18 }, dp);

            point.Point = new PointExpression(0, 0, 0);
            dp.LinkRequestUpdate(point, new LinkEventArgs(NotifyReason.ParameterChanged));
            AssertValues(new double[] { -1, -0.5, 0, 0.5, 1 }, dp);
        }

        [Fact]
        public void TheAttributeIsToldWhenTheTargetIsRenamedOrNoLongerADesignParameter()
        {
            HostObject host = new HostObject();
            DesignPoint point = Point(10);
            DesignParameterInfo dp = Linked(point, 8, 12);
            new DOESimulationAttribute { Container = host }.DesignParameters = new[] { dp };

            dp.LinkRequestUpdate(point, new LinkEventArgs(NotifyReason.NameChanged));
            dp.LinkRequestUpdate(point, new LinkEventArgs(NotifyReason.BeDeleted));
            point.IsDesignParam = false;
            // While the point is a design parameter, a delete is passed up as it is; once it is
            // not, the same notice reaches the host as NameChanged.
            dp.LinkRequestUpdate(point, new LinkEventArgs(NotifyReason.BeDeleted));

            Assert.Equal(new[] { NotifyReason.NameChanged, NotifyReason.BeDeleted, NotifyReason.NameChanged }, host.Told);
        }
    }
}
