/*
 * Calls the Calc library directly, with no pages, and pins the numbers and messages that the page
 * tests depend on. It covers aggregate overage, the Metric formulas, pump rate limits, speed
 * multipliers, field validation, nozzle configuration lookups and distributor speed ranges. Each
 * test builds a fresh Inputs holding just the fields it sets.
 */
using Calc;
using Xunit;

namespace SpreadRateCalculator.Tests
{
    // The rules and branches of Calc that the jobs rest on
    public class CalcTests
    {
        /// <summary>
        /// The inputs 12 × 900 × 20 give 12.0 with no overage. An overage of 10 is taken as a
        /// percent (13.2), and 0.5 as a fraction, adding half again (18.0).
        /// </summary>
        [Theory]
        [InlineData(0, 12.0)]   // no overage
        [InlineData(10, 13.2)]  // a percent
        [InlineData(0.5, 18.0)] // a fraction
        public void AggregateRequiredAddsTheOverage(double Overage, double Expected)
        {
            Inputs inputs = new Inputs { SprayWidth = 12, SprayLength = 900, Depth = 20, Overage = Overage };
            // Compares to 6 decimal places, so floating point rounding does not fail the test.
            Assert.Equal(Expected, Calculations.AggregateRequired(inputs), 6);
        }

        [Fact]
        public void MetricFormulasUseMetresLitresAndTonnes()
        {
            // Metric binder is 12 × 0.25 × 900 = 2700. The same 12 by 900 by 20 aggregate gives
            // 216 here, against 12.0 in English.
            Inputs inputs = new Inputs { Units = "Metric", BarLength = 12, Rate = 0.25, SprayLength = 900, SprayWidth = 12, Depth = 20 };
            Assert.Equal(2700, Calculations.BinderRequired(inputs), 6);
            Assert.Equal(216, Calculations.AggregateRequired(inputs), 6);
        }

        /// <summary>
        /// Each limit is inclusive: 400 in English and 1514 in Metric pass, and a tenth over either
        /// fails.
        /// </summary>
        [Theory]
        [InlineData("English", 400, true)]
        [InlineData("English", 400.1, false)]
        [InlineData("Metric", 1514, true)]
        [InlineData("Metric", 1514.1, false)]
        public void PumpRateIsValidUpToEachUnitsLimit(string Units, double PumpRate, bool Expected)
        {
            Assert.Equal(Expected, Calculations.IsPumpRateValid(new Inputs { Units = Units }, PumpRate));
        }

        /// <summary>
        /// FPM and m/min have a multiplier of 1, MPH converts at 88, and k/hr at 16.67.
        /// </summary>
        [Theory]
        [InlineData("FPM", 1)]
        [InlineData("MPH", 88)]
        [InlineData("m/min", 1)]
        [InlineData("k/hr", 16.67)]
        public void SpeedMultiplierForEachSpeedUnit(string SpeedUnits, double Expected)
        {
            Assert.Equal(Expected, Calculations.GetSpeedMultiplier(new Inputs { SpeedUnits = SpeedUnits }));
        }

        /// <summary>
        /// A required empty value, a non-numeric value and a negative value each give their own
        /// message. An empty optional field and zero are both valid, with a null message.
        /// </summary>
        [Theory]
        [InlineData("", true, "Rate is required.")]
        [InlineData("abc", true, "Rate must be numeric.")]
        [InlineData("-1", true, "Rate must be greater than or equal to zero.")]
        [InlineData("", false, null)]
        [InlineData("0", true, null)]
        public void ValidationMessages(string Value, bool IsRequired, string Expected)
        {
            Validation field = new Validation("Rate", Value, IsRequired);
            Assert.Equal(Expected == null, field.IsDoubleValid());
            Assert.Equal(Expected, field.ErrorMessage);
        }

        /// <summary>
        /// Looks up by description and by divisor; a divisor that no configuration has, such as 0,
        /// gives null.
        /// </summary>
        [Fact]
        public void NozzleCfgLookups()
        {
            Assert.Equal(2, NozzleCfg.GetByDesc("Every Other Nozzle").Divisor);
            Assert.Equal("1 Nozzle Per Foot", NozzleCfg.GetByDivisor(3.0).Description);
            Assert.Null(NozzleCfg.GetByDivisor(0.0));
        }

        /// <summary>
        /// Min and max for a nozzle, rate and divisor, one case in each unit system, compared
        /// together as a pair.
        /// </summary>
        [Theory]
        [InlineData("English", "MPH", "#6", 0.5, 3, 1, 2)]
        [InlineData("Metric", "k/hr", "#2", 1, 1, 3, 6)]
        public void DistributorSpeedInEachUnitSystem(string Units, string SpeedUnits, string NozzleID, double Rate, double Divisor, double ExpectedMin, double ExpectedMax)
        {
            Inputs inputs = new Inputs { Units = Units, SpeedUnits = SpeedUnits, Rate = Rate, Divisor = Divisor };
            double min, max;
            Calculations.DistributorSpeed(inputs, Product.Get(NozzleID), out min, out max);
            Assert.Equal(new[] { ExpectedMin, ExpectedMax }, new[] { min, max });
        }
    }
}
