/*
 * Tests the print, export and multi-selection paths reached from the Retrieve Data window.
 * retrieveDataWithTheProcessSelected rebuilds the database with one finished process and any extra
 * rows, then logs in as the seeded administrator. It opens Retrieve Data from the parent's menu
 * item and clicks the product cell, so a process is selected before any button is used. The
 * window's actions are called through IDataVisualizationActions. export answers the save dialog
 * from a timer, handlerException captures exceptions thrown inside window event handlers, and
 * addLots picks lots in Curves Multi Selection. The assertions read the written HTML, the exported
 * lines, or the grids' rows and colours.
 */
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

        /// <summary>
        /// The method is looked up on the control's runtime type, so inherited OnXxx methods of
        /// Control or DataGridView are found. If no such method exists, GetMethod returns null and
        /// the Invoke throws.
        /// </summary>
        static void raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        /// <summary>
        /// Runs the action and returns the exception a window's event handler threw in it, if any
        /// </summary>
        static Exception handlerException(Action action)
        {
            // Application.ThreadException receives exceptions left unhandled in Windows Forms
            // event handlers while a handler is attached. DoEvents runs any messages the action
            // queued before the handler is removed, so their handlers still report here. The
            // result is null when nothing threw, and it is the last exception when several did.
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
        static frmProcesses retrieveDataWithTheProcessSelected(out ParentForm parent, string moreRows = "")
        {
            TestDatabase.recreate();
            TestDatabase.execute(measuredProcess + moreRows);
            parent = new ParentForm();
            parent.Show();
            LoginTests.login(parent, "admin", "admin");
            // The menu item is clicked, not the handler called, so opening takes the same route a
            // user's menu choice does.
            parent.getOpenProcess.PerformClick();
            frmProcesses form = (frmProcesses)parent.MdiChildren.Single(f => f.Name == "frmProcesses");
            DataGridView grid = form.GridGenData;
            // The product cell is made current, and MouseUp is raised at 5 pixels inside that
            // cell's displayed rectangle, so the click lands on the cell itself.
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
            // The old report is deleted first, so the read below proves that this print wrote the
            // file.
            File.Delete(report);

            ((IDataVisualizationActions)form).btnPrintData_Click(null, EventArgs.Empty);

            string html = File.ReadAllText(report);
            Assert.Contains(parent.MdiChildren, f => f.Name == "FrmReportMultiSelection");
            // The product and lot share one table row, and each step's t50, 61.3 and 92.7, appears
            // in its own cell.
            Assert.Contains("<td> Detergent A</td><td> L-0421</td>", html);
            Assert.Contains("<td>61.3</td>", html);
            Assert.Contains("<td>92.7</td>", html);
            Assert.Contains("plot.jpeg", html);
        }

        /// <summary>
        /// Clicks Export and saves under the file's name in the file dialog; returns the lines written
        /// </summary>
        static string[] export(Form form, string file)
        {
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // Single requires the form to hold exactly one SaveFileDialog field; that dialog is
            // the one Export shows.
            FileDialog dialog = (FileDialog)form.GetType().GetFields(flags).Single(f => f.FieldType == typeof(SaveFileDialog)).GetValue(form);
            File.Delete(file);
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    // The dialog is modal, and its message loop keeps the timer ticking. Stopping
                    // the timer first makes the tick act only once: it types the path into the
                    // dialog's private name box and presses its private save button.
                    timer.Stop();
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(dialog)).Text = file;
                    ((Button)typeof(FileDialog).GetField("openSaveButton", flags).GetValue(dialog)).PerformClick();
                };
                timer.Start();
                ((IDataVisualizationActions)form).btnExportData_Click(null, EventArgs.Empty);
            }
            // The file is read only after Export returns, by which time the save has been
            // answered.
            return File.ReadAllLines(file);
        }

        /// <summary>
        /// 300 readings of the first step, 0.1 s apart, falling from 1000 to 200 (t50 6 s, P 3)
        /// </summary>
        static string firstStepReadings()
        {
            string sql = "";
            for (int i = 0; i < 300; i++)
                sql += "INSERT INTO t_Value (ProcessId, StepId, xValue, yValue) VALUES (1, 1, " + i * 0.1 + ", " + (200 + 800 / (1 + Math.Pow(i * 0.1 / 6, 3))) + ");";
            return sql;
        }

        /// <summary>
        /// Each smoothed and normalized value of the step stands in its columns of the export, the
        /// last ones too
        /// </summary>
        static void assertSmoothedColumns(StepCurveData step, string[] lines)
        {
            // The lines after the header that starts with labelXaxis are split on tabs: column 2
            // holds smoothed values and column 3 normalized ones. Blank cells are dropped, so a
            // column shorter than the others compares by its values alone. Order and count must
            // match, including the last points.
            string[][] rows = lines.SkipWhile(l => !l.StartsWith(Properties.Resources.labelXaxis)).Skip(1).Select(l => l.Split('\t')).ToArray();
            Assert.NotEmpty(step.getCurveSmoothingValues);
            Assert.Equal(step.getCurveSmoothingValues.Select(p => p.Y.ToString()), rows.Select(r => r[2]).Where(c => c != ""));
            Assert.Equal(step.getCurveNormalizedSmoothingValues.Select(p => p.Y.ToString()), rows.Select(r => r[3]).Where(c => c != ""));
        }

        /// <summary>
        /// Adds in Curves Multi Selection, as the user does, the first step of each of the first
        /// lots of the first product
        /// </summary>
        static void addLots(frmCurveMultiSelection form, int lots)
        {
            // The first product is picked once, then each lot in turn with its first step is
            // picked and Add is pressed. Lot i is the i-th entry of the lot list.
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            Func<string, object> control = name => typeof(frmCurveMultiSelection).GetField(name, flags).GetValue(form);
            ((ListBox)control("checkedLBProducts")).SelectedIndex = 0;
            for (int i = 0; i < lots; i++)
            {
                ((ListBox)control("checkLBLots")).SelectedIndex = i;
                ((ListBox)control("checkLBSteps")).SelectedIndex = 0;
                ((Button)control("btnAdd")).PerformClick();
            }
        }

        [Fact]
        public void ExportWritesEverySmoothedPointOfARunningAverageStep()
        {
            ParentForm parent;
            // A running-data number of 2 for every step template, together with 300 readings for
            // step 1, gives the first step a smoothed curve to export.
            frmProcesses form = retrieveDataWithTheProcessSelected(out parent, "UPDATE t_StepTemplate SET runningDataNumber = 2;" + firstStepReadings());
            string file = Path.Combine(Path.GetTempPath(), "almenia-export.xls");
            // The first step's curve data kept by the parent after the selection is what Retrieve
            // Data's export must match.
            assertSmoothedColumns(parent.getParameters.getStepCurveData[0], export(form, file));

            ((IDataVisualizationActions)form).btnGoToMultiselection_Click(null, EventArgs.Empty);
            frmCurveMultiSelection multiselection = (frmCurveMultiSelection)parent.MdiChildren.Single(f => f.Name == "frmCurveMultiSelection");
            addLots(multiselection, 1);
            // The same check runs on the multi-selection window, using the first step of its first
            // selected entry.
            assertSmoothedColumns(multiselection.selectionList[0].getStepCurveData[0], export(multiselection, file));
        }

        [Fact]
        public void MultiselectionOfMoreThanAHundredCurvesGivesEachAPlotColour()
        {
            // 101 lots of one product, each with a fitted step of 110 readings, enough to be shown
            // without a warning
            TestDatabase.recreate();
            // BEGIN and COMMIT wrap the 101 lots in one transaction. On a fresh database, lot n
            // becomes process n and step n, which the reading rows reference. Each step falls from
            // 900 by 5 per reading, down to 355 at reading 109.
            string sql = "BEGIN;INSERT INTO t_Couples (AlmeNia, QCR) VALUES ('AlmeNia-01', 'QCR-7731');" +
                "INSERT INTO t_ProcessTemplate (ProductName, LastUserMod, LastDateMod, Steps) VALUES ('Detergent A', 1, 1700000000, 1);" +
                "INSERT INTO t_StepTemplate (TemplateId, CoupleId, StepName, StepNumber, tf) VALUES (1, 1, 'Wash', 1, 180);";
            for (int lot = 1; lot <= 101; lot++)
            {
                sql += "INSERT INTO t_Process (UserRef, TemplateId, Lot, ProcessStart, ProcessEnd, isProcessEnd) VALUES (1, 1, 'L-" + lot + "', 1700000000, 1700003600, 1);" +
                    "INSERT INTO t_Steps (ProcessId, TemplateStepId, t50, P, tf, isEnd, Vini, Vfinal, Regression, t99) VALUES (" + lot + ", 1, 1, 2, 180, 1, 900, 200, 0.99, 10);";
                sql += "INSERT INTO t_Value (ProcessId, StepId, xValue, yValue) VALUES " +
                    string.Join(", ", Enumerable.Range(0, 110).Select(i => "(" + lot + ", " + lot + ", " + i * 0.1 + ", " + (900 - i * 5) + ")")) + ";";
            }
            TestDatabase.execute(sql + "COMMIT;");
            ParentForm parent = new ParentForm();
            parent.Show();
            frmCurveMultiSelection form = new frmCurveMultiSelection();
            parent.openForm(form);

            // Any message boxes shown while adding are answered, so the 101 additions do not stop
            // on one.
            TestDialogs.answering(() => addLots(form, 101));

            Assert.Equal(101, form.dataGridCurvesSummary.Rows.Count);
            // Row index 100, the 101st curve, must have a plot colour set.
            Assert.NotEqual(System.Drawing.Color.Empty, form.dataGridCurvesSummary.Rows[100].Cells[Properties.Resources.ColumnPlotColor].Style.BackColor);
        }

        [Fact]
        public void PrintingAgainReplacesTheReportWindow()
        {
            ParentForm parent;
            frmProcesses form = retrieveDataWithTheProcessSelected(out parent);
            IDataVisualizationActions actions = form;
            actions.btnPrintData_Click(null, EventArgs.Empty);
            // The second print must not throw inside an event handler, and afterwards exactly one
            // report window must be open.
            Assert.Null(handlerException(() => actions.btnPrintData_Click(null, EventArgs.Empty)));
            Assert.Single(parent.MdiChildren, f => f.Name == "FrmReportMultiSelection");
        }

        [Fact]
        public void StepT50ClickInRetrieveDataAndGoToMultiselectionWork()
        {
            ParentForm parent;
            frmProcesses form = retrieveDataWithTheProcessSelected(out parent);
            // Column 7 of the first parameter row is made current, and its content click is raised
            // as a user's click would raise it.
            form.gridParams.CurrentCell = form.gridParams[7, 0];
            raise(form.gridParams, "OnCellContentClick", new DataGridViewCellEventArgs(7, 0));

            // Going to multi-selection after that click must not throw in a handler, and it must
            // open Curves Multi Selection.
            Assert.Null(handlerException(() => ((IDataVisualizationActions)form).btnGoToMultiselection_Click(null, EventArgs.Empty)));
            Assert.Contains(parent.MdiChildren, f => f.Name == "frmCurveMultiSelection");
        }
    }
}
