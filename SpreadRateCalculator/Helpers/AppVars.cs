using Calc;

namespace SpreadRateCalculator.Helpers
{
    // The values that every page loads from and saves to, so that what is typed on one calculator shows on the others
    public static class AppVars
    {
        /// <summary>
        /// Pages change this one instance in place, so every page built later loads what the
        /// earlier ones saved.
        /// </summary>
        public static Inputs SavedInputs { get; set; } = new Inputs();
        public static Labels SavedLbls { get; set; } = new Labels();
    }
}
