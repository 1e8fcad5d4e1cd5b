using PAShell.Feature.Analyse;
using Xunit;

namespace PAShell.Tests
{
    // Template analyser: the summary lists each font once, whatever its case.
    public class AnalyseSummaryTests
    {
        [Fact]
        public void RemoveDuplicatesDropsRepeatsThatDifferOnlyInCase()
        {
            var summary = new AnalyseSummary();
            summary.AllUsedFonts.AddRange(new[] { "Arial", "ARIAL", "Times", "arial" });
            summary.RemoveDuplicates();
            Assert.Equal(new[] { "Arial", "Times" }, summary.AllUsedFonts);
        }
    }
}
