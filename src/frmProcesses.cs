/*
 * Shows a list of processes and, for the process picked, a grid of its steps with a chart of each
 * step's curve, raw or scaled to 0–100. On load the form takes its MDI parent, fills the summary
 * grid through a dataGrid helper and hands layout to a DataVisualization object, which raises the
 * button and checkbox events handled here through IDataVisualizationActions. fillGridSteps refills
 * the step grid and clears the chart. viewData then builds a fresh layout panel and TeeChart
 * through IniPlot → SetChart1 → addSteps. addSteps fills series that prepareChartSeries added in a
 * fixed order per step, so the two must stay in step. The step grid also feeds the report tables,
 * the JPEG snapshot and the export.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Steema.TeeChart.Styles;
using System.IO;
using System.Drawing.Drawing2D;
using DATAVISUALIZATIONClass;
using System.Drawing.Imaging;
using Steema.TeeChart;

using MathNet.Numerics;

namespace AlmeNia
{
    /// <summary>
    /// Form that pairs a process grid (GridGenData) with a step grid (gridParams) and one chart,
    /// and answers the visualizer's actions; most chart and export work needs gridParams to hold
    /// rows first, which isProductSelected checks.
    /// </summary>
    public class frmProcesses : Form, DATAVISUALIZATIONClass.IDataVisualizationActions
    {
        #region Properties

        /// <summary>
        /// MDI parent set in the Load handler; nearly every method reads step data and parameters
        /// through it, so nothing here works before Load has run.
        /// </summary>
        ParentForm parent;
        int seriesCounter;
        internal int refSelected;
        /// <summary>
        /// Helper that fills GridGenData; replaced with a new instance on each fill, and the
        /// previous one is disposed first.
        /// </summary>
        dataGrid gridFiller;
        dataGrid gridParamFiller;
        /// <summary>
        /// Chart rebuilt from scratch on every plot; null until the first call to IniPlot.
        /// </summary>
        private TChart tChart1;
        /// <summary>
        /// One-cell layout panel that holds tChart1 inside Panel1; disposing it also disposes the
        /// chart it contains.
        /// </summary>
        private TableLayoutPanel tlp;
        DataVisualization dataVisualizer;
        /// <summary>
        /// Step ids left out of the chart, filled by prepareChartSeries and read again by addSteps,
        /// so both passes skip the same steps.
        /// </summary>
        private List<int> itemsToRemove;
        /// <summary>
        /// True plots values scaled to 0–100 and false plots raw values; it sets the left-axis
        /// caption, which button is highlighted and which lists addSteps reads.
        /// </summary>
        private bool graphDataNormalize;

        private System.ComponentModel.IContainer components = null;
        internal System.Windows.Forms.SaveFileDialog exportFileDialog;
        internal System.Windows.Forms.Panel Panel1;
        internal System.Windows.Forms.Button Btnview;
        internal System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Panel panel2;
        internal System.Windows.Forms.DataGridView GridGenData;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        internal System.Windows.Forms.DataGridView gridParams;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
    
        #endregion Properties

        #region Default methods

        /// <summary>
        /// Starts in normalized mode with an empty exclusion list; the MDI parent is not known yet
        /// and is only read in the Load handler.
        /// </summary>
        public frmProcesses()
        {
            InitializeComponent();
            refSelected = 0;
            seriesCounter = 0;
            graphDataNormalize = true;
            itemsToRemove = new List<int>();
        }

        /// <summary>
        /// Runs once the form is an MDI child: sizes it from the parent, builds the visualizer
        /// around tableLayoutPanel1, fills the process grid, then lets the visualizer lay out its
        /// controls and take Panel1 as the chart frame.
        /// </summary>
        private void frmProcesses_Load(object sender, EventArgs e)
        {
            this.parent = (ParentForm)this.MdiParent;
            // Leaves a 2% margin in width and an 8% margin in height; a parent client area of
            // 1000×800 gives a form of 980×736.
            this.Size = new System.Drawing.Size((int)(this.parent.ClientSize.Width - this.parent.ClientSize.Width * 0.02),
                                          (int)(this.parent.ClientSize.Height - this.parent.ClientSize.Height * 0.08));
            // The visualizer gets both this form, as the receiver of its actions, and the parent.
            dataVisualizer = new DataVisualization(this, parent, tableLayoutPanel1);
            
            fillProcessesGrid();
            
            dataVisualizer.setDataVisualization();
            dataVisualizer.setGraphFrame(Panel1);

        }
        #endregion Default methods


        #region Data Grid Handles fill and sorting

        /// <summary>
        /// Drops the old helper and columns so that rebuilding does not stack new columns on top of
        /// old ones, then asks a new helper to bind the "processes summary" query to GridGenData.
        /// </summary>
        private void fillProcessesGrid()
        {
            if(gridFiller!= null)
            {
                gridFiller.Dispose();
            }
            // Columns are cleared only when the grid holds rows; an empty grid keeps whatever
            // columns it had.
            if (GridGenData.Rows.Count > 0)
            {
                this.GridGenData.Columns.Clear();
            }


            gridFiller = new dataGrid((ParentForm)this.MdiParent);
            this.gridFiller.setDataGrid("processes summary", GridGenData);
        }

        /// <summary>
        /// Rebuilds gridParams from the "processes param summary" query in the same way, then, when
        /// the regression check on the parameters reports results, copies each step's regression
        /// value into the R column.
        /// </summary>
        private void fillStepsProcessSelected()
        {
            if (gridParamFiller != null)
            {
                gridParamFiller.Dispose();
            }
            if (gridParams.Rows.Count > 0)
            {
                this.gridParams.Columns.Clear();
            }
            gridParamFiller = new dataGrid((ParentForm)this.MdiParent);
 
            this.gridParamFiller.setDataGrid("processes param summary", gridParams);

            //CALCULATE REGRESSION
            //Check if there is result, to set R, if not, a calculation is 
            //done
            if (parent.getParameters.calculeVmaxVminRegressionIfNecessary(parent.getDataBase))
            {
                // The bound DataTable supplies the row count while the cells are read from
                // gridParams.Rows, so table row i and grid row i are matched by position.
                DataTable table = (DataTable)gridParams.DataSource;
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    System.Collections.Generic.List<StepCurveData> steps = parent.getParameters.getStepCurveData;
                    // The "Ref" cell holds the step id and is parsed as an int; a row with no
                    // matching StepCurveData keeps its R cell as it was.
                    StepCurveData ste = steps.Find(tp => tp.getSetStepId == int.Parse(this.gridParams.Rows[i].Cells["Ref"].Value.ToString()));
                    if (ste != null)
                    {
                        gridParams.Rows[i].Cells[Properties.Resources.ColumnR].Value = ste.getSetRegression;

                    }

                }

            }

        }
        #endregion Data Grid Handles fill and sorting

        #region button events

        /// <summary>
        /// Called from outside the form when the step selection changes: refills the step grid and
        /// clears the old chart, but draws nothing new until viewData runs.
        /// </summary>
        internal void fillGridSteps()
        {
            this.fillStepsProcessSelected();
            this.iniPlots();

        }

        /// <summary>
        /// Only the start and end columns sort; each sorts by its timestamp column rather than by
        /// its displayed text, so dates order by time and not alphabetically.
        /// </summary>
        private void GridGenData_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (this.GridGenData.Columns[e.ColumnIndex].HeaderText == Properties.Resources.ColumnIni)
            {
                // Toggles on the timestamp column's glyph: ascending gives descending, and any
                // other state, including the first click with no glyph, gives ascending; the glyph
                // is then written on the visible column.
                SortOrder order = this.GridGenData.Columns["dataIniTimeStamp"].HeaderCell.SortGlyphDirection;
                if (order == SortOrder.Ascending)
                {

                    this.GridGenData.Sort(this.GridGenData.Columns["dataIniTimeStamp"], ListSortDirection.Descending);
                    this.GridGenData.Columns[Properties.Resources.ColumnIni].HeaderCell.SortGlyphDirection = SortOrder.Descending;
                }
                else
                {
                    this.GridGenData.Sort(this.GridGenData.Columns["dataIniTimeStamp"], ListSortDirection.Ascending);
                    this.GridGenData.Columns[Properties.Resources.ColumnIni].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                }


            }
            else if (this.GridGenData.Columns[e.ColumnIndex].HeaderText == Properties.Resources.ColumnEnd)
            {
                SortOrder order = this.GridGenData.Columns["dataFinalTimeStamp"].HeaderCell.SortGlyphDirection;
                if (order == SortOrder.Ascending)
                {

                    this.GridGenData.Sort(this.GridGenData.Columns["dataFinalTimeStamp"], ListSortDirection.Descending);
                    this.GridGenData.Columns[Properties.Resources.ColumnEnd].HeaderCell.SortGlyphDirection = SortOrder.Descending;
                }
                else
                {
                    this.GridGenData.Sort(this.GridGenData.Columns["dataFinalTimeStamp"], ListSortDirection.Ascending);
                    this.GridGenData.Columns[Properties.Resources.ColumnEnd].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                }


            }
         
        }

        /// <summary>
        /// Resets the mode buttons and the reference checkbox, then rebuilds the chart behind a
        /// wait cursor; any exception is shown in full in a message box instead of ending the
        /// program.
        /// </summary>
        internal void viewData()
        {   
            try
            {
                this.iniGraphState();
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                
                this.IniPlot();
                Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Highlights in GreenYellow the button that matches the current mode and leaves the other
        /// at the system control colour.
        /// </summary>
        private void iniGraphState()
        {
            this.dataVisualizer.btnRawData.BackColor = graphDataNormalize ? System.Drawing.SystemColors.Control : System.Drawing.Color.GreenYellow;
            this.dataVisualizer.btnNormalize.BackColor = graphDataNormalize ? System.Drawing.Color.GreenYellow : System.Drawing.SystemColors.Control;
            // Turns the reference-curve checkbox back off; because prepareChartSeries adds a
            // reference series only while it is unchecked, reference lines are shown again after
            // this.
            if (dataVisualizer.chBoxViewReferences.Checked)
            {
                dataVisualizer.chBoxViewReferences.CheckState = CheckState.Unchecked;
            }

        }


        /// <summary>
        /// Writes the current chart, if there is one, to plot.jpeg in the startup folder; number 1
        /// picks that file name.
        /// </summary>
        private void saveCharts()
        {
            if (this.tChart1 != null)
            {

                saveChartAsJPG(this.tChart1, 1);
          
            }

        }
        private void undoZoom()
        {
            if (this.tChart1 != null && this.tChart1.Zoom != null)
            {
                this.tChart1.Zoom.Undo();

            }
        }

        /// <summary>
        /// Zoom is undone before the snapshot so the saved image shows the whole curve; the report
        /// form is then opened with this form's name as its caller.
        /// </summary>
        private void printData()
        {
            undoZoom();
            saveCharts();
            FrmReportMultiSelection frm = new FrmReportMultiSelection();
            frm.caller = this.Name;
            parent.openForm(frm);
        }

        /// <summary>
        /// Builds a one-row "header" table for reports from the selected process row; each value is
        /// prefixed with a space.
        /// </summary>
        internal DataTable getTableHeaderSource()
        {
            DataTable dt = new DataTable("header");
            dt.Columns.Add("ProductName");
            dt.Columns.Add("Lot");
            dt.Columns.Add("DataIni");
            dt.Columns.Add("DataEnd");
            dt.Rows.Add();
            // GridGenData selects whole rows, and at least one row must be selected, otherwise
            // indexing SelectedRows at 0 throws.
            DataGridViewRow row = this.GridGenData.SelectedRows[0];
            dt.Rows[0]["ProductName"] = " " + row.Cells[Properties.Resources.ColumnProduct].Value;
            dt.Rows[0]["Lot"] = " " + row.Cells[Properties.Resources.ColumnBatch].Value;
            dt.Rows[0]["DataIni"] = " " + row.Cells[Properties.Resources.ColumnIni].Value;
            dt.Rows[0]["DataEnd"] = " " + row.Cells[Properties.Resources.ColumnEnd].Value;
            return dt;
        }

        /// <summary>
        /// Builds a "summary" table with one row per step-grid row, filling each column by its
        /// name; returns null when gridParams has no data source.
        /// </summary>
        internal DataTable getTableSummarySource()
        {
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

            if (this.gridParams.DataSource != null)
            {
                for (int i = 0; i < this.gridParams.Rows.Count; i++)
                {
                    dt.Rows.Add();
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        if (dt.Columns[j].ColumnName == "CurveSummary")
                        {
                            // Joins number, name and couple with ", ", so 2, "Rinse" and "A"
                            // become "2, Rinse, A".
                            string nameSummary = this.gridParams.Rows[i].Cells[Properties.Resources.ColumnWashingNum].Value.ToString() + ", ";
                            nameSummary += this.gridParams.Rows[i].Cells[Properties.Resources.ColumnWashingName].Value.ToString() + ", ";
                            nameSummary += this.gridParams.Rows[i].Cells[Properties.Resources.ColumnCouple].Value.ToString();
                            dt.Rows[i][j] = nameSummary;
                        }
                        else if (dt.Columns[j].ColumnName == "tf")
                        {
                            System.Collections.Generic.List<StepCurveData> steps = parent.getParameters.getStepCurveData;
                            // tf and t99 come from the step data and not from the grid, looked up
                            // by the row's Ref id; an id with no match gives index -1, and the
                            // indexer then throws.
                            int motherStepPosition = steps.FindIndex(x => x.getSetStepId == int.Parse(this.gridParams.Rows[i].Cells["Ref"].Value.ToString()));
                            dt.Rows[i][j] = parent.getParameters.getStepCurveData[motherStepPosition].getSettf;
                        }
                        else if (dt.Columns[j].ColumnName == "t99")
                        {
                            System.Collections.Generic.List<StepCurveData> steps = parent.getParameters.getStepCurveData;
                            int motherStepPosition = steps.FindIndex(x => x.getSetStepId == int.Parse(this.gridParams.Rows[i].Cells["Ref"].Value.ToString()));
                            dt.Rows[i][j] = parent.getParameters.getStepCurveData[motherStepPosition].getSetT99;
                        }
                        else if (dt.Columns[j].ColumnName == Properties.Resources.Columnt50the)
                        {
                            dt.Rows[i][j] = this.gridParams.Rows[i].Cells[Properties.Resources.Columnt50the].Value.ToString();
                        }
                        else if (dt.Columns[j].ColumnName == Properties.Resources.ColumnPthe)
                        {
                            dt.Rows[i][j] = this.gridParams.Rows[i].Cells[Properties.Resources.ColumnPthe].Value.ToString();
                        }
                        else if (dt.Columns[j].ColumnName == "t50")
                        {
                            dt.Rows[i][j] = this.gridParams.Rows[i].Cells[Properties.Resources.Columnt50].Value.ToString();
                        }
                        else if (dt.Columns[j].ColumnName == "P")
                        {
                            dt.Rows[i][j] = this.gridParams.Rows[i].Cells[Properties.Resources.ColumnP].Value.ToString();
                        }
                        else if (dt.Columns[j].ColumnName == Properties.Resources.ColumnR)
                        {
                            dt.Rows[i][j] = this.gridParams.Rows[i].Cells[Properties.Resources.ColumnR].Value.ToString();
                        }
                        else if (dt.Columns[j].ColumnName == "Color")
                        {
                            // Turns the plot-colour cell's back colour into an inline style
                            // string, so red (255, 0, 0) gives "background-color:rgb(255, 0, 0)".
                            dt.Rows[i][j] = "background-color:rgb(" + this.gridParams.Rows[i].Cells[Properties.Resources.ColumnPlotColor].Style.BackColor.R + ", ";
                            dt.Rows[i][j] += this.gridParams.Rows[i].Cells[Properties.Resources.ColumnPlotColor].Style.BackColor.G + ", ";
                            dt.Rows[i][j] += this.gridParams.Rows[i].Cells[Properties.Resources.ColumnPlotColor].Style.BackColor.B + ")";
                        }
                    }

                }
                return dt;

            }
            // Null means there is nothing to report, as opposed to an empty table.
            return null;
        }

        /// <summary>
        /// Exports the shown data through the visualizer's writer to a file the user picks, but
        /// only when a user is logged in.
        /// </summary>
        private void exportData()
        {
            // A user ref of 0 means nobody is logged in, so only an information message is shown.
            if (parent.getParameters.getSetUserRef == 0)
            {
                MessageBox.Show(Properties.Resources.InfomationLogged, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                string fileExportname = "";
                exportFileDialog.InitialDirectory = "c:\\";
                exportFileDialog.Filter = "txt files (*.txt)|*.txt|excel files (*.xls)|*.xls";
                // FilterIndex is 1-based, so 2 selects the .xls entry by default.
                exportFileDialog.FilterIndex = 2;
                exportFileDialog.RestoreDirectory = true;

                if (exportFileDialog.ShowDialog() == DialogResult.OK)
                {
                    fileExportname = exportFileDialog.FileName;

                }
                if (!string.IsNullOrEmpty(fileExportname))
                {
                    dataVisualizer.fileToSaveName = fileExportname;
                    // The writer must be opened before any line is written and closed last; the
                    // five header lines are written in this order, before the data block.
                    dataVisualizer.iniWriter();
                    dataVisualizer.writeExporInformationLine("Product Name");
                    dataVisualizer.writeExporInformationLine("AlmeNia Process Ini");
                    dataVisualizer.writeExporInformationLine("AlmeNia Process Identification");
                    dataVisualizer.writeExporInformationLine("Steps");
                    dataVisualizer.writeExporInformationLine("DataHeader");
                    dataVisualizer.writeExportInformationData();
                    dataVisualizer.closeWriter();
                }
            }
        }

        /// <summary>
        /// Opens the curve multi-selection form with this form as its caller, so that form can call
        /// back into fillGridSteps and viewData.
        /// </summary>
        private void btnMultiSelection_Click(object sender, EventArgs e)
        {
            frmCurveMultiSelection frm = new frmCurveMultiSelection();
            frm.caller = this;
            parent.openForm(frm);
        }

        /// <summary>
        /// Closes every MDI child named "frmCurveMultiSelection"; MdiChildren is read as an array,
        /// so closing inside the loop does not change what is being enumerated.
        /// </summary>
        internal void closeMultiSelectionForm()
        {
            foreach (Form frm in this.parent.MdiChildren)
            {
                if (frm.Name.Equals("frmCurveMultiSelection"))
                {
                    frm.Close();
                }
            }
        }



        #endregion button events


        #region Chart methods
        /// <summary>
        /// The method prepares the refs that are not considered as a normal step. 
        /// </summary>
        /// <returns>A list with the StepID</returns>
        private List<int> getItemsToRemove()
        {
            // Local list that shadows the field; a new list is returned each call and
            // prepareChartSeries stores it in the field.
            List<int> itemsToRemove = new List<int>();
            if (((DataTable)this.gridParams.DataSource).Rows.Count > 0)
            {
                for (int i = 0; i < ((DataTable)this.gridParams.DataSource).Rows.Count; i++)
                {
                    DataRow row = ((DataTable)this.gridParams.DataSource).Rows[i];
                    // "Std" must parse as "True" or "False"; rows marked False are excluded, keyed
                    // by the id in column 0.
                    if (!Boolean.Parse(row["Std"].ToString()))
                    {
                        itemsToRemove.Add(Int32.Parse(row[0].ToString()));
                    }
                }
            }
            return itemsToRemove;
        }
        /// <summary>
        /// Creates the chart, styles it, fills it through addSteps, then places it in the single
        /// cell of tlp; it must run after tlp exists, since its size is taken from tlp.
        /// </summary>
        private void SetChart1(int nplots)
        {
           
            tChart1 = new Steema.TeeChart.TChart();
            tChart1.Text = "";

            setGeneralChartProperties(this.tChart1);
            tChart1.Size = new Size(this.tlp.Size.Width, this.tlp.Size.Height);
            // Series are added and filled before the chart is added to the layout.
            this.addSteps();
            this.tlp.Controls.Add(this.tChart1, 0, 0);
      
        }

        /// <summary>
        /// Replaces the layout panel inside Panel1 with a fresh one-cell panel and builds a new
        /// chart inside it.
        /// </summary>
        private void IniPlot()
        {
            if(tlp != null)
            {
                // Disposing the old panel also disposes the old chart held inside it.
                tlp.Dispose();
            }
            tlp = new System.Windows.Forms.TableLayoutPanel();
            // Takes 98.5% of Panel1's width and its full height, since the row count is 1; a
            // Panel1 width of 1000 gives 985.
            this.tlp.Width = (int)(Panel1.Width - Panel1.Width * 0.015);
            tlp.RowCount = 1;
            tlp.ColumnCount = 1;
            tlp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlp.Height = this.Panel1.Height * this.tlp.RowCount;
            this.tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlp.Location = new System.Drawing.Point(0,0);
            this.tlp.ResumeLayout(false);
            this.Panel1.Controls.Add(tlp);
            this.SetChart1(1);
        }


        /// <summary>
        /// This method sets the general chart properties
        /// and calls the method that sets the axis
        /// </summary>
        /// <param name="stch">Chart that will be edited</param>
        private void setGeneralChartProperties(Steema.TeeChart.TChart stch)
        {
            // Clears any series and sets a flat, gridded style with no legend, header, top axis or
            // right axis; it is applied to each new chart before series are added.
            if (stch != null && stch.Series.Count > 0)
            {
                stch.Series.Clear();
            }

            stch.Aspect.View3D = false;
            stch.Aspect.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            stch.Axes.Bottom.Title.Caption = Properties.Resources.labelXaxis;
            // The caption follows the current mode, so it is right only if this runs after
            // graphDataNormalize changes, which refreshPlot ensures.
            stch.Axes.Left.Title.Caption = graphDataNormalize ? Properties.Resources.labelYaxis_s : Properties.Resources.labelYaxis; ;
            stch.Axes.Left.Automatic = true;
            // The time axis always starts at 0 with an automatic maximum, while the value axis
            // scales fully by itself.
            stch.Axes.Bottom.Automatic = false;
            stch.Axes.Bottom.Minimum = 0;
            stch.Axes.Bottom.AutomaticMaximum = true;
            stch.Cursor = Cursors.Default;
            stch.Axes.Bottom.Grid.Visible = true;
            stch.Axes.Left.Grid.Visible = true;
            stch.Axes.Top.Visible = false;
            stch.Axes.Right.Visible = false;
            stch.Header.Lines = new string[] { };
            stch.Legend.Visible = false;
            stch.Location = new Point(0, 0);
            stch.Panel.Brush.Color = Color.FromArgb(250, 250, 250);
            stch.Dock = System.Windows.Forms.DockStyle.Fill;
            stch.Visible = true;

        }




        /// <summary>
        /// Looks up a step's plot colour in the step grid by Ref id; when no row matches, it
        /// returns an empty Color (all components 0).
        /// </summary>
        private Color getGraphColor(int stepId)
        {
            // Stays empty unless a row below matches.
            Color col = new Color();
            foreach (DataGridViewRow row in this.gridParams.Rows)
            {
                if (Int32.Parse(row.Cells["Ref"].Value.ToString()) == stepId)
                {
                     col = row.Cells[Properties.Resources.ColumnPlotColor].Style.BackColor;
                     break;
                }
            }
            return col;

        }
        /// <summary>
        /// Method that prepares the chart series 
        /// </summary>
        /// <returns>The number of Series</returns>
        private int prepareChartSeries()
        {
            // Must run before addSteps fills any data, because both read the same exclusion list
            // and series count.
            itemsToRemove = getItemsToRemove();
           
            for (int i = 0; i < this.parent.getParameters.getStepCurveData.Count; i++)
            {
                StepCurveData step = this.parent.getParameters.getStepCurveData[i];
                if(!itemsToRemove.Exists(x => x == step.getSetStepId))
                { 
                    //PLOT PROPERTIES
                    Color col = getGraphColor(step.getSetStepId);

                    // Each included step adds, in this order: a line for the curve values, points
                    // for the smoothed values, then a reference line if references are shown, then
                    // a fit line if fitting is shown, so 2 to 4 series, all in the step's grid
                    // colour.
                    Points setP = new Points();
                    Steema.TeeChart.Styles.Line setPointsLines = new Steema.TeeChart.Styles.Line();
                    Steema.TeeChart.Styles.Line setMotherLines = new Steema.TeeChart.Styles.Line();
                    Steema.TeeChart.Styles.Line setFittingLine = new Steema.TeeChart.Styles.Line();

                    setP.Pointer.Style = PointerStyles.Circle;
                    setP.Pointer.VertSize = 2;
                    setP.Pointer.HorizSize = 2;
                    //Coloring the points series
                    
                    setP.Pointer.Brush.Color = col;
                    setP.Pointer.Color = col;
                    setP.Color = col;
                    setP.Pointer.Pen.Color = col;
                    //Line properties of setPointsLines
                    setPointsLines.Color = col;
                    setPointsLines.Brush.Color = col;
                    setPointsLines.OutLine.Visible = true;
                    setPointsLines.OutLine.Color = col;
                    //Adding lineSeries and pointsSeries to chart
                    this.tChart1.Series.Add(setPointsLines);
                    this.tChart1.Series.Add(setP);

                    //Adds the ref lines if the checkbox are not checked
                    if (!dataVisualizer.chBoxViewReferences.Checked)
                    {
                        // A wide line at transparency 90 so the reference curve sits faintly
                        // behind the data.
                        setMotherLines.LinePen.Width = 4;
                        setMotherLines.Color = col;
                        setMotherLines.OutLine.Visible = true;
                        setMotherLines.OutLine.Color = col;
                        setMotherLines.OutLine.Transparency = 90;
                        setMotherLines.Transparency = 90;
                        this.tChart1.Series.Add(setMotherLines);
                    }

                    //Adds the fitting lines if the checkbox are not checked
                    if (!dataVisualizer.chBoxHideFit.Checked)
                    {
                        setFittingLine.LinePen.Width = 1;
                        setFittingLine.Color = col;
                        setFittingLine.Brush.Color = col;
                        setFittingLine.OutLine.Visible = false;
                        setFittingLine.OutLine.Color = col;
                        this.tChart1.Series.Add(setFittingLine);
                    }
                }
            }

            // Total series over all steps; for example, 3 steps with one excluded, references
            // shown and fit hidden give 2 × 3 = 6.
            return this.tChart1.Series.Count;
        }

        /// <summary>
        /// Loop that set the data to be ploted for each series on the chart, according to the chart type 
        /// </summary>
        private void addSteps()
        {
            // Walks the steps again and fills series by index, with tel as the running series
            // position; tel has to advance by exactly as many series as prepareChartSeries added
            // for each step, even when a step is not drawn.
            int seriesCount = prepareChartSeries();
            // Index of the next series to fill, counting in the order the series were added.
            int tel = 0;
            //###################################################SERIES LOOP############################################
            int refPos = 0;
            // Stops early once every series has been used.
            for (int i = 0; i < this.parent.getParameters.getStepCurveData.Count && tel < seriesCount; i++)
            {
                StepCurveData step = this.parent.getParameters.getStepCurveData[i];
                if (!itemsToRemove.Exists(x => x == step.getSetStepId))
                {
                    //Filter the curve values according with user parametes
                    this.parent.getParameters.dataFilter(ref step);
                    
                    // Steps with no curve values count as lacking data without calling the
                    // parameter check.
                    bool theresEnoughtData = step.getCurveValues.Count > 0 ? 
                        this.parent.getParameters.theresEnoughtData(step.getSetStepExcludedData, step.getSetStepRunnigAverageFactor, step.getCurveValues.Count) :
                        false;


                    //SETTING VALUES THAT WILL BE PLOT
                    //Curve values are the raw data
                    List<System.Drawing.PointF> vals = new List<System.Drawing.PointF>();
                    //Smothed values are the running average calculated. If there's no running average this 
                    //SmoothValues equals the curve values
                    List<System.Drawing.PointF> valSmooth = new List<System.Drawing.PointF>();
                    List<System.Drawing.PointF> valsN = new List<System.Drawing.PointF>();
                    float setMax = 0;
                    float setMin = 0;

                    double setP = 0;
                    double motherStepP = 0;


                    // Smoothing is computed only once per step: with a running-average factor and
                    // enough data it is computed, and with no factor the raw values are copied in,
                    // but only when there are more than 30 of them.
                    if (step.getCurveSmoothingValues.Count == 0 && step.getSetStepRunnigAverageFactor > 0 && theresEnoughtData != false)
                    {
                        this.parent.getParameters.smoothingAllRawData(ref step);

                    }
                    //copies the raw values if running average is not applied
                    else if (step.getCurveSmoothingValues.Count == 0 && step.getSetStepRunnigAverageFactor == 0 && step.getCurveValues.Count > 30)
                    {
                        // A separate list, so later edits to the smoothed list do not touch the
                        // raw one.
                        step.getCurveSmoothingValues = new List<PointF>(step.getCurveValues);
                    }

                    // After trimming the excluded count from each end, more than 30 smoothed
                    // points must remain; 100 points with 20 excluded leaves 60 and is drawn,
                    // while 40 excluded leaves 20 and is not.
                    if (theresEnoughtData && (step.getCurveSmoothingValues.Count - step.getSetStepExcludedData * 2) > 30 )

                    {
                        // Clamps tf to the number of smoothed points, so tf 150 with 120 points
                        // becomes 120; the loops below that run up to tf rely on this.
                        step.getSettf = step.getSettf > step.getCurveSmoothingValues.Count ? step.getCurveSmoothingValues.Count : step.getSettf;
                        
                            //NORMALIZED SOLUTIONS TO USE IN THE DATA VISUALIZER CHART
                            if (!step.getIsNormalized)
                            {
                                // Normalization runs once per step, guarded by getIsNormalized,
                                // and keeps its results on the step; after that the step's max and
                                // min are used as the 0 and 100 points.
                                setMax = step.getSetMaximum;
                                setMin = step.getSetMinimum;

                                //getting the valus right
                                //tf is limited to the available values to avoid an outofbound exception
                                if (step.getSettf > 40)
                                {
                                    // When tf is above 40 only the first tf points are normalized;
                                    // after the clamp, tf equal to the count means all points.
                                    if (step.getSettf >= step.getCurveSmoothingValues.Count)
                                    {
                                        for (int p = 0; p < step.getCurveValues.Count; p++)
                                        {
                                            vals.Add(step.getCurveValues[p]);
                                        }
                                        for (int p = 0; p < step.getCurveSmoothingValues.Count; p++)
                                        {
                                            valSmooth.Add(step.getCurveSmoothingValues[p]);
                                        }
                                    }
                                    else if (step.getSettf < step.getCurveSmoothingValues.Count)
                                    {
                                        for (int p = 0; p < step.getSettf; p++)
                                        {
                                            vals.Add(step.getCurveValues[p]);
                                        }
                                        for (int p = 0; p < step.getSettf; p++)
                                        {
                                            valSmooth.Add(step.getCurveSmoothingValues[p]);
                                        }
                                    }
                                }
                                else
                                {
                                    // When tf is 40 or less the step's own lists are used directly
                                    // rather than copied.
                                    vals = step.getCurveValues;
                                    valSmooth = step.getCurveSmoothingValues;
                                }
                         
                                float tmp = 0;
                                for (int p = 0; p < vals.Count; p++)
                                {
                                    // Scales each value to percent between min and max; with min 2
                                    // and max 12, a value of 7 gives 50.
                                    tmp = (vals[p].Y - setMin) / (setMax - setMin) * 100;
                                    valsN.Add(new PointF(vals[p].X, tmp));
                                }
                                step.getCurveNormalizeValues = valsN;

                                for (int p = 0; p < valSmooth.Count; p++)
                                {
                                    tmp = (valSmooth[p].Y - setMin) / (setMax - setMin) * 100;
                                    // Appended to the step's existing list, which holds data only
                                    // after the first normalization, because of the flag check.
                                    step.getCurveNormalizedSmoothingValues.Add(new PointF(valSmooth[p].X, tmp));
                                }

                                step.getIsNormalized = true;
                            }


                            //Set Series to handle the plot 
                            if (this.graphDataNormalize)
                            {
                                // The first five points (indexes 0–4) are never drawn, in either
                                // mode.
                                for (int p = 0; p < step.getCurveNormalizeValues.Count; p++)
                                {
                                    if (p > 4)
                                    {
                                        tChart1[tel].Add(step.getCurveNormalizeValues[p].X, step.getCurveNormalizeValues[p].Y);
                                    }
                                }
                            }
                            else
                            {
                               
                                    for (int p = 0; p < step.getCurveValues.Count; p++)
                                    {
                                        if (p > 4)
                                        {
                                            tChart1[tel].Add(step.getCurveValues[p].X, step.getCurveValues[p].Y);
                                        }
                                   
                                }
                            }
 

                            // Moves on to the points series that takes the smoothed values.
                            tel++;

                            //Case if the graph is going to use smoothing values
                            if (this.graphDataNormalize)
                            {
                                // Leaves out as many points as the running-average factor at each
                                // end; factor 3 with 100 points draws indexes 3 to 96.
                                for (int p = step.getSetStepRunnigAverageFactor; p < step.getCurveNormalizedSmoothingValues.Count - step.getSetStepRunnigAverageFactor; p++)
                                {
                                    tChart1[tel].Add(step.getCurveNormalizedSmoothingValues[p].X, step.getCurveNormalizedSmoothingValues[p].Y);
                                
                                }
                            }
                            else
                            {
                                 for (int p = step.getSetStepRunnigAverageFactor; p < step.getCurveSmoothingValues.Count - step.getSetStepRunnigAverageFactor; p++)
                                {
                                    tChart1[tel].Add(step.getCurveSmoothingValues[p].X, step.getCurveSmoothingValues[p].Y);
                                }
                            }

                            //Line for the MOTHER STEP
                            if (!dataVisualizer.chBoxViewReferences.Checked)
                            {
                                tel++;
                                ArrayList referenceValues = new ArrayList();
                                // Columns 5 and 6 of the step-grid row at position refPos hold the
                                // two reference parameters, read as the scale a and the exponent
                                // b.
                                referenceValues.Add(this.gridParams[5, refPos].Value);
                                referenceValues.Add(this.gridParams[6, refPos].Value);
                                double difMaxMin = step.getSetMaximum - step.getSetMinimum;
                                double maxDispyAux = this.graphDataNormalize ? 100.0 : difMaxMin;
                                List<System.Drawing.PointF> data = this.graphDataNormalize ? step.getCurveNormalizedSmoothingValues : step.getCurveSmoothingValues;


                                for (int p = step.getSetStepExcludedData; p < step.getSettf; p++)
                                {
                                    motherStepP = 0;
                                    double x = data[p].X;
                                    // Draws y = span / (1 + (x/a)^b), where span is 100 when
                                    // normalized or max − min when raw, with min added back in raw
                                    // mode; with a = 10, b = 2 and x = 10, the normalized value is
                                    // 100 / 2 = 50.
                                    double denominator = 1 + Math.Pow(x / double.Parse(referenceValues[0].ToString()), double.Parse(referenceValues[1].ToString()));
                                    motherStepP = this.graphDataNormalize ? (maxDispyAux / denominator) : step.getSetMinimum + (maxDispyAux / denominator);
                                    tChart1[tel].Add(x, motherStepP);
                                }
                            }

                            //If in the graph fitting shoul be hiden
                            if (!dataVisualizer.chBoxHideFit.Checked)
                            {
                                //Line for the Fitting of each Step
                                tel++;
                                ArrayList fitValues = new ArrayList();
                                fitValues.Add(this.gridParams[7, refPos].Value);
                                fitValues.Add(this.gridParams[8, refPos].Value);
                                double maxSteps = step.getSetMaximum - step.getSetMinimum;
                                double maxDisp = this.graphDataNormalize ? 100.0 : maxSteps;
                                List<System.Drawing.PointF> data = this.graphDataNormalize ? step.getCurveNormalizedSmoothingValues : step.getCurveSmoothingValues;

                                for (int p = step.getSetStepExcludedData; p < step.getSettf; p++)
                                {
                                    setP = 0;
                                    double x = data[p].X;
                                    // The fit uses the same formula with columns 7 and 8, but only
                                    // when both are positive; otherwise every point is drawn at 1.
                                    if (double.Parse(fitValues[0].ToString()) > 0 && double.Parse(fitValues[1].ToString()) > 0)
                                    {
                                        double denominator = 1 + Math.Pow(x / double.Parse(fitValues[0].ToString()), double.Parse(fitValues[1].ToString()));
                                        setP = this.graphDataNormalize ? (maxDisp / denominator) : step.getSetMinimum + (maxDisp / denominator);
                                    }
                                    else
                                    {
                                        setP = 1;
                                    }
                                    tChart1[tel].Add(x, setP);
                                }
                            }
                            // Steps past the last series of this step so that tel points at the
                            // next step's curve series.
                            tel++;

                    }
                    else
                    {
                        // A step without enough data fills nothing but still skips its 2 to 4
                        // series, so later steps stay lined up with their own series.
                        tel += 2;
                        if (!dataVisualizer.chBoxViewReferences.Checked)
                        {
                            tel++;
                        }
                        if (!dataVisualizer.chBoxHideFit.Checked)
                        {
                            tel++;
                        }
                    }
                }
                // Advances for every step, excluded or not, so grid row refPos is taken to belong
                // to step i by position.
                refPos++;
   
            }
        }

        /// <summary>
        /// This method clears the chart series and disposes the plot layout
        /// </summary>
        private void iniPlots()
        {
            // Clears the series and disposes the layout panel, which also disposes the chart
            // inside it; IniPlot must run afterwards to show anything again.
            if (this.tChart1 != null && tChart1.Series.Count > 0)
            {
                tChart1.Series.Clear();
            }
            if (tlp != null)
            {
                tlp.Dispose();
            }
        }

        /// <summary>
        /// Rebuilds the chart from the current mode and checkbox states; called after any of them
        /// changes.
        /// </summary>
        private void refreshPlot()
        {
            this.iniPlots();
            this.IniPlot();
        }

        /// <summary>
        /// Prepare the chart to be saved according to the characteristic defined
        /// Get the chart, standartize, save as a JPG file on the application root
        /// </summary>
        /// <param name="chartNumber"></param>
        private void saveChartAsJPG(Steema.TeeChart.TChart chart, int chartNumber)
        {
            // Renders the chart to a bitmap with a white background, encodes it as JPEG in memory
            // and writes it to the startup folder, replacing any existing file of the same name.
            string appPath = Application.StartupPath;
            Bitmap bit = null;

            Size sTemp = chart.Size; // To save chart original size
            Steema.TeeChart.TChart ch2save = null;
            FileStream strmWriter = null;

            ch2save = chart;
            ch2save.BackColor = System.Drawing.Color.White;
            ch2save.Size = sTemp;
            bit = ch2save.Bitmap;  // picture to bitmap

            MemoryStream mStream = new MemoryStream();   //  convert to memory stream 
            bit.Save(mStream, ImageFormat.Jpeg);  // convert to jpeg
            bit.Dispose();
            byte[] data = mStream.ToArray();
            // Chart 1 goes to plot.jpeg and chart n to plot_(n−1).jpeg, so chart 3 goes to
            // plot_2.jpeg.
            if (chartNumber == 1)
            {
                strmWriter = System.IO.File.Create(appPath+"\\plot.jpeg");    //select output file
            }
            else
            {
                strmWriter = System.IO.File.Create(appPath + "\\plot_" + (chartNumber-1) + ".jpeg");    //select output file
            }
            strmWriter.Write(data, 0, data.Length);
            strmWriter.Flush();
            strmWriter.Close();    //  save jpeg file
            ch2save.Size = sTemp; // retur to chart origimal size
        }
        /// <summary>
        /// Simple method to check if a process is selected
        /// </summary>
        /// <returns></returns>
        private bool isProductSelected()
        {
            // A process counts as selected once the step grid holds rows; otherwise the user is
            // warned, and the caller should do nothing.
            bool isProcessSelected = false;
            if (this.gridParams != null && this.gridParams.RowCount > 0)
            {
                isProcessSelected = true;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(Properties.Resources.WarningSelectALot, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            return isProcessSelected;
        }



        #endregion  Chart methods

        #region Methods with events from interface

        /// <summary>
        /// Switches to raw values and redraws; this changes the left-axis caption and which lists
        /// are plotted.
        /// </summary>
        void IDataVisualizationActions.btnRawData_Click(object sender, EventArgs e)
        {
            if (this.isProductSelected())
            {
                this.graphDataNormalize = false;
                this.dataVisualizer.btnRawData.BackColor = System.Drawing.Color.GreenYellow;
                this.dataVisualizer.btnNormalize.BackColor = System.Drawing.SystemColors.Control;
                this.refreshPlot();
            }
        }


        void IDataVisualizationActions.btnNormalizeData_Click(object sender, EventArgs e)
        {
            if (this.isProductSelected())
            {
                this.graphDataNormalize = true;
                this.dataVisualizer.btnRawData.BackColor = System.Drawing.SystemColors.Control;
                this.dataVisualizer.btnNormalize.BackColor = System.Drawing.Color.GreenYellow;
                this.refreshPlot();
            }
        }
        
        /// <summary>
        /// Same action as the multi-selection button: opens the selection form with this form as
        /// its caller.
        /// </summary>
        void IDataVisualizationActions.btnGoToMultiselection_Click(object sender, EventArgs e)
        {
             frmCurveMultiSelection frm = new frmCurveMultiSelection();
             frm.caller = this;
             parent.openForm(frm);
        }
       
        void IDataVisualizationActions.btnExportData_Click(object sender, EventArgs e)
        {
            if (this.isProductSelected())
            {
                this.exportData();
            }
        }

        void IDataVisualizationActions.btnPrintData_Click(object sender, EventArgs e)
        {
            if (this.isProductSelected())
            {
                this.printData();
            }
        }

        /// <summary>
        /// Both checkbox handlers only redraw, because the checkbox states are read while the
        /// series are prepared and filled.
        /// </summary>
        void IDataVisualizationActions.checkBoxReferences_CheckedChanged(object sender, EventArgs e) 
        {
            if (this.isProductSelected())
            {
                this.refreshPlot();
            }
        }

        void IDataVisualizationActions.chekBoxFitting_CheckedChanged(object sender, EventArgs e)
        {
            if (this.isProductSelected())
            {
                this.refreshPlot();
            }
        }

        /// <summary>
        /// Returns without disposing anything while a multi-selection child is open, since that
        /// form holds this one as its caller; it reads parent, which is set only in the Load
        /// handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            foreach (Form frm in this.parent.MdiChildren)
            {
                if (frm.Name.Equals("frmCurveMultiSelection"))
                {
                    return;
                }
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Methods with extern events

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout: the two grids share the top row of tableLayoutPanel1 at 50% each.
        /// Panel1 is not placed in any container here and is handed to the visualizer on load.
        /// GridGenData selects whole rows, which getTableHeaderSource relies on, and the Load and
        /// column-header click handlers are wired up here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmProcesses));
            this.exportFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.gridParams = new System.Windows.Forms.DataGridView();
            this.GridGenData = new System.Windows.Forms.DataGridView();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GridGenData)).BeginInit();
            this.SuspendLayout();
            // 
            // exportFileDialog
            // 
            this.exportFileDialog.DefaultExt = "*.txt,*.xls";
            // 
            // Panel1
            // 
            this.Panel1.AutoScroll = true;
            this.Panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Panel1.Location = new System.Drawing.Point(3, 3);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new System.Drawing.Size(905, 372);
            this.Panel1.TabIndex = 18;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(10);
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 75F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1039, 591);
            this.tableLayoutPanel1.TabIndex = 22;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Controls.Add(this.gridParams, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.GridGenData, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(13, 13);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(1013, 136);
            this.tableLayoutPanel3.TabIndex = 24;
            // 
            // gridParams
            // 
            this.gridParams.AllowUserToAddRows = false;
            this.gridParams.AllowUserToDeleteRows = false;
            this.gridParams.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridParams.Location = new System.Drawing.Point(509, 3);
            this.gridParams.Name = "gridParams";
            this.gridParams.Size = new System.Drawing.Size(501, 130);
            this.gridParams.TabIndex = 25;
            // 
            // GridGenData
            // 
            this.GridGenData.AllowUserToAddRows = false;
            this.GridGenData.AllowUserToDeleteRows = false;
            this.GridGenData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.GridGenData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GridGenData.Location = new System.Drawing.Point(3, 3);
            this.GridGenData.Name = "GridGenData";
            this.GridGenData.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.GridGenData.Size = new System.Drawing.Size(500, 130);
            this.GridGenData.TabIndex = 24;
            this.GridGenData.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.GridGenData_ColumnHeaderMouseClick);
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 1;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(914, 3);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 8;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(96, 372);
            this.tableLayoutPanel4.TabIndex = 19;
            // 
            // frmProcesses
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1039, 591);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmProcesses";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Retrieve Data";
            this.Load += new System.EventHandler(this.frmProcesses_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GridGenData)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
