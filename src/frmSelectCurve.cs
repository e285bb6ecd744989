/*
 * Windows form that lets the user pick, for one template step and one couple, which measured
 * curves serve as reference curves, and edit the step's excluded points, running average and
 * freeze flag. Load builds the step list from the template and selects the requested step. The
 * step combo then refills the couple combo, and the couple change refills the grid through the
 * grid helper, loads those curves into the parent's process parameters and redraws the chart.
 * Column 14 of the grid (the include tick) and column 15 (the row colour) drive both the chart and
 * the report tables. isFilling keeps the change handlers from saving while the controls are being
 * filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DATAVISUALIZATIONClass;
using Steema.TeeChart;
using Steema.TeeChart.Styles;

namespace AlmeNia
{
    /// <summary>
    /// The measured curves of one step of a template for one couple. The include column of the
    /// grid sets which curves are the step's reference curves; the chart draws those with their
    /// fits and the step's reference curve.
    /// </summary>
    public class frmSelectCurve : Form, DATAVISUALIZATIONClass.IDataVisualizationActions
    {
        #region Properties

        /// <summary>
        /// Read by Load to choose the first step shown, so it must be set before the form loads;
        /// after that it follows cmbWash.
        /// </summary>
        internal short stepNumber;
        /// <summary>
        /// coupleRef picks the couple shown first and then follows comboCouples; it is -1 when no
        /// couple is selected.
        /// </summary>
        internal int coupleRef, curveSelected;
        /// <summary>
        /// The opener may set this; Load falls back to MdiParent only when it is still null.
        /// </summary>
        internal ParentForm parent;
        /// <summary>
        /// Form that recalculates the curve values after the excluded points or running average
        /// change; an edit of those values needs it to be set.
        /// </summary>
        internal frmProcessTemplate caller;
        dataGrid gridFiller;
        /// <summary>
        /// Toolbar built on Load whose check boxes decide which lines refreshPlot draws, and which
        /// writes the export file.
        /// </summary>
        DataVisualization dataVisualizer;
        private TChart tChart1;
        /// <summary>
        /// True shows values scaled from 0 to 100, false shows raw values; it starts as true.
        /// </summary>
        private bool graphDataNormalize;
        // One entry per step number of the template, in the order of cmbWash.
        private List<StepTemplate> washSteps;
        // The step's reference t50, P and tf: the mean of its reference curves.
        private ArrayList stepReference;
        // The excluded points and running average stored for the step.
        private int excludedData, runningAverage;
        // Set while the controls are filled from the database, so no change is saved.
        private bool isFilling;

        private System.ComponentModel.IContainer components = null;
        internal System.Windows.Forms.SaveFileDialog exportFileDialog;
        internal System.Windows.Forms.Panel Panel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.FlowLayoutPanel panelControls;
        internal System.Windows.Forms.DataGridView gridWashCurves;
        private System.Windows.Forms.Label lblWash;
        internal System.Windows.Forms.ComboBox cmbWash;
        private System.Windows.Forms.Label lblCouple;
        internal System.Windows.Forms.ComboBox comboCouples;
        internal System.Windows.Forms.CheckBox chkFreez;
        private System.Windows.Forms.Label lblExcluded;
        internal System.Windows.Forms.TextBox txtExcluded;
        private System.Windows.Forms.Label lblRunningAverage;
        internal System.Windows.Forms.TextBox txtRunningAverage;

        #endregion Properties

        #region Default methods

        public frmSelectCurve()
        {
            InitializeComponent();
            graphDataNormalize = true;
            curveSelected = -1;
            washSteps = new List<StepTemplate>();
            // Holds three zeros until the step's statistics are loaded; with t50 and P at 0,
            // addSigmoid draws the reference line at y = 1.
            stepReference = new ArrayList { 0, 0, 0 };
        }

        private void frmSelectCurve_Load(object sender, EventArgs e)
        {
            if (this.parent == null)
            {
                this.parent = (ParentForm)this.MdiParent;
            }
            // The form is sized to 98% of the parent's client width and 92% of its height; for
            // example, 1000x800 gives 980x736.
            this.Size = new System.Drawing.Size((int)(this.parent.ClientSize.Width - this.parent.ClientSize.Width * 0.02),
                                          (int)(this.parent.ClientSize.Height - this.parent.ClientSize.Height * 0.08));
            // The visualizer receives this form, which implements IDataVisualizationActions for
            // the toolbar's buttons, and lays out its controls in tableLayoutPanel1.
            dataVisualizer = new DataVisualization(this, parent, tableLayoutPanel1);
            dataVisualizer.setDataVisualization();
            dataVisualizer.setGraphFrame(Panel1);
            gridFiller = new dataGrid(parent);

            // The chart is created here rather than in InitializeComponent, and it is added to
            // Panel1 after the visualizer has framed that panel.
            tChart1 = new TChart();
            this.Panel1.Controls.Add(tChart1);

            // The template list can hold several entries with the same step number; only the first
            // of each is kept, so cmbWash index i always matches washSteps[i].
            foreach (StepTemplate step in this.parent.getParameters.getProcessTemplate.stepTemplateList)
            {
                if (!washSteps.Exists(x => x.stepNumber == step.stepNumber))
                {
                    washSteps.Add(step);
                    this.cmbWash.Items.Add(step.stepNumber + " " + step.stepName);
                }
            }
            // Setting the index fires cmbWash_SelectedIndexChanged, which loads the couples and
            // the grid; when stepNumber is missing from the template, FindIndex gives -1 and
            // nothing is loaded.
            this.cmbWash.SelectedIndex = washSteps.FindIndex(x => x.stepNumber == stepNumber);
        }

        #endregion Default methods

        #region Step and couple selection

        private void cmbWash_SelectedIndexChanged(object sender, EventArgs e)
        {
            // washSteps and cmbWash share their indexes, so the chosen entry gives the step
            // number.
            this.stepNumber = (short)washSteps[this.cmbWash.SelectedIndex].stepNumber;

            // The couple shown is the one asked for, else the first one the step uses.
            this.comboCouples.SelectedIndexChanged -= comboCouples_SelectedIndexChanged;
            // While the handler is detached, clearing and rebinding the data source does not
            // refill the grid; one explicit call at the end does the refill instead.
            this.comboCouples.DataSource = null;
            // Fills comboCouples with the couples that this template step uses; its DataSource is
            // then read back as a DataTable.
            this.parent.getDataBase.getTemplateCouplesUsed(this.parent.getParameters.getProcessTemplate.templateId, this.stepNumber, this.comboCouples);
            DataTable couples = (DataTable)this.comboCouples.DataSource;
            if (couples != null)
            {
                // By default the second row is chosen when there are several, otherwise the first;
                // the last row whose list contains coupleRef overrides that choice. For example,
                // with 3 rows and coupleRef listed in row 2, the index is 2; with no match, it is
                // 1.
                int index = couples.Rows.Count > 1 ? 1 : 0;
                for (int i = 0; i < couples.Rows.Count; i++)
                {
                    // Column 0 holds a list that stringToArray splits, and the match compares
                    // against coupleRef written as a string.
                    if (this.parent.getDataBase.stringToArray(couples.Rows[i][0].ToString()).Contains(this.coupleRef.ToString()))
                        index = i;
                }
                this.comboCouples.SelectedIndex = index;
            }
            this.comboCouples.SelectedIndexChanged += comboCouples_SelectedIndexChanged;
            // Runs even when there are no couples, so the grid is still refilled and coupleRef
            // becomes -1.
            this.comboCouples_SelectedIndexChanged(this, EventArgs.Empty);
        }

        private void comboCouples_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataRowView couple = this.comboCouples.SelectedItem as DataRowView;
            // The couple's key is the first element of the list in column 0; when no row is
            // selected, it is -1.
            this.coupleRef = couple == null ? -1 : int.Parse(this.parent.getDataBase.stringToArray(couple[0].ToString())[0].ToString());
            this.fillGridAndPlotWithSelection();
        }

        /// <summary>
        /// Fills the grid with the step's curves for the couple, loads those curves into the
        /// process parameters and draws the ones ticked as reference curves.
        /// </summary>
        internal void fillGridAndPlotWithSelection()
        {
            // While this is set, chkFreez_CheckedChanged and the Leave checks save nothing, even
            // though the controls change below.
            this.isFilling = true;
            // The data source and columns are cleared so that setDataGrid lays out the grid from
            // scratch.
            this.gridWashCurves.DataSource = null;
            this.gridWashCurves.Columns.Clear();
            this.gridFiller.setDataGrid("processes curves", this.gridWashCurves);

            DataTable table = (DataTable)this.gridWashCurves.DataSource;
            // The Ref of each row, in grid order, names the curves to load into the process
            // parameters.
            int[] references = new int[table.Rows.Count];
            for (int i = 0; i < table.Rows.Count; i++)
            {
                references[i] = (int)table.Rows[i]["Ref"];
            }
            ProcessParameters parameters = this.parent.getParameters;
            this.parent.getDataBase.getCurvesFromTemplateStepAndCoupleSelected(references, parameters);

            // With no rows, the excluded points, running average, freeze box and reference from
            // the previous fill stay as they were.
            if (table.Rows.Count > 0)
            {
                // The first row's StepTempId is taken as the step template for the whole grid, as
                // getStepTemplate also does.
                int stepTemplate = (int)table.Rows[0]["StepTempId"];
                this.excludedData = (int)this.parent.getDataBase.selection("t_StepTemplate", "dataExcluded", "TemplateStepId", stepTemplate, "");
                this.runningAverage = (int)this.parent.getDataBase.selection("t_StepTemplate", "runningDataNumber", "TemplateStepId", stepTemplate, "");
                // Setting Checked fires chkFreez_CheckedChanged, which only switches ReadOnly here
                // because isFilling is true.
                this.chkFreez.Checked = (bool)table.Rows[0]["Freez"];
                this.stepReference = this.parent.getDataBase.calculateCurveParametersStatistics(this.coupleRef, this.stepNumber, parameters.getProcessTemplate.templateId);
            }
            this.txtExcluded.Text = this.excludedData.ToString();
            this.txtRunningAverage.Text = this.runningAverage.ToString();
            // Every loaded curve gets the step's settings, which refreshPlot and addSigmoid use as
            // offsets into the point lists.
            foreach (StepCurveData step in parameters.getStepCurveData)
            {
                step.getSetStepExcludedData = this.excludedData;
                step.getSetStepRunnigAverageFactor = this.runningAverage;
            }
            // Filters and smooths the curves, and fits those still without Vmax and Vmin, which
            // the normalized view needs.
            parameters.calculeVmaxVminRegressionIfNecessary(this.parent.getDataBase);
            // Cleared before the redraw, since refreshPlot saves nothing.
            this.isFilling = false;
            this.refreshPlot();
        }

        #endregion Step and couple selection

        #region Step values

        /// <summary>
        /// True when the field holds a new number and the user accepts the recalculation;
        /// otherwise the stored value is shown again.
        /// </summary>
        private bool isStepValueChanged(TextBox field, int stored, string question)
        {
            DataTable table = (DataTable)this.gridWashCurves.DataSource;
            // When a fill is running, no table or rows exist, or the text is unchanged, there is
            // nothing to save.
            if (this.isFilling || table == null || table.Rows.Count == 0 || field.Text == stored.ToString())
                return false;
            bool apply = false;
            // An empty box, or any character that is not a digit, is refused with a warning.
            if (field.Text == "" || !field.Text.All(char.IsDigit))
                MessageBox.Show(Properties.Resources.WarningOnlyDigits, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                apply = MessageBox.Show(question, Properties.Resources.AlmeNia, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
            // A refused value and a Cancel both put the stored number back, so the box never keeps
            // a value that was not saved.
            if (!apply)
                field.Text = stored.ToString();
            return apply;
        }

        private void txtExcluded_Leave(object sender, EventArgs e)
        {
            if (this.isStepValueChanged(this.txtExcluded, this.excludedData, Properties.Resources.WarningRecalculat50AndPExcluded))
            {
                // Stores the new count for the step template, then the caller recalculates the
                // curves and the form reloads them.
                this.parent.getDataBase.updateStepTemplateExcludedValues(this.getStepTemplate(), int.Parse(this.txtExcluded.Text));
                this.recalculateCurves();
            }
        }

        private void txtRunningAverage_Leave(object sender, EventArgs e)
        {
            if (this.isStepValueChanged(this.txtRunningAverage, this.runningAverage, Properties.Resources.WarningRacalculat50AndPRunningAV))
            {
                this.parent.getDataBase.updateStepTemplatRunningAverageValue(this.getStepTemplate(), int.Parse(this.txtRunningAverage.Text));
                this.recalculateCurves();
            }
        }

        /// <summary>
        /// Reads row 0, which the callers reach only after isStepValueChanged has checked that rows
        /// exist.
        /// </summary>
        private int getStepTemplate()
        {
            return (int)((DataTable)this.gridWashCurves.DataSource).Rows[0]["StepTempId"];
        }

        private void recalculateCurves()
        {
            // The caller recomputes the curve values from the grid's table before the refill reads
            // them back.
            this.caller.recalculateCurveValuesFromCurveTemplateSelectedChanges((DataTable)this.gridWashCurves.DataSource);
            this.fillGridAndPlotWithSelection();
        }

        /// <summary>
        /// A frozen step keeps its reference curves and values; the freeze is stored with them.
        /// </summary>
        private void chkFreez_CheckedChanged(object sender, EventArgs e)
        {
            // A frozen step cannot have its excluded points or running average edited.
            this.txtExcluded.ReadOnly = this.chkFreez.Checked;
            this.txtRunningAverage.ReadOnly = this.chkFreez.Checked;
            DataTable table = (DataTable)this.gridWashCurves.DataSource;
            if (!this.isFilling && table != null && table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    // Each row is marked before the table is passed on, so resetStdStepsCurves
                    // receives the new flag together with the stored excluded and running-average
                    // values.
                    row["Freez"] = this.chkFreez.Checked;
                }
                this.parent.getDataBase.resetStdStepsCurves(table, this.excludedData, this.runningAverage);
            }
        }

        #endregion Step values

        #region Report and export

        internal DataTable getTableHeaderSource()
        {
            // One-row header for the report, holding the product, the step and couple texts, and
            // the first and last curve dates.
            DataTable dt = new DataTable("header");
            dt.Columns.Add("ProductName");
            dt.Columns.Add("Lot");
            dt.Columns.Add("DataIni");
            dt.Columns.Add("DataEnd");
            dt.Rows.Add();
            dt.Rows[0]["ProductName"] = " " + this.parent.getParameters.getProcessTemplate.productName;
            dt.Rows[0]["Lot"] = " " + this.cmbWash.Text + ", " + this.comboCouples.Text;
            // The dates of the first and the last curve measured.
            DateTime first = DateTime.MaxValue, last = DateTime.MinValue;
            foreach (DataRow row in ((DataTable)this.gridWashCurves.DataSource).Rows)
            {
                // Dates are parsed from the grid's date column text; with no rows, DataIni and
                // DataEnd stay empty.
                DateTime date = DateTime.Parse(row[Properties.Resources.ColumnDate].ToString());
                if (date <= first)
                {
                    first = date;
                    dt.Rows[0]["DataIni"] = " " + row[Properties.Resources.ColumnDate];
                }
                if (date >= last)
                {
                    last = date;
                    dt.Rows[0]["DataEnd"] = " " + row[Properties.Resources.ColumnDate];
                }
            }
            return dt;
        }

        internal DataTable getTableSummarySource()
        {
            // One report row per grid row: the step's reference t50 and P, then the curve's own
            // values, then its row colour written as a style string.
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

            DataTable table = (DataTable)this.gridWashCurves.DataSource;
            // The columns are added before this check; null is returned only when the grid has no
            // data source.
            if (table == null)
            {
                return null;
            }
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                // Column 15 carries the curve's colour as its cell back colour, the same colour
                // that the chart uses.
                Color color = this.gridWashCurves.Rows[i].Cells[15].Style.BackColor;
                // For a red row, the last field becomes "background-color:rgb(255, 0, 0)".
                dt.Rows.Add(row[Properties.Resources.ColumnDateBatch] + ", " + row[Properties.Resources.ColumnDate],
                            this.stepReference[0], this.stepReference[1],
                            row[Properties.Resources.Columnt50], row[Properties.Resources.ColumnP], row[Properties.Resources.Columntf],
                            row[Properties.Resources.Columnt99], row[Properties.Resources.ColumnR],
                            "background-color:rgb(" + color.R + ", " + color.G + ", " + color.B + ")");
            }
            return dt;
        }

        private void printData()
        {
            // Undoing the zoom makes the saved image show the whole chart.
            this.tChart1.Zoom.Undo();
            Bitmap bit = this.tChart1.Bitmap;
            // The image is written as plot.jpeg in the application folder, replacing any earlier
            // file; the report form opened next is given this form's Name as its caller.
            using (FileStream strmWriter = System.IO.File.Create(Application.StartupPath + "\\plot.jpeg"))
            {
                bit.Save(strmWriter, ImageFormat.Jpeg);
            }
            bit.Dispose();
            FrmReportMultiSelection frm = new FrmReportMultiSelection();
            frm.caller = this.Name;
            parent.openForm(frm);
        }

        private void exportData()
        {
            // A user reference of 0 is taken as not logged in, and the export is refused.
            if (parent.getParameters.getSetUserRef == 0)
            {
                MessageBox.Show(Properties.Resources.InfomationLogged, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                exportFileDialog.InitialDirectory = "c:\\";
                exportFileDialog.Filter = "txt files (*.txt)|*.txt|excel files (*.xls)|*.xls";
                // FilterIndex counts from 1, so 2 preselects the .xls filter.
                exportFileDialog.FilterIndex = 2;
                exportFileDialog.RestoreDirectory = true;
                if (exportFileDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(exportFileDialog.FileName))
                {
                    // The writer is opened, two information lines and the data are written, and
                    // then it is closed, in that order.
                    dataVisualizer.fileToSaveName = exportFileDialog.FileName;
                    dataVisualizer.iniWriter();
                    dataVisualizer.writeExporInformationLine("Steps");
                    dataVisualizer.writeExporInformationLine("DataHeader");
                    dataVisualizer.writeExportInformationData();
                    dataVisualizer.closeWriter();
                }
            }
        }

        #endregion Report and export

        #region Chart methods

        private void setGeneralChartProperties()
        {
            // Every refresh starts from an empty chart, so all series are rebuilt each time.
            tChart1.Series.Clear();
            tChart1.Aspect.View3D = false;
            tChart1.Aspect.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            tChart1.Axes.Bottom.Title.Caption = Properties.Resources.labelXaxis;
            tChart1.Axes.Left.Title.Caption = graphDataNormalize ? Properties.Resources.labelYaxis_s : Properties.Resources.labelYaxis;
            tChart1.Axes.Left.Automatic = true;
            // The x axis starts at 0 with an automatic maximum, while the y axis scales fully
            // automatically.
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
        }

        /// <summary>
        /// Draws, for each curve ticked as a reference curve, its raw points, its smoothed line,
        /// the step's reference curve and the curve's own fit, in the colour of its row.
        /// </summary>
        private void refreshPlot()
        {
            this.setGeneralChartProperties();
            DataTable table = (DataTable)this.gridWashCurves.DataSource;
            for (int i = 0; table != null && i < table.Rows.Count; i++)
            {
                // Curve data is matched to a row when its wash reference equals the row's Ref; a
                // row is drawn only when data was found and its column 14 tick is set.
                StepCurveData step = this.parent.getParameters.getStepCurveData.Find(x => x.getSetWash == (int)table.Rows[i]["Ref"]);
                // As in frmProcesses, a curve needs more than 30 smoothed points besides the
                // excluded ones to be drawn.
                if (step != null && (bool)this.gridWashCurves.Rows[i].Cells[14].Value && (step.getCurveSmoothingValues.Count - step.getSetStepExcludedData * 2) > 30)
                {
                    // Column 15's back colour is used for every series of this curve.
                    Color col = this.gridWashCurves.Rows[i].Cells[15].Style.BackColor;
                    // The normalized lists are built once per curve and flagged, so later redraws
                    // reuse them; for example, Vmin 2, Vmax 12 and y 7 give 50.
                    if (!step.getIsNormalized)
                    {
                        // (y - Vmin) / (Vmax - Vmin) * 100, as frmCurveMultiSelection does.
                        float range = step.getSetMaximum - step.getSetMinimum;
                        step.getCurveNormalizeValues = step.getCurveValues.Select(p => new PointF(p.X, (p.Y - step.getSetMinimum) / range * 100)).ToList();
                        step.getCurveNormalizedSmoothingValues = step.getCurveSmoothingValues.Select(p => new PointF(p.X, (p.Y - step.getSetMinimum) / range * 100)).ToList();
                        step.getIsNormalized = true;
                    }
                    List<PointF> raw = graphDataNormalize ? step.getCurveNormalizeValues : step.getCurveValues;
                    List<PointF> smooth = graphDataNormalize ? step.getCurveNormalizedSmoothingValues : step.getCurveSmoothingValues;
                    // tf limits the fitted lines; a tf that is 0, negative or past the end of the
                    // smoothed list falls back to the list's length. For example, 200 points with
                    // tf 150 are drawn up to index 149.
                    int tf = step.getSettf > 0 && step.getSettf < smooth.Count ? step.getSettf : smooth.Count;

                    Points setP = new Points();
                    setP.Pointer.Style = PointerStyles.Circle;
                    setP.Pointer.VertSize = 2;
                    setP.Pointer.HorizSize = 2;
                    setP.Pointer.Brush.Color = col;
                    setP.Pointer.Pen.Color = col;
                    setP.Color = col;
                    this.tChart1.Series.Add(setP);
                    foreach (PointF p in raw)
                    {
                        setP.Add(p.X, p.Y);
                    }

                    Steema.TeeChart.Styles.Line setPointsLines = new Steema.TeeChart.Styles.Line();
                    setPointsLines.Color = col;
                    setPointsLines.Brush.Color = col;
                    this.tChart1.Series.Add(setPointsLines);
                    // The first and last running-average-factor points are left out; for example,
                    // 100 points with factor 5 draw indexes 5 to 94.
                    for (int p = step.getSetStepRunnigAverageFactor; p < smooth.Count - step.getSetStepRunnigAverageFactor; p++)
                    {
                        setPointsLines.Add(smooth[p].X, smooth[p].Y);
                    }

                    // The step reference is drawn with width 4 and transparency 90, and only while
                    // the references box is unticked.
                    if (!dataVisualizer.chBoxViewReferences.Checked)
                    {
                        // stepReference holds values of unknown type, so they are converted
                        // through ToString and double.Parse.
                        this.addSigmoid(step, smooth, tf, double.Parse(stepReference[0].ToString()), double.Parse(stepReference[1].ToString()), col, 4, 90);
                    }
                    if (!dataVisualizer.chBoxHideFit.Checked)
                    {
                        // The curve's own fit is drawn thin and opaque unless the hide-fit box is
                        // ticked.
                        this.addSigmoid(step, smooth, tf, step.getSett50, step.getSetP, col, 1, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the line (Vmax - Vmin) / (1 + (x / t50)^P) over Vmin, or 100 / (1 + (x / t50)^P)
        /// normalized, from the excluded points to tf; without a positive t50 and P it lies at 1.
        /// </summary>
        private void addSigmoid(StepCurveData step, List<PointF> data, int tf, double t50, double p, Color col, int width, int transparency)
        {
            Steema.TeeChart.Styles.Line line = new Steema.TeeChart.Styles.Line();
            line.LinePen.Width = width;
            line.Color = col;
            line.Transparency = transparency;
            this.tChart1.Series.Add(line);
            // The amplitude is 100 in the normalized view, otherwise Vmax - Vmin, with Vmin added
            // back after the division.
            double maxDisp = graphDataNormalize ? 100.0 : step.getSetMaximum - step.getSetMinimum;
            // Starts after the excluded points and stops before tf; for example, 3 excluded points
            // and tf 50 give indexes 3 to 49.
            for (int i = step.getSetStepExcludedData; i < tf; i++)
            {
                double x = data[i].X;
                double y = 1;
                if (t50 > 0 && p > 0)
                {
                    // At x = t50 the power term is 1, so y is half the amplitude; in the
                    // normalized view that is 50.
                    y = maxDisp / (1 + Math.Pow(x / t50, p));
                    y = graphDataNormalize ? y : step.getSetMinimum + y;
                }
                line.Add(x, y);
            }
        }

        /// <summary>
        /// Shows a warning when the step has no curve for the couple.
        /// </summary>
        private bool isCurveListed()
        {
            // Counts grid rows rather than ticked ones, so a grid with no ticked curve still
            // passes this check.
            bool isListed = this.gridWashCurves.RowCount > 0;
            if (!isListed)
            {
                MessageBox.Show(Properties.Resources.WarningAlmostOneCurbe, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return isListed;
        }

        #endregion Chart methods

        #region Methods with events from interface

        void IDataVisualizationActions.btnRawData_Click(object sender, EventArgs e)
        {
            if (this.isCurveListed())
            {
                // Switches to the raw view and highlights its button before the redraw.
                this.graphDataNormalize = false;
                this.dataVisualizer.btnRawData.BackColor = System.Drawing.Color.GreenYellow;
                this.dataVisualizer.btnNormalize.BackColor = System.Drawing.SystemColors.Control;
                this.refreshPlot();
            }
        }

        void IDataVisualizationActions.btnNormalizeData_Click(object sender, EventArgs e)
        {
            if (this.isCurveListed())
            {
                // Switches back to the normalized view and moves the highlight before the redraw.
                this.graphDataNormalize = true;
                this.dataVisualizer.btnRawData.BackColor = System.Drawing.SystemColors.Control;
                this.dataVisualizer.btnNormalize.BackColor = System.Drawing.Color.GreenYellow;
                this.refreshPlot();
            }
        }

        void IDataVisualizationActions.btnGoToMultiselection_Click(object sender, EventArgs e)
        {
            ;
        }

        void IDataVisualizationActions.btnExportData_Click(object sender, EventArgs e)
        {
            if (this.isCurveListed())
            {
                this.exportData();
            }
        }

        void IDataVisualizationActions.btnPrintData_Click(object sender, EventArgs e)
        {
            if (this.isCurveListed())
            {
                this.printData();
            }
        }

        /// <summary>
        /// Either check box changes which lines are drawn, so the whole chart is rebuilt.
        /// </summary>
        void IDataVisualizationActions.checkBoxReferences_CheckedChanged(object sender, EventArgs e)
        {
            this.refreshPlot();
        }

        void IDataVisualizationActions.chekBoxFitting_CheckedChanged(object sender, EventArgs e)
        {
            this.refreshPlot();
        }

        #endregion Methods with events from interface

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.exportFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.panelControls = new System.Windows.Forms.FlowLayoutPanel();
            this.gridWashCurves = new System.Windows.Forms.DataGridView();
            this.lblWash = new System.Windows.Forms.Label();
            this.cmbWash = new System.Windows.Forms.ComboBox();
            this.lblCouple = new System.Windows.Forms.Label();
            this.comboCouples = new System.Windows.Forms.ComboBox();
            this.chkFreez = new System.Windows.Forms.CheckBox();
            this.lblExcluded = new System.Windows.Forms.Label();
            this.txtExcluded = new System.Windows.Forms.TextBox();
            this.lblRunningAverage = new System.Windows.Forms.Label();
            this.txtRunningAverage = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.panelControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridWashCurves)).BeginInit();
            this.SuspendLayout();
            // 
            // exportFileDialog
            // 
            this.exportFileDialog.DefaultExt = "*.txt,*.xls";
            // 
            // Panel1
            // 
            this.Panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Panel1.Name = "Panel1";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(10);
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 70F));
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 230F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.panelControls, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.gridWashCurves, 1, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // panelControls
            // 
            this.panelControls.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblWash, this.cmbWash, this.lblCouple, this.comboCouples, this.chkFreez, this.lblExcluded, this.txtExcluded, this.lblRunningAverage, this.txtRunningAverage });
            this.panelControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControls.Name = "panelControls";
            // 
            // gridWashCurves
            // 
            this.gridWashCurves.AllowUserToAddRows = false;
            this.gridWashCurves.AllowUserToDeleteRows = false;
            this.gridWashCurves.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridWashCurves.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridWashCurves.Name = "gridWashCurves";
            // 
            // lblWash
            // 
            this.lblWash.Name = "lblWash";
            this.lblWash.Size = new System.Drawing.Size(60, 20);
            this.lblWash.Text = "Step";
            // 
            // cmbWash
            // 
            this.cmbWash.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWash.Name = "cmbWash";
            this.cmbWash.Size = new System.Drawing.Size(150, 21);
            this.cmbWash.SelectedIndexChanged += new System.EventHandler(this.cmbWash_SelectedIndexChanged);
            // 
            // lblCouple
            // 
            this.lblCouple.Name = "lblCouple";
            this.lblCouple.Size = new System.Drawing.Size(60, 20);
            this.lblCouple.Text = "Couple";
            // 
            // comboCouples
            // 
            this.comboCouples.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboCouples.Name = "comboCouples";
            this.comboCouples.Size = new System.Drawing.Size(150, 21);
            // 
            // chkFreez
            // 
            this.chkFreez.Name = "chkFreez";
            this.chkFreez.Size = new System.Drawing.Size(210, 24);
            this.chkFreez.Text = "Freeze reference curves";
            this.chkFreez.CheckedChanged += new System.EventHandler(this.chkFreez_CheckedChanged);
            // 
            // lblExcluded
            // 
            this.lblExcluded.Name = "lblExcluded";
            this.lblExcluded.Size = new System.Drawing.Size(150, 20);
            this.lblExcluded.Text = "Excluded points";
            // 
            // txtExcluded
            // 
            this.txtExcluded.MaxLength = 3;
            this.txtExcluded.Name = "txtExcluded";
            this.txtExcluded.Size = new System.Drawing.Size(50, 20);
            this.txtExcluded.Leave += new System.EventHandler(this.txtExcluded_Leave);
            // 
            // lblRunningAverage
            // 
            this.lblRunningAverage.Name = "lblRunningAverage";
            this.lblRunningAverage.Size = new System.Drawing.Size(150, 20);
            this.lblRunningAverage.Text = "Running average";
            // 
            // txtRunningAverage
            // 
            this.txtRunningAverage.MaxLength = 3;
            this.txtRunningAverage.Name = "txtRunningAverage";
            this.txtRunningAverage.Size = new System.Drawing.Size(50, 20);
            this.txtRunningAverage.Leave += new System.EventHandler(this.txtRunningAverage_Leave);
            // 
            // frmSelectCurve
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1039, 591);
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximizeBox = false;
            this.Name = "frmSelectCurve";
            this.Text = "Reference Curves";
            this.Load += new System.EventHandler(this.frmSelectCurve_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.panelControls.ResumeLayout(false);
            this.panelControls.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridWashCurves)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
