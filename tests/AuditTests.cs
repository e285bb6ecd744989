/*
 * Logs in and out as the administrator on a freshly recreated database, then opens the audit form
 * and checks that both events appear in its text for the dates the form opens with, and that none
 * are found once the range is moved to yesterday.
 */
using System;
using System.Linq;
using Xunit;

namespace AlmeNia.Tests
{
    public class AuditTests
    {
        [Fact]
        public void LoginAndLogoutAreListedForTodayOnly()
        {
            TestDatabase.recreate();
            ParentForm parent = new ParentForm();
            parent.Show();
            LoginTests.login(parent, "admin", "admin");
            parent.getStripMenuItem.PerformClick();  //Logout
            frmAudit audit = new frmAudit();
            parent.openForm(audit);

            audit.btnView.PerformClick();
            Assert.Contains("\tadmin\tLogin: admin", audit.txtAudit.Text);
            Assert.Contains("\tadmin\tLogout: admin", audit.txtAudit.Text);

            // Both pickers are set to yesterday, which leaves today's login and logout outside the
            // range.
            audit.dtpFrom.Value = audit.dtpTo.Value = DateTime.Today.AddDays(-1);
            audit.btnView.PerformClick();
            Assert.StartsWith("No entries found", audit.txtAudit.Text);
        }
    }
}
