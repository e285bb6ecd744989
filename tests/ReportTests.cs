using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DATAVISUALIZATIONClass;
using Xunit;

namespace AlmeNia.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// One finished process of product "Detergent A", lot L-0421, with two measured steps
        /// </summary>
        const string measuredProcess =
            "INSERT INTO t_Couples (AlmeNia, QCR) VALUES ('AlmeNia-01', 'QCR-7731');" +
            "INSERT INTO t_ProcessTemplate (ProductName, LastUserMod, LastDateMod, Steps) VALUES ('Detergent A', 1, 1700000000, 2);" +
            "INSERT INTO t_StepTemplate (TemplateId, CoupleId, StepName, StepNumber, tf) VALUES (1, 1, 'Prewash', 1, 180), (1, 1, 'Main wash', 2, 180);" +
            "INSERT INTO t_Process (UserRef, TemplateId, Lot, ProcessStart, ProcessEnd, isProcessEnd) VALUES (1, 1, 'L-0421', 1700000000, 1700003600, 1);" +
            "INSERT INTO t_Steps (ProcessId, TemplateStepId, t50, P, tf, isTemplate, isEnd, Vini, Vfinal, Regression, t99) " +
            "VALUES (1, 1, 61.3, 3.05, 180, 1, 1, 1200, 300, 0.9931, 150), (1, 2, 92.7, 2.48, 180, 1, 1, 1150, 350, 0.9874, 170);";

        static void raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        /// <summary>
        /// Runs the action and returns the exception a window's event handler threw in it, if any
        /// </summary>
        static Exception handlerException(Action action)
        {
            Exception error = null;
            ThreadExceptionEventHandler handler = (s, e) => error = e.Exception;
            Application.ThreadException += handler;
            action();
            Application.DoEvents();
            Application.ThreadException -= handler;
            return error;
        }

        /// <summary>
        /// Logs in, opens Retrieve Data from its menu item and clicks the process's product cell
        /// </summary>
        static frmProcesses retrieveDataWithTheProcessSelected(out ParentForm parent)
        {
            TestDatabase.recreate();
            TestDatabase.execute(measuredProcess);
            parent = new ParentForm();
            parent.Show();
            LoginTests.login(parent, "admin", "admin");
            parent.getOpenProcess.PerformClick();
            frmProcesses form = (frmProcesses)parent.MdiChildren.Single(f => f.Name == "frmProcesses");
            DataGridView grid = form.GridGenData;
            grid.CurrentCell = grid[Properties.Resources.ColumnProduct, 0];
            System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(grid.CurrentCell.ColumnIndex, 0, false);
            raise(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + 5, 0));
            return form;
        }

        [Fact]
        public void RetrieveDataPrintWritesTheProductLotAndEachStepT50()
        {
            ParentForm parent;
            frmProcesses form = retrieveDataWithTheProcessSelected(out parent);
            string report = Application.StartupPath + "\\AlmeniaReport.html";
            File.Delete(report);

            ((IDataVisualizationActions)form).btnPrintData_Click(null, EventArgs.Empty);

            string html = File.ReadAllText(report);
            Assert.Contains(parent.MdiChildren, f => f.Name == "FrmReportMultiSelection");
            Assert.Contains("<td> Detergent A</td><td> L-0421</td>", html);
            Assert.Contains("<td>61.3</td>", html);
            Assert.Contains("<td>92.7</td>", html);
            Assert.Contains("plot.jpeg", html);
        }

        [Fact]
        public void PrintingAgainReplacesTheReportWindow()
        {
            ParentForm parent;
            frmProcesses form = retrieveDataWithTheProcessSelected(out parent);
            IDataVisualizationActions actions = form;
            actions.btnPrintData_Click(null, EventArgs.Empty);
            Assert.Null(handlerException(() => actions.btnPrintData_Click(null, EventArgs.Empty)));
            Assert.Single(parent.MdiChildren, f => f.Name == "FrmReportMultiSelection");
        }

        [Fact]
        public void StepT50ClickInRetrieveDataAndGoToMultiselectionWork()
        {
            ParentForm parent;
            frmProcesses form = retrieveDataWithTheProcessSelected(out parent);
            form.gridParams.CurrentCell = form.gridParams[7, 0];
            raise(form.gridParams, "OnCellContentClick", new DataGridViewCellEventArgs(7, 0));

            Assert.Null(handlerException(() => ((IDataVisualizationActions)form).btnGoToMultiselection_Click(null, EventArgs.Empty)));
            Assert.Contains(parent.MdiChildren, f => f.Name == "frmCurveMultiSelection");
        }
    }
}
