/*
 * Computes spray-bar pump discharge, binder volume, aggregate tonnage and the allowed distributor
 * speed range, and fills unit captions, all from one Inputs object. Each method reads the Units
 * and SpeedUnits strings on every call. Units equal to "English" selects the English constants,
 * and most methods treat any other value as metric. Because nothing is cached, results follow
 * whatever Inputs holds at call time.
 */
using System;

namespace Calc
{
    public static class Calculations
    {
        /// <summary>
        /// Worked example, English with FPM: BarLength 12, Rate 0.3, Speed 100 gives 12 × 0.3 × 100
        /// × 1 / 9 = 40. With MPH the multiplier becomes 88.
        /// </summary>
        public static double PumpRate(Inputs SavedFields)
        {
            return (SavedFields.BarLength * SavedFields.Rate * SavedFields.Speed * GetSpeedMultiplier(SavedFields))
                / GetLengthDivisor(SavedFields);
        }

        /// <summary>
        /// Picks the nozzle's English or Metric bounds and converts each into a speed through
        /// GetSpeed, so both values share the same rounding and divisors.
        /// </summary>
        public static void DistributorSpeed(Inputs SavedFields, Nozzle Noz, out double Min, out double Max)
        {
            if (SavedFields.Units == "English")
            {
                Min = GetSpeed(Noz.EnglishMin, SavedFields);
                Max = GetSpeed(Noz.EnglishMax, SavedFields);
            }
            else
            {
                Min = GetSpeed(Noz.MetricMin, SavedFields);
                Max = GetSpeed(Noz.MetricMax, SavedFields);
            }
        }

        /// <summary>
        /// A zero Rate, Divisor or multiplier makes this double division give infinity or NaN
        /// instead of throwing. Example: English, FPM, Divisor 1, Speed 30, Rate 0.3 gives 30 / 0.3
        /// × 9 = 900.
        /// </summary>
        private static double GetSpeed(double Speed, Inputs SavedFields)
        {
            double AdjustVal = (SavedFields.Units == "English") ? 9 : 3.28;
            // Math.Round with no mode rounds to the nearest whole number and sends exact halves to
            // the even neighbour.
            return Math.Round((Speed / SavedFields.Rate) * AdjustVal / GetSpeedMultiplier(SavedFields) / SavedFields.Divisor);
        }

        public static void UpdateLbls(Inputs SavedInputs, Labels SavedLbls)
        {
            if (SavedInputs.Units == "English")
            {
                SavedLbls.SprayLengthUnits = SavedLbls.BarLengthUnits = "(ft)";
                SavedLbls.ApplicationRateUnits = "(gal/sq yd)";
                SavedLbls.PumpDischargeUnits = "(GPM)";
                SavedLbls.BinderRequiredUnits = "(gal)";
                SavedLbls.DepthUnits = "(lb/sq yd)";
                SavedLbls.AggregateRequiredUnits = "(tons)";
            }
            else
            {
                SavedLbls.SprayLengthUnits = SavedLbls.BarLengthUnits = "(m)";
                SavedLbls.ApplicationRateUnits = "(l/sq m)";
                SavedLbls.PumpDischargeUnits = "(l/min)";
                SavedLbls.BinderRequiredUnits = "(l)";
                SavedLbls.DepthUnits = "(kg/sq m)";
                SavedLbls.AggregateRequiredUnits = "(tonnes)";
            }

            // Unlike the fixed captions above, the speed caption copies the Inputs speed unit
            // string, wrapped in parentheses.
            SavedLbls.SpeedUnits = string.Format("({0})", SavedInputs.SpeedUnits);
        }

        public static string GetSpeedLbl(double Min, double Max, string SpeedUnits)
        {
            // For example, 900, 1500 and "FPM" give "( 900 - 1500 FPM )".
            return string.Format("( {0} - {1} {2} )", Min, Max, SpeedUnits);
        }

        public static bool IsSpeedValid(Inputs SavedInputs, double Min, double Max)
        {
            // Both bounds are inclusive.
            return (SavedInputs.Speed >= Min && SavedInputs.Speed <= Max);
        }

        public static double BinderRequired(Inputs SavedFields)
        {
            return (SavedFields.BarLength * SavedFields.SprayLength / GetLengthDivisor(SavedFields)) * SavedFields.Rate;
        }

        /// <summary>
        /// These divisors share the Units test used elsewhere, so any value other than "English"
        /// takes the metric divisor.
        /// </summary>
        private static double GetLengthDivisor(Inputs SavedFields) { return (SavedFields.Units == "English") ? 9 : 1; }
        private static double GetWeightDivisor(Inputs SavedFields) { return (SavedFields.Units == "English") ? 2000 : 1000; }

        public static double AggregateRequired(Inputs SavedFields)
        {
            // A value above 1 counts as a percent and anything else as a fraction. So 10 gives
            // 1.10, 0.1 gives 1.1, 0 gives 1, and exactly 1 gives 2.
            double Overage = SavedFields.Overage;
            if (Overage == 0) Overage = 1;
            else if (Overage > 1) Overage = 1 + (Overage / 100);
            else Overage = 1 + Overage;

            // Metric example: SprayLength 100, SprayWidth 3, Depth 10 and Overage 5 give 300 / 1 ×
            // 10 / 1000 × 1.05 = 3.15.
            return (SavedFields.SprayLength * SavedFields.SprayWidth / GetLengthDivisor(SavedFields)
                   ) * SavedFields.Depth / GetWeightDivisor(SavedFields) * Overage;
        }

        public static bool IsPumpRateValid(Inputs SavedFields, double PumpRate)
        {
            // This test names both systems explicitly, so a Units value that is neither "English"
            // nor "Metric" always fails.
            if (SavedFields.Units == "English" && PumpRate <= 400) return true;
            if (SavedFields.Units == "Metric" && PumpRate <= 1514) return true;
            return false;
        }

        public static string GetMaxPumpRateErrTxt(Inputs SavedFields)
        {
            return (SavedFields.Units == "English") ? string.Format("Max Pump Rate {0} gpm Exceeded", 400) : string.Format("Max Pump Rate {0} lpm Exceeded", 1514);
        }

        public static double GetSpeedMultiplier(Inputs SavedFields)
        {
            switch (SavedFields.SpeedUnits)
            {
                case "MPH":
                    // The result scales the entered speed in PumpRate and is divided out again in
                    // GetSpeed. FPM and m/min fall to the default of 1.
                    return 88; // (5280 / 60) = 88
                case "k/hr":
                    return 16.67; // (1000 / 60) = 16.666667
                default:
                    return 1;
            }
        }
    }
}
