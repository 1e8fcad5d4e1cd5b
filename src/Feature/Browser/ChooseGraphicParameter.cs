/*
 * Plain holder of public, mutable fields with no logic of its own; whoever creates it fills and
 * reads the fields directly.
 */
using System.Collections.Generic;
using System.Threading;

namespace PAShell.Feature.Browser
{
    using Telranix.ContentBrowser.Extension.TemplateItems;
    using ESDImageProcessor;

    public class ChooseGraphicParameter
    {
        /// <summary>
        /// Starts empty rather than null, unlike the other reference fields, which stay null until
        /// assigned.
        /// </summary>
        public string sDestin = string.Empty;
        public int totalSize;
        public List<int> sizeList;
        public ManualResetEvent downloadEvent;
        public ESDImgProcessor EsdProcessor;
        public bool localTemplate;
        public Dictionary<string, int> downloadList;
        public TemplateImageItem tii;
        public ManualResetEvent pgSetupEvent;
        public List<string> unfoundList;
    }


}
