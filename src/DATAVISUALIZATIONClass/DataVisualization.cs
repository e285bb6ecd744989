/*
 * Builds a plot area with a side column of buttons and check boxes, and writes a tab-separated
 * text export of curve data. The constructor splits this panel into a plot cell (84%) and a button
 * column (16%). It then places and captions controls according to the owning form's Name, and
 * routes every click and check change to that form through IDataVisualizationActions. An export
 * runs in a fixed order: set fileToSaveName, call iniWriter to open streamWriter, then call
 * writeExporInformationLine once for each header section and writeExportInformationData for the
 * point rows, and finish with closeWriter. Every write goes through the one shared streamWriter,
 * so no write may come before iniWriter or after closeWriter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;


namespace DATAVISUALIZATIONClass
{
    /// <summary>
    /// The panel is its own outer layout. It holds graphFrame in column 0 and buttonsFrame in
    /// column 1, and does nothing visible until setDataVisualization puts it into myContener.
    /// </summary>
    class DataVisualization :TableLayoutPanel
    {
        #region ATRIBUTES
        /// <summary>
        /// Holds the side controls in one column of nine rows. Which rows are filled depends on
        /// parent.Name.
        /// </summary>
        internal TableLayoutPanel buttonsFrame;
        internal Button btnPrint, btnExport;
        internal CheckBox chBoxViewReferences;
        internal Button btnNormalize, btnRawData, btnGoToMultiSelection;
        internal CheckBox chBoxHideFit;
        Panel graphFrame;
        /// <summary>
        /// The owning form. Its Name picks the layout, the captions and the export branch, and it
        /// must implement IDataVisualizationActions, because every control handler is cast from it.
        /// </summary>
        Form parent;
        /// <summary>
        /// Supplies the process parameters, the step curve data and the timestamp conversion that
        /// the export methods read.
        /// </summary>
        AlmeNia.ParentForm parentOfMyParent;
        /// <summary>
        /// The outer table that receives this panel at column 0, row 1.
        /// </summary>
        TableLayoutPanel myContener;
        /// <summary>
        /// Stays null until iniWriter runs. The export methods and closeWriter use it without a
        /// null check.
        /// </summary>
        StreamWriter streamWriter;
        /// <summary>
        /// Empty after construction. It must be set to a path with an extension before iniWriter
        /// runs.
        /// </summary>
        internal string fileToSaveName;
        
        #endregion
        
        #region OPERATIONS
        #region CONSTRUCCTORS
        public DataVisualization(Form myParent, AlmeNia.ParentForm myParentParent, TableLayoutPanel myPanel)
        {
            // Both frames are created before iniExternFrame, because that method adds them to this
            // panel's cells.
            buttonsFrame = new TableLayoutPanel();
            graphFrame = new Panel();
            // The three references are stored before setButtonsAndButtonsLayout runs, because that
            // method reads parent.Name and casts parent for the handlers.
            parent = myParent;
            parentOfMyParent = myParentParent;
            myContener = myPanel;

            // Sets up the outer grid first, then the buttons inside buttonsFrame.
            iniExternFrame();
            setButtonsAndButtonsLayout();
            fileToSaveName = "";
        }       
        #endregion
        #region INITIALISATIONS

        /// <summary>
        /// Docks this panel into myContener at column 0, row 1. The constructor does not call it,
        /// so the caller chooses when the panel shows.
        /// </summary>
        public  void setDataVisualization()
        {            
            myContener.Controls.Add(this, 0, 1);
        }
        /// <summary>
        /// Adds the plot control to graphFrame and fills the plot cell with it. A second call adds
        /// another control beside the first and does not replace it.
        /// </summary>
        public void setGraphFrame(Control plot)
        {
            graphFrame.Controls.Add(plot);
            graphFrame.Location = new Point(3, 3);
            graphFrame.Name = "graphFrame";
            graphFrame.Dock = DockStyle.Fill;
        }
        private void iniExternFrame()
        {
            // actualizamos los atributos
            this.ColumnCount = 2;
            // Gives 84% of the width to the plot and 16% to the buttons.
            this.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, (84f)));
            this.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 16));
            this.Controls.Add(graphFrame, 0, 0);
            this.Controls.Add(buttonsFrame, 1, 0);
            this.Dock = DockStyle.Fill;
            this.RowCount = 1;
            this.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
        }
        /// <summary>
        /// Creates the controls, places them by parent.Name, styles them, and wires each handler to
        /// the matching IDataVisualizationActions method on parent.
        /// </summary>
        void setButtonsAndButtonsLayout()
        {
            #region
            #region declaration
            this.btnPrint = new Button();
            this.btnExport = new Button();
            this.btnNormalize = new Button();
            this.btnRawData = new Button();
            this.btnGoToMultiSelection = new Button();
            this. chBoxHideFit = new CheckBox();
            this.chBoxViewReferences = new CheckBox();
            #endregion

            #region ButtonsFrame propierties 
            buttonsFrame.ColumnCount = 1;
            buttonsFrame.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));            
            // Rows 2, 3, 5 and 6 hold the four buttons that every owner gets. Rows 4 and 7 stay
            // empty as narrow spacers.
            buttonsFrame.Controls.Add(this.btnRawData, 0, 2);
            buttonsFrame.Controls.Add(this.btnNormalize, 0, 3);             
            buttonsFrame.Controls.Add(this.btnPrint, 0, 5);
            buttonsFrame.Controls.Add(this.btnExport, 0, 6);
            // Name tests are exact, case-sensitive string compares. For frmProcesses the result is
            // both check boxes plus the multiselection button. For frmMultitubProcesses and
            // frmSelectCurve it is both check boxes. For frmMacroProcessAdministration and
            // frmCurveMultiSelection it is only the fit box. Any other owner gets only the four
            // buttons.
            if (parent.Name == "frmMultitubProcesses" || parent.Name =="frmProcesses")
            {
                buttonsFrame.Controls.Add(this.chBoxViewReferences, 0, 0);
                buttonsFrame.Controls.Add(this.chBoxHideFit, 0, 1);            
            }
            if(parent.Name =="frmProcesses")
            {
                buttonsFrame.Controls.Add(this.btnGoToMultiSelection, 0, 8);
            }
            // frmMultitubProcesses also matches the first test, so chBoxHideFit is added to cell
            // (0,1) a second time here.
            if (parent.Name == "frmMultitubProcesses" || parent.Name == "frmMacroProcessAdministration" || parent.Name == "frmCurveMultiSelection")
            {
                buttonsFrame.Controls.Add(this.chBoxHideFit, 0, 1);
            }
            if (parent.Name == "frmSelectCurve")
            {
                buttonsFrame.Controls.Add(this.chBoxViewReferences, 0, 0);
                buttonsFrame.Controls.Add(this.chBoxHideFit, 0, 1);
            }
            this.buttonsFrame.Dock = DockStyle.Fill;
            this.buttonsFrame.Name = "buttonsFrame";
            // The nine percent row styles add up to 96, and row 8 takes 14.4 of that.
            buttonsFrame.RowCount =9;
            buttonsFrame.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, (6f)));
            buttonsFrame.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, (6f)));
            buttonsFrame.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, (16.4f)));
            buttonsFrame.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, (16.4f)));
            buttonsFrame.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, (4f)));
            buttonsFrame.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, (15.4f)));
            buttonsFrame.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, (15.4f)));
            buttonsFrame.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, (2f)));
            buttonsFrame.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, (14.4f)));
            #endregion
            #region Buttons propierties
            //chBoxViewReferences
            this.chBoxViewReferences.Dock = DockStyle.Fill;
            this.chBoxViewReferences.Font = new Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.chBoxViewReferences.Location = new System.Drawing.Point(3, 3);
            this.chBoxViewReferences.Name = "chBoxViewReferences";
            // Only three owner names give this box a caption. It is placed for the same three, so
            // any other owner leaves it blank and unshown.
            if (parent.Name == "frmProcesses"|| parent.Name == "frmSelectCurve")
            {
                chBoxViewReferences.Text = "Hide Reference Curve";
            }
            if (parent.Name == "frmMultitubProcesses")
            {
                chBoxViewReferences.Text = "View References";
            }
            // Every handler is wired even when its control is never placed. If parent does not
            // implement IDataVisualizationActions, this cast throws InvalidCastException during
            // construction.
            this.chBoxViewReferences.CheckedChanged += new EventHandler(((IDataVisualizationActions)parent).checkBoxReferences_CheckedChanged);
            //chBoxHideFit
            this.chBoxHideFit.Dock = DockStyle.Fill;
            this.chBoxHideFit.Font = new Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.chBoxHideFit.Location = new System.Drawing.Point(3, 3);
            this.chBoxHideFit.Name = "chBoxHideFit";
            // frmProcesses gets "Hide Process Fitting", and every other owner gets "Hide Fitting".
            this.chBoxHideFit.Text = parent.Name == "frmProcesses" ? "Hide Process Fitting" : "Hide Fitting"; 
            this.chBoxHideFit.CheckedChanged += new EventHandler(((IDataVisualizationActions)parent).chekBoxFitting_CheckedChanged);
            //btnNormalize
            this.btnNormalize.Dock = DockStyle.Fill;
            this.btnNormalize.BackColor = Color.GreenYellow;
            this.btnNormalize.Font = new Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnNormalize.Location = new System.Drawing.Point(3, 3);
            this.btnNormalize.Name = "btnNormalize";
            btnNormalize.Text = "Normalize";
            this.btnNormalize.Click += new EventHandler(((IDataVisualizationActions)parent).btnNormalizeData_Click);
            //btnRawData
            this.btnRawData.Dock = DockStyle.Fill;
            btnRawData.BackColor = System.Drawing.SystemColors.Control;
            btnRawData.Location = new System.Drawing.Point(3, 3);
            btnRawData.Font = new Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnRawData.Name = "btnRawData";
            btnRawData.Text = "Raw Data";
            this.btnRawData.Click += new EventHandler(((IDataVisualizationActions)parent).btnRawData_Click);
            //btnPrint
            this.btnPrint.BackColor = System.Drawing.SystemColors.Control;            
            this.btnPrint.Dock = DockStyle.Fill;
            this.btnPrint.Font = new Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnPrint.Location = new System.Drawing.Point(3, 3);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Text = "Print";
            this.btnPrint.Click += new EventHandler(((IDataVisualizationActions)parent).btnPrintData_Click);
            //btnExport
            this.btnExport.BackColor = System.Drawing.SystemColors.Control;
            this.btnExport.Dock = DockStyle.Fill;
            this.btnExport.Font = new Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnExport.Location = new System.Drawing.Point(3, 3);
            // The control's Name is "btnOnLine", not the field name, so any lookup by Name has to
            // use that string.
            this.btnExport.Name = "btnOnLine";
            this.btnExport.Text = "Export";
            this.btnExport.Click += new EventHandler(((IDataVisualizationActions)parent).btnExportData_Click);
            //btnGoToMultiSelection
            this.btnGoToMultiSelection.BackColor = System.Drawing.SystemColors.Control;
            this.btnGoToMultiSelection.Dock = DockStyle.Fill;
            this.btnGoToMultiSelection.Font = new Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnGoToMultiSelection.Location = new System.Drawing.Point(3, 3);
            // The Name here is "btnForceStart", which also differs from the field name.
            this.btnGoToMultiSelection.Name = "btnForceStart";
            this.btnGoToMultiSelection.Text = "Go To Multiselection";
            this.btnGoToMultiSelection.Click += new EventHandler(((IDataVisualizationActions)parent).btnGoToMultiselection_Click);
            #endregion
            #endregion
        }
       
        /// <summary>
        /// Opens streamWriter on fileToSaveName, which creates or truncates the file. On an
        /// IOException it warns the user and writes to a "_copy" file instead.
        /// </summary>
        internal void iniWriter()
        {
            // Drops the last four characters and adds "_copy" plus everything from the last dot
            // onward. For "data.txt" that gives "data" + "_copy" + ".txt" = "data_copy.txt". With
            // no dot, or a name shorter than four characters, Substring throws before any file is
            // opened.
            string copyFileName = fileToSaveName.Substring(0, fileToSaveName.Length - 4) + "_copy" + fileToSaveName.Substring(fileToSaveName.LastIndexOf("."));
            try
            { streamWriter = new StreamWriter(fileToSaveName); }
            catch (IOException e)             
            {
                MessageBox.Show("IOException:\r\n\r\n" + e.Message + ". Your data will be save as " + copyFileName);
                // Only IOException is caught, and this second open is unguarded, so a failure here
                // leaves the method with an exception.
                streamWriter = new StreamWriter(copyFileName);
                
            }
        }
        /// <summary>
        /// Flushes and closes the shared writer. It needs a successful iniWriter, and after it no
        /// write method can be used until iniWriter runs again.
        /// </summary>
        internal void closeWriter()
        {
            streamWriter.Flush();
            streamWriter.Close();
        }
        /// <summary>
        /// Writes one header section chosen by description. Most sections are transposed: each line
        /// is one attribute, and each step or curve is a column group separated by spaces. A
        /// description that matches no case writes nothing.
        /// </summary>
        internal void writeExporInformationLine(string description)
        {
            // This separator sits between column groups in the header lines.
            string spaces = "\t \t \t \t";
            string linea = "";
            switch (description)
            {
                case "Product Name":
                    // Product name and lot come from parentOfMyParent's parameters, not from the
                    // owning form.
                    linea = "Product Name:" + parentOfMyParent.getParameters.getProcessTemplate.productName + "\t Product Lot:" + parentOfMyParent.getParameters.getSetBatchName;
                    streamWriter.WriteLine(linea);
                    break;
                case "AlmeNia Process Ini":
                    // Both process timestamps are turned into dates through the database helper
                    // before they are written.
                    linea = "AlmeNia Process Ini:" + parentOfMyParent.getDataBase.timeStampToDateTime(parentOfMyParent.getParameters.getSetIniProcess) + "\t AlmeNia Process End:" + parentOfMyParent.getDataBase.timeStampToDateTime(parentOfMyParent.getParameters.getSetEndProcess);
                    streamWriter.WriteLine(linea);
                    break;
                case "AlmeNia Process Identification":
                    // Only frmProcesses fills in the identification. Every other owner still
                    // writes an empty line, because the WriteLine sits outside the inner switch.
                    switch (parent.Name)
                    {
                        case "frmProcesses":
                            // Reads column 0 of the grid row that currently has focus, so the grid
                            // needs a current row.
                            linea = "AlmeNia Process Identification: \t" + ((AlmeNia.frmProcesses)parent).GridGenData[0, ((AlmeNia.frmProcesses)parent).GridGenData.CurrentRow.Index].Value.ToString();//Column0
                            break;
                    }
                    streamWriter.WriteLine(linea);
                    break;
                case "Steps":
                    switch (parent.Name)
                    {
                        case "frmProcesses":
                            // linea is still empty here, so this writes a blank line before the
                            // step attributes.
                            streamWriter.WriteLine(linea);
                            // Each loop walks the gridParams rows by index i. The later loops read
                            // getStepCurveData[i] with the same i, so the step list must have at
                            // least as many entries as the grid has rows, in the same order.
                            for (int i = 0; i < ((AlmeNia.frmProcesses)parent).gridParams.Rows.Count; i++)
                                linea += "Step Number:" + ((AlmeNia.frmProcesses)parent).gridParams[2, i].Value.ToString() + spaces; //column 2
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmProcesses)parent).gridParams.Rows.Count; i++)
                                linea += "Step Name:" + ((AlmeNia.frmProcesses)parent).gridParams[3, i].Value.ToString() + spaces;//column 3
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmProcesses)parent).gridParams.Rows.Count; i++)
                                linea += "Almenia Model:" + ((AlmeNia.frmProcesses)parent).gridParams[4, i].Value.ToString() + spaces;//column 4
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmProcesses)parent).gridParams.Rows.Count; i++)
                                linea += " " + AlmeNia.Properties.Resources.Columnt50the + ":" + ((AlmeNia.frmProcesses)parent).gridParams[5, i].Value + spaces;//column 5
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmProcesses)parent).gridParams.Rows.Count; i++)
                                linea += " " + AlmeNia.Properties.Resources.ColumnPthe + ":" + ((AlmeNia.frmProcesses)parent).gridParams[6, i].Value + spaces;//column 6
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmProcesses)parent).gridParams.Rows.Count; i++)
                                linea += " " + AlmeNia.Properties.Resources.Columnt50 + ":" + Math.Round(parentOfMyParent.getParameters.getStepCurveData[i].getSett50, 1) + spaces;
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmProcesses)parent).gridParams.Rows.Count; i++)
                                linea += " " + AlmeNia.Properties.Resources.ColumnP + ":" + Math.Round(parentOfMyParent.getParameters.getStepCurveData[i].getSetP, 2) + spaces;
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmProcesses)parent).gridParams.Rows.Count; i++)
                                linea += "Maximum:" + parentOfMyParent.getParameters.getStepCurveData[i].getSetMaximum + spaces;
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmProcesses)parent).gridParams.Rows.Count; i++)
                                linea += "Minimum:" + parentOfMyParent.getParameters.getStepCurveData[i].getSetMinimum + spaces;
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmProcesses)parent).gridParams.Rows.Count; i++)
                                linea += "Regression:" + parentOfMyParent.getParameters.getStepCurveData[i].getSetRegression + spaces;
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmProcesses)parent).gridParams.Rows.Count; i++)
                                linea += "Excluded data:" + parentOfMyParent.getParameters.getStepCurveData[i].getSetStepExcludedData + spaces;
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmProcesses)parent).gridParams.Rows.Count; i++)
                            {
                                // A stored factor k is reported as the window width 2k+1. For
                                // example, k = 3 prints 7, and k = 0 prints 0.
                                int runnigAverage = (parentOfMyParent.getParameters.getStepCurveData[i].getSetStepRunnigAverageFactor == 0) ? 0 : parentOfMyParent.getParameters.getStepCurveData[i].getSetStepRunnigAverageFactor * 2 + 1;
                                linea += "Running average:" + runnigAverage + spaces;
                            }
                            streamWriter.WriteLine(linea);
                            linea = "";
                            // Ends the section with a blank line that separates it from the data
                            // header.
                            streamWriter.WriteLine(linea);
                            break;
                        case "frmSelectCurve":
                            // Builds the step list in grid row order by matching each row's column
                            // 0 against getSetWash. Find gives null when nothing matches, and the
                            // later reads of Maximum and similar values on that null entry throw.
                            List<AlmeNia.StepCurveData> stepCurveDatas = new List<AlmeNia.StepCurveData>();
                            for (int i = 0; i < ((AlmeNia.frmSelectCurve)parent).gridWashCurves.Rows.Count; i++)
                            {
                                // The unboxing cast needs the cell to hold an int, or it throws
                                // InvalidCastException.
                                int stepId = (int)((AlmeNia.frmSelectCurve)parent).gridWashCurves[0, i].Value; // column0
                                AlmeNia.StepCurveData scd = ((AlmeNia.frmSelectCurve)parent).parent.getParameters.getStepCurveData.Find(
                                    delegate (AlmeNia.StepCurveData scdp) { return scdp.getSetWash == stepId; }
                                );
                                stepCurveDatas.Add(scd);
                            }
                            // Column 1 of the combo's selected row is read as the QCR. If the
                            // DataSource is not a DataTable, the as-cast yields null.
                            System.Data.DataTable comboBoxDataTable = ((AlmeNia.frmSelectCurve)parent).comboCouples.DataSource as System.Data.DataTable; // Product QCR in the combo
                            
                            linea = "Product:" + ((AlmeNia.frmSelectCurve)parent).parent.getParameters.getProcessTemplate.productName
                                + ", QCR:" + comboBoxDataTable.Rows[((AlmeNia.frmSelectCurve)parent).comboCouples.SelectedIndex][1].ToString() // QCR
                            + ", Step:" + ((AlmeNia.frmSelectCurve)parent).cmbWash.Items[((AlmeNia.frmSelectCurve)parent).cmbWash.SelectedIndex].ToString();
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmSelectCurve)parent).gridWashCurves.Rows.Count; i++)
                                linea += "Product Batch:" + ((AlmeNia.frmSelectCurve)parent).gridWashCurves[3, i].Value + spaces; // column3
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmSelectCurve)parent).gridWashCurves.Rows.Count; i++)
                                linea += "Date:" + ((AlmeNia.frmSelectCurve)parent).gridWashCurves[4, i].Value + spaces; //column4
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmSelectCurve)parent).gridWashCurves.Rows.Count; i++)
                                linea += " " + AlmeNia.Properties.Resources.Columnt50 + ":" + ((AlmeNia.frmSelectCurve)parent).gridWashCurves[5, i].Value + spaces;
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmSelectCurve)parent).gridWashCurves.Rows.Count; i++)
                                linea += " " + AlmeNia.Properties.Resources.ColumnP + ":" + ((AlmeNia.frmSelectCurve)parent).gridWashCurves[6, i].Value + spaces;
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmSelectCurve)parent).gridWashCurves.Rows.Count; i++)
                                linea += " " + AlmeNia.Properties.Resources.Columntf + ":" + ((AlmeNia.frmSelectCurve)parent).gridWashCurves[7, i].Value + spaces;
                            streamWriter.WriteLine(linea);
                            linea = "";
                            for (int i = 0; i < ((AlmeNia.frmSelectCurve)parent).gridWashCurves.Rows.Count; i++)
                                linea += " " + AlmeNia.Properties.Resources.Columnt99 + ":" + ((AlmeNia.frmSelectCurve)parent).gridWashCurves[13, i].Value + spaces;
                            streamWriter.WriteLine(linea);
                            linea = "";
                            foreach (AlmeNia.StepCurveData scd in stepCurveDatas)
                                linea += "Maximum:" + scd.getSetMaximum + spaces;
                            streamWriter.WriteLine(linea);
                            linea = "";
                            foreach (AlmeNia.StepCurveData scd in stepCurveDatas)
                                linea += "Minimum:" + scd.getSetMinimum + spaces;
                            streamWriter.WriteLine(linea);
                            linea = "";
                            foreach (AlmeNia.StepCurveData scd in stepCurveDatas)
                                linea += "Regression:" + scd.getSetRegression + spaces;
                            streamWriter.WriteLine(linea);
                            linea = "";
                            foreach (AlmeNia.StepCurveData scd in stepCurveDatas)
                            {
                                // Excluded data is only reported for curves flagged getSetIsSTD;
                                // any other curve prints 0.
                                int excludedData = (scd.getSetIsSTD) ? scd.getSetStepExcludedData : 0;
                                linea += "Excluded data:" + excludedData + spaces;
                            }
                            streamWriter.WriteLine(linea);
                            linea = "";
                            foreach (AlmeNia.StepCurveData scd in stepCurveDatas)
                            {
                                // Non-STD curves print 0. STD curves follow the 2k+1 rule, so k =
                                // 2 prints 5 and k = 0 prints 0.
                                int runnigAverage = (scd.getSetIsSTD) ? (scd.getSetStepRunnigAverageFactor == 0) ? 0 : scd.getSetStepRunnigAverageFactor * 2 + 1 : 0;
                                linea += "Running average:" + runnigAverage + spaces;
                            }
                            streamWriter.WriteLine(linea);
                            linea = "";
                            streamWriter.WriteLine(linea);
                            break;
                    }
                    break;
                // Writes four column titles per curve: X, Y, smoothed Y and normalized smoothed Y.
                // This is the same four-field group that writeExportInformationData writes for
                // each curve. The number of groups comes from the owner's grid row count, and an
                // owner without a case writes nothing.
                case "DataHeader":
                    switch (parent.Name)
                    {
                        case "frmProcesses":               
                            for (int i = 0; i < ((AlmeNia.frmProcesses)parent).gridParams.Rows.Count; i++)
                                linea += AlmeNia.Properties.Resources.labelXaxis + "\t " + AlmeNia.Properties.Resources.labelYaxis + "\t " + AlmeNia.Properties.Resources.labelYData_smoothed_data + "\t " + AlmeNia.Properties.Resources.labelYaxis_s + "\t";
                            streamWriter.WriteLine(linea);
                            break;
                        case "frmCurveMultiSelection":                           
                            for (int i = 0; i < ((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary.Rows.Count; i++)
                                linea += AlmeNia.Properties.Resources.labelXaxis + "\t " + AlmeNia.Properties.Resources.labelYaxis + "\t " + AlmeNia.Properties.Resources.labelYData_smoothed_data + "\t " + AlmeNia.Properties.Resources.labelYaxis_s + "\t";
                            streamWriter.WriteLine(linea);
                            break;

                        case "frmSelectCurve":
                            for (int i = 0; i < ((AlmeNia.frmSelectCurve)parent).gridWashCurves.Rows.Count; i++)
                                linea += AlmeNia.Properties.Resources.labelXaxis + "\t " + AlmeNia.Properties.Resources.labelYaxis + "\t " + AlmeNia.Properties.Resources.labelYData_smoothed_data + "\t " + AlmeNia.Properties.Resources.labelYaxis_s + "\t";
                            streamWriter.WriteLine(linea);
                            break;
                    }
                    break;
                // Casts parent to frmCurveMultiSelection whatever its Name is. Each summary row's
                // column 2 is split on commas into product, batch, date, step and QCR, so every
                // row needs at least five comma-separated fields, or ElementAt throws.
                case "MultiCurve":
                    List<string[]> curvesSummary = new List<string[]>();
                    string re = ",";
                    for (int i = 0; i < ((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary.Rows.Count; i++)
                        curvesSummary.Add(System.Text.RegularExpressions.Regex.Split(((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary[2, i].Value.ToString(), re));

                    for (int i = 0; i < curvesSummary.Count; i++)
                        linea += "Product:" + curvesSummary[i].ElementAt(0).ToString() + spaces;

                    streamWriter.WriteLine(linea);
                    linea = "";
                    for (int i = 0; i < curvesSummary.Count; i++)
                        linea += "Product Batch:" + curvesSummary[i].ElementAt(1).ToString() + spaces;

                    streamWriter.WriteLine(linea);
                    linea = "";
                    for (int i = 0; i < curvesSummary.Count; i++)
                        linea += "Date:" + curvesSummary[i].ElementAt(2).ToString() + spaces;
                    streamWriter.WriteLine(linea);
                    linea = "";
                    for (int i = 0; i < curvesSummary.Count; i++)
                        linea += "Number and Name Step:" + curvesSummary[i].ElementAt(3).ToString() + spaces;
                    streamWriter.WriteLine(linea);
                    linea = "";
                    for (int i = 0; i < curvesSummary.Count; i++)
                        linea += "QCR:" + curvesSummary[i].ElementAt(4).ToString() + spaces;
                    streamWriter.WriteLine(linea);
                    linea = "";
                    for (int i = 0; i < ((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary.Rows.Count; i++)
                        linea += " " + AlmeNia.Properties.Resources.Columnt50 + ":" + ((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary[4, i].Value + spaces;
                    streamWriter.WriteLine(linea);
                    linea = "";
                    for (int i = 0; i < ((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary.Rows.Count; i++)
                        linea += " " + AlmeNia.Properties.Resources.ColumnP + ":" + ((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary[5, i].Value + spaces;
                    streamWriter.WriteLine(linea);
                    linea = "";
                    for (int i = 0; i < ((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary.Rows.Count; i++)
                        linea += " " + AlmeNia.Properties.Resources.Columntf + ":" + ((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary[6, i].Value + spaces;
                    streamWriter.WriteLine(linea);
                    linea = "";
                    for (int i = 0; i < ((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary.Rows.Count; i++)
                        linea += " " + AlmeNia.Properties.Resources.Columnt99 + ":" + ((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary[10, i].Value + spaces;
                    streamWriter.WriteLine(linea);
                    linea = "";
                    for (int i = 0; i < ((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary.Rows.Count; i++)
                        linea += "Regression:" + ((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary[9, i].Value + spaces;
                    streamWriter.WriteLine(linea);
                    linea = "";
                    // Each summary row's step ID in column 0 is looked up in every selected
                    // parameter set. The break ends only the inner loop, so two sets holding that
                    // ID each add a column, and an ID found nowhere adds none, which shifts the
                    // later columns left.
                    for (int i = 0; i < ((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary.Rows.Count; i++)
                    {
                        int column0 = (int)((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary[0, i].Value;
                        foreach (AlmeNia.ProcessParameters scurves in ((AlmeNia.frmCurveMultiSelection)parent).selectionList)
                        {
                            foreach (AlmeNia.StepCurveData step in scurves.getStepCurveData)
                            {
                                if (step.getSetStepId == column0)
                                {
                                    linea += "Maximum:" + step.getSetMaximum + spaces;
                                    break;
                                }
                            }
                        }
                    }
                    streamWriter.WriteLine(linea);
                    linea = "";
                    for (int i = 0; i < ((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary.Rows.Count; i++)
                    {
                        int column0 = (int)((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary[0, i].Value;
                        foreach (AlmeNia.ProcessParameters scurves in ((AlmeNia.frmCurveMultiSelection)parent).selectionList)
                        {
                            foreach (AlmeNia.StepCurveData step in scurves.getStepCurveData)
                            {
                                if (step.getSetStepId == column0)
                                {
                                    linea += "Minimum:" + step.getSetMinimum + spaces;
                                    break;
                                }
                            }
                        }
                    }
                    streamWriter.WriteLine(linea);
                    linea = "";
                    for (int i = 0; i < ((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary.Rows.Count; i++)
                    {
                        int column0 = (int)((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary[0, i].Value;
                        foreach (AlmeNia.ProcessParameters scurves in ((AlmeNia.frmCurveMultiSelection)parent).selectionList)
                        {
                            foreach (AlmeNia.StepCurveData step in scurves.getStepCurveData)
                            {
                                if (step.getSetStepId == column0)
                                {
                                    linea += "Excluded data:" + step.getSetStepExcludedData + spaces;
                                    break;
                                }
                            }
                        }
                    }
                    streamWriter.WriteLine(linea);
                    linea = "";
                    for (int i = 0; i < ((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary.Rows.Count; i++)
                    {
                        int column0 = (int)((AlmeNia.frmCurveMultiSelection)parent).dataGridCurvesSummary[0, i].Value;

                        foreach (AlmeNia.ProcessParameters scurves in ((AlmeNia.frmCurveMultiSelection)parent).selectionList)
                        {
                            foreach (AlmeNia.StepCurveData step in scurves.getStepCurveData)
                            {
                                if (step.getSetStepId == column0)
                                {
                                    // Same 2k+1 rule as the other exports, zero marking no smoothing.
                                    linea += "Running average:" + (step.getSetStepRunnigAverageFactor == 0 ? 0 : step.getSetStepRunnigAverageFactor * 2 + 1) + spaces;
                                    break;
                                }
                            }
                        }
                    }
                    streamWriter.WriteLine(linea);
                    linea = "";
                    streamWriter.WriteLine(linea);
                    
                    break;
            }
        }
        /// <summary>
        /// Writes one line per point index, with four fields per curve. The number of lines is set
        /// by the longest curve, and shorter curves are padded with empty fields so their columns
        /// stay aligned.
        /// </summary>
        internal void writeExportInformationData()
        {
            // Two tab-separated blanks stand in for the missing X and Y fields of a curve that has
            // run out of points.
            string spaces = "\t \t";
            string linea = "";
            int pointsNumber = 0, index = 0;
            switch (parent.Name)
            {
                case "frmProcesses":
                case "frmSelectCurve":
                    // The longest raw curve in parentOfMyParent's steps sets how many rows are
                    // written. With no steps, or only empty curves, pointsNumber stays 0 and no
                    // rows are written.
                    foreach (AlmeNia.StepCurveData scd in parentOfMyParent.getParameters.getStepCurveData)
                    {
                        if (pointsNumber < scd.getCurveValues.Count)
                            pointsNumber = scd.getCurveValues.Count;
                    }
                    for (index = 0; index < pointsNumber; index++)
                    {
                        linea = "";
                        // Every step of parentOfMyParent's parameters gets a column group, in list
                        // order, for both owner forms.
                        foreach (AlmeNia.StepCurveData scd in parentOfMyParent.getParameters.getStepCurveData)
                        {
                            if ((scd.getCurveValues.Count > 0) && (index < scd.getCurveValues.Count))
                                linea += scd.getCurveValues[index].X + "\t" + scd.getCurveValues[index].Y + "\t";
                            else
                                linea += spaces;
                            // Smoothed values are shifted by the factor k, so smoothed[j] sits on
                            // the row of raw point j+k. With k = 2, rows 0 and 1 get an empty
                            // field, row 2 prints smoothed[0], and output stops once index - 2
                            // reaches the smoothed count.
                            if ((scd.getCurveSmoothingValues.Count > 0) && (index - scd.getSetStepRunnigAverageFactor < scd.getCurveSmoothingValues.Count) && (index > scd.getSetStepRunnigAverageFactor - 1))
                                linea += scd.getCurveSmoothingValues[index - scd.getSetStepRunnigAverageFactor].Y + "\t";
                            else
                                linea += "\t";
                            // The normalized smoothed series uses the same k offset and the same
                            // range test as the smoothed one.
                            if ((scd.getCurveNormalizedSmoothingValues.Count > 0) && (index - scd.getSetStepRunnigAverageFactor < scd.getCurveNormalizedSmoothingValues.Count) && (index > scd.getSetStepRunnigAverageFactor - 1))
                                linea += scd.getCurveNormalizedSmoothingValues[index - scd.getSetStepRunnigAverageFactor].Y + "\t";
                            else
                                linea += "\t";
                        }
                        streamWriter.WriteLine(linea);
                    }
                    break;
                case "frmCurveMultiSelection":
                    // Finds the longest raw curve across every step of every selected parameter
                    // set.
                    foreach (AlmeNia.ProcessParameters sp in ((AlmeNia.frmCurveMultiSelection)parent).selectionList)
                    {
                        foreach (AlmeNia.StepCurveData scd in sp.getStepCurveData)
                        {
                            if (pointsNumber < scd.getCurveValues.Count) pointsNumber = scd.getCurveValues.Count;
                        }
                    }
                    // Flattens the selected sets into one step list, in selection order. Every
                    // step gets a column group here, while the MultiCurve header lists one column
                    // for each summary row match.
                    List<AlmeNia.StepCurveData> stepCurveSelected = new List<AlmeNia.StepCurveData>();
                    foreach (AlmeNia.ProcessParameters sp in ((AlmeNia.frmCurveMultiSelection)parent).selectionList)
                    {
                        foreach (AlmeNia.StepCurveData scd in sp.getStepCurveData)
                        {
                            stepCurveSelected.Add(scd);
                        }
                    }
                    for (index = 0; index < pointsNumber; index++)
                    {
                        linea = "";
                        foreach (AlmeNia.StepCurveData scd in stepCurveSelected)
                        {
                            if ((scd.getCurveValues.Count > 0) && (index < scd.getCurveValues.Count))
                                linea += scd.getCurveValues[index].X + "\t" + scd.getCurveValues[index].Y + "\t";
                            else
                                linea += spaces;
                            // Same k offset as the single-process branch: a smoothed value is
                            // written only when k <= index < k + count.
                            if ((scd.getCurveSmoothingValues.Count > 0) && (index - scd.getSetStepRunnigAverageFactor < scd.getCurveSmoothingValues.Count) && (index > scd.getSetStepRunnigAverageFactor - 1))
                                linea += scd.getCurveSmoothingValues[index - scd.getSetStepRunnigAverageFactor].Y + "\t";
                            else
                                linea += "\t";
                            if ((scd.getCurveNormalizedSmoothingValues.Count > 0) && (index - scd.getSetStepRunnigAverageFactor < scd.getCurveNormalizedSmoothingValues.Count) && (index > scd.getSetStepRunnigAverageFactor - 1))
                                linea += scd.getCurveNormalizedSmoothingValues[index - scd.getSetStepRunnigAverageFactor].Y + "\t";
                            else
                                linea += "\t";
                        }
                        streamWriter.WriteLine(linea);
                    }
                    break;
            }

        }
        #endregion
        #endregion
    }
}
