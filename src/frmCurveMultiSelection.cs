/*
 * Lets the user pick a product, then a lot, then a step from three cascading checked lists, where
 * each list is filled by a database query keyed on the item chosen one level up. Each added step
 * is collected into selectionList, with one ProcessParameters per lot holding that lot's
 * StepCurveData entries. Every added step also gets a row in the summary grid: its Std cell
 * decides whether the curve is drawn, and its color cell gives the series color. Add, Remove and
 * Clear change selectionList and the grid together; then IniPlot empties the chart and addSeries
 * redraws it with three series per drawn curve (fit, smoothed, raw points), raw or normalized
 * according to graphDataNormalize. The IDataVisualizationActions handlers drive redraw, print and
 * export, using the buttons and hide-fitting checkbox of the DataVisualization object built with
 * this form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Data;
using Steema.TeeChart;
using Steema.TeeChart.Styles;
using System.Drawing.Drawing2D;
using MathNet.Numerics.LinearAlgebra;
using DATAVISUALIZATIONClass;

namespace AlmeNia
{
    public partial class frmCurveMultiSelection : Form, IDataVisualizationActions 
    {
        /// <summary>
        /// Helper bound to dataGridCurvesSummary: it sets up the summary grid's columns, adds color
        /// cells and rebuilds the rows from this form after removals. It is created in the Load
        /// handler, so all grid work must run after Load.
        /// </summary>
        dataGrid gridCurveSelected;
        /// <summary>
        /// MDI parent, cast once in the Load handler. Every database call (getDataBase) and curve
        /// calculation (getParameters) goes through it, so nothing that queries may run before Load
        /// assigns it.
        /// </summary>
        internal ParentForm parent;
        internal frmProcesses caller;
        /// <summary>
        /// Row index of the chosen item in the products, lots and steps lists, or -1 when that
        /// level has no choice. addANewSelection reads display text from the bound DataTables by
        /// these indices, and btnAdd_Click refuses to add unless all three are at least 0.
        /// </summary>
        int currentProductSelected;
        int currentLotSelected;
        int currentStepSelected;
        /// <summary>
        /// Step id that findStep compares against. It acts as the argument of the findStep
        /// predicate, so it must be set before any FindIndex(findStep) call and is put back to -1
        /// afterwards.
        /// </summary>
        int currentStepToAddOrRemove;
        /// <summary>
        /// One entry per lot, each holding the steps picked from that lot. A lot left with no steps
        /// is dropped by removeSelectionProductList.
        /// </summary>
        internal List<ProcessParameters> selectionList;
        curveFitting fitter;
        DataVisualization dataVisualizer;
        /// <summary>
        /// True draws each curve scaled to 0-100 between its minimum and maximum; false draws raw
        /// values. It starts true, and the Raw and Normalize buttons switch it.
        /// </summary>
        bool graphDataNormalize;

        /// <summary>
        /// constructor of the window curves multi selection
        /// </summary>
        public frmCurveMultiSelection()
        {
            InitializeComponent();
            // -1 in every index marks that nothing is chosen until the user selects items in the
            // lists.
            this.currentProductSelected = -1;
            this.currentLotSelected = -1;
            this.currentStepSelected = -1;
            this.currentStepToAddOrRemove = -1;
            this.selectionList = new List<ProcessParameters>();
            this.graphDataNormalize = true;
        }

        /// <summary>
        /// Loads the form "frmCurvesMultiSelection".
        /// </summary>
        /// <param name="sender">form "frmCurvesMultiSelection".</param>
        /// <param name="e">Parameters of the event,</param>
        private void frmCurveMultiSelection_Load(object sender, EventArgs e)
        {
            // Built before fillProductList below, because that call's iniLists("All") calls
            // setDataGrid on this helper.
            gridCurveSelected = new dataGrid(((ParentForm)this.MdiParent));
            // Assigned before fillProductList, which queries through parent.getDataBase.
            this.parent=((ParentForm)this.MdiParent);
            // Sizes the window to 98% of the parent's client width and 92% of its height; a 1000 x
            // 700 client area gives 980 x 644.
            this.Size = new Size((int)(parent.ClientSize.Width -(parent.ClientSize.Width* 0.02)), (int)(parent.ClientSize.Height -(parent.ClientSize.Height* 0.08)));
            // The visualizer receives this form and tableLayoutPanel1; the raw, normalize and
            // hide-fitting controls used later come from it.
            this.dataVisualizer = new DataVisualization(this, this.parent, this.tableLayoutPanel1);
            fillProductList();
            gridCurveSelected.setDataGrid("curves multiselection", this.dataGridCurvesSummary);
            dataVisualizer.setDataVisualization();
            // Axes and chart look are set before the chart is handed to the visualizer as its
            // graph frame.
            IniPlot();
            dataVisualizer.setGraphFrame(tChart1);

        }

        /// <summary>
        /// Initializes the lists.
        /// </summary>
        /// <param name="whatList">List of List to restore</param>
        private void iniLists(string whatList)
        {
           
            // The selector string chooses how much of the cascade to reset: All, LotsSteps, Lots
            // or Steps. Any other value changes nothing. Setting a list's DataSource to null
            // empties it.
            if (whatList == "All")
            {
                this.checkLBLots.DataSource = null;
                this.checkLBSteps.DataSource = null;

                if (this.gridCurveSelected != null)
                {
                    this.gridCurveSelected.Dispose();
                }

                //clear preview grid
                this.dataGridCurvesSummary.Columns.Clear();
                // Rebuilds the grid's columns after clearing them, leaving an empty summary table.
                // selectionList is not touched here, so callers that reset everything clear it
                // themselves, as btnClear_Click does.
                gridCurveSelected.setDataGrid("curves multiselection", this.dataGridCurvesSummary);

                // Resetting the product also drops the lot and step choices, since both depend on
                // it. No branch resets currentStepToAddOrRemove.
                this.currentProductSelected = -1;
                this.currentLotSelected = -1;
                this.currentStepSelected = -1;
            }
            else if (whatList == "LotsSteps")
            {
                this.checkLBLots.DataSource = null;
                this.checkLBSteps.DataSource = null;

                this.currentLotSelected = -1;
                this.currentStepSelected = -1;
            }

            else if (whatList == "Lots")
            {
                this.checkLBLots.DataSource = null;
                this.currentLotSelected = -1;
            }

            else if (whatList == "Steps")
            {
                this.checkLBSteps.DataSource = null;
                this.currentStepSelected = -1;
            }
        }

        /// <summary>
        /// Unchecks All the elements of a checkbox list.
        /// </summary>
        /// <param name="boxList">Checkbox list to unchecks</param>
        private void uncheckAll(CheckedListBox boxList)
        {
            // Used before checking a single item, so each list shows at most one check. An empty
            // list leaves the loop with nothing to do.
            for (int i = 0; i < boxList.Items.Count; i++)
            {
                boxList.SetItemCheckState(i, CheckState.Unchecked);
            }
        }

        /// <summary>
        /// Fills the Product List.
        /// </summary>
        private void fillProductList()
        {
            //disable list events before repopulate database
            this.checkedLBProducts.SelectedIndexChanged -= new System.EventHandler(this.checkedLBProducts_SelectedIndexChanged);
            //restore all lists
            iniLists("All");

            // The SelectedIndexChanged handler was detached above. It is not wired in the
            // designer, so the first detach removes nothing and the attach at the end is its only
            // subscription; pairing the two keeps one subscription across repeated calls.
            // Unbinding here empties the list before the new table arrives.
            if (checkedLBProducts.DataSource != null)
            {
                checkedLBProducts.DataSource = null;
            }

            DataSet dsListExistingLots = new DataSet();
            // The inner join keeps only templates with at least one process row, and DISTINCT
            // keeps one entry per TemplateId and ProductName pair. The list therefore shows only
            // products that have lots to choose from.
            parent.getDataBase.populateList("SELECT DISTINCT t_ProcessTemplate.TemplateId, t_ProcessTemplate.ProductName FROM t_ProcessTemplate INNER JOIN t_Process ON t_ProcessTemplate.TemplateId = t_Process.TemplateId;", "t_ProcessTemplate", ref dsListExistingLots);

            // Column 0 is TemplateId and column 1 is ProductName; addANewSelection reads the name
            // back from column 1 of the row at currentProductSelected.
            checkedLBProducts.DataSource = dsListExistingLots.Tables[0];
            checkedLBProducts.ValueMember = "TemplateId";
            checkedLBProducts.DisplayMember = "ProductName";

            // Binding can select an item. Clearing the selection means no product starts out
            // chosen, and no lot list is loaded, because the handler is still detached at this
            // point.
            checkedLBProducts.ClearSelected();

            //enable back list events after repopulate database
            this.checkedLBProducts.SelectedIndexChanged += new System.EventHandler(this.checkedLBProducts_SelectedIndexChanged);
        }

        /// <summary>
        /// Fills the Lot List.
        /// </summary>
        private void fillLotsList()
        {
            //disable list events before repopulate database
            this.checkLBLots.SelectedIndexChanged -= new System.EventHandler(this.checkLBLots_SelectedIndexChanged);
            //restore lots and steps list
            iniLists("LotsSteps");

            // Runs only after a product is selected, because that product's SelectedValue (its
            // TemplateId) goes into the WHERE text. The two columns are fixed here and
            // populateLotsList fills the rows; the query selects Lot and ProcessStart while the
            // list shows LotAndDate, so the list shows whatever populateLotsList writes there.
            DataSet dsListExistingLots = new DataSet();
            DataTable tableLot = new DataTable("Lots");
            tableLot.Columns.Add("ProcessId", typeof(int));
            tableLot.Columns.Add("LotAndDate", typeof(string));
            dsListExistingLots.Tables.Add(tableLot);
            //populate with all lots list related to this product
            parent.getDataBase.populateLotsList("SELECT ProcessId, Lot, ProcessStart FROM t_Process WHERE " +
                                                    "t_Process.TemplateId=" + checkedLBProducts.SelectedValue+";", ref tableLot);


            // Tables[0] is tableLot itself. ProcessId becomes SelectedValue, which findLot and
            // addANewSelection parse as an int; column 1 (LotAndDate) becomes the batch name.
            checkLBLots.DataSource = dsListExistingLots.Tables[0];
            checkLBLots.ValueMember = "ProcessId";
            checkLBLots.DisplayMember = "LotAndDate";

            //enable back list events after repopulate database
            this.checkLBLots.SelectedIndexChanged += new System.EventHandler(this.checkLBLots_SelectedIndexChanged);
        }

        /// <summary>
        /// Fills the steps list.
        /// </summary>
        private void fillStepList()
        {
            //disable list events before repopulate database
            checkLBSteps.SelectedIndexChanged -= new System.EventHandler(this.checkLBSteps_SelectedIndexChanged);
            //restore lots and steps list
            iniLists("Steps");

            // Same pattern as fillLotsList: populateStepsList fills a two-column table from a
            // query on the selected lot's ProcessId that joins each step to its template and the
            // template's couple. The query returns StepName, StepNumber and couple columns, while
            // the list shows StepDescription.
            DataSet dsListExistingLots = new DataSet();
            DataTable tableSteps = new DataTable("Steps");
            tableSteps.Columns.Add("StepId", typeof(int));
            tableSteps.Columns.Add("StepDescription", typeof(string));
            dsListExistingLots.Tables.Add(tableSteps);
            //populate with all steps list related to this lot

            parent.getDataBase.populateStepsList("SELECT t_Steps.StepId, t_StepTemplate.StepName, t_StepTemplate.StepNumber, t_Couples.AlmeNia, t_Couples.QCR " +
                                                   "FROM t_Steps, t_StepTemplate, t_Couples, t_Process WHERE " +
                                                   "t_Process.ProcessId =" + checkLBLots.SelectedValue + " " +
                                                   "AND t_Steps.ProcessId= t_Process.ProcessId " +
                                                   "AND t_StepTemplate.TemplateStepId = t_Steps.TemplateStepId " +
                                                   "AND t_StepTemplate.CoupleId= t_Couples.coupleId;", ref tableSteps);

            // StepId becomes SelectedValue, the key used for duplicate checks, grid rows and
            // removal; StepDescription (column 1) becomes the wash name.
            checkLBSteps.DataSource = dsListExistingLots.Tables[0];
            checkLBSteps.ValueMember = "StepId";
            checkLBSteps.DisplayMember = "StepDescription";

            //enable back list events after repopulate database
            this.checkLBSteps.SelectedIndexChanged += new System.EventHandler(this.checkLBSteps_SelectedIndexChanged);
        }

        /// <summary>
        /// Handles the DoubleClick event of the checkedLBProducts control.
        /// Double click event to uncheck the current item in the products list. 
        /// </summary>
        /// <param name="sender">Control checkedLBProducts.</param>
        /// <param name="e">Parameters for the event.</param>
        private void checkedLBProducts_DoubleClick(object sender, EventArgs e)
        {
            // A double click clears the product choice and, through iniLists, the lot and step
            // lists that depended on it.
            uncheckAll(this.checkedLBProducts);
            //removes the current item lots and steps selection
            iniLists("LotsSteps");
            // Setting SelectedIndex to -1 raises SelectedIndexChanged, but the handler's
            // SelectedIndex > -1 guard ignores it. The resulting -1 is then copied into
            // currentProductSelected.
            checkedLBProducts.SelectedIndex = -1;
            this.currentProductSelected = checkedLBProducts.SelectedIndex;
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the checkedLBProducts control.
        /// Selection changed event to select the item and fill the list of lots.
        /// </summary>
        /// <param name="sender">Control checkedLBProducts.</param>
        /// <param name="e">Parameters for the event.</param>
        private void checkedLBProducts_SelectedIndexChanged(object sender, EventArgs e)
        {

            // GetSelected confirms that the item at SelectedIndex really is selected, so a -1
            // index or a cleared selection does nothing.
            if (checkedLBProducts.SelectedIndex > -1 &&
                checkedLBProducts.GetSelected(checkedLBProducts.SelectedIndex))
            {
                // Select the item in the lots list.
                iniLists("LotsSteps");
                this.currentProductSelected = checkedLBProducts.SelectedIndex;
                // Unchecking every item and checking only the selected row makes the list
                // single-choice, which the index fields assume.
                uncheckAll(this.checkedLBProducts);
                checkedLBProducts.SetItemCheckState(this.currentProductSelected, CheckState.Checked);
                //reload lots list 
                fillLotsList();
            }
        }

        /// <summary>
        /// Handles the DoubleClick event of the checkLBLots control.
        /// Double click event to uncheck the current item in the lots list. 
        /// </summary>
        /// <param name="sender">Control checkLBLots.</param>
        /// <param name="e">Parameters for the event.</param>
        private void checkLBLots_DoubleClick(object sender, EventArgs e)
        {
            // Same as the products double click, one level down: it clears the lot choice and the
            // steps list.
            uncheckAll(this.checkLBLots);
            //removes the current item steps selection
            iniLists("Steps");
            checkLBLots.SelectedIndex = -1;
            this.currentLotSelected = checkLBLots.SelectedIndex;
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the checkLBLots control.
        ///  selection changed event to select the item and fill the steps list.
        /// </summary>
        /// <param name="sender">Control checkLBLots.</param>
        /// <param name="e">Parameters for the event.</param>
        private void checkLBLots_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing a lot resets the steps list and reloads it for the new lot; the product
            // choice is kept.
            if (checkLBLots.SelectedIndex > -1 &&
                checkLBLots.GetSelected(checkLBLots.SelectedIndex))
            {
                // Select the item in the step list.
                iniLists("Steps");
                this.currentLotSelected = checkLBLots.SelectedIndex;
                uncheckAll(this.checkLBLots);
                checkLBLots.SetItemCheckState(this.currentLotSelected, CheckState.Checked);
                //reload steps list 
                fillStepList();
            }
        }
        /// <summary>
        /// Handles the DoubleClick event of the checkLBSteps control.
        /// Double click event to uncheck the current item in the steps list. 
        /// </summary>
        /// <param name="sender">Control checkLBSteps.</param>
        /// <param name="e">Parameters for the event.</param>
        private void checkLBSteps_DoubleClick(object sender, EventArgs e)
        {
            // The steps list is the last level, so nothing depends on it and only the step choice
            // is cleared.
            uncheckAll(this.checkLBSteps);
            checkLBSteps.SelectedIndex = -1;
            this.currentStepSelected = checkLBSteps.SelectedIndex;

        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the checkLBSteps control.
        /// Selection changed event to select the item.
        /// </summary>
        /// <param name="sender">Control checkLBSteps.</param>
        /// <param name="e">Parameters for the event.</param>
        private void checkLBSteps_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only records the step; adding it to the selection waits for the Add button.
            if (checkLBSteps.SelectedIndex > -1 &&
                checkLBSteps.GetSelected(checkLBSteps.SelectedIndex))
            {
                // Select the item in the step list.
                this.currentStepSelected = checkLBSteps.SelectedIndex;
                uncheckAll(this.checkLBSteps);
                checkLBSteps.SetItemCheckState(this.currentStepSelected, CheckState.Checked);
            }
        }

        /// <summary>
        /// Checks whether the step to add or remove is already in the selection list.
        /// </summary>
        private bool stepIsInTheList()
        {
            // Searches the steps of every lot, not just the selected one, so a step id appears at
            // most once in the whole selection. Returns at the first match.
            bool exist = false;

            foreach (ProcessParameters element in selectionList)
            {
                List<StepCurveData> auxStepCurveData = element.getStepCurveData;
                int position = -1;
                // findStep reads currentStepToAddOrRemove, so the caller sets that field first.
                position = auxStepCurveData.FindIndex(findStep);
                if (position > -1)
                {
                    exist = true;
                    break;
                }
            }
            return exist;
        }

        /// <summary>
        /// Predicate to find the step in list
        /// </summary>
        /// <param name="step"></param>
        /// <returns>true if the step is the one to add or remove</returns>
        private bool findStep(StepCurveData step)
        {
            // Steps are matched by id alone.
            if (step.getSetStepId == this.currentStepToAddOrRemove)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the index of the selectionList entry for the lot chosen in checkLBLots, or -1
        /// when that lot has no entry yet.
        /// </summary>
        private int lotIsInTheList()
        {
            return selectionList.FindIndex(findLot);
        }

        /// <summary>
        /// Predicate to find the lot in list
        /// </summary>
        /// <param name="product"></param>
        /// <returns>true if the lot is the selected one</returns>
        private bool findLot(ProcessParameters product)
        {
            // SelectedValue is parsed on every call, so a lot must be selected whenever this
            // predicate runs; the value is the ProcessId from the lots table.
            if (product.getSetIdAlmeNiaProcess == int.Parse(this.checkLBLots.SelectedValue.ToString()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a new new selection of a step there are not selected.
        /// </summary>
        private void addANewSelection()
        {
            // The chosen step's id drives the duplicate check: a step already present anywhere in
            // the selection is rejected with a warning instead of being added.
            this.currentStepToAddOrRemove = int.Parse(this.checkLBSteps.SelectedValue.ToString());
            if (!stepIsInTheList())
            {
                ProcessParameters proc = null;
                // Steps from the same lot share one ProcessParameters. An existing entry is
                // reused; otherwise a new one is made and appended only after its step is
                // attached.
                int currentProduct = lotIsInTheList();
                //selectionLis is populated with the select lot
                if (currentProduct > -1)
                {
                    proc = selectionList[currentProduct];
                }
                else
                {
                    //create a new processParameters to populate with the new selection
                    proc = new ProcessParameters();
                }

                StepCurveData sCD = new StepCurveData();

                // The list indices double as row indices into the bound DataTables, and column 1
                // is ProductName, LotAndDate or StepDescription depending on the table. For an
                // existing lot these assignments write the same values again.
                proc.getProcessTemplate.productName = ((DataTable)checkedLBProducts.DataSource).Rows[this.currentProductSelected][1].ToString();
                proc.getProcessTemplate.templateId = int.Parse(checkedLBProducts.SelectedValue.ToString());
                
                proc.getSetBatchName=((DataTable)checkLBLots.DataSource).Rows[this.currentLotSelected][1].ToString();
                proc.getSetIdAlmeNiaProcess = int.Parse(checkLBLots.SelectedValue.ToString());

                sCD.getSetStepId = int.Parse(checkLBSteps.SelectedValue.ToString());
                sCD.getSetWashName = ((DataTable)checkLBSteps.DataSource).Rows[this.currentStepSelected][1].ToString();
                // The running-average factor and the excluded-point count come from the step's
                // template, found through the step id; addSeries later uses both to decide
                // smoothing and plotting.
                sCD.getSetStepRunnigAverageFactor = (int)parent.getDataBase.selection("SELECT t_StepTemplate.runningDataNumber FROM t_StepTemplate " +
                                                                                "WHERE (((t_StepTemplate.TemplateStepId) In (SELECT t_Steps.TemplateStepId FROM t_Steps WHERE t_Steps.StepId = " + sCD.getSetStepId + ")));");

                sCD.getSetStepExcludedData = (int)parent.getDataBase.selection("SELECT t_StepTemplate.dataExcluded FROM t_StepTemplate " +
                                                                                "WHERE (((t_StepTemplate.TemplateStepId) In (SELECT t_Steps.TemplateStepId FROM t_Steps WHERE t_Steps.StepId = " + sCD.getSetStepId + ")));");
                

                //Adds the step selection to the processparameters's list
                proc.getStepCurveData.Add(sCD);
                //If the lot is not in the list add the new process phrameter and set the currentProduct to add the data to the grid
                if (currentProduct == -1)
                {
                    selectionList.Add(proc);
                    // A new lot is appended at the end, so its index is Count - 1.
                    currentProduct = selectionList.Count - 1;
                }
                // Curve data is loaded for the whole lot entry. Afterwards the new step is the
                // last item in its list, which is how the next line and
                // addRowMultiselectionGridDataTable find it.
                parent.getDataBase.getCurveFromStepId(selectionList[currentProduct]);
                //the method get curve does not calculate the vmanx,vmin, nor the regression

                StepCurveData aCurveData = selectionList[currentProduct].getStepCurveData[selectionList[currentProduct].getStepCurveData.Count - 1];
                // A zero maximum, regression or T99 is taken as not yet computed, and triggers the
                // calculation for this step only.
                if (aCurveData.getSetMaximum == 0 || aCurveData.getSetRegression == 0 || aCurveData.getSetT99 == 0)
                {
                    parent.getParameters.calculeVmaxVminRegressionIfNecessary(aCurveData, parent.getDataBase);
                }
                addRowMultiselectionGridDataTable(currentProduct);
                // Cleared so later findStep searches do not match this step by accident.
                this.currentStepToAddOrRemove = -1;

            }
            else
            {
                // On a duplicate, the step's check mark is removed so the list does not show it as
                // pending, and a warning is shown; nothing is added.
                if(currentStepSelected>-1)
                {
                    checkLBSteps.SetItemChecked(this.currentStepSelected, false);
                }
                MessageBox.Show(Properties.Resources.WarningStepList, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }           
        }

        /// <summary>
        /// Adds the row multiselection grid data table.
        /// </summary>
        /// <param name="currentProduct">The current product.</param>
        private void addRowMultiselectionGridDataTable(int currentProduct)
        {
            DataRow row ;

            ProcessParameters proc = selectionList[currentProduct];
            // Uses the lot's last step, so it must be called right after that step is appended.
            StepCurveData sCD = proc.getStepCurveData[proc.getStepCurveData.Count - 1];
            // NewRow follows the summary table's schema as set up by gridCurveSelected; columns
            // are filled by position.
            row = ((DataTable)this.dataGridCurvesSummary.DataSource).NewRow();

            row[0] = sCD.getSetStepId;
            row[1] = proc.getSetIdAlmeNiaProcess;
            // The description column joins product, batch and wash names, for example "P1, L3,
            // W2". btnRemove_Click and the report table reuse it.
            row[2] = proc.getProcessTemplate.productName + ", " + proc.getSetBatchName+ ", " + sCD.getSetWashName;
            row[3] = parent.getDataBase.timeStampToDateTime(proc.getSetIniProcess);
            row[4] = Math.Round(sCD.getSett50, 1);
            row[5] = Math.Round(sCD.getSetP,2);
            //if setpf=10% of the tf is > to the last time cycle we paint the entire curve
            row[6] = (sCD.getCurveValues.Count > 0 ? ((sCD.getSettf * 0.1) > sCD.getCurveValues[sCD.getCurveValues.Count - 1].X ? sCD.getCurveValues[sCD.getCurveValues.Count - 1].X : (sCD.getSettf * 0.1)) : 0); 
            // Column 8 is left unset here; its color comes from gridCurveSelected.
            row[7] = true;
            row[9] = Math.Round(sCD.getSetRegression,4);
            row[10] = sCD.getSetT99;

           ((DataTable)this.dataGridCurvesSummary.DataSource).Rows.Add(row);

            // A zero in column 6 sets the new row's Std cell to false, so getItemsToRemove treats
            // the curve as excluded from plotting. The row is addressed as the table's last row.
            if (int.Parse(row[6].ToString()) == 0)
            {
                dataGridCurvesSummary["Std", ((DataTable)this.dataGridCurvesSummary.DataSource).Rows.Count - 1].Value = false;
            }

            // Only rows with a positive column 6 get a color entry from gridCurveSelected.
            if (int.Parse(row[6].ToString()) > 0)
            {
                gridCurveSelected.addColorColumnAtCurveMultiselection();
            }
        }

        /// <summary>
        /// Gets the selection list.
        /// </summary>
        /// <value>The selection list.</value>
        internal List<ProcessParameters> getSelectionList
        {
            // Returns the live list itself, so callers see and change the same object this form
            // draws from.
            get { return selectionList; }
        }
        /// <summary>
        /// Gets the table summary source for the description menu column
        /// </summary>
        /// <returns>datatable with the values and the color to paint the menu</returns>
        internal DataTable getTableSummarySource()
        {
            // Works on a copy, so renaming columns and rewriting colors leaves the grid's own
            // table untouched.
            DataTable summarydescription = new DataTable("summary");
            if (this.dataGridCurvesSummary.DataSource != null)
            {
                summarydescription = ((DataTable)this.dataGridCurvesSummary.DataSource).Copy();
                summarydescription.Columns[2].ColumnName = "CurveSummary";
                // Column 8 is rewritten as a CSS style string built from each grid cell's back
                // color; a cell colored 255, 0, 0 gives "background-color:rgb(255, 0, 0)".
                summarydescription.Columns[8].ColumnName = "Color";

                // Grid row j is matched to table row j, so this relies on the grid listing the
                // table's rows in the same order and count.
                for (int j = 0; j < this.dataGridCurvesSummary.Rows.Count; j++)
                {
                    summarydescription.Rows[j][8] = "background-color:rgb(" +
                        this.dataGridCurvesSummary[8, j].Style.BackColor.R + ", " +
                        this.dataGridCurvesSummary[8, j].Style.BackColor.G + ", " +
                        this.dataGridCurvesSummary[8, j].Style.BackColor.B + ")";

                }

                return summarydescription;
            }
            else
            {
                // With no bound table there is no summary at all, and callers get null rather than
                // an empty table.
                return null;
            }

        }

        /// <summary>
        /// Removes the selection from the selection list.
        /// </summary>
        /// <param name="itemsToRemove">item selected to be removed.</param>
        private void removeSelectionProductList(List<int> itemsToRemove)
        {
            // Each step id is removed from the first lot that holds it. stepIsInTheList keeps step
            // ids unique across the selection, so one removal per id is enough.
            foreach (int element in itemsToRemove)
            {
                // findStep reads this field, so it is set for each id and reset after the search.
                currentStepToAddOrRemove = element;
                foreach (ProcessParameters pp in this.selectionList)
                {
                    List<StepCurveData> auxStepCurveData = pp.getStepCurveData;
                    int position = -1;
                    position = auxStepCurveData.FindIndex(findStep);
                    if (position > -1)
                    {
                        pp.getStepCurveData.RemoveAt(position);
                        break;
                    }
                }
                currentStepToAddOrRemove = -1;
            }
            // Lots left with no steps are dropped only after the loops, since removing from
            // selectionList while iterating it would throw. A lot holding steps 5 and 7 loses both
            // and then disappears.
            this.selectionList.RemoveAll(removeProduct);
        }
        /// <summary>
        /// Refreshes the step selection table.
        /// </summary>
        private void refreshStepSelectionTable()
        {
            ((DataTable)this.dataGridCurvesSummary.DataSource).Clear();
            // Clear keeps the table's columns and drops its rows; gridCurveSelected then rebuilds
            // the rows from this form, after selectionList has already changed.
            gridCurveSelected.fillMultiselectionGridDataTable(this, (DataTable)this.dataGridCurvesSummary.DataSource);
        }


        /// <summary>
        /// Exports the data.
        /// </summary>
        private void exportData()
        {

            // A user reference of 0 blocks the export with an information message.
            if (parent.getParameters.getSetUserRef == 0)
            {
                MessageBox.Show(Properties.Resources.InfomationLogged, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            }
            else 
            {
                string tempFile = "";

                exportFileDialog.InitialDirectory = @"c:\";
                exportFileDialog.Filter = "txt files (*.txt)|*.txt|excel files (*.xls)|*.xls";
                // FilterIndex is one-based, so 2 preselects the .xls filter.
                exportFileDialog.FilterIndex = 2;
                exportFileDialog.RestoreDirectory = true;

                if (exportFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    tempFile = exportFileDialog.FileName;

                }
                
                // tempFile stays empty when the dialog is cancelled, so nothing is written.
                if (!String.IsNullOrEmpty(tempFile))
                {
                    dataVisualizer.fileToSaveName = tempFile;
                    // Order matters: the writer opens only after the file name is set, then the
                    // two information lines and the data follow, and closeWriter ends the file.
                    dataVisualizer.iniWriter();
                    dataVisualizer.writeExporInformationLine("MultiCurve");
                    dataVisualizer.writeExporInformationLine("DataHeader");
                    dataVisualizer.writeExportInformationData();
                    dataVisualizer.closeWriter();
                }
            }
        }

        private bool isPlotSelected()
        {
            bool isSelected = false;
            // Rows whose Std is false are not drawn, so a plot exists only when the grid has at
            // least one row that is not excluded. With 3 rows, all 3 excluded, the warning is
            // shown and false is returned.
            int countItemsToRemove = getItemsToRemove().Count;
            if (this.dataGridCurvesSummary != null && 
                this.dataGridCurvesSummary.RowCount > 0 && 
                (this.dataGridCurvesSummary.RowCount>countItemsToRemove))
            {
                isSelected = true;
            }
            else
            {
                MessageBox.Show(Properties.Resources.WarningMultiSelection, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
 
            }
            return isSelected;
        }

        #region IDataVisualizationActions Members

        void IDataVisualizationActions.btnRawData_Click(object sender, EventArgs e)
        {
            if (isPlotSelected())
            {
                // Raw mode highlights the raw button, resets the normalize button and redraws
                // everything.
                this.graphDataNormalize = false;
                dataVisualizer.btnRawData.BackColor = Color.GreenYellow;
                this.dataVisualizer.btnNormalize.BackColor = SystemColors.Control;
                refreshPlot();
            }
        }

        void IDataVisualizationActions.btnNormalizeData_Click(object sender, EventArgs e)
        {
            if (isPlotSelected())
            {
                this.graphDataNormalize = true;
                this.dataVisualizer.btnRawData.BackColor = SystemColors.Control;
                dataVisualizer.btnNormalize.BackColor = Color.GreenYellow;
                refreshPlot();
            }
        }


        void IDataVisualizationActions.btnPrintData_Click(object sender, EventArgs e)
        {
            if (isPlotSelected())
            {
                // The chart image is written to disk before the report form opens; the report form
                // gets this form's Name as its caller.
                saveGraph();
                FrmReportMultiSelection Print = new FrmReportMultiSelection();
                Print.caller = this.Name;

                parent.openForm(Print);
            }
        }

        void IDataVisualizationActions.btnExportData_Click(object sender, EventArgs e)
        {
            if (isPlotSelected())
            {
                exportData();
            }
        }

        void IDataVisualizationActions.btnGoToMultiselection_Click(object sender, EventArgs e)
        {
            // This form takes no action for this button.
            ;
        }

        void IDataVisualizationActions.checkBoxReferences_CheckedChanged(object sender, EventArgs e)
        {
            // This form takes no action for references.
            ;
        }

        void IDataVisualizationActions.chekBoxFitting_CheckedChanged(object sender, EventArgs e)
        {
            // Toggling the hide-fitting box redraws, so the fit series are filled or left empty
            // according to the new state.
            if (isPlotSelected())
            {
                refreshPlot();
            }
        }
        internal void refreshPlot()
        {
            // IniPlot empties the chart first, which addSeries needs because it indexes series
            // from 0.
            IniPlot();
            addSeries();
        }

        #endregion

        private void iniGraphState()
        {
            // The buttons reflect graphDataNormalize, and the hide-fitting box is unchecked so a
            // freshly added curve shows its fit.
            dataVisualizer.btnRawData.BackColor = (graphDataNormalize ? SystemColors.Control : Color.GreenYellow);
            dataVisualizer.btnNormalize.BackColor = (graphDataNormalize ? Color.GreenYellow : SystemColors.Control);
            if (dataVisualizer.chBoxHideFit.Checked )
            {
                dataVisualizer.chBoxHideFit.CheckState = CheckState.Unchecked;
            }

        }
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // All three lists need a choice; an index of -1 means that level is unset.
            if (this.currentProductSelected > -1 &&
                this.currentLotSelected >-1 &&
                this.currentStepSelected > -1)
            {
                // After adding, the whole chart is rebuilt from selectionList, not just the new
                // curve.
                addANewSelection();
                iniGraphState();
                IniPlot();
                addSeries();
            }
            else
            {
                MessageBox.Show(Properties.Resources.WarningMandatoryMultiselections, Properties.Resources.AlmeNia, MessageBoxButtons.OK);
                
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // Removal works on the rows highlighted in the grid, not on check marks; cell 0 of
            // each row holds the step id.
            List<int> itemsToRemove = new List<int>();
            string removeMessage = "Steps ";



            if (((DataTable)this.dataGridCurvesSummary.DataSource).Rows.Count > 0)
            {
                //get selected items to remove (show a warning if there is no selected item to remove)
                //check if there is more than one row selected
                if (dataGridCurvesSummary.SelectedRows.Count > 0)
                {
                    foreach (DataGridViewRow row in dataGridCurvesSummary.SelectedRows)
                    {
                        itemsToRemove.Add(int.Parse(row.Cells[0].Value.ToString()));

                    }
                }
                if (itemsToRemove.Count > 0)
                {

                    // Builds the confirmation text from each selected step's description, joined
                    // with AND. Rows "P1, L1, W1" and "P1, L1, W2" give "Steps P1, L1, W1 AND P1,
                    // L1, W2 "; the last id in itemsToRemove gets no AND after it.
                    foreach (int item in itemsToRemove)
                    {
                        for (int i = 0; i < ((DataTable)this.dataGridCurvesSummary.DataSource).Rows.Count; i++)
                        {
                            DataRow row = ((DataTable)this.dataGridCurvesSummary.DataSource).Rows[i];
                            if (int.Parse(row[0].ToString()) == item)
                            {
                                //addicionaly we show the step name and preparing the warning message to cintinue remove process.
                                if (itemsToRemove.Count == 1)
                                {
                                    removeMessage = removeMessage + row[2].ToString() + " ";
                                }
                                else
                                {
                                    if (itemsToRemove.IndexOf(item) == itemsToRemove.Count - 1)
                                    {
                                        removeMessage = removeMessage + row[2].ToString() + " ";
                                    }
                                    else
                                    {
                                        removeMessage = removeMessage + row[2].ToString() + " AND ";
                                    }
                                }
                            }
                        }
                    }
                }
                //message warning if there is nothing selected to remove or a
                if (itemsToRemove.Count == 0)
                {
                    MessageBox.Show(Properties.Resources.WarningNothingToRemove, Properties.Resources.AlmeNia, MessageBoxButtons.OK);
                }
                else if (MessageBox.Show(removeMessage + Properties.Resources.WarningSomethingToRemove,
                                Properties.Resources.AlmeNia, MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    // Only on OK: selectionList is trimmed first, then the table is rebuilt from
                    // it.
                    removeSelectionProductList(itemsToRemove);
                    refreshStepSelectionTable();
                }
            }

            // The chart is redrawn in every case, even when nothing was removed or the table was
            // empty.
            IniPlot();
            addSeries();
        }

        /// <summary>
        /// Removes the product from the selection list.
        /// </summary>
        /// <param name="pp">The pp.</param>
        /// <returns>True or false, depends product (lot) has step list related</returns>
        private bool removeProduct(ProcessParameters pp)
        {
            // True marks a lot with no steps, for RemoveAll.
            return pp.getStepCurveData.Count == 0;
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // Empties the selection, resets every list and the grid, and reloads the products. The
            // chart is left empty, since addSeries is not called here.
            this.selectionList.Clear();
            iniLists("All");
            fillProductList();
            IniPlot();
            // This is the form's own checkbox, separate from the visualizer's hide-fitting box
            // that addSeries reads.
            if (checkBoxHide.Checked)
            {
                checkBoxHide.CheckState = CheckState.Unchecked;
            }

        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Any open report window is closed along with this form. MdiChildren returns an array,
            // so closing children during the loop does not disturb it.
            foreach (Form item in parent.MdiChildren)
            {
                if (item.Name.Equals("FrmReportMultiSelection"))
                {
                    item.Close();
                }
            }
            this.Close();
        }

        /// <summary>
        /// Excludeds the points.
        /// </summary>
        /// <param name="timeIncrement">The time increment.</param>
        /// <returns>number of values to escape it using the time increment</returns>
        private int excludedPoints(int timeIncrement)
        {
            // Maps a time increment to a point count: 100 gives 10, 200 gives 4, 300 gives 5, 1000
            // gives 1, 3000 or more gives 0, and any other value, such as 500, keeps the default
            // 10.
            int excluded = 10;

            if (timeIncrement == 100)
            {
                excluded = 10;
            }
            else if (timeIncrement == 200)
            {
                excluded = 4;
            }
            else if (timeIncrement == 300)
            {
                excluded = 5;
            }
            else if (timeIncrement == 1000)
            {
                excluded = 1;
            }
            else if (timeIncrement >= 3000)
            {
                excluded = 0;
            }
            return excluded;
        }

        private void saveGraph()
        {
            if (this.tChart1 != null)
            {
                // Undoing the zoom makes the saved image show the full chart.
                if(this.tChart1.Zoom != null)this.tChart1.Zoom.Undo();

                string destino;
                destino = Application.StartupPath;
                Bitmap myBitmap = null;
                Size mysize = this.tChart1.Size;
                TChart tc = null;
                FileStream tempFile = null;

                tc = this.tChart1;
                // The background is set to white for the image and stays white afterwards.
                tc.BackColor = Color.White;
                tc.Size = mysize;
                myBitmap = tc.Bitmap;

                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                // The bitmap is encoded as JPEG in memory, then the bytes are written to plot.jpeg
                // in the startup folder; File.Create overwrites an earlier file of that name.
                myBitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                myBitmap.Dispose();
                Byte[] bytes = stream.ToArray();
                tempFile = File.Create(destino + "\\plot.jpeg");
                tempFile.Write(bytes, 0, bytes.Length);
                tempFile.Flush();
                tempFile.Close();
                tc.Size = mysize;

            }
        }

        private void IniPlot()
        {
            // Removes every series so addSeries can count series indices from 0.
            if (this.tChart1 != null && this.tChart1.Series.Count > 0)
            {
                this.tChart1.Series.Clear();
            }

            tChart1.Aspect.View3D = false;

            tChart1.Aspect.SmoothingMode = SmoothingMode.HighQuality;

            tChart1.Axes.Bottom.Title.Caption = Properties.Resources.labelXaxis;
            // The y-axis title follows graphDataNormalize: labelYaxis for raw values, labelYaxis_s
            // for normalized ones.
            tChart1.Axes.Left.Title.Caption = (this.graphDataNormalize == false ? Properties.Resources.labelYaxis : Properties.Resources.labelYaxis_s);

            tChart1.Axes.Left.Automatic = true;
            // The x axis starts at 0 with an automatic maximum; the y axis is fully automatic.
            tChart1.Axes.Bottom.Automatic = false;
            tChart1.Axes.Bottom.Minimum = 0.0;

            tChart1.Axes.Bottom.AutomaticMaximum = true;
            tChart1.Cursor = Cursors.Default;

            tChart1.Axes.Bottom.Grid.Visible = true;
            tChart1.Axes.Left.Grid.Visible = true;

            tChart1.Axes.Top.Visible = false;
            tChart1.Axes.Right.Visible = false;
            tChart1.Header.Lines = new string[0];

            tChart1.Legend.Visible = false;
            tChart1.Location = new Point(0, 0);
            tChart1.Panel.Brush.Color = Color.FromArgb(250, 250, 250);

            tChart1.Dock = DockStyle.Fill;
            tChart1.Visible = true;
        }

        private List<int> getItemsToRemove()
        {
            // Collects the step ids of rows whose Std cell is false. These curves stay in the
            // selection and the grid, but they are skipped when plotting and counted by
            // isPlotSelected.
            List<int> itemsToRemove = new List<int>();
            if (((DataTable)this.dataGridCurvesSummary.DataSource).Rows.Count > 0)
            {

                //get all standard curves selected to remove from report selection
                for (int i = 0; i < ((DataTable)this.dataGridCurvesSummary.DataSource).Rows.Count; i++)
                {
                    DataRow row = ((DataTable)this.dataGridCurvesSummary.DataSource).Rows[i];
                    // Std is read through ToString and Boolean.Parse, so it must hold True or
                    // False.
                    if (!Boolean.Parse(row["Std"].ToString()))
                    {
                        itemsToRemove.Add(int.Parse(row[0].ToString()));
                    }
                }
            }
            return itemsToRemove;
        }
        private void addSeries()
        {
            // seriesPosition counts the curves taken into account, for the 100-curve limit;
            // serieCount is the chart index of the next series and advances by three per drawn
            // curve.
            int seriesPosition = 0;
            int serieCount = 0;
            //Get excluded curves and don't plot this selection
            List<int> itemsToRemove = getItemsToRemove();
            foreach (ProcessParameters pp in selectionList)
            {
                foreach (StepCurveData item in pp.getStepCurveData)
                {
                    bool excludedThisitem = false;
                    foreach (int element in itemsToRemove)
                    {
                        if (element == item.getSetStepId)
                        {
                            excludedThisitem = true;
                            break;
                        }
                    }
                    //filter data only to plot ds calculate fitting
                    StepCurveData aux = item;
                    // The filter runs on every step, excluded or not, before the plotting checks.
                    parent.getParameters.dataFilter(ref aux);
                    if (!excludedThisitem)
                    {
                        //get data
                        if (item.getCurveSmoothingValues.Count == 0 && item.getSetStepRunnigAverageFactor > 0 && ((item.getCurveValues.Count  - (item.getSetStepExcludedData * 2)) > 30))
                        {
                            // Smoothing is computed once and cached on the item: a running-average
                            // factor above 0 smooths the raw data, and a factor of 0 copies it.
                            // Either needs more than 30 points after dropping the excluded count
                            // at each end: 100 points with 20 excluded leaves 60 and passes, while
                            // 35 excluded leaves 30 and does not.
                            parent.getParameters.smoothingAllRawData(ref aux);
                            item.getCurveSmoothingValues = aux.getCurveSmoothingValues;
                        }
                        else if (item.getCurveSmoothingValues.Count == 0 && item.getSetStepRunnigAverageFactor == 0 && ((item.getCurveValues.Count - (item.getSetStepExcludedData * 2)) > 30))
                        {
                            item.getCurveSmoothingValues = new List<PointF>(item.getCurveValues);
                        }

                        // Steps with too few smoothed points get no series but still count toward
                        // the limit in the else branch.
                        if ((item.getCurveSmoothingValues.Count - (item.getSetStepExcludedData * 2)) > 30 && !excludedThisitem)
                        {
                            // tf is capped at the number of smoothed points and stored back on the
                            // item, which keeps the loops up to tf inside the smoothed list; tf
                            // 500 with 320 points becomes 320.
                            item.getSettf = (item.getSettf > item.getCurveSmoothingValues.Count ? item.getCurveSmoothingValues.Count : item.getSettf);

                            List<PointF> lstRawData = new List<PointF>(item.getCurveValues);
                            List<PointF> lstRawDataNormalized = new List<PointF>();

                            List<PointF> lstSmoothingData = new List<PointF>(item.getCurveSmoothingValues);
                            List<PointF> lstSmoothingDataNormalized = new List<PointF>();

                            float Vmax = item.getSetMaximum;
                            float Vmin = item.getSetMinimum;

                            float VmaxVminMinusback = 0;
                            float auxYValue = 0;

                            //Normalized smoothing data
                            if (!item.getIsNormalized)
                            {
                                // Normalization maps Vmin to 0 and Vmax to 100: with Vmin 2 and
                                // Vmax 12, a y of 7 becomes 50. If Vmax equals Vmin, the float
                                // division gives Infinity or NaN rather than throwing. Both
                                // normalized lists are stored and getIsNormalized is set, so this
                                // runs once per item.
                                for (int i = 0; i < lstSmoothingData.Count; i++)
                                {
                                    auxYValue = lstSmoothingData[i].Y;
                                    VmaxVminMinusback = ((auxYValue - Vmin) / (Vmax - Vmin) * 100);
                                    lstSmoothingDataNormalized.Add(new PointF(lstSmoothingData[i].X, VmaxVminMinusback));

                                }
                                item.getCurveNormalizedSmoothingValues = lstSmoothingDataNormalized;

                                //Normalized rawdata
                                for (int i = 0; i < lstRawData.Count; i++)
                                {
                                    auxYValue = lstRawData[i].Y;
                                    VmaxVminMinusback = (auxYValue - Vmin) / (Vmax - Vmin) * 100;
                                    lstRawDataNormalized.Add(new PointF(lstRawData[i].X, VmaxVminMinusback));

                                }

                                item.getCurveNormalizeValues = lstRawDataNormalized;

                                item.getIsNormalized = true;
                            }
                            //take the color from the menu of the dataGrid
                            DataTable tempTable = (DataTable)this.dataGridCurvesSummary.DataSource;
                            // The color comes from cell 8 of the first grid row whose Std is true
                            // and whose step id matches; with no such row it stays Color.Empty.
                            Color newColor = new Color();
                            for (int i = 0; i < tempTable.Rows.Count; i++)
                            {
                                if (Boolean.Parse(tempTable.Rows[i]["Std"].ToString()) && int.Parse(tempTable.Rows[i][0].ToString()) == item.getSetStepId)
                                {
                                    newColor = dataGridCurvesSummary.Rows[i].Cells[8].Style.BackColor;
                                    break;
                                }

                            }
                            //Plot fitting curve
                            Steema.TeeChart.Styles.Line fitSeries = new Line();

                            fitSeries.Brush.Color = newColor;
                            fitSeries.Color = newColor;

                            // The fit series is always added, even when hidden, so each drawn
                            // curve takes exactly three series: fit at serieCount, smoothed at +1,
                            // raw at +2.
                            tChart1.Series.Add(fitSeries);


                            //Instancie the array with the parameter list
                            ArrayList parameterList = new ArrayList();
                            // t50 and P travel through an ArrayList and are read back with
                            // ToString and double.Parse.
                            parameterList.Add(item.getSett50);
                            parameterList.Add(item.getSetP);

                            //Get data depending checkbox "normalize" was checked or not
                            List<PointF> lstDataToPainting = (this.graphDataNormalize == false ? item.getCurveSmoothingValues : item.getCurveNormalizedSmoothingValues);

                                //Plot fitting if the check it is not checked
                                if (!dataVisualizer.chBoxHideFit.Checked)
                                {
                                    // The fit follows y = Vmin + (Vmax - Vmin) / (1 + (x / t50)^P)
                                    // for raw data, or 100 / (1 + (x / t50)^P) when normalized.
                                    // With t50 10, P 2 and x 10 the denominator is 2, giving 50
                                    // normalized, or 7 raw for Vmin 2 and Vmax 12.
                                    double diferenceVmaxVmin = item.getSetMaximum - item.getSetMinimum;
                                    double VmaxminPlot = (this.graphDataNormalize == false ? diferenceVmaxVmin : 100);

                                    // The fit skips the first getSetStepExcludedData points and
                                    // stops before tf, taking each x from the smoothed data being
                                    // shown.
                                    for (int m = item.getSetStepExcludedData; m < item.getSettf; m++)
                                    {
                                        double y = 0;
                                        double x = lstDataToPainting[m].X;
                                        if (double.Parse(parameterList[0].ToString()) > 0 && double.Parse(parameterList[1].ToString()) > 0)
                                        {
                                            double denominador = (1 + Math.Pow(x / double.Parse(parameterList[0].ToString()), double.Parse(parameterList[1].ToString())));
                                            //(1+(x/t50)^p)
                                            //Add the fitting value to the curve in the graph calculate for Z equation
                                            y = (this.graphDataNormalize == false ? (item.getSetMinimum + VmaxminPlot / denominador) : VmaxminPlot / denominador);

                                        }
                                        else
                                        {
                                            // Without a positive t50 and P, the fit is drawn as a
                                            // flat line at 1.
                                            y = 1;
                                        }

                                        tChart1.Series[serieCount].Add(x, y);
                                    }
                                }

                            //plot the curve

                            Steema.TeeChart.Styles.Line smoothSeries = new Line();

                            smoothSeries.Brush.Color = newColor;
                            smoothSeries.Color = newColor;
                            smoothSeries.OutLine.Color = newColor;
                            smoothSeries.OutLine.Visible = true;
                            smoothSeries.OutLine.Transparency = 50;
                            tChart1.Series.Add(smoothSeries);

                            // serieCount now points at the smoothed series just added.
                            serieCount++;
                            //add points to series

                            for (int k = 0; k < item.getSettf; k++)
                            {
                                PointF puntoB = lstDataToPainting[k];
                                tChart1.Series[serieCount].Add(puntoB.X, puntoB.Y);
                            }

                            serieCount++;
                            //Plot points (raw data)

                            Steema.TeeChart.Styles.Points rawSeries = new Steema.TeeChart.Styles.Points();

                            rawSeries.Pointer.Style = PointerStyles.Circle;
                            rawSeries.Pointer.VertSize = 2;
                            rawSeries.Pointer.HorizSize = 2;
                            rawSeries.Pointer.Pen.Color = newColor;
                            rawSeries.Pointer.Brush.Color = newColor;
                            rawSeries.Pointer.Color = newColor;
                            rawSeries.Color = newColor;
                            rawSeries.Pointer.Transparency = 50;

                            tChart1.Series.Add(rawSeries);

                            // The raw points use the raw or the normalized raw list to match the
                            // mode, also up to tf.
                            lstDataToPainting = (this.graphDataNormalize == false ? new List<PointF>(item.getCurveValues) : new List<PointF>(item.getCurveNormalizeValues));



                            for (int k = 0; k < item.getSettf; k++)
                            {
                                PointF puntoX = lstDataToPainting[k];
                                tChart1.Series[serieCount].Add(puntoX.X, puntoX.Y);
                            }

                            seriesPosition++;
                            serieCount++;
                            // After the 100th curve a warning is shown and the loop over this
                            // lot's steps stops; the loop over lots continues.
                            if (seriesPosition > 99)
                            {
                                MessageBox.Show(Properties.Resources.Warning100CurvesSelected, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                break;
                            }
                        }
                        else
                        {
                            // Curves skipped for too few points still advance seriesPosition.
                            seriesPosition++;
                            if (seriesPosition > 99)
                            {
                                MessageBox.Show(Properties.Resources.Warning100CurvesSelected, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                break;
                            }
                        }
                    }
                }
                tChart1.Visible = true;
            }

        }

    }
}
