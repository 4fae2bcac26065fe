/*
 * Provides a settings window and a tray icon that count down to a daily bus time and raise balloon
 * alerts. Démarrer copies the picker and spinner values into HeureDuBus, Alerte1 and Alerte2,
 * shows the tray icon, runs one tick directly with null arguments to align the timer to the next
 * whole minute, and then starts the timer. Each tick compares the bus time with now in whole
 * minutes and chooses the balloon title, text and icon. Balloons pop up on their own only at the
 * first-alert minute, throughout the second-alert window, and at the bus minute. Closing only
 * hides the form while the timer runs, unless Quitter has been set from the tray menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace TaldaRex.AlarmeBus
{
    public class frmBus : Form
    {
        /// <summary>
        /// Set only by the Quit menu item; it tells FormClosing to really close instead of hiding.
        /// </summary>
        private bool Quitter = false;

        /// <summary>
        /// Target bus time; its date matters, because a tick treats a different day of year as
        /// tomorrow.
        /// </summary>
        private DateTime HeureDuBus;
        /// <summary>
        /// Alert lead times in whole minutes; the int cast in Enregistrer drops any fraction from
        /// the spinners.
        /// </summary>
        private int Alerte1;
        private int Alerte2;

        public frmBus()
        {
            InitializeComponent();

            // Uses today's date with the configured hour and minute; Enregistrer later uses only
            // the time of day.
            dtHeure.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, Program.Heure, Program.Minutes, 0);

            nupDélai1.Value = Program.Délai1;
            nupDélai2.Value = Program.Délai2;
        }

        private void tmrBus_Tick(object sender, EventArgs e)
        {
            // A null EventArgs marks the direct call from Démarrer. In that case the first
            // interval is the time left in the current minute; for example, at 16:05:42 it is 18 ×
            // 1000 = 18000 ms, so later 60000 ms ticks land near each minute's start.
            if (e == null)
            {
                //Initialisation
                tmrBus.Interval = (60 - DateTime.Now.Second) * 1000;
            }
            else 
            {
                tmrBus.Interval = 60000; 
            }

            // Once HeureDuBus has been moved to tomorrow, each tick only restates the tomorrow
            // message until the calendar day changes. Only DayOfYear is compared.
            if (HeureDuBus.DayOfYear != DateTime.Now.DayOfYear)//Le bus ne passera plus aujourd'hui.
            {
                niBus.BalloonTipTitle = string.Format("Le bus arrivera demain à {0}.", HeureDuBus.ToString("HH'h'mm"));
                niBus.BalloonTipText = string.Format("Le bus ne passera plus aujourd'hui...");
                niBus.BalloonTipIcon = ToolTipIcon.Info;
                return;
            }

            // Minutes from now to the bus, ignoring seconds and date; for example, a 16:18 bus at
            // 16:05 gives 978 − 965 = 13.
            int Delai = HeureDuBus.Hour * 60 + HeureDuBus.Minute - (DateTime.Now.Hour * 60 + DateTime.Now.Minute);

            niBus.BalloonTipTitle = string.Format("Le bus arrive à {0}.", HeureDuBus.ToString("HH'h'mm"));

            if (Delai < 0)                                                                      //Le bus est déjà passé...
            {
                // Rolls the bus to the same time tomorrow and shows that date in the picker; after
                // midnight the day check above lets the countdown resume.
                dtHeure.Value = HeureDuBus = new DateTime(DateTime.Today.AddDays(1).Year, DateTime.Today.AddDays(1).Month, DateTime.Today.AddDays(1).Day, dtHeure.Value.Hour, dtHeure.Value.Minute, 0);
                niBus.BalloonTipTitle = string.Format("Le bus arrivera demain à {0}.", HeureDuBus.ToString("HH'h'mm"));
                niBus.BalloonTipText = string.Format("Le bus ne passera plus aujourd'hui...");
                niBus.BalloonTipIcon = ToolTipIcon.Info;
                return;
            }
            else if (Delai == 0)                                                                //Le bus arrive !
            {
                niBus.BalloonTipText = "C'est l'heure !";
                niBus.BalloonTipIcon = ToolTipIcon.Error;
                // A 59000 ms display, just under the one-minute tick interval.
                niBus.ShowBalloonTip(59000);
                return;
            }
            else if (Delai <= Alerte2)                                                          //Après 2ème alerte ...
            {
                niBus.BalloonTipText = string.Format("Plus que {0} !", TimeParse(Delai));
                niBus.BalloonTipIcon = ToolTipIcon.Error;
                niBus.ShowBalloonTip(59000);
                return;
            }
            else if (Delai <= Alerte1)                                                          //Après 1ère alerte ...
            {
                niBus.BalloonTipText = string.Format("Encore {0} ...", TimeParse(Delai));
                niBus.BalloonTipIcon = ToolTipIcon.Warning;
                // The balloon pops up only at the exact first-alert minute; later minutes in this
                // window just update the text shown on a middle click.
                if (Delai == Alerte1)
                    niBus.ShowBalloonTip(59000);
                return;
            }
            else
            {                                                                                   //Avant 1ère alerte
                niBus.BalloonTipText = string.Format("Encore {0} ...", TimeParse(Delai));
                niBus.BalloonTipIcon = ToolTipIcon.Info;
            }
        }

        /// <summary>
        /// Splits minutes into hours and minutes; for example, 75 gives "1h15", 5 gives "5 minutes"
        /// and 1 gives "1 minute".
        /// </summary>
        private string TimeParse(int Délai)
        {
            int Minutes = Délai % 60;
            int Heures = (Délai - Minutes) / 60;

            if (Heures > 0)//plusieurs heures
                return Heures.ToString() + "h" + Minutes.ToString("00");
            else
                return string.Format("{0} minute{1}", Minutes.ToString(), (Minutes == 1 ? string.Empty : "s"));
        }

        private void frmBus_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While the timer is enabled, a close hides the form and is cancelled. Before Démarrer
            // has run, the timer is off, so closing disposes the form and StartUp ends the
            // application.
            if (Quitter)
            {
                tmrBus.Stop();
                niBus.Visible = false;
            }
            else
            {
                if (tmrBus.Enabled)
                {
                    Hide();
                    e.Cancel = true;
                }
            }
        }

        private void niBus_MouseClick(object sender, MouseEventArgs e)
        {
            // A middle click re-shows the current balloon for 10 seconds.
            if (e.Button == MouseButtons.Middle)
                niBus.ShowBalloonTip(10000);
        }

        private void niBus_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            mnuConfigurer.PerformClick();
        }

        private void mnuConfigurer_Click(object sender, EventArgs e)
        {
            this.Show();
        }

        private void mnuQuitter_Click(object sender, EventArgs e)
        {
            Quitter = true;
            Close();
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            // Shows the settings window so it can own the dialog, then Cancel closes it again,
            // which only hides it if the timer is running.
            mnuConfigurer.PerformClick();

            new frmAbout().ShowDialog(this);

            cmdCancel.PerformClick();
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            // Démarrer must read the controls before Close; Close then only hides the form,
            // because the timer is now enabled.
            WindowsStart();
            Démarrer();
            Close();
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Enregistrer()
        {
            // Keeps only the picker's time of day on today's date, discarding any tomorrow date
            // set by a tick.
            HeureDuBus = DateTime.Today.Add(dtHeure.Value.TimeOfDay);

            Alerte1 = (int)nupDélai1.Value;
            Alerte2 = (int)nupDélai2.Value;
        }

        public void Démarrer()
        {
            Enregistrer();
            
            niBus.Visible = true;

            // The null arguments select the alignment branch in tmrBus_Tick and fill in the
            // balloon text before the first real tick.
            tmrBus_Tick(null, null);

            tmrBus.Start();
        }

        private void WindowsStart()
        {
            if (chkWindowsStart.Checked)
            {
                throw new Exception("The method or operation is not implemented.");
            }

        }

        #region GENERATED SOURCE

        #region Fields and Consructors
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.NotifyIcon niBus;
        private System.Windows.Forms.Timer tmrBus;
        private System.Windows.Forms.ContextMenuStrip mnuBus;
        private System.Windows.Forms.ToolStripMenuItem mnuConfigurer;
        private System.Windows.Forms.DateTimePicker dtHeure;
        private System.Windows.Forms.NumericUpDown nupDélai1;
        private System.Windows.Forms.NumericUpDown nupDélai2;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.CheckBox chkWindowsStart;
        #endregion

        #region Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label lblHeureDuBus;
            System.Windows.Forms.Label lblDélai1;
            System.Windows.Forms.Label lblDélai2;
            System.Windows.Forms.Label lblMinutes1;
            System.Windows.Forms.Label lblMinutes2;
            System.Windows.Forms.ToolStripSeparator Separator1;
            System.Windows.Forms.ToolStripMenuItem mnuAbout;
            System.Windows.Forms.ToolStripSeparator Separator2;
            System.Windows.Forms.ToolStripMenuItem mnuQuitter;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBus));
            this.tmrBus = new System.Windows.Forms.Timer(this.components);
            this.niBus = new System.Windows.Forms.NotifyIcon(this.components);
            this.mnuBus = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuConfigurer = new System.Windows.Forms.ToolStripMenuItem();
            this.dtHeure = new System.Windows.Forms.DateTimePicker();
            this.nupDélai1 = new System.Windows.Forms.NumericUpDown();
            this.nupDélai2 = new System.Windows.Forms.NumericUpDown();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.chkWindowsStart = new System.Windows.Forms.CheckBox();
            lblHeureDuBus = new System.Windows.Forms.Label();
            lblDélai1 = new System.Windows.Forms.Label();
            lblDélai2 = new System.Windows.Forms.Label();
            lblMinutes1 = new System.Windows.Forms.Label();
            lblMinutes2 = new System.Windows.Forms.Label();
            Separator1 = new System.Windows.Forms.ToolStripSeparator();
            mnuAbout = new System.Windows.Forms.ToolStripMenuItem();
            Separator2 = new System.Windows.Forms.ToolStripSeparator();
            mnuQuitter = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuBus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupDélai1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupDélai2)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeureDuBus
            // 
            lblHeureDuBus.AutoSize = true;
            lblHeureDuBus.Location = new System.Drawing.Point(8, 8);
            lblHeureDuBus.Name = "lblHeureDuBus";
            lblHeureDuBus.Size = new System.Drawing.Size(77, 13);
            lblHeureDuBus.TabIndex = 2;
            lblHeureDuBus.Text = "Heure du bus :";
            // 
            // lblDélai1
            // 
            lblDélai1.AutoSize = true;
            lblDélai1.Location = new System.Drawing.Point(8, 32);
            lblDélai1.Name = "lblDélai1";
            lblDélai1.Size = new System.Drawing.Size(125, 13);
            lblDélai1.TabIndex = 3;
            lblDélai1.Text = "Délai pour la 1ère alerte :";
            // 
            // lblDélai2
            // 
            lblDélai2.AutoSize = true;
            lblDélai2.Location = new System.Drawing.Point(8, 56);
            lblDélai2.Name = "lblDélai2";
            lblDélai2.Size = new System.Drawing.Size(130, 13);
            lblDélai2.TabIndex = 4;
            lblDélai2.Text = "Délai pour la 2ème alerte :";
            // 
            // lblMinutes1
            // 
            lblMinutes1.AutoSize = true;
            lblMinutes1.Location = new System.Drawing.Point(184, 32);
            lblMinutes1.Name = "lblMinutes1";
            lblMinutes1.Size = new System.Drawing.Size(46, 13);
            lblMinutes1.TabIndex = 5;
            lblMinutes1.Text = "minutes.";
            // 
            // lblMinutes2
            // 
            lblMinutes2.AutoSize = true;
            lblMinutes2.Location = new System.Drawing.Point(184, 56);
            lblMinutes2.Name = "lblMinutes2";
            lblMinutes2.Size = new System.Drawing.Size(46, 13);
            lblMinutes2.TabIndex = 6;
            lblMinutes2.Text = "minutes.";
            // 
            // Separator1
            // 
            Separator1.Name = "Separator1";
            Separator1.Size = new System.Drawing.Size(116, 6);
            // 
            // mnuAbout
            // 
            mnuAbout.Name = "mnuAbout";
            mnuAbout.Size = new System.Drawing.Size(119, 22);
            mnuAbout.Text = "À propos de...";
            mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
            // 
            // Separator2
            // 
            Separator2.Name = "Separator2";
            Separator2.Size = new System.Drawing.Size(116, 6);
            // 
            // mnuQuitter
            // 
            mnuQuitter.Name = "mnuQuitter";
            mnuQuitter.Size = new System.Drawing.Size(119, 22);
            mnuQuitter.Text = "Quitter";
            mnuQuitter.Click += new System.EventHandler(this.mnuQuitter_Click);
            // 
            // tmrBus
            // 
            this.tmrBus.Interval = 60000;
            this.tmrBus.Tick += new System.EventHandler(this.tmrBus_Tick);
            // 
            // niBus
            // 
            this.niBus.ContextMenuStrip = this.mnuBus;
            this.niBus.Icon = ((System.Drawing.Icon)(resources.GetObject("niBus.Icon")));
			this.niBus.Text = "Alerte bus";
            this.niBus.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.niBus_MouseDoubleClick);
            this.niBus.MouseClick += new System.Windows.Forms.MouseEventHandler(this.niBus_MouseClick);
            // 
            // mnuBus
            // 
            this.mnuBus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuConfigurer,
            Separator1,
            mnuAbout,
            Separator2,
            mnuQuitter});
            this.mnuBus.Name = "mnuBus";
            this.mnuBus.ShowImageMargin = false;
            this.mnuBus.Size = new System.Drawing.Size(120, 82);
            // 
            // mnuConfigurer
            // 
            this.mnuConfigurer.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.mnuConfigurer.Name = "mnuConfigurer";
            this.mnuConfigurer.Size = new System.Drawing.Size(119, 22);
            this.mnuConfigurer.Text = "Configurer";
            this.mnuConfigurer.Click += new System.EventHandler(this.mnuConfigurer_Click);
            // 
            // dtHeure
            // 
            this.dtHeure.CustomFormat = "HH\':\'mm";
            this.dtHeure.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtHeure.Location = new System.Drawing.Point(120, 4);
            this.dtHeure.Name = "dtHeure";
            this.dtHeure.ShowUpDown = true;
            this.dtHeure.Size = new System.Drawing.Size(56, 20);
            this.dtHeure.TabIndex = 1;
            // 
            // nupDélai1
            // 
            this.nupDélai1.Location = new System.Drawing.Point(136, 28);
            this.nupDélai1.Name = "nupDélai1";
            this.nupDélai1.Size = new System.Drawing.Size(40, 20);
            this.nupDélai1.TabIndex = 7;
            // 
            // nupDélai2
            // 
            this.nupDélai2.Location = new System.Drawing.Point(136, 52);
            this.nupDélai2.Name = "nupDélai2";
            this.nupDélai2.Size = new System.Drawing.Size(40, 20);
            this.nupDélai2.TabIndex = 8;
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(72, 104);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(75, 23);
            this.cmdOK.TabIndex = 9;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Location = new System.Drawing.Point(152, 104);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 23);
            this.cmdCancel.TabIndex = 10;
            this.cmdCancel.Text = "Annuler";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // chkWindowsStart
            // 
            this.chkWindowsStart.AutoSize = true;
            this.chkWindowsStart.Enabled = false;
            this.chkWindowsStart.Location = new System.Drawing.Point(8, 80);
            this.chkWindowsStart.Name = "chkWindowsStart";
            this.chkWindowsStart.Size = new System.Drawing.Size(189, 17);
            this.chkWindowsStart.TabIndex = 11;
            this.chkWindowsStart.Text = "Lancer au démarrage de Windows";
            this.chkWindowsStart.UseVisualStyleBackColor = true;
            // 
            // frmBus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(233, 131);
            this.Controls.Add(this.chkWindowsStart);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(lblMinutes2);
            this.Controls.Add(this.nupDélai1);
            this.Controls.Add(this.nupDélai2);
            this.Controls.Add(lblMinutes1);
            this.Controls.Add(lblDélai2);
            this.Controls.Add(lblHeureDuBus);
            this.Controls.Add(this.dtHeure);
            this.Controls.Add(lblDélai1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBus";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Alerte Bus";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmBus_FormClosing);
            this.mnuBus.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nupDélai1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupDélai2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
