// TEMPORARY skeleton so that the build compiles; replaced by the real form.
using System;
using System.Data;
using System.Windows.Forms;

namespace AlmeNia
{
    public class ProcessForm : Form
    {
        internal bool isWaittingForStartMeasure;
        public ProcessForm() { Name = "ProcessForm"; }
        internal void fillActiveLots(bool b) { }
        internal DataTable getTableSummarySource() { return null; }
        internal DataTable getTableHeaderSource() { return null; }
    }
}
