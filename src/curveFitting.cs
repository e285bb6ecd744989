using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Steema.TeeChart.Styles;
using Steema.TeeChart;

namespace AlmeNia
{
    /// <summary>
    /// Class that will make all the steps to fit a curve given a form with the proper parameters
    /// and a dictionary with all timestes
    /// </summary>
    public class curveFitting
    {
        /// <summary>
        /// Atribute that contains all the observed values we have to fit
        /// </summary>
        Dictionary<float, float> observedValues; //vector of all observed values
        /// <summary>
        /// Atribute that contains the target value
        /// </summary>
        internal float t50wait; //target value to fit

        //temp values

        /// <summary>
        /// attribute that contains the target value temporal
        /// </summary>
        internal float t50obs; //target value to temporary to calculae the best value to fit

        /// <summary>
        /// Attribute with the shape parameter
        /// </summary>
        internal float pwait; // control the shape of the curve

        //temporary

        /// <summary>
        /// temporary atribute with the shape parameter
        /// </summary>
        internal float pobs; //same as pwait

        /// <summary>
        /// attribute that contains the shape parameter limit value. 
        /// </summary>
        internal float p0; // limit value to pwait

        /// <summary>
        /// attribute to control if the curve has absoulte values instead of normalize values
        /// </summary>
        internal bool absValues;

        /// <summary>
        /// attribute with the number of points used to calculate the averages
        /// </summary>
        protected int mm;

        /// <summary>
        /// attribute to control the common value for target value (power negative of the time period)
        /// </summary>
        internal int resolution; //time resolution

        /// <summary>
        /// avtribute to control the factir for calculating the target value
        /// </summary>
        protected float timeToDataNumber;

        /// <summary>
        /// attribute to control how much fitting values have to be excluded
        /// </summary>
        internal int excluded;

        /// <summary>
        /// attribute with the upper asymptote value
        /// </summary>
        internal float v1;

        /// <summary>
        /// attribute with the lower asymptote value
        /// </summary>
        internal float v2;

        /// <summary>
        /// attribute with the mean value around the target point
        /// </summary>
        private float vm;

        /// <summary>
        /// attribute to control and auxiliar value for v2 or bottom value
        /// </summary>
        private float v2aux;

        /// <summary>
        /// Attribute to interate from 0 till this value
        /// </summary>
        internal int tlim; //limit to where values must be fitted

        /// <summary>
        /// Time values. Each value have to be divided by 10 to obtain the correct time number
        /// </summary>
        internal int Tf; //final time to cut a curve

        /// <summary>
        /// factor that divides the ranges into the steps of the fitting
        /// </summary>
        protected float dd;

        /// <summary>
        /// Attribute to control the number of steps until the method finish
        /// </summary>
        protected int steps; //max number of steps for a calcule

        //Diferences for calcule sigmoidal function values

        /// <summary>
        /// Difference for upper asymptote
        /// </summary>
        protected double dv; //dif for v1 & dif for v2

        /// <summary>
        /// difference for target value
        /// </summary>
        protected double dt; //dif for t50obs

        /// <summary>
        /// Difference for shape parameter
        /// </summary>
        protected double dp; //dif for pobs

        /// <summary>
        /// vector with all the x values to be fitted. These values would be the time from the curve more the time that were excluded
        /// </summary>
        internal List<double> xValues;

        /// <summary>
        /// values to be fitted
        /// </summary>
        internal List<double> yValues;

        /// <summary>
        /// vector with the time of the staple
        /// </summary>
        private List<double> timeVector; //vector with time

        /// <summary>
        /// vector with the normalize values of the steple. From 0 to 100.
        /// </summary>
        private List<double> valuesVector; //vector with values

        //variables to be stored in the sigmoidal function
        /// <summary>
        /// Vector with the fitted values 
        /// </summary>
        internal List<PointF> lastSigmoidValues;

        /// <summary>
        /// vector with the values to be fitted. This vector contains the steple values ONLY
        /// </summary>
        internal List<PointF> stepValues; //a copy of the step values

        /// <summary>
        /// Name of the file to be loaded
        /// </summary>
        private string fileToLoad;

        /// <summary>
        /// Parent form
        /// </summary>
        private ParentForm parent;

        /// <summary>
        /// Array list that will contains the fitten values
        /// </summary>
        private ArrayList results;

        /// <summary>
        /// R^2 (regression)
        /// </summary>
        private double regression;

        /// <summary>
        /// variable to store t99
        /// </summary>
        private int t99;

        /// <summary>
        /// curveFitting constructor
        /// </summary>
        public curveFitting()
        {
            // Every field must be reset here before any fitting, because analizeData adds onto v1
            // and vm instead of assigning them (the drawing overload resets them itself).
            iniValues();
        }

        /// <summary>
        /// Method to initizalize all the values to be fitted
        /// </summary>
        private void iniValues()
        {
            fileToLoad = "";
            observedValues = new Dictionary<float, float>();
            t50wait = t50obs = pwait = pobs = 0;
            // mm is how many samples are averaged for the upper level and taken on each side of
            // the half-way index for the mean.
            mm = 10;
            resolution = 100;
            // This many samples are dropped from both the start and the end of the step data
            // before fitting.
            excluded = 10;
            v1 = vm = v2 = v2aux = 0;
            tlim = 0;
            timeVector = new List<double>();
            valuesVector = new List<double>();
            xValues = new List<double>(); //vector with time
            yValues = new List<double>(); //vector with values
            lastSigmoidValues = new List<PointF>();
            stepValues = new List<PointF>(); // a copy of the steps
            // Each parameter's trial step is its range divided by dd. For example, v1 = 100 and v2
            // = 0 give dv = 0.5.
            dd = 200;
            steps = 0;
            dv = dt = dp = 0;
            Tf = 0; //final time of curve in 10th number
            results = new ArrayList();
            absValues = false;
            regression = 0;
            t99 = 0;
        }

        /// <summary>
        /// Method to fit a curve itself
        /// </summary>
        /// <param name="curveData">object with all the values in the curve</param>
        /// <param name="parameters">parameters to fit the curve. 0 position have the target value and 1 position have the shape parameter</param>
        /// <param name="chart">TChart object that will contains the fitted line</param>
        /// <param name="serie">Id of the serie that will store the curve</param>
        /// <param name="normalizeData">boolean to control if the data is normalize or absoluted</param>
        internal void simpleFitCurve(StepCurveData curveData, ArrayList parameters, ref TChart chart, int serie, bool normalizeData)
        {
            int limit = 0;
            double d = 0;
            // The caller picks the normalised or the absolute smoothed series. Everything below
            // reads only this list.
            List<PointF> stepsValues = normalizeData == true ? curveData.getCurveNormalizedSmoothingValues : curveData.getCurveSmoothingValues;
            //limit always must be less than stepsValue because must be out autonormalization
            if (curveData.getSettf > stepsValues.Count() || curveData.getSettf == 0)
            {
                limit = stepsValues.Count();
            }
            else
            {
                limit = curveData.getSettf;
            }
            if (lastSigmoidValues.Count > 0)
            { lastSigmoidValues.Clear(); }
            //if we are not autonormalizing, we have to obtain this values from previous process
            if (!absValues)
            {
                // Without auto-normalisation, v1 and v2 must already hold the levels found by an
                // earlier fit.
                d = v1 - v2; //we have to substract both values to obtain the difference        
            }
            else
            {
                stepValues = stepsValues; //storing the step values
                // The parameters are parsed with the current culture, so the decimal separator
                // must match the user's locale.
                t50wait = float.Parse(parameters[0].ToString());
                pwait = float.Parse(parameters[1].ToString());
                // analizeData refits v1, v2, t50obs and pobs from stepValues. The curve below
                // still uses the form's target and shape values.
                analizeData(); //we call analizeData function to assing the new v1, v2 and pobs values 
                d = v1 - v2;
            }
            //calcule sigmoid values
            for (int i = excluded; i < limit - excluded; i++)
            {
                double Yvalue = 0;
                double Xvalue = stepsValues[i].X;
                //calcule curve
                double dObs = 1 + Math.Pow(Xvalue / double.Parse(parameters[0].ToString()), double.Parse(parameters[1].ToString()));
                Yvalue = v2 + (d / dObs);
                chart.Series[serie].Add(Xvalue, Yvalue);
                lastSigmoidValues.Add(new PointF((float)Xvalue, (float)Yvalue));
            }
        }
        /// <summary>
        /// This overload works like the one above, but always on the absolute smoothed values.
        /// </summary>
        internal virtual void simpleFitCurve(StepCurveData curveData, ArrayList parameters, ref TChart chart, int serie)
        {
            int limit = 0;
            double d = 0;
            //limit always must be less than stepsValue because must be out autonormalization
            if (curveData.getSettf > curveData.getCurveSmoothingValues.Count() || curveData.getSettf == 0)
            {
                limit = curveData.getCurveSmoothingValues.Count();
            }
            else
            {
                limit = curveData.getSettf;
            }
            if (lastSigmoidValues.Count > 0)
            { lastSigmoidValues.Clear(); }
            //if we are not autonormalizing, we have to obtain this values from previous process
            if (!absValues)
            {
                d = v1 - v2; //we have to substract both values to obtain the difference    
            }
            else
            {
                stepValues = curveData.getCurveSmoothingValues; //storing the step values
                t50wait = float.Parse(parameters[0].ToString());
                pwait = float.Parse(parameters[1].ToString());
                analizeData(); //we call analizeData function to assing the new v1, v2 and pobs values 
                d = v1 - v2;
            }
            //calcule sigmoid values
            for (int i = excluded; i < limit - excluded; i++)
            {
                double Yvalue = 0;
                double Xvalue = curveData.getCurveSmoothingValues[i].X;
                //calcule curve
                double dObs = 1 + Math.Pow(Xvalue / double.Parse(parameters[0].ToString()), double.Parse(parameters[1].ToString()));
                Yvalue = v2 + (d / dObs);
                chart.Series[serie].Add(Xvalue, Yvalue);
                lastSigmoidValues.Add(new PointF((float)Xvalue, (float)Yvalue));
            }
        }

        /// <summary>
        /// Method that will calcule the difference between values 
        /// </summary>
        /// <param name="listPoints">List of points of our curve (the exactly curve)</param>
        /// <returns>A value with the diference</returns>
        internal double calculeDiff(List<PointF> listPoints, bool isFirstFitting)
        {
            // The loop below builds the least-squares sums for a straight line through mm samples,
            // starting after the excluded ones. The list must therefore hold at least excluded +
            // mm points.
            double sumx = 0.0;
            double sumx2 = 0.0;
            double sumy = 0.0;
            double sumxy = 0.0;
            double prom = 0.0;
            double val = 0.0;
            int index = 0;
            // Converts the target time into a sample index. With resolution 100 the factor is 10,
            // so t50wait = 2.5 gives index 25.
            index = (int)(t50wait * timeToDataNumber);
            for (int i = excluded; i < mm + excluded; i++)
            {
                sumx += listPoints[i].X;
                sumx2 += Math.Pow(listPoints[i].X, 2);
                sumy += listPoints[i].Y;
                sumxy += listPoints[i].X * listPoints[i].Y;
            }
            if (index >= listPoints.Count)
            {
                // If the computed index runs past the data, the first sample whose time reaches
                // the target is used instead. If none does, the last sample is.
                index = listPoints.FindIndex(x => x.X >= (int)t50wait); //try to find a value with X value similar
                if (index < 0)
                {
                    index = listPoints.Count - 1;
                }
            }
            // This is the intercept at x = 0 of the regression line, used as the starting level.
            prom = ((sumy * sumx2) - (sumx * sumxy)) / ((mm * sumx2) - Math.Pow(sumx, 2));
            // This mirrors the start level through the sample at the target index, so that sample
            // lies half-way between them. For example, prom = 100 and Y = 60 give v2 = 20.
            val = prom - (2 * (prom - listPoints[index].Y));
            v2 = (float)val;
            return prom - val;
        }

        private int firstFittingLimit()
        {
            // This is the multiplier for the first-fit range at each known resolution. Any
            // resolution not listed, 100 included, uses 5.
            int limit = 5;
            if (resolution == 200)
            {
                limit = 10;
            }
            else if (resolution == 300)
            {
                limit = 15;
            }
            else if (resolution == 1000)
            {
                limit = 50;
            }
            else if (resolution == 3000)
            {
                limit = 150;
            }
            else if (resolution == 10000)
            {
                limit = 500;
            }
            return limit;
        }
        /// <summary>
        /// Method that will calcule the best value for start fitting the curve with a partial sigmoidal 
        /// function and the v1 and v2 way for start.
        /// </summary>
        /// <param name="curveData">StepturveData with all values</param>
        /// <param name="parameters">Vector with the parametres obtaineds with the form</param>
        /// <param name="chart">Teechart to draw the curve</param>
        /// <param name="serie">Id of the serie to draw the curve</param>
        internal void firstFitting(StepCurveData curveData, ArrayList parameters, ref TChart chart, int serie)
        {
            
            double diff = 0.0;
            t50wait = float.Parse(parameters[0].ToString());
            pwait = float.Parse(parameters[1].ToString());
            int index = (int)(t50wait * timeToDataNumber) + mm;
            diff = calculeDiff(curveData.getCurveSmoothingValues, true);
            // Without a final time, the range scales with the resolution lookup. Otherwise it
            // scales with Tf converted into samples.
            tlim = index * (Tf == 0 ? firstFittingLimit() : (int)(Tf * timeToDataNumber)); //we are going to interate from 0 till this value
            // The preview curve starts at time 1 and advances 0.1 per drawn point, independent of
            // the sample times.
            double Xvalue = 1;
            //calcule curve
            for (int i = excluded, end = Tf == 0 ? tlim : (int)(Tf * timeToDataNumber); i < end; i += 1)
            {
                double Yvalue = 0.0;
                double dObs = 1 + Math.Pow(Xvalue / t50wait, pwait);
                Yvalue = v2 + (diff / dObs);
                chart.Series[serie].Add(Xvalue, Yvalue);
                //adding new values
                Xvalue += 0.1;
            }
        }

        /// <summary>
        /// Method that prepares the step values, estimates the initial sigmoid parameters and fits the curve
        /// </summary>
        internal virtual void analizeData()
        {
            int limit = 0;
            int indTarget = 0;
            // In auto-normalisation the vectors are rebuilt. Otherwise new samples are appended to
            // whatever they already hold.
            if (absValues) //if is the autonormalization, we need to clear this because we will add new values
            { xValues.Clear(); yValues.Clear(); }
            for (int i = excluded; i < stepValues.Count - excluded; i++)
            {
                xValues.Add(stepValues[i].X);
                yValues.Add(stepValues[i].Y);
            }
            if (t50wait == 0)
            {
                // With no target given, the half-way time defaults to half the sample count, and
                // that value is used directly as an index.
                t50wait = stepValues.Count / 2f;
                indTarget = (int)(t50wait) + mm; //getting limit
            }
            else
            { indTarget = (int)(t50wait * timeToDataNumber) + mm; } //getting limit
            if (indTarget >= xValues.Count)
            {
                // The index is clamped to the last sample so the loops below stay in range.
                indTarget = xValues.Count - 1;
            }
            if (pwait == 0)
            { pwait = 2; }
            if (xValues.Count > indTarget)
            {
                // After this loop, limit equals indTarget. It is the centre of the window used for
                // the mid-level mean.
                for (limit = 0; limit < indTarget; limit++)
                {
                    double xvalue = xValues[limit];
                    double yvalue = yValues[limit];
                }

            }
            else
            {
                double xvalue = xValues[limit];
                double yvalue = yValues[limit];
            }
            valuesVector = yValues;//copying values to valuesVector
            //calcule v1 value
            for (int i = 0; i < mm; i++)
            {
                v1 += (float)yValues[i];
            }
            v1 /= mm;
            //Calcule v2 index points
            int i2 = limit - mm;
            int j = limit + mm + 1;
            if (i2 < 0)
            {
                i2 = 0;
            }
            if (j > yValues.Count)
            {
                j = yValues.Count; ;
            }
            //Calcule v2 as the middle point know index
            while (i2 < j)
            {
                vm += (float)yValues[i2];
                i2++;
            }
            // The sum is divided by 2mm + 1 even when the window was clipped at either end.
            vm /= (2 * mm) + 1;
            // This places the mean half-way between v1 and v2, so v2 = 2 * vm - v1. For example,
            // v1 = 100 and vm = 60 give v2 = 20.
            v2 = v1 - (2 * (v1 - vm));
            v2aux = v2; //storing value
            // The fit range is five times the centre index, capped at the data length.
            tlim = limit * 5;
            if (tlim > valuesVector.Count)
            { tlim = valuesVector.Count; }
            for (int indexVector = 0; indexVector < tlim; indexVector++)
            {
                double valTime = xValues[indexVector];
                timeVector.Add(valTime);
            }
            t50obs = t50wait;
            pobs = pwait;
            fitCurve();
            sigmoidalFitting();
        }

        /// <summary>
        /// Method to calculate the factor that converts time into data number
        /// </summary>
        internal void calculeFactorTimeToDataNumber()
        {
            //1000 mili seconds / resolution
            timeToDataNumber = (float)(1000d / resolution);
        }

        /// <summary>
        /// Method that prepares the step values, estimates the initial sigmoid parameters and draws the curve
        /// </summary>
        /// <param name="full">true to make the full sigmoidal fitting</param>
        /// <param name="serie">TChart object where the curve will be drawn</param>
        /// <param name="nserie">Id of the serie where the curve will be drawn</param>
        internal void analizeData(bool full, ref TChart serie, int nserie)
        {
            int limit = 0;
            int indTarget = 0;
            // The analysis starts from the step values alone, so a second call draws the same curve.
            xValues.Clear(); yValues.Clear();
            v1 = vm = 0;
            for (int i = excluded; i < stepValues.Count - excluded; i++)
            {
                xValues.Add(stepValues[i].X);
                yValues.Add(stepValues[i].Y);
            }
            if (t50wait == 0)
            {
                t50wait = stepValues.Count / 2f;
                indTarget = (int)(t50wait) + mm; //getting limit
            }
            else
            { indTarget = (int)(t50wait * timeToDataNumber) + mm; } //getting limit
            if (pwait == 0)
            { pwait = 2; }
            if (indTarget >= xValues.Count)
            {
                indTarget = xValues.Count - 1;
            }
            if (xValues.Count > indTarget)
            {
                for (limit = 0; limit < indTarget; limit++)
                {
                    double xvalue = xValues[limit];
                    double yvalue = yValues[limit];
                }

            }
            else
            {
                double xvalue = xValues[limit];
                double yvalue = yValues[limit];
            }
            valuesVector = yValues;//copying values to valuesVector
            // Clamping mm keeps the averaging below inside short data sets.
            if (mm > xValues.Count)
            {
                mm = xValues.Count;
            }
            //calcule v1 value
            for (int i = 0; i < mm; i++)
            {
                v1 += (float)yValues[i];
            }
            v1 /= mm;
            //Calcule v2 index points
            int i2 = limit - mm;
            int j = limit + mm + 1;
            if (i2 < 0)
            {
                i2 = 0;
            }
            if (j > yValues.Count)
            {
                j = yValues.Count; ;
            }
            //Calcule v2 as the middle point know index
            while (i2 < j)
            {
                vm += (float)yValues[i2];
                i2++;
            }
            vm /= (2 * mm) + 1;
            v2 = v1 - (2 * (v1 - vm));
            v2aux = v2; //storing value
            tlim = limit * 5;
            if (tlim > valuesVector.Count)
            { tlim = valuesVector.Count; }
            for (int indexVector = 0; indexVector < tlim; indexVector++)
            {
                double valTime = xValues[indexVector];
                timeVector.Add(valTime);
            }
            t50obs = t50wait;
            pobs = pwait;
            // A partial run only draws the curve from the estimates. A full run refines the
            // estimates first.
            if (!full)
            {
                fitCurve(nserie, ref serie);
            }
            if (full) { sigmoidalFitting(nserie, ref serie); }
        }

        /// <summary>
        /// Method to fit a curve itself
        /// </summary>
        internal virtual void fitCurve()
        {
            // This local dv hides the field dv used as the v1/v2 trial step.
            double dv = v1 - v2; //dif between v1 and v2
            //clear sigmoid vector values for clean
            lastSigmoidValues.Clear();
            //calcule sigmoid values
            for (int i = 0; i < tlim; i++)
            {


                double Yvalue = 0;
                double Xvalue = xValues[i];

                //calcule curve
                double dObs = 1 + Math.Pow((Xvalue / t50obs), pobs);
                Yvalue = v2 + (dv / dObs);
                lastSigmoidValues.Add(new PointF((float)Xvalue, (float)Yvalue));
            }
        }

        /// <summary>
        /// Method to fit a curve itself
        /// </summary>
        /// <param name="serie">Id of the serie where the curve will be stored</param>
        /// <param name="chart">TChart object where the curve will be storen</param>
        internal void fitCurve(int serie, ref TChart chart)
        {
            double dv = v1 - v2; //dif between v1 and v2
            //clear sigmoid vector values for clean
            chart.Series[serie].Clear();
            lastSigmoidValues.Clear();
            //calcule sigmoid values
            for (int i = 0; i < tlim; i++)
            {


                double Yvalue = 0;
                double Xvalue = xValues[i];

                double dObs = 1 + Math.Pow((Xvalue / t50obs), pobs);
                Yvalue = v2 + (dv / dObs);
                //calcule curve
                chart.Series[serie].Add(Xvalue, Yvalue);
                lastSigmoidValues.Add(new PointF((float)Xvalue, (float)Yvalue));
            }
        }


        /// <summary>
        /// Method that sets the initial sigmoid parameters and refines them by least squares
        /// </summary>
        internal virtual void sigmoidalFitting()
        {
            double initv1 = 0.0;
            double initv2 = 0.0;
            double initt50 = 0.0;
            // The number of samples is the upper bound for tlim.
            int length = yValues.Count(); //INIT DATA
            int i = 0;
            int i2 = 0;
            double det = 1;

            //Getting t50obs for v1 and v2
            //get the average
            for (int j = 0; j < mm; j++)
            {
                initv1 += yValues[j];
            }
            initv1 /= mm;
            List<double> v2list = new List<double>(yValues); //copying list
            // initv2 is the smallest observed value. Sorting a copy leaves yValues in time order.
            v2list.Sort();
            initv2 = v2list[0];
            // This finds the first sample at or below the mid-level. It always stops because the
            // minimum lies below the mid-level.
            for (double aux = (initv1 + initv2) / 2; yValues[i] > aux; i++) // buscando punto
            {

            }
            initt50 = xValues[i]; //encontramos t50


            // This finds the first sample that reaches the minimum, which becomes the default fit
            // range.
            for (; yValues[i2] > initv2; i2++)
            {

            }
            // Tf is used here as a sample count.
            if (Tf != 0) { tlim = Tf; } else { tlim = i2; }
            if (tlim > length)
            {
                tlim = length;
            }
            p0 = pwait;
            // The trial steps are 1/dd of the initial range, half-way time and shape.
            dv = (initv1 - initv2) / dd;
            dt = initt50 / dd;
            dp = p0 / dd;
            v1 = (float)initv1;
            v2 = (float)initv2;
            t50obs = (float)initt50;
            pobs = p0;
            fitCurve();
            steps = 0;
            // Refinement continues while leastSquare reports positive curvature, for at most 1000
            // rounds. After that the current values are kept.
            while (det > 0)
            {
                steps += 1;
                if (steps > 1000)
                {
                    return;
                }
                det = leastSquare();
            }
        }
        /// <summary>
        /// Method that sets the initial sigmoid parameters, refines them by least squares and draws the curve
        /// </summary>
        /// <param name="serie">Id of the serie where the curve will be drawn</param>
        /// <param name="chart">TChart object where the curve will be drawn</param>
        private void sigmoidalFitting(int serie, ref TChart chart)
        {
            double initv1 = 0.0;
            double initv2 = 0.0;
            double initt50 = 0.0;
            int length = yValues.Count(); //INIT DATA
            int i = 0;
            int i2 = 0;
            double det = 1;

            //Getting t50obs for v1 and v2
            //get the average
            for (int j = 0; j < mm; j++)
            {
                initv1 += yValues[j];
            }
            initv1 /= mm;
            List<double> v2list = new List<double>(yValues); //copying list
            v2list.Sort();
            initv2 = v2list[0];
            for (double aux = (initv1 + initv2) / 2; yValues[i] > aux; i++) // buscando punto
            {

            }
            initt50 = xValues[i]; //encontramos t50


            for (; yValues[i2] > initv2; i2++)
            {

            }
            if (Tf != 0) { tlim = Tf; } else { tlim = i2; }
            if (tlim > length)
            {
                tlim = length;
            }
            p0 = pwait;
            dv = (initv1 - initv2) / dd;
            dt = initt50 / dd;
            dp = p0 / dd;
            v1 = (float)initv1;
            v2 = (float)initv2;
            t50obs = (float)initt50;
            pobs = p0;
            fitCurve();
            steps = 0;
            while (det > 0)
            {
                steps += 1;
                // This overload allows fewer rounds, 500, and then always redraws the curve.
                if (steps > 500)
                {
                    break;
                }
                det = leastSquare();
            }
            fitCurve(serie, ref chart);
        }

        /// <summary>
        /// Method to get the max value of the fitted values
        /// </summary>
        /// <returns>a floating value with the max value of the fitten values</returns>
        public float getMaxValue()
        {
            // Rounded to one decimal place for display, and also reused as a fallback level.
            return (float)Math.Round(v1, 1);
        }

        /// <summary>
        /// Method to get the min value of the fitted values
        /// </summary>
        /// <returns>a floating value with the min value of the fitten values</returns>
        public float getMinValue()
        {
            return (float)Math.Round(v2, 1);
        }

        /// <summary>
        /// Method that makes one least square step over the sigmoid parameters
        /// </summary>
        /// <returns>the value that controls if the fitting must go on</returns>
        internal virtual double leastSquare()
        {
            double suma1 = 0.00; //sum before modifing values
            double suma2 = 0.00; //sum increasing by dv position 0 about pos 1& 2, dt position in position 0 about pos 1 & 3 and
            double suma3 = 0.0; //sum increasing by dt position 1 about pos 1 & 2, dp position in position 2 about pos 1 & 4
            double suma4 = 0.0; //sum increasing by dp position 0 about position 1 & 3
            double suma5 = 0.0; //sum half a trial step down the slope, abscissa 1
            double suma8 = 0.0; //sum increasing by dp position 3
            double suma6 = 0.0; //sum a whole trial step down the slope, abscissa 2
            double[,] valores = new double[4, 4]; //matrix values to store
            double val1 = 0; //value temporal val1
            // Each row of valores raises exactly one parameter by its trial step. The rows are v1,
            // v2, t50 and p.
            valores[0, 0] = v1 + dv; valores[1, 0] = v1; valores[2, 0] = v1; valores[3, 0] = v1; //include all v1 values
            valores[0, 1] = v2; valores[1, 1] = v2 + dv; valores[2, 1] = v2; valores[3, 1] = v2; //Include all v2 values
            valores[0, 2] = t50obs; valores[1, 2] = t50obs; valores[2, 2] = t50obs + dt; valores[3, 2] = t50obs; //include all t50obs
            valores[0, 3] = pobs; valores[1, 3] = pobs; valores[2, 3] = pobs; valores[3, 3] = pobs + dp;

            //Calcula la sumatoria de las diferencias al cuadrado de V1 con sus valores incrementados y saca el delta de esta diferencia
            for (int n = 0; n < tlim; n++)
            {
                // suma1 is the squared residual of the current curve over the first tlim samples.
                suma1 += Math.Pow(yValues[n] - lastSigmoidValues[n].Y, 2);
            }
            v1 = (float)valores[0, 0];
            v2 = (float)valores[0, 1];
            t50obs = (float)valores[0, 2];
            pobs = (float)valores[0, 3];
            // Each trial sets all four parameters from one row and redraws lastSigmoidValues
            // before summing. The order of these blocks matters.
            fitCurve();

            //calcula la sumatoria de las diferencias al cuadrado de v2 con sus valores incrementados y saca el delta de esta diferencia
            for (int m = 0; m < tlim; m++)
            {
                suma2 += Math.Pow(yValues[m] - lastSigmoidValues[m].Y, 2);
            }
            v1 = (float)valores[1, 0];
            v2 = (float)valores[1, 1];
            t50obs = (float)valores[1, 2];
            pobs = (float)valores[1, 3];
            fitCurve();
            // calcula la sumatoria de las diferencias al cuadrado de t50obs con sus valores incrementados y saca el delta de esta diferencia
            for (int n = 0; n < tlim; n++)
            {
                suma3 += Math.Pow(yValues[n] - lastSigmoidValues[n].Y, 2);
            }
            v1 = (float)valores[2, 0];
            v2 = (float)valores[2, 1];
            t50obs = (float)valores[2, 2];
            pobs = (float)valores[2, 3];
            fitCurve();

            //calcula la sumatoria de las diferencias al cuadrado de v1 con sus valores incrementados y saca el delta de esta diferencia
            for (int n = 0; n < tlim; n++)
            {
                suma4 += Math.Pow(yValues[n] - lastSigmoidValues[n].Y, 2);
            }
            v1 = (float)valores[3, 0];
            v2 = (float)valores[3, 1];
            t50obs = (float)valores[3, 2];
            pobs = (float)valores[3, 3];
            fitCurve();
            for (int n = 0; n < tlim; n++)
            {
                suma8 += Math.Pow(yValues[n] - lastSigmoidValues[n].Y, 2);
            }
            // The last trial raised p; it is put back, so all four hold their current values again.
            pobs = (float)valores[2, 3];


            //SUMATORIA REFINADA Y COMPLETA... todas las distancias se calculan haciendo pitagoras. son las funciones de las dif que se tratan
            double[] difs = new double[] { suma2 - suma1, suma3 - suma1, suma4 - suma1, suma8 - suma1 };
            double dif = 0;
            for (int i = 0; i < difs.Length; i++)
            { dif += Math.Pow(difs[i], 2); }
            dif = Math.Sqrt(dif);
            for (int i = 0; i < difs.Length; i++)
            {
                difs[i] = (difs[i] * -1) / dif;
            }

            val1 = suma1;

            // suma5 is measured half a trial step down the slope from the current values (val1,
            // abscissa 0), suma6 a whole one: abscissae 1 and 2 count half trial steps.
            v1 = (float)(v1 + (difs[0] * dv / 2));
            v2 = (float)(v2 + (difs[1] * dv / 2));
            t50obs = (float)(t50obs + (difs[2] * dt / 2));
            pobs = (float)(pobs + (difs[3] * dp / 2));
            fitCurve();//suma sigmoidal f(v1,v2,t50,p)

            for (int n = 0; n < tlim; n++)
            {
                suma5 += Math.Pow(yValues[n] - lastSigmoidValues[n].Y, 2);
            }
            v1 = (float)(v1 + (difs[0] * dv / 2));
            v2 = (float)(v2 + (difs[1] * dv / 2));
            t50obs = (float)(t50obs + (difs[2] * dt / 2));
            pobs = (float)(pobs + (difs[3] * dp / 2));
            fitCurve();
            for (int n = 0; n < tlim; n++)
            {
                suma6 += Math.Pow(yValues[n] - lastSigmoidValues[n].Y, 2);
            }

            // This is the determinant of the matrix of rows [x², x, 1] for x = 0, 1, 2, which
            // equals -2. Cramer's rule then gives a parabola through the three residual sums.
            double det = calculeMatrixDeterminant(new double[,] { { 0, 0, 1 }, { 1, 1, 1 }, { 4, 2, 1 } });
            // a is the quadratic coefficient of that parabola, and b is its linear one.
            double a = calculeMatrixDeterminant(new double[,] { { val1, 0, 1 }, { suma5, 1, 1 }, { suma6, 2, 1 } }) / det;
            double b = calculeMatrixDeterminant(new double[,] { { 0, val1, 1 }, { 1, suma5, 1 }, { 4, suma6, 1 } }) / det;
            // m0 = -b / 2a is the vertex of the parabola, the step length with the lowest residual
            // along the downhill direction.
            double m0 = -b / 2 / a;

            // Each parameter moves from its current value (the trial rows that leave it unchanged)
            // by m0 times its gradient share times half its trial step.
            v1 = (float)(valores[1, 0] + (m0 * difs[0] * dv / 2));
            v2 = (float)(valores[0, 1] + (m0 * difs[1] * dv / 2));
            t50obs = (float)(valores[0, 2] + (m0 * difs[2] * dt / 2));
            pobs = (float)(valores[0, 3] + (m0 * difs[3] * dp / 2));

            // A NaN half-way time or shape is replaced by 0 so later powers and divisions receive
            // a number.
            if (float.IsNaN(t50obs))
            {
                t50obs = 0;
            }
            if (float.IsNaN(pobs))
            {
                pobs = 0;
            }


            // A half-way time or shape that was NaN, now 0, makes v1 and v2 fall back to the
            // observed extremes.
            if (t50obs == 0 || pobs == 0)
            {
                getRealMaxAndMin();
                v1 = getMaxValue();
                v2 = getMinValue();
            }

            fitCurve();
            // The quadratic coefficient is returned. A value of zero or less ends the refinement
            // loop.
            return (a);
        }

        /// <summary>
        /// Method to calculate the determinant of a 3x3 matrix
        /// </summary>
        /// <param name="val">3x3 matrix</param>
        /// <returns>the determinant of the matrix</returns>
        internal virtual double calculeMatrixDeterminant(double[,] val)
        {
            // This is the rule of Sarrus for a 3x3 determinant: three forward diagonals minus
            // three backward diagonals.
            double forward = val[0, 0] * val[1, 1] * val[2, 2]
                        + val[0, 1] * val[1, 2] * val[2, 0]
                        + val[0, 2] * val[1, 0] * val[2, 1];
            double backward = -(val[2, 0] * val[1, 1] * val[0, 2]) -
                         val[0, 0] * val[2, 1] * val[1, 2] -
                         val[1, 0] * val[0, 1] * val[2, 2];
            return forward + backward;
        }

        /// <summary>
        /// Method to get the real max and min values of the step values
        /// </summary>
        internal void getRealMaxAndMin()
        {
            int limit = 0;
            float fmin = 0;
            float fmax = 0;
            // A Tf of 0, or one larger than the data, means the whole step series is scanned.
            if (Tf > stepValues.Count() || Tf == 0)
            {
                limit = stepValues.Count();
            }
            else
            {
                limit = Tf;
            }
            //get min & max
            fmin = stepValues[excluded].Y;
            fmax = stepValues[excluded].Y;
            for (int i = excluded; i < limit - excluded; i++) //first = last=10
            {

                if (fmin > stepValues[i].Y)
                {
                    fmin = stepValues[i].Y;
                }
                if (fmax < stepValues[i].Y)
                {

                    fmax = stepValues[i].Y;

                }

            }
            v1 = fmax;
            v2 = fmin;
        }

        /// <summary>
        /// Method to calculate t99
        /// </summary>
        internal void calculateT99()
        {
            //t99= t50 * 100^(1/p)
            t99 = (int)(t50obs * Math.Pow(100, (1 / pobs)));
        }

        /// <summary>
        /// Method to calculate R^2 of the fitted curve
        /// </summary>
        internal void calculateRegresion()
        {
            double sum = 0; //to calcule R^2
            double mean = 0;
            double suma = 0;
            double mv1mv2 = v1 - v2;
            double dif;
            for (int i = 0; i < xValues.Count; i++)
            {
                // Residuals are taken over all trimmed samples, not just the tlim fit range.
                dif = 1 + Math.Pow((xValues[i] / t50obs), pobs);
                suma += Math.Pow(yValues[i] - (v2 + (mv1mv2 / dif)), 2);
            }
            for (int i = 0; i < xValues.Count; i++)
            {
                mean += yValues[i];
            }
            mean /= xValues.Count;
            for (int i = 0; i < xValues.Count; i++)
            {
                sum += Math.Pow(yValues[i] - mean, 2);
            }
            // R² = 1 - SSres / SStot, rounded to four places. Constant data make SStot zero, which
            // gives an infinite or NaN result.
            regression = Math.Round(1 - (suma / sum), 4);
        }

        /// <summary>
        /// Get setter attribute for v2
        /// </summary>
        public float getSetVmin
        {
            get
            { return this.v2; }
            set
            { this.v2 = value; }
        }

        /// <summary>
        /// Setter and getter for v1 attribute
        /// </summary>
        public float getSetVmax
        {
            get
            { return this.v1; }
            set
            { this.v1 = value; }
        }

        /// <summary>
        /// Getter and setter attribute for t99
        /// </summary>
        public int getSett99
        {
            get
            { return this.t99; }
            set
            { this.t99 = value; }
        }

        /// <summary>
        /// Setter and getter for regression attribute
        /// </summary>
        public double getSetRegression
        {
            get
            { return this.regression; }
            set
            { this.regression = value; }
        }
    }
}
