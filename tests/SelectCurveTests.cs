/*
 * Tests the curve-selection window opened from a template step. templateWithItsStepClicked
 * rebuilds the database with template "Soap", whose single step "Wash" has tf 200, and adds the
 * caller's processes. It then shows a ParentForm for user 1 and clicks the template and then its
 * step, so the Curves button acts on that step. The first test ticks the include cell of one of
 * two measured curves. It checks that the step becomes a reference with a fitted t50 near the
 * curve's own, shown rounded in the template grid. The second test checks that 101 curves open
 * without a message box and that the included last one gets a plot colour.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace AlmeNia.Tests
{
    public class SelectCurveTests
    {
        /// <summary>
        /// A falling curve of 300 points, 0.1 s apart, from 1000 to 200 with the given t50 and P.
        /// </summary>
        static string curve(int stepId, double t50, double p)
        {
            // The same stepId fills both ProcessId and StepId, which matches when each process was
            // given one step row in the same order. With t50 8 and P 3, the value at x = 8 is 600.
            string sql = "";
            for (int i = 0; i < 300; i++)
            {
                double x = i * 0.1;
                sql += "INSERT INTO t_Value (ProcessId, StepId, xValue, yValue) VALUES (" + stepId + ", " + stepId + ", " + x + ", " +
                       (200 + 800 / (1 + Math.Pow(x / t50, p))) + ");";
            }
            return sql;
        }

        /// <summary>
        /// Lays out a template "Soap" with one step "Wash" and the given processes, opens the
        /// template window and clicks the template and its step
        /// </summary>
        static frmProcessTemplate templateWithItsStepClicked(string processes)
        {
            TestDatabase.recreate();
            TestDatabase.execute("INSERT INTO t_Couples (AlmeNia, QCR) VALUES ('A1', 'Q1');" +
                "INSERT INTO t_ProcessTemplate (ProductName, LastUserMod, Steps) VALUES ('Soap', 1, 1);" +
                "INSERT INTO t_StepTemplate (TemplateId, CoupleId, StepName, StepNumber, tf) VALUES (1, 1, 'Wash', 1, 200);" +
                processes);
            ParentForm parent = new ParentForm();
            parent.getParameters.getSetUserRef = 1;
            parent.Show();
            frmProcessTemplate template = new frmProcessTemplate();
            parent.openForm(template);
            ProcessTemplateTests.click(template.GridTemplates, 0, Properties.Resources.ColumnName);
            ProcessTemplateTests.click(template.gridSteps, 0, Properties.Resources.ColumnWashingName);
            return template;
        }

        [Fact]
        public void tickingACurveAsReferenceUpdatesTheStepReferenceValues()
        {
            // Two lots of the same step: lot L1 has a curve with t50 8 and P 3, and lot L2 has one
            // with t50 12 and P 2.
            frmProcessTemplate template = templateWithItsStepClicked(
                "INSERT INTO t_Process (UserRef, TemplateId, Lot, ProcessStart) VALUES (1, 1, 'L1', 1600000000);" +
                "INSERT INTO t_Process (UserRef, TemplateId, Lot, ProcessStart) VALUES (1, 1, 'L2', 1600100000);" +
                "INSERT INTO t_Steps (ProcessId, TemplateStepId) VALUES (1, 1);" +
                "INSERT INTO t_Steps (ProcessId, TemplateStepId) VALUES (2, 1);" +
                curve(1, 8, 3) + curve(2, 12, 2));
            ParentForm parent = (ParentForm)template.MdiParent;
            template.btnCurves.PerformClick();
            // Array.Find returns null when no such window opened, and the next line would then
            // throw.
            frmSelectCurve form = (frmSelectCurve)Array.Find(parent.MdiChildren, f => f.Name == "frmSelectCurve");
            Assert.Equal(2, form.gridWashCurves.Rows.Count);

            // The user clicks the include cell of the first curve.
            form.gridWashCurves.CurrentCell = form.gridWashCurves.Rows[0].Cells[14];
            // The cell is put in edit mode before its content click is raised, the same state a
            // user's click on the check box would leave.
            form.gridWashCurves.BeginEdit(false);
            TestDialogs.answering(() => typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form.gridWashCurves, new object[] { new DataGridViewCellEventArgs(14, 0) }));

            // Ticking makes step 1 a reference curve. Its fitted t50 must lie between 7 and 9,
            // around the 8 the curve was made with.
            Assert.Equal(true, parent.getDataBase.selection("SELECT isTemplate FROM t_Steps WHERE StepId = 1"));
            double t50 = (double)parent.getDataBase.selection("SELECT t50 FROM t_Steps WHERE StepId = 1");
            Assert.InRange(t50, 7, 9);
            // The template's step row shows that t50 rounded to one decimal, as a float.
            Assert.Equal((float)Math.Round(t50, 1), template.gridSteps.Rows[0].Cells[Properties.Resources.Columnt50].Value);
        }

        [Fact]
        public void aStepWithMoreThanAHundredCurvesGivesEachIncludedOneAPlotColour()
        {
            // 101 lots measured, the last one's curve a reference (included)
            string processes = "";
            // Only lot 101's step is a reference (isTemplate 1); the other 100 are not included.
            for (int i = 1; i <= 101; i++)
                processes += "INSERT INTO t_Process (UserRef, TemplateId, Lot, ProcessStart) VALUES (1, 1, 'L" + i + "', 1600000000);" +
                    "INSERT INTO t_Steps (ProcessId, TemplateStepId, isTemplate) VALUES (" + i + ", 1, " + (i == 101 ? 1 : 0) + ");";
            frmProcessTemplate template = templateWithItsStepClicked(processes);

            // Opening the window with 101 curves must show no message box at all.
            Assert.Empty(TestDialogs.answering(() => template.btnCurves.PerformClick()));
            frmSelectCurve form = (frmSelectCurve)Array.Find(template.MdiParent.MdiChildren, f => f.Name == "frmSelectCurve");
            Assert.Equal(101, form.gridWashCurves.Rows.Count);
            // Column 15 of row index 100, the included curve, must have a plot colour.
            Assert.NotEqual(System.Drawing.Color.Empty, form.gridWashCurves.Rows[100].Cells[15].Style.BackColor);
        }
    }
}
