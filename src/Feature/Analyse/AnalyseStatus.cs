/*
 * Progress of an analysis run; Reset puts back the stand-by text and zero counts.
 */
namespace PAShell.Feature.Analyse
{
    public struct AnalyseStatus
    {
        public string Info { get; set; }
        public int Analysed { get; set; }
        public int Count { get; set; }

        public void Reset()
        {
            Info = "Stand by...";
            Count = 0;
            Analysed = 0;
        }
    }
}
