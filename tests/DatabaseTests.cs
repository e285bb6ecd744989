/*
 * Tests the database layer against a database that the constructor recreates for each test, since
 * xUnit builds a new instance per test. Rows are seeded with plain SQL through TestDatabase. The
 * ddbbGestor or splash method under test runs inside TestDialogs.answering, which collects the
 * texts of any message boxes shown. Results are then read back with selection. The start-up cases
 * check how an interrupted step is closed, how a sampling interval is revised and how a missing
 * timer table is seeded. The other cases cover deleting, schema lookup, adding lots and templates,
 * updating templates, statistics and login.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace AlmeNia.Tests
{
    public class DatabaseTests
    {
        ddbbGestor gestorDDBB;

        public DatabaseTests()
        {
            TestDatabase.recreate();
            gestorDDBB = new ddbbGestor();
        }

        /// <summary>
        /// Builds one INSERT per value for process 1, with x at i times interval and y fixed at
        /// 500; values(1, 3, 2) gives x values 0, 2 and 4.
        /// </summary>
        static string values(int stepId, int count, int interval)
        {
            string sql = "";
            for (int i = 0; i < count; i++)
            {
                sql += "INSERT INTO t_Value (ProcessId, StepId, xValue, yValue) VALUES (1, " + stepId + ", " + (i * interval) + ", 500);";
            }
            return sql;
        }

        /// <summary>
        /// Runs the start's database work as Program.Main does; returns the texts of the boxes shown
        /// </summary>
        static List<string> start()
        {
            return TestDialogs.answering(delegate
            {
                using (SplashAlmeNia splash = new SplashAlmeNia())
                {
                    splash.ddbbConnection();
                }
            });
        }

        /// <summary>
        /// With 30 values, none are left after start; with 31, all 31 stay. The cut therefore lies
        /// between 30 and 31 values.
        /// </summary>
        [Theory]
        [InlineData(30, 0)]
        [InlineData(31, 31)]
        public void startClosesAnInterruptedStepDroppingItsValuesBelow31(int count, int countLeft)
        {
            // The step is inserted with no isEnd, and after start it must read true.
            TestDatabase.execute("INSERT INTO t_Process (UserRef, TemplateId, Lot) VALUES (1, 1, 'L1');"
                + "INSERT INTO t_Steps (ProcessId, TemplateStepId, samplingRate) VALUES (1, 1, 1000);" + values(1, count, 1));

            // An empty list means that start showed no message box.
            Assert.Empty(start());
            Assert.True((bool)gestorDDBB.selection("SELECT isEnd FROM t_Steps WHERE StepId = 1"));
            Assert.Equal(countLeft, (int)gestorDDBB.selection("SELECT Count(*) FROM t_Value WHERE StepId = 1"));
        }

        [Fact]
        public void startRevisesTheSamplingIntervalOfAStepFromItsValues()
        {
            // A finished step left at the old 100 ms whose values lie 3 s apart.
            TestDatabase.execute("INSERT INTO t_Steps (ProcessId, TemplateStepId, isEnd, samplingRate) VALUES (1, 1, 1, 100);" + values(1, 8, 3));

            Assert.Empty(start());
            // An interval of 3 between x values comes back as 3000, so the stored rate is a
            // thousand times the x spacing. The revision is then marked as done in t_TimerMethod.
            Assert.Equal(3000, (int)gestorDDBB.selection("SELECT samplingRate FROM t_Steps WHERE StepId = 1"));
            Assert.Equal(1, (int)gestorDDBB.selection("SELECT samplingRateRevisionDone FROM t_TimerMethod"));
        }

        [Fact]
        public void startWithoutTheTimerTableSeedsItWhenTheNewestValueIsOfAnEarlierStep()
        {
            // Step 2's value is inserted first and step 1's value last, so the newest value
            // belongs to the earlier step. Because t_TimerMethod is dropped, start has to create
            // it again, with isThread 0.
            TestDatabase.execute("DROP TABLE t_TimerMethod;"
                + "INSERT INTO t_Steps (ProcessId, TemplateStepId, isEnd) VALUES (1, 1, 1), (1, 1, 1);" + values(2, 1, 1) + values(1, 1, 1));

            Assert.Empty(start());
            // Convert.ToInt32 accepts whatever numeric type the column comes back as.
            Assert.Equal(0, Convert.ToInt32(gestorDDBB.selection("SELECT isThread FROM t_TimerMethod")));
        }

        [Fact]
        public void deleteProcesCancelledKeepsTheProcessAndItsValues()
        {
            // The process table as deleteProces knows it, keyed by RegID
            TestDatabase.execute("ALTER TABLE t_Process ADD COLUMN RegID INT; INSERT INTO t_Process (RegID, Lot) VALUES (1, 'L1');" + values(1, 2, 1));
            // It starts as true, so the assert below can only pass if deleteProces itself returned
            // false.
            bool deleted = true;

            // Exactly one box is shown, and answering it with Cancel must make deleteProces return
            // false without removing the process row or its two values.
            Assert.Single(TestDialogs.answering(() => deleted = gestorDDBB.deleteProces(1), DialogResult.Cancel));
            Assert.False(deleted);
            Assert.Equal(1, (int)gestorDDBB.selection("SELECT Count(*) FROM t_Process"));
            Assert.Equal(2, (int)gestorDDBB.selection("SELECT Count(*) FROM t_Value"));
        }

        [Fact]
        public void getTableSchemaOfAMissingTableIsTheNotFoundTable()
        {
            string tableName = null;

            // No box is shown for the missing table; getTableSchema answers with a table named
            // NotFound instead.
            Assert.Empty(TestDialogs.answering(delegate { tableName = gestorDDBB.getTableSchema("t_Missing").TableName; }));
            Assert.Equal("NotFound", tableName);
        }

        [Fact]
        public void addALotReadsBackTheNewProcessId()
        {
            // Process 1 already exists, so the new lot is expected to take id 2 and write it back
            // into param.
            TestDatabase.execute("INSERT INTO t_Process (UserRef, TemplateId, Lot) VALUES (1, 1, 'L1');");
            ProcessParameters param = new ProcessParameters();
            param.getProcessTemplate.templateId = 1;
            param.getSetBatchName = "L2";
            param.getSetUserRef = 1;
            bool added = false;

            Assert.Empty(TestDialogs.answering(delegate { added = gestorDDBB.addALot(param); }));
            Assert.True(added);
            Assert.Equal(2, param.getSetIdAlmeNiaProcess);
        }

        [Fact]
        public void addATemplateReadsBackTheNewIdForItsSteps()
        {
            // Template 1 already exists, so the new template must take id 2, and its step row must
            // point to 2.
            TestDatabase.execute("INSERT INTO t_ProcessTemplate (ProductName, LastUserMod, Steps) VALUES ('P1', 1, 1);");
            ProcessParameters param = new ProcessParameters();
            param.getSetUserRef = 1;
            param.getProcessTemplate.productName = "P2";
            param.getProcessTemplate.steps = 1;
            StepTemplate step = new StepTemplate();
            step.stepName = "Rinse";
            step.stepNumber = 1;
            // Here the couple id is added as the string "1", while the update test below adds the
            // int 1.
            step.almeniaId.Add("1");
            param.getProcessTemplate.stepTemplateList.Add(step);
            bool added = false;

            // The only dialog is the question whether to register the template, answered OK.
            Assert.Single(TestDialogs.answering(delegate { added = gestorDDBB.addATemplate(param); }));
            Assert.True(added);
            Assert.Equal(2, param.getProcessTemplate.templateId);
            Assert.Equal(2, (int)gestorDDBB.selection("SELECT TemplateId FROM t_StepTemplate WHERE StepName = 'Rinse'"));
        }

        [Fact]
        public void updateATemplateLoadedFromTheDatabaseInsertsItsNewStep()
        {
            TestDatabase.execute("INSERT INTO t_ProcessTemplate (ProductName, LastUserMod, Steps) VALUES ('P1', 1, 1);"
                + "INSERT INTO t_StepTemplate (TemplateId, CoupleId, StepName, StepNumber) VALUES (1, 1, 'Rinse', 1);");
            ProcessParameters param = new ProcessParameters();
            param.getProcessTemplate.templateId = 1;
            param.getProcessTemplate.productName = "P1";
            param.getProcessTemplate.steps = 2;
            // The stored step with its couple id as an int, as the database gives it, and a new step
            foreach (int stepId in new[] { 1, 0 })
            {
                StepTemplate step = new StepTemplate();
                step.stepId = stepId;
                // stepNumber is 2 - stepId. The stored step (id 1) keeps number 1, and the new
                // step (id 0) becomes number 2, named "Wash 2".
                step.stepNumber = 2 - stepId;
                step.stepName = "Wash " + step.stepNumber;
                step.almeniaId.Add(1);
                param.getProcessTemplate.stepTemplateList.Add(step);
            }
            bool updated = false;

            Assert.Single(TestDialogs.answering(delegate { updated = gestorDDBB.updateATemplate(param); }));
            Assert.True(updated);
            Assert.Equal(1, (int)gestorDDBB.selection("SELECT CoupleId FROM t_StepTemplate WHERE StepName = 'Wash 2'"));
        }

        [Fact]
        public void statisticsAverageTheReferenceCurvesOfATemplateStep()
        {
            TestDatabase.execute("INSERT INTO t_Couples (AlmeNia, QCR) VALUES ('A', 'Q1'), ('B', 'Q2');"
                + "INSERT INTO t_StepTemplate (TemplateId, CoupleId, StepName, StepNumber) VALUES (1, 1, 'Rinse', 1);"
                + "INSERT INTO t_Steps (ProcessId, TemplateStepId, isTemplate, t50, P, tf) VALUES (1, 1, 1, 10, 3, 300), (1, 1, 1, 20, 5, 500);");
            ArrayList ofStep = null;
            ArrayList ofModelB = null;

            Assert.Empty(TestDialogs.answering(delegate
            {
                ofStep = gestorDDBB.calculateCurveParametersStatistics(1);
                ofModelB = gestorDDBB.calculateCurveParametersStatistics(2, 1, 1);
            }));
            // The averages are t50 (10+20)/2 = 15.0, P (3+5)/2 = 4.0 and tf (300+500)/2 = 400,
            // with tf compared as an int.
            Assert.Equal(new object[] { 15.0, 4.0, 400 }, ofStep.ToArray());
            // The template has no step 1 for model B, so there is nothing to average
            Assert.Equal(new object[] { 0, 0, 0 }, ofModelB.ToArray());
        }

        [Fact]
        public void verifyLoginAcceptsTheAdministratorAndRefusesAWrongPassword()
        {
            int userRef = 0;
            bool isAdm = false;
            bool accepted = false;
            bool refused = true;

            // Both calls write to the same userRef and isAdm. The asserts below read them after
            // the refused call has also run, and still expect 1 and true.
            Assert.Empty(TestDialogs.answering(delegate
            {
                accepted = gestorDDBB.verifyLogin("admin", "admin", ref userRef, ref isAdm);
                refused = !gestorDDBB.verifyLogin("admin", "wrong", ref userRef, ref isAdm);
            }));
            Assert.True(accepted);
            Assert.Equal(1, userRef);
            Assert.True(isAdm);
            Assert.True(refused);
        }
    }
}
