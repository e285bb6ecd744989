using System;
using System.Linq;
using System.Reflection;
using Xunit;

namespace AlmeNia.Tests
{
    public class ProcessParametersTests
    {
        static frmProcessParameters open(ParentForm parent)
        {
            typeof(ParentForm).GetMethod("procesParametersToolStripMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(parent, new object[] { null, EventArgs.Empty });
            return (frmProcessParameters)parent.MdiChildren.Single(f => f.Name == "frmProcessParameters");
        }

        [Fact]
        public void SavedValuesAreReadBackByParentForm()
        {
            TestDatabase.recreate();
            ParentForm parent = new ParentForm();
            parent.Show();
            frmProcessParameters form = open(parent);
            form.txtSampling.Text = "250";
            form.txtTrigger.Text = "45";
            Assert.Equal(new[] { Properties.Resources.MMProcessParametersChange }, TestDialogs.answering(() => form.btnChange.PerformClick()));

            parent.getParameters.getSetSamplingRate = 0;
            parent.getProcessParameters();
            Assert.Equal(250, parent.getParameters.getSetSamplingRate);
            Assert.Equal(45, parent.getParameters.getSetTriggerLevel);
            Assert.Equal("250", open(parent).txtSampling.Text);
        }

        [Fact]
        public void NonDigitsAreNotSaved()
        {
            TestDatabase.recreate();
            ParentForm parent = new ParentForm();
            parent.Show();
            frmProcessParameters form = open(parent);
            string level = form.txtTrigger.Text;
            form.txtTrigger.Text = "-45";
            Assert.Equal(new[] { Properties.Resources.WarningOnlyDigits }, TestDialogs.answering(() => form.btnChange.PerformClick()));

            Assert.Equal(level, open(parent).txtTrigger.Text);
        }
    }
}
