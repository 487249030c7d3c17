/*
 * Holds the unit caption strings that Calculations.UpdateLbls writes for each input and result
 * field. The values are bracketed text such as "(ft)".
 */
namespace Calc
{
    public class Labels
    {
        public string BarLengthUnits { get; set; }
        public string ApplicationRateUnits { get; set; }
        public string SpeedUnits { get; set; }
        public string PumpDischargeUnits { get; set; }
        public string SprayLengthUnits { get; set; }
        public string BinderRequiredUnits { get; set; }
        public string DepthUnits { get; set; }
        public string AggregateRequiredUnits { get; set; }
    }
}
