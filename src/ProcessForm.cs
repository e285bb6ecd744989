/*
 * Runs a lot of a process template step by step on a live device and keeps its results. The
 * operator picks or creates an unfinished lot, which fills the steps grid, and Start measures the
 * ticked step row that is not read-only. startStep checks the device against that step's couples,
 * records or resets the step in the database, adds two chart series and starts timerMeasure at the
 * step's sampling interval. On each tick readDevice skips readings below the trigger level, then
 * adds, smooths, stores and plots each reading until tf is reached or the operator ends the step;
 * Abort deletes the stored readings. finishStep fits the curve, writes t50, P and tf back into the
 * grid, ticks the next step and finishes the lot once every step in getStepCurveData is ended.
 * currentStep and currentRow must always name the same step, because row i of the grid's table
 * goes with item i of getStepCurveData and plotColors[i].
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Steema.TeeChart;
using Steema.TeeChart.Styles;

namespace AlmeNia
{
    /// <summary>
    /// Process monitoring: a lot of a template is measured step by step with the QCR device.
    /// </summary>
    public class ProcessForm : Form
    {
        #region Properties

        /// <summary>
        /// The MDI parent, set in Load; it holds the parameters, database and device state that
        /// every method here reads and changes.
        /// </summary>
        ParentForm parent;
        dataGrid gridFiller;
        /// <summary>
        /// A second dataGrid filler for the steps grid only; its plotColors[i] colours step i in
        /// the chart and in the report summary, and its fillColumnNext ticks the next step.
        /// </summary>
        dataGrid gridParamFiller;
        private TChart tChart1;

        /// <summary>
        /// True from the start of a step until a reading reaches the step's trigger level
        /// </summary>
        internal bool isWaittingForStartMeasure;
        StepCurveData currentStep;  //The step being measured
        int currentRow;             //Its row in gridParams and in getStepCurveData
        /// <summary>
        /// Both series are created again for each step by startStep, filled by readDevice and
        /// emptied by Abort.
        /// </summary>
        Points rawSeries;
        Line smoothSeries;

        private System.ComponentModel.IContainer components = null;
        internal System.Windows.Forms.DataGridView GridGenData;
        internal System.Windows.Forms.DataGridView gridParams;
        internal System.Windows.Forms.ComboBox cmbLots;
        internal System.Windows.Forms.TextBox txtLot;
        internal System.Windows.Forms.Button btnNewLot;
        internal System.Windows.Forms.Button btnStart;
        internal System.Windows.Forms.Button btnStop;
        internal System.Windows.Forms.Button btnAbort;
        internal System.Windows.Forms.Button btnPrint;
        internal System.Windows.Forms.Button btnClose;
        internal System.Windows.Forms.Label lblState;
        internal System.Windows.Forms.RichTextBox txtInfo;
        internal System.Windows.Forms.Panel Panel1;
        internal System.Windows.Forms.Timer timerMeasure;
        private System.Windows.Forms.Label lblLots;
        private System.Windows.Forms.Label lblNewLot;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

        #endregion Properties

        #region Default methods

        public ProcessForm()
        {
            InitializeComponent();
            isWaittingForStartMeasure = false;
            // -1 until startStep sets it, so no step row is current yet.
            currentRow = -1;
        }

        private void ProcessForm_Load(object sender, EventArgs e)
        {
            this.parent = (ParentForm)this.MdiParent;
            // Fills most of the parent: a client area of 1000 x 700 gives a form of 980 x 644,
            // since 2% of the width and 8% of the height are taken off.
            this.Size = new System.Drawing.Size((int)(this.parent.ClientSize.Width - this.parent.ClientSize.Width * 0.02),
                                          (int)(this.parent.ClientSize.Height - this.parent.ClientSize.Height * 0.08));
            // tChart1 is built in code rather than by the designer, and it must exist before any
            // method that clears it or adds series.
            setGeneralChartProperties();
            gridFiller = new dataGrid(parent);
            gridParamFiller = new dataGrid(parent);
            gridFiller.setDataGrid("process online", GridGenData);
        }

        private void ProcessForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            //A step being measured is ended or aborted first
            if (timerMeasure.Enabled)
            {
                // The timer runs both while waiting for the trigger and while measuring, so
                // closing is refused in both states.
                e.Cancel = true;
                MessageBox.Show(Properties.Resources.InformationProcessRunning, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        #endregion Default methods

        #region Lots and steps

        /// <summary>
        /// Fills the list of the unfinished lots of the selected template. With isLotSelected the
        /// current lot stays selected (if still unfinished); otherwise no lot is selected and the
        /// steps grid is emptied.
        /// </summary>
        internal void fillActiveLots(bool isLotSelected)
        {
            // The current lot id is kept before the list is rebound so that the same lot can be
            // selected again afterwards.
            int processId = parent.getParameters.getSetIdAlmeNiaProcess;
            // The handler is detached while binding, so the item the binding selects on its own
            // does not load its steps; it is attached again before the reselection below, which
            // should load them.
            cmbLots.SelectedIndexChanged -= cmbLots_SelectedIndexChanged;
            cmbLots.DataSource = parent.getDataBase.getActiveLots(parent.getParameters);
            cmbLots.DisplayMember = "lotName";
            cmbLots.ValueMember = "ProcessId";
            cmbLots.SelectedIndexChanged += cmbLots_SelectedIndexChanged;
            if (isLotSelected)
            {
                cmbLots.SelectedValue = processId;
            }
            else
            {
                // -1 means no lot is selected; btnStart_Click refuses to start a step while the id
                // is below 0.
                parent.getParameters.getSetIdAlmeNiaProcess = -1;
                gridParams.DataSource = null;
                gridParams.Columns.Clear();
                tChart1.Series.Clear();
                txtInfo.Clear();
            }
        }

        private void cmbLots_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataRowView lot = cmbLots.SelectedItem as DataRowView;
            // A missing item or one whose ProcessId is below 0 leaves the current lot and the
            // steps grid as they are.
            if (lot != null && (int)lot["ProcessId"] > -1)
            {
                parent.getParameters.getSetIdAlmeNiaProcess = (int)lot["ProcessId"];
                parent.getParameters.getSetBatchName = lot["lotName"].ToString();
                fillStepsLotSelected();
            }
        }

        private void btnNewLot_Click(object sender, EventArgs e)
        {
            // A templateId of 0 is treated as no template selected.
            if (parent.getParameters.getProcessTemplate.templateId == 0)
            {
                MessageBox.Show(Properties.Resources.InformationNoTemplateSelection, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (txtLot.Text.Trim() == "")
            {
                MessageBox.Show(Properties.Resources.MandatoryProductBatchName, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // The name is stored in the parameters first because addALot receives only the
                // parameters object.
                parent.getParameters.getSetBatchName = txtLot.Text.Trim();
                //addALot refuses an existing name with its own warning
                if (parent.getDataBase.addALot(parent.getParameters))
                {
                    parent.getDataBase.addAudit("Lot started: " + parent.getParameters.getProcessTemplate.productName + " " + parent.getParameters.getSetBatchName, parent.getParameters.getSetUserRef);
                    txtLot.Text = "";
                    // Rebinds the list so that it includes the new lot, then selects the lot id
                    // held in the parameters.
                    fillActiveLots(true);
                }
            }
        }

        /// <summary>
        /// Fills the steps grid with the steps of the selected lot: the done ones read-only with
        /// their results, the next one ticked.
        /// </summary>
        private void fillStepsLotSelected()
        {
            // The grid, chart and info box are cleared first so that nothing from the previous lot
            // remains.
            gridParams.DataSource = null;
            gridParams.Columns.Clear();
            tChart1.Series.Clear();
            txtInfo.Clear();
            // getAProcess adds the lot's steps to getStepCurveData, row i to step i
            parent.getParameters.getStepCurveData = new List<StepCurveData>();
            // The steps grid is read by column index elsewhere: 1 the step's couples, 3 the step
            // number, 4 its name, 6 and 7 the theoretical t50 and P, 8 and 9 the measured t50 and
            // P, 10 the next-step tick and 11 tf.
            gridParamFiller.setDataGrid("processes param run", gridParams);
        }
        #endregion Lots and steps

        #region Measure

        private void btnStart_Click(object sender, EventArgs e)
        {
            int row = -1;
            if (gridParams.DataSource == null || parent.getParameters.getSetIdAlmeNiaProcess < 0)
            {
                MessageBox.Show(Properties.Resources.WarningSelectALot, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Read-only rows are steps already done; if several rows are ticked, the last one is
            // used.
            foreach (DataGridViewRow r in gridParams.Rows)
            {
                if (!r.ReadOnly && Convert.ToBoolean(r.Cells[10].Value))
                {
                    row = r.Index;
                }
            }
            if (row == -1)
            {
                MessageBox.Show(Properties.Resources.WarningNextStep, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                startStep(row);
            }
        }

        /// <summary>
        /// Records the step if the attached device is one of its couples, then waits for the trigger
        /// </summary>
        private void startStep(int row)
        {
            ProcessParameters param = parent.getParameters;
            DataTable steps = (DataTable)gridParams.DataSource;
            // Grid row and list item share the same index, so this is the step shown in that row.
            StepCurveData step = param.getStepCurveData[row];
            // Column 3 holds the step number; text that does not parse as a short throws a
            // FormatException here.
            short stepNumber = short.Parse(steps.Rows[row][3].ToString());

            parent.checkDeviceState(56);
            //A device attached after the program started is connected now
            if (!parent.getIsDeviceAttached && !parent.getWorker.IsBusy)
            {
                parent.createANewAlmeNiaConnection();
                parent.checkDeviceState(56);
            }
            // -1 means the attached device is none of the step's required couples, or no device is
            // attached.
            int couple = -1;
            if (parent.getIsDeviceAttached)
            {
                // Column 1 holds the step's couples as text, which stringToArray turns into the
                // list that the device model is matched against.
                couple = parent.getDataBase.isDeviceInsertedARequiredOne(parent.getDeviceModel, parent.getDataBase.stringToArray(steps.Rows[row][1].ToString()));
            }
            if (couple == -1)
            {
                MessageBox.Show(Properties.Resources.NoDevicePresent, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // -1 means this step has no database record yet.
            if (step.getSetStepId == -1)
            {
                // The first element of the returned array is taken as the new step id.
                step.getSetStepId = parent.getDataBase.addAProcessStep(param, stepNumber, couple)[0];
            }
            else  //A step started before and not ended is measured again
            {
                parent.getDataBase.deleteAProcessData(param.getSetIdAlmeNiaProcess, step.getSetStepId);
            }
            // Sets the step's trigger, sampling, running average and excluded data from its template
            step.getSetStepTemplateId = parent.getDataBase.updateStepProcessCouple(param, step.getSetStepId, stepNumber, couple, row);
            // The template's tf becomes this step's end point; 0 means the template has none yet,
            // and readDevice then runs until Stop.
            step.getSettf = param.getProcessTemplate.stepTemplateList.Find(st => st.stepId == step.getSetStepTemplateId).tf;
            string coupleName = "";
            // couple is passed both as input and by ref, so it may be replaced with the id
            // returned here, along with the couple's name.
            parent.getDataBase.getQCRIdAndName(parent.getDeviceModel, couple, ref couple, ref coupleName);
            step.getSetCoupleName = coupleName;
            param.getSetIdAlmeNia = parent.getDeviceModel;
            // The curve lists are reset so that a step measured again starts from an empty curve.
            step.getCurveValues = new List<PointF>();
            step.getCurveSmoothingValues = new List<PointF>();
            step.getSetIsDataFiltered = false;

            // Set together: readDevice, Abort and finishStep act on this pair.
            currentStep = step;
            currentRow = row;
            rawSeries = new Points();
            rawSeries.Pointer.Style = PointerStyles.Circle;
            rawSeries.Pointer.VertSize = 2;
            rawSeries.Pointer.HorizSize = 2;
            // The same colour goes into the report summary's Color column, so the plot and the
            // table match.
            rawSeries.Color = gridParamFiller.plotColors[row];
            smoothSeries = new Line();
            smoothSeries.Color = Color.Black;
            tChart1.Series.Add(rawSeries);
            tChart1.Series.Add(smoothSeries);

            txtInfo.Clear();
            param.formatRichTextBoxText(Properties.Resources.LblProductName, param.getProcessTemplate.productName, Color.DarkBlue, txtInfo);
            param.formatRichTextBoxText(Properties.Resources.LblBatchName, param.getSetBatchName, Color.DarkBlue, txtInfo);
            param.formatRichTextBoxText(Properties.Resources.ColumnWashingName, steps.Rows[row][4].ToString(), Color.DarkBlue, txtInfo);
            param.formatRichTextBoxText(Properties.Resources.LblAlmeniaID, coupleName, Color.DarkBlue, txtInfo);
            param.formatRichTextBoxText(Properties.Resources.ColumnTrigger, step.getSetStepTriggerLevel.ToString(), Color.DarkBlue, txtInfo);
            param.formatRichTextBoxText(Properties.Resources.ColumnResolution, step.getSetStepSamplingInterval + " ms", Color.DarkBlue, txtInfo);
            // tf is kept in tenths of a second, so a tf of 300 is shown as 30 s.
            param.formatRichTextBoxText(Properties.Resources.Columntf, (step.getSettf * 0.1) + " s", Color.DarkBlue, txtInfo);

            // The flag is set before the timer starts, so the very first tick is tested against
            // the trigger.
            isWaittingForStartMeasure = true;
            lblState.Text = Properties.Resources.BtnReady_4;
            // This disables everything except Abort; Stop stays disabled until readDevice sees the
            // trigger.
            setControlsState(false);
            // The interval is in milliseconds; a WinForms Timer rejects values below 1 with an
            // ArgumentOutOfRangeException.
            timerMeasure.Interval = step.getSetStepSamplingInterval;
            timerMeasure.Start();
        }

        private void timerMeasure_Tick(object sender, EventArgs e)
        {
            readDevice();
        }

        /// <summary>
        /// One sampling interval: waits for the trigger, then adds the reading to the step curve,
        /// smooths, stores and draws it, and ends the step at its tf.
        /// </summary>
        internal void readDevice()
        {
            parent.checkDeviceState(55);
            //The step stays unfinished and can be measured again
            if (parent.getIsDeviceAttachedBroken)
            {
                // The timer is stopped before the message box, because the box keeps processing
                // messages and ticks would go on arriving behind it.
                stopMeasure();
                MessageBox.Show(Properties.Resources.NoDevicePresent, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // One reading per tick; while waiting, a reading below the trigger level is discarded
            // and no time passes on the curve.
            ushort value = parent.getReadedValue;
            if (isWaittingForStartMeasure)
            {
                if (value < currentStep.getSetStepTriggerLevel)
                {
                    return;
                }
                // From here the step is measuring: the first reading at or above the trigger
                // becomes x = 0.
                isWaittingForStartMeasure = false;
                parent.getParameters.getSetIsProcessRunning = true;
                lblState.Text = Properties.Resources.InfoMeasuring;
                btnStop.Enabled = true;
            }
            // x is the time since the first reading at the trigger level, in seconds
            float x = currentStep.getCurveValues.Count * currentStep.getSetStepSamplingInterval / 1000f;
            // The smoothed count is taken before smoothingData, so a point it adds on this call
            // sits at index smoothed and is the one plotted below; for example, with a 200 ms
            // interval and 5 readings already stored, this reading gets x = 5 * 200 / 1000 = 1.0
            // s.
            int smoothed = currentStep.getCurveSmoothingValues.Count;
            currentStep.getCurveValues.Add(new PointF(x, value));
            parent.getParameters.smoothingData(ref currentStep);
            // Each reading is written as it arrives, so a step that is lost or aborted leaves
            // stored data that startStep or Abort deletes.
            parent.getDataBase.addAProcessData(parent.getParameters.getSetIdAlmeNiaProcess, currentStep);
            rawSeries.Add(x, value);
            if (currentStep.getCurveSmoothingValues.Count > smoothed)
            {
                PointF point = currentStep.getCurveSmoothingValues[smoothed];
                smoothSeries.Add(point.X, point.Y);
            }
            // A step whose template has no tf yet (a new template) runs until the operator ends it
            if (currentStep.getSettf > 0 && parent.getParameters.setFinalTf(currentStep.getCurveValues.Count, currentStep.getSetStepSamplingInterval) >= currentStep.getSettf)
            {
                // The timer is stopped before the message box so that no readings are added while
                // it is shown; finishStep then stops it again through stopMeasure.
                timerMeasure.Stop();
                MessageBox.Show(Properties.Resources.WarningTfReached, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
                finishStep();
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // Stop is enabled only after the trigger, so the step being ended has already started
            // measuring; finishStep stops the timer itself.
            finishStep();
        }

        private void btnAbort_Click(object sender, EventArgs e)
        {
            // Sampling pauses while the question is shown; answering No resumes the timer with the
            // same step and curve.
            timerMeasure.Stop();
            if (MessageBox.Show(Properties.Resources.QuestionAbortStep, Properties.Resources.AlmeNia, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                stopMeasure();
                // The stored readings are deleted but the step id is kept, so a new Start reuses
                // the same record through startStep's else branch.
                parent.getDataBase.deleteAProcessData(parent.getParameters.getSetIdAlmeNiaProcess, currentStep.getSetStepId);
                currentStep.getCurveValues = new List<PointF>();
                currentStep.getCurveSmoothingValues = new List<PointF>();
                rawSeries.Clear();
                smoothSeries.Clear();
            }
            else
            {
                timerMeasure.Start();
            }
        }

        /// <summary>
        /// Shared by Abort, device loss and finishStep; it leaves the step unfinished, and only
        /// finishStep marks it as ended.
        /// </summary>
        private void stopMeasure()
        {
            timerMeasure.Stop();
            isWaittingForStartMeasure = false;
            parent.getParameters.getSetIsProcessRunning = false;
            lblState.Text = "";
            setControlsState(true);
        }

        /// <summary>
        /// Fits the step curve as frmProcesses' curves are fitted, shows and stores the results,
        /// ticks the next step and finishes the lot after its last step.
        /// </summary>
        private void finishStep()
        {
            ProcessParameters param = parent.getParameters;
            StepCurveData step = currentStep;
            // The measure is stopped first so that no tick changes the curve while it is being
            // fitted.
            stopMeasure();
            // tf in tenths of a second, as the templates keep it
            step.getSettf = param.setFinalTf(step.getCurveValues.Count, step.getSetStepSamplingInterval);
            param.dataFilter(ref step);
            // An empty curve skips the fit outright; otherwise theresEnoughtData decides from the
            // excluded data, the running-average factor and the number of readings.
            if (step.getCurveValues.Count > 0 && param.theresEnoughtData(step.getSetStepExcludedData, step.getSetStepRunnigAverageFactor, step.getCurveValues.Count))
            {
                param.smoothingAllRawData(ref step);
                curveFitting2018 adjust = new curveFitting2018();
                adjust.resolution = step.getSetStepSamplingInterval;
                adjust.calculeFactorTimeToDataNumber();
                adjust.excluded = step.getSetStepExcludedData;
                adjust.stepValues = step.getCurveSmoothingValues;
                adjust.pwait = 0;
                adjust.t50wait = 0;
                // The fit uses the measured tf from above, not the template's.
                adjust.Tf = step.getSettf;
                adjust.analizeData();

                step.getSett50 = adjust.t50obs;
                step.getSetP = adjust.pobs;
                step.getSetMaximum = adjust.getSetVmax;
                step.getSetMinimum = adjust.getSetVmin;
                // A NaN regression is stored as 0.
                step.getSetRegression = float.IsNaN((float)adjust.getSetRegression) ? 0 : (float)adjust.getSetRegression;
                step.getSetT99 = adjust.getSett99;

                Line fitSeries = new Line();
                fitSeries.Color = Color.RoyalBlue;
                fitSeries.LinePen.Width = 2;
                tChart1.Series.Add(fitSeries);
                foreach (PointF point in step.getCurveSmoothingValues)
                {
                    // Logistic curve y = min + (max - min) / (1 + (x / t50)^P): at x = t50 the
                    // power is 1, so with min 100 and max 900 the fit gives 500, and at x = 0 with
                    // P > 0 it gives max.
                    fitSeries.Add(point.X, step.getSetMinimum + (step.getSetMaximum - step.getSetMinimum) / (1 + Math.Pow(point.X / step.getSett50, step.getSetP)));
                }
            }
            else
            {
                // After this warning the step is still stored and marked as ended below, with no
                // new fit values.
                MessageBox.Show(Properties.Resources.WarningInsuficientData, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            parent.getDataBase.finalizeStepCurve(step, true);
            step.getSetIsEnd = true;

            DataTable steps = (DataTable)gridParams.DataSource;
            // Writing into the bound table shows the results in the grid at once; the values are
            // rounded to 1 and 2 decimals.
            steps.Rows[currentRow][8] = Math.Round(step.getSett50, 1);
            steps.Rows[currentRow][9] = Math.Round(step.getSetP, 2);
            steps.Rows[currentRow][11] = step.getSettf;
            // Ticks the next step's column 10, so that Start finds it.
            gridParamFiller.fillColumnNext();
            param.formatRichTextBoxText(Properties.Resources.Columnt50, Math.Round(step.getSett50, 1) + " s", Color.DarkBlue, txtInfo);
            param.formatRichTextBoxText(Properties.Resources.ColumnP, Math.Round(step.getSetP, 2).ToString(), Color.DarkBlue, txtInfo);
            param.formatRichTextBoxText(Properties.Resources.ColumnR, step.getSetRegression.ToString(), Color.DarkBlue, txtInfo);

            // Every step of the lot must be ended; the current one was marked just above.
            if (param.getStepCurveData.TrueForAll(s => s.getSetIsEnd))
            {
                parent.getDataBase.finalizeLotSteps(param.getSetIdAlmeNiaProcess);
                parent.getDataBase.addAudit("Lot finished: " + param.getProcessTemplate.productName + " " + param.getSetBatchName, param.getSetUserRef);
                MessageBox.Show(Properties.Resources.WarningLotFinish, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // getActiveLots lists only unfinished lots, so a finished lot drops out of the
                // list here.
                fillActiveLots(true);
            }
        }

        /// <summary>
        /// While a step is measured the template, the lot and the step can't change
        /// </summary>
        private void setControlsState(bool enable)
        {
            GridGenData.Enabled = enable;
            gridParams.Enabled = enable;
            cmbLots.Enabled = enable;
            btnNewLot.Enabled = enable;
            btnStart.Enabled = enable;
            btnPrint.Enabled = enable;
            btnClose.Enabled = enable;
            // Abort is available only while a step runs; Stop is always disabled here and
            // readDevice enables it at the trigger.
            btnAbort.Enabled = !enable;
            btnStop.Enabled = false;
        }
        #endregion Measure

        #region Chart and report

        private void setGeneralChartProperties()
        {
            tChart1 = new Steema.TeeChart.TChart();
            tChart1.Text = "";
            tChart1.Aspect.View3D = false;
            tChart1.Axes.Bottom.Title.Caption = Properties.Resources.labelXaxis;
            tChart1.Axes.Left.Title.Caption = Properties.Resources.labelYaxis;
            tChart1.Axes.Left.Automatic = true;
            // The bottom axis is fixed at 0 with an automatic maximum, so each curve starts at its
            // trigger time of zero.
            tChart1.Axes.Bottom.Automatic = false;
            tChart1.Axes.Bottom.Minimum = 0;
            tChart1.Axes.Bottom.AutomaticMaximum = true;
            tChart1.Axes.Bottom.Grid.Visible = true;
            tChart1.Axes.Left.Grid.Visible = true;
            tChart1.Axes.Top.Visible = false;
            tChart1.Axes.Right.Visible = false;
            tChart1.Header.Lines = new string[] { };
            tChart1.Legend.Visible = false;
            tChart1.Panel.Brush.Color = Color.FromArgb(250, 250, 250);
            tChart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Panel1.Controls.Add(tChart1);
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (this.gridParams.RowCount == 0)
            {
                MessageBox.Show(Properties.Resources.WarningSelectALot, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The zoom is undone so the saved image shows the whole curves.
            tChart1.Zoom.Undo();
            // Written through File as frmProcesses does, so that the path maps as the report's does
            Bitmap bit = tChart1.Bitmap;
            System.IO.MemoryStream mStream = new System.IO.MemoryStream();
            bit.Save(mStream, ImageFormat.Jpeg);
            bit.Dispose();
            // The chart is saved as JPEG next to the executable, where the report is expected to
            // look for plot.jpeg.
            System.IO.File.WriteAllBytes(Application.StartupPath + "\\plot.jpeg", mStream.ToArray());
            FrmReportMultiSelection frm = new FrmReportMultiSelection();
            // The caller name selects the report's tables and style sheet in the report window.
            frm.caller = this.Name;
            parent.openForm(frm);
        }

        internal DataTable getTableHeaderSource()
        {
            int processId = parent.getParameters.getSetIdAlmeNiaProcess;
            DataTable dt = new DataTable("header");
            dt.Columns.Add("ProductName");
            dt.Columns.Add("Lot");
            dt.Columns.Add("DataIni");
            dt.Columns.Add("DataEnd");
            // Each value starts with a space; the start and end come from the lot's t_Process row
            // as integer timestamps that are converted to dates.
            dt.Rows.Add(" " + parent.getParameters.getProcessTemplate.productName,
                        " " + parent.getParameters.getSetBatchName,
                        " " + parent.getDataBase.timeStampToDateTime((int)parent.getDataBase.selection("t_Process", "ProcessStart", "ProcessId", processId, null)),
                        " " + parent.getDataBase.timeStampToDateTime((int)parent.getDataBase.selection("t_Process", "ProcessEnd", "ProcessId", processId, null)));
            return dt;
        }

        internal DataTable getTableSummarySource()
        {
            // Without a loaded lot there is no summary, and null is returned.
            if (this.gridParams.DataSource == null)
            {
                return null;
            }
            DataTable dt = new DataTable("summary");
            dt.Columns.Add("CurveSummary");
            dt.Columns.Add(Properties.Resources.Columnt50the);
            dt.Columns.Add(Properties.Resources.ColumnPthe);
            dt.Columns.Add("t50");
            dt.Columns.Add("P");
            dt.Columns.Add("tf");
            dt.Columns.Add("t99");
            dt.Columns.Add(Properties.Resources.ColumnR);
            dt.Columns.Add("Color");
            DataTable steps = (DataTable)this.gridParams.DataSource;
            for (int i = 0; i < steps.Rows.Count; i++)
            {
                // Row i of the grid and step i of the list are combined, as in startStep.
                StepCurveData step = parent.getParameters.getStepCurveData[i];
                Color col = gridParamFiller.plotColors[i];
                // The first column joins the step number, the step name and the couple name.
                dt.Rows.Add(steps.Rows[i][3] + ", " + steps.Rows[i][4] + ", " + step.getSetCoupleName,
                            steps.Rows[i][6], steps.Rows[i][7], steps.Rows[i][8], steps.Rows[i][9],
                            step.getSettf, step.getSetT99, step.getSetRegression,
                            "background-color:rgb(" + col.R + ", " + col.G + ", " + col.B + ")");
            }
            return dt;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Chart and report

        #region Windows Form Designer generated code

        /// <summary>
        /// Layout: the grids and the lot controls take the top 30%, a 40-pixel button bar follows,
        /// and the chart and info box share the lower 70% in a 80/20 split.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.GridGenData = new System.Windows.Forms.DataGridView();
            this.gridParams = new System.Windows.Forms.DataGridView();
            this.lblLots = new System.Windows.Forms.Label();
            this.cmbLots = new System.Windows.Forms.ComboBox();
            this.lblNewLot = new System.Windows.Forms.Label();
            this.txtLot = new System.Windows.Forms.TextBox();
            this.btnNewLot = new System.Windows.Forms.Button();
            this.lblState = new System.Windows.Forms.Label();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnAbort = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.txtInfo = new System.Windows.Forms.RichTextBox();
            this.timerMeasure = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GridGenData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridParams)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(10);
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 3;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 18F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 47F));
            this.tableLayoutPanel3.Controls.Add(this.GridGenData, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel2, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.gridParams, 2, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.TabIndex = 1;
            // 
            // GridGenData
            // 
            this.GridGenData.AllowUserToAddRows = false;
            this.GridGenData.AllowUserToDeleteRows = false;
            this.GridGenData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.GridGenData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GridGenData.MultiSelect = false;
            this.GridGenData.Name = "GridGenData";
            this.GridGenData.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.GridGenData.TabIndex = 2;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.lblLots, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.cmbLots, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.lblNewLot, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.txtLot, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.btnNewLot, 0, 4);
            this.tableLayoutPanel2.Controls.Add(this.lblState, 0, 5);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 6;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.TabIndex = 3;
            // 
            // lblLots
            // 
            this.lblLots.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLots.Name = "lblLots";
            this.lblLots.Text = "Lots in progress";
            // 
            // cmbLots
            // 
            this.cmbLots.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbLots.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLots.Name = "cmbLots";
            this.cmbLots.TabIndex = 4;
            // 
            // lblNewLot
            // 
            this.lblNewLot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblNewLot.Name = "lblNewLot";
            this.lblNewLot.Text = Properties.Resources.LblBatchName;
            // 
            // txtLot
            // 
            this.txtLot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLot.MaxLength = 50;
            this.txtLot.Name = "txtLot";
            this.txtLot.TabIndex = 5;
            // 
            // btnNewLot
            // 
            this.btnNewLot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnNewLot.Name = "btnNewLot";
            this.btnNewLot.TabIndex = 6;
            this.btnNewLot.Text = "Create lot";
            this.btnNewLot.Click += new System.EventHandler(this.btnNewLot_Click);
            // 
            // lblState
            // 
            this.lblState.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblState.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblState.ForeColor = System.Drawing.Color.DarkGreen;
            this.lblState.Name = "lblState";
            // 
            // gridParams
            // 
            this.gridParams.AllowUserToAddRows = false;
            this.gridParams.AllowUserToDeleteRows = false;
            this.gridParams.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridParams.Name = "gridParams";
            this.gridParams.TabIndex = 7;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btnStart);
            this.flowLayoutPanel1.Controls.Add(this.btnStop);
            this.flowLayoutPanel1.Controls.Add(this.btnAbort);
            this.flowLayoutPanel1.Controls.Add(this.btnPrint);
            this.flowLayoutPanel1.Controls.Add(this.btnClose);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.TabIndex = 8;
            // 
            // btnStart
            // 
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(110, 28);
            this.btnStart.TabIndex = 9;
            this.btnStart.Text = Properties.Resources.txtStartStep;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Enabled = false;
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(110, 28);
            this.btnStop.TabIndex = 10;
            this.btnStop.Text = "End step";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnAbort
            // 
            this.btnAbort.Enabled = false;
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new System.Drawing.Size(110, 28);
            this.btnAbort.TabIndex = 11;
            this.btnAbort.Text = Properties.Resources.BtnCancelProcess;
            this.btnAbort.Click += new System.EventHandler(this.btnAbort_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(110, 28);
            this.btnPrint.TabIndex = 12;
            this.btnPrint.Text = Properties.Resources.BtnPrint;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnClose
            // 
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(110, 28);
            this.btnClose.TabIndex = 13;
            this.btnClose.Text = Properties.Resources.BtnClose;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 80F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel4.Controls.Add(this.Panel1, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.txtInfo, 1, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.TabIndex = 14;
            // 
            // Panel1
            // 
            this.Panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Panel1.Name = "Panel1";
            this.Panel1.TabIndex = 15;
            // 
            // txtInfo
            // 
            this.txtInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtInfo.Name = "txtInfo";
            this.txtInfo.ReadOnly = true;
            this.txtInfo.TabIndex = 16;
            // 
            // timerMeasure
            // 
            this.timerMeasure.Tick += new System.EventHandler(this.timerMeasure_Tick);
            // 
            // ProcessForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1039, 591);
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximizeBox = false;
            this.Name = "ProcessForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Properties.Resources.ProcessOnLine;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProcessForm_FormClosing);
            this.Load += new System.EventHandler(this.ProcessForm_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GridGenData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridParams)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
