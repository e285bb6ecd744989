/*
 * A Windows Forms child window for user administration. It shows every user in a read-only grid
 * with edit fields above it. The New, Update and Delete handlers first check the input, then call
 * the parent window's database, write an audit entry and refill the grid. Refilling the grid
 * clears the edit state. The database is reached only through `parent`, which is set in `Load`, so
 * the buttons work only after the form is loaded.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace AlmeNia
{
    /// <summary>
    /// Users administration. The grid is filled by dataGrid ("users administration"), whose row
    /// click writes userSelected, userName, userNameOld, the text boxes and cmbUserK here and
    /// enables btnUpdate and btnDelete.
    /// </summary>
    public class frmUserAdm : Form
    {
        #region Properties

        ParentForm parent;
        dataGrid gridFiller;
        internal int userSelected, nUsers;
        internal string userName, userNameOld;

        internal System.Windows.Forms.DataGridView GridUsers;
        private System.Windows.Forms.Panel panelFields;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.Label lblPass;
        private System.Windows.Forms.Label lblUserPriv;
        internal System.Windows.Forms.TextBox txtUserName;
        internal System.Windows.Forms.TextBox txtPassword;
        internal System.Windows.Forms.ComboBox cmbUserK;
        internal System.Windows.Forms.Button btnNew;
        internal System.Windows.Forms.Button btnUpdate;
        internal System.Windows.Forms.Button btnDelete;

        #endregion Properties

        #region Default methods

        public frmUserAdm()
        {
            InitializeComponent();
        }

        private void frmUserAdm_Load(object sender, EventArgs e)
        {
            // The cast throws if the MDI parent is not a `ParentForm`. Every later database and
            // parameter call depends on this field.
            this.parent = (ParentForm)this.MdiParent;
            fillUsersGrid();
        }
        #endregion Default methods

        #region Data Grid fill

        /// <summary>
        /// A new dataGrid starts with no row selected, so the edit controls are cleared and
        /// Update and Delete wait for the next row click.
        /// </summary>
        private void fillUsersGrid()
        {
            // The previous filler is disposed before a new one is bound to the same grid.
            if (gridFiller != null)
            {
                gridFiller.Dispose();
            }
            if (GridUsers.Rows.Count > 0)
            {
                this.GridUsers.Columns.Clear();
            }
            gridFiller = new dataGrid(parent);
            this.gridFiller.setDataGrid("users administration", GridUsers);

            txtUserName.Text = "";
            txtPassword.Text = "";
            // Index 1 is "User" in `cmbUserK`'s item list, so the form resets to the non-admin
            // kind.
            cmbUserK.SelectedIndex = 1;
            userName = "";
            userNameOld = "";
            btnUpdate.Enabled = false;
            btnDelete.Enabled = false;
        }
        #endregion Data Grid fill

        #region button events

        private bool mandatoryFields()
        {
            if (txtUserName.Text.Trim() == "" || txtPassword.Text.Trim() == "")
            {
                MessageBox.Show(Properties.Resources.MandatoryFiels, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// True (after the LastAdmUser warning) when the selected user is an administrator and no
        /// other active administrator exists.
        /// </summary>
        private bool isLastAdm()
        {
            // The filter is built as text, so `userSelected` 7 gives "Ref = 7". This needs the
            // grid's `DataSource` to be a `DataTable` with a `Ref` column.
            DataRow[] rows = ((DataTable)GridUsers.DataSource).Select("Ref = " + userSelected);
            // Column 3 of the selected row must read exactly "Yes" for the user to count as an
            // admin. With one active admin selected, the count is 1, which is below 2, so the call
            // warns and returns true.
            if (rows.Length > 0 && rows[0][3].ToString() == "Yes"
                && parent.getDataBase.countRows("UserRef", "t_User WHERE IsAdm = true AND Active = 1") < 2)
            {
                MessageBox.Show(Properties.Resources.LastAdmUser, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return true;
            }
            return false;
        }

        internal void btnNew_Click(object sender, EventArgs e)
        {
            // Short-circuiting means `addUser` runs only after validation passes. The audit entry
            // and the refresh happen only when `addUser` returns true. The admin flag is true when
            // index 0, "Administrator", is chosen.
            if (mandatoryFields() && parent.getDataBase.addUser(txtUserName.Text, txtPassword.Text, cmbUserK.SelectedIndex == 0))
            {
                parent.getDataBase.addAudit("User added: " + txtUserName.Text, parent.getParameters.getSetUserRef);
                fillUsersGrid();
            }
        }

        internal void btnUpdate_Click(object sender, EventArgs e)
        {
            // The last-admin check runs only when the kind is set to "User", so keeping or
            // granting admin never blocks. For example, demoting the only active admin shows the
            // warning and skips `updateAUser`.
            if (mandatoryFields() && !(cmbUserK.SelectedIndex == 1 && isLastAdm())
                && parent.getDataBase.updateAUser(userSelected, txtUserName.Text, txtPassword.Text, cmbUserK.SelectedIndex == 0))
            {
                // `userNameOld` holds the name taken at row click, so a rename is logged as old ->
                // new.
                parent.getDataBase.addAudit("User modified: " + userNameOld + " -> " + txtUserName.Text, parent.getParameters.getSetUserRef);
                fillUsersGrid();
            }
        }

        internal void btnDelete_Click(object sender, EventArgs e)
        {
            // Delete skips field validation. It also runs the last-admin check whatever the combo
            // shows.
            if (!isLastAdm() && parent.getDataBase.deleteUser(userSelected, userName))
            {
                parent.getDataBase.addAudit("User deleted: " + userName, parent.getParameters.getSetUserRef);
                fillUsersGrid();
            }
        }
        #endregion button events

        #region Windows Form Designer generated code

        /// <summary>
        /// The order of `cmbUserK`'s items sets the index meanings used above: 0 is Administrator
        /// and 1 is User. Update and Delete start disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.GridUsers = new System.Windows.Forms.DataGridView();
            this.panelFields = new System.Windows.Forms.Panel();
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblPass = new System.Windows.Forms.Label();
            this.lblUserPriv = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.cmbUserK = new System.Windows.Forms.ComboBox();
            this.btnNew = new System.Windows.Forms.Button();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.GridUsers)).BeginInit();
            this.panelFields.SuspendLayout();
            this.SuspendLayout();
            // 
            // GridUsers
            // 
            this.GridUsers.AllowUserToAddRows = false;
            this.GridUsers.AllowUserToDeleteRows = false;
            this.GridUsers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.GridUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GridUsers.Name = "GridUsers";
            this.GridUsers.ReadOnly = true;
            this.GridUsers.TabIndex = 1;
            // 
            // panelFields
            // 
            this.panelFields.Controls.Add(this.lblUserName);
            this.panelFields.Controls.Add(this.lblPass);
            this.panelFields.Controls.Add(this.lblUserPriv);
            this.panelFields.Controls.Add(this.txtUserName);
            this.panelFields.Controls.Add(this.txtPassword);
            this.panelFields.Controls.Add(this.cmbUserK);
            this.panelFields.Controls.Add(this.btnNew);
            this.panelFields.Controls.Add(this.btnUpdate);
            this.panelFields.Controls.Add(this.btnDelete);
            this.panelFields.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelFields.Name = "panelFields";
            this.panelFields.Size = new System.Drawing.Size(584, 100);
            this.panelFields.TabIndex = 0;
            // 
            // lblUserName
            // 
            this.lblUserName.Location = new System.Drawing.Point(12, 12);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(150, 20);
            this.lblUserName.Text = Properties.Resources.LblUserName;
            // 
            // lblPass
            // 
            this.lblPass.Location = new System.Drawing.Point(172, 12);
            this.lblPass.Name = "lblPass";
            this.lblPass.Size = new System.Drawing.Size(150, 20);
            this.lblPass.Text = Properties.Resources.ColumnPass;
            // 
            // lblUserPriv
            // 
            this.lblUserPriv.Location = new System.Drawing.Point(332, 12);
            this.lblUserPriv.Name = "lblUserPriv";
            this.lblUserPriv.Size = new System.Drawing.Size(150, 20);
            this.lblUserPriv.Text = Properties.Resources.LblUserPriv;
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(12, 35);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(150, 20);
            this.txtUserName.TabIndex = 1;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(172, 35);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(150, 20);
            this.txtPassword.TabIndex = 2;
            // 
            // cmbUserK
            // 
            this.cmbUserK.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUserK.Items.AddRange(new object[] { "Administrator", "User" });
            this.cmbUserK.Location = new System.Drawing.Point(332, 35);
            this.cmbUserK.Name = "cmbUserK";
            this.cmbUserK.Size = new System.Drawing.Size(150, 21);
            this.cmbUserK.TabIndex = 3;
            // 
            // btnNew
            // 
            this.btnNew.Location = new System.Drawing.Point(12, 65);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(150, 25);
            this.btnNew.TabIndex = 4;
            this.btnNew.Text = Properties.Resources.BtnNewUser;
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnUpdate
            // 
            this.btnUpdate.Enabled = false;
            this.btnUpdate.Location = new System.Drawing.Point(172, 65);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(150, 25);
            this.btnUpdate.TabIndex = 5;
            this.btnUpdate.Text = Properties.Resources.BtnUpdateUser;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Enabled = false;
            this.btnDelete.Location = new System.Drawing.Point(332, 65);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(150, 25);
            this.btnDelete.TabIndex = 6;
            this.btnDelete.Text = Properties.Resources.BtnDelUser;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // frmUserAdm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 400);
            this.Controls.Add(this.GridUsers);
            this.Controls.Add(this.panelFields);
            this.Icon = Properties.Resources.almeniaIconR;
            this.MaximizeBox = false;
            this.Name = "frmUserAdm";
            this.Text = "Users";
            this.Load += new System.EventHandler(this.frmUserAdm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.GridUsers)).EndInit();
            this.panelFields.ResumeLayout(false);
            this.panelFields.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
