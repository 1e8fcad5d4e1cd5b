/*
 * Holds the findings for one analysed template: flags, font and graphic lists, embedded graphic
 * count, layout size and orientation, and date strings. Nothing is initialised here, so the lists
 * stay null until assigned.
 */
using System.Collections.Generic;
using System.Windows;

namespace PAShell.Feature.Analyse
{
    public class AnalyseResult
    {
        public bool ShouldReport { get; set; }
        public bool IsCorrupted { get; set; }
        public List<string> MissingFonts { get; set; }
        public List<string> UsedFonts { get; set; }
        public List<string> MissingGraphics { get; set; }
        public int EmbededGraphicCount { get; set; }
        public List<string> UsedGraphics { get; set; }
        public Size LayoutSize { get; set; }
        public bool IsPortraitLayout { get; set; }
        public List<string> DateStrings { get; set; }
    }
}
