/*
 * Accumulates totals over a whole analysis run: template counts, lists of template names per kind
 * of finding, and merged font, graphic, layout and date data. Every collection is created on first
 * read, so Reset only nulls the backing fields and the next read starts a fresh empty one.
 * RemoveDuplicates collapses the merged font and graphic lists without regard to case. Because
 * this is a struct, a list created by a getter lives only in the copy that ran the getter, so
 * callers must work on the same variable rather than a copy.
 */
using System.Collections.Generic;
using System.Windows;

namespace PAShell.Feature.Analyse
{
    public struct AnalyseSummary
    {
        public int TemplateCount { get; set; }
        public int TemplateAnalysed { get; set; }
        public int IncorrectTemplateCount { get; set; }

        /// <summary>
        /// Stays null until AllCorruptedTemplates is first read; the other backing fields below
        /// follow the same pattern.
        /// </summary>
        private List<string> _allCorruptedTemplates;
        public List<string> AllCorruptedTemplates
        {
            get
            {
                if (_allCorruptedTemplates == null)
                {
                    _allCorruptedTemplates = new List<string>();
                }
                return _allCorruptedTemplates;
            }
        }

        private List<string> _allGraphicEmbeddedTemplates;
        public List<string> AllGraphicEmbeddedTemplates
        {
            get
            {
                if (_allGraphicEmbeddedTemplates == null)
                {
                    _allGraphicEmbeddedTemplates = new List<string>();
                }
                return _allGraphicEmbeddedTemplates;
            }
        }

        private List<string> _allMissingFontTemplates;
        public List<string> AllMissingFontTemplates
        {
            get
            {
                if (_allMissingFontTemplates == null)
                {
                    _allMissingFontTemplates = new List<string>();
                }
                return _allMissingFontTemplates;
            }
        }

        private List<string> _allMissingGraphicTemplates;
        public List<string> AllMissingGraphicTemplates
        {
            get
            {
                if (_allMissingGraphicTemplates == null)
                {
                    _allMissingGraphicTemplates = new List<string>();
                }
                return _allMissingGraphicTemplates;
            }
        }

        private List<string> _allDateStringTemplates;
        public List<string> AllDateStringTemplates
        {
            get
            {
                if (_allDateStringTemplates == null)
                {
                    _allDateStringTemplates = new List<string>();
                }
                return _allDateStringTemplates;
            }
        }

        private List<string> _allUsedFonts;
        public List<string> AllUsedFonts
        {
            get
            {
                if (_allUsedFonts == null)
                {
                    _allUsedFonts = new List<string>();
                }
                return _allUsedFonts;
            }
        }

        private List<string> _allUsedGraphics;
        public List<string> AllUsedGraphics
        {
            get
            {
                if (_allUsedGraphics == null)
                {
                    _allUsedGraphics = new List<string>();
                }
                return _allUsedGraphics;
            }
        }

        private List<string> _allMissingGraphics;
        public List<string> AllMissingGraphics
        {
            get
            {
                if (_allMissingGraphics == null)
                {
                    _allMissingGraphics = new List<string>();
                }
                return _allMissingGraphics;
            }
        }

        private List<string> _allMissingFonts;
        public List<string> AllMissingFonts
        {
            get
            {
                if (_allMissingFonts == null)
                {
                    _allMissingFonts = new List<string>();
                }
                return _allMissingFonts;
            }
        }

        /// <summary>
        /// Adding an existing key with Add throws ArgumentException, so repeated keys need the
        /// indexer.
        /// </summary>
        private Dictionary<string, Size> _allLayoutSizes;
        public Dictionary<string, Size> AllLayoutSizes
        { 
            get
            {
                if (_allLayoutSizes == null)
                {
                    _allLayoutSizes = new Dictionary<string, Size>();
                }
                return _allLayoutSizes;
            }
        }

        private Dictionary<string, bool> _allLayoutOrientations;
        public Dictionary<string, bool> AllLayoutOrientations
        { 
            get
            {
                if (_allLayoutOrientations == null)
                {
                    _allLayoutOrientations = new Dictionary<string, bool>();
                }
                return _allLayoutOrientations;
            }
        }

        private List<string> _allDateStrings;
        public List<string> AllDateStrings
        {
            get
            {
                if (_allDateStrings == null)
                {
                    _allDateStrings = new List<string>();
                }
                return _allDateStrings;
            }
        }

        /// <summary>
        /// Nulls all twelve backing fields and zeroes the counters; lists handed out earlier keep
        /// their contents, and the summary simply starts new ones.
        /// </summary>
        public void Reset()
        {
            _allCorruptedTemplates = null;
            _allMissingFonts = null;
            _allMissingGraphics = null;
            _allUsedFonts = null;
            _allUsedGraphics = null;
            _allGraphicEmbeddedTemplates = null;
            _allMissingFontTemplates = null;
            _allMissingGraphicTemplates = null;
            _allDateStringTemplates = null;
            _allLayoutSizes = null;
            _allLayoutOrientations = null;
            _allDateStrings = null;

            IncorrectTemplateCount = 0;
            TemplateAnalysed = 0;
            TemplateCount = 0;
        }

        /// <summary>
        /// Only these four lists are deduplicated; the per-template name lists and the date strings
        /// keep repeats. Null fields are skipped so no empty lists get created.
        /// </summary>
        public void RemoveDuplicates()
        {
            if (_allMissingFonts != null) RemoveDuplicate(ref _allMissingFonts);
            if (_allMissingGraphics != null) RemoveDuplicate(ref _allMissingGraphics);
            if (_allUsedFonts != null) RemoveDuplicate(ref _allUsedFonts);
            if (_allUsedGraphics != null) RemoveDuplicate(ref _allUsedGraphics);
        }

        /// <summary>
        /// Keeps the first spelling of each entry in original order, comparing with string.Compare
        /// ignoring case, which is quadratic in the list length. Example: Arial, arial, Times
        /// becomes Arial, Times.
        /// </summary>
        private void RemoveDuplicate(ref List<string> collection)
        {
            var newSet = new List<string>();
            bool same;
            foreach (var item in collection)
            {
                same = false;
                foreach (var itemInNewSet in newSet)
                {
                    if (string.Compare(item, itemInNewSet, true) == 0)
                    {
                        same = true;
                        break;
                    }
                }
                if (!same) newSet.Add(item);
            }
            // Refills the same list instance, so references obtained earlier from the property
            // also see the deduplicated contents.
            collection.Clear();
            collection.AddRange(newSet);
        }
    }
}
