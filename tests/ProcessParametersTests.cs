/*
 * Tests the process-parameters window and the curve analysis behind it. The first two tests open
 * the window through the parent form's private menu handler, type values and press Change while
 * TestDialogs answers the message box. They then check what the parent reads back and what a
 * reopened window shows. The remaining tests build a synthetic falling sigmoid and run it through
 * curveFitting and ProcessParameters. They check the fitted t50 and P, that repeating a drawing or
 * a smoothing gives the same points, and where the preview levels fall when the target lies past
 * the curve.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Steema.TeeChart;
using Steema.TeeChart.Styles;
using Xunit;

namespace AlmeNia.Tests
{
    public class ProcessParametersTests
    {
        /// <summary>
        /// Invokes the private menu handler by reflection, as a menu click would, and then finds
        /// the window by its Name. Single requires exactly one such MDI child, so it throws if the
        /// handler leaves none or several open.
        /// </summary>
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

            // Zeroing the rate first means the 250 checked next must come from
            // getProcessParameters reading the saved row, not from a value left in memory by the
            // change.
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
            // The shown value is kept so that reopening the window can prove the refused edit was
            // not stored. "-45" holds a minus sign, which is not a digit, so only the
            // WarningOnlyDigits box is expected.
            string level = form.txtTrigger.Text;
            form.txtTrigger.Text = "-45";
            Assert.Equal(new[] { Properties.Resources.WarningOnlyDigits }, TestDialogs.answering(() => form.btnChange.PerformClick()));

            Assert.Equal(level, open(parent).txtTrigger.Text);
        }

        /// <summary>
        /// 300 points, 0.1 s apart, falling from 1000 to 200 with the given t50 and P
        /// </summary>
        static List<PointF> sigmoid(double t50, double p)
        {
            List<PointF> points = new List<PointF>();
            for (int i = 0; i < 300; i++)
            {
                // y = 200 + 800 / (1 + (x/t50)^p). At x = 0 this gives 1000, at x = t50 it gives
                // 600, and at the last x, 29.9 with t50 10 and p 3, it gives 200 + 800/27.7, about
                // 228.9.
                points.Add(new PointF(i * 0.1f, (float)(200 + 800 / (1 + Math.Pow(i * 0.1 / t50, p)))));
            }
            return points;
        }

        static curveFitting fitter(List<PointF> points)
        {
            curveFitting fit = new curveFitting();
            fit.calculeFactorTimeToDataNumber();
            fit.stepValues = points;
            return fit;
        }

        [Fact]
        public void LeastSquaresFindT50AndPOfASigmoid()
        {
            curveFitting fit = fitter(sigmoid(10, 3));

            fit.analizeData();

            // The fit must land within 2% of the t50 of 10 and about 7% of the P of 3 that made
            // the points.
            Assert.InRange(fit.t50obs, 9.8, 10.2);
            Assert.InRange(fit.pobs, 2.8, 3.2);
        }

        [Fact]
        public void DrawingTheAnalysisAgainDrawsTheSameCurve()
        {
            curveFitting fit = fitter(sigmoid(10, 3));
            fit.t50wait = 10;
            fit.pwait = 3;
            TChart chart = new TChart();
            chart.Series.Add(new Line());
            fit.analizeData(false, ref chart, 0);
            // A copy is compared, so the second run cannot alter the expected points whether it
            // refills the list or replaces it.
            List<PointF> once = new List<PointF>(fit.lastSigmoidValues);

            fit.analizeData(false, ref chart, 0);

            Assert.Equal(once, fit.lastSigmoidValues);
        }

        [Fact]
        public void PreviewLevelsWithATargetBeyondTheCurveAreTakenAtItsEnd()
        {
            List<PointF> curve = sigmoid(10, 3);
            curveFitting fit = fitter(curve);
            // A target t50 of 40 s lies beyond the 29.9 s the 300 samples cover.
            fit.t50wait = 40;

            // To two decimals, getSetVmin plus half the returned difference must equal the last
            // sample, about 228.9 here.
            double diff = fit.calculeDiff(curve, true);

            // The start level and the lower level lie either side of the last sample
            Assert.Equal(curve[299].Y, fit.getSetVmin + diff / 2, 2);
        }

        [Fact]
        public void SmoothingAStepAgainGivesTheSameCurve()
        {
            ProcessParameters parameters = new ProcessParameters();
            StepCurveData step = new StepCurveData();
            step.getCurveValues = sigmoid(10, 3);
            // With a running-average factor of 2, smoothing the same raw values twice must not
            // compound: the second pass must give the first pass's points again.
            step.getSetStepRunnigAverageFactor = 2;
            parameters.smoothingAllRawData(ref step);
            List<PointF> once = new List<PointF>(step.getCurveSmoothingValues);

            parameters.smoothingAllRawData(ref step);

            Assert.Equal(once, step.getCurveSmoothingValues);
        }
    }
}
