/*
 * Holds one nozzle's speed bounds for each unit system, fixed at construction. DistributorSpeed
 * converts the pair that matches Units.
 */
namespace Calc
{
    public class Nozzle
    {
        public Nozzle(string ParamID, double ParamEnglishMin, double ParamEnglishMax, double ParamMetricMin, double ParamMetricMax)
        {
            ID = ParamID;
            EnglishMin = ParamEnglishMin;
            EnglishMax = ParamEnglishMax;
            MetricMin = ParamMetricMin;
            MetricMax = ParamMetricMax;
        }

        /// <summary>
        /// The setters are private, so values never change after construction.
        /// </summary>
        public string ID { get; private set; }
        public double EnglishMin { get; private set; }
        public double EnglishMax { get; private set; }
        public double MetricMin { get; private set; }
        public double MetricMax { get; private set; }
    }
}
