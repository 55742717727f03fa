/*
 * Converts every .mbox file found under a chosen source folder, including subfolders, into Outlook
 * PST files in a chosen destination folder, using Aspose.Email. The Convert button collects the
 * file list and runs ConvertMailFiles on the UI thread. For each file, ConvertMailFiles mirrors
 * the file's relative path as directories under a temporary MBOXtoOutlookConverted folder in the
 * destination, and ReadFolderStructure writes the file's messages there as numbered .eml files.
 * CreatePSTFilesNotExists then builds a PST from that directory tree through AddFolderToPST, and
 * the temporary folder is deleted. This happens after each file, or only after the last file when
 * the one-PST option is checked. bStopConversion and strCurrentFileName are shared across these
 * steps, and genProgress pumps window messages so the Stop button can act during a run.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;

using Aspose.Email;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Mapi;
using System.Diagnostics;
using Aspose.Email.Storage;

namespace MBOXConverterWizard
{
    public partial class MainWindow : System.Windows.Forms.Form
    {        
        #region Variable Declaration
        /// <summary>
        /// Set from the source text box when Convert is clicked; its length is used to cut the
        /// source prefix off each found file path.
        /// </summary>
        private string strSourceDirectory = "";
        /// <summary>
        /// Full paths of the .mbox files found under the source folder, in the order
        /// Directory.GetFiles returns them; rebuilt on each Convert click.
        /// </summary>
        private ArrayList srcMboxFiles = new ArrayList();
        /// <summary>
        /// Cleared when a conversion starts and set by the Stop button; it is checked before each
        /// file and before each message, so a stop takes effect at the next message.
        /// </summary>
        private bool bStopConversion = false;
        /// <summary>
        /// Status text for the file being read; ConvertMailFiles sets it to the file name,
        /// ReadFolderStructure replaces it with a possibly shortened form, and that form later also
        /// feeds the PST name.
        /// </summary>
        private string strCurrentFileName = "";
        private string strCaption = "MBOX Converter Wizard";
        /// <summary>
        /// When true, ReadFolderStructure stops after 25 messages per file and a notice about that
        /// limit follows the result dialog; nothing in this class sets it to false.
        /// </summary>
        private bool c6fba28d9ec85dd6ddb45fceceaeb37a1 = true;
        #endregion

        public MainWindow()
        {
            InitializeComponent();
        }

        #region Button Events
        private void btnSourceBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
            {
                if (folderDialog.ShowDialog(this) == DialogResult.OK)
                    txtSourceDirectory.Text = folderDialog.SelectedPath;
            }
        }

        private void btnDestinationBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
            {
                if (folderDialog.ShowDialog(this) == DialogResult.OK)
                    txtDestinationDirectory.Text = folderDialog.SelectedPath;
            }
        }

        private void btnConvert_Click(object sender, EventArgs e)
        {
            // Whitespace-only paths count as empty, but the untrimmed text box values are what get
            // used below.
            if (txtSourceDirectory.Text.Trim() == "" || txtDestinationDirectory.Text.Trim() == "")
            {
                MainWindow.TopMostMessageBox.Show("  Please choose the MBOX folder and the destination folder !! ", strCaption);
                return;
            }
            strSourceDirectory = txtSourceDirectory.Text;
            // AllDirectories makes nested .mbox files part of the run; an empty result skips the
            // loop and still reports completion.
            srcMboxFiles = new ArrayList(Directory.GetFiles(strSourceDirectory, "*.mbox", SearchOption.AllDirectories));
            bStopConversion = false;
            // Stop is not among the disabled controls, so it stays clickable while the conversion
            // runs.
            EnableControls(false);
            // Runs synchronously inside the click handler, so the form only responds to input
            // through the Application.DoEvents call in genProgress.
            ConvertMailFiles();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // Only sets the flag; the running loops notice it at their next check.
            bStopConversion = true;
        }
        #endregion

        //----------------------------------------------
        //----------------------------------------------        
        private void ConvertMailFiles()
        {            
            try
            {
                // Each found path starts with the source path as typed, so Substring(iLength + 1)
                // below strips it together with one separator.
                int iLength = strSourceDirectory.Length;
                string strErrorMessage = "";
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    string strRootFoldername = "";
                    int lastIndex;
                    try
                    {
                        // A stop also skips the PST step for this file and for all later files.
                        if (bStopConversion)
                            break;

                        #region Storing Root Foldername
                        // Takes the file name after the last separator, e.g.
                        // C:\Mail\Work\inbox.mbox gives inbox.mbox, then drops its extension.
                        lastIndex = srcMboxFiles[i].ToString().LastIndexOf(Path.DirectorySeparatorChar);
                        if (lastIndex != -1)
                        {
                            strRootFoldername = srcMboxFiles[i].ToString().Substring(lastIndex+1);
                            strCurrentFileName = strRootFoldername;
                            
                            //getting rid of mbox extension
                            lastIndex = strRootFoldername.LastIndexOf('.');
                            if (lastIndex != -1)
                                strRootFoldername = strRootFoldername.Substring(0,lastIndex);
                        }
                        #endregion
                        #region Adding fullpath folder
                        string folderPath = "";
                        //Get the parent folder
                        lastIndex = strSourceDirectory.LastIndexOf(Path.DirectorySeparatorChar);
                        // The temporary tree is rooted at destination\MBOXtoOutlookConverted\<last
                        // source folder name>; with source C:\Mail and destination D:\Out this is
                        // D:\Out\MBOXtoOutlookConverted\Mail. Errors creating it are swallowed.
                        if(lastIndex != -1)
                        {
                            folderPath = strSourceDirectory.Substring(lastIndex + 1); //MBOX File Folder path_                                                        
                            try
                            {
                                folderPath = txtDestinationDirectory.Text + Path.DirectorySeparatorChar + "MBOXtoOutlookConverted" + Path.DirectorySeparatorChar + folderPath;
                                if (!Directory.Exists(folderPath))
                                {
                                    Directory.CreateDirectory(folderPath);
                                }
                            }
                            catch
                            { }
                        }
                        else
                        {
                            // With no separator in the source path, the destination itself is the
                            // base for the directories made below.
                            folderPath = txtDestinationDirectory.Text;
                        }
                        //MBOX File Folder path:: source_path_
                        string folderSrcPath = srcMboxFiles[i].ToString().Substring(iLength+1);
                        lastIndex = strSourceDirectory.LastIndexOf(Path.DirectorySeparatorChar);
                        if(lastIndex == -1)
                            lastIndex = srcMboxFiles[i].ToString().LastIndexOf(Path.DirectorySeparatorChar);
                        if (lastIndex != -1)
                        {
                            // Walks the relative path one component at a time, appending each to
                            // folderPath and creating it if missing; the last component is the
                            // file name itself, so Work\inbox.mbox ends in a directory
                            // ...\Mail\Work\inbox.mbox that receives the messages.
                            while (true)
                            {
                                lastIndex = folderSrcPath.IndexOf(Path.DirectorySeparatorChar);
                                if (lastIndex != -1)
                                {
                                    string subFolder = folderSrcPath.Substring(0, lastIndex);
                                    if (!Directory.Exists(folderPath + Path.DirectorySeparatorChar+ subFolder))
                                    {
                                        folderPath = folderPath +Path.DirectorySeparatorChar+ subFolder;
                                        Directory.CreateDirectory(folderPath);
                                    }
                                    else
                                        folderPath = folderPath + Path.DirectorySeparatorChar + subFolder;
                                    // Drops the consumed component and its separator so IndexOf
                                    // finds the next one.
                                    folderSrcPath = folderSrcPath.Remove(0,lastIndex+1);
                                }
                                else
                                {
                                    string subFolder = folderSrcPath;
                                    if (!Directory.Exists(folderPath + Path.DirectorySeparatorChar + subFolder))
                                    {
                                        folderPath = folderPath + Path.DirectorySeparatorChar + subFolder;
                                        Directory.CreateDirectory(folderPath);
                                    }
                                    else
                                        folderPath = folderPath + Path.DirectorySeparatorChar + subFolder;
                                    break;
                                } 
                            }
                        }                        
                        #endregion

                        // Opened read-only; the reader built on it is disposed once the messages
                        // are written.
                        FileStream fStream = new FileStream(srcMboxFiles[i].ToString(), FileMode.Open, FileAccess.Read);
                        MboxrdStorageReader mReader = new MboxrdStorageReader(fStream, false);

                        // Saving type 1 makes ReadFolderStructure write each message as an .eml
                        // file into folderPath.
                        ReadFolderStructure(1, mReader, null, folderPath, srcMboxFiles[i].ToString(), "");
                        mReader.Dispose();
                    }
                    catch (Exception err)
                    {
                        // An error on one file is recorded, and the loop still goes on to the PST
                        // step and then the next file.
                        strErrorMessage += "\n  " + err.Message;
                    }  

                    // When unchecked, each file gets its own PST built from the whole temporary
                    // tree, which is then deleted so the next file starts from an empty tree.
                    if (!chkOnePSTForAll.Checked)
                    {
                        try
                        {
                            // strCurrentFileName holds what ReadFolderStructure left there, so a
                            // name longer than 40 characters arrives here in its shortened "..."
                            // form before the extension is cut.
                            strRootFoldername = strCurrentFileName;
                            lastIndex = strRootFoldername.LastIndexOf(".");
                            if (lastIndex != -1)
                            {
                                strRootFoldername = strRootFoldername.Remove(lastIndex,strRootFoldername.Length -lastIndex);
                            }
                            DateTime dt = DateTime.Now;
                            string time = dt.ToString("hhmmss");
                            // The name is the file name plus a 12-hour hhmmss time stamp, e.g.
                            // inbox_031502.pst at 15:15:02.
                            string rootpstFolderName = Path.DirectorySeparatorChar + strRootFoldername + "_" + time + ".pst";
                            string pstFilename = txtDestinationDirectory.Text + Path.DirectorySeparatorChar + rootpstFolderName;
                            string rootFolderPath = txtDestinationDirectory.Text + Path.DirectorySeparatorChar + @"MBOXtoOutlookConverted";

                            // The tree's contents become the PST's top-level folders; if a PST of
                            // that name already exists, nothing is written.
                            CreatePSTFilesNotExists(rootFolderPath, pstFilename);
                        }
                        catch (Exception err)
                        {
                            strErrorMessage += "\n  " + err.Message;
                            // A PST failure ends the whole run, so later files are not converted
                            // and the temporary tree stays in place.
                            break;
                        }

                        try
                        {
                            string deleteFolder = txtDestinationDirectory.Text + Path.DirectorySeparatorChar + @"MBOXtoOutlookConverted";
                            genTimes(-2);
                            // The recursive delete removes the .eml files and directories just
                            // packed; any error is ignored.
                            Directory.Delete(deleteFolder,true);
                        }
                        catch
                        { }                            
                    }
                    else
                    {
                        // With one PST for all files, the tree grows across files and is packed
                        // only after the last one.
                        if (i == srcMboxFiles.Count - 1 )
                        {
                            try
                            {
                                strRootFoldername = strCurrentFileName;
                                lastIndex = strRootFoldername.LastIndexOf(".");
                                if (lastIndex != -1)
                                {
                                    strRootFoldername = strRootFoldername.Remove(lastIndex, strRootFoldername.Length - lastIndex);
                                }
                                DateTime dt = DateTime.Now;
                                string time = dt.ToString("hhmmss");
                                // This PST is named only by the time, e.g. 031502.pst.
                                string rootpstFolderName = Path.DirectorySeparatorChar + time;
                                rootpstFolderName = rootpstFolderName + ".pst";
                                string pstFilename = txtDestinationDirectory.Text + Path.DirectorySeparatorChar + rootpstFolderName;
                                string rootFolderPath = txtDestinationDirectory.Text + Path.DirectorySeparatorChar + @"MBOXtoOutlookConverted";
                                // Here the tree goes under a PST subfolder named
                                // MBOXtoOutlookConverted instead of directly under the PST root.
                                CreatePSTFilesNotExists(rootFolderPath, pstFilename, @"MBOXtoOutlookConverted");

                            }
                            catch (Exception err)
                            {
                                strErrorMessage += "\n  " + err.Message;
                                break;
                            }

                            try
                            {
                                string deleteFolder = txtDestinationDirectory.Text + Path.DirectorySeparatorChar + @"MBOXtoOutlookConverted";
                                genTimes(-2);
                                Directory.Delete(deleteFolder, true);
                            }
                            catch
                            { }
                        }
                    }
                }

                string strMessageHead;
                // After a stop this second text is chosen, and any collected errors replace either
                // text.
                if (!bStopConversion)
                    strMessageHead = "  Conversion was completed !! ";
                else
                    strMessageHead = "  Selected mail files does not contains mails !! ";
                if (strErrorMessage != "")
                    strMessageHead = "  Conversion was not completed !! " + strErrorMessage;
                strMessageHead += "\n\n  Do you want to see converted data ? " + txtDestinationDirectory.Text.Trim();
                string strDestinationPath = txtDestinationDirectory.Text;

                EnableControls();

                MainWindow.TopMostMessageBox.Show(strMessageHead, strCaption);
                if (c6fba28d9ec85dd6ddb45fceceaeb37a1)
                {
                    strMessageHead = "  INFO :: Converted data contains only first 25 messages of each folder, due to evaluation limits";
                    MainWindow.TopMostMessageBox.Show(strMessageHead, strCaption);
                }
                if (Directory.Exists(strDestinationPath))
                {
                    // The dialog's result is not read; Explorer opens on the destination whenever
                    // that directory exists.
                    Process.Start("explorer.exe", strDestinationPath);
                }
            }
            catch(Exception err)
            {
                // Errors outside the per-file handlers, such as in the result dialogs, end the run
                // here.
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Reads messages from the MBOX reader until it returns null, a stop is requested or the
        /// 25-message cap applies. For saving type 1, each message is written as msgCount.eml in
        /// folderPath, giving 1.eml, 2.eml and so on.
        /// </summary>
        public void ReadFolderStructure(int iSavingType, MboxrdStorageReader objMStorageReader, FolderInfo folderInfo_Write, string folderPath, string strTreePath, string strCurrentFolder)
        {
            try
            {
                int lastIndex = strTreePath.LastIndexOf(Path.DirectorySeparatorChar);
                
                if(lastIndex != -1)
                {                    
                    string strFolderName = strTreePath.Substring(lastIndex+1);
                    string strLocalFolderName = strFolderName;
                    // A name over 40 characters keeps its last 40 characters behind "...", so a
                    // 50-character name becomes 43 characters.
                    if (strLocalFolderName.Length > 40)
                    {
                        strLocalFolderName = strLocalFolderName.Remove(0, strLocalFolderName.Length - 40);
                        strLocalFolderName = "..." + strLocalFolderName;                       
                    }
                    strCurrentFileName = strLocalFolderName;
                }

                MailMessage msg = objMStorageReader.ReadNextMessage();
                int msgCount = 0;
                while (msg != null)
                {
                    // A failure while converting or saving one message skips only that message.
                    try
                    {
                        if (bStopConversion)
                            break;
                        // The cap is checked before counting, so at most 25 messages are written
                        // per file.
                        if (c6fba28d9ec85dd6ddb45fceceaeb37a1 && msgCount >= 25)
                            break;

                        // Counting first makes the first file 1.eml and lets the progress text
                        // show the message now being handled.
                        msgCount++;
                        genProgress(msgCount);
                        MapiMessage mMapiMsg = MapiMessage.FromMailMessage(msg);

                        if (iSavingType == 1)
                        {
                            #region Write data to folder
                            string strMailFileName = folderPath + Path.DirectorySeparatorChar + msgCount + @".eml";
                            SaveMessageToFile(msg, mMapiMsg, strMailFileName, folderPath);
                            #endregion
                        }                                
                    }
                    catch
                    {
                    }                   

                    // A failed read is tried once more; if that also throws, the outer catch ends
                    // reading this file with no error recorded.
                    try
                    {
                        msg = objMStorageReader.ReadNextMessage();
                    }
                    catch
                    {
                        msg = objMStorageReader.ReadNextMessage();
                    }
                }
            }
            catch
            {
            }
        }        

        private void genProgress(int msgCount)
        {
            lblStatus.Text = "Reading " + strCurrentFileName + " : " + msgCount + " messages";
            // Processes pending window messages so the label repaints and a Stop click can run
            // between messages.
            Application.DoEvents();
        }

        //iState -2: the PST file is written, its temporary folder is deleted next
        private void genTimes(int iState)
        {
            // Shows the time in 24-hour form; the state argument does not change the text.
            lblStatus.Text = "PST file written at " + DateTime.Now.ToString("HH:mm:ss");
        }

        /// <summary>
        /// Called with false when a run starts and with no argument, meaning true, when it ends.
        /// </summary>
        private void EnableControls(bool bEnable = true)
        {
            btnSourceBrowse.Enabled = btnDestinationBrowse.Enabled = txtDestinationDirectory.Enabled = chkOnePSTForAll.Enabled = btnConvert.Enabled = bEnable;
        }

        private void SaveMessageToFile(MailMessage mailMessage, MapiMessage mMapiMsg, string strFileName, string strFolderPath)
        {
            // Saves only the MailMessage to strFileName; the caller chooses the .eml extension.
            mailMessage.Save(strFileName);
        }

        #region Creating PST file
        //strPSTFolderName: the PST folder that holds the contents of strRootFolderPath, or null for the PST's root folder
        private void CreatePSTFilesNotExists(string strRootFolderPath, string strPSTFileName, string strPSTFolderName = null)
        {
            // An existing file is left untouched, and the source tree is not read.
            if (File.Exists(strPSTFileName))
                return;
            // Creates a Unicode-format PST; the using block disposes the storage once the tree has
            // been added.
            using (PersonalStorage pst = PersonalStorage.Create(strPSTFileName, FileFormatVersion.Unicode))
            {
                AddFolderToPST(strPSTFolderName == null ? pst.RootFolder : pst.RootFolder.AddSubFolder(strPSTFolderName), strRootFolderPath);
            }
        }

        /// <summary>
        /// Recursively copies a directory tree: each .eml file in strFolderPath is loaded,
        /// converted to MAPI and added to folderInfo. Each subdirectory then becomes a subfolder of
        /// the same name, filled the same way, so ...\Mail\Work\inbox.mbox becomes the PST folder
        /// path Mail/Work/inbox.mbox.
        /// </summary>
        private void AddFolderToPST(FolderInfo folderInfo, string strFolderPath)
        {
            foreach (string strMailFile in Directory.GetFiles(strFolderPath, "*.eml"))
                folderInfo.AddMessage(MapiMessage.FromMailMessage(MailMessage.Load(strMailFile)));
            foreach (string strSubFolder in Directory.GetDirectories(strFolderPath))
                AddFolderToPST(folderInfo.AddSubFolder(Path.GetFileName(strSubFolder)), strSubFolder);
        }
        #endregion

        /// <summary>
        /// Shows a message box owned by an invisible 1x1 top-most form placed off screen at
        /// -2000,-2000, so the box appears above other windows; the helper form is disposed once
        /// the box closes.
        /// </summary>
        static public class TopMostMessageBox
        {
            static public DialogResult Show(string text, string caption)
            {
                using (Form topmostForm = new Form())
                {
                    topmostForm.Size = new System.Drawing.Size(1, 1);
                    topmostForm.StartPosition = FormStartPosition.Manual;
                    topmostForm.Location = new System.Drawing.Point(-2000, -2000);
                    topmostForm.ShowInTaskbar = false;
                    topmostForm.TopMost = true;
                    topmostForm.Show();
                    return MessageBox.Show(topmostForm, text, caption);
                }
            }
        }
    }
}
