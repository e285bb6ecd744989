/*
 * Tests the user administration window. AdmForms rebuilds the database and opens a form in a shown
 * ParentForm marked as user 1 with administrator rights, without a login. Its clickRow selects a
 * user the way a grid click does, through the form's gridFiller handler. Each test fills the name,
 * password and kind, calls the window's button handlers directly while TestDialogs answers, and
 * then uses verifyLogin to check whether the credentials log in and with which rights. The cases
 * are add, change and delete, promotion to administrator, a blank field, and protection of the
 * last administrator.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace AlmeNia.Tests
{
    /// <summary>
    /// Opens an administration form in a ParentForm logged in as the seeded administrator, answers
    /// the program's message boxes and clicks grid rows as the user would.
    /// </summary>
    internal static class AdmForms
    {
        internal static ParentForm open(Form form)
        {
            TestDatabase.recreate();
            ParentForm parent = new ParentForm();
            // The user reference and the administrator flag are set directly, so the form opens as
            // the seeded administrator would see it.
            parent.getParameters.getSetUserRef = 1;
            parent.getParameters.getSetIsUserAdm = true;
            parent.Show();
            parent.openForm(form);
            return parent;
        }

        /// <summary>
        /// Makes the row whose column 1 holds the text current and raises the grid's MouseUp in
        /// the form's dataGrid, as a click on it does.
        /// </summary>
        internal static void clickRow(Form form, DataGridView grid, string text)
        {
            // There is no break, so if several rows match, the last one becomes current. If none
            // matches, the current cell is left as it was. Every row's column 1 must hold a value
            // for ToString.
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (row.Cells[1].Value.ToString() == text)
                    grid.CurrentCell = row.Cells[1];
            }
            // The form's private gridFiller, a dataGrid, owns the MouseUp handler. It is invoked
            // with the grid as sender and null event arguments.
            object filler = form.GetType().GetField("gridFiller", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            typeof(dataGrid).GetMethod("GridGenData_MouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(filler, new object[] { grid, null });
        }
    }

    public class UserAdmTests
    {
        /// <summary>
        /// The form is created by the field initializer, so it already exists when the constructor
        /// hands it to AdmForms.open.
        /// </summary>
        frmUserAdm form = new frmUserAdm();
        ParentForm parent;

        public UserAdmTests()
        {
            parent = AdmForms.open(form);
        }

        bool logsIn(string user, string password, bool admin = false)
        {
            int userRef = 0;
            // isAdm starts as the opposite of the expected rights, so a login that leaves it
            // unchanged cannot pass. For example, logsIn("ana", "pw1") starts isAdm at true and
            // needs verifyLogin to set it to false.
            bool isAdm = !admin;
            return parent.getDataBase.verifyLogin(user, password, ref userRef, ref isAdm) && isAdm == admin;
        }

        void fill(string user, string password, int kind)
        {
            form.txtUserName.Text = user;
            form.txtPassword.Text = password;
            // Kind index 1 gives a regular user and index 0 an administrator, as the logins
            // checked below show.
            form.cmbUserK.SelectedIndex = kind;
        }

        [Fact]
        public void userAddedChangedAndDeletedLogsInAccordingly()
        {
            fill("ana", "pw1", 1);
            // Single requires exactly one message box for the addition.
            Assert.Single(TestDialogs.answering(() => form.btnNew_Click(null, null)));
            Assert.True(logsIn("ana", "pw1"));

            AdmForms.clickRow(form, form.GridUsers, "ana");
            Assert.True(form.btnUpdate.Enabled && form.btnDelete.Enabled);
            fill("bea", "pw2", 1);
            Assert.Single(TestDialogs.answering(() => form.btnUpdate_Click(null, null)));
            Assert.True(logsIn("bea", "pw2"));
            Assert.False(logsIn("ana", "pw1"));

            AdmForms.clickRow(form, form.GridUsers, "bea");
            Assert.Single(TestDialogs.answering(() => form.btnDelete_Click(null, null)));
            Assert.False(logsIn("bea", "pw2"));
            // Only the seeded administrator is left, and with no row selected, Update and Delete
            // are disabled.
            Assert.Equal(1, form.nUsers);
            Assert.False(form.btnUpdate.Enabled || form.btnDelete.Enabled);
            // The three actions made as user 1, adding, changing and deleting, leave three log
            // rows.
            Assert.Equal(3, parent.getDataBase.countRows("LogId", "t_Logs WHERE UserId = 1"));
        }

        [Fact]
        public void userMadeAdministratorKeepingNameAndPassword()
        {
            fill("ana", "pw1", 1);
            TestDialogs.answering(() => form.btnNew_Click(null, null));

            AdmForms.clickRow(form, form.GridUsers, "ana");
            form.cmbUserK.SelectedIndex = 0;
            // The confirmation text ends with the user's name in parentheses. Promotion keeps the
            // password, so "pw1" now logs in with administrator rights.
            Assert.Equal(new[] { Properties.Resources.QuestionUserBeModified + "(ana)" }, TestDialogs.answering(() => form.btnUpdate_Click(null, null)));
            Assert.True(logsIn("ana", "pw1", true));
        }

        [Fact]
        public void emptyFieldIsRefused()
        {
            // A password of a single space counts as empty, so MandatoryFiels is shown and t_User
            // keeps only its seeded row.
            fill("carl", " ", 1);
            Assert.Equal(new[] { Properties.Resources.MandatoryFiels }, TestDialogs.answering(() => form.btnNew_Click(null, null)));
            Assert.Equal(1, parent.getDataBase.countRows("UserRef", "t_User"));
        }

        [Fact]
        public void lastActiveAdministratorIsNeitherDeletedNorMadeRegular()
        {
            // A second administrator can be deleted; once deleted it no longer counts.
            fill("boss", "pw", 0);
            TestDialogs.answering(() => form.btnNew_Click(null, null));
            AdmForms.clickRow(form, form.GridUsers, "boss");
            TestDialogs.answering(() => form.btnDelete_Click(null, null));
            // Once deleted, "boss" no longer logs in, so "admin" is again the only administrator.
            Assert.False(logsIn("boss", "pw", true));

            AdmForms.clickRow(form, form.GridUsers, "admin");
            form.cmbUserK.SelectedIndex = 1;
            // Both making "admin" regular and deleting it are tried inside one answering call.
            // Each must show LastAdmUser, and "admin" must still log in with administrator rights.
            List<string> texts = TestDialogs.answering(() => { form.btnUpdate_Click(null, null); form.btnDelete_Click(null, null); });
            Assert.Equal(new[] { Properties.Resources.LastAdmUser, Properties.Resources.LastAdmUser }, texts);
            Assert.True(logsIn("admin", "admin", true));
        }
    }
}
