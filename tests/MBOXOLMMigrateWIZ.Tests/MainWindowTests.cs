/*
 * Drives MainWindow's MBOX-to-PST conversion end to end through its private controls, reached by
 * reflection. Each test writes MBOX files under its own temp folder, fills both folder boxes and
 * clicks Convert. It then opens each .pst as a ZIP archive with ReadPst and compares the result to
 * a list built by Messages. A timer closes each message box the window raises and keeps its text
 * in shownBoxes. Parallel runs are off because the tests share Application.OpenForms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MBOXConverterWizard.Tests
{
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// Unique per test, since xUnit makes a new instance for each test; Dispose deletes it with
        /// all its contents.
        /// </summary>
        private readonly string strTestDirectory = Path.Combine(Path.GetTempPath(), "mboxwizard-" + Guid.NewGuid().ToString("N"));
        private readonly MainWindow window = new MainWindow();
        private readonly List<string> shownBoxes = new List<string>();
        /// <summary>
        /// A Windows Forms timer, so its ticks run on the UI thread, also inside the modal loop of
        /// a message box raised during a click.
        /// </summary>
        private readonly Timer boxCloser = new Timer { Interval = 50 };

        public MainWindowTests()
        {
            // Answers the program's message boxes: records the text of each (as Mono's message box holds it), then closes every form but the main window.
            boxCloser.Tick += (sender, e) =>
            {
                // ToList copies the open forms first, because closing a form removes it from
                // Application.OpenForms during the enumeration.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != window).ToList())
                {
                    FieldInfo boxText = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    // Forms without that field are closed unrecorded, so their text never reaches
                    // shownBoxes.
                    if (boxText != null)
                        shownBoxes.Add((string)boxText.GetValue(form));
                    form.Close();
                }
            };
            boxCloser.Start();
            window.Show();
        }

        public void Dispose()
        {
            boxCloser.Dispose();
            window.Close();
            // Every test writes an MBOX file, which creates this folder; a recursive delete of a
            // missing folder would throw.
            Directory.Delete(strTestDirectory, true);
        }

        private T Field<T>(string name)
        {
            return (T)typeof(MainWindow).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
        }

        /// <summary>
        /// Each subject is the file name and the message number, so WriteMbox("in/a.mbox", 2) gives
        /// "a.mbox 1" and "a.mbox 2".
        /// </summary>
        private void WriteMbox(string strRelativePath, int iCount)
        {
            string strPath = Path.Combine(strTestDirectory, strRelativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            StringBuilder mbox = new StringBuilder();
            for (int i = 1; i <= iCount; i++)
                mbox.Append("From a@example.com Mon Jan  1 00:00:00 2024\nFrom: a@example.com\nSubject: " + Path.GetFileName(strPath) + " " + i + "\n\nBody " + i + "\n\n");
            File.WriteAllText(strPath, mbox.ToString());
        }

        private string Convert(bool bOnePST, string strDestination)
        {
            Field<TextBox>("txtSourceDirectory").Text = Path.Combine(strTestDirectory, "in");
            Field<TextBox>("txtDestinationDirectory").Text = strDestination;
            Field<CheckBox>("chkOnePSTForAll").Checked = bOnePST;
            // The assertions after each call expect the conversion and its message boxes to be
            // over when PerformClick returns.
            Field<Button>("btnConvert").PerformClick();
            return strDestination;
        }

        // Each message of a PST archive as "folder path/subject".
        private static IEnumerable<string> ReadPst(string strPstFile)
        {
            using (ZipArchive archive = new ZipArchive(File.OpenRead(strPstFile)))
            {
                // Skips folder entries, whose Name is empty, and strips the 9-character "Subject:
                // " prefix, so in/a.mbox/1.eml gives "in/a.mbox/a.mbox 1"; ToList reads everything
                // before the archive is disposed.
                return archive.Entries.Where(entry => entry.Name != "").Select(entry => entry.FullName.Substring(0, entry.FullName.Length - entry.Name.Length)
                    + new StreamReader(entry.Open()).ReadToEnd().Split('\n').First(line => line.StartsWith("Subject: ")).Substring(9).Trim()).OrderBy(s => s, StringComparer.Ordinal).ToList();
            }
        }

        private static IEnumerable<string> Messages(string strFolder, int iCount)
        {
            // Messages("in/a.mbox/", 2) yields "in/a.mbox/a.mbox 1" and "in/a.mbox/a.mbox 2";
            // TrimEnd is needed because GetFileName of a path ending in "/" is empty.
            return Enumerable.Range(1, iCount).Select(i => strFolder + Path.GetFileName(strFolder.TrimEnd('/')) + " " + i);
        }

        private static IEnumerable<string> Sorted(IEnumerable<string> messages)
        {
            return messages.OrderBy(s => s, StringComparer.Ordinal);
        }

        [Fact]
        public void ConvertWritesOnePstForEachMboxFile()
        {
            WriteMbox("in/a.mbox", 2);
            WriteMbox("in/sub/b.mbox", 3);
            // a.mbox's folder left behind by an earlier stopped run
            Directory.CreateDirectory(Path.Combine(strTestDirectory, "out/MBOXtoOutlookConverted/in/a.mbox"));
            string strDestination = Convert(false, Path.Combine(strTestDirectory, "out"));

            string[] pstFiles = Directory.GetFiles(strDestination).OrderBy(f => f).ToArray();
            Assert.Equal(2, pstFiles.Length);
            Assert.Matches(@"/a_\d{6}\.pst$", pstFiles[0]);
            // With one PST per file, folders keep the MBOX path from the source folder's name
            // down, without the MBOXtoOutlookConverted prefix of the single-PST case.
            Assert.Equal(Sorted(Messages("in/a.mbox/", 2)), ReadPst(pstFiles[0]));
            Assert.Matches(@"/b_\d{6}\.pst$", pstFiles[1]);
            Assert.Equal(Sorted(Messages("in/sub/b.mbox/", 3)), ReadPst(pstFiles[1]));
            // the end message and the evaluation INFO box, and no error box from starting explorer.exe
            Assert.Equal(2, shownBoxes.Count);
            Assert.Contains("Conversion was completed !!", shownBoxes[0]);
            Assert.EndsWith(strDestination, shownBoxes[0]);
            Assert.Contains("only first 25 messages of each folder", shownBoxes[1]);
            Assert.True(Field<Button>("btnConvert").Enabled);
        }

        [Fact]
        public void ConvertWritesOnePstForAllMboxFilesAndReportsALockedOne()
        {
            WriteMbox("in/a.mbox", 2);
            WriteMbox("in/sub/b.mbox", 3);
            WriteMbox("in/locked.mbox", 1);
            // a message of the user's own in the destination, which is no part of the conversion
            WriteMbox("out/old/note.eml", 1);
            string strDestination;
            // Held open with FileShare.None for the whole conversion, so the program cannot read
            // locked.mbox.
            using (new FileStream(Path.Combine(strTestDirectory, "in/locked.mbox"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                strDestination = Convert(true, Path.Combine(strTestDirectory, "out"));

            string[] pstFiles = Directory.GetFiles(strDestination, "*.pst");
            Assert.Single(pstFiles);
            // The single PST is named by six digits only, with no MBOX file name before them.
            Assert.Matches(@"/\d{6}\.pst$", pstFiles[0]);
            // Holds only a.mbox's 2 and b.mbox's 3 messages, nothing from locked.mbox or
            // out/old/note.eml.
            Assert.Equal(Sorted(Messages("MBOXtoOutlookConverted/in/a.mbox/", 2).Concat(Messages("MBOXtoOutlookConverted/in/sub/b.mbox/", 3))), ReadPst(pstFiles[0]));
            Assert.StartsWith("  Conversion was not completed !! ", shownBoxes[0]);
            Assert.Contains("locked.mbox", shownBoxes[0]);
        }

        [Fact]
        public void ConvertKeepsTheMessagesAndReportsAPstThatCannotBeWritten()
        {
            WriteMbox("in/a.mbox", 2);
            // a message file left behind by an earlier stopped run, held open by another program
            WriteMbox("out/MBOXtoOutlookConverted/in/old.mbox/1.eml", 1);
            // With this stale file locked, writing the PST fails and the error box below is
            // expected.
            using (new FileStream(Path.Combine(strTestDirectory, "out/MBOXtoOutlookConverted/in/old.mbox/1.eml"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                Convert(false, Path.Combine(strTestDirectory, "out"));

            Assert.StartsWith("  Conversion was not completed !! ", shownBoxes[0]);
            // a.mbox's messages stay on disk as numbered .eml files under the output folder; 2.eml
            // is its second.
            Assert.True(File.Exists(Path.Combine(strTestDirectory, "out/MBOXtoOutlookConverted/in/a.mbox/2.eml")));
        }

        [Fact]
        public void EvaluationModeConvertsTheFirst25MessagesOfAFile()
        {
            WriteMbox("in/a.mbox", 30);
            string strDestination = Convert(false, Path.Combine(strTestDirectory, "out"));

            // Of 30 messages only a.mbox 1 to a.mbox 25 are written, into the single file the
            // destination must hold.
            Assert.Equal(Sorted(Messages("in/a.mbox/", 25)), ReadPst(Directory.GetFiles(strDestination).Single()));
        }

        [Fact]
        public void StopEndsTheConversionBeforeTheNextFile()
        {
            WriteMbox("in/a.mbox", 2);
            string strDestination = Path.Combine(strTestDirectory, "out");
            Field<TextBox>("txtDestinationDirectory").Text = strDestination;
            // Fills the private source path and file list directly instead of clicking Convert, so
            // Stop can be pressed before the conversion begins.
            typeof(MainWindow).GetField("strSourceDirectory", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(window, Path.Combine(strTestDirectory, "in"));
            Field<ArrayList>("srcMboxFiles").Add(Path.Combine(strTestDirectory, "in/a.mbox"));
            Field<Button>("btnStop").PerformClick();

            // With Stop already pressed, the conversion must end before its first file, creating
            // not even the destination folder.
            typeof(MainWindow).GetMethod("ConvertMailFiles", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, null);

            Assert.False(Directory.Exists(strDestination));
        }

        [Fact]
        public void ConvertIsRefusedWhileTheDestinationIsEmpty()
        {
            WriteMbox("in/a.mbox", 2);
            Convert(false, "");

            Assert.Contains("Please choose the MBOX folder and the destination folder", Assert.Single(shownBoxes));
            Assert.Empty(Directory.GetFiles(strTestDirectory, "*.pst", SearchOption.AllDirectories));
            // No output folder may appear at the file system root, where a path built on the empty
            // destination could lead.
            Assert.False(Directory.Exists(Path.DirectorySeparatorChar + "MBOXtoOutlookConverted"));
        }
    }
}
