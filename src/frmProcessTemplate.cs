/*
 * Edits process templates, each a product name with a number of washing steps, and every step has
 * a name and a couple. On Load the form takes its MDI parent and fills the upper grid through one
 * dataGrid helper. Picking a template row leads to setTemplateSelectedForm, which loads that
 * template's steps into the lower grid through a second helper. The template being edited lives in
 * the parent's shared ProcessParameters, and both dataGrid and these handlers write its step list
 * by row index. While refSelected is -1, typing a step count builds blank rows, and Save checks
 * the fields, stores the template and reloads both grids; on a stored template, tf and couple
 * edits are written to the database at once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AlmeNia
{
    /// <summary>
    /// Process templates: a product name with its washing steps. The upper grid lists the
    /// templates ("process run"), the lower one the steps of the chosen template, or blank rows
    /// for a new one ("curves params").
    /// </summary>
    public class frmProcessTemplate : Form
    {
        #region Properties

        /// <summary>
        /// Set on Load from MdiParent; every handler reaches the database (getDataBase) and the
        /// shared parameters through it, so none can run before Load.
        /// </summary>
        ParentForm parent;
        // -1 while a new template is being written, otherwise the id of the template shown.
        int refSelected;
        /// <summary>
        /// Internal so other classes can set them; here fillStepsGrid resets refStepSelected to -1,
        /// and btnCurves_Click needs it to be at least 1.
        /// </summary>
        internal int refStepSelected, numStepSelected;
        dataGrid templatesFiller;
        /// <summary>
        /// stepsFiller is given refSelected and washNumber before each fill; templatesFiller gets
        /// no such state.
        /// </summary>
        dataGrid stepsFiller;
        // Set while the steps grid is being filled, so the values the fill writes are not taken
        // as user edits.
        bool isFilling;

        /// <summary>
        /// Never assigned in InitializeComponent, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel panelFields;
        internal System.Windows.Forms.DataGridView GridTemplates;
        internal System.Windows.Forms.DataGridView gridSteps;
        private System.Windows.Forms.Label lblName;
        internal System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblSteps;
        internal System.Windows.Forms.TextBox txtSteps;
        internal System.Windows.Forms.Button btnNew;
        internal System.Windows.Forms.Button btnSave;
        internal System.Windows.Forms.Button btnCurves;

        #endregion Properties

        #region Default methods

        public frmProcessTemplate()
        {
            InitializeComponent();
            // -1 puts the form in new-template mode, where txtSteps_TextChanged builds blank rows.
            refSelected = -1;
            refStepSelected = -1;
            numStepSelected = 0;
        }

        private void frmProcessTemplate_Load(object sender, EventArgs e)
        {
            // The form must be an MDI child of ParentForm; any other parent type makes this cast
            // throw.
            this.parent = (ParentForm)this.MdiParent;
            templatesFiller = new dataGrid(parent);
            stepsFiller = new dataGrid(parent);
            // Only the templates grid is filled; the steps grid stays empty until a template is
            // picked or a step count is typed.
            this.fillTemplatesGrid();
        }

        private void frmProcessTemplate_FormClosing(object sender, FormClosingEventArgs e)
        {
            // frmSelectCurve holds this form as its caller, so any open one is closed with it.
            this.closeSelectCurveForm();
        }

        #endregion Default methods

        #region Data Grid Handles fill

        private void fillTemplatesGrid()
        {
            // Unbinding and clearing the columns first keeps the columns of the last fill from
            // piling up.
            this.GridTemplates.DataSource = null;
            this.GridTemplates.Columns.Clear();
            this.templatesFiller.setDataGrid("process run", GridTemplates);
        }

        /// <summary>
        /// Fills the steps grid: the stored steps of refSelected, or washNumber blank rows for a
        /// new template. The combo columns are unbound, so the old columns are always removed.
        /// </summary>
        private void fillStepsGrid(short washNumber)
        {
            // The rows are rebuilt, so a step must be chosen again before Reference curves works.
            this.refStepSelected = -1;
            this.isFilling = true;
            this.gridSteps.DataSource = null;
            this.gridSteps.Columns.Clear();
            this.stepsFiller.refSelected = this.refSelected;
            // 0 for a stored template; for a new one, typing "4" passes 4 here.
            this.stepsFiller.washNumber = washNumber;
            this.stepsFiller.setDataGrid("curves params", this.gridSteps);
            this.isFilling = false;
            // dataGrid writes combo picks into the step list by row index, so a new template
            // needs one entry per blank row.
            if (this.refSelected == -1)
            {
                this.fillStepTemplateList();
            }
        }

        /// <summary>
        /// Called by dataGrid once a template row is clicked and its header is in the process
        /// parameters.
        /// </summary>
        internal void setTemplateSelectedForm(int row)
        {
            this.closeSelectCurveForm();
            // dataGrid has already put the clicked template into the parameters, so the fields are
            // read from there.
            ProcessTemplate template = this.parent.getParameters.getProcessTemplate;
            this.refSelected = template.templateId;
            this.txtName.Text = template.productName;
            this.txtSteps.Text = template.steps.ToString();
            // The step count of a stored template cannot be changed; only btnNew makes it editable
            // again.
            this.txtSteps.ReadOnly = true;
            this.fillStepsGrid(0);
        }

        /// <summary>
        /// One blank step per row of a new template, with the defaults of the blank rows.
        /// </summary>
        private void fillStepTemplateList()
        {
            List<StepTemplate> stepTemplateList = this.parent.getParameters.getProcessTemplate.stepTemplateList;
            // Rebuilt from scratch with 1-based numbers: three blank rows give steps 1, 2 and 3.
            stepTemplateList.Clear();
            for (int i = 0; i < this.gridSteps.Rows.Count; i++)
            {
                StepTemplate step = new StepTemplate();
                step.stepNumber = i + 1;
                stepTemplateList.Add(step);
            }
        }

        private void txtSteps_TextChanged(object sender, EventArgs e)
        {
            short washNumber;
            // All(char.IsDigit) rejects what short.TryParse would still take, such as "-3" or "
            // 3". An empty text passes All but fails TryParse, so the rows already shown stay.
            // MaxLength 2 keeps the count at 99 or less.
            if (this.refSelected == -1 && this.txtSteps.Text.All(char.IsDigit) && short.TryParse(this.txtSteps.Text, out washNumber))
            {
                this.fillStepsGrid(washNumber);
            }
        }

        private void gridSteps_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Only a tf being typed is checked: "" or "12.5" shows the warning, and Cancel keeps
            // the user in the cell.
            if (this.gridSteps.IsCurrentCellInEditMode && this.gridSteps.Columns[e.ColumnIndex].Name == Properties.Resources.Columntf &&
                (e.FormattedValue.ToString() == "" || !e.FormattedValue.ToString().All(char.IsDigit)))
            {
                MessageBox.Show(Properties.Resources.WarningOnlyDigits, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A combo pick is committed at once, as dataGrid does on CurrentCellDirtyStateChanged,
        /// which Mono never raises. Mono also opens the combo at the entry whose label is the
        /// cell's value, which a sampling period's label ("200 ms") is not: the combo is set to
        /// the cell's value.
        /// </summary>
        private void gridSteps_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ComboBox combo = e.Control as ComboBox;
            if (combo != null)
            {
                // Only an int value is copied; a sampling period cell holding 200 then opens at
                // that entry.
                if (this.gridSteps.CurrentCell.Value is int)
                    combo.SelectedValue = this.gridSteps.CurrentCell.Value;
                // Removing before adding keeps a reused combo from getting the handler twice and
                // committing each pick twice.
                combo.SelectionChangeCommitted -= gridCombo_SelectionChangeCommitted;
                combo.SelectionChangeCommitted += gridCombo_SelectionChangeCommitted;
            }
        }

        private void gridCombo_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Committing at once raises CellValueChanged without the user leaving the cell.
            this.gridSteps.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Mono parses a cell before CellValidating and takes a combo's shown text as what to
        /// parse, so a sampling period ("100 ms") or a tf with letters fails, and the grid keeps
        /// the cell. The combo's pick, already in the step list dataGrid keeps, goes into the cell
        /// and the edit ends; a tf gets the warning gridSteps_CellValidating gives on .NET.
        /// </summary>
        private void gridSteps_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            ComboBox combo = this.gridSteps.EditingControl as ComboBox;
            if (combo != null)
            {
                // The pick is read before CancelEdit, which ends the editing control. Writing the
                // value straight into the cell skips the parse of the shown text.
                object picked = combo.SelectedValue;
                this.gridSteps.CancelEdit();
                this.gridSteps[e.ColumnIndex, e.RowIndex].Value = picked;
            }
            else if (this.gridSteps.Columns[e.ColumnIndex].Name == Properties.Resources.Columntf)
            {
                // A tf that fails to parse only gets the message here.
                MessageBox.Show(Properties.Resources.WarningOnlyDigits, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// A tf typed on a stored step is written at once; tf_aux keeps the value last stored.
        /// </summary>
        private void gridSteps_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Only stored templates are written here; a new template is written as a whole by
            // Save.
            if (this.refSelected > -1 && this.gridSteps.Columns[e.ColumnIndex].Name == Properties.Resources.Columntf)
            {
                DataRow row = ((DataTable)this.gridSteps.DataSource).Rows[e.RowIndex];
                if (row[Properties.Resources.Columntf].ToString() != row["tf_aux"].ToString())
                {
                    // The value is unboxed as float first, so the column must hold a float; 12.7
                    // becomes 12. The database gets 120 while tf_aux and the step list keep 12.
                    int tf = (int)(float)row[Properties.Resources.Columntf];
                    this.parent.getDataBase.setStepTemplateTf((int)row["Ref"], tf * 10);
                    row["tf_aux"] = tf;
                    this.parent.getParameters.getProcessTemplate.stepTemplateList[e.RowIndex].tf = tf;
                }
            }
        }

        /// <summary>
        /// A couple picked for a stored step is written at once to that step. dataGrid keeps the
        /// picked couple in the step list (the cell holds what the combo shows).
        /// </summary>
        private void gridSteps_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Skips values written by a fill, new templates, the header row and every column but
            // the couple.
            if (!this.isFilling && this.refSelected > -1 && e.RowIndex > -1 && this.gridSteps.Columns[e.ColumnIndex].Name == Properties.Resources.ColumnCouple)
            {
                // The pick is read from the step list and turned into the text form of CoupleId,
                // so an unchanged couple causes no write. Only the first id of the couple is
                // stored.
                string couple = this.parent.getDataBase.arrayToString(this.parent.getParameters.getProcessTemplate.stepTemplateList[e.RowIndex].almeniaId);
                DataRow row = ((DataTable)this.gridSteps.DataSource).Rows[e.RowIndex];
                if (couple != row["CoupleId"].ToString())
                {
                    this.parent.getDataBase.updateStepTemplateCoupleValue((int)row["Ref"], int.Parse(this.parent.getDataBase.stringToArray(couple)[0].ToString()));
                    row["CoupleId"] = couple;
                }
            }
        }

        #endregion Data Grid Handles fill

        #region button events

        private void btnNew_Click(object sender, EventArgs e)
        {
            this.closeSelectCurveForm();
            // The shared parameters go through iniValues before the fields are emptied. Emptying
            // txtSteps raises TextChanged, but "" fails TryParse, so only the fill with washNumber
            // 0 below runs.
            this.parent.getParameters.iniValues();
            this.refSelected = -1;
            this.txtSteps.ReadOnly = false;
            this.txtName.Text = "";
            this.txtSteps.Text = "";
            this.fillStepsGrid(0);
        }

        /// <summary>
        /// Product name, number of steps, and a name and a couple for every step are mandatory;
        /// step names must differ. The names typed in the grid go into the step list, which
        /// dataGrid keeps with the picked couples, sampling periods and triggers.
        /// </summary>
        private bool checkTemplateFields()
        {
            // table is null when the grid was never filled; filled is then false, and the && in
            // the loop condition keeps table from being read.
            DataTable table = (DataTable)this.gridSteps.DataSource;
            List<StepTemplate> stepTemplateList = this.parent.getParameters.getProcessTemplate.stepTemplateList;
            bool filled = this.txtName.Text.Trim() != "" && this.txtSteps.Text != "" && table != null && table.Rows.Count > 0;
            bool coupled = true;
            // The loop stops at the first blank name, so coupled covers only the rows checked up
            // to then.
            for (int i = 0; filled && i < table.Rows.Count; i++)
            {
                stepTemplateList[i].stepName = table.Rows[i][Properties.Resources.ColumnWashingName].ToString().Trim();
                filled = stepTemplateList[i].stepName != "";
                // A couple counts as missing when almeniaId is empty or holds "-1".
                coupled = coupled && stepTemplateList[i].almeniaId.Count > 0 && !stepTemplateList[i].almeniaId.Contains("-1");
            }
            // Built from the whole step list; Distinct compares case-sensitively, so "Rinse" and
            // "rinse" both pass.
            List<string> names = stepTemplateList.Select(x => x.stepName).ToList();
            string warning = null;
            // Only the first failing check is reported: an empty name with a missing couple shows
            // only the mandatory-fields warning.
            if (!this.txtSteps.Text.All(char.IsDigit))
                warning = Properties.Resources.WarningOnlyDigits;
            else if (!filled)
                warning = Properties.Resources.MandatoryTemplateFieds;
            else if (!coupled)
                warning = Properties.Resources.WarningSelectCouple;
            else if (names.Distinct().Count() < names.Count)
                warning = Properties.Resources.WarningNameInUse;
            if (warning != null)
            {
                MessageBox.Show(warning, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return warning == null;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Ends any cell still being typed, so its text is in the DataTable before the names
            // are read.
            this.gridSteps.EndEdit();
            if (this.checkTemplateFields())
            {
                ProcessParameters parameters = this.parent.getParameters;
                ProcessTemplate template = parameters.getProcessTemplate;
                template.productName = this.txtName.Text.Trim();
                // checkTemplateFields has already required a non-empty, all-digit text of at most
                // two characters.
                template.steps = int.Parse(this.txtSteps.Text);
                template.lastUserModId = parameters.getSetUserRef;

                // The same choice picks add or update and the audit text.
                bool isNew = this.refSelected == -1;
                // On failure nothing is reloaded and the form keeps what was typed.
                if (isNew ? this.parent.getDataBase.addATemplate(parameters) : this.parent.getDataBase.updateATemplate(parameters))
                {
                    this.parent.getDataBase.addAudit((isNew ? "Template added: " : "Template changed: ") + template.productName, parameters.getSetUserRef);
                    this.fillTemplatesGrid();
                    // addATemplate leaves the new id in the template; the stored steps are shown.
                    this.refSelected = template.templateId;
                    this.txtSteps.ReadOnly = true;
                    this.fillStepsGrid(0);
                }
            }
        }

        private void btnCurves_Click(object sender, EventArgs e)
        {
            // -1, left by every fill, also fails this test.
            if (this.refStepSelected < 1)
            {
                MessageBox.Show(Properties.Resources.WarningSelectStepRow, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // The row is found by its Ref; the first match is taken.
                DataRow row = ((DataTable)this.gridSteps.DataSource).Select("Ref = " + this.refStepSelected)[0];
                frmSelectCurve frm = new frmSelectCurve();
                frm.caller = this;
                frm.parent = this.parent;
                frm.stepNumber = (short)this.numStepSelected;
                // Only the first id in CoupleId is passed.
                frm.coupleRef = int.Parse(this.parent.getDataBase.stringToArray(row["CoupleId"].ToString())[0].ToString());
                this.parent.openForm(frm);
            }
        }

        private void closeSelectCurveForm()
        {
            // Children are matched by Name. MdiChildren returns an array, so closing one does not
            // disturb the loop.
            foreach (Form frm in this.parent.MdiChildren)
            {
                if (frm.Name.Equals("frmSelectCurve"))
                {
                    frm.Close();
                }
            }
        }

        #endregion button events

        #region Reference curves

        /// <summary>
        /// Called by frmSelectCurve after the reference curves of a step changed. The curves of
        /// the table are fitted again with the step's excluded points and running average, their
        /// values stored, and the steps grid refilled so its reference t50 and P follow.
        /// </summary>
        internal void recalculateCurveValuesFromCurveTemplateSelectedChanges(DataTable dt)
        {
            // An empty table changes nothing and the grid is not refilled.
            if (dt.Rows.Count > 0)
            {
                ddbbGestor dataBase = this.parent.getDataBase;
                ProcessParameters parameters = this.parent.getParameters;
                // The step is taken from the first row; the exclusion and running average read
                // next are used for every curve.
                int stepTemplate = (int)dt.Rows[0]["StepTempId"];
                int excluded = (int)dataBase.selection("t_StepTemplate", "dataExcluded", "TemplateStepId", stepTemplate, "");
                int runningAverage = (int)dataBase.selection("t_StepTemplate", "runningDataNumber", "TemplateStepId", stepTemplate, "");

                // Kept in row order, so IndexOf on a curve's getSetWash finds its row.
                int[] references = new int[dt.Rows.Count];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    references[i] = (int)dt.Rows[i]["Ref"];
                }
                dataBase.getCurvesFromTemplateStepAndCoupleSelected(references, parameters);

                foreach (StepCurveData scd in parameters.getStepCurveData)
                {
                    // Copied to a local because a foreach variable cannot be passed by ref.
                    StepCurveData step = scd;
                    DataRow row = dt.Rows[Array.IndexOf(references, step.getSetWash)];
                    step.getSetStepExcludedData = excluded;
                    step.getSetStepRunnigAverageFactor = runningAverage;
                    parameters.dataFilter(ref step);
                    // A curve with no values, or too few for the exclusion and average, keeps the
                    // row's old values.
                    if (step.getCurveValues.Count > 0 && parameters.theresEnoughtData(excluded, runningAverage, step.getCurveValues.Count))
                    {
                        // The same fit ProcessParameters uses for Vmax and Vmin; it also gives t50,
                        // P, R² and t99, stored with the curve before resetStdStepsCurves stores the
                        // table.
                        parameters.smoothingAllRawData(ref step);
                        curveFitting2018 adjust = new curveFitting2018();
                        adjust.resolution = step.getSetStepSamplingInterval;
                        adjust.calculeFactorTimeToDataNumber();
                        adjust.excluded = excluded;
                        adjust.stepValues = step.getCurveSmoothingValues;
                        adjust.Tf = step.getSettf;
                        adjust.analizeData();

                        // t50 keeps one decimal (12.34 becomes 12.3) and P two (0.456 becomes
                        // 0.46).
                        step.getSett50 = (float)Math.Round(adjust.t50obs, 1);
                        step.getSetP = (float)Math.Round(adjust.pobs, 2);
                        step.getSetMaximum = (int)adjust.getSetVmax;
                        step.getSetMinimum = (int)adjust.getSetVmin;
                        // A NaN regression is stored as 0.
                        step.getSetRegression = double.IsNaN(adjust.getSetRegression) ? 0 : (float)adjust.getSetRegression;
                        step.getSetT99 = adjust.getSett99;
                        dataBase.updateT50AndPAndTfValues(step);

                        row[Properties.Resources.Columnt50] = step.getSett50;
                        row[Properties.Resources.ColumnP] = step.getSetP;
                        row["Vini"] = (int)step.getSetMaximum;
                        row["Vfinal"] = (int)step.getSetMinimum;
                        row[Properties.Resources.ColumnR] = step.getSetRegression;
                        row[Properties.Resources.Columnt99] = adjust.getSett99;
                    }
                }
                // The table is stored after every row is updated; refSelected is unchanged, so the
                // refill shows the same template.
                dataBase.resetStdStepsCurves(dt, excluded, runningAverage);
                this.fillStepsGrid(0);
            }
        }

        #endregion Reference curves

        /// <summary>
        /// Disposes the container, then the form's own controls through the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Three rows: the templates grid (40%), a 40-pixel row of fields and buttons, and the
        /// steps grid (60%). All grid, text and button handlers are attached here, before Load
        /// runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panelFields = new System.Windows.Forms.FlowLayoutPanel();
            this.GridTemplates = new System.Windows.Forms.DataGridView();
            this.gridSteps = new System.Windows.Forms.DataGridView();
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblSteps = new System.Windows.Forms.Label();
            this.txtSteps = new System.Windows.Forms.TextBox();
            this.btnNew = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCurves = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.panelFields.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GridTemplates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridSteps)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.GridTemplates, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panelFields, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.gridSteps, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(10);
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            // 
            // panelFields
            // 
            this.panelFields.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblName, this.txtName, this.lblSteps, this.txtSteps, this.btnNew, this.btnSave, this.btnCurves });
            this.panelFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFields.Name = "panelFields";
            // 
            // GridTemplates
            // 
            this.GridTemplates.AllowUserToAddRows = false;
            this.GridTemplates.AllowUserToDeleteRows = false;
            this.GridTemplates.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.GridTemplates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GridTemplates.MultiSelect = false;
            this.GridTemplates.Name = "GridTemplates";
            this.GridTemplates.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // gridSteps
            // 
            this.gridSteps.AllowUserToAddRows = false;
            this.gridSteps.AllowUserToDeleteRows = false;
            this.gridSteps.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridSteps.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridSteps.Name = "gridSteps";
            this.gridSteps.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.gridSteps_CellValidating);
            this.gridSteps.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridSteps_CellEndEdit);
            this.gridSteps.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridSteps_CellValueChanged);
            this.gridSteps.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.gridSteps_EditingControlShowing);
            this.gridSteps.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.gridSteps_DataError);
            // 
            // lblName
            // 
            this.lblName.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(80, 20);
            this.lblName.Text = "Product name";
            // 
            // txtName
            // 
            this.txtName.MaxLength = 50;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(220, 20);
            // 
            // lblSteps
            // 
            this.lblSteps.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.lblSteps.Name = "lblSteps";
            this.lblSteps.Size = new System.Drawing.Size(40, 20);
            this.lblSteps.Text = "Steps";
            // 
            // txtSteps
            // 
            this.txtSteps.MaxLength = 2;
            this.txtSteps.Name = "txtSteps";
            this.txtSteps.Size = new System.Drawing.Size(40, 20);
            this.txtSteps.TextChanged += new System.EventHandler(this.txtSteps_TextChanged);
            // 
            // btnNew
            // 
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(90, 26);
            this.btnNew.Text = "New";
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnSave
            // 
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(90, 26);
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCurves
            // 
            this.btnCurves.Name = "btnCurves";
            this.btnCurves.Size = new System.Drawing.Size(130, 26);
            this.btnCurves.Text = "Reference curves";
            this.btnCurves.Click += new System.EventHandler(this.btnCurves_Click);
            // 
            // frmProcessTemplate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 600);
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximizeBox = false;
            this.Name = "frmProcessTemplate";
            this.Text = "Process Templates";
            this.Load += new System.EventHandler(this.frmProcessTemplate_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmProcessTemplate_FormClosing);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panelFields.ResumeLayout(false);
            this.panelFields.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GridTemplates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridSteps)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
