/*
 * Holds the folder paths, option flags and analyser for a template analysis run. CheckValid
 * rejects inconsistent settings before a run starts.
 */
using System.IO;
using MonetEngine;

namespace PAShell.Feature.Analyse
{
    public class AnalyseParam
    {
        public string SourcePath { get; set; }
        public string DestinPath { get; set; }
        public string GraphicPath { get; set; }
        public string FontPath { get; set; }
        public bool UseSystemFonts { get; set; }
        public bool CheckMissingFonts { get; set; }
        public bool CheckMissingGraphics { get; set; }
        public bool CheckEmbededGraphics { get; set; }
        public bool CollectUsedFonts { get; set; }
        public bool CollectUsedGraphics { get; set; }
        public bool CollectLayoutSize { get; set; }
        public bool CollectDateString { get; set; }
        public ITemplateAnalyser Analyser { get; set; }

        /// <summary>
        /// Tests run in order and the first failure sets reason. The source must be an existing
        /// directory. The destination must only be non-empty and is not checked on disk. The
        /// graphic folder is checked only when missing graphics are checked. The font path may be a
        /// directory or a file and is ignored when UseSystemFonts is set. On success reason is an
        /// empty string.
        /// </summary>
        public bool CheckValid(out string reason)
        {
            if (!Directory.Exists(SourcePath))
            {
                reason = "Empty source";
                return false;
            }
            if (string.IsNullOrEmpty(DestinPath))
            {
                reason = "Empty destination";
                return false;
            }
            if (CheckMissingGraphics && !Directory.Exists(GraphicPath))
            {
                reason = "Wanna check missing graphic, but graphic path is not set";
                return false;
            }
            if (CheckMissingFonts && !UseSystemFonts && !Directory.Exists(FontPath) && !File.Exists(FontPath))
            {
                reason = "Wanna check missing font, but font path is not set";
                return false;
            }
            
            reason = "";
            return true;
        }
    }
}
