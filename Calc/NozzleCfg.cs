/*
 * Lists the three nozzle spacing options and their integer divisors. Each lookup rebuilds the list
 * and searches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calc
{
    public class NozzleCfg
    {
        private NozzleCfg() { }

        public int Divisor { get; private set; }
        public string Description { get; private set; }

        public static List<NozzleCfg> GetAll()
        {
            return new List<NozzleCfg> {
                new NozzleCfg { Divisor = 1, Description = "3 Nozzles Per Foot" },
                new NozzleCfg { Divisor = 2, Description = "Every Other Nozzle" },
                new NozzleCfg { Divisor = 3, Description = "1 Nozzle Per Foot" }, };
        }

        /// <summary>
        /// The descriptions come back in list order, which matches divisors 1, 2 and 3.
        /// </summary>
        public static List<string> GetAllDesc() { return GetAll().Select(x => x.Description).ToList(); }

        /// <summary>
        /// Returns null when no description matches exactly.
        /// </summary>
        public static NozzleCfg GetByDesc(string Desc) { return GetAll().Find(x => x.Description == Desc); }

        /// <summary>
        /// Convert.ToInt32 turns null into 0, which matches no entry, so the result is null. A
        /// non-numeric string throws instead.
        /// </summary>
        public static NozzleCfg GetByDivisor(object Divisor) { return GetAll().Find(x => x.Divisor == Convert.ToInt32(Divisor)); }
    }
}
