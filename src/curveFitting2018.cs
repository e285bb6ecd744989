/*
 * Fits the sigmoid y = v2 + (v1 - v2) / (1 + (t / t50obs)^pobs) to a step-response curve and draws
 * it on a TeeChart series. analizeData copies the step values into xValues and yValues, leaving
 * out the excluded points at each end, then calls sigmoidalFitting. sigmoidalFitting takes
 * starting values from straight-line fits near the start and the midpoint, then calls leastSquare
 * until the returned parabola coefficients settle. Each leastSquare call reads lastSigmoidValues
 * as its baseline, so fitCurve must first have run with the current parameters; leastSquare leaves
 * that list refreshed for the next call. The parameters live in shared fields, and a nonzero
 * t50wait steers where later fits look for the midpoint.
 */
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MathNet.Numerics.Statistics;
using MathNet.Numerics.LinearRegression;
using Steema.TeeChart;

namespace AlmeNia
{
    class curveFitting2018 : curveFitting
    {
        /// <summary>
        /// Upper bound on leastSquare calls in sigmoidalFitting; reaching it means the coefficient
        /// spread never fell below 1%, and getIterationsOverflow then reports true.
        /// </summary>
        const int ITERATIONS = 500;
        /// <summary>
        /// Quadratic coefficient from the latest leastSquare call; it stays 1 until a fit runs.
        /// </summary>
        double a = 1;
	
	public curveFitting2018()
	{
	}


        internal override void analizeData()
        {
            // The lists are emptied first only when absValues is set; otherwise the copied points
            // are appended to whatever they already hold.
            if (absValues)
            {
                xValues.Clear();
                yValues.Clear();
            }

            // Skips excluded points at both ends; e.g. 100 step values with excluded = 5 copy
            // indices 5 to 94.
            for (int x = excluded; x < stepValues.Count - excluded; x++)
            {
                xValues.Add(stepValues[x].X);
                yValues.Add(stepValues[x].Y);
            }

            // tlim starts as the full point count; sigmoidalFitting may lower it when Tf is set.
            tlim = xValues.Count;
            sigmoidalFitting();
        }

        /// <summary>
        /// This method performe the curve fitting, applying the sigmoidal equation obtaining the middle value (point of inflection),
        /// the maximal and minimal values and the slope.
        /// </summary>
        internal override void sigmoidalFitting()
        {
            double initv1 = 0;
            double initv2 = 0;
            int length = yValues.Count;
            int index = 0;
            int k2 = 0;
            // Needs at least mm + 1 points, since GetRange throws otherwise.
            double[] xx = xValues.GetRange(0, mm + 1).ToArray<double>();
            double[] yy = yValues.GetRange(0, mm + 1).ToArray<double>();

            // The intercept p[0] of a straight line through the opening window, its value at x =
            // 0, becomes the starting level initv1.
            double[] p = Fit.Polynomial(xx, yy, 1, DirectRegressionMethod.QR);
            initv1 = p[0];
            // initv2 is the mean of the last mm + 1 values, the final level.
            for (int i = yValues.Count - (mm + 1); i < yValues.Count; i++)
            {
                initv2 += yValues[i];
            }
            initv2 /= (mm + 1);
            double ysigmoidal = (initv1 + initv2) / 2;
            // Counts the leading values strictly above the midpoint of the two levels and stops at
            // the first value at or below it, so for a falling curve index is the first crossing.
            foreach (double y in this.yValues)
            {
                if (!(y > ysigmoidal))
                {
                    break;
                }
                index++;
            }

            // Without a preset t50wait the crossing index is used; otherwise timeToDataNumber
            // turns the preset time into a sample index. Either way verifyIndexList keeps a full
            // window inside the list.
            if(t50wait == 0)
            {
                index = this.verifyIndexList(index);
            }
            else
            {
                index = (int)(t50wait * timeToDataNumber);
                index = this.verifyIndexList(index);
            }

            double[] temporalXvalue = new double[11];
            double[] temporalYvalue = new double[11];
            // Takes mm + 1 points centred on index; e.g. mm = 10 and index = 40 give indices 35 to
            // 45.
            try
            {
                // Verificación de que el rango de obtenido se encuentre dentro de la lista
                temporalXvalue = xValues.GetRange(index - mm / 2, mm + 1).ToArray<double>();
                temporalYvalue = yValues.GetRange(index - mm / 2, mm + 1).ToArray<double>();
            }
            catch (Exception)
            {
                // Verificación del rango obtenido dentro de los límites de la lista, en el caso que el rango inferior éste fuera del
                // de la lista
                if (index < index - mm + (mm + 1))
                {
                    // Falls back to the mm + 1 points ending just before index.
                    int m = index - (mm + 1);
                    int n = mm + 1;
                    temporalXvalue = xValues.GetRange(m, n).ToArray<double>();
                    temporalYvalue = yValues.GetRange(m, n).ToArray<double>();
                }
            }
            p = Fit.Polynomial(temporalXvalue, temporalYvalue, 1, DirectRegressionMethod.QR);
            // t50obs is where the window's straight line crosses the midpoint level.
            t50obs = (float)(((initv1 + initv2) / 2 - p[0]) / p[1]);
            // The model's slope at t50 is -(v1 - v2) * p / (4 * t50), solved here for p. Example:
            // levels 100 and 0, t50 = 10 and slope -5 give p = 2.
            pobs = (float)((-4 * p[1] * t50obs) / (initv1 - initv2));

            // If t50wait is 0
            if (t50wait == 0)
            {
                // The first fit stores its estimates as t50wait and pwait, so later runs on this
                // object use them to place the window.
                t50wait = t50obs;
                pwait = pobs;
            }

            while (yValues[k2] > initv2 && k2 < yValues.Count - 1)
            {
                k2++;
            }

            // This part of the code calculate the tlim index for the Tf value
            if (Tf != 0)
            {
                // Sets tlim to the first index whose time, truncated to an integer, reaches Tf; if
                // none does, tlim keeps its earlier value.
                for (int x = 0; x < xValues.Count; x++)
                {
                    if ((int)xValues[x] >= Tf)
                    {
                        tlim = x;
                        break;
                    }
                }
            }

            // Keeps tlim from exceeding the number of y values.
            if (tlim > length)
            {
                tlim = length;
            }

            p0 = pobs;
            // An exponent outside 0 to 13 is replaced by 2 as the starting value.
            if (p0 < 0 || p0 > 13)
                p0 = 2;

            dd = 548.7873f;
            // Each step size is the parameter's starting value divided by dd; v1 and v2 share dv,
            // taken from their difference.
            dv = (initv1 - initv2) / dd;
            dt = t50obs / dd;
            dp = p0 / dd;
            v1 = (float)initv1;
            v2 = (float)initv2;
            pobs = p0;
            // Fills lastSigmoidValues with the starting curve, which the first leastSquare call
            // needs as its baseline.
            fitCurve();
            steps = 0;
            List<double> coefficients = new List<double>();
            List<double> deviations = new List<double>();
            int goodIterations = 0;
            while (steps < ITERATIONS)
            {
                a = leastSquare();
                coefficients.Add(a);
                // From the 11th call on, takes the mean and standard deviation of the last 11
                // coefficients (indices steps - 10 to steps); deviations[steps - 10] is the value
                // just added. The loop ends once that deviation is under 1% of the latest
                // coefficient.
                if (coefficients.Count > 10)
                {
                    double[] newArray = new double[10];
                    List<double> temp = new List<double>();
                    for (int x = steps - 10; x < coefficients.Count; x++)
                    {
                        temp.Add(coefficients[x]);
                    }
                    newArray = temp.ToArray();
                    Tuple<double, double> meanStd = MathNet.Numerics.Statistics.Statistics.MeanStandardDeviation(newArray);
                    deviations.Add(meanStd.Item2);
                    double RSD = (deviations[steps-10] / coefficients[coefficients.Count - 1]);
                    if(Math.Abs(RSD) < 0.01)
                    {
                        // Breaking skips steps++, so steps then holds the index of the last call,
                        // one less than the number of calls made.
                        break;
                    }
                    goodIterations++;
                }
                steps++;
            }
            calculateT99();
            calculateRegresion();
        }

        public int getIterations
        {
            get { return steps; }
        }

        public double getLeastSquareLastResult
        {
            // Rounded to two decimals.
            get { return Math.Round(a, 2); }
        }

        public bool getIterationsOverflow
        {
            // True only if the loop ran out without the convergence break.
            get { return steps >= ITERATIONS; }
        }

        /// <summary>
        /// This method performs the least sum of square. The optimization is performed along the steepest descent direction.
        /// </summary>
        /// <returns>Returns the quadratic coefficient of the parabola fitted to the sum of squares.</returns>
        internal override double leastSquare()
        {
            double val = 0;
            double val2 = 0;
            double val3 = 0;
            double val4 = 0;
            double val5 = 0;
            double x = 0;
            double x2 = 0;
            double x3 = 0;
            double residual = 0;
            double vertex=0;

            // Row r perturbs one parameter by its step: row 0 v1, row 1 v2 (also by dv), row 2
            // t50obs, row 3 pobs; every other entry keeps its current value.
            double[,] SSDArray = new double[4, 4];              // Matrix for setting the different posibles values of the four variables
            double det = 0;                              // Determinant value
            double quadratic = 0;                        // Quadratic coefficient value
            double linear = 0;                           // Linear coefficient value
            int length = yValues.Count;
            SSDArray[0, 0] = v1 + dv;
            SSDArray[1, 0] = v1;
            SSDArray[2, 0] = v1;
            SSDArray[3, 0] = v1;
            SSDArray[0, 1] = v2;
            SSDArray[1, 1] = v2 + dv;
            SSDArray[2, 1] = v2;
            SSDArray[3, 1] = v2;
            SSDArray[0, 2] = t50obs;
            SSDArray[1, 2] = t50obs;
            SSDArray[2, 2] = t50obs + dt;
            SSDArray[3, 2] = t50obs;
            SSDArray[0, 3] = pobs;
            SSDArray[1, 3] = pobs;
            SSDArray[2, 3] = pobs;
            SSDArray[3, 3] = pobs + dp;

            // val is the baseline sum of squares taken from lastSigmoidValues, so it is only
            // correct if fitCurve last ran with the current parameters.
            for (int i = 0; i < length; i++)
            {
                val += Math.Pow(yValues[i] - lastSigmoidValues[i].Y, 2);
            }
            
            // The sum square distance is perform for each value (one for each mayor change in each variable).
            v1 = (float)SSDArray[0, 0];
            v2 = (float)SSDArray[0, 1];
            t50obs = (float)SSDArray[0, 2];
            pobs = (float)SSDArray[0, 3];
            fitCurve();
            for (int i = 0; i < length; i++)
            {
                val2 += Math.Pow((yValues[i] - lastSigmoidValues[i].Y), 2);
            }
            v1 = (float)SSDArray[1, 0];
            v2 = (float)SSDArray[1, 1];
            t50obs = (float)SSDArray[1, 2];
            pobs = (float)SSDArray[1, 3];
            fitCurve();
            for (int i = 0; i < length; i++)
            {
                val3 += Math.Pow((yValues[i] - lastSigmoidValues[i].Y), 2);
            }
            v1 = (float)SSDArray[2, 0];
            v2 = (float)SSDArray[2, 1];
            t50obs = (float)SSDArray[2, 2];
            pobs = (float)SSDArray[2, 3];
            fitCurve();
            for (int i = 0; i < length; i++)
            {
                val4 += Math.Pow((yValues[i] - lastSigmoidValues[i].Y), 2);
            }
            v1 = (float)SSDArray[3, 0];
            v2 = (float)SSDArray[3, 1];
            t50obs = (float)SSDArray[3, 2];
            pobs = (float)SSDArray[3, 3];
            fitCurve();
            for (int i = 0; i < length; i++)
            {
                val5 += Math.Pow((yValues[i] - lastSigmoidValues[i].Y), 2);
            }
            // Row 3 changed only pobs, so resetting it returns all four parameters to their base
            // values before they are saved.
            pobs = (float)SSDArray[2, 3];

            // The value of v1, v2, t50obs and pobs is keeping in this variables for future applications
            float v1temp = v1;
            float v2temp = v2;
            float t50obstemp = t50obs;
            float pobstemp = pobs;
            
            // Calculation of the unitary vector of the direction in which the SSD increases most rapidly.
            double[] direction = { val2 - val, val3 - val, val4 - val, val5 - val };
            // direction holds forward differences of the sum of squares for the four perturbed
            // curves; they are not divided by the step sizes.
            double norm = 0;
            for (int x1 = 0; x1 < direction.Length; x1++)
            {
                norm += Math.Pow(direction[x1], 2);
            }
            norm = Math.Sqrt(norm);
            // Negating and dividing by the norm gives a unit vector pointing toward a lower sum;
            // if all four differences are zero, the zero norm makes the results NaN.
            for (int x1 = 0; x1 < direction.Length; x1++)
            {
                direction[x1] = direction[x1] * -1 / norm;
            }

            // Calculation of v1, v2, t50obs and po 
            x = val;
            v1 = (float)(v1 + dv * direction[0]);
            v2 = (float)(v2 + dv * direction[1]);
            t50obs = (float)(t50obs + dt * direction[2]);
            pobs = (float)(pobs + dp * direction[3]);
            fitCurve();
            for (int i = 0; i < length; i++)
            {
                x2 += Math.Pow((yValues[i] - lastSigmoidValues[i].Y), 2);
            }
            v1 = (float)(v1 + dv * direction[0]);
            v2 = (float)(v2 + dv * direction[1]);
            t50obs = (float)(t50obs + dt * direction[2]);
            pobs = (float)(pobs + dp * direction[3]);
            fitCurve();
            for (int i = 0; i < length; i++)
            {
                x3 += Math.Pow((yValues[i] - lastSigmoidValues[i].Y), 2);
            }
            
            // Fit a parabola through the three sums of squares (Cramer's rule) and take its vertex (-b / 2a)
            det = calculeMatrixDeterminant(new double[,] { { 0, 0, 1 }, { 1, 1, 1 }, { 4, 2, 1 } });
            // With rows [s^2, s, 1] for s = 0, 1, 2, det is -2, quadratic is (x - 2*x2 + x3) / 2
            // and linear is (4*x2 - 3*x - x3) / 2. Example: sums 10, 6 and 4 give quadratic 1,
            // linear -5 and vertex 2.5 steps.
            quadratic = this.calculeMatrixDeterminant(new double[,] { { x, 0, 1 }, { x2, 1, 1 }, { x3, 2, 1 } }) / det;
            linear = this.calculeMatrixDeterminant(new double[,] { { 0, x, 1 }, { 1, x2, 1 }, { 4, x3, 1 } }) / det;
            vertex = (-linear / 2 / quadratic);

            // Calculation of results
            v1 = v1temp;
            v2 = v2temp;
            t50obs = t50obstemp;
            pobs = pobstemp;
            // Starting from the saved base point, moves vertex steps along the direction, each
            // parameter scaled by its own step dv, dt or dp.
            v1 = (float)(v1 + vertex * direction[0] * dv);
            v2 = (float)(v2 + vertex * direction[1] * dv);
            t50obs = (float)(t50obs + vertex * direction[2] * dt);
            pobs = (float)(pobs + vertex * direction[3] * dp);
            // NaN can come from a zero norm; a t50obs or pobs that ends up 0 makes v1 and v2 reset
            // from getMaxValue and getMinValue.
            if (float.IsNaN(t50obs))
                t50obs = 0;
            if (float.IsNaN(pobs))
                pobs = 0;
            if (t50obs == 0 || pobs == 0)
            {
                this.getRealMaxAndMin();
                v1 = this.getMaxValue();
                v2 = this.getMinValue();
            }
            // Refreshes lastSigmoidValues for the new parameters, which the next call uses as its
            // baseline.
            fitCurve();
            for (int i = 0; i < length; i++)
            {
                residual += Math.Pow(yValues[i] - lastSigmoidValues[i].Y, 2);
            }
            
            // Returns the quadratic coefficient for the convergence test in sigmoidalFitting; the
            // new parameters stay in the fields.
            return quadratic;
        }

        /// <summary>
        /// Calcule the determinant of a square matrix.
        /// </summary>
        /// <param name="val">Matrix to calcule the determinant.</param>
        internal override double calculeMatrixDeterminant(double[,] val)
        {
            // Builds a dense MathNet matrix from the array; Determinant requires it to be square.
            return Matrix<double>.Build.DenseOfArray(val).Determinant();
        }

        /// <summary>
        /// Fit curve for applying the least sum of square
        /// </summary>
        internal override void fitCurve()
        {
            double difference = this.v1 - this.v2;
            int length = yValues.Count;
            // Replaces the whole list with one point per x value.
            lastSigmoidValues.Clear();
            for (int x = 0; x < length; x++)
            {
                double val = 0;
                double time = xValues[x];
                // For positive pobs the term is 0 at time 0, giving v1, and 1 at t = t50obs,
                // giving the midpoint (v1 + v2) / 2; as time grows the curve approaches v2.
                double temporal = 1 + Math.Pow(time / this.t50obs, this.pobs);
                val += this.v2 + (difference / temporal);
                lastSigmoidValues.Add(new PointF((float)time, (float)val));
            }
        }

        /// <summary>
        /// Verify that the index list is larger than the value that I need
        /// </summary>
        /// <param name="index">Iteration value.</param>
        private int verifyIndexList(int index)
        {
            int ret = index;
            // Example with mm = 10 and 100 values: index 3 becomes 10, 95 becomes 89 and 50 stays,
            // so a window of mm + 1 points starting at index - mm / 2 fits.
            if (index == 0 || index < mm / 2)
            {
                ret = mm;
            }
            else if (index > yValues.Count - mm - 1)
            {
                ret = yValues.Count - mm - 1;
            }
            return ret;
        }

        /// <summary>
        /// Perfom the sigmoidal equation to the chart.
        /// </summary>
        /// <param name="curveData">Curve data</param>
        /// <param name="parameters">Parameters obtained in the calculations (t50wait and pwait).</param>
        /// <param name="chart">Chart to insert data to.</param>
        /// <param name="serie">Serie of the chart.</param>
        internal override void simpleFitCurve(StepCurveData curveData, System.Collections.ArrayList parameters, ref TChart chart, int serie)
        {
            int totalPoints = 0;
            double difference = 0;
            resolution = curveData.getSetStepSamplingInterval;
            calculeFactorTimeToDataNumber();
            // Plots tf * 0.1 * timeToDataNumber points, capped at the smoothed curve length; when
            // tf is 0 the whole curve is used.
            totalPoints = (int)(curveData.getSettf * 0.1 * timeToDataNumber);
            if (totalPoints > curveData.getCurveSmoothingValues.Count || curveData.getSettf == 0)
            {
                totalPoints = curveData.getCurveSmoothingValues.Count;
            }
            if (lastSigmoidValues.Count > 0)
            {
                lastSigmoidValues.Clear();
            }
            // With absValues set, parameters[0] and [1] become t50wait and pwait and the data is
            // refitted before drawing; otherwise v1 and v2 from the last fit are used. float.Parse
            // reads the text with the current culture.
            if (!absValues)
            {
                difference = v1 - v2;
            }
            else
            {
                stepValues = curveData.getCurveSmoothingValues;
                t50wait = float.Parse(parameters[0].ToString());
                pwait = float.Parse(parameters[1].ToString());
                analizeData();
                difference = v1 - v2;
            }
            for (int x = excluded; x < totalPoints - excluded; x++)
            {
                double val = 0;
                double time = curveData.getCurveSmoothingValues[x].X;
                // The drawn curve takes t50 and p from parameters rather than the fitted t50obs
                // and pobs; only v1 and v2 come from the fit.
                double temporal = 1 + Math.Pow(time / double.Parse(parameters[0].ToString()), double.Parse(parameters[1].ToString()));
                val += (this.v2) + (difference / temporal);
                chart.Series[serie].Add(time, val);
                lastSigmoidValues.Add(new PointF((float)time, (float)val));
            }
        }
    }
}
