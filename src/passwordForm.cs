// TEMPORARY skeleton so that the build compiles; replaced by the real form.
using System;
using System.Data;
using System.Windows.Forms;

namespace AlmeNia
{
    public class passwordForm : Form
    {
        internal TextBox PasswordTextBox = new TextBox();
        internal TextBox UsernameTextBox = new TextBox();
        public passwordForm() { Name = "passwordForm"; }
    }
}
