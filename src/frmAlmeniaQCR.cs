// TEMPORARY skeleton so that the build compiles; replaced by the real form.
using System;
using System.Data;
using System.Windows.Forms;

namespace AlmeNia
{
    public class frmAlmeniaQCR : Form
    {
        internal int refcouple;
        internal Button btnUpdate = new Button(), btnAdd = new Button();
        internal TextBox txtLLnnnn = new TextBox(), txtName = new TextBox();
        internal string oldAlmenia;
        public frmAlmeniaQCR() { Name = "frmAlmeniaQCR"; }
    }
}
