// TEMPORARY skeleton so that the build compiles; replaced by the real form.
using System;
using System.Data;
using System.Windows.Forms;

namespace AlmeNia
{
    public class frmAudit : Form { public frmAudit() { Name = "frmAudit"; } }
}
