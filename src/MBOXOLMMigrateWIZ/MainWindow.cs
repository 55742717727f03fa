using System;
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
        //----------------------------------------------
        //----------------------------------------------        
        private void ConvertMailFiles()
        {            
            try
            {
                int iLength = strSourceDirectory.Length;
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    string strRootFoldername = "";
                    int lastIndex;
                    try
                    {
                        if (c1edf737c7a440b329c93b1757ec2492b)
                            break;

                        #region Storing Root Foldername
                        lastIndex = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (lastIndex != -1)
                        {
                            strRootFoldername = srcMboxFiles[i].ToString().Substring(lastIndex+1);
                            ca8b6aab99d411abe71c17f266720a392 = strRootFoldername;
                            
                            //getting rid of mbox extension
                            lastIndex = strRootFoldername.ToString().LastIndexOf('.');
                            if (lastIndex != -1)
                                strRootFoldername = strRootFoldername.ToString().Substring(0,lastIndex);
                        }
                        #endregion
                        #region Adding fullpath folder
                        string folderPath = "";
                        string destFolderName = "";
                        //Get the parent folder
                        lastIndex = strSourceDirectory.ToString().LastIndexOf('\\');
                        if(lastIndex != -1)
                        {
                            destFolderName = strSourceDirectory.ToString().Substring(lastIndex + 1);
                            folderPath = destFolderName; //MBOX File Folder path_                                                        
                            try
                            {
                                folderPath = c15fbd85572bbce2ee238aea058038f3d.Text + @"\" + @"MBOXtoOutlookConverted\" + folderPath;
                                if (!Directory.Exists(folderPath))
                                {
                                    DirectoryInfo newPath = Directory.CreateDirectory(folderPath);
                                }
                            }
                            catch
                            { }
                        }
                        else
                        {
                            folderPath = c15fbd85572bbce2ee238aea058038f3d.Text;
                        }
                        //MBOX File Folder path:: source_path_
                        string folderSrcPath = srcMboxFiles[i].ToString().Substring((iLength+1));
                        lastIndex = strSourceDirectory.ToString().LastIndexOf('\\');
                        if(lastIndex == -1)
                            lastIndex = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (lastIndex != -1)
                        {
                            while (true)
                            {
                                lastIndex = folderSrcPath.IndexOf('\\');
                                if (lastIndex != -1)
                                {
                                    string subFolder = folderSrcPath.Substring(0, lastIndex);
                                    if (!Directory.Exists(folderPath + @"\"+ subFolder))
                                    {
                                        folderPath = folderPath +@"\"+ subFolder;
                                        DirectoryInfo newPath = Directory.CreateDirectory(folderPath);
                                    }
                                    else
                                        folderPath = folderPath + @"\" + subFolder;
                                    folderSrcPath = folderSrcPath.Remove(0,lastIndex+1);
                                }
                                else
                                {
                                    string subFolder = folderSrcPath;
                                    if (!Directory.Exists(folderPath + @"\" + subFolder))
                                    {
                                        folderPath = folderPath + @"\" + subFolder;
                                        DirectoryInfo newPath = Directory.CreateDirectory(folderPath);
                                    }
                                    break;
                                } 
                            }
                        }                        
                        #endregion

                        FileStream fStream = new FileStream(srcMboxFiles[i].ToString(), FileMode.Open, FileAccess.Read);
                        MboxrdStorageReader mReader = new MboxrdStorageReader(fStream, false);

                        ReadFolderStructure(1, mReader, null, folderPath, srcMboxFiles[i].ToString(), "");
                        mReader.Dispose();
                    }
                    catch
                    { }  

                    if (!c69292313277da2a0837283bbf64bb4f5.Checked)
                    {
                        try
                        {
                            strRootFoldername = ca8b6aab99d411abe71c17f266720a392;
                            lastIndex = strRootFoldername.LastIndexOf(".");
                            if (lastIndex != -1)
                            {
                                strRootFoldername = strRootFoldername.Remove(lastIndex,strRootFoldername.Length -lastIndex);
                            }
                            DateTime dt = DateTime.Now;
                            string time = dt.ToString("hhmmss");
                            string rootpstFolderName = "\\" + strRootFoldername + "_" + time + ".pst";
                            string pstFilename = c15fbd85572bbce2ee238aea058038f3d.Text.ToString() + @"\" + rootpstFolderName;
                            string rootFolderPath = c15fbd85572bbce2ee238aea058038f3d.Text.ToString() + @"\" + @"MBOXtoOutlookConverted";

                            CreatePSTFilesNotExists(rootFolderPath, pstFilename);
                        }
                        catch
                        { }

                        try
                        {
                            string deleteFolder = c15fbd85572bbce2ee238aea058038f3d.Text.ToString() + @"\" + @"MBOXtoOutlookConverted";
                            genTimes(-2);
                            Directory.Delete(deleteFolder,true);
                        }
                        catch
                        { }                            
                    }
                    else
                    {
                        if (i == srcMboxFiles.Count - 1 )
                        {
                            try
                            {
                                strRootFoldername = ca8b6aab99d411abe71c17f266720a392;
                                lastIndex = strRootFoldername.LastIndexOf(".");
                                if (lastIndex != -1)
                                {
                                    strRootFoldername = strRootFoldername.Remove(lastIndex, strRootFoldername.Length - lastIndex);
                                }
                                DateTime dt = DateTime.Now;
                                string time = dt.ToString("hhmmss");
                                string rootpstFolderName = "\\" + time;
                                rootpstFolderName = rootpstFolderName + ".pst";
                                string pstFilename = c15fbd85572bbce2ee238aea058038f3d.Text.ToString() + @"\" + rootpstFolderName;
                                string rootFolderPath = c15fbd85572bbce2ee238aea058038f3d.Text.ToString();
                                CreatePSTFilesNotExists(rootFolderPath, pstFilename);

                            }
                            catch
                            { }

                            try
                            {
                                string deleteFolder = c15fbd85572bbce2ee238aea058038f3d.Text.ToString() + @"\" + @"MBOXtoOutlookConverted";
                                genTimes(-2);
                                Directory.Delete(deleteFolder, true);
                            }
                            catch
                            { }
                        }
                    }
                }

                string strMessageHead;
                if (c1edf737c7a440b329c93b1757ec2492b)
                    strMessageHead = "  Conversion was completed !! ";
                else
                    strMessageHead = "  Selected mail files does not contains mails !! ";
                strMessageHead += "\n\n  Do you want to see converted data ? " + c15fbd85572bbce2ee238aea058038f3d.Text.Trim();
                string strDestinationPath = c15fbd85572bbce2ee238aea058038f3d.Text;

                EnableControls();

                DialogResult result = MainWindow.TopMostMessageBox.Show(strMessageHead, c10144d5eb1eb562b4d3d46302256a06d);
                if (c6fba28d9ec85dd6ddb45fceceaeb37a1)
                {
                    strMessageHead = "  INFO :: Converted data contains only first 25 messages of each folder, due to evaluation limits";
                    DialogResult result1 = MainWindow.TopMostMessageBox.Show(strMessageHead, c10144d5eb1eb562b4d3d46302256a06d);
                }
                if (Directory.Exists(strDestinationPath))
                {
                    Process myProcess = Process.Start("explorer.exe", strDestinationPath);
                }
            }
            catch(Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        public void ReadFolderStructure(int iSavingType, MboxrdStorageReader objMStorageReader, FolderInfo folderInfo_Write, string folderPath, string strTreePath, string strCurrentFolder)
        {
            try
            {
                int lastIndex = strTreePath.LastIndexOf('\\');
                
                if(lastIndex != -1)
                {                    
                    string strFolderName = strTreePath.Substring(lastIndex+1);
                    string strLocalFolderName = strFolderName;
                    if (strLocalFolderName.Length > 40)
                    {
                        strLocalFolderName = strLocalFolderName.Remove(0, strLocalFolderName.Length - 40);
                        strLocalFolderName = "..." + strLocalFolderName;                       
                    }
                    ca8b6aab99d411abe71c17f266720a392 = strLocalFolderName;
                }

                MailMessage msg = objMStorageReader.ReadNextMessage();
                int msgCount = 0;
                while (msg != null)
                {
                    try
                    {
                        if (c1edf737c7a440b329c93b1757ec2492b)
                            break;
                        if (c6fba28d9ec85dd6ddb45fceceaeb37a1 && msgCount >= 25)
                            break;

                        msgCount++;
                        genProgress(msgCount);
                        MapiMessage mMapiMsg = MapiMessage.FromMailMessage(msg);
                        MailMessage mailMessage = msg;

                        if (iSavingType == 1)
                        {
                            #region Write data to folder
                            string strMailFileName = folderPath + @"\" + msgCount + @".eml";
                            SaveMessageToFile(mailMessage, mMapiMsg, strMailFileName, folderPath);
                            #endregion
                        }                                
                    }
                    catch
                    {
                    }                   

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
    }
}
