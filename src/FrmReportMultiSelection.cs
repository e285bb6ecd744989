using System;
using System.Windows.Forms;

namespace AlmeNia
{
    /// <summary>
    /// Report window opened by Print: it builds AlmeniaReport.html for the calling form through
    /// conceppgReport and shows it in a web browser.
    /// </summary>
    public class FrmReportMultiSelection : Form
    {
        /// <summary>
        /// Name of the MDI child that asks for the report; it selects the tables and style sheet.
        /// </summary>
        public string caller;
        conceppgReport report;
        internal System.Windows.Forms.WebBrowser webBrowserReport;

        public FrmReportMultiSelection()
        {
            InitializeComponent();
            caller = "";
        }

        private void FrmReportMultiSelection_Load(object sender, EventArgs e)
        {
            report = new conceppgReport();
            report.setOwner((ParentForm)this.MdiParent);
            report.myCaller = caller;
            report.createHTMLDocument();
            // The browser is made here, not in InitializeComponent: under Mono, disposing a
            // WebBrowser makes Navigate throw in those made before, and openForm disposes the
            // previous report window after this one is made.
            this.webBrowserReport = new System.Windows.Forms.WebBrowser();
            this.webBrowserReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(this.webBrowserReport);
            this.webBrowserReport.Navigate(report.getHtmlFullPath);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FrmReportMultiSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Name = "FrmReportMultiSelection";
            this.Text = "Report";
            this.Load += new System.EventHandler(this.FrmReportMultiSelection_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
