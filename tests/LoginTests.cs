/*
 * Exercises login through the parent form's Login/Logout menu item, as a user would. The login
 * helper opens the password form from that item, fills it in and presses OK. menusShown reports
 * whether the process and file menus that a session unlocks are available. One test logs the
 * administrator in and out and checks the user data, the menus and the item's caption at each
 * stage. The other checks the messages for a wrong password and for an empty field, and that a
 * refused login leaves the form open with no user set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace AlmeNia.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// Opens passwordForm in the parent as the Login item does and presses OK with the pair
        /// </summary>
        internal static passwordForm login(ParentForm parent, string user, string password)
        {
            parent.getStripMenuItem.PerformClick();
            // Single throws unless exactly one MDI child is named passwordForm.
            passwordForm form = (passwordForm)parent.MdiChildren.Single(f => f.Name == "passwordForm");
            form.UsernameTextBox.Text = user;
            form.PasswordTextBox.Text = password;
            form.btnOK.PerformClick();
            return form;
        }

        static bool menusShown(ParentForm parent)
        {
            return parent.getMenuProcess[0].Available && parent.getFileMenuItems[0].Available && parent.getFileMenuItems[1].Available;
        }

        [Fact]
        public void AdministratorLogsInAndOut()
        {
            TestDatabase.recreate();
            ParentForm parent = new ParentForm();
            parent.Show();
            passwordForm form = login(parent, "admin", "admin");

            // A successful login closes and disposes the password form.
            Assert.True(form.IsDisposed);
            Assert.Equal("admin", parent.getParameters.getSetUserName);
            Assert.True(parent.getParameters.getSetUserRef > 0 && parent.getParameters.getSetIsUserAdm);
            Assert.True(menusShown(parent) && parent.getUserAdm.Available);
            Assert.Equal("Logout", parent.getStripMenuItem.Text);

            // The same item now logs out: it hides the menus, clears the user reference and turns
            // its text back to Login. A further click opens the password form again.
            parent.getStripMenuItem.PerformClick();
            Assert.False(menusShown(parent) || parent.getUserAdm.Available);
            Assert.Equal(0, parent.getParameters.getSetUserRef);
            Assert.Equal("Login", parent.getStripMenuItem.Text);
            parent.getStripMenuItem.PerformClick();
            Assert.Contains(parent.MdiChildren, f => f.Name == "passwordForm");
        }

        [Fact]
        public void WrongPasswordAndEmptyFieldsAreRefused()
        {
            TestDatabase.recreate();
            ParentForm parent = new ParentForm();
            parent.Show();
            passwordForm form = null;

            // The only text returned is the wrong-password box. The form must stay open for
            // another try.
            Assert.Equal(new[] { Properties.Resources.WrongPassUser }, TestDialogs.answering(() => form = login(parent, "admin", "wrong")));
            Assert.False(form.IsDisposed || menusShown(parent));
            Assert.Equal(0, parent.getParameters.getSetUserRef);
            Assert.Equal("Login", parent.getStripMenuItem.Text);

            // Refused before the database is asked: a query would answer with WrongPassUser
            Assert.Equal(new[] { Properties.Resources.ErrorUserPass }, TestDialogs.answering(() => login(parent, "admin", "")));
        }
    }
}
