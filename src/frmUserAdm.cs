// TEMPORARY skeleton so that the build compiles; replaced by the real form.
using System;
using System.Data;
using System.Windows.Forms;

namespace AlmeNia
{
    public class frmUserAdm : Form
    {
        internal int userSelected, nUsers;
        internal Button btnUpdate = new Button(), btnDelete = new Button();
        internal TextBox txtLLnnnn = new TextBox(), txtName = new TextBox();
        internal string userName, userNameOld;
        internal ComboBox cmbUserK = new ComboBox();
        public frmUserAdm() { Name = "frmUserAdm"; }
    }
}
