using System.Drawing;
using System.Windows.Forms;

namespace MBOXConverterWizard
{
    partial class MainWindow
    {
        private TextBox txtSourceDirectory;
        private Button btnSourceBrowse;
        private TextBox txtDestinationDirectory;
        private Button btnDestinationBrowse;
        private CheckBox chkOnePSTForAll;
        private Button btnConvert;
        private Button btnStop;
        private Label lblStatus;

        private void InitializeComponent()
        {
            this.txtSourceDirectory = new TextBox { Location = new Point(12, 14), Size = new Size(380, 20), ReadOnly = true };
            this.btnSourceBrowse = new Button { Location = new Point(400, 12), Size = new Size(110, 24), Text = "MBOX folder..." };
            this.txtDestinationDirectory = new TextBox { Location = new Point(12, 46), Size = new Size(380, 20) };
            this.btnDestinationBrowse = new Button { Location = new Point(400, 44), Size = new Size(110, 24), Text = "PST folder..." };
            this.chkOnePSTForAll = new CheckBox { Location = new Point(12, 76), Size = new Size(380, 24), Text = "Create one PST file for all MBOX files" };
            this.btnConvert = new Button { Location = new Point(282, 108), Size = new Size(110, 28), Text = "Convert" };
            this.btnStop = new Button { Location = new Point(400, 108), Size = new Size(110, 28), Text = "Stop" };
            this.lblStatus = new Label { Location = new Point(12, 146), Size = new Size(498, 20), Text = "Choose the MBOX folder and the PST folder, then Convert." };
            this.btnSourceBrowse.Click += new System.EventHandler(this.btnSourceBrowse_Click);
            this.btnDestinationBrowse.Click += new System.EventHandler(this.btnDestinationBrowse_Click);
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            this.SuspendLayout();
            this.ClientSize = new Size(522, 176);
            this.Controls.AddRange(new Control[] { this.txtSourceDirectory, this.btnSourceBrowse, this.txtDestinationDirectory, this.btnDestinationBrowse, this.chkOnePSTForAll, this.btnConvert, this.btnStop, this.lblStatus });
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Text = strCaption;
            this.ResumeLayout(false);
        }
    }
}
