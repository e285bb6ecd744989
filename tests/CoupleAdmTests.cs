/*
 * Drives the couple administration form directly. xUnit builds a new instance for each test, so
 * the constructor opens a fresh form through AdmForms for every test. The add helper fills the two
 * text boxes and calls the Add handler, and gridCouples reads the grid's table back as AlmeNia/QCR
 * pairs. The tests check that a couple can be added and then changed, and that a duplicate or a
 * blank field is refused with the matching message.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AlmeNia.Tests
{
    public class CoupleAdmTests
    {
        frmAlmeniaQCR form = new frmAlmeniaQCR();
        ParentForm parent;

        public CoupleAdmTests()
        {
            parent = AdmForms.open(form);
        }

        string[] gridCouples()
        {
            // Columns 1 and 2 of the bound table are read as AlmeNia and QCR, so a row holding
            // AlmeNiaT and QCR-1 gives "AlmeNiaT/QCR-1".
            return ((DataTable)form.GridCouples.DataSource).Rows.Cast<DataRow>().Select(r => r[1] + "/" + r[2]).ToArray();
        }

        void add(string almenia, string qcr)
        {
            form.txtAlmenia.Text = almenia;
            form.txtQCR.Text = qcr;
            form.btnAdd_Click(null, null);
        }

        [Fact]
        public void coupleAddedThenChangedShowsInTheGrid()
        {
            TestDialogs.answering(() => add("AlmeNiaT", "QCR-1"));
            Assert.Equal(new[] { "AlmeNiaT/QCR-1" }, gridCouples());

            AdmForms.clickRow(form, form.GridCouples, "AlmeNiaT");
            Assert.True(form.btnUpdate.Enabled && !form.btnAdd.Enabled);
            form.txtQCR.Text = "QCR-2";
            TestDialogs.answering(() => form.btnUpdate_Click(null, null));
            Assert.Equal(new[] { "AlmeNiaT/QCR-2" }, gridCouples());
            // The add and the update are each expected to leave one log row for user 1.
            Assert.Equal(2, parent.getDataBase.countRows("LogId", "t_Logs WHERE UserId = 1"));
        }

        [Fact]
        public void duplicateAndEmptyFieldAreRefused()
        {
            TestDialogs.answering(() => add("AlmeNiaT", "QCR-1"));
            // answering returns the texts of the boxes in the order shown: first the duplicate's
            // warning, then the blank-field message.
            Assert.Equal(new[] { Properties.Resources.WarningCoupleExits, Properties.Resources.MandatoryFiels },
                TestDialogs.answering(() => { add("AlmeNiaT", "QCR-1"); add("AlmeNiaS", ""); }));
            Assert.Equal(new[] { "AlmeNiaT/QCR-1" }, gridCouples());
            Assert.Equal(1, parent.getDataBase.countRows("coupleId", "t_Couples"));
        }
    }
}
