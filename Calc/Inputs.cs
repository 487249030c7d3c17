/*
 * Holds the field values shared by the pump rate, binder and aggregate calculations. A new
 * instance starts as English with FPM. Each Clear method resets one group of fields.
 */
namespace Calc
{
    public class Inputs
    {
        public Inputs() { Units = "English"; SpeedUnits = "FPM"; }

        #region Properties

        public double BarLength { get; set; }
        public double Rate { get; set; }
        public double Speed { get; set; }
        public string NozzleID { get; set; }
        public double Divisor { get; set; }
        public string Units { get; set; }
        public double SprayLength { get; set; }
        public double Overage { get; set; }
        public double SprayWidth { get; set; }
        public double Depth { get; set; }
        public string SpeedUnits { get; set; }

        #endregion

        #region Methods

        public void ClearPumpRate()
        {
            // BarLength and Rate also feed BinderRequired, so clearing the pump rate group wipes
            // those binder inputs too.
            BarLength = Rate = Speed = 0;
            NozzleID = string.Empty;
            // Divisor resets to 1, not 0, because GetSpeed divides by it.
            Divisor = 1;
        }

        public void ClearBinder() { BarLength = Rate = SprayLength = 0; }

        public void ClearAggregate()
        {
            SprayWidth = SprayLength = Depth = Overage = 0;
        }

        #endregion
    }
}
