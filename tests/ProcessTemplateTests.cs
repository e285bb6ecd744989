/*
 * Tests the process template window: creating a two-step template, reopening it and editing a
 * step's tf, picking a sampling period in a grid combo, and refusing a template without a product
 * name. The constructor rebuilds the database with two couples, sets user 1 on a shown ParentForm
 * and opens a fresh window as its MDI child, so each test starts from the same rows. Grid editing
 * is driven the way a user does it: CurrentCell is set, then BeginEdit is called, the editing
 * control is changed and EndEdit is called. TestDialogs answers each message box and returns its
 * text for the assertions. The click helper is also used by the curve-selection tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace AlmeNia.Tests
{
    public class ProcessTemplateTests
    {
        ParentForm parent;
        frmProcessTemplate form;

        public ProcessTemplateTests()
        {
            TestDatabase.recreate();
            // The two couples fill each step's couple combo after its blank entry. Step 2 picks
            // the second couple, which the save stores as CoupleId 2.
            TestDatabase.execute("INSERT INTO t_Couples (AlmeNia, QCR) VALUES ('A1', 'Q1'); INSERT INTO t_Couples (AlmeNia, QCR) VALUES ('B1', 'Q2');");
            parent = new ParentForm();
            // The user reference is set directly instead of logging in, so what the window saves
            // and logs is made as user 1.
            parent.getParameters.getSetUserRef = 1;
            parent.Show();
            form = new frmProcessTemplate();
            parent.openForm(form);
        }

        /// <summary>
        /// Clicks a cell of a grid as the user does: the cell becomes current and the mouse is
        /// released on the grid.
        /// </summary>
        internal static void click(DataGridView grid, int row, string column)
        {
            // The cell is made current before MouseUp is raised. The mouse position passed is
            // fixed at 5,5, so the grid knows which cell was clicked only as its current cell.
            grid.CurrentCell = grid.Rows[row].Cells[column];
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        }

        void writeNewTemplate(string product)
        {
            form.txtName.Text = product;
            // Typing 2 in the steps box gives the grid the two rows that the loop then fills. Rows
            // 0 and 1 must exist before the loop indexes them.
            form.txtSteps.Text = "2";
            for (int i = 0; i < 2; i++)
            {
                form.gridSteps.Rows[i].Cells[Properties.Resources.ColumnWashingName].Value = "Wash " + i;
                // The couple is picked in the cell's combo: entry 0 is blank, then A1, B1.
                form.gridSteps.CurrentCell = form.gridSteps.Rows[i].Cells[Properties.Resources.ColumnCouple];
                // BeginEdit opens the couple cell's combo as the editing control. SelectedIndex i
                // + 1 skips the blank entry, giving A1 for step 1 and B1 for step 2, and EndEdit
                // commits the pick to the cell.
                form.gridSteps.BeginEdit(false);
                ((ComboBox)form.gridSteps.EditingControl).SelectedIndex = i + 1;
                form.gridSteps.EndEdit();
            }
        }

        [Fact]
        public void aTemplateIsCreatedReopenedAndItsStepTfChanged()
        {
            writeNewTemplate("Soap");
            Assert.Equal(new[] { Properties.Resources.QuestionTemplateBeRegister }, TestDialogs.answering(() => form.btnSave.PerformClick()));

            // After the save, the template list holds one row, the new template has two step rows,
            // step 2 references couple 2, and one log line names the product.
            Assert.Equal(1, form.GridTemplates.Rows.Count);
            Assert.Equal(2L, Convert.ToInt64(parent.getDataBase.selection("SELECT Count(*) FROM t_StepTemplate WHERE TemplateId = 1")));
            Assert.Equal(2, parent.getDataBase.selection("SELECT CoupleId FROM t_StepTemplate WHERE StepNumber = 2"));
            Assert.Equal("Template added: Soap", parent.getDataBase.selection("SELECT Message FROM t_Logs"));

            // A reference curve for step 1 opens its tf to editing.
            TestDatabase.execute("INSERT INTO t_Process (UserRef, TemplateId, Lot) VALUES (1, 1, 'L1');" +
                "INSERT INTO t_Steps (ProcessId, TemplateStepId, t50, P, isTemplate) VALUES (1, 1, 20, 2, 1);");
            // Clicking the template again reloads its steps, now that step 1 has a reference
            // curve.
            click(form.GridTemplates, 0, Properties.Resources.ColumnName);
            Assert.Equal(2, form.gridSteps.Rows.Count);
            Assert.Equal("Wash 1", form.gridSteps.Rows[1].Cells[Properties.Resources.ColumnWashingName].Value);

            // "4x" must be refused with WarningOnlyDigits and the cell must stay in edit mode, so
            // the user can correct it to 12 without reselecting the cell.
            form.gridSteps.CurrentCell = form.gridSteps.Rows[0].Cells[Properties.Resources.Columntf];
            form.gridSteps.BeginEdit(true);
            form.gridSteps.EditingControl.Text = "4x";
            Assert.Equal(new[] { Properties.Resources.WarningOnlyDigits }, TestDialogs.answering(() => form.gridSteps.EndEdit()));
            Assert.True(form.gridSteps.IsCurrentCellInEditMode);
            form.gridSteps.EditingControl.Text = "12";
            form.gridSteps.EndEdit();

            // After a reload, the grid shows tf as the float 12 while the table holds 120, ten
            // times the shown value.
            click(form.GridTemplates, 0, Properties.Resources.ColumnName);
            Assert.Equal(12f, form.gridSteps.Rows[0].Cells[Properties.Resources.Columntf].Value);
            Assert.Equal(120, parent.getDataBase.selection("SELECT tf FROM t_StepTemplate WHERE TemplateStepId = 1"));
        }

        [Fact]
        public void aSamplingPeriodPickedInTheGridLetsTheUserMoveOnAndIsSaved()
        {
            writeNewTemplate("Soap");
            // The user picks 100 ms (entry 0) in step 1's combo, then clicks step 2's device.
            form.gridSteps.CurrentCell = form.gridSteps.Rows[0].Cells["samplingRate"];
            form.gridSteps.BeginEdit(false);
            ComboBox combo = (ComboBox)form.gridSteps.EditingControl;
            combo.SelectedIndex = 0;
            // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so that event
            // is raised by reflection, as a user's pick would raise it.
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(combo, new object[] { EventArgs.Empty });
            // Moving to step 2's couple cell must succeed: a current row index of 1 shows that
            // committing the pick did not hold the user on row 0.
            form.gridSteps.CurrentCell = form.gridSteps.Rows[1].Cells[Properties.Resources.ColumnCouple];
            Assert.Equal(1, form.gridSteps.CurrentCell.RowIndex);
            // Entry 0 of the combo is stored in the cell as 100.
            Assert.Equal(100, form.gridSteps.Rows[0].Cells["samplingRate"].Value);

            Assert.Equal(new[] { Properties.Resources.QuestionTemplateBeRegister }, TestDialogs.answering(() => form.btnSave.PerformClick()));
            Assert.Equal(100, parent.getDataBase.selection("SELECT sampleRate FROM t_StepTemplate WHERE StepNumber = 1"));
            // Step 2 was never picked, so it is saved with 200, the value its cell already held.
            Assert.Equal(200, parent.getDataBase.selection("SELECT sampleRate FROM t_StepTemplate WHERE StepNumber = 2"));
        }

        [Fact]
        public void aTemplateWithoutProductNameIsRefused()
        {
            // The steps are filled but the name is empty, so the save must warn
            // MandatoryTemplateFieds and leave t_ProcessTemplate with no rows.
            writeNewTemplate("");
            Assert.Equal(new[] { Properties.Resources.MandatoryTemplateFieds }, TestDialogs.answering(() => form.btnSave.PerformClick()));
            Assert.Equal(0L, Convert.ToInt64(parent.getDataBase.selection("SELECT Count(*) FROM t_ProcessTemplate")));
        }
    }
}
