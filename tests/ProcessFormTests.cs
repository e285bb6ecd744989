/*
 * Runs ProcessForm against a simulated device and a seeded template. The constructor recreates the
 * database and stores one couple and a two-step template. openNewLot writes the device's id and
 * readings files and points QCR_DEVICE at them. It then opens the form under a parent whose user
 * is set directly to 1, selects the template and creates lot L1. xUnit calls Dispose after each
 * test to delete the files and clear the variable. readDevice is called in a loop instead of
 * waiting for the timer, so a whole step is recorded at once. One test checks the recording,
 * storage and fitting of a step; the other checks that a device whose id matches no couple of the
 * step is refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace AlmeNia.Tests
{
    public class ProcessFormTests : IDisposable
    {
        string device = Path.Combine(Path.GetTempPath(), "qcr-process-test");
        ParentForm parent;

        public ProcessFormTests()
        {
            TestDatabase.recreate();
            // A template "Product" with the couple of the device QCR0001 for each step:
            // tf 30 s, trigger 150, a reading every 100 ms, running average 2, 10 excluded
            TestDatabase.execute("INSERT INTO t_Couples (AlmeNia, QCR) VALUES ('AlmeNia T', 'QCR0001');"
                + "INSERT INTO t_ProcessTemplate (ProductName, LastUserMod, LastDateMod, Steps) VALUES ('Product', 1, 0, 2);"
                + "INSERT INTO t_StepTemplate (TemplateId, CoupleId, StepName, StepNumber, tf, triggerLevel, sampleRate, runningDataNumber, dataExcluded)"
                + " VALUES (1, 1, 'Rinse', 1, 300, 150, 100, 2, 10), (1, 1, 'Wash', 2, 300, 150, 100, 2, 10);");
        }

        public void Dispose()
        {
            Directory.Delete(device, true);
            Environment.SetEnvironmentVariable("QCR_DEVICE", null);
        }

        static void clickTemplate(ProcessForm form)
        {
            form.GridGenData.CurrentCell = form.GridGenData.Rows[0].Cells[1];
            // OnMouseUp is protected, so it is invoked through reflection. This raises the grid's
            // MouseUp as a left click at 0,0 would, after cell (0,1) has been made current.
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form.GridGenData, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
        }

        /// <summary>
        /// The device the test writes, the form opened by the administrator, the template
        /// clicked and a new lot created
        /// </summary>
        ProcessForm openNewLot(string id, string readings)
        {
            Directory.CreateDirectory(device);
            File.WriteAllText(Path.Combine(device, "id"), id);
            File.WriteAllText(Path.Combine(device, "readings"), readings);
            Environment.SetEnvironmentVariable("QCR_DEVICE", device);
            parent = new ParentForm();
            parent.Show();
            parent.getParameters.getSetUserRef = 1;
            ProcessForm form = new ProcessForm();
            parent.openForm(form);
            clickTemplate(form);
            form.txtLot.Text = "L1";
            form.btnNewLot.PerformClick();
            return form;
        }

        /// <summary>
        /// Readings under the trigger 150, then from 900 a washing curve with t50 = 8 s and P = 2.5
        /// </summary>
        static string washingCurve()
        {
            string readings = "20\n60\n";
            for (int i = 0; i < 400; i++)
            {
                // At i = 0 the value is 80 + 820 = 900. At i = 80 it is 80 + 410 = 490, halfway
                // between 900 and 80. At one reading per 100 ms, i = 80 is 8 s.
                readings += (int)(80 + 820 / (1 + Math.Pow(i / 80.0, 2.5))) + "\n";
            }
            return readings;
        }

        [Fact]
        public void StepIsRecordedFromTheTriggerUntilTfAndFitted()
        {
            ProcessForm form = openNewLot("QCR0001", washingCurve());
            form.btnStart.PerformClick();
            // The first reading, 20, is under the trigger, so the form waits for the measure to
            // start.
            form.readDevice();
            Assert.True(form.isWaittingForStartMeasure);

            // Each call takes the next reading. The loop ends when the form stops its timer at the
            // end of the step, and any boxes shown meanwhile are answered.
            TestDialogs.answering(() => { while (form.timerMeasure.Enabled) form.readDevice(); });

            ddbbGestor ddbb = parent.getDataBase;
            Assert.False(form.isWaittingForStartMeasure);
            // A tf of 30 s at one reading per 100 ms gives 300 values.
            Assert.Equal(300, Convert.ToInt32(ddbb.selection("SELECT Count(*) FROM t_Value")));
            // The first stored value is 900, so the readings 20 and 60, which are under the
            // trigger, were not kept.
            Assert.Equal(900.0, ddbb.selection("SELECT yValue FROM t_Value ORDER BY DataId"));
            // The fit of the stored curve must land within 0.4 of a t50 of 8 and within 0.3 of a P
            // of 2.5.
            Assert.InRange((double)ddbb.selection("SELECT t50 FROM t_Steps WHERE isEnd = 1"), 7.6, 8.4);
            Assert.InRange((double)ddbb.selection("SELECT P FROM t_Steps WHERE isEnd = 1"), 2.2, 2.8);
            // The next step is ticked, and shown again when the lot is chosen anew
            Assert.Empty(TestDialogs.answering(() => { clickTemplate(form); form.cmbLots.SelectedIndex = 1; }));
            // Row 0, the finished step, is locked, and the tick in column 10 of row 1 marks the
            // next step.
            Assert.True(form.gridParams.Rows[0].ReadOnly);
            Assert.True((bool)form.gridParams.Rows[1].Cells[10].Value);
        }

        [Fact]
        public void DeviceOfNoCoupleOfTheStepIsRefused()
        {
            ProcessForm form = openNewLot("QCR0002", washingCurve());

            List<string> messages = TestDialogs.answering(() => form.btnStart.PerformClick());

            Assert.Equal(new[] { Properties.Resources.NoDevicePresent }, messages);
            Assert.False(form.isWaittingForStartMeasure);
            // No step row is written when the device is refused.
            Assert.Equal(0, Convert.ToInt32(parent.getDataBase.selection("SELECT Count(*) FROM t_Steps")));
        }
    }
}
