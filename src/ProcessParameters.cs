/*
 * Holds the state of one washing process run and turns each step's raw curve into fitted values.
 * For a step, calculeVmaxVminRegressionIfNecessary first calls dataFilter to drop out-of-range
 * points. It then calls theresEnoughtData to check that enough points remain, and
 * smoothingAllRawData to build a centred moving average. Finally it fills in whichever of maximum,
 * minimum, regression and T99 are still zero, then saves the step through ddbbGestor.
 * smoothingData is the point-by-point form of the same average, for a curve that grows one sample
 * per call. The constructor relies on iniValues for defaults and fresh collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace AlmeNia
{
    public class ProcessParameters
    {
        /// <summary>
        /// Upper Y bound for dataFilter: points at or above it are dropped. Unlike MINIMUMDATA it
        /// is a field, so it can be changed per instance.
        /// </summary>
        internal int FILTERVALUEH = 1400;
        /// <summary>
        /// Lowest whole-number percentage of points that must remain, after subtracting the
        /// smoothing window and twice the excluded count, for theresEnoughtData to pass.
        /// </summary>
        private const int MINIMUMDATA = 80;

        private string productName;
        private string batchName;

        private string userName;
        private int userRef;
        private int samplenum;

        private bool isUserAdm;

        private string idAlmeNia;
        private int idAlmeNiaProcess;

        private long iniProcess;
        private long endProcess;

        private ArrayList results;
        private ArrayList resultsSamples;

        private bool isProcessRun;

        private  int processTime;
        private int processResolutionTime;

        private string deviceLetter;

        private int samplingRate;
        private int triggerLevel;

        private int nWashings;
        private ArrayList curvesWashings;

        private int templateId;
        private ProcessTemplate processTemplate;

        private List<StepCurveData> stepCurvesData;

        public int getSetWashingNumber
        {
            get { return nWashings; }
            set { nWashings = value; }
        }

        /// <summary>
        /// Read-only property, but the list it returns is the live one that iniValues created, so
        /// callers can still change its contents.
        /// </summary>
        public ArrayList getSetCurvesWashings
        {
            get { return curvesWashings; }
        }

        public string getSetProductName
        {
            get { return productName; }
            set { productName = value; }
        }

        public string getSetBatchName
        {
            get { return batchName; }
            set { batchName= value; }
        }

        public string getSetUserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public int getSetUserRef
        {
            get { return userRef; }
            set { userRef = value; }
        }

        public bool getSetIsUserAdm
        {
            get { return isUserAdm; }
            set { isUserAdm = value; }
        }

        public string getSetIdAlmeNia
        {
            get { return idAlmeNia; }
            set { idAlmeNia = value; }
        }

        public int getSetIdAlmeNiaProcess
        {
            get { return idAlmeNiaProcess; }
            set { idAlmeNiaProcess = value; }
        }

        public long getSetIniProcess
        {
            get { return iniProcess; }
            set { iniProcess = value; }
        }

        public long getSetEndProcess
        {
            get { return endProcess; }
            set { endProcess = value; }
        }

        public ArrayList getSetResults
        {
            get { return results; }
            set { results = value; }
        }

        /// <summary>
        /// Exposes resultsSamples under this name; there is no separate X list.
        /// </summary>
        public ArrayList getSetXValues
        {
            get { return resultsSamples; }
            set { resultsSamples = value; }
        }

        public bool getSetIsProcessRunning
        {
            get { return isProcessRun; }
            set { isProcessRun = value; }
        }

        public int getSetProcessResolutionTime
        {
            get { return processResolutionTime; }
            set { processResolutionTime = value; }
        }

        public int getSetProcessTime
        {
            get { return processTime; }
            set { processTime = value; }
        }

        public int getSetSampleNumber
        {
            get { return samplenum; }
            set { samplenum = value; }
        }

        public string getSetDeviceLetter
        {
            get { return deviceLetter; }
            set { deviceLetter = value; }
        }

        public int getSetSamplingRate
        {
            get { return samplingRate; }
            set { samplingRate = value; }
        }

        public int getSetTriggerLevel
        {
            get { return triggerLevel; }
            set { triggerLevel = value; }
        }

        /// <summary>
        /// No setter: the template is always the one the latest iniValues call created.
        /// </summary>
        public ProcessTemplate getProcessTemplate
        {
            get { return processTemplate; }
        }

        public List<StepCurveData> getStepCurveData
        {
            get { return stepCurvesData; }
            set { stepCurvesData = value; }
        }

        /// <summary>
        /// All defaults come from iniValues.
        /// </summary>
        public ProcessParameters()
        {
            iniValues();
        }


        //Text box with format key : value. Append properties at end of file.
        internal void formatRichTextBoxText(string key, string value, Color color, RichTextBox richTextBox)
        {
            // With a non-empty color, the bold key is inserted as RTF and the value is appended as
            // plain text, then selected and recoloured, so only the value takes the color. With
            // Color.Empty, key and value go in together as one RTF group ending in \line, in the
            // box's default color.
            string valueToAppend = "";
            if (color != Color.Empty)
            {
                // The value slot is left empty here because the value is added afterwards as plain
                // text, so that its range can be measured and colored.
                valueToAppend = "{" + String.Format(@"\rtf1\ansi \b {0}\b0  {1} ", key, "") + "}";
                richTextBox.SelectionStart = richTextBox.TextLength;
                richTextBox.SelectedRtf = valueToAppend;

                // start and end bracket exactly the appended value, so the coloring below does not
                // touch the key.
                int start = richTextBox.TextLength;
                richTextBox.AppendText(value);
                int end = richTextBox.TextLength;

                // You can apply styles inside new length, e.g.
                richTextBox.Select(start, end - start);
                richTextBox.SelectionColor = color;
                // also you can reset selection
                richTextBox.SelectionLength = 0;

                // Add new line
                richTextBox.AppendText("\n");
            }
            else
            {
                valueToAppend = "{" + String.Format(@"\rtf1\ansi \b {0}\b0  {1} \line ", key, value) + "}";
                // Moving SelectionStart to TextLength before setting SelectedRtf makes the RTF
                // insert at the end instead of replacing whatever was selected.
                richTextBox.SelectionStart = richTextBox.TextLength;
                richTextBox.SelectedRtf = valueToAppend;
            }
        }

        /// <summary>
        /// Keeps only points with 0 &lt; Y &lt; FILTERVALUEH; for example, Y values 0, 500 and 1400
        /// leave only 500. The flag makes later calls a no-op, so a step is filtered once even when
        /// the calculation runs again for it.
        /// </summary>
        internal void dataFilter(ref StepCurveData onlineStep)
        {
            List<PointF> copyValues = new List<PointF>();
             
            if (!onlineStep.getSetIsDataFiltered)
            {
                for (int i = 0; i < onlineStep.getCurveValues.Count; i++)
                {
                    PointF point = onlineStep.getCurveValues[i];
                    if (point.Y < FILTERVALUEH)
                    {
                        if(onlineStep.getCurveValues[i].Y > 0)
                        {
                            copyValues.Add(onlineStep.getCurveValues[i]);
                        }
                    }
                }
                // The curve list is replaced by a new one, so any reference to the old raw list
                // held elsewhere keeps the unfiltered points.
                onlineStep.getCurveValues = copyValues;
                onlineStep.getSetIsDataFiltered = true;
            }
        }

        /// <summary>
        /// Uses integer math on the points left after removing the window (2*runningAv+1) and
        /// 2*valuesExcluded. With 10 excluded, factor 2 and 200 points: (200-5-20)*100/200 = 87,
        /// which passes; with 100 points the result is 75, which fails. Zero points throw
        /// DivideByZeroException and return false.
        /// </summary>
        internal bool theresEnoughtData(int valuesExcluded, int runningAv, int currentProcessData)
        {
            bool theresEnought = true;
            int excluded = valuesExcluded * 2;
            int averageData = runningAv * 2 + 1;

            try
            {
                int percentage = ((currentProcessData - averageData - excluded) * 100) / currentProcessData;
                if (percentage < MINIMUMDATA)
                {
                    theresEnought = false;
                }
            }
            catch (DivideByZeroException)
            {
                theresEnought = false;
            }

            return theresEnought;
        }

        /// <summary>
        /// Returns true only if this call computed and saved at least one value. theresEnough[0]
        /// records whether the curve had enough data, and theresEnough[1] whether anything was
        /// computed.
        /// </summary>
        internal bool calculeVmaxVminRegressionIfNecessary(StepCurveData pStepCurveData, ddbbGestor parentDDBBGestor)
        {
            bool[] theresEnough = new bool[2];
            dataFilter(ref pStepCurveData);
            // An empty curve skips the check and counts as not enough data, but it does not
            // trigger the warning below.
            bool ifNoWarning = pStepCurveData.getCurveValues.Count > 0 ? theresEnoughtData(pStepCurveData.getSetStepExcludedData, pStepCurveData.getSetStepRunnigAverageFactor, pStepCurveData.getCurveValues.Count) : false;

            theresEnough[0] = ifNoWarning;
            theresEnough[1] = false;

            if (ifNoWarning)
            {
                // Runs only after the check passes. With a non-negative excluded count, that needs
                // at least 2*factor+2 points, which is the most smoothingAllRawData indexes into.
                smoothingAllRawData(ref pStepCurveData);

                // A zero maximum marks a step never fitted, so the full fit computes maximum,
                // minimum and regression together from the smoothed points.
                if (pStepCurveData.getSetMaximum == 0)
                {
                    //It must calculate vmax and vmin
                    curveFitting2018 adjust = new curveFitting2018();

                    adjust.resolution = pStepCurveData.getSetStepSamplingInterval;
                    adjust.calculeFactorTimeToDataNumber();

                    adjust.excluded = pStepCurveData.getSetStepExcludedData;
                    adjust.stepValues = pStepCurveData.getCurveSmoothingValues;
                    adjust.pwait = 0;
                    adjust.t50wait = 0;
                    adjust.Tf = pStepCurveData.getSettf;

                    adjust.analizeData();

                    pStepCurveData.getSetMaximum = adjust.getSetVmax;
                    pStepCurveData.getSetMinimum = adjust.getSetVmin;
                    // A NaN regression is stored as 0, so a later call with the maximum already
                    // set enters the regression-only branch again.
                    pStepCurveData.getSetRegression = float.IsNaN((float)adjust.getSetRegression) ? 0:(float)adjust.getSetRegression;

                    theresEnough[1] = true;
                }
                else if (pStepCurveData.getSetRegression == 0)
                {
                    //It must calculate regression
                    curveFitting2018 curveFit = new curveFitting2018();

                    // Regression-only branch: the stored maximum and minimum are kept, and the fit
                    // uses the smoothed points with the step's t50 and P.
                    for (int i = 0; i < pStepCurveData.getCurveSmoothingValues.Count; i++)
                    {
                        curveFit.xValues.Add(pStepCurveData.getCurveSmoothingValues[i].X);
                        curveFit.yValues.Add(pStepCurveData.getCurveSmoothingValues[i].Y);
                    }

                    curveFit.t50obs = pStepCurveData.getSett50;
                    curveFit.pobs = pStepCurveData.getSetP;
                    curveFit.getSetVmax = pStepCurveData.getSetMaximum;
                    curveFit.getSetVmin = pStepCurveData.getSetMinimum;
                    curveFit.calculateRegresion();

                   pStepCurveData.getSetRegression = float.IsNaN((float)curveFit.getSetRegression) ? 0 : (float)curveFit.getSetRegression;
                    theresEnough[1] = true;
                }

                if (pStepCurveData.getSetT99 == 0)
                {
                    // T99 = t50 * 100^(1/P), truncated to int; for example, t50 = 10 and P = 2
                    // give 10 * 10 = 100. This runs whenever T99 is still 0, even if both fits
                    // above were skipped.
                    pStepCurveData.getSetT99 = (int)(pStepCurveData.getSett50 * Math.Pow(100, 1 / pStepCurveData.getSetP));
                    theresEnough[1] = true;
                }

                if (theresEnough[1])
                {
                    // Saves only when something was computed, so a step that is already complete
                    // causes no database write.
                    parentDDBBGestor.updateStepsViniVfinalValues(pStepCurveData);
                }
            }

            // A curve with points, but too few of them to smooth and fit, is told to the user.
            if (!theresEnough[0] && pStepCurveData.getCurveValues.Count > 0)
            {
                MessageBox.Show(Properties.Resources.WarningInsuficientData, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            return theresEnough[1];
        }

        /// <summary>
        /// Every step is processed: anyCalculated only latches the first true, and the else branch
        /// still runs the calculation for later steps. Returns true if any step saved values, and
        /// false for an empty list.
        /// </summary>
        internal bool calculeVmaxVminRegressionIfNecessary(ddbbGestor parentDDBBGestor)
        {
            bool anyCalculated = false;

            // Adding or removing steps in this list while the loop runs makes the enumerator
            // throw.
            foreach (StepCurveData pStepCurveData in stepCurvesData)
            {
                if (!anyCalculated)
                {
                    anyCalculated = calculeVmaxVminRegressionIfNecessary(pStepCurveData, parentDDBBGestor);
                }
                else
                {
                    calculeVmaxVminRegressionIfNecessary(pStepCurveData, parentDDBBGestor);
                }
            }

            return anyCalculated;
        }

        /// <summary>
        /// Incremental form of the moving average, for a curve that grows by one point per call.
        /// When the count first equals the window 2f+1, it seeds the mean of all points at the
        /// centre X. Each later call shifts the window by one, adding (newest - dropped)/window to
        /// the previous smoothed Y. Counts below the window add nothing.
        /// </summary>
        internal void smoothingData(ref StepCurveData currentStep)
        {
            int averageData = currentStep.getSetStepRunnigAverageFactor * 2 + 1;

            if (currentStep.getCurveValues.Count == averageData)
            {
                float theValueY = 0;
                // Centre of the first window: with factor 2 and 5 points, x = 4 - 2 = 2.
                int x = (currentStep.getCurveValues.Count - 1) - currentStep.getSetStepRunnigAverageFactor;
                for (int i = 0; i <= currentStep.getSetStepRunnigAverageFactor * 2; i++)
                {
                    theValueY += currentStep.getCurveValues[i].Y;
                }

                theValueY = theValueY / averageData;
                currentStep.getCurveSmoothingValues.Add(new PointF(currentStep.getCurveValues[x].X, theValueY));
            }
            else if (currentStep.getCurveValues.Count >= ((currentStep.getSetStepRunnigAverageFactor * 2) + 2))
            {
                // With factor 2 and 6 points, p = 3 is the new centre, after = 5 is the newest
                // point and before = 0 is the point that just left the window. It reads the last
                // smoothed point, so the seeding call at exactly 2f+1 points must have happened
                // first.
                int p = (currentStep.getCurveValues.Count - 1) - currentStep.getSetStepRunnigAverageFactor;
                int after = p + (currentStep.getSetStepRunnigAverageFactor);
                int before = p - (currentStep.getSetStepRunnigAverageFactor + 1);

                PointF prevPoint = currentStep.getCurveSmoothingValues[currentStep.getCurveSmoothingValues.Count - 1];

                float valueY = prevPoint.Y + ((currentStep.getCurveValues[after].Y - currentStep.getCurveValues[before].Y) / averageData);

                PointF newPoint = new PointF(currentStep.getCurveValues[p].X, valueY);

                currentStep.getCurveSmoothingValues.Add(newPoint);
            }
        }

        /// <summary>
        /// Centred moving average over the whole raw curve with window 2*factor+1, seeded by the
        /// first window's mean; it replaces the smoothed points the step held (live or earlier).
        /// </summary>
        internal void smoothingAllRawData(ref StepCurveData currentStep)
        {
            // Sliding copy of the raw points: it holds 2f+1 points, grows to 2f+2 while a step is
            // computed, then drops back to 2f+1 after RemoveAt.
            List<PointF> list = new List<PointF>();
            int averageData = currentStep.getSetStepRunnigAverageFactor * 2 + 1;

            for (int i = 0; i < (currentStep.getSetStepRunnigAverageFactor * 2 + 1); i++)
            {
                list.Add(currentStep.getCurveValues[i]);
            }

            // before stays 0 because the list slides, so list[0] is always the point leaving the
            // window.
            int before = 0;
            int p = (list.Count - 1);

            int after = p - currentStep.getSetStepRunnigAverageFactor;
            int count = list.Count;

            //Hasta acá tengo en lista el promedio de los primeros usados de acuerdo al factor.

            // The smoothing starts again from the first window, so from an empty list.
            currentStep.getCurveSmoothingValues = new List<PointF>();
            // Always true after the reset above, so the seed mean is always added, at the X of
            // list[after], the centre of the first window.
            if (currentStep.getCurveSmoothingValues.Count == 0)
            {
                float value = 0;

                foreach (PointF point in list)
                {
                    value += point.Y;
                }

                value = (value / averageData);

                currentStep.getCurveSmoothingValues.Add(new PointF(list[after].X, value));
            }

            //a partir de acá comienza el suavizado -------

            list.Add(currentStep.getCurveValues[count]);

            // With 2f+2 points in the list, p is the newest point and after is the centre of the
            // new window. Both indices stay valid because each pass removes one point and adds
            // one.
            p = (list.Count - 1);
            after = p - currentStep.getSetStepRunnigAverageFactor;

            do
            {
                PointF prevPoint = currentStep.getCurveSmoothingValues[currentStep.getCurveSmoothingValues.Count-1];

                // Running-sum update: with factor 1 and Y values 3, 6, 9, 12, the seed is 6 and
                // the next point is 6 + (12 - 3)/3 = 9, the mean of 6, 9 and 12.
                float valueY = prevPoint.Y + ((list[p].Y - list[before].Y) / averageData);

                currentStep.getCurveSmoothingValues.Add(new PointF(list[after].X, valueY));

                list.RemoveAt(0);

                // The loop ends when count reaches the raw count, giving n - 2f smoothed points;
                // for example, 10 raw points with factor 2 give 6.
                count++;
                if (count < currentStep.getCurveValues.Count)
                {
                    list.Add(currentStep.getCurveValues[count]);
                }

            } while (count < currentStep.getCurveValues.Count);
        }

        /// <summary>
        /// Multiplies tlim by timeIncrement/100, but only for the listed increments: 200 gives 2,
        /// 1000 gives 10 and 30000 gives 300, so tlim 60 at 1000 returns 600. Any other increment,
        /// 100 included, returns tlim unchanged, and the comparison is exact, so 200.5 also falls
        /// to the default.
        /// </summary>
        internal int setFinalTf(int tlim, double timeIncrement)
        {
            int fintf = tlim;

            if (timeIncrement == 200)
            {
                fintf = (tlim) * 2;
            }
            else if (timeIncrement == 300)
            {
                fintf = (tlim) * 3;
            }
            else if (timeIncrement == 1000)
            {
                fintf = (tlim) * 10;
            }
            else if (timeIncrement == 3000)
            {
                fintf = (tlim) * 30;
            }
            else if (timeIncrement == 10000)
            {
                fintf = (tlim) * 100;
            }
            else if (timeIncrement == 30000)
            {
                fintf = (tlim) * 300;
            }

            return fintf;
        }

        /// <summary>
        /// Restores defaults and gives every collection a new instance, so lists fetched before a
        /// reset keep their old contents. userName, userRef, isUserAdm, idAlmeNia, deviceLetter,
        /// samplingRate and triggerLevel are not touched here.
        /// </summary>
        internal void iniValues()
        {
            productName = "";
            batchName = "";
            samplenum = 600;

            idAlmeNiaProcess = -1;

            iniProcess = 0;
            endProcess = 0;

            results = new ArrayList();
            resultsSamples = new ArrayList();

            isProcessRun = false;

            processTime = 5;
            processResolutionTime = 500;


            nWashings = 1;
            curvesWashings = new ArrayList();

            processTemplate = new ProcessTemplate();
            stepCurvesData = new List<StepCurveData>();
        }
    }
}
