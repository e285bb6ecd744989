/*
 * Windows form that shows the audit lines logged between two chosen days. The MDI parent, taken on
 * Load, supplies the database. The View button turns the two picked days into second counts and
 * shows the text that the database returns for that range.
 */
using System;
using System.Windows.Forms;

namespace AlmeNia
{
    public class frmAudit : Form
    {
        #region Properties

        ParentForm parent;

        private Label lblFrom;
        private Label lblTo;
        internal DateTimePicker dtpFrom;
        internal DateTimePicker dtpTo;
        internal Button btnView;
        internal TextBox txtAudit;

        #endregion Properties

        public frmAudit()
        {
            InitializeComponent();
        }

        private void frmAudit_Load(object sender, EventArgs e)
        {
            this.parent = (ParentForm)this.MdiParent;
        }

        /// <summary>
        /// To show the audit entries from the first day to the end of the last one
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void btnView_Click(object sender, EventArgs e)
        {
            // Local time taken as seconds since 1970, as DateTimeToTimeStamp writes DateLog
            int from = (int)parent.getDataBase.DateTimeToTimeStamp(dtpFrom.Value.Date);
            // Midnight after the last day, minus one second, includes the whole last day; picking
            // the same day in both boxes gives its midnight up to midnight plus 86399.
            int to = (int)parent.getDataBase.DateTimeToTimeStamp(dtpTo.Value.Date.AddDays(1)) - 1;
            // The lines come back separated by \n alone, and the multiline text box breaks lines
            // only on Environment.NewLine.
            txtAudit.Text = parent.getDataBase.getAuditBetweenDates(from, to).Replace("\n", Environment.NewLine);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblFrom = new System.Windows.Forms.Label();
            this.lblTo = new System.Windows.Forms.Label();
            this.dtpFrom = new System.Windows.Forms.DateTimePicker();
            this.dtpTo = new System.Windows.Forms.DateTimePicker();
            this.btnView = new System.Windows.Forms.Button();
            this.txtAudit = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblFrom
            // 
            this.lblFrom.AutoSize = true;
            this.lblFrom.Location = new System.Drawing.Point(12, 15);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Text = "From";
            // 
            // dtpFrom
            // 
            this.dtpFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpFrom.Location = new System.Drawing.Point(55, 12);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.Size = new System.Drawing.Size(110, 20);
            this.dtpFrom.TabIndex = 0;
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Location = new System.Drawing.Point(180, 15);
            this.lblTo.Name = "lblTo";
            this.lblTo.Text = "To";
            // 
            // dtpTo
            // 
            this.dtpTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpTo.Location = new System.Drawing.Point(210, 12);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.Size = new System.Drawing.Size(110, 20);
            this.dtpTo.TabIndex = 1;
            // 
            // btnView
            // 
            this.btnView.Location = new System.Drawing.Point(335, 10);
            this.btnView.Name = "btnView";
            this.btnView.Size = new System.Drawing.Size(75, 23);
            this.btnView.TabIndex = 2;
            this.btnView.Text = "View";
            this.btnView.Click += new System.EventHandler(this.btnView_Click);
            // 
            // txtAudit
            // 
            this.txtAudit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAudit.Location = new System.Drawing.Point(12, 45);
            this.txtAudit.Multiline = true;
            this.txtAudit.Name = "txtAudit";
            this.txtAudit.ReadOnly = true;
            this.txtAudit.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtAudit.Size = new System.Drawing.Size(576, 343);
            this.txtAudit.TabIndex = 3;
            this.txtAudit.WordWrap = false;
            // 
            // frmAudit
            // 
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.lblFrom);
            this.Controls.Add(this.dtpFrom);
            this.Controls.Add(this.lblTo);
            this.Controls.Add(this.dtpTo);
            this.Controls.Add(this.btnView);
            this.Controls.Add(this.txtAudit);
            this.Name = "frmAudit";
            this.Text = "Audit Trail";
            this.Load += new System.EventHandler(this.frmAudit_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
