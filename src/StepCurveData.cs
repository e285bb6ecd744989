/*
 * Carries one step's curve: raw points, smoothed points and their normalized forms, plus fitted
 * values and the settings that drive filtering and smoothing. ProcessParameters reads the
 * running-average factor and excluded count to size its window and its data check. It treats a
 * zero maximum, regression or T99 as not yet computed and fills those in. isFiltered lets raw
 * filtering run only once per instance.
 */
using System.Collections.Generic;
using System.Drawing;

namespace AlmeNia
{
    public class StepCurveData
    {
        /// <summary>
        /// t50 and P feed the T99 formula t50*100^(1/P) and the regression-only fit.
        /// </summary>
        private float t50;
        private float P;
        private int tf;

        /// <summary>
        /// A zero max triggers the full fit, which sets max, min and regression together; a zero
        /// regression with max set triggers the regression-only fit.
        /// </summary>
        private float max;
        private float min;
        private float regression;
        /// <summary>
        /// Assigned from an int-truncated result, so it holds whole numbers; 0 means not computed
        /// yet.
        /// </summary>
        private float t99;

        private int nWash;
        private string washName;

        private bool isSTD;
        private bool isEnd;
        private bool isNormalized;

        private int stepId;
        private int stepTemplateId;
        private string coupleName;

        private int triggerLevel;
        private int samplingInterval;
        /// <summary>
        /// Half-width of the moving-average window, which spans 2*factor+1 points. The default 0
        /// gives a window of one point, so smoothing just copies the raw Y values.
        /// </summary>
        private int runningAverageFactor;
        /// <summary>
        /// Counted twice in the enough-data check.
        /// </summary>
        private int excludedData;

        private List<PointF> values;
        private List<PointF> normalizedValues;
        private List<PointF> smoothingValues;
        private List<PointF> normalizedSmoothingValues;

        /// <summary>
        /// Read and set by ProcessParameters.dataFilter. Assigning a new list through
        /// getCurveValues does not clear it, so that new data would stay unfiltered.
        /// </summary>
        private bool isFiltered;

        public StepCurveData()
        {
            t50 = 0;
            P = 0;
            tf = 0;

            max = 0;
            min = 0;
            regression = 0;

            nWash = 1;

            values = new List<PointF>();
            normalizedValues = new List<PointF>();
            smoothingValues = new List<PointF>();
            normalizedSmoothingValues = new List<PointF>();

            isSTD = false;
            isEnd = false;
            isNormalized = false;

            // Both ids start at -1, whereas StepTemplate ids start at 0.
            stepTemplateId = -1;
            stepId = -1; 

            coupleName = "";

            triggerLevel = 30;
            samplingInterval = 100;
            runningAverageFactor = 0;
            excludedData = 10;

            isFiltered = false;

            t99 = 0;
            washName = "";
        }

        public float getSetT99
        {
            get { return t99; }
            set { t99 = value; }
        }
        public float getSetRegression
        {
            get { return regression; }
            set { regression = value; }
        }

        public bool getSetIsDataFiltered
        {
            get { return isFiltered; }
            set { isFiltered = value; }
        }

        public int getSetStepRunnigAverageFactor
        {
            get { return runningAverageFactor; }
            set { runningAverageFactor = value; }
        }

        public int getSetStepExcludedData
        {
            get { return excludedData; }
            set { excludedData = value; }
        }

        public int getSetStepSamplingInterval
        {
            get { return samplingInterval; }
            set { samplingInterval = value; }
        }

        public int getSetStepTriggerLevel
        {
            get { return triggerLevel; }
            set { triggerLevel = value; }
        }

        public string getSetCoupleName
        {
            get { return coupleName; }
            set { coupleName = value; }
        }

        public string getSetWashName
        {
            get { return washName; }
            set { washName = value; }
        }

        public bool getSetIsEnd
        {
            get { return isEnd; }
            set { isEnd = value; }
        }

        public bool getSetIsSTD
        {
            get { return isSTD; }
            set { isSTD = value; }
        }

        public bool getIsNormalized
        {
            get { return isNormalized; }
            set { isNormalized = value; }
        }

        public float getSett50
        {
            get { return t50; }
            set { t50 = value; }
        }

        public float getSetP
        {
            get { return P; }
            set { P = value; }
        }

        public int getSettf
        {
            get { return tf; }
            set { tf = value; }
        }

        public int getSetWash
        {
            get { return nWash; }
            set { nWash = value; }
        }

        public float getSetMaximum
        {
            get { return max; }
            set { max = value; }
        }

        public float getSetMinimum
        {
            get { return min; }
            set { min = value; }
        }

        public List<PointF> getCurveValues
        {
            get { return values; }
            // The new list is overwritten at once, so this setter and the three below store the
            // caller's own list, not a copy, and later changes by either side are shared.
            set { values = new List<PointF>(); values = value; }
        }

        public List<PointF> getCurveNormalizeValues
        {
            get { return normalizedValues; }
            set { normalizedValues = new List<PointF>(); normalizedValues = value; }
        }

        public List<PointF> getCurveSmoothingValues
        {
            get { return smoothingValues; }
            set { smoothingValues = new List<PointF>(); smoothingValues = value; }
        }

        public List<PointF> getCurveNormalizedSmoothingValues 
        {
            get { return normalizedSmoothingValues; }
            set { normalizedSmoothingValues = new List<PointF>(); normalizedSmoothingValues = value; }
        }

        public int getSetStepId
        {
            get { return stepId; }
            set { stepId = value; }
        }

        public int getSetStepTemplateId
        {
            get { return stepTemplateId; }
            set { stepTemplateId = value; }
        }
    }
}
