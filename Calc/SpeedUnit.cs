/*
 * Returns the speed unit choices for a unit system. Any value other than "English" gets the metric
 * pair.
 */
using System.Collections.Generic;

namespace Calc
{
    public static class SpeedUnit
    {
        public static List<string> GetAllByUnit(string Units)
        {
            return Units == "English" ? new List<string> { "FPM", "MPH" } : new List<string> { "m/min", "k/hr" };
        }
    }
}
