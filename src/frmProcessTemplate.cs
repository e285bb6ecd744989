// TEMPORARY skeleton so that the build compiles; replaced by the real form.
using System;
using System.Data;
using System.Windows.Forms;

namespace AlmeNia
{
    public class frmProcessTemplate : Form
    {
        internal int refStepSelected, numStepSelected;
        public frmProcessTemplate() { Name = "frmProcessTemplate"; }
        internal void setTemplateSelectedForm(int row) { }
        internal void recalculateCurveValuesFromCurveTemplateSelectedChanges(DataTable dt) { }
    }
}
