// TEMPORARY skeleton so that the build compiles; replaced by the real form.
using System;
using System.Data;
using System.Windows.Forms;
using DATAVISUALIZATIONClass;

namespace AlmeNia
{
    public class frmSelectCurve : Form, IDataVisualizationActions
    {
        internal short numberOfSteps;
        internal int coupleRef, curveSelected;
        internal CheckBox chkFreez = new CheckBox();
        internal ParentForm parent;
        internal frmProcessTemplate caller;
        internal DataGridView gridWashCurves = new DataGridView();
        internal ComboBox comboCouples = new ComboBox(), cmbWash = new ComboBox();
        public frmSelectCurve() { Name = "frmSelectCurve"; }
        internal void fillGridAndPlotWithSelection() { }
        internal DataTable getTableSummarySource() { return null; }
        internal DataTable getTableHeaderSource() { return null; }
        public void btnRawData_Click(object sender, EventArgs e) { }
        public void btnNormalizeData_Click(object sender, EventArgs e) { }
        public void btnPrintData_Click(object sender, EventArgs e) { }
        public void btnExportData_Click(object sender, EventArgs e) { }
        public void btnGoToMultiselection_Click(object sender, EventArgs e) { }
        public void checkBoxReferences_CheckedChanged(object sender, EventArgs e) { }
        public void chekBoxFitting_CheckedChanged(object sender, EventArgs e) { }
    }
}
