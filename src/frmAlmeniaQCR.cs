/*
 * Windows form that lists the AlmeNia–QCR couples in a grid and lets the user add a new couple or
 * update the one picked in the grid. On load it takes the MDI parent, which supplies the database,
 * the user parameters and the grid helper, and then fills the grid. An add or an update that the
 * database accepts writes an audit line with the current user reference and refills the grid. Each
 * refill also resets the entry fields and the buttons through the clear handler. refcouple and
 * oldAlmenia hold the selected couple between the row click and the update; refcouple is -1 while
 * nothing is selected.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace AlmeNia
{
    /// <summary>
    /// Couples administration: each couple pairs an AlmeNia model name with a QCR device id. The
    /// grid is filled by dataGrid ("couples administration"), whose row click writes refcouple,
    /// oldAlmenia and the text boxes here, enables btnUpdate and disables btnAdd.
    /// </summary>
    public class frmAlmeniaQCR : Form
    {
        #region Properties

        /// <summary>
        /// Cast from MdiParent on Load and null until then, so every button handler relies on Load
        /// having run inside a ParentForm.
        /// </summary>
        ParentForm parent;
        /// <summary>
        /// The helper from the latest fill is kept so that the next refill can dispose it before it
        /// makes a new one.
        /// </summary>
        dataGrid gridFiller;
        /// <summary>
        /// Key of the couple being edited, which is passed to updateACouple.
        /// </summary>
        internal int refcouple;
        /// <summary>
        /// Model name as it was before the edit; it is used only in the audit text of an update.
        /// </summary>
        internal string oldAlmenia;

        internal System.Windows.Forms.DataGridView GridCouples;
        private System.Windows.Forms.Panel panelFields;
        private System.Windows.Forms.Label lblAlmenia;
        private System.Windows.Forms.Label lblQCR;
        internal System.Windows.Forms.TextBox txtAlmenia;
        internal System.Windows.Forms.TextBox txtQCR;
        internal System.Windows.Forms.Button btnAdd;
        internal System.Windows.Forms.Button btnUpdate;
        internal System.Windows.Forms.Button btnClear;

        #endregion Properties

        #region Default methods

        public frmAlmeniaQCR()
        {
            InitializeComponent();
        }

        private void frmAlmeniaQCR_Load(object sender, EventArgs e)
        {
            // The form must be an MDI child of ParentForm, because this cast and every later
            // database call depend on it.
            this.parent = (ParentForm)this.MdiParent;
            fillCouplesGrid();
        }
        #endregion Default methods

        #region Data Grid fill

        private void fillCouplesGrid()
        {
            // Disposes the helper from the previous fill before a new one replaces it.
            if (gridFiller != null)
            {
                gridFiller.Dispose();
            }
            // Old columns are removed so that setDataGrid can lay out its own; when the grid has
            // no rows, its columns are left as they are.
            if (GridCouples.Rows.Count > 0)
            {
                this.GridCouples.Columns.Clear();
            }
            gridFiller = new dataGrid(parent);
            this.gridFiller.setDataGrid("couples administration", GridCouples);
            // Resets the fields and the buttons after each fill, so a couple that was just added
            // or updated is no longer selected.
            btnClear_Click(null, null);
        }
        #endregion Data Grid fill

        #region button events

        private bool mandatoryFields()
        {
            // Text made only of whitespace counts as empty, but the values passed on later are
            // sent untrimmed.
            if (txtAlmenia.Text.Trim() == "" || txtQCR.Text.Trim() == "")
            {
                MessageBox.Show(Properties.Resources.MandatoryFiels, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        internal void btnAdd_Click(object sender, EventArgs e)
        {
            // The && stops early, so the database is not called when a field is empty, and the
            // audit and refill happen only when addCouple returns true.
            if (mandatoryFields() && parent.getDataBase.addCouple(txtAlmenia.Text, txtQCR.Text))
            {
                parent.getDataBase.addAudit("Couple added: " + txtAlmenia.Text + "-" + txtQCR.Text, parent.getParameters.getSetUserRef);
                fillCouplesGrid();
            }
        }

        internal void btnUpdate_Click(object sender, EventArgs e)
        {
            // btnUpdate starts disabled and the clear handler disables it again, so this normally
            // runs only after a row click has set refcouple.
            if (mandatoryFields() && parent.getDataBase.updateACouple(refcouple, txtAlmenia.Text, txtQCR.Text))
            {
                // Example: changing model A1 with device 7 to A2 logs "Couple modified: A1 ->
                // A2-7".
                parent.getDataBase.addAudit("Couple modified: " + oldAlmenia + " -> " + txtAlmenia.Text + "-" + txtQCR.Text, parent.getParameters.getSetUserRef);
                fillCouplesGrid();
            }
        }

        /// <summary>
        /// A row click disables Add; clearing the selection brings it back.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            // -1 marks that no couple is selected for update.
            refcouple = -1;
            oldAlmenia = "";
            txtAlmenia.Text = "";
            txtQCR.Text = "";
            btnAdd.Enabled = true;
            btnUpdate.Enabled = false;
        }
        #endregion button events

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.GridCouples = new System.Windows.Forms.DataGridView();
            this.panelFields = new System.Windows.Forms.Panel();
            this.lblAlmenia = new System.Windows.Forms.Label();
            this.lblQCR = new System.Windows.Forms.Label();
            this.txtAlmenia = new System.Windows.Forms.TextBox();
            this.txtQCR = new System.Windows.Forms.TextBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.GridCouples)).BeginInit();
            this.panelFields.SuspendLayout();
            this.SuspendLayout();
            // 
            // GridCouples
            // 
            this.GridCouples.AllowUserToAddRows = false;
            this.GridCouples.AllowUserToDeleteRows = false;
            this.GridCouples.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.GridCouples.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GridCouples.Name = "GridCouples";
            this.GridCouples.ReadOnly = true;
            this.GridCouples.TabIndex = 1;
            // 
            // panelFields
            // 
            this.panelFields.Controls.Add(this.lblAlmenia);
            this.panelFields.Controls.Add(this.lblQCR);
            this.panelFields.Controls.Add(this.txtAlmenia);
            this.panelFields.Controls.Add(this.txtQCR);
            this.panelFields.Controls.Add(this.btnAdd);
            this.panelFields.Controls.Add(this.btnUpdate);
            this.panelFields.Controls.Add(this.btnClear);
            this.panelFields.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelFields.Name = "panelFields";
            this.panelFields.Size = new System.Drawing.Size(584, 100);
            this.panelFields.TabIndex = 0;
            // 
            // lblAlmenia
            // 
            this.lblAlmenia.Location = new System.Drawing.Point(12, 12);
            this.lblAlmenia.Name = "lblAlmenia";
            this.lblAlmenia.Size = new System.Drawing.Size(230, 20);
            this.lblAlmenia.Text = Properties.Resources.CouplesQCRModel;
            // 
            // lblQCR
            // 
            this.lblQCR.Location = new System.Drawing.Point(252, 12);
            this.lblQCR.Name = "lblQCR";
            this.lblQCR.Size = new System.Drawing.Size(230, 20);
            this.lblQCR.Text = Properties.Resources.CouplesQCRId;
            // 
            // txtAlmenia
            // 
            this.txtAlmenia.Location = new System.Drawing.Point(12, 35);
            this.txtAlmenia.Name = "txtAlmenia";
            this.txtAlmenia.Size = new System.Drawing.Size(230, 20);
            this.txtAlmenia.TabIndex = 1;
            // 
            // txtQCR
            // 
            this.txtQCR.Location = new System.Drawing.Point(252, 35);
            this.txtQCR.Name = "txtQCR";
            this.txtQCR.Size = new System.Drawing.Size(230, 20);
            this.txtQCR.TabIndex = 2;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(12, 65);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(150, 25);
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnUpdate
            // 
            this.btnUpdate.Enabled = false;
            this.btnUpdate.Location = new System.Drawing.Point(172, 65);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(150, 25);
            this.btnUpdate.TabIndex = 4;
            this.btnUpdate.Text = "Update";
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(332, 65);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(150, 25);
            this.btnClear.TabIndex = 5;
            this.btnClear.Text = Properties.Resources.BtnClear;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // frmAlmeniaQCR
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 400);
            this.Controls.Add(this.GridCouples);
            this.Controls.Add(this.panelFields);
            this.Icon = Properties.Resources.almeniaIconR;
            this.MaximizeBox = false;
            this.Name = "frmAlmeniaQCR";
            this.Text = "Devices";
            this.Load += new System.EventHandler(this.frmAlmeniaQCR_Load);
            ((System.ComponentModel.ISupportInitialize)(this.GridCouples)).EndInit();
            this.panelFields.ResumeLayout(false);
            this.panelFields.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
