/*
 * Reads template files as XML and pulls out the fonts, graphic paths, texts, page orientation and
 * page size they use, by looking for several element layouts in one document. Open must return
 * true before any query, because every query reads the document it loads into _doc. Close drops
 * that document. The font query gathers names from three sources: plain "fontname" elements, RTF
 * font tables inside "content" elements, and encoded style streams under "Style" tables. GetFonts,
 * GetGraphics and GetTexts all pass their results through RemoveDuplicates, which replaces the
 * caller's list with a case-insensitive distinct copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Windows;
using System.IO;
using MonetEngine;

namespace PAShell.Feature.Analyse
{
    /// <summary>
    /// Implements ITemplateAnalyser over one loaded XmlDocument at a time; each instance holds at
    /// most one open template.
    /// </summary>
    public class XMLTemplateAnalyser : ITemplateAnalyser
    {
        /// <summary>
        /// Set by Open and cleared by Close; the query methods dereference it without a null check,
        /// so they need a successful Open first.
        /// </summary>
        private XmlDocument _doc;

        public XMLTemplateAnalyser()
        {
        }

        #region utils
        // remove duplicated font names
        private void RemoveDuplicates(ref List<string> listDst, List<string> listSrc)
        {
            // The destination is emptied first, so whatever the caller passed in is replaced, not
            // merged.
            listDst.Clear();

            foreach (var item in listSrc)
            {
                bool found = false;
                foreach (var old in listDst)
                {
                    // The comparison ignores case, so "Arial" and "ARIAL" collapse to the first
                    // one seen and its casing is kept. The nested scan is quadratic in the number
                    // of distinct names.
                    if (String.Compare(item, old, true) == 0)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    listDst.Add(item);
                }
            }
        }

        // find font from RTF
        private List<string> FontsFromRTF(string rtf)
        {
            List<string> retval = new List<string>();

            // The font table starts with "{\fonttbl"; without it the RTF yields no fonts and an
            // empty list is returned.
            int begin = rtf.IndexOf("{\\fonttbl");
            if (-1 != begin)
            {
                // end is the index just past the brace that closes the font table.
                int end = FindTerminate(rtf, begin, '{', '}');
                if (-1 != end)
                {
                    string fonttbl = rtf.Substring(begin, end - begin);
                    // Drops the outer braces, leaving "\fonttbl{\f0 Arial;}{\f1 Times;}" for a
                    // table holding two fonts.
                    fonttbl = fonttbl.Substring(1, fonttbl.Length - 2);
                    int pos = fonttbl.IndexOf('{');
                    if (-1 != pos)
                    {
                        // Skips the "\fonttbl" keyword so that the string starts at the first font
                        // group, e.g. "{\f0 Arial;}{\f1 Times;}".
                        fonttbl = fonttbl.Substring(pos);
                        pos = fonttbl.IndexOf("{\\f");
                        while (-1 != pos)
                        {
                            int termEnd = FindTerminate(fonttbl, pos, '{', '}');
                            // For "{\f0 Arial;}" at pos 0, termEnd is 12, so font is the whole
                            // group.
                            string font = fonttbl.Substring(pos, termEnd - pos);
                            int fontname_begin = font.IndexOf(' ');
                            if (-1 != fontname_begin)
                            {
                                // The name runs from the first space after the control words up to
                                // the next ';'; groups missing either one are skipped.
                                int fontname_end = font.IndexOf(';', fontname_begin);
                                if (-1 != fontname_end)
                                {
                                    string fontname = font.Substring(fontname_begin, fontname_end - fontname_begin);
                                    // In the example the substring is " Arial", and the trim
                                    // yields "Arial".
                                    retval.Add(fontname.Trim(new char[] { ' ', ';' }));
                                }
                            }
                            // The search resumes after the current group, so nested groups inside
                            // it are not read as separate fonts.
                            pos = fonttbl.IndexOf("{\\f", termEnd);
                        }
                    }
                }
            }
            return retval;
        }

        // calculate the offset of the terminate char
        private int FindTerminate(string s, int start, char begin, char end)
        {
            // Assumes s[start] is the opening char, so counting starts at depth 1 with the next
            // character. Nesting is counted by plain character matching, with no handling of
            // escaped braces.
            int pos = start + 1;
            int count = 1;
            while (count > 0)
            {
                if (s[pos] == begin)
                {
                    count++;
                }
                else if (s[pos] == end)
                {
                    count--;
                }
                pos++;
            }

            // Returns the index one past the matching end char. For "{a{b}c}" with start 0 it
            // returns 7.
            return pos;
        }


        // get font name from the base64 encoded stream.
        private string FontNameFromStream(string stream)
        {
            // Decoding is done entirely by TemplateAnalyserHelper; an empty or null result is
            // filtered out by the caller.
            return TemplateAnalyserHelper.GetFontNameFromStylePropSetStream(stream);
        }

        #endregion utils

        #region ITemplateAnalyser Members

        bool ITemplateAnalyser.Close()
        {
            _doc = null;
            return true;
        }

        bool ITemplateAnalyser.GetFonts(ref List<string> fonts)
        {
            List<string> fontnames = new List<string>();

            // for Micogo6
            XmlNodeList nodes = _doc.GetElementsByTagName("fontname");
            foreach (XmlNode node in nodes)
            {
                // The exact type check accepts only plain XmlElement nodes, not subclasses.
                if (node.GetType() == typeof(XmlElement))
                {
                    XmlElement elem = node as XmlElement;
                    XmlAttribute attrType = elem.Attributes["Type"];
                    if (null != attrType &&
                        String.Compare(attrType.Value, "String") == 0)
                    {
                        fontnames.Add(elem.InnerText);
                    }
                }
            }

            // for Micogo5
            nodes = _doc.GetElementsByTagName("ID_PUBLISHING_OBJ");
            foreach (XmlNode node in nodes)
            {
                if (node.GetType() == typeof(XmlElement))
                {
                    XmlElement table = node as XmlElement;
                    // Second source: each "content" element below an ID_PUBLISHING_OBJ element is
                    // treated as RTF and its font table is parsed.
                    XmlNodeList content_nodes = table.GetElementsByTagName("content");
                    foreach (XmlNode content in content_nodes)
                    {
                        string rtf = content.InnerText;
                        fontnames.AddRange(FontsFromRTF(rtf));
                    }
                }
            }

            // for PrintArtist 6.5
            nodes = _doc.GetElementsByTagName("Style");
            foreach (XmlNode node in nodes)
            {
                if (node.GetType() == typeof(XmlElement))
                {
                    XmlElement table = node as XmlElement; // Style table
                    XmlNodeList style_count_nodes = table.GetElementsByTagName("StyleCount");
                    // Only the first StyleCount below this table is used. If its text is not an
                    // integer, the whole table is skipped.
                    XmlNode style_count_node = style_count_nodes[0];
                    int count = 0;
                    if (Int32.TryParse(style_count_node.InnerText, out count))
                    {
                        for (int i = 0; i < count; i++)
                        {
                            // The XPath is relative to the Style element; for i = 2 it selects
                            // StyleIndex_2/Property/TblPtyValue/BinObj.
                            string xpath = string.Format("StyleIndex_{0}/Property/TblPtyValue/BinObj", i);
                            XmlNodeList font_stream_nodes = table.SelectNodes(xpath);

                            foreach (XmlNode font_stream_node in font_stream_nodes)
                            {
                                string fontname = FontNameFromStream(font_stream_node.InnerText);
                                if (!string.IsNullOrEmpty(fontname)) fontnames.Add(fontname);
                            }
                        }
                    }
                }
            }

            // All three sources are merged before deduplication, so a font named in several places
            // appears once.
            RemoveDuplicates(ref fonts, fontnames);

            return true;
        }

        bool ITemplateAnalyser.GetGraphics(ref List<string> graphics)
        {
            List<string> graphicspath = new List<string>();

            // "pathlink" elements count only when their Type attribute is exactly "String", the
            // same rule used for fonts and texts.
            XmlNodeList nodes = _doc.GetElementsByTagName("pathlink");
            foreach (XmlNode node in nodes)
            {
                if (node.GetType() == typeof(XmlElement))
                {
                    XmlElement elem = node as XmlElement;
                    XmlAttribute attrType = elem.Attributes["Type"];
                    if (null != attrType &&
                        String.Compare(attrType.Value, "String") == 0)
                    {
                        graphicspath.Add(elem.InnerText);
                    }
                }
            }

            // Compatible with PA
            nodes = _doc.GetElementsByTagName("PhotoPathLink");
            foreach (XmlNode node in nodes)
            {
                if (node.GetType() == typeof(XmlElement))
                {
                    XmlElement elem = node as XmlElement;

                    graphicspath.Add(elem.InnerText);

                }
            }

            RemoveDuplicates(ref graphics, graphicspath);
            return true;
        }

        /// <summary>
        /// Returns false only when the file is missing. Malformed XML makes Load throw, and the
        /// exception reaches the caller.
        /// </summary>
        bool ITemplateAnalyser.Open(string path)
        {
            if (!File.Exists(path))
                return false;

            _doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            _doc.XmlResolver = null;
            _doc.Load(path);

            return true;
        }

        // get portrait or landscape
        bool ITemplateAnalyser.GetIsPortraitLayout(ref bool isPortrait)
        {
            // The path is relative to the document node, so ID_DOCUMENT has to be the root element
            // for this to match.
            XmlNodeList docRepository = _doc.SelectNodes(@"ID_DOCUMENT/Property/printorientationisportrait");
            if (docRepository.Count > 0)
            {
                XmlNode node = docRepository[0];
                string sPortrait = node.InnerText;
                bool valPortrait;
                // Boolean.TryParse accepts "true"/"false" in any case but not "1" or "0". On
                // failure isPortrait is left as the caller passed it.
                if (Boolean.TryParse(sPortrait, out valPortrait))
                {
                    isPortrait = valPortrait;
                    return true;
                }
            }
            return false;
        }

        // get layout size with point format
        bool ITemplateAnalyser.GetLayoutSize(ref Size size)
        {
            // The size is zeroed up front, so a false return still leaves it at 0 x 0.
            size.Width = 0;
            size.Height = 0;

            bool ok = false;
            int DocumentUnit = -1;
            bool bGetDocumentUnit = false;

            // The unit divisor comes from the first ID_DOCUMENT whose Index attribute parses to 0.
            // Elements with any other or a missing Index are ignored.
            XmlNodeList documentUnitsList = _doc.GetElementsByTagName("ID_DOCUMENT");
            foreach (XmlNode docNode in documentUnitsList)
            {
                XmlElement docElem = docNode as XmlElement;
                if (docElem != null)
                {
                    string index = docElem.GetAttribute("Index");
                    int indexValue = 0;
                    if (Int32.TryParse(index, out indexValue) && indexValue == 0)
                    {
                        documentUnitsList = docElem.SelectNodes(@"Property/documentunits");

                        if (documentUnitsList.Count <= 0) break;

                        XmlNode documentUnitsNode = documentUnitsList[0];

                        string sDocumentUnits = documentUnitsNode.InnerText;

                        // Every path through this block breaks, so at most one Index-0 document is
                        // examined.
                        if (!Int32.TryParse(sDocumentUnits, out DocumentUnit))
                        {
                            break;
                        }

                        else
                        {
                            bGetDocumentUnit = true;
                            break;
                        }
                    }
                }
            }

            // The page dimensions come from the first ID_CANVAS with Index 0, read from its
            // Property/height and Property/width children.
            XmlNodeList xmlCanvasList = _doc.GetElementsByTagName("ID_CANVAS");
            foreach (XmlNode cvsNode in xmlCanvasList)
            {
                XmlElement cvsElem = cvsNode as XmlElement;
                if (cvsElem != null)
                {
                    string index = cvsElem.GetAttribute("Index");
                    int indexValue = 0;
                    if (Int32.TryParse(index, out indexValue) && indexValue == 0)
                    {
                        bool bGetHighthPoint = false;
                        int layoutHeigthPoint = 0;
                        xmlCanvasList = cvsElem.SelectNodes(@"Property/height");
                        if (xmlCanvasList.Count > 0)
                        {

                            XmlNode heightNode = xmlCanvasList[0];
                            string sHeight = heightNode.InnerText;

                            if (Int32.TryParse(sHeight, out layoutHeigthPoint))
                            {
                                bGetHighthPoint = true;
                            }
                        }

                        xmlCanvasList = cvsElem.SelectNodes(@"Property/width");

                        if (xmlCanvasList.Count > 0)
                        {
                            XmlNode widthNode = xmlCanvasList[0];

                            string sWidth = widthNode.InnerText;
                            int layoutWidthPoint = 0;
                            if (!Int32.TryParse(sWidth, out layoutWidthPoint))
                            {
                                break;
                            }

                            else
                            {
                                if (bGetHighthPoint)
                                {
                                    if (bGetDocumentUnit)
                                    {
                                        // Canvas values are divided by the document unit: width
                                        // 1200 with unit 2 gives 600. The divisor is cast to
                                        // double first, so a unit of 0 gives infinity rather than
                                        // an exception.
                                        size.Width = (double)layoutWidthPoint / DocumentUnit;
                                        size.Height = (double)layoutHeigthPoint / DocumentUnit;
                                        // ok becomes true only when height, width and unit all
                                        // parsed; otherwise the zeroed size is returned with
                                        // false.
                                        ok = true;
                                    }
                                }
                            }
                        }
                        // Only the first Index-0 canvas is considered, whether or not its values
                        // parsed.
                        break;
                    }
                }
            }

            return ok;
        }

        bool ITemplateAnalyser.GetTexts(ref List<string> texts)
        {
            List<string> contents = new List<string>();

            // for Micogo6
            XmlNodeList nodes = _doc.GetElementsByTagName("text");
            foreach (XmlNode node in nodes)
            {
                if (node.GetType() == typeof(XmlElement))
                {
                    XmlElement elem = node as XmlElement;
                    XmlAttribute attrType = elem.Attributes["Type"];
                    if (null != attrType &&
                        String.Compare(attrType.Value, "String") == 0)
                    {
                        contents.Add(elem.InnerText);
                    }
                }
            }

            // for 6.5
            nodes = _doc.GetElementsByTagName("Text");
            foreach (XmlNode node in nodes)
            {
                if (node.GetType() == typeof(XmlElement))
                {
                    XmlElement elem = node as XmlElement;
                    contents.Add(elem.InnerText);
                }
            }

            RemoveDuplicates(ref texts, contents);

            return true;
        }

        #endregion
    }

}
