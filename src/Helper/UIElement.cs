/*
 * Builds cached lists pairing alignment enum values with localized descriptions from App.StrDict
 * and images from application resources. Each collection builds its list on first access of its
 * static property and returns that same list afterwards. The horizontal collection keeps five
 * shared items created once by InitializeAlignments. All holds all five, while BodyTextAlignments
 * omits letter justification, so both lists reference the same objects.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace PAShell.Helper
{
    public class VerticalAlignmentUIElement
    {
        public VerticalAlignmentUIElement(MonetData.Enum.VertAlignment align, string desc, string imageKey)
        {
            Align = align;
            Description = desc;
            // FindResource throws when the key is missing; a resource of another type leaves
            // Source null.
            Source = Application.Current.FindResource(imageKey) as ImageSource;
        }

        public MonetData.Enum.VertAlignment Align { get; set; }
        public string Description { get; set; }
        public ImageSource Source { get; set; }
    }    

    public class VerticalAlignmentUIElementCollection
    {
        /// <summary>
        /// Built on first access to All; descriptions are read from App.StrDict only then, so later
        /// changes to it are not picked up.
        /// </summary>
        private static List<VerticalAlignmentUIElement> _all = null;

        public static List<VerticalAlignmentUIElement> All
        {
            get
            {
                if (_all == null)
                {
                    _all = new List<VerticalAlignmentUIElement>();
                    _all.Add(new VerticalAlignmentUIElement(
                        MonetData.Enum.VertAlignment.VertAlignTop,
                        App.StrDict["strVerticalAlignmentDescTop"],
                        "TopAlign"));
                    _all.Add(new VerticalAlignmentUIElement(MonetData.Enum.VertAlignment.VertAlignMiddle, App.StrDict["strVerticalAlignmentDescMiddle"], "MiddleAlign"));
                    _all.Add(new VerticalAlignmentUIElement(MonetData.Enum.VertAlignment.VertAlignBottom, App.StrDict["strVerticalAlignmentDescBottom"], "BottomAlign"));
                }
                return _all;
            }
        }
    }

    public class HorizontalAlignmentUIElement
    {
        public HorizontalAlignmentUIElement(MonetData.Enum.HorzAlignment align, string desc, string imageKey)
        {
            Align = align;
            Description = desc;
            Source = Application.Current.FindResource(imageKey) as ImageSource;
        }

        public MonetData.Enum.HorzAlignment Align { get; set; }
        public string Description { get; set; }
        public ImageSource Source { get; set; }
    }    

    public class HorizontalAlignmentUIElementCollection
    {
        private static List<HorizontalAlignmentUIElement> _all = null;
        public static List<HorizontalAlignmentUIElement> All
        {
            get
            {
                if (_all == null)
                {
                    //初始化
                    if (_bodyTextAlignments == null)
                    {
                        // Shared items are created only when neither list exists yet; if
                        // BodyTextAlignments was built first, they already exist and are reused.
                        InitializeAlignments();
                    }
                    _all = new List<HorizontalAlignmentUIElement>();
                    _all.Add(_leftAlign);
                    _all.Add(_centerAlign);
                    _all.Add(_rightAlign);
                    // Letter justification appears only here, not in BodyTextAlignments.
                    _all.Add(_letterJustifiedAlign);
                    _all.Add(_wordJustifiedAlign);
                }
                return _all;
            }
        }

        /// <summary>
        /// Four entries, the same instances as in All minus the letter-justified one.
        /// </summary>
        private static List<HorizontalAlignmentUIElement> _bodyTextAlignments = null;
        public static List<HorizontalAlignmentUIElement> BodyTextAlignments
        {
            get
            {
                if (_bodyTextAlignments == null)
                {
                    //初始化
                    if (_all == null)
                    {
                        // Mirrors the guard in All so the shared items are created once, whichever
                        // list is asked for first.
                        InitializeAlignments();
                    }
                    _bodyTextAlignments = new List<HorizontalAlignmentUIElement>();
                    _bodyTextAlignments.Add(_leftAlign);
                    _bodyTextAlignments.Add(_centerAlign);
                    _bodyTextAlignments.Add(_rightAlign);
                    _bodyTextAlignments.Add(_wordJustifiedAlign);
                }
                return _bodyTextAlignments;
            }
        }

        /// <summary>
        /// Assigned only by InitializeAlignments; each is added to every list that offers that
        /// alignment.
        /// </summary>
        private static HorizontalAlignmentUIElement _leftAlign = null;
        private static HorizontalAlignmentUIElement _centerAlign = null;
        private static HorizontalAlignmentUIElement _rightAlign = null;
        private static HorizontalAlignmentUIElement _letterJustifiedAlign = null;
        private static HorizontalAlignmentUIElement _wordJustifiedAlign = null;

        /// <summary>
        /// Calling this again would replace the shared instances, so both list getters call it only
        /// while the other list is still null; left alignment maps to HorzAlignFlush.
        /// </summary>
        private static void InitializeAlignments()
        {
            //这些是两种对齐共享的
            _leftAlign = new HorizontalAlignmentUIElement(MonetData.Enum.HorzAlignment.HorzAlignFlush, App.StrDict["strHorzontalAlignmentDescLeft"], "LeftAlign");
            _centerAlign = new HorizontalAlignmentUIElement(MonetData.Enum.HorzAlignment.HorzAlignCenter, App.StrDict["strHorzontalAlignmentDescCenter"], "CenterAlign");
            _rightAlign = new HorizontalAlignmentUIElement(MonetData.Enum.HorzAlignment.HorzAlignRight, App.StrDict["strHorzontalAlignmentDescRight"], "RightAlign");
            _letterJustifiedAlign = new HorizontalAlignmentUIElement(MonetData.Enum.HorzAlignment.HorzAlignLetterJustified, App.StrDict["strHorzontalAlignmentDescLetterJustified"], "LetterJustified");
            _wordJustifiedAlign = new HorizontalAlignmentUIElement(MonetData.Enum.HorzAlignment.HorzAlignWordJustified, App.StrDict["strHorzontalAlignmentDescWordJustified"], "WordJustified");
        }
    }
}
