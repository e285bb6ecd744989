/*
 * Windows form that reads and saves the global sampling rate and trigger level. Load fetches both
 * values through getUpdateProcessParametes called with true and shows them. Save parses the two
 * boxes, writes the values back through the same method called with false, and then asks the
 * parent to reload its process parameters.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace AlmeNia
{
    public class frmProcessParameters : Form
    {
        #region Properties

        ParentForm parent;

        private Label lblSampling;
        private Label lblTrigger;
        internal TextBox txtSampling;
        internal TextBox txtTrigger;
        internal Button btnChange;

        #endregion Properties

        public frmProcessParameters()
        {
            InitializeComponent();
        }

        private void frmProcessParameters_Load(object sender, EventArgs e)
        {
            this.parent = (ParentForm)this.MdiParent;
            // These starting values are passed by ref, so they are what the boxes show unless the
            // read replaces them.
            int rate = 100;
            int level = 30;
            parent.getDataBase.getUpdateProcessParametes(true, ref rate, ref level);
            txtSampling.Text = rate.ToString();
            txtTrigger.Text = level.ToString();
        }

        /// <summary>
        /// To save the global sampling rate and trigger level and to reload them in the parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void btnChange_Click(object sender, EventArgs e)
        {
            int rate;
            int level;
            // NumberStyles.None accepts digits only, with no sign, spaces or group separators, so
            // "-5", " 5" and "1,000" are all refused; nothing is saved unless both boxes parse.
            if (int.TryParse(txtSampling.Text, NumberStyles.None, CultureInfo.InvariantCulture, out rate)
                && int.TryParse(txtTrigger.Text, NumberStyles.None, CultureInfo.InvariantCulture, out level))
            {
                // The values are passed by ref, so rate and level hold whatever this write call
                // leaves in them.
                parent.getDataBase.getUpdateProcessParametes(false, ref rate, ref level);
                // Reloads the parameters held by the parent so that the saved values take effect.
                parent.getProcessParameters();
                MessageBox.Show(Properties.Resources.MMProcessParametersChange, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(Properties.Resources.WarningOnlyDigits, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblSampling = new System.Windows.Forms.Label();
            this.lblTrigger = new System.Windows.Forms.Label();
            this.txtSampling = new System.Windows.Forms.TextBox();
            this.txtTrigger = new System.Windows.Forms.TextBox();
            this.btnChange = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblSampling
            // 
            this.lblSampling.AutoSize = true;
            this.lblSampling.Location = new System.Drawing.Point(12, 15);
            this.lblSampling.Name = "lblSampling";
            this.lblSampling.Text = Properties.Resources.MMProcessParametesSampling;
            // 
            // txtSampling
            // 
            this.txtSampling.Location = new System.Drawing.Point(180, 12);
            this.txtSampling.Name = "txtSampling";
            this.txtSampling.Size = new System.Drawing.Size(80, 20);
            this.txtSampling.TabIndex = 0;
            // 
            // lblTrigger
            // 
            this.lblTrigger.AutoSize = true;
            this.lblTrigger.Location = new System.Drawing.Point(12, 45);
            this.lblTrigger.Name = "lblTrigger";
            this.lblTrigger.Text = Properties.Resources.MMProcessParametesTrigger;
            // 
            // txtTrigger
            // 
            this.txtTrigger.Location = new System.Drawing.Point(180, 42);
            this.txtTrigger.Name = "txtTrigger";
            this.txtTrigger.Size = new System.Drawing.Size(80, 20);
            this.txtTrigger.TabIndex = 1;
            // 
            // btnChange
            // 
            this.btnChange.AutoSize = true;
            this.btnChange.Location = new System.Drawing.Point(180, 75);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(80, 23);
            this.btnChange.TabIndex = 2;
            this.btnChange.Text = "Save";
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // frmProcessParameters
            // 
            this.ClientSize = new System.Drawing.Size(290, 110);
            this.Controls.Add(this.lblSampling);
            this.Controls.Add(this.txtSampling);
            this.Controls.Add(this.lblTrigger);
            this.Controls.Add(this.txtTrigger);
            this.Controls.Add(this.btnChange);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmProcessParameters";
            this.Text = "Process Parameters";
            this.Load += new System.EventHandler(this.frmProcessParameters_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
