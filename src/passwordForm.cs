/*
 * A login dialog opened as an MDI child of a ParentForm, which it reads as its MdiParent when it
 * loads. OK, or Enter, checks the name and password through the parent's database object. On
 * success it stores the user's ref, name and admin flag in the parent's parameters, shows the
 * menus, relabels the strip item "Logout", writes an audit entry and closes. A failed check shows
 * a message and leaves the dialog open, while Cancel or Escape just closes it.
 */
using System;
using System.Windows.Forms;

namespace AlmeNia
{
    public class passwordForm : Form
    {
        #region Properties

        ParentForm parent;

        private Label lblUserName;
        private Label lblPassword;
        internal TextBox UsernameTextBox;
        internal TextBox PasswordTextBox;
        internal Button btnOK;
        internal Button btnCancel;

        #endregion Properties

        public passwordForm()
        {
            InitializeComponent();
        }

        private void passwordForm_Load(object sender, EventArgs e)
        {
            // btnOK_Click reaches every menu, parameter and database call through this field, so
            // the form must be shown with MdiParent set to a ParentForm.
            this.parent = (ParentForm)this.MdiParent;
        }

        /// <summary>
        /// To verify the user and, if right, to show the menus as Logout hides them
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void btnOK_Click(object sender, EventArgs e)
        {
            int userRef = 0;
            bool isAdm = false;
            // Blank fields are turned away before any database call is made.
            if (UsernameTextBox.Text == "" || PasswordTextBox.Text == "")
            {
                MessageBox.Show(Properties.Resources.ErrorUserPass, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (parent.getDataBase.verifyLogin(UsernameTextBox.Text, PasswordTextBox.Text, ref userRef, ref isAdm))
            {
                parent.getParameters.getSetUserRef = userRef;
                parent.getParameters.getSetUserName = UsernameTextBox.Text;
                parent.getParameters.getSetIsUserAdm = isAdm;
                parent.getSetUserType = isAdm ? 0 : 1;  //As the users kind combo: 0 administrator, 1 regular
                parent.getFileMenuItems[0].Visible = true;
                parent.getFileMenuItems[1].Visible = true;
                parent.getMenuProcess[0].Visible = true;
                // The user-administration item is shown only for administrators, and the items
                // above for every user.
                parent.getUserAdm.Visible = isAdm;
                parent.getStripMenuItem.Text = "Logout";
                parent.getDataBase.addAudit("Login: " + UsernameTextBox.Text, userRef);
                this.Close();
            }
            else
            {
                MessageBox.Show(Properties.Resources.WrongPassUser, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.UsernameTextBox = new System.Windows.Forms.TextBox();
            this.PasswordTextBox = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(12, 15);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Text = "User name";
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(12, 45);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = "Password";
            // 
            // UsernameTextBox
            // 
            this.UsernameTextBox.Location = new System.Drawing.Point(90, 12);
            this.UsernameTextBox.Name = "UsernameTextBox";
            this.UsernameTextBox.Size = new System.Drawing.Size(170, 20);
            this.UsernameTextBox.TabIndex = 0;
            // 
            // PasswordTextBox
            // 
            this.PasswordTextBox.Location = new System.Drawing.Point(90, 42);
            this.PasswordTextBox.Name = "PasswordTextBox";
            this.PasswordTextBox.PasswordChar = '*';
            this.PasswordTextBox.Size = new System.Drawing.Size(170, 20);
            this.PasswordTextBox.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(104, 75);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(185, 75);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // passwordForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(274, 110);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.UsernameTextBox);
            this.Controls.Add(this.PasswordTextBox);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "passwordForm";
            this.Text = "Login";
            this.Load += new System.EventHandler(this.passwordForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
