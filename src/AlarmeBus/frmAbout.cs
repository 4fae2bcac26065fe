/*
 * Shows an About dialog with the product name and a version string derived from
 * Application.ProductVersion, two 48-pixel icons, and a link that is opened through the shell.
 * frmBus shows it modally with itself as owner, and picIcon_Paint relies on that owner to get the
 * icon it draws.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TaldaRex.AlarmeBus.Properties;

namespace TaldaRex.AlarmeBus
{
    public class frmAbout : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        public frmAbout()
        {
            InitializeComponent();

            // The title gets the short version (for example "1.2"), while the label gets the long
            // one.
            this.Text += Application.ProductName + " " + getVersion(true);
            lblApplication.Text = Application.ProductName + "     " + getVersion(false);
        }

        private void cmdOK_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void picIcon_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Owner is set by ShowDialog(this) in frmBus; the owner's icon is redrawn at 48×48 on
            // each paint.
            g.DrawIcon(new Icon(Owner.Icon, 48, 48), 0, 0);
        }

        private void picDS_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.DrawIcon(new Icon(Icon, 48, 48), 0, 0);
        }

        private void lnkTaldaRex_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("http://www.studio-exemple.example");
            // Shell execution lets the system's default handler open the address.
            psi.UseShellExecute = true;
            psi.Verb = "open";
            System.Diagnostics.Process.Start(psi);
        }

        #region Code fourni avec le Designer

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.LinkLabel lnkTaldaRex;
            System.Windows.Forms.Button cmdOK;
            System.Windows.Forms.Label lblAuthor;
            System.Windows.Forms.PictureBox picIcon;
            System.Windows.Forms.PictureBox picDS;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAbout));
            lnkTaldaRex = new System.Windows.Forms.LinkLabel();
            cmdOK = new System.Windows.Forms.Button();
            lblAuthor = new System.Windows.Forms.Label();
            this.lblApplication = new System.Windows.Forms.Label();
            picIcon = new System.Windows.Forms.PictureBox();
            picDS = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(picIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(picDS)).BeginInit();
            this.SuspendLayout();
            // 
            // lnkTaldaRex
            // 
            lnkTaldaRex.FlatStyle = System.Windows.Forms.FlatStyle.System;
            lnkTaldaRex.LinkColor = System.Drawing.Color.Blue;
            lnkTaldaRex.Location = new System.Drawing.Point(88, 40);
            lnkTaldaRex.Name = "lnkTaldaRex";
            lnkTaldaRex.Size = new System.Drawing.Size(166, 16);
            lnkTaldaRex.TabIndex = 0;
            lnkTaldaRex.TabStop = true;
            lnkTaldaRex.Text = "http://www.studio-exemple.example";
            lnkTaldaRex.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lnkTaldaRex.UseMnemonic = false;
            lnkTaldaRex.VisitedLinkColor = System.Drawing.Color.Blue;
            lnkTaldaRex.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkTaldaRex_LinkClicked);
            // 
            // cmdOK
            // 
            cmdOK.Location = new System.Drawing.Point(136, 64);
            cmdOK.Name = "cmdOK";
            cmdOK.Size = new System.Drawing.Size(80, 24);
            cmdOK.TabIndex = 1;
            cmdOK.Text = "OK";
            cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // lblAuthor
            // 
            lblAuthor.Location = new System.Drawing.Point(88, 24);
            lblAuthor.Name = "lblAuthor";
            lblAuthor.Size = new System.Drawing.Size(144, 16);
            lblAuthor.TabIndex = 2;
            lblAuthor.Text = "Jean Dupont de Studio-Exemple";
            lblAuthor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblApplication
            // 
            this.lblApplication.AutoSize = true;
            this.lblApplication.Location = new System.Drawing.Point(88, 8);
            this.lblApplication.Name = "lblApplication";
            this.lblApplication.Size = new System.Drawing.Size(125, 13);
            this.lblApplication.TabIndex = 3;
            this.lblApplication.Text = "App.Name + App.version";
            // 
            // picIcon
            // 
            picIcon.Location = new System.Drawing.Point(8, 8);
            picIcon.Name = "picIcon";
            picIcon.Size = new System.Drawing.Size(48, 48);
            picIcon.TabIndex = 4;
            picIcon.TabStop = false;
            picIcon.Paint += new System.Windows.Forms.PaintEventHandler(this.picIcon_Paint);
            // 
            // picDS
            // 
            picDS.Location = new System.Drawing.Point(288, 8);
            picDS.Name = "picDS";
            picDS.Size = new System.Drawing.Size(48, 48);
            picDS.TabIndex = 5;
            picDS.TabStop = false;
            picDS.Paint += new System.Windows.Forms.PaintEventHandler(this.picDS_Paint);
            // 
            // frmAbout
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(346, 91);
            this.ControlBox = false;
            this.Controls.Add(picDS);
            this.Controls.Add(picIcon);
            this.Controls.Add(this.lblApplication);
            this.Controls.Add(lblAuthor);
            this.Controls.Add(cmdOK);
            this.Controls.Add(lnkTaldaRex);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmAbout";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "À propos de ";
            ((System.ComponentModel.ISupportInitialize)(picIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(picDS)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Label lblApplication;

        private string getVersion(bool blnShort)
        {
            string[] tabVersion = Application.ProductVersion.Split('.');

            string Version = "";

            if (tabVersion[0].Equals("0"))
                Version = "Bêta ";
            else Version = tabVersion[0] + ".";

            Version += tabVersion[1];
            if (blnShort)
                return Version;

            if (!tabVersion[2].Equals("0"))
                Version += "." + tabVersion[2];

            Version += " (build " + tabVersion[3] + ")";

            return Version;
        }
    }
}
