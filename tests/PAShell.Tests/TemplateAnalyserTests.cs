/*
 * Runs XMLTemplateAnalyser over a small hand-written template and checks the fonts, graphics,
 * texts, page size and orientation it reads, that a missing file does not open, and how
 * AnalyseParam.CheckValid judges its source folder and options.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using MonetEngine;
using PAShell.Feature.Analyse;
using Xunit;

namespace PAShell.Tests
{
    // Template analyser (admin tool): reads fonts, graphics, texts and the layout of a template.
    public class TemplateAnalyserTests
    {
        /// <summary>
        /// Fonts come from fontname and the RTF font table, graphics from pathlink and
        /// PhotoPathLink, texts from text and Text; ARIAL and happy repeat earlier entries in
        /// another case.
        /// </summary>
        const string Template =
            "<ID_DOCUMENT Index=\"0\"><Property><documentunits>100</documentunits>" +
            "<printorientationisportrait>false</printorientationisportrait></Property>" +
            "<ID_CANVAS Index=\"0\"><Property><height>1100</height><width>850</width></Property></ID_CANVAS>" +
            "<fontname Type=\"String\">Arial</fontname>" +
            "<ID_PUBLISHING_OBJ><content>{\\rtf1{\\fonttbl{\\f0\\fnil Times New Roman;}{\\f1\\fswiss ARIAL;}}Hi}</content></ID_PUBLISHING_OBJ>" +
            "<pathlink Type=\"String\">art\\a.png</pathlink><PhotoPathLink>art\\b.jpg</PhotoPathLink>" +
            "<text Type=\"String\">Happy</text><Text>Birthday</Text><Text>happy</Text>" +
            "</ID_DOCUMENT>";

        [Fact]
        public void ReadsFontsGraphicsTextsAndLayout()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, Template);
            try
            {
                ITemplateAnalyser analyser = new XMLTemplateAnalyser();
                Assert.True(analyser.Open(path));

                var fonts = new List<string>();
                analyser.GetFonts(ref fonts);
                // ARIAL is dropped as a case-only repeat of Arial; the order is that of first
                // appearance.
                Assert.Equal(new[] { "Arial", "Times New Roman" }, fonts);

                var graphics = new List<string>();
                analyser.GetGraphics(ref graphics);
                Assert.Equal(new[] { "art\\a.png", "art\\b.jpg" }, graphics);

                var texts = new List<string>();
                analyser.GetTexts(ref texts);
                // The lower-case happy is dropped as a repeat of Happy.
                Assert.Equal(new[] { "Happy", "Birthday" }, texts);

                Size size = new Size();
                Assert.True(analyser.GetLayoutSize(ref size));
                // Canvas 850 × 1100 with document units of 100 gives 8.5 × 11.
                Assert.Equal(new Size(8.5, 11), size);

                bool portrait = true;
                // portrait starts true, so the false below shows the call wrote the template's
                // value.
                Assert.True(analyser.GetIsPortraitLayout(ref portrait));
                Assert.False(portrait);
                Assert.True(analyser.Close());
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void MissingFileIsNotOpened()
        {
            ITemplateAnalyser analyser = new XMLTemplateAnalyser();
            // A file that does not exist makes Open return false rather than throw.
            Assert.False(analyser.Open(Path.Combine(Path.GetTempPath(), "no-such-template.lyt")));
        }

        [Fact]
        public void ParamsWithoutSourceFolderAreRefused()
        {
            var param = new AnalyseParam { SourcePath = Path.Combine(Path.GetTempPath(), "no-such-folder"), DestinPath = "out.txt" };
            // A source folder that does not exist is refused with the reason Empty source, though
            // a destination is set.
            Assert.False(param.CheckValid(out string reason));
            Assert.Equal("Empty source", reason);

            param.SourcePath = Path.GetTempPath();
            param.CheckMissingGraphics = true;
            // With CheckMissingGraphics set, an existing source and a destination are still
            // refused.
            Assert.False(param.CheckValid(out reason));

            param.CheckMissingGraphics = false;
            Assert.True(param.CheckValid(out reason));
        }
    }
}
