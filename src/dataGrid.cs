/*
 * Drives one DataGridView at a time for ten grid kinds: it builds a typed DataTable, has the
 * database layer fill it, binds it, styles the columns and adds unbound combo, check or colour
 * columns where the kind needs them. setDataGrid is the entry point and must be called first; it
 * stores the grid and the kind, detaches that kind's handlers, runs the fill and attaches them
 * again. After that, the event handlers branch on the stored kind, find the paired MDI child
 * through getChild, and pass the picked row or the edited value to that form, to the shared
 * parameters object or to the database. Many reads and writes go by column position and row index.
 * Any change must therefore keep each fill's column order, the order in which unbound columns are
 * added or swapped in, and the one-to-one match between grid rows, table rows and list items.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace AlmeNia
{
    /// <summary>
    /// Derives from Form, but the grid it works on belongs to another form and is handed in through
    /// setDataGrid. One instance holds one grid and one kind at a time, and all its state
    /// (selection, combo editor, dirty flag) refers to that grid.
    /// </summary>
    internal class dataGrid : Form
    {
        /// <summary>
        /// The main MDI form. Every fill and handler reaches three things through it: the database
        /// layer, the shared process parameters object and the open child forms that getChild
        /// searches.
        /// </summary>
        private ParentForm parent;

        /// <summary>
        /// Ref of the row last picked with the mouse, or -1 for none. In the curves params kind it
        /// also chooses the mode. With -1, washNumber blank rows are built for a new template, with
        /// editable names and couples. Any other value loads that stored template's steps, with
        /// names and couples locked.
        /// </summary>
        internal int refSelected;
        /// <summary>
        /// Ref of the step row last clicked in the curves params grid, or -1 until then. It is
        /// passed on to frmProcessTemplate as refStepSelected.
        /// </summary>
        internal int stepSelected;
        /// <summary>
        /// The control every method works on. It is null until setDataGrid runs, so setDataGrid
        /// must come before any other call, including getSelectedRow.
        /// </summary>
        private DataGridView grid;
        
        /// <summary>
        /// The kind string last given to setDataGrid. The resize, mouse-up, getChild and EndEdit
        /// dispatches all branch on it. Until setDataGrid stores a known kind, none of their cases
        /// match and getChild returns null.
        /// </summary>
        private String gridKind;
        /// <summary>
        /// Number of step rows loaded for a stored template in the curves params grid. The
        /// new-template path leaves it unchanged.
        /// </summary>
        internal int gridRows;
        /// <summary>
        /// The combo box editing control the grid is showing, captured in
        /// grid_EditingControlShowing. Its Name is set to the name of its DataTable.
        /// comboGridProductTemplate uses that name to tell couple, sampling rate and trigger
        /// choices apart, and sets this field back to null once it has stored a value.
        /// </summary>
        internal ComboBox gridCombo;
        private CheckBox checkBox;
        /// <summary>
        /// The cell that was current when the combo editor opened. Its RowIndex picks the step
        /// template or DataTable row that a combo choice is written to, even if the grid's current
        /// cell moves afterwards.
        /// </summary>
        private DataGridViewCell currentCell;
        /// <summary>
        /// How many blank step rows the curves params fill creates for a new template (refSelected
        /// -1). The rows are numbered from 1, so washNumber 3 gives wash numbers 1, 2 and 3. With
        /// 0, no rows are made.
        /// </summary>
        internal short washNumber;

        /// <summary>
        /// Set when the include check column changes, by grid_CurrentCellDirtyStateChanged or
        /// gridInclude_CellContentClick. grid_CellValueChanged clears it before acting, so value
        /// changes made while it is false do not start a database update. One such change is the
        /// reset of the check that grid_CellValueChanged makes itself.
        /// </summary>
        private bool dirty;

        internal Color[] transparentColor = { Color.FromArgb(0, 255, 255, 255)};

        /// <summary>
        /// Each row takes the colour at its own row index. Row 0 gets the first entry, row 5 the
        /// sixth, and so on, so a curve keeps its colour only while its row keeps the same
        /// position. The list has 100 entries; the curve grids start it again at row 100.
        /// </summary>
        internal Color[] plotColors = {
                                          Color.FromArgb(223,103,100),
                                          Color.FromArgb(156,54,103),
                                          Color.FromArgb(60,41,108),
                                          Color.FromArgb(22,232,162),
                                          Color.FromArgb(86,165,84),
                                          Color.FromArgb(241,60,224),
                                          Color.FromArgb(94,94,149),
                                          Color.FromArgb(48,195,254),
                                          Color.FromArgb(13,197,143),
                                          Color.FromArgb(46,205,122),
                                          Color.FromArgb(228,212,11),
                                          Color.FromArgb(69,132,138),
                                          Color.FromArgb(165,32,81),
                                          Color.FromArgb(26,145,26),
                                          Color.FromArgb(103,31,185),
                                          Color.FromArgb(200,3,161),
                                          Color.FromArgb(204,220,75),
                                          Color.FromArgb(154,33,243),
                                          Color.FromArgb(244,174,163),
                                          Color.FromArgb(101,142,112),
                                          Color.FromArgb(214,13,91),
                                          Color.FromArgb(240,48,20),
                                          Color.FromArgb(151,17,32),
                                          Color.FromArgb(201,76,28),
                                          Color.FromArgb(142,68,203),
                                          Color.FromArgb(122,199,164),
                                          Color.FromArgb(68,68,193),
                                          Color.FromArgb(236,97,240),
                                          Color.FromArgb(47,74,178),
                                          Color.FromArgb(22,79,212),
                                          Color.FromArgb(230,64,144),
                                          Color.FromArgb(224,66,132),
                                          Color.FromArgb(190,117,237),
                                          Color.FromArgb(165,48,241),
                                          Color.FromArgb(128,3,143),
                                          Color.FromArgb(47,11,220),
                                          Color.FromArgb(41,122,230),
                                          Color.FromArgb(252,32,74),
                                          Color.FromArgb(173,232,171),
                                          Color.FromArgb(106,193,229),
                                          Color.FromArgb(97,128,192),
                                          Color.FromArgb(74,226,12),
                                          Color.FromArgb(138,173,1),
                                          Color.FromArgb(71,186,82),
                                          Color.FromArgb(182,158,19),
                                          Color.FromArgb(206,108,93),
                                          Color.FromArgb(96,0,62),
                                          Color.FromArgb(212,237,212),
                                          Color.FromArgb(237,231,31),
                                          Color.FromArgb(69,50,89),
                                          Color.FromArgb(215,84,178),
                                          Color.FromArgb(8,67,175),
                                          Color.FromArgb(48,53,32),
                                          Color.FromArgb(131,163,92),
                                          Color.FromArgb(219,224,190),
                                          Color.FromArgb(148,71,128),
                                          Color.FromArgb(54,221,124),
                                          Color.FromArgb(77,10,193),
                                          Color.FromArgb(166,139,145),
                                          Color.FromArgb(135,92,249),
                                          Color.FromArgb(235,68,123),
                                          Color.FromArgb(165,110,102),
                                          Color.FromArgb(158,174,90),
                                          Color.FromArgb(99,158,54),
                                          Color.FromArgb(61,219,91),
                                          Color.FromArgb(225,248,13),
                                          Color.FromArgb(22,89,160),
                                          Color.FromArgb(157,15,83),
                                          Color.FromArgb(219,137,74),
                                          Color.FromArgb(239,96,182),
                                          Color.FromArgb(29,68,216),
                                          Color.FromArgb(37,151,94),
                                          Color.FromArgb(224,51,113),
                                          Color.FromArgb(224,151,113),
                                          Color.FromArgb(87,244,152),
                                          Color.FromArgb(38,210,63),
                                          Color.FromArgb(70,16,45),
                                          Color.FromArgb(102,195,146),
                                          Color.FromArgb(132,212,2),
                                          Color.FromArgb(89,77,53),
                                          Color.FromArgb(40,202,227),
                                          Color.FromArgb(28,173,77),
                                          Color.FromArgb(28, 173, 77),
                                          Color.FromArgb(162,69,89),
                                          Color.FromArgb(92,23,68),
                                          Color.FromArgb(252,1,197),
                                          Color.FromArgb(154,189,99),
                                          Color.FromArgb(8,119,60),
                                          Color.FromArgb(19,149,121),
                                          Color.FromArgb(28,137,155),
                                          Color.FromArgb(36,151,110),
                                          Color.FromArgb(214,203,73),
                                          Color.FromArgb(40,183,103),
                                          Color.FromArgb(40,183,103),
                                          Color.FromArgb(74,58,70),
                                          Color.FromArgb(74,130,140),
                                          Color.FromArgb(229,233,247),
                                          Color.FromArgb(231,104,194),
                                          Color.FromArgb(204,133,23),
                                          Color.FromArgb(157,80,212)
                                      };

        /// <summary>
        /// Stores the parent and resets the selection state to its sentinels. No grid is attached
        /// and no handler is wired until setDataGrid runs.
        /// </summary>
        public dataGrid(ParentForm parentcaller)
        {
            parent = parentcaller;

            refSelected = -1;
            stepSelected = -1;
            washNumber = 0;
            gridRows = 0;
            gridKind = "";
            dirty = false;
        }
        /// <summary>
        /// Returns the index of the last entry in the grid's SelectedRows collection, or -1 when no
        /// row is selected. The loop visits every selected row but keeps only the value from its
        /// final pass. With SelectedRows holding rows 4 and 2 in that order, the result is 2.
        /// </summary>
        public int getSelectedRow()
        {
            int sel = -1;
            int rows = grid.Rows.GetRowCount(DataGridViewElementStates.Selected);
            
            if (rows > 0)
            {
                for (int i = 0; i < rows; i++)
                {
                    sel = grid.SelectedRows[i].Index;
                }
            }
            return (sel);
        }
        /// <summary>
        /// Attaches the grid and fills it for the given kind. Each case detaches the handlers it
        /// uses before the fill and attaches them after it. That way the fill's own writes do not
        /// run those handlers, and calling setDataGrid again on the same grid leaves each handler
        /// subscribed once. An unknown kind still stores the grid and the resize handler, but it
        /// keeps the previous gridKind and fills nothing.
        /// </summary>
        public void setDataGrid(String kind, DataGridView gridtofill)
        {
            grid = gridtofill;
            // Removing before adding keeps a single resize subscription when the same grid is set
            // up more than once. In C#, removing a handler that was never added does nothing.
            grid.ClientSizeChanged -= GridGenData_ClientSizeChanged;
            grid.ClientSizeChanged += GridGenData_ClientSizeChanged;
            switch (kind)
            {
                case "process run":
                    gridKind = kind;
                    grid.MouseUp -= GridGenData_MouseUp;
                    fillProcessRunGrid();
                    grid.MouseUp += GridGenData_MouseUp;
                    break;
                // Fills the same template list as process run, but getChild and the mouse-up
                // handler pair this kind with ProcessForm instead of the template editor.
                case "process online":
                    gridKind = kind;
                    grid.MouseUp -= GridGenData_MouseUp;
                    fillProcessRunGrid();
                    grid.MouseUp += GridGenData_MouseUp;
                    break;
                case "processes summary":

                    gridKind = kind;
                    grid.MouseUp -= GridGenData_MouseUp;
                    fillGridSummaryProcesses();
                    grid.MouseUp += GridGenData_MouseUp;
                    break;
                case "processes param summary":

                    gridKind = kind;
                    grid.MouseUp -= GridGenData_MouseUp;
                    // The summary grid uses gridStd_CellContentClick (its Std check column is index
                    // 11). The run grid uses grid_CellContentClick (its next-step column is index
                    // 10).
                    grid.CellEndEdit -= grid_CellEndEdit;
                    grid.CellContentClick -= gridStd_CellContentClick;
                    fillGridProcessParamSummary();
                    grid.MouseUp += GridGenData_MouseUp;
                    grid.CellEndEdit += grid_CellEndEdit;
                    grid.CellContentClick += gridStd_CellContentClick;
                    break;
                // The run grid also needs the editing-control hook. Its couple column is a combo
                // whose choice rewrites the row's couple and its theoretical values through
                // comboGridProcessForm, and its next-step check column is handled by
                // grid_CellContentClick.
                case "processes param run":

                    gridKind = kind;
                    grid.MouseUp -= GridGenData_MouseUp;
                    grid.EditingControlShowing -= grid_EditingControlShowing;
                    grid.CellEndEdit -= grid_CellEndEdit;
                    grid.CellContentClick -= grid_CellContentClick;

                    fillGridProcessParamRun();
                    grid.MouseUp += GridGenData_MouseUp;
                    grid.EditingControlShowing += grid_EditingControlShowing;
                    grid.CellEndEdit += grid_CellEndEdit;
                    grid.CellContentClick += grid_CellContentClick;
                    break;
                case "processes curves":
                    gridKind = kind;
                    // These handlers stay off during the fill. That way setCheckState writing
                    // column 14 does not reach grid_CellValueChanged or the database.
                    grid.MouseUp -= GridGenData_MouseUp;
                    grid.CurrentCellDirtyStateChanged -= grid_CurrentCellDirtyStateChanged;
                    grid.CellValueChanged -= grid_CellValueChanged;
                    grid.CellContentClick -= gridInclude_CellContentClick;
                    fillCurvesFromTemplateSelected();
                    grid.MouseUp += GridGenData_MouseUp;
                    grid.CellValueChanged += grid_CellValueChanged;
                    grid.CurrentCellDirtyStateChanged += grid_CurrentCellDirtyStateChanged;
                    grid.CellContentClick += gridInclude_CellContentClick;
                    break;
                // The combo hooks write couple, sampling period and trigger choices into the
                // shared step template list. Committing on the dirty state makes a combo choice
                // take effect at once rather than when the cell loses focus.
                case "curves params":
                    gridKind = kind;
                    grid.MouseUp -= GridGenData_MouseUp;
                    grid.EditingControlShowing -= grid_EditingControlShowing;
                    grid.CellEndEdit -= grid_CellEndEdit;
                    grid.CurrentCellDirtyStateChanged -= grid_CurrentCellDirtyStateChanged;
                    fillCurvesParameters();
                    grid.MouseUp += GridGenData_MouseUp;
                    grid.EditingControlShowing += grid_EditingControlShowing;
                    grid.CellEndEdit += grid_CellEndEdit;
                    grid.CurrentCellDirtyStateChanged += grid_CurrentCellDirtyStateChanged;
                    break;
                case "users administration":
                    gridKind = kind;
                    grid.MouseUp -= GridGenData_MouseUp;
                    fillUserGrid();
                    grid.MouseUp += GridGenData_MouseUp;
                    break;
                case "couples administration":
                    gridKind = kind;
                    grid.MouseUp -= GridGenData_MouseUp;
                    fillCouplesGrid();
                    grid.MouseUp += GridGenData_MouseUp;
                    break;

                // No mouse-up handler is attached here, so clicks matter only on the Std column
                // through gridStd_CellContentClick. The grid starts empty; its rows are added
                // later by fillMultiselectionGridDataTable.
                case "curves multiselection":

                    gridKind = kind;
                    grid.CellEndEdit -= grid_CellEndEdit;
                    grid.CellContentClick -= gridStd_CellContentClick;
                    fillCurvesMultiselection();
                    grid.CellEndEdit += grid_CellEndEdit;
                    grid.CellContentClick += gridStd_CellContentClick;
                    break;
            }
        }
         /// <summary>
         /// Builds the table shape getCouplesAlmeniaADM fills: Ref, couple and QCR id. The styling
         /// below looks columns up by these names.
         /// </summary>
         private void fillCouplesGrid()
        {
            DataTable dtbl = new DataTable("UserList");
            try
            {
                // Declare DataColumn and DataRow variables.
                DataColumn dtc;

                // Create new DataColumn, set DataType, 
                // ColumnName and add to DataTable.    
                dtc = new DataColumn("Ref", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                // Create second column.
                dtc = new DataColumn(Properties.Resources.ColumnCouple, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                // Create third column. 
                dtc = new DataColumn(Properties.Resources.ColumnQCR, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                // The mouse-up couples case reads cells 1 and 2 by position, so the column order
                // Ref, couple, QCR built above must stay. The table returned by
                // getCouplesAlmeniaADM is the one bound to the grid.
                dtbl = parent.getDataBase.getCouplesAlmeniaADM(dtbl);

                grid.DataSource = dtbl;

                styleCouplesGrid();
            }
            catch (Exception e)
            {
                // Any failure, whether in the query or in styling, is shown as full exception
                // text. When the query fails the grid keeps its previous source; when only styling
                // fails the new rows are shown unstyled.
                MessageBox.Show(e.ToString());
            }

        }
        /// <summary>
        /// Shows the couple and QCR columns side by side, read-only, at half the grid width each; a
        /// 600-pixel grid gives both 300. The loop hides every column but the last, and the named
        /// settings that follow decide what is shown. Rerun on no resize, so the widths are those
        /// of the fill.
        /// </summary>
        private void styleCouplesGrid()
        {
            for (int i = 0; i < this.grid.ColumnCount-1; i++)
                    this.grid.Columns[i].Visible = false;

            this.grid.Columns["Ref"].Visible = false;
            this.grid.Columns["Ref"].HeaderText = "Ref";
            this.grid.Columns["Ref"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            this.grid.Columns[Properties.Resources.ColumnCouple].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnCouple].HeaderText = Properties.Resources.CouplesQCRModel;
            this.grid.Columns[Properties.Resources.ColumnCouple].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnCouple].DisplayIndex = 0;
            this.grid.Columns[Properties.Resources.ColumnCouple].Width = (int)(grid.Width * 0.5);
            this.grid.Columns[Properties.Resources.ColumnCouple].ReadOnly = true;

            this.grid.Columns[Properties.Resources.ColumnQCR].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnQCR].HeaderText = Properties.Resources.CouplesQCRId;
            this.grid.Columns[Properties.Resources.ColumnQCR].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnQCR].DisplayIndex = 1;
            this.grid.Columns[Properties.Resources.ColumnQCR].Width = (int)(grid.Width * 0.5);
            this.grid.Columns[Properties.Resources.ColumnQCR].ReadOnly = true;
        }
        /// <summary>
        /// Loads the user list, binds it, and before styling tells the user administration form the
        /// current selection and the row count. That form must already be open among the MDI
        /// children. Otherwise getChild returns null, setting userSelected throws, and the catch
        /// reports it with the list left unstyled.
        /// </summary>
        private void fillUserGrid()
        {
            DataTable dtbl = new DataTable("UserList");
            try
            {
                // Declare DataColumn and DataRow variables.
                DataColumn dtc;

                // Create new DataColumn, set DataType, 
                // ColumnName and add to DataTable.    
                dtc = new DataColumn("Ref", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                // Create second column.
                dtc = new DataColumn(Properties.Resources.ColumnUser, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                // Create third column. 
                dtc = new DataColumn(Properties.Resources.ColumnPass, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                // Create fourth column. 
                dtc = new DataColumn(Properties.Resources.ColumnAdm, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

              
                dtbl = parent.getDataBase.getUsers(dtbl);
                grid.DataSource = dtbl;
                
                // refSelected is whatever row was last picked here, so it is -1 on the first fill.
                frmUserAdm child = (frmUserAdm)this.getChild();
                child.userSelected = refSelected;
                child.nUsers = dtbl.Rows.Count;

                styleGridUsers();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Shows user, password and admin columns at 37, 37 and 25 percent of the grid width, all
        /// read-only; a 1000-pixel grid gives 370, 370 and 250. The mouse-up users case reads these
        /// columns by position 1 to 3, so their order in fillUserGrid must not change. The loop
        /// also clears any column selection.
        /// </summary>
        private void styleGridUsers()
        {
            for (int i = 0; i < this.grid.ColumnCount - 1; i++)
            {
                this.grid.Columns[i].Visible = false;
                this.grid.Columns[i].Selected = false;
            }
            this.grid.Columns["Ref"].Visible = false;
            this.grid.Columns["Ref"].HeaderText = "Ref";
            this.grid.Columns["Ref"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            this.grid.Columns[Properties.Resources.ColumnUser].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnUser].HeaderText = Properties.Resources.ColumnUser;
            this.grid.Columns[Properties.Resources.ColumnUser].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnUser].DisplayIndex = 0;
            this.grid.Columns[Properties.Resources.ColumnUser].Width = (int)(grid.Width * 0.37);
            this.grid.Columns[Properties.Resources.ColumnUser].ReadOnly = true;


            this.grid.Columns[Properties.Resources.ColumnPass].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnPass].HeaderText = Properties.Resources.ColumnPass;
            this.grid.Columns[Properties.Resources.ColumnPass].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnPass].DisplayIndex = 1;
            this.grid.Columns[Properties.Resources.ColumnPass].Width = (int)(grid.Width * 0.37);
            this.grid.Columns[Properties.Resources.ColumnPass].ReadOnly = true;


            this.grid.Columns[Properties.Resources.ColumnAdm].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnAdm].HeaderText = Properties.Resources.ColumnAdm;
            this.grid.Columns[Properties.Resources.ColumnAdm].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnAdm].DisplayIndex = 2;
            this.grid.Columns[Properties.Resources.ColumnAdm].Width = (int)(grid.Width * 0.25);
            this.grid.Columns[Properties.Resources.ColumnAdm].ReadOnly = true;
        }

        /// <summary>
        /// Builds the nine-column process list: key, product, batch, washings, user, start text and
        /// end text, then start and end timestamps. The mouse-up summary case reads cells 0 to 3, 5
        /// and 6 by position, so this order is fixed. styleGridSummaryProcesses finds the key
        /// column as "Ref", so ColumnProcessRef must resolve to that name for the style to apply.
        /// </summary>
        private void fillGridSummaryProcesses()
        {
            DataTable dtbl = new DataTable("Processes");
            try
            {
                // Declare DataColumn and DataRow variables.
                DataColumn dtc;

                // Create new DataColumn, set DataType, 
                // ColumnName and add to DataTable.    
                dtc = new DataColumn(Properties.Resources.ColumnProcessRef, Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                // Create second column.
                dtc = new DataColumn(Properties.Resources.ColumnProduct, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                // Create third column. 
                dtc = new DataColumn(Properties.Resources.ColumnBatch, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                // Create  fourth column. 
                dtc = new DataColumn(Properties.Resources.ColumnWashings, Type.GetType("System.Int16"));
                dtbl.Columns.Add(dtc);

                // Create fifth column. 
                dtc = new DataColumn(Properties.Resources.ColumnUser, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnIni, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnEnd, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("dataIniTimeStamp", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("dataFinalTimeStamp", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtbl = parent.getDataBase.getProcessesV1(dtbl);

                grid.DataSource = dtbl;

                styleGridSummaryProcesses();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }

        }

        

        /// <summary>
        /// The visible columns take 16, 24, 10, 14, 18 and 18 percent, which adds up to the full
        /// width. An 800-pixel grid gives 128, 192, 80, 112, 144 and 144. This style runs again on
        /// every client-size change of a processes summary grid, so the widths follow the grid.
        /// </summary>
        private void styleGridSummaryProcesses()
        {

            for (int i = 0; i < this.grid.ColumnCount - 1; i++)
                this.grid.Columns[i].Visible = false;

            this.grid.Columns["Ref"].Visible = false;
            this.grid.Columns["Ref"].HeaderText = "Ref";
            this.grid.Columns["Ref"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            this.grid.Columns[Properties.Resources.ColumnProduct].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnProduct].HeaderText = Properties.Resources.ColumnProduct;
            this.grid.Columns[Properties.Resources.ColumnProduct].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnProduct].DisplayIndex = 0;
            this.grid.Columns[Properties.Resources.ColumnProduct].Width = (int)(grid.Width * 0.16);
            this.grid.Columns[Properties.Resources.ColumnProduct].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnProduct].SortMode = DataGridViewColumnSortMode.Automatic;


            this.grid.Columns[Properties.Resources.ColumnBatch].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnBatch].HeaderText = Properties.Resources.ColumnBatch;
            this.grid.Columns[Properties.Resources.ColumnBatch].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnBatch].DisplayIndex = 1;
            this.grid.Columns[Properties.Resources.ColumnBatch].Width = (int)(grid.Width * 0.24);
            this.grid.Columns[Properties.Resources.ColumnBatch].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnBatch].SortMode = DataGridViewColumnSortMode.Automatic;


            this.grid.Columns[Properties.Resources.ColumnWashings].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnWashings].HeaderText = Properties.Resources.ColumnWashings;
            this.grid.Columns[Properties.Resources.ColumnWashings].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnWashings].DisplayIndex = 2;
            this.grid.Columns[Properties.Resources.ColumnWashings].Width = (int)(grid.Width * 0.1);
            this.grid.Columns[Properties.Resources.ColumnWashings].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnWashings].SortMode = DataGridViewColumnSortMode.Automatic;


            this.grid.Columns[Properties.Resources.ColumnUser].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnUser].HeaderText = Properties.Resources.ColumnUser;
            this.grid.Columns[Properties.Resources.ColumnUser].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnUser].DisplayIndex = 3;
            this.grid.Columns[Properties.Resources.ColumnUser].Width = (int)(grid.Width * 0.14);
            this.grid.Columns[Properties.Resources.ColumnUser].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnUser].SortMode = DataGridViewColumnSortMode.Automatic;

            this.grid.Columns[Properties.Resources.ColumnIni].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnIni].HeaderText = Properties.Resources.ColumnIni;
            this.grid.Columns[Properties.Resources.ColumnIni].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnIni].DisplayIndex = 4;
            this.grid.Columns[Properties.Resources.ColumnIni].Width = (int)(grid.Width * 0.18);
            // Programmatic sort mode: a header click on the start or end text column does not
            // reorder the rows by itself, so any sorting on these columns has to be done in code.
            this.grid.Columns[Properties.Resources.ColumnIni].SortMode = DataGridViewColumnSortMode.Programmatic;
            this.grid.Columns[Properties.Resources.ColumnIni].ReadOnly = true;

            this.grid.Columns[Properties.Resources.ColumnEnd].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnEnd].HeaderText = Properties.Resources.ColumnEnd;
            this.grid.Columns[Properties.Resources.ColumnEnd].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnEnd].DisplayIndex = 5;
            this.grid.Columns[Properties.Resources.ColumnEnd].Width = (int)(grid.Width * 0.18);
            this.grid.Columns[Properties.Resources.ColumnEnd].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnEnd].SortMode = DataGridViewColumnSortMode.Programmatic;
            
            // Hidden numeric copies of the start and end times. Their sort mode is Automatic, so
            // they can be ordered by value.
            this.grid.Columns["dataIniTimeStamp"].Visible = false;
            this.grid.Columns["dataIniTimeStamp"].HeaderText ="dataIniTimeStamp";
            this.grid.Columns["dataIniTimeStamp"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns["dataIniTimeStamp"].SortMode = DataGridViewColumnSortMode.Automatic;

            this.grid.Columns["dataFinalTimeStamp"].Visible = false;
            this.grid.Columns["dataFinalTimeStamp"].HeaderText = "dataFinalTimeStamp";
            this.grid.Columns["dataFinalTimeStamp"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns["dataFinalTimeStamp"].SortMode = DataGridViewColumnSortMode.Automatic;

        }
        /// <summary>
        /// Binds an empty eleven-column table; fillMultiselectionGridDataTable later writes rows
        /// into it by position. Positions: 0 Ref, 1 ProcessRef, 2 description, 3 date, 4 t50, 5 P,
        /// 6 tf, 7 Std, 8 plot colour, 9 R, 10 t99. gridStd_CellContentClick relies on Std being at
        /// index 7. There is no try block here, so an exception goes to the caller.
        /// </summary>
        private void fillCurvesMultiselection()
        {
            DataTable dtbl = new DataTable("</xsl:template>");
            // Declare DataColumn and DataRow variables.
            DataColumn dtc;

            dtc = new DataColumn("Ref", Type.GetType("System.Int32"));
            dtbl.Columns.Add(dtc);

            dtc = new DataColumn("ProcessRef", Type.GetType("System.Int32"));
            dtbl.Columns.Add(dtc);

            dtc = new DataColumn(Properties.Resources.ColumnCurveDescription, Type.GetType("System.String"));
            dtbl.Columns.Add(dtc);

            dtc = new DataColumn(Properties.Resources.ColumnDate, Type.GetType("System.String"));
            dtbl.Columns.Add(dtc);

            dtc = new DataColumn(Properties.Resources.Columnt50, Type.GetType("System.Single"));
            dtbl.Columns.Add(dtc);

            dtc = new DataColumn(Properties.Resources.ColumnP, Type.GetType("System.Single"));
            dtbl.Columns.Add(dtc);

            dtc = new DataColumn(Properties.Resources.Columntf, Type.GetType("System.Int32"));
            dtbl.Columns.Add(dtc);

            dtc = new DataColumn("Std", Type.GetType("System.Boolean"));
            dtbl.Columns.Add(dtc);

            dtc = new DataColumn(Properties.Resources.ColumnPlotColor, Type.GetType("System.String"));
            dtbl.Columns.Add(dtc);

            dtc = new DataColumn(Properties.Resources.ColumnR, Type.GetType("System.Single"));
            dtbl.Columns.Add(dtc);

            dtc = new DataColumn(Properties.Resources.Columnt99, Type.GetType("System.Int32"));
            dtbl.Columns.Add(dtc);

            this.grid.DataSource = dtbl;

            this.styleCurvesMultiselection();

            // On the empty table just bound the loop has no rows to paint; the call has an effect
            // only once rows exist.
            this.addColorColumnAtCurveMultiselection();
        }
        /// <summary>
        /// Appends one row for each step curve of each process in the form's selection list, then
        /// repaints the colour cells. Rows go into gridDataTable, but the colouring reads the
        /// grid's own DataSource, so the two must be the same table for the new rows to be
        /// coloured. Appending leaves earlier rows at their indexes and so keeps their colours. An
        /// empty selection list adds nothing and skips the repaint.
        /// </summary>
        internal void fillMultiselectionGridDataTable(frmCurveMultiSelection form, DataTable gridDataTable)
        {
            if (form.getSelectionList.Count > 0)
            {
                DataRow row;
                foreach (ProcessParameters parameter in form.getSelectionList)
                {
                    foreach (StepCurveData curveData in parameter.getStepCurveData)
                    {
                        // Columns are written by position, so this block and the column order
                        // built in fillCurvesMultiselection must change together.
                        row = gridDataTable.NewRow();
                        row[0] = curveData.getSetStepId;
                        row[1] = parameter.getSetIdAlmeNiaProcess;
                        row[2] = parameter.getProcessTemplate.productName + ", " + parameter.getSetBatchName + ", " + curveData.getSetWashName;
                        row[3] = parent.getDataBase.timeStampToDateTime(parameter.getSetIniProcess);
                        // Values are rounded for display: t50 12.345 becomes 12.3 and P 0.4567
                        // becomes 0.46. Below, tf is scaled by 0.1, so 150 becomes 15. R of
                        // 0.98765 becomes 0.9877, and a NaN regression is shown as 0.
                        row[4] = Math.Round(curveData.getSett50, 1);
                        row[5] = Math.Round(curveData.getSetP, 2);
                        row[6] = (curveData.getSettf * 0.1);
                        // Every newly added curve starts included. Column 8, the plot colour, is
                        // never written: the colour is shown as the cell's back colour, not as its
                        // value.
                        row[7] = true;
                        row[9] = float.IsNaN(curveData.getSetRegression) ? 0 : Math.Round(curveData.getSetRegression, 4);
                        row[10] = curveData.getSetT99;
                        gridDataTable.Rows.Add(row);
                    }
                }
                this.addColorColumnAtCurveMultiselection();
            }
        }
        /// <summary>
        /// The description takes 62.5 percent of the width and the five numeric columns 7 to 7.5
        /// percent each. On an 800-pixel grid that is 500 for the description and 60 or 56 for the
        /// others. Only Std is editable, and no configured column can be sorted, which keeps grid
        /// row i on table row i for the colouring. The date column stays in the table but is
        /// hidden.
        /// </summary>
        private void styleCurvesMultiselection()
        {

            for (int i = 0; i < this.grid.ColumnCount - 1; i++)
                this.grid.Columns[i].Visible = false;

            this.grid.Columns["Ref"].Visible = false;
            this.grid.Columns["Ref"].HeaderText = "Ref";
            this.grid.Columns["Ref"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            this.grid.Columns["ProcessRef"].Visible = false;
            this.grid.Columns["ProcessRef"].HeaderText = "ProcessRef";
            this.grid.Columns["ProcessRef"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            this.grid.Columns[Properties.Resources.ColumnCurveDescription].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnCurveDescription].HeaderText = Properties.Resources.ColumnCurveDescription;
            this.grid.Columns[Properties.Resources.ColumnCurveDescription].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnCurveDescription].DisplayIndex = 0;
            this.grid.Columns[Properties.Resources.ColumnCurveDescription].Width = (int)(grid.Width * 0.625);
            this.grid.Columns[Properties.Resources.ColumnCurveDescription].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnCurveDescription].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.ColumnDate].Visible = false;
            this.grid.Columns[Properties.Resources.ColumnDate].HeaderText = Properties.Resources.ColumnDate;
            this.grid.Columns[Properties.Resources.ColumnDate].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnDate].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnDate].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.Columnt50].Visible = true;
            this.grid.Columns[Properties.Resources.Columnt50].HeaderText = Properties.Resources.Columnt50;
            this.grid.Columns[Properties.Resources.Columnt50].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.Columnt50].DisplayIndex = 1;
            this.grid.Columns[Properties.Resources.Columnt50].Width = (int)(grid.Width * 0.075);
            this.grid.Columns[Properties.Resources.Columnt50].ReadOnly = true;
            this.grid.Columns[Properties.Resources.Columnt50].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.ColumnP].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnP].HeaderText = Properties.Resources.ColumnP;
            this.grid.Columns[Properties.Resources.ColumnP].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnP].DisplayIndex = 2;
            this.grid.Columns[Properties.Resources.ColumnP].Width = (int)(grid.Width * 0.075);
            this.grid.Columns[Properties.Resources.ColumnP].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnP].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.Columntf].Visible = true;
            this.grid.Columns[Properties.Resources.Columntf].HeaderText = Properties.Resources.Columntf;
            this.grid.Columns[Properties.Resources.Columntf].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.Columntf].DisplayIndex = 3;
            this.grid.Columns[Properties.Resources.Columntf].Width = (int)(grid.Width * 0.075);
            this.grid.Columns[Properties.Resources.Columntf].ReadOnly = true;
            this.grid.Columns[Properties.Resources.Columntf].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.Columnt99].Visible = true;
            this.grid.Columns[Properties.Resources.Columnt99].HeaderText = Properties.Resources.Columnt99;
            this.grid.Columns[Properties.Resources.Columnt99].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.Columnt99].DisplayIndex = 4;
            this.grid.Columns[Properties.Resources.Columnt99].Width = (int)(grid.Width * 0.07);
            this.grid.Columns[Properties.Resources.Columnt99].ReadOnly = true;
            this.grid.Columns[Properties.Resources.Columnt99].SortMode = DataGridViewColumnSortMode.NotSortable;


            this.grid.Columns[Properties.Resources.ColumnR].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnR].HeaderText = Properties.Resources.ColumnR + "²";
            this.grid.Columns[Properties.Resources.ColumnR].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnR].DisplayIndex = 5;
            this.grid.Columns[Properties.Resources.ColumnR].Width = (int)(grid.Width * 0.075);
            this.grid.Columns[Properties.Resources.ColumnR].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnR].SortMode = DataGridViewColumnSortMode.NotSortable;


            this.grid.Columns[Properties.Resources.ColumnPlotColor].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnPlotColor].HeaderText = Properties.Resources.ColumnPlotColor;
            this.grid.Columns[Properties.Resources.ColumnPlotColor].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnPlotColor].DisplayIndex = 7;
            // Half a percent of the width, but never less than the column's MinimumWidth. An
            // 800-pixel grid gives 4, which the default minimum of 5 raises to 5.
            this.grid.Columns[Properties.Resources.ColumnPlotColor].Width = Math.Max((int)(grid.Width * 0.005), this.grid.Columns[Properties.Resources.ColumnPlotColor].MinimumWidth);
            this.grid.Columns[Properties.Resources.ColumnPlotColor].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnPlotColor].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns["Std"].Visible = true;
            this.grid.Columns["Std"].HeaderText = Properties.Resources.ColumnGrid;
            this.grid.Columns["Std"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns["Std"].DisplayIndex = 6;
            this.grid.Columns["Std"].ReadOnly = false;
            this.grid.Columns["Std"].Width = (int)(grid.Width * 0.075);
        }
        /// <summary>
        /// Paints the plot-colour cell of each included row with plotColors[row index], the list
        /// starting again after its 100 entries. Excluded rows fall back to the control colour.
        /// Table row i and grid row i must refer to the same record, so the grid must not be sorted.
        /// </summary>
        internal void addColorColumnAtCurveMultiselection()
        {
            DataTable table = (DataTable)this.grid.DataSource;

            for (int i = 0; i < table.Rows.Count; i++)
            {
                // Boolean.Parse needs the text "True" or "False". A DBNull Std gives an empty
                // string and a FormatException, so every row must carry a value; in the
                // multiselection grid new rows are always given true.
                if (Boolean.Parse(table.Rows[i]["Std"].ToString()))
                {
                    // Worked case: row 103 with Std set takes plotColors[3], the same colour as
                    // row 3.
                    this.grid.Rows[i].Cells[Properties.Resources.ColumnPlotColor].Style.BackColor = plotColors[i % plotColors.Length];
                }
                else
                    this.grid.Rows[i].Cells[Properties.Resources.ColumnPlotColor].Style.BackColor = Control.DefaultBackColor;
            }
        }
        /// <summary>
        /// Loads the stored curves of one step of the current template for one couple. It lays out
        /// fourteen bound columns (indexes 0 to 13), then appends an unbound include check column
        /// at index 14 and a colour column at index 15. The order of the three calls after styling
        /// matters: the check column must exist before setCheckState copies Std into it. Colour
        /// painting and grid_CellValueChanged both read the check at index 14 and the colour at
        /// index 15. Std sits at bound index 2, which grid_CellValueChanged writes back.
        /// </summary>
        private void fillCurvesFromTemplateSelected()
        {
            DataTable dtbl = new DataTable("CurvesTemplate");
            try
            {
                // Declare DataColumn and DataRow variables.
                DataColumn dtc;

                dtc = new DataColumn("Ref", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("ProcessRef", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("Std", Type.GetType("System.Boolean"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnDateBatch, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnDate, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.Columnt50, Type.GetType("System.Single"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnP, Type.GetType("System.Single"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.Columntf, Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("Freez", Type.GetType("System.Boolean"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("StepTempId", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("Vini", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("Vfinal", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnR, Type.GetType("System.Single"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.Columnt99, Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                // The curve selection window must be open. Its stepNumber and coupleRef narrow
                // the query.
                frmSelectCurve child = (frmSelectCurve)this.getChild();

                // The template id comes from the shared parameters, so a template must already be
                // selected there before this grid is filled.
                dtbl = parent.getDataBase.getCurvesFromSelectedTemplate(parent.getParameters.getProcessTemplate.templateId,
                                                                    child.stepNumber,
                                                                    child.coupleRef, dtbl);
               
                this.grid.DataSource = dtbl;

                this.styleCurvesFromTemplateSelected();

                // The argument is the check column's display position. Its index is 14 because it
                // is appended after the fourteen bound columns.
                this.addCheckBoxColumn(7);

                this.setCheckState();

                // Painting reads the check cells filled by setCheckState, so it must come after
                // that call.
                this.addColorColumn();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }

        }
        /// <summary>
        /// Shows batch date and date at 20 percent each, and t50, P, tf, t99 and R at 10 percent
        /// each, all read-only and unsortable. Everything else stays hidden, including the bound
        /// Std flag that the check column mirrors. Sorting is off because setCheckState and the
        /// colouring match grid row i to table row i. This style runs before the unbound columns
        /// are added, so its hiding loop never touches them.
        /// </summary>
        private void styleCurvesFromTemplateSelected()
        {

            for (int i = 0; i < grid.ColumnCount - 1; i++)
                grid.Columns[i].Visible = false;

            grid.Columns["Ref"].Visible = false;
            grid.Columns["Ref"].HeaderText = "Ref";
            grid.Columns["Ref"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            grid.Columns["ProcessRef"].Visible = false;
            grid.Columns["ProcessRef"].HeaderText = "ProcessRef";
            grid.Columns["ProcessRef"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            grid.Columns["Std"].Visible = false;
            grid.Columns["Std"].HeaderText = "Std";
            grid.Columns["Std"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            grid.Columns[Properties.Resources.ColumnDateBatch].Visible = true;
            grid.Columns[Properties.Resources.ColumnDateBatch].HeaderText = Properties.Resources.ColumnDateBatch;
            grid.Columns[Properties.Resources.ColumnDateBatch].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grid.Columns[Properties.Resources.ColumnDateBatch].DisplayIndex = 0;
            grid.Columns[Properties.Resources.ColumnDateBatch].Width = (int)(grid.Width * 0.2);
            grid.Columns[Properties.Resources.ColumnDateBatch].ReadOnly = true;
            grid.Columns[Properties.Resources.ColumnDateBatch].SortMode = DataGridViewColumnSortMode.NotSortable;

            grid.Columns[Properties.Resources.ColumnDate].Visible = true;
            grid.Columns[Properties.Resources.ColumnDate].HeaderText = Properties.Resources.ColumnDate;
            grid.Columns[Properties.Resources.ColumnDate].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grid.Columns[Properties.Resources.ColumnDate].DisplayIndex = 1;
            grid.Columns[Properties.Resources.ColumnDate].Width = (int)(grid.Width * 0.2);
            grid.Columns[Properties.Resources.ColumnDate].ReadOnly = true;
            grid.Columns[Properties.Resources.ColumnDate].SortMode = DataGridViewColumnSortMode.NotSortable;

            grid.Columns[Properties.Resources.Columnt50].Visible = true;
            grid.Columns[Properties.Resources.Columnt50].HeaderText = Properties.Resources.Columnt50;
            grid.Columns[Properties.Resources.Columnt50].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grid.Columns[Properties.Resources.Columnt50].DisplayIndex = 2;
            grid.Columns[Properties.Resources.Columnt50].Width = (int)(grid.Width * 0.1);
            grid.Columns[Properties.Resources.Columnt50].ReadOnly = true;
            grid.Columns[Properties.Resources.Columnt50].SortMode = DataGridViewColumnSortMode.NotSortable;


            grid.Columns[Properties.Resources.ColumnP].Visible = true;
            grid.Columns[Properties.Resources.ColumnP].HeaderText = Properties.Resources.ColumnP;
            grid.Columns[Properties.Resources.ColumnP].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grid.Columns[Properties.Resources.ColumnP].DisplayIndex = 3;
            grid.Columns[Properties.Resources.ColumnP].Width = (int)(grid.Width * 0.1);
            grid.Columns[Properties.Resources.ColumnP].ReadOnly = true;
            grid.Columns[Properties.Resources.ColumnP].SortMode = DataGridViewColumnSortMode.NotSortable;

            grid.Columns[Properties.Resources.Columntf].Visible = true;
            grid.Columns[Properties.Resources.Columntf].HeaderText = Properties.Resources.Columntf;
            grid.Columns[Properties.Resources.Columntf].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grid.Columns[Properties.Resources.Columntf].DisplayIndex = 4;
            grid.Columns[Properties.Resources.Columntf].Width = (int)(grid.Width * 0.1);
            grid.Columns[Properties.Resources.Columntf].ReadOnly = true;
            grid.Columns[Properties.Resources.Columntf].SortMode = DataGridViewColumnSortMode.NotSortable;

            grid.Columns[Properties.Resources.Columnt99].Visible = true;
            grid.Columns[Properties.Resources.Columnt99].HeaderText = Properties.Resources.Columnt99;
            grid.Columns[Properties.Resources.Columnt99].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grid.Columns[Properties.Resources.Columnt99].DisplayIndex = 5;
            grid.Columns[Properties.Resources.Columnt99].Width = (int)(grid.Width * 0.1);
            grid.Columns[Properties.Resources.Columnt99].ReadOnly = true;
            grid.Columns[Properties.Resources.Columnt99].SortMode = DataGridViewColumnSortMode.NotSortable;


            grid.Columns[Properties.Resources.ColumnR].Visible = true;
            grid.Columns[Properties.Resources.ColumnR].HeaderText = Properties.Resources.ColumnR +"²";
            grid.Columns[Properties.Resources.ColumnR].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grid.Columns[Properties.Resources.ColumnR].DisplayIndex = 6;
            grid.Columns[Properties.Resources.ColumnR].Width = (int)(grid.Width * 0.1);
            grid.Columns[Properties.Resources.ColumnR].ReadOnly = true;
            grid.Columns[Properties.Resources.ColumnR].SortMode = DataGridViewColumnSortMode.NotSortable;

            grid.Columns["Freez"].Visible = false;
            grid.Columns["Freez"].HeaderText = "Freez";
            grid.Columns["Freez"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            grid.Columns["StepTempId"].Visible = false;
            grid.Columns["StepTempId"].HeaderText = "StepTempId";
            grid.Columns["StepTempId"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            grid.Columns["Vini"].Visible = false;
            grid.Columns["Vini"].HeaderText = "Vini";
            grid.Columns["Vini"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            grid.Columns["Vfinal"].Visible = false;
            grid.Columns["Vfinal"].HeaderText = "Vfinal";
            grid.Columns["Vfinal"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
        }
        /// <summary>
        /// An unbound text column used only for its back colour. Column 14 is the include check
        /// column, and rows checked there get plotColors[i] in column 15, the list starting again
        /// after its 100 entries.
        /// </summary>
        private void addColorColumn()
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn
            {
                    HeaderText = Properties.Resources.ColumnPlotColor
            };

            // Appended after the check column, so it takes index 15.
            grid.Columns.Add(column);
            // A tenth of the grid's width at fill time. The processes curves kind is not restyled
            // on resize, so this width stays as set.
            column.Width = (int)(grid.Width * 0.1);
            column.DisplayIndex = 8;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;

            DataTable table = (DataTable)this.grid.DataSource;

            for (int i = 0; i < table.Rows.Count; i++)
            {
                // Reads the check cell's value as text. A null value there would throw, so
                // setCheckState must have filled every row first.
                if (Boolean.Parse(grid.Rows[i].Cells[14].Value.ToString()))
                    grid.Rows[i].Cells[15].Style.BackColor = plotColors[i % plotColors.Length];
            }
        }
        /// <summary>
        /// Appends the include check column built by createCheckBoxColumn at the given display
        /// position, which replaces the 5 that createCheckBoxColumn sets. Because it comes right
        /// after the fourteen bound columns, it sits at index 14, the index that setCheckState and
        /// the handlers use.
        /// </summary>
        private void addCheckBoxColumn(int displayIndex)
        {
            //Adding checkbox control on datagridView:
            DataGridViewCheckBoxColumn checkBox = new DataGridViewCheckBoxColumn();

            //CreateCheckBoxColumn() is custom method.
            checkBox = createCheckBoxColumn();
            checkBox.HeaderText = Properties.Resources.ColumnIncludeStd;
            checkBox.DisplayIndex = displayIndex;
            checkBox.SortMode = DataGridViewColumnSortMode.NotSortable;

            //finally add checkbox column on DataGridView.
            grid.Columns.Add(checkBox);
        }
        /// <summary>
        /// Copies each row's bound Std flag into the unbound check cell at index 14, so the check
        /// starts out matching the database. A DBNull Std gives an empty string and makes
        /// Boolean.Parse throw, which the catch in fillCurvesFromTemplateSelected reports.
        /// </summary>
        private void setCheckState()
        {
            DataTable table = (DataTable)this.grid.DataSource;

            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataGridViewCheckBoxCell cell = new DataGridViewCheckBoxCell();
                // Cell 14 is the unbound include column added by addCheckBoxColumn; table row i is
                // read for grid row i.
                cell = (DataGridViewCheckBoxCell)grid.Rows[i].Cells[14];
                if (Boolean.Parse(table.Rows[i]["Std"].ToString()))
                {
                    cell.Value = true;
                }
                else
                {
                    cell.Value = false;
                }
            }
        }
        /// <summary>
        /// A flat, editable check column, one tenth of the grid width wide: 80 pixels on an
        /// 800-pixel grid.
        /// </summary>
        private DataGridViewCheckBoxColumn createCheckBoxColumn()
        {
            DataGridViewCheckBoxColumn column = new DataGridViewCheckBoxColumn
            {
                HeaderText = Properties.Resources.ColumnIncludeStd,
                Width = (int)(grid.Width * 0.1),
                DisplayIndex = 5,
                FlatStyle = FlatStyle.Flat,
                ReadOnly = false
            };
            return column;
        }
        /// <summary>
        /// Rebuilds the shared step template list from the loaded template rows, one StepTemplate
        /// per row in row order, so list item i describes grid row i. comboGridProductTemplate
        /// relies on that when it writes combo choices by row index. The list is cleared in place
        /// rather than replaced, so anything holding a reference to it sees the new steps.
        /// </summary>
        private void fillParentParameters(DataTable dtbl)
        {
            List<StepTemplate> stepTemplateList = parent.getParameters.getProcessTemplate.stepTemplateList;
            if (stepTemplateList.Count > 0)
                stepTemplateList.Clear();

            for (int i = 0; i < dtbl.Rows.Count; i++)
            {
                DataRow dtr = dtbl.Rows[i];
                StepTemplate step = new StepTemplate();

                // Direct casts unbox, so each column must hold exactly the boxed type: Ref and the
                // rate and trigger columns Int32, wash number Int16, name String. A DBNull in any
                // of them throws InvalidCastException, which the caller's catch reports.
                step.stepId = (int)dtr[0];
                step.almeniaId = parent.getDataBase.stringToArray((string)dtr[1]);
                step.stepNumber = (short)dtr[2];
                step.stepName = (string)dtr[3];
                // Every step takes refSelected, the template just loaded, as its template id.
                step.templateId = refSelected;
                // tf is a Single column, so it is parsed from its text. A value of 12 parses; a
                // fractional value such as 12.5 makes int.Parse throw.
                step.tf = int.Parse(dtr[6].ToString());
                step.samplingRate = (int)dtr[8];
                step.triggerLevel = (int)dtr[9];
                stepTemplateList.Add(step);
            }
        }

        /// <summary>
        /// Fills the template editor's step grid in one of two modes chosen by refSelected, then
        /// adds the couple, sampling period and trigger combo columns and sets each row's first
        /// choice. A stored template (refSelected above -1) takes its rows from the database and
        /// also copies them into the shared step list; -1 creates washNumber blank rows. With no
        /// couples the grid is unbound and a warning is shown. The sampling and trigger columns are
        /// added after the try block, so they are added whatever happened inside it.
        /// </summary>
        private void fillCurvesParameters()
        {
            DataTable dtbl = new DataTable("CurvesParams");

            try
            {
                // Declare DataColumn and DataRow variables.
                DataColumn dtc;

                dtc = new DataColumn("Ref", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("CoupleId", Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                // Create third column. 
                dtc = new DataColumn(Properties.Resources.ColumnWashingNum, Type.GetType("System.Int16"));
                dtbl.Columns.Add(dtc);

                // Create fourth column. 
                dtc = new DataColumn(Properties.Resources.ColumnWashingName, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                // Create fifth column. 
                dtc = new DataColumn(Properties.Resources.Columnt50, Type.GetType("System.Single"));
                dtbl.Columns.Add(dtc);

                // Create sixth column. 
                dtc = new DataColumn(Properties.Resources.ColumnP, Type.GetType("System.Single"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.Columntf, Type.GetType("System.Single"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("tf_aux", Type.GetType("System.Single"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("dataRate", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("triggerLevel", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                if (refSelected > -1)
                {
                    
                    dtbl = parent.getDataBase.getAllFromASelectedProcessTemplate(refSelected, dtbl);
                    // gridRows records how many steps were loaded for the stored template.
                    gridRows = dtbl.Rows.Count;
                    grid.DataSource = dtbl;
                    this.fillParentParameters(dtbl);
                }
                else
                {
                    DataRow dr = null;

                    // New template: one blank row per wash, with ref and couple -1, measured
                    // values 0, and the default rate and trigger that the combo defaults below
                    // also pick.
                    for (int i = 0; i < washNumber; i++)
                    {
                        dr = dtbl.NewRow();
                        dr[0] = -1; // ref
                        dr[1] = -1; // couple
                        dr[2] = i + 1; // washing number
                        dr[3] = ""; // washing name
                        dr[4] = 0;
                        dr[5] = 0;
                        dr[6] = 0;
                        dr[7] = 0;
                        dr[8] = 200; //sampling rate default 200 ms period
                        dr[9] = 150; //trigger default 150 arbitrary units
                        dtbl.Rows.Add(dr);
                    }

                    grid.DataSource = dtbl;
                }

                // Styling must come before the combo columns are added, because its hiding loop
                // would otherwise also act on them.
                basicStyleCurvesParameters();

                // Only when at least one couple exists does each row get a first couple. Grid rows
                // and dtbl rows are walked together through the counter j, so grid row j must show
                // dtbl row j.
                if (this.addComboBoxColumns())
                {   DataTable tableGrid;
                    int j = 0;
                    foreach (DataGridViewRow rowGrid in this.grid.Rows)
                    {
                        DataGridViewComboBoxCell comboBoxCell = rowGrid.Cells[Properties.Resources.ColumnCouple] as DataGridViewComboBoxCell; // Get the datagridviewcombobox cell given the column name
                        // The combo cell's source is the couples table bound to the column. It
                        // supplies both the default and the candidates for matching.
                        tableGrid = (System.Data.DataTable)comboBoxCell.DataSource; // Get the combobox table as i want to set a default value in the combobox
                        DataRow row = dtbl.Rows[j];
                        if (comboBoxCell != null)
                        {

                            // Column 0 of the first couple row is the new-template default.
                            // findDeviceEquivalentModel also reads column 0 as the couple id, so
                            // the couples table must list its id first.
                            object[] temp = tableGrid.Rows[0].ItemArray;

                            if (refSelected == -1)
                            {
                                comboBoxCell.Value = temp[0].ToString(); // For setting a default value on the comboobx
                                comboBoxCell.ReadOnly = false;
                            }
                            else
                            {
                                // A stored template keeps its couple: the stored id text is
                                // matched against the combo's ids, and an empty string comes back
                                // when no id is shared.
                                comboBoxCell.Value = this.findDeviceEquivalentModel(row[1].ToString(), tableGrid);
                            }
                        }

                        j++;
                    }
                }
                else
                {
                    MessageBox.Show(Properties.Resources.WarningNoCouplesAvailable, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Unbinding removes the bound rows, so the user sees an empty grid when no
                    // couple could be offered.
                    this.grid.DataSource = null;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
            // Runs outside the try block, after every outcome above. It walks the grid rows
            // against dtbl rows by the same index.
            this.addComboBoxColumnsSampleRate(dtbl);
            this.addComboBoxColumnsTrigger(dtbl);

            // Only a stored template gets the fixed widths of setColumnWidth; a new one keeps
            // those from basicStyleCurvesParameters.
            if (refSelected > -1)
                this.setColumnWidth();
        }
        /// <summary>
        /// Fixed fractions of the grid width: 6 percent for wash number, 16 for name and 7.5 each
        /// for t50, P and tf. A 1000-pixel grid gives 60, 160 and 75, 75, 75.
        /// </summary>
        public void setColumnWidth()
        {
            this.grid.Columns[Properties.Resources.ColumnWashingNum].Width = (int)(this.grid.Width * 0.06);
            this.grid.Columns[Properties.Resources.ColumnWashingName].Width = (int)(this.grid.Width * 0.16);
            this.grid.Columns[Properties.Resources.Columnt50].Width = (int)(this.grid.Width * 0.075);
            this.grid.Columns[Properties.Resources.ColumnP].Width = (int)(this.grid.Width * 0.075);
            this.grid.Columns[Properties.Resources.Columntf].Width = (int)(this.grid.Width * 0.075);
        }
        /// <summary>
        /// Returns the id text of the first row of the couples table whose ids share at least one
        /// element with the given id text, both split by stringToArray. With no shared element it
        /// returns an empty string. If model splits into 7 and 9, and rows 0 and 1 split into 4 and
        /// into 9 and 12, row 1's id text is returned. The cast to string[] requires stringToArray
        /// to produce strings.
        /// </summary>
        public string findDeviceEquivalentModel(string model, DataTable dt)
        {
            string value = "";
            ArrayList almeniaArrayL = this.parent.getDataBase.stringToArray(model);
            bool exit = false;
            // exit stops the outer loop at the first match, so an earlier row wins over a later
            // one that also matches.
            for (int i = 0; i < dt.Rows.Count && !exit; i++)
            {
                ArrayList entryIds = this.parent.getDataBase.stringToArray(dt.Rows[i].ItemArray[0].ToString());
                // Each row's ids go into a set, so every element of the model's list is checked
                // against that row directly.
                HashSet<string> others = new HashSet<string>((string[])entryIds.ToArray(typeof(string)));
                foreach (string s in almeniaArrayL)
                {
                    if (others.Contains(s))
                    {
                        value = dt.Rows[i].ItemArray[0].ToString();
                        exit = true;
                        break;
                    }
                }
            }
            return value;
        }
        /// <summary>
        /// Lays out wash number, name, t50, P and tf at 10, 60, 10, 10 and 10 percent of the width.
        /// It hides the key columns and tf_aux, and hides dataRate and triggerLevel, whose values
        /// the sampling period and trigger combos show. It also sets which cells can be edited.
        /// Because it runs again on every resize of a curves params grid, those rules are reapplied
        /// each time.
        /// </summary>
        private void basicStyleCurvesParameters()
        {
            for (int i = 0; i < this.grid.ColumnCount - 1; i++)
                this.grid.Columns[i].Visible = false;

            this.grid.Columns["Ref"].Visible = false;
            this.grid.Columns["Ref"].HeaderText = "Ref";
            this.grid.Columns["Ref"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            this.grid.Columns["CoupleId"].Visible = false;
            this.grid.Columns["CoupleId"].HeaderText = "CoupleId";
            this.grid.Columns["CoupleId"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            this.grid.Columns[Properties.Resources.ColumnWashingNum].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnWashingNum].HeaderText = Properties.Resources.ColumnWashingNum;
            this.grid.Columns[Properties.Resources.ColumnWashingNum].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnWashingNum].DisplayIndex = 0;
            this.grid.Columns[Properties.Resources.ColumnWashingNum].Width = (int)(grid.Width * 0.1);
            this.grid.Columns[Properties.Resources.ColumnWashingNum].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnWashingNum].SortMode = DataGridViewColumnSortMode.NotSortable;


            this.grid.Columns[Properties.Resources.ColumnWashingName].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnWashingName].HeaderText = Properties.Resources.ColumnWashingName;
            this.grid.Columns[Properties.Resources.ColumnWashingName].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnWashingName].DisplayIndex = 1;
            this.grid.Columns[Properties.Resources.ColumnWashingName].Width = (int)(grid.Width * 0.6);
            this.grid.Columns[Properties.Resources.ColumnWashingName].SortMode = DataGridViewColumnSortMode.NotSortable;


            this.grid.Columns[Properties.Resources.Columnt50].Visible = true;
            this.grid.Columns[Properties.Resources.Columnt50].HeaderText = Properties.Resources.Columnt50;
            this.grid.Columns[Properties.Resources.Columnt50].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.Columnt50].DisplayIndex = 2;
            this.grid.Columns[Properties.Resources.Columnt50].Width = (int)(grid.Width * 0.1);
            this.grid.Columns[Properties.Resources.Columnt50].ReadOnly = true;
            this.grid.Columns[Properties.Resources.Columnt50].SortMode = DataGridViewColumnSortMode.NotSortable;


            this.grid.Columns[Properties.Resources.ColumnP].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnP].HeaderText = Properties.Resources.ColumnP;
            this.grid.Columns[Properties.Resources.ColumnP].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnP].DisplayIndex = 3;
            this.grid.Columns[Properties.Resources.ColumnP].Width = (int)(grid.Width * 0.1);
            this.grid.Columns[Properties.Resources.ColumnP].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnP].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.Columntf].Visible = true;
            this.grid.Columns[Properties.Resources.Columntf].HeaderText = Properties.Resources.Columntf;
            this.grid.Columns[Properties.Resources.Columntf].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.Columntf].DisplayIndex = 4;
            this.grid.Columns[Properties.Resources.Columntf].Width = (int)(grid.Width * 0.1);
            this.grid.Columns[Properties.Resources.Columntf].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns["tf_aux"].Visible = false;
            this.grid.Columns["tf_aux"].HeaderText = "tf_aux";
            this.grid.Columns["tf_aux"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            this.grid.Columns["dataRate"].Visible = false;
            this.grid.Columns["dataRate"].HeaderText = "Sampling_period";
            this.grid.Columns["dataRate"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            this.grid.Columns["triggerLevel"].Visible = false;
            this.grid.Columns["triggerLevel"].HeaderText = "Trigger";
            this.grid.Columns["triggerLevel"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            // A new template lets the user type wash names but keeps tf locked. A stored template
            // locks the names and decides tf row by row.
            if (this.refSelected == -1)
            {
               this.grid.Columns[Properties.Resources.ColumnWashingName].ReadOnly = false;
               this.grid.Columns[Properties.Resources.Columntf].ReadOnly = true;
            }
            else
            {
                this.grid.Columns[Properties.Resources.ColumnWashingName].ReadOnly = true;
                if (this.grid.Rows.Count > 0)
                {
                    for (int x = 0; x < this.grid.Rows.Count; x++)
                    {
                       // tf stays locked on a row whose t50 and P are both 0, and is editable
                       // otherwise. t50 0 with P 0 locks it; t50 12.3 with P 0 unlocks it. Both
                       // values are parsed from the cell text, so a null cell would throw.
                       if (float.Parse(this.grid.Rows[x].Cells[Properties.Resources.Columnt50].Value.ToString()) == 0 &&
                           float.Parse(this.grid.Rows[x].Cells[Properties.Resources.ColumnP].Value.ToString()) == 0)
                        {
                            this.grid.Rows[x].Cells[Properties.Resources.Columntf].ReadOnly = true;
                        }
                        else
                        {
                            this.grid.Rows[x].Cells[Properties.Resources.Columntf].ReadOnly = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds the couple combo column at display position 5 and returns whether the couples table
        /// has any row. The caller uses that result to decide between setting first choices and
        /// unbinding the grid with a warning.
        /// </summary>
        private Boolean addComboBoxColumns()
        {
            Boolean couples = false;

            DataGridViewComboBoxColumn comboboxColumn = this.createComboBoxColumn();

            // First set the alternate sources of choices
            couples = this.SetAlternateChoicesUsingDataSource(comboboxColumn);
            // The column Name must equal ColumnCouple, because fillCurvesParameters finds each
            // row's combo cell by that name.
            comboboxColumn.Name = Properties.Resources.ColumnCouple;

            comboboxColumn.HeaderText = Properties.Resources.ColumnCoupleModel;
            // Then add it to the grid
            this.grid.Columns.Add(comboboxColumn);
            comboboxColumn.DisplayIndex = 5;

            return couples;
        }
        /// <summary>
        /// Adds a sampling period combo that stores milliseconds and shows a label. The column is
        /// named samplingRate, and so is its DataTable. The table name is what the editing
        /// control's Name becomes, and comboGridProductTemplate uses it to write the chosen rate
        /// into the step list. A stored template's row gets its dataRate value, which is shown only
        /// if it is one of the seven rates.
        /// </summary>
        private void addComboBoxColumnsSampleRate(DataTable dtbl)
        {
           
                DataGridViewComboBoxColumn comboboxColumn = new DataGridViewComboBoxColumn();

                comboboxColumn.Name = "samplingRate";

                comboboxColumn.HeaderText = "Sampling period";
                comboboxColumn.DisplayIndex = 6;
                comboboxColumn.Width = (int)(grid.Width * 0.16);
                comboboxColumn.FlatStyle = FlatStyle.Flat;
                // First set the sample rates
                int[] value = new int[7] { 100, 200, 300, 1000, 3000, 10000, 30000 };
                string[] valueLabels = new string[7] { "100 ms", "200 ms", "300 ms", "1 s", "3 s", "10 s", "30 s" };
                DataTable table = new DataTable();
                table.TableName = "samplingRate";
                table.Columns.Add("rates", Type.GetType("System.Int32"));
                table.Columns.Add("ratesLabels", Type.GetType("System.String"));
                DataRow dr = null;
                for (int i = 0; i < value.Length; i++)
                {
                    dr = table.NewRow();
                    dr[0] = value[i];
                    dr[1] = valueLabels[i];
                    table.Rows.Add(dr);
                }

                // DisplayMember shows the label while ValueMember stores the integer, so a cell
                // holding 3000 shows "3 s" and picking "1 s" stores 1000.
                comboboxColumn.DataSource = table;
                comboboxColumn.DisplayMember = "ratesLabels";
                comboboxColumn.ValueMember = "rates";

                // Then add it to the grid
                this.grid.Columns.Add(comboboxColumn);

                
                int j = 0;
                
                foreach (DataGridViewRow rowGrid in this.grid.Rows)
                {
                    DataGridViewComboBoxCell comboBoxCell = rowGrid.Cells["samplingRate"] as DataGridViewComboBoxCell; // Get the datagridviewcombobox cell given the column name
                    // dtbl row j must be the row shown in grid row j.
                    DataRow row = dtbl.Rows[j];
                    if (comboBoxCell != null)
                    {
                        // The new-template default is the second rate, 200 ms, taken from row 1 of
                        // the choice table. It matches the rate the blank rows are created with.
                        object[] temp = table.Rows[1].ItemArray;

                        if (this.refSelected == -1)
                        {
                            comboBoxCell.Value = (int)temp[0];
                        }
                        else
                        {
                            comboBoxCell.Value = row[8];
                        }
                    }
                    j++;
                }
            
        }
        /// <summary>
        /// Follows the sampling combo's pattern, with seven trigger levels that are both shown and
        /// stored as the same integer. The column is named trigger but its table is named triggers,
        /// and comboGridProductTemplate matches on the table name. A stored template's row takes
        /// its triggerLevel.
        /// </summary>
        private void addComboBoxColumnsTrigger(DataTable dtbl)
        {

            DataGridViewComboBoxColumn comboboxColumn = new DataGridViewComboBoxColumn();

            comboboxColumn.Name = "trigger";

            comboboxColumn.HeaderText = "Trigger (a.u.)";
            comboboxColumn.DisplayIndex = 7;
            comboboxColumn.Width = (int)(grid.Width * 0.14);
            comboboxColumn.FlatStyle = FlatStyle.Flat;
            // First set the trigger levels
            int[] value = new int[7] { 30, 80, 150, 180, 230, 280, 330 };
      
            DataTable table = new DataTable();
            table.TableName = "triggers";
            table.Columns.Add("triggers", Type.GetType("System.Int32"));

            DataRow dr = null;
            foreach (int t in value)
            {
                dr = table.NewRow();
                dr[0] = t;
            
                table.Rows.Add(dr);
            }

            comboboxColumn.DataSource = table;
            comboboxColumn.DisplayMember = "triggers";
            comboboxColumn.ValueMember = "triggers";

            // Then add it to the grid
            this.grid.Columns.Add(comboboxColumn);

            int j = 0;

            foreach (DataGridViewRow rowGrid in this.grid.Rows)
            {
                DataGridViewComboBoxCell comboBoxCell = rowGrid.Cells["trigger"] as DataGridViewComboBoxCell; // Get the datagridviewcombobox cell given the column name
                DataRow row = dtbl.Rows[j];
                if (comboBoxCell != null)
                {
                    if (this.refSelected == -1)
                    {
                        // Row 2 of the trigger table, 150, is the new-template default. It matches
                        // the level the blank rows are created with.
                        object[] temp = table.Rows[2].ItemArray;
                        comboBoxCell.Value = (int)temp[0];
                    }
                    else
                    {
                        comboBoxCell.Value = row[9];
                    }
                }
                j++;
            }

        }
        // ReSharper disable once InconsistentNaming
        private Boolean SetAlternateChoicesUsingDataSource(DataGridViewComboBoxColumn comboboxColumn)
        {
            // Binds the couples list as the column's choices, showing coupleName and storing
            // coupleId. It renames the table to devices because grid_EditingControlShowing copies
            // that name into the combo's Name, and comboGridProductTemplate stores a couple only
            // when the name is devices. Returns true when the list holds at least one couple.
            comboboxColumn.DataSource = this.parent.getDataBase.getCouplesAlmeniaQCR();
            comboboxColumn.DisplayMember = "coupleName";
            comboboxColumn.ValueMember = "coupleId";
            ((System.Data.DataTable)comboboxColumn.DataSource).TableName = "devices"; 
            

            if(((System.Data.DataTable)comboboxColumn.DataSource).Rows.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The couple column: 15 percent of the width and flat. It is editable only for a new
        /// template (refSelected -1), so a stored template's couples are shown but cannot be
        /// changed here.
        /// </summary>
        private DataGridViewComboBoxColumn createComboBoxColumn()
        {
            DataGridViewComboBoxColumn column = new DataGridViewComboBoxColumn();
            
            column.HeaderText = Properties.Resources.ColumnCouple;
            column.Width = (int)(grid.Width * 0.15);
            column.FlatStyle = FlatStyle.Flat;

            if (this.refSelected == -1)
            { 
                 column.ReadOnly = false;
            }
            else
            { 
                 column.ReadOnly = true;
            }
            return column;
        }
        /// <summary>
        /// Loads the list of process templates: key, name, washings, last user and last date text,
        /// then a hidden user ref and a numeric modification time. Both the process run and process
        /// online mouse-up cases read cells 0, 1, 2, 4 and 5 by position, so this order is fixed.
        /// Styling looks the key column up as "Ref", so ColumnProcessRef must resolve to that name.
        /// </summary>
        private void fillProcessRunGrid()
        {
            DataTable dtbl = new DataTable("ProcessRun");

            try
            {
                // Declare DataColumn and DataRow variables.
                DataColumn dtc;
              

                dtc = new DataColumn(Properties.Resources.ColumnProcessRef, Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnName, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnWashings, Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnLastUserUpd, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnLastDateUpd, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("userRef", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("lastDateModification", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtbl = parent.getDataBase.getProcessesForANewOne(dtbl);

           
                grid.DataSource = dtbl;

                this.styleGridProcessToRun();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }
        /// <summary>
        /// Name, washings, last user and last date take 29, 15, 25 and 25 percent; a 1000-pixel
        /// grid gives 290, 150, 250 and 250. Only the process run kind is restyled on resize;
        /// process online keeps the widths set at fill time.
        /// </summary>
        private void styleGridProcessToRun()
        {

            for (int i = 0; i < this.grid.ColumnCount - 1; i++)
                this.grid.Columns[i].Visible = false;

            this.grid.Columns["Ref"].Visible = false;
            this.grid.Columns["Ref"].HeaderText = "Ref";
            this.grid.Columns["Ref"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            this.grid.Columns[Properties.Resources.ColumnName].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnName].HeaderText = Properties.Resources.ColumnName;
            this.grid.Columns[Properties.Resources.ColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnName].DisplayIndex = 0;
            this.grid.Columns[Properties.Resources.ColumnName].SortMode = DataGridViewColumnSortMode.Automatic;
            this.grid.Columns[Properties.Resources.ColumnName].Width = (int)(grid.Width * 0.29);
            this.grid.Columns[Properties.Resources.ColumnName].ReadOnly = true;
            

            this.grid.Columns[Properties.Resources.ColumnWashings].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnWashings].HeaderText = Properties.Resources.ColumnWashings;
            this.grid.Columns[Properties.Resources.ColumnWashings].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnWashings].DisplayIndex = 1;
            this.grid.Columns[Properties.Resources.ColumnWashings].SortMode = DataGridViewColumnSortMode.Automatic;
            this.grid.Columns[Properties.Resources.ColumnWashings].Width = (int)(grid.Width * 0.15);
            this.grid.Columns[Properties.Resources.ColumnWashings].ReadOnly = true;

            this.grid.Columns[Properties.Resources.ColumnLastUserUpd].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnLastUserUpd].HeaderText = Properties.Resources.ColumnLastUserUpd;
            this.grid.Columns[Properties.Resources.ColumnLastUserUpd].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnLastUserUpd].DisplayIndex = 2;
            this.grid.Columns[Properties.Resources.ColumnLastUserUpd].SortMode = DataGridViewColumnSortMode.Automatic;
            this.grid.Columns[Properties.Resources.ColumnLastUserUpd].Width = (int)(grid.Width * 0.25);
            this.grid.Columns[Properties.Resources.ColumnLastUserUpd].ReadOnly = true;

            this.grid.Columns[Properties.Resources.ColumnLastDateUpd].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnLastDateUpd].HeaderText = Properties.Resources.ColumnLastDateUpd;
            this.grid.Columns[Properties.Resources.ColumnLastDateUpd].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnLastDateUpd].DisplayIndex = 3;
            this.grid.Columns[Properties.Resources.ColumnLastDateUpd].SortMode = DataGridViewColumnSortMode.Programmatic;
            this.grid.Columns[Properties.Resources.ColumnLastDateUpd].Width = (int)(grid.Width * 0.25);
            this.grid.Columns[Properties.Resources.ColumnLastDateUpd].ReadOnly = true;

            this.grid.Columns["userRef"].Visible = false;
            this.grid.Columns["userRef"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            // Numeric modification time, hidden but sortable by value.
            this.grid.Columns["lastDateModification"].Visible = false;
            this.grid.Columns["lastDateModification"].HeaderText = "lastDateModification";
            this.grid.Columns["lastDateModification"].SortMode = DataGridViewColumnSortMode.Automatic;
            this.grid.Columns["lastDateModification"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
        }
        /// <summary>
        /// Column positions: 0 Ref, 1 CoupleId, 2 wash number, 3 name, 4 couple, 5 and 6
        /// theoretical t50 and P, 7 and 8 measured t50 and P, 9 R, 10 plot colour, 11 Std.
        /// gridStd_CellContentClick toggles index 11.
        /// </summary>
        private void fillGridProcessParamSummary()
        {
            DataTable dtbl = new DataTable("CurvesParamsRun");

            try
            {
                // Declare DataColumn and DataRow variables.
                DataColumn dtc;

                dtc = new DataColumn("Ref", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("CoupleId", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnWashingNum, Type.GetType("System.Int16"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnWashingName, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnCouple, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.Columnt50the, Type.GetType("System.Single"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnPthe, Type.GetType("System.Single"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.Columnt50, Type.GetType("System.Single"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnP, Type.GetType("System.Single"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnR, Type.GetType("System.Single"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnPlotColor, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("Std", Type.GetType("System.Boolean"));
                dtbl.Columns.Add(dtc);

                // Rows come for the process held in the shared parameters, so those must describe
                // the wanted process before this fill.
                dtbl =  parent.getDataBase.getStepSummaryProcess(parent.getParameters, dtbl);

                grid.DataSource = dtbl;

                this.styleGridProcessParamSummary();

                // Paints each included row's colour cell from Std, so every returned row must
                // carry a non-null Std.
                this.addColorColumnAtCurveMultiselection();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }
        /// <summary>
        /// Sizes columns from one unit: grid width times (column count minus 2), divided by 100 in
        /// integer arithmetic. With twelve columns that is a tenth of the width. On a 900-pixel
        /// grid the unit is 90: wash number and colour get 45, name and couple 135, the five value
        /// columns 90 each, and Std 50 (90 / 1.8). AutoSizeMode NotSet keeps these fixed widths
        /// instead of filling, and this style is not rerun on resize.
        /// </summary>
        private void styleGridProcessParamSummary()
        {
            for (int i = 0; i < this.grid.ColumnCount - 1; i++)
                this.grid.Columns[i].Visible = false;

            int width = (this.grid.Width * (this.grid.Columns.Count - 2))/ 100;

            this.grid.Columns["Ref"].Visible = false;
            this.grid.Columns["Ref"].HeaderText = "Ref";
            this.grid.Columns["Ref"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            this.grid.Columns["CoupleId"].Visible = false;
            this.grid.Columns["CoupleId"].HeaderText = "CoupleId";
            this.grid.Columns["CoupleId"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            this.grid.Columns[Properties.Resources.ColumnWashingNum].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnWashingNum].HeaderText = Properties.Resources.ColumnWashingNum;
            this.grid.Columns[Properties.Resources.ColumnWashingNum].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            this.grid.Columns[Properties.Resources.ColumnWashingNum].DisplayIndex = 0;
            this.grid.Columns[Properties.Resources.ColumnWashingNum].Width = width/2;
            this.grid.Columns[Properties.Resources.ColumnWashingNum].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnWashingNum].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.ColumnWashingName].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnWashingName].HeaderText = Properties.Resources.ColumnWashingName;
            this.grid.Columns[Properties.Resources.ColumnWashingName].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            this.grid.Columns[Properties.Resources.ColumnWashingName].DisplayIndex = 1;
            this.grid.Columns[Properties.Resources.ColumnWashingName].Width = width + (width/2);
            this.grid.Columns[Properties.Resources.ColumnWashingName].SortMode = DataGridViewColumnSortMode.NotSortable;
            this.grid.Columns[Properties.Resources.ColumnWashingName].ReadOnly = true;

            this.grid.Columns[Properties.Resources.ColumnCouple].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnCouple].HeaderText = Properties.Resources.ColumnCouple;
            this.grid.Columns[Properties.Resources.ColumnCouple].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            this.grid.Columns[Properties.Resources.ColumnCouple].DisplayIndex = 2;
            this.grid.Columns[Properties.Resources.ColumnCouple].Width = width + (width / 2);
            this.grid.Columns[Properties.Resources.ColumnCouple].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnCouple].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.Columnt50the].Visible = true;
            this.grid.Columns[Properties.Resources.Columnt50the].HeaderText = Properties.Resources.Columnt50the;
            this.grid.Columns[Properties.Resources.Columnt50the].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            this.grid.Columns[Properties.Resources.Columnt50the].DisplayIndex = 3;
            this.grid.Columns[Properties.Resources.Columnt50the].Width = width;
            this.grid.Columns[Properties.Resources.Columnt50the].ReadOnly = true;
            this.grid.Columns[Properties.Resources.Columnt50the].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.ColumnPthe].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnPthe].HeaderText = Properties.Resources.ColumnPthe;
            this.grid.Columns[Properties.Resources.ColumnPthe].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            this.grid.Columns[Properties.Resources.ColumnPthe].DisplayIndex = 4;
            this.grid.Columns[Properties.Resources.ColumnPthe].Width = width;
            this.grid.Columns[Properties.Resources.ColumnPthe].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnPthe].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.Columnt50].Visible = true;
            this.grid.Columns[Properties.Resources.Columnt50].HeaderText = Properties.Resources.Columnt50;
            this.grid.Columns[Properties.Resources.Columnt50].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            this.grid.Columns[Properties.Resources.Columnt50].DisplayIndex = 5;
            this.grid.Columns[Properties.Resources.Columnt50].Width = width;
            this.grid.Columns[Properties.Resources.Columnt50].ReadOnly = true;
            this.grid.Columns[Properties.Resources.Columnt50].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.ColumnP].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnP].HeaderText = Properties.Resources.ColumnP;
            this.grid.Columns[Properties.Resources.ColumnP].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            this.grid.Columns[Properties.Resources.ColumnP].DisplayIndex = 6;
            this.grid.Columns[Properties.Resources.ColumnP].Width = width;
            this.grid.Columns[Properties.Resources.ColumnP].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnP].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.ColumnR].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnR].HeaderText = Properties.Resources.ColumnR + "²";
            this.grid.Columns[Properties.Resources.ColumnR].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            this.grid.Columns[Properties.Resources.ColumnR].DisplayIndex = 7;
            this.grid.Columns[Properties.Resources.ColumnR].Width = width;
            this.grid.Columns[Properties.Resources.ColumnR].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnR].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.ColumnPlotColor].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnPlotColor].HeaderText = Properties.Resources.ColumnPlotColor;
            this.grid.Columns[Properties.Resources.ColumnPlotColor].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            this.grid.Columns[Properties.Resources.ColumnPlotColor].DisplayIndex = 9;
            this.grid.Columns[Properties.Resources.ColumnPlotColor].Width = width/2;
            this.grid.Columns[Properties.Resources.ColumnPlotColor].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnPlotColor].SortMode = DataGridViewColumnSortMode.NotSortable;


            this.grid.Columns["Std"].Visible = true;
            this.grid.Columns["Std"].HeaderText = Properties.Resources.ColumnGrid;
            this.grid.Columns["Std"].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            // Std is shown before the colour cell, at display positions 8 and 9.
            this.grid.Columns["Std"].DisplayIndex = 8;
            this.grid.Columns["Std"].ReadOnly = false;
            this.grid.Columns["Std"].Width = (int)(width/1.8);

        }

        /// <summary>
        /// Loads the steps of the process in the shared parameters as thirteen bound columns: 0
        /// Ref, 1 CoupleId, 2 Next, 3 wash number, 4 name, 5 couple, 6 and 7 theoretical t50 and P,
        /// 8 and 9 t50 and P, 10 next measurement, 11 tf, 12 isFreez. Styling runs first because it
        /// finds the couple and next columns by name. fillColumnQCR and fillColumnNext then replace
        /// indexes 5 and 10 with unnamed columns, after which those name lookups would no longer
        /// match.
        /// </summary>
        private void fillGridProcessParamRun()
        {
            DataTable dtbl = new DataTable("CurvesParamsRun");

            try
            {
                // Declare DataColumn and DataRow variables.
                DataColumn dtc;

                dtc = new DataColumn("Ref", Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("CoupleId", Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("Next", Type.GetType("System.Boolean"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnWashingNum, Type.GetType("System.Int16"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnWashingName, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnCouple, Type.GetType("System.String"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.Columnt50the, Type.GetType("System.Single"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnPthe, Type.GetType("System.Single"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.Columnt50, Type.GetType("System.Single"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnP, Type.GetType("System.Single"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.ColumnNextMeas, Type.GetType("System.Boolean"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn(Properties.Resources.Columntf, Type.GetType("System.Int32"));
                dtbl.Columns.Add(dtc);

                dtc = new DataColumn("isFreez", Type.GetType("System.Boolean"));
                dtbl.Columns.Add(dtc);

                dtbl =  parent.getDataBase.getAProcess(parent.getParameters, dtbl);
                grid.DataSource = dtbl;

                this.styleGridProcessParamRun();
                this.fillColumnQCR();
                this.fillColumnNext();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }
        /// <summary>
        /// Replaces the bound next-measurement column at index 10 with an unbound check column and
        /// marks which step runs next. With curve data, rows of finished steps become read-only and
        /// the first unfinished step is checked, tinted light green and scrolled into view; the
        /// other unfinished rows are unchecked but editable. With no curve data, row 0 is checked.
        /// Grid row i is matched to curve data item i, so the list needs at least as many items as
        /// the grid has rows.
        /// </summary>
        internal void fillColumnNext()
        {
            // Removing and inserting at index 10 keeps the check column at the index
            // grid_CellContentClick tests. The next-measurement column stays in the DataTable;
            // only its grid column is gone.
            grid.Columns.RemoveAt(10);

            DataGridViewCheckBoxColumn nextColumn = new DataGridViewCheckBoxColumn();
                       
            nextColumn.HeaderText =  Properties.Resources.ColumnNextMeas;
            nextColumn.Width = (int)(grid.Width * 0.1);
            // Display position 7 puts the new column where styling showed the bound one.
            nextColumn.DisplayIndex = 7;
            grid.Columns.Insert(10,nextColumn);

            List<StepCurveData> curveData = parent.getParameters.getStepCurveData;

            if (curveData.Count > 0)
            {
                int j = 0;
                // j is the first unfinished step. Finished flags true, true, false, false give j
                // 2: row 2 is checked and row 1 becomes the first displayed row. If every step is
                // finished, j stays 0, but row 0 is then read-only, so no row is checked.
                for (int i = 0; i < curveData.Count; i++)
                {
                    if (!curveData[i].getSetIsEnd)
                    {
                        j = i;
                        break;
                    }
                }

                int ind = -1;

                foreach (DataGridViewRow rowGrid in grid.Rows)
                {
                    ind++;
                    // Each row's back colour is reset first, so only the chosen row ends up green.
                    rowGrid.DefaultCellStyle.BackColor = grid.DefaultCellStyle.BackColor;
                    if (curveData[ind].getSetIsEnd)
                    {
                        // A finished step's whole row is locked, so its next check and couple
                        // cannot be changed.
                        rowGrid.ReadOnly = true;
                    }
                    else
                    {
                        DataGridViewCheckBoxCell checkBoxCell = (DataGridViewCheckBoxCell)rowGrid.Cells[10];
                        if (ind != j)
                            checkBoxCell.Value = false;
                        else
                        {
                            checkBoxCell.Value = true;
                            rowGrid.DefaultCellStyle.BackColor = Color.LightGreen;
                            // Keeps one row above the chosen one in view, except for row 0, which
                            // stays at the top.
                            this.grid.FirstDisplayedScrollingRowIndex = checkBoxCell.RowIndex > 0 ? checkBoxCell.RowIndex - 1 : checkBoxCell.RowIndex;
                        }
                        checkBoxCell.ReadOnly = false;
                    }

                }
            }
            else
            {

                int ind = 0;
                for (; ind < grid.Rows.Count; ind++)
                {
                    DataGridViewRow row = grid.Rows[ind];
                    DataGridViewCheckBoxCell checkBoxCell = row.Cells[10] as DataGridViewCheckBoxCell;
                    // Without curve data no row is treated as finished, so every row stays
                    // editable and only row 0 starts checked.
                    if (ind != 0)
                        checkBoxCell.Value = false;
                    else
                    {
                        checkBoxCell.Value = true;
                        this.grid.FirstDisplayedScrollingRowIndex = checkBoxCell.RowIndex > 0 ? checkBoxCell.RowIndex - 1 : checkBoxCell.RowIndex;
                        row.DefaultCellStyle.BackColor = Color.LightGreen;
                    }
                    checkBoxCell.ReadOnly = false;
                }
            }
        }
        /// <summary>
        /// Replaces the bound couple column with an unbound combo column and gives each row its own
        /// list of couples for that row's wash number. Each row's current couple is chosen from its
        /// CoupleId text in cell 1, and the chosen couple's name is copied into the matching curve
        /// data item. Combos of finished steps are read-only. Row k of the grid, of the bound table
        /// and of the curve data list must all describe the same step.
        /// </summary>
        internal void fillColumnQCR()
        {
            // Index 5 is the couple column. Its replacement, inserted at the same index and shown
            // at display position 2, has no Name, so from here on it can be reached only by index.
            grid.Columns.RemoveAt(5);

            DataGridViewComboBoxColumn comboboxColumn = new DataGridViewComboBoxColumn();

            comboboxColumn.HeaderText = Properties.Resources.ColumnCouple;
            comboboxColumn.Width = (int)(grid.Width * 0.2);
            comboboxColumn.DisplayIndex = 2;
            comboboxColumn.FlatStyle = FlatStyle.Flat;

            grid.Columns.Insert(5, comboboxColumn);

            DataTable dataTable = (DataTable)grid.DataSource;
            List<StepCurveData> curveData = parent.getParameters.getStepCurveData;
            int k = 0;
            foreach (DataGridViewRow rowGrid in grid.Rows)
            {
                DataGridViewComboBoxCell comboBoxCell = rowGrid.Cells[5] as DataGridViewComboBoxCell; // Get the datagridviewcombobox cell given the column name
                // Each row gets its own couples table, queried with the wash number taken from
                // table column 3.
                comboBoxCell.DataSource = parent.getDataBase.getCouplesAlmeniaQCRForStep(parent.getParameters, short.Parse(dataTable.Rows[k][3].ToString()));
                comboBoxCell.DisplayMember = "coupleName";
                comboBoxCell.ValueMember = "coupleId";
                ArrayList coupleIds = parent.getDataBase.stringToArray(rowGrid.Cells[1].Value.ToString());
                // The first element of the CoupleId list decides the case: -1 means no couple has
                // been stored for the step yet.
                if (int.Parse(coupleIds[0].ToString()) > -1)
                {
                    // Rows.Find needs a primary key on the returned table. The id list is turned
                    // back into text so that it can match that key.
                    DataRow coupleRow = ((DataTable)comboBoxCell.DataSource).Rows.Find(parent.getDataBase.arrayToString(coupleIds));
                    if (coupleRow != null)
                    {
                        curveData[k].getSetCoupleName = coupleRow[1].ToString();
                        // The combo value is the table's own CoupleId text, the key just found.
                        comboBoxCell.Value = dataTable.Rows[k][1];
                        if (curveData[k].getSetIsEnd)
                        {
                            comboBoxCell.ReadOnly = true;
                        }
                        else
                        {
                            comboBoxCell.ReadOnly = false;
                        }
                    }
                    else
                    {

                        // When the stored couple is not in this step's list, the devices of the
                        // same model as its first id are looked up and that set's row is chosen
                        // instead. If no such row exists either, sameModelRow is null and reading
                        // its name throws, which the catch in fillGridProcessParamRun reports.
                        string sameModelIds = parent.getDataBase.arrayToString(parent.getDataBase.getSameModelDevices(int.Parse(coupleIds[0].ToString())));
                        DataRow sameModelRow = ((DataTable)comboBoxCell.DataSource).Rows.Find(sameModelIds);
                        curveData[k].getSetCoupleName = sameModelRow[1].ToString();
                        comboBoxCell.Value = sameModelIds;
                        if (curveData[k].getSetIsEnd)
                        {
                            comboBoxCell.ReadOnly = true;
                        }
                        else
                        {
                            comboBoxCell.ReadOnly = false;
                        }
                    }
                }
                else
                {
                    // No stored couple: the first couple in the row's list becomes the choice and
                    // is also written into table column 1, so later reads of CoupleId see it.
                    curveData[k].getSetCoupleName = ((DataTable) comboBoxCell.DataSource).Rows[0]["coupleName"].ToString();
                    comboBoxCell.Value = ((DataTable)comboBoxCell.DataSource).Rows[0]["coupleId"].ToString();   
                    dataTable.Rows[k][1] = ((DataTable) comboBoxCell.DataSource).Rows[0]["coupleId"].ToString();
                }
                k++;
            }
        }
        /// <summary>
        /// Shows wash number, name, couple, theoretical t50 and P, t50, P and the next measurement
        /// at 10 or 20 percent of the width, which adds up to the full width. The couple and next
        /// columns are the only visible ones not set read-only. Next, tf and isFreez stay in the
        /// grid but are hidden. This style is not rerun on resize.
        /// </summary>
        private void styleGridProcessParamRun()
        {

            for (int i = 0; i < this.grid.ColumnCount - 1; i++)
                    this.grid.Columns[i].Visible = false;

            this.grid.Columns["Ref"].Visible = false;
            this.grid.Columns["Ref"].HeaderText = "Ref";
            this.grid.Columns["Ref"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            this.grid.Columns["CoupleId"].Visible = false;
            this.grid.Columns["CoupleId"].HeaderText = "CoupleId";
            this.grid.Columns["CoupleId"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            this.grid.Columns["Next"].Visible = false;
            this.grid.Columns["Next"].HeaderText = "CoupleId";
            this.grid.Columns["Next"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            this.grid.Columns[Properties.Resources.ColumnWashingNum].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnWashingNum].HeaderText = Properties.Resources.ColumnWashingNum;
            this.grid.Columns[Properties.Resources.ColumnWashingNum].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnWashingNum].DisplayIndex = 0;
            this.grid.Columns[Properties.Resources.ColumnWashingNum].Width = (int)(grid.Width * 0.1);
            this.grid.Columns[Properties.Resources.ColumnWashingNum].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnWashingNum].SortMode = DataGridViewColumnSortMode.NotSortable;


            this.grid.Columns[Properties.Resources.ColumnWashingName].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnWashingName].HeaderText = Properties.Resources.ColumnWashingName;
            this.grid.Columns[Properties.Resources.ColumnWashingName].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnWashingName].DisplayIndex = 1;
            this.grid.Columns[Properties.Resources.ColumnWashingName].Width = (int)(grid.Width * 0.2);
            this.grid.Columns[Properties.Resources.ColumnWashingName].SortMode = DataGridViewColumnSortMode.NotSortable;
            this.grid.Columns[Properties.Resources.ColumnWashingName].ReadOnly = true;

            this.grid.Columns[Properties.Resources.ColumnCouple].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnCouple].HeaderText = Properties.Resources.ColumnCoupleModel;
            this.grid.Columns[Properties.Resources.ColumnCouple].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnCouple].DisplayIndex = 2;
            this.grid.Columns[Properties.Resources.ColumnCouple].Width = (int)(grid.Width * 0.2);
            this.grid.Columns[Properties.Resources.ColumnCouple].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.Columnt50the].Visible = true;
            this.grid.Columns[Properties.Resources.Columnt50the].HeaderText = Properties.Resources.Columnt50the;
            this.grid.Columns[Properties.Resources.Columnt50the].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.Columnt50the].DisplayIndex = 3;
            this.grid.Columns[Properties.Resources.Columnt50the].Width = (int)(grid.Width * 0.1);
            this.grid.Columns[Properties.Resources.Columnt50the].ReadOnly = true;
            this.grid.Columns[Properties.Resources.Columnt50the].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.ColumnPthe].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnPthe].HeaderText = Properties.Resources.ColumnPthe;
            this.grid.Columns[Properties.Resources.ColumnPthe].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnPthe].DisplayIndex = 4;
            this.grid.Columns[Properties.Resources.ColumnPthe].Width = (int)(grid.Width * 0.1);
            this.grid.Columns[Properties.Resources.ColumnPthe].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnPthe].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.Columnt50].Visible = true;
            this.grid.Columns[Properties.Resources.Columnt50].HeaderText = Properties.Resources.Columnt50;
            this.grid.Columns[Properties.Resources.Columnt50].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.Columnt50].DisplayIndex = 5;
            this.grid.Columns[Properties.Resources.Columnt50].Width = (int)(grid.Width * 0.1);
            this.grid.Columns[Properties.Resources.Columnt50].ReadOnly = true;
            this.grid.Columns[Properties.Resources.Columnt50].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.ColumnP].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnP].HeaderText = Properties.Resources.ColumnP;
            this.grid.Columns[Properties.Resources.ColumnP].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnP].DisplayIndex = 6;
            this.grid.Columns[Properties.Resources.ColumnP].Width = (int)(grid.Width * 0.1);
            this.grid.Columns[Properties.Resources.ColumnP].ReadOnly = true;
            this.grid.Columns[Properties.Resources.ColumnP].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.ColumnNextMeas].Visible = true;
            this.grid.Columns[Properties.Resources.ColumnNextMeas].HeaderText = Properties.Resources.ColumnNextMeas;
            this.grid.Columns[Properties.Resources.ColumnNextMeas].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns[Properties.Resources.ColumnNextMeas].DisplayIndex = 7;
            this.grid.Columns[Properties.Resources.ColumnNextMeas].Width = (int)(grid.Width * 0.1);
            this.grid.Columns[Properties.Resources.ColumnNextMeas].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.grid.Columns[Properties.Resources.Columntf].Visible = false;
            this.grid.Columns[Properties.Resources.Columntf].HeaderText = "CoupleId";
            this.grid.Columns[Properties.Resources.Columntf].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            this.grid.Columns["isFreez"].Visible = false;
            this.grid.Columns["isFreez"].HeaderText = "isFreez";
            this.grid.Columns["isFreez"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
        }
        

        

        /// <summary>
        /// Reapplies the column layout when the grid is resized, for the process run, processes
        /// summary and curves params kinds only; the other kinds keep the widths set during their
        /// fill. For curves params this also reapplies the per-row tf lock and the name lock.
        /// </summary>
        private void GridGenData_ClientSizeChanged(object sender, EventArgs e)
        {
            switch (this.gridKind)
            {
                case "process run":
                    this.styleGridProcessToRun();
                    break;
                case "processes summary":
                    this.styleGridSummaryProcesses();
                    break;
                case "curves params":
                    this.basicStyleCurvesParameters();
                    break;
            }
        }
        /// <summary>
        /// Reuses the mouse-up logic for a current-cell change. GridGenData_MouseUp reads neither
        /// its sender nor its event arguments, so the placeholder arguments have no effect; the
        /// result depends only on the grid's current row.
        /// </summary>
        private void GridGenData_CurrentCellChanged(object sender, EventArgs e)
        {
            this.GridGenData_MouseUp(new object(), new MouseEventArgs(MouseButtons.None, 0, 1, 40, 0));
        }
       /// <summary>
       /// Returns the first open MDI child of the parent whose Name is the form paired with the
       /// current gridKind. It returns null when no such form is open or the kind is not listed.
       /// Several kinds share a form: process run and curves params map to frmProcessTemplate, both
       /// processes summary kinds to frmProcesses, and process online and processes param run to
       /// ProcessForm. Callers cast the result, and a null result makes their next member access
       /// throw.
       /// </summary>
       internal Form getChild()
        {
            Form value = null;
            Boolean exit = false;
            foreach (Form child in parent.MdiChildren)
            {
                switch (this.gridKind)
                {
                    case "process run":
                        if (child.Name == "frmProcessTemplate")
                        {
                            value = child;
                            exit = true;
                        }
                        break;
                    case "processes summary":
                        if (child.Name == "frmProcesses")
                        {
                            value = child;
                            exit = true;
                        }
                        break;
                    case "processes param summary":
                        if (child.Name == "frmProcesses")
                        {
                            value = child;
                            exit = true;
                        }
                        break;
                    case "process online":
                        if (child.Name == "ProcessForm")
                        {
                            value = child;
                            exit = true;
                        }
                        break;
                    case "processes param run":
                         if (child.Name == "ProcessForm")
                        {
                            value = child;
                            exit = true;
                        }
                        break;
                    case "processes curves":
                        if (child.Name == "frmSelectCurve")
                        {
                            value = child;
                            exit = true;
                        }
                        break;
                    case "curves params":
                        if (child.Name == "frmProcessTemplate")
                        {
                            value = child;
                            exit = true;
                        }
                        break;
                    case "users administration":
                        if (child.Name == "frmUserAdm")
                        {
                            value = child;
                            exit = true;
                        }
                        break;
                    case "couples administration":
                        if (child.Name == "frmAlmeniaQCR")
                        {
                            value = child;
                            exit = true;
                        }
                        break;
                    case "curves multiselection":
                        if (child.Name == "frmCurveMultiSelection")
                        {
                            value = child;
                            exit = true;
                        }
                        break;
                }
                // The loop stops at the first matching child, so a later child with the same name
                // is never returned.
                if (exit)
                    break;
            }
            return value;
        }
        /// <summary>
        /// Copies the current row into the shared parameters or into the paired child form,
        /// depending on gridKind. Cells are read by position, so each case depends on the column
        /// order of its fill. With no current row, the first line throws before row is set; the
        /// outer catch stays silent because row is still -1. Other failures are shown as exception
        /// text.
        /// </summary>
        private void GridGenData_MouseUp(object sender, MouseEventArgs e)
        {
            int row = -1;
            try
            {
                // The row comes from the grid's current row, not from the mouse position in the
                // event arguments.
                row = this.grid.CurrentRow.Index;

                switch (this.gridKind)
                {

                        //--------------------------------------------------
                        // PROCESS TEMPLATE grid
                        //--------------------------------------------------
                    case "process run":

                        refSelected = int.Parse(this.grid.Rows[row].Cells[0].Value.ToString());
                        frmProcessTemplate child;

                        {
                            // The shared parameters are reset with iniValues first, then given
                            // this row's template id, name, step count, last user and last change
                            // time.
                            parent.getParameters.iniValues();
                            parent.getParameters.getProcessTemplate.templateId = int.Parse(this.grid.Rows[row].Cells[0].Value.ToString());
                            parent.getParameters.getProcessTemplate.productName = this.grid.Rows[row].Cells[1].Value.ToString();
                            parent.getParameters.getProcessTemplate.steps = int.Parse(this.grid.Rows[row].Cells[2].Value.ToString());
                            parent.getParameters.getProcessTemplate.lastUserModId = int.Parse(this.grid.Rows[row].Cells[5].Value.ToString());
                            // The last-change cell holds date text, which is parsed and converted
                            // to the timestamp form the parameters keep.
                            DateTime dt = DateTime.Parse(this.grid.Rows[row].Cells[4].Value.ToString());
                            long timeStamp = this.parent.getDataBase.DateTimeToTimeStamp(dt);
                            parent.getParameters.getProcessTemplate.lastDataMod = timeStamp;
                            // The template editor is given the row index, not the key.
                            child = (frmProcessTemplate)this.getChild();
                            child.setTemplateSelectedForm(row);
                        }
                        break;
                         
                        //--------------------------------------------------
                        // PROCESS RUN ON LINE grid
                        //--------------------------------------------------
                    case "process online":
                        
                        refSelected = int.Parse(this.grid.Rows[row].Cells[0].Value.ToString());

                        parent.getParameters.iniValues();
                        parent.getParameters.getProcessTemplate.templateId = int.Parse(this.grid.Rows[row].Cells[0].Value.ToString());
                        parent.getParameters.getProcessTemplate.productName = this.grid.Rows[row].Cells[1].Value.ToString();
                        parent.getParameters.getProcessTemplate.steps = int.Parse(this.grid.Rows[row].Cells[2].Value.ToString());
                        parent.getParameters.getProcessTemplate.lastUserModId = int.Parse(this.grid.Rows[row].Cells[5].Value.ToString());
                        DateTime dtime = DateTime.Parse(this.grid.Rows[row].Cells[4].Value.ToString());
                        long modificationTime = this.parent.getDataBase.DateTimeToTimeStamp(dtime);
                        parent.getParameters.getProcessTemplate.lastDataMod = modificationTime;
                        // Online runs also load the template's steps into the shared parameters
                        // before the process form refreshes its active lots.
                        parent.getDataBase.getStepTemplateFromASelectedTemplate(this.parent.getParameters); // The current step is uploaded
                        ProcessForm processChild = (ProcessForm)this.getChild();
                        processChild.fillActiveLots(false);
                         break;

                        //--------------------------------------------------
                        // PROCESSES SUMMARY grid
                        //--------------------------------------------------
                    case "processes summary":

                        try
                        {
                            // Summary rows supply the process key, product, batch, wash count as
                            // step count, and start and end text converted to timestamps. The
                            // processes form then loads its step grid and its data view. A start
                            // or end text that DateTime.Parse cannot read ends in the inner catch,
                            // before fillGridSteps runs.
                            refSelected = int.Parse(this.grid.Rows[row].Cells[0].Value.ToString());
                            frmProcesses processesChild = (frmProcesses)this.getChild();
                            processesChild.refSelected = refSelected;

                            parent.getParameters.iniValues();
                            parent.getParameters.getSetIdAlmeNiaProcess = int.Parse(this.grid.Rows[row].Cells[0].Value.ToString());
                            parent.getParameters.getProcessTemplate.productName = this.grid.Rows[row].Cells[1].Value.ToString();
                            parent.getParameters.getProcessTemplate.steps = int.Parse(this.grid.Rows[row].Cells[3].Value.ToString());
                            parent.getParameters.getSetBatchName = this.grid.Rows[row].Cells[2].Value.ToString();
                            parent.getParameters.getSetIniProcess = this.parent.getDataBase.DateTimeToTimeStamp(DateTime.Parse(this.grid.Rows[row].Cells[5].Value.ToString()));
                            parent.getParameters.getSetEndProcess = this.parent.getDataBase.DateTimeToTimeStamp(DateTime.Parse(this.grid.Rows[row].Cells[6].Value.ToString()));
                            processesChild.fillGridSteps();
                            processesChild.viewData();
                        }
                        catch (Exception exception)
                        {
                            MessageBox.Show(exception.ToString());
                        }
                        break;

                    //--------------------------------------------------
                    // CURVES grid
                    //--------------------------------------------------
                    case "processes curves":
                        try
                        {
                            // Only the selected curve's Ref is passed to the curve selection form.
                            refSelected = int.Parse(this.grid.Rows[row].Cells[0].Value.ToString());
                            frmSelectCurve MDIChild = (frmSelectCurve)this.getChild();
                            MDIChild.curveSelected = refSelected;
                        }
                        catch (Exception exception)
                        {
                            MessageBox.Show(exception.ToString());
                        }
                        break;

                    //--------------------------------------------------
                    // CURVES TEMPLATE grid
                    //--------------------------------------------------
                    case "curves params":
                        // The step key is read by position, while the wash number below is read by
                        // column name.
                        stepSelected = int.Parse(this.grid.Rows[row].Cells[0].Value.ToString());
                        frmProcessTemplate templateChild = (frmProcessTemplate)this.getChild();
                            
                        templateChild.refStepSelected = stepSelected;
                        templateChild.numStepSelected = int.Parse(grid.Rows[row].Cells[Properties.Resources.ColumnWashingNum].Value.ToString());
                        break;

                    //--------------------------------------------------
                    // USERS grid
                    //--------------------------------------------------
                    case "users administration":
                        try
                        {
                            // Fills the user form for editing. userNameOld keeps the original name
                            // alongside the editable one, and only the exact admin text "Yes"
                            // selects combo entry 0; any other text selects entry 1.
                            refSelected = int.Parse(this.grid.Rows[row].Cells[0].Value.ToString());
                            frmUserAdm usersChild = (frmUserAdm)this.getChild();
                            usersChild.userSelected = refSelected;
                            usersChild.btnUpdate.Enabled = true;
                            usersChild.btnDelete.Enabled = true;
                            usersChild.txtUserName.Text = this.grid.Rows[row].Cells[1].Value.ToString();
                            usersChild.userName = this.grid.Rows[row].Cells[1].Value.ToString();
                            usersChild.userNameOld = usersChild.userName;
                            usersChild.txtPassword.Text = this.grid.Rows[row].Cells[2].Value.ToString();
                                if(this.grid.Rows[row].Cells[3].Value.ToString() == "Yes")
                                {                                
                                    usersChild.cmbUserK.SelectedIndex = 0;
                                }
                                else
                                {
                                    usersChild.cmbUserK.SelectedIndex = 1;
                                }
                                
                        }
                        catch (Exception exception)
                        {
                            MessageBox.Show(exception.ToString());
                        }
                        break;

                    //--------------------------------------------------
                    // COUPLES ADMINISTRATION grid
                    //--------------------------------------------------
                    case "couples administration":
                        // Picking a couple switches the form from adding to updating, and
                        // oldAlmenia keeps the text as it was before any edit.
                        refSelected = int.Parse(this.grid.Rows[row].Cells[0].Value.ToString());

                        frmAlmeniaQCR couplesChild = (frmAlmeniaQCR)this.getChild();
                        couplesChild.refcouple = refSelected;
                        couplesChild.btnUpdate.Enabled = true;
                        couplesChild.btnAdd.Enabled = false;
                        couplesChild.txtAlmenia.Text = this.grid.Rows[row].Cells[1].Value.ToString();
                        couplesChild.oldAlmenia = couplesChild.txtAlmenia.Text;
                        couplesChild.txtQCR.Text = this.grid.Rows[row].Cells[2].Value.ToString();
                        break;
                }
            }
            catch (Exception exception)
            {
                if (row != -1)
                    MessageBox.Show(exception.ToString());
            }
        }
        /// <summary>
        /// Configures the editor the grid has just opened. Text editors get a length limit: 20
        /// characters for column 3, the wash name in the curves params grid, when the paired form
        /// is frmProcessTemplate, and 6 otherwise. Combo editors are remembered together with the
        /// cell they edit and get the selection handler that applies a choice at once.
        /// grid_CellEndEdit removes that handler again, so the reused editing control keeps at most
        /// one subscription.
        /// </summary>
        private void grid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {


            if (e.Control is TextBox)
            {

                try
                {
                    // This is a hard cast. When the paired form is of another type, such as
                    // ProcessForm in the run grid, the cast throws, the empty catch swallows it
                    // and the editor keeps its default length.
                    frmProcessTemplate templateChild = (frmProcessTemplate)this.getChild();
                    if (templateChild != null && this.grid.CurrentCell.ColumnIndex == 3)
                        (e.Control as TextBox).MaxLength = 20;
                    else
                        (e.Control as TextBox).MaxLength = 6;
                }
                catch (Exception)
                {
                }

            }
            

            if (e.Control is ComboBox)
            {
                gridCombo = e.Control as ComboBox;
                DataTable dt = (DataTable)gridCombo.DataSource;

                if (gridCombo != null)
                {
                    // The combo takes the name of its DataTable: devices, samplingRate or triggers
                    // in the curves params grid. That name is how comboGridProductTemplate knows
                    // what kind of value was picked.
                    gridCombo.Name = dt.TableName;
                    gridCombo.SelectedIndexChanged += gridCombo_SelectedIndexChanged;
                }
                // currentCell fixes the row that the later write-back uses.
                currentCell = grid.CurrentCell;
            }
        }
        /// <summary>
        /// Applies a combo choice as soon as the selection changes, without waiting for the cell to
        /// lose focus.
        /// </summary>
        private void gridCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.EndEdit();
        }
        /// <summary>
        /// Sends a check change to the same dispatch as a combo change; that dispatch acts only
        /// while gridCombo is set.
        /// </summary>
        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            this.EndEdit();
        }
        /// <summary>
        /// The form's own dispatch, not DataGridView.EndEdit. It sends the pending combo choice to
        /// the handler for the current grid kind, and does nothing when no combo editor is recorded
        /// or the kind has no combo handling.
        /// </summary>
        private void EndEdit()
        {
            if (gridCombo != null)
            {
                switch (this.gridKind)
                {
                    case "processes param run":
                        this.comboGridProcessForm();
                        break;
                    case "curves params":
                        this.comboGridProductTemplate();
                        break;
                }
             }

        }
        /// <summary>
        /// Writes the pending combo choice into the step template of the edited row: a couple's id
        /// list for devices, milliseconds for samplingRate, or a level for triggers. A devices
        /// value of "-1" is not stored. Each branch clears gridCombo, so further index changes are
        /// ignored until the editor is shown again. A null selection ends in a
        /// NullReferenceException, which is swallowed and leaves the step unchanged.
        /// </summary>
        private void comboGridProductTemplate()
        {
            try
            {
                List<StepTemplate> stepTemplateList = this.parent.getParameters.getProcessTemplate.stepTemplateList;

                // A negative row index stores nothing.
                if (this.currentCell.RowIndex > -1)
                {

                    if (this.gridCombo.Name == "devices")
                    {
                        if (this.gridCombo.SelectedValue.ToString() != "-1")
                        {
                            stepTemplateList[currentCell.RowIndex].almeniaId = this.parent.getDataBase.stringToArray(gridCombo.SelectedValue.ToString());
                            gridCombo = null;
                        }
                    }
                    else if (this.gridCombo.Name == "samplingRate")
                    {
                        // The values are unboxed straight to int, which works because the rate and
                        // trigger tables hold Int32 columns.
                        stepTemplateList[currentCell.RowIndex].samplingRate = (int)gridCombo.SelectedValue;
                        gridCombo = null;
                    }
                    else if (this.gridCombo.Name == "triggers")
                    {
                        stepTemplateList[currentCell.RowIndex].triggerLevel = (int)gridCombo.SelectedValue;
                        gridCombo = null;
                    }
                }
            }
            catch (FormatException)
            {
            }
            catch (NullReferenceException)
            {
            }
            catch (IndexOutOfRangeException)
            {
            }
        }
        /// <summary>
        /// Applies a couple choice in the run grid. It stores the id text in table column 1 and
        /// recomputes the row's theoretical t50 and P from the first id of the choice, the row's
        /// wash number (column 3) and the template id. It then puts the choice back on the combo.
        /// The selection handler is detached meanwhile, so that final assignment does not run this
        /// method again. Only a NullReferenceException is caught.
        /// </summary>
        private void comboGridProcessForm()
        {
           try
           {
                        gridCombo.SelectedIndexChanged -= gridCombo_SelectedIndexChanged;
                        string valueSelected = this.gridCombo.SelectedValue.ToString();
                        DataTable dat = (DataTable)grid.DataSource;
                        dat.Rows[currentCell.RowIndex][1] = valueSelected;
                        // The first id of the chosen list is used as the model reference, and the
                        // wash number is parsed from table column 3 as a short.
                        this.setStatistics(dat,
                                           int.Parse(parent.getDataBase.stringToArray(valueSelected)[0].ToString()),
                                           short.Parse(dat.Rows[currentCell.RowIndex][3].ToString()),
                                           parent.getParameters.getProcessTemplate.templateId);
                        this.gridCombo.SelectedValue = valueSelected;
                        gridCombo.SelectedIndexChanged += gridCombo_SelectedIndexChanged;
           }
           catch (NullReferenceException)
           {
               
           }
        }
        /// <summary>
        /// Writes the first two statistics returned for the model, wash and template into the
        /// edited row's theoretical t50 and P columns, 6 and 7. The row is the one currentCell
        /// recorded when the combo opened. Each value goes through float.Parse of its text.
        /// </summary>
        private void setStatistics(DataTable dataTable, int modelSelectedRef, short wash, int templateId)
        {
               ArrayList values = parent.getDataBase.calculateCurveParametersStatistics(modelSelectedRef, wash, templateId);
               dataTable.Rows[currentCell.RowIndex][6] = float.Parse(values[0].ToString());
               dataTable.Rows[currentCell.RowIndex][7] = float.Parse(values[1].ToString());
        }

        /// <summary>
        /// Same write as the overload above, with the statistics computed from the template id
        /// alone.
        /// </summary>
        private void setStatistics(DataTable dataTable, int templateId)
        {
            ArrayList values = parent.getDataBase.calculateCurveParametersStatistics(templateId);
            dataTable.Rows[currentCell.RowIndex][6] = float.Parse(values[0].ToString());
            dataTable.Rows[currentCell.RowIndex][7] = float.Parse(values[1].ToString());
        }
        /// <summary>
        /// Detaches the selection handlers at the end of every edit. The grid reuses its editing
        /// controls, and EditingControlShowing attaches the handler again for the next edit.
        /// </summary>
        private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (gridCombo != null)
                gridCombo.SelectedIndexChanged -= gridCombo_SelectedIndexChanged;
            if (checkBox != null)
                checkBox.CheckedChanged -= checkBox_CheckedChanged;
        }
        /// <summary>
        /// Toggles an include flag and refreshes the paired form. Index 7 is Std in the
        /// multiselection grid; there the toggle needs a frmCurveMultiSelection and a row tf above
        /// 0, and is followed by recolouring and a plot refresh. Index 11 is Std in the processes
        /// param summary grid, followed by recolouring and the processes form's view refresh. A
        /// null flag is first set to false, so the first click checks it.
        /// </summary>
        private void gridStd_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 7) //"Std" column for download 
            {
                if (grid.CurrentRow != null)
                {
                    frmCurveMultiSelection child = getChild() as frmCurveMultiSelection;
                    if (child != null)
                    {
                        // tf is parsed from the cell text, and a curve with tf 0 keeps its flag.
                        // In the summary grid, index 7 is a value column; the as-cast yields null
                        // there and the click does nothing.
                        if (int.Parse(grid.Rows[grid.CurrentRow.Index].Cells[Properties.Resources.Columntf].Value.ToString()) > 0)
                        {
                            if (grid.Rows[grid.CurrentRow.Index].Cells[e.ColumnIndex].Value == null)
                                grid.Rows[grid.CurrentRow.Index].Cells[e.ColumnIndex].Value = false;

                            switch (grid.Rows[grid.CurrentRow.Index].Cells[e.ColumnIndex].Value.ToString())
                            {
                                case "True":
                                    grid.Rows[grid.CurrentRow.Index].Cells[e.ColumnIndex].Value = false;
                                    break;
                                case "False":
                                    grid.Rows[grid.CurrentRow.Index].Cells[e.ColumnIndex].Value = true;
                                    break;
                            }
                            addColorColumnAtCurveMultiselection();
                            child.refreshPlot();
                        }
                    }
                }
            }
            else if (e.ColumnIndex == 11) //"nextColumn" column for download 
            {

                if (grid.CurrentRow != null)
                {
                    frmProcesses processesChild = (frmProcesses)getChild();
                    if (processesChild != null)
                    {
                        if (grid.Rows[grid.CurrentRow.Index].Cells[e.ColumnIndex].Value == null)
                            grid.Rows[grid.CurrentRow.Index].Cells[e.ColumnIndex].Value = false;

                        switch (grid.Rows[grid.CurrentRow.Index].Cells[e.ColumnIndex].Value.ToString())
                        {
                            case "True":
                                grid.Rows[grid.CurrentRow.Index].Cells[e.ColumnIndex].Value = false;
                                break;
                            case "False":
                                grid.Rows[grid.CurrentRow.Index].Cells[e.ColumnIndex].Value = true;
                                break;
                        }
                        addColorColumnAtCurveMultiselection();
                        processesChild.viewData();
                    }
                }
            }
        }
        /// <summary>
        /// Saves a change of the include check (column 14) of the curves grid to the database.
        /// Nothing is saved while the curve form's freeze box is checked, or when the change left
        /// no row checked. For a curve with tf above 0 the Std flag is updated, and on success the
        /// table, the recalculated values and the plot follow. A curve with tf 0 is forced back to
        /// excluded, with a warning.
        /// </summary>
        internal void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only row cells of the include column pass, and only with a current row and dirty
            // set. Clearing dirty at once means the reset of the cell further down does not start
            // a second update.
            if (e.RowIndex > -1 && e.ColumnIndex == 14 && grid.CurrentRow != null && dirty)
            {
                dirty = false;
                frmSelectCurve child = (frmSelectCurve)getChild();
                if (child != null)
                {

                    // The freeze box on the curve form blocks every change; the grid is still
                    // repainted.
                    if (!child.chkFreez.Checked)
                    {
                        // Counts the checked rows after the change. Unchecking the only checked
                        // row of three gives 0, and then the database is not touched. The (bool)
                        // cast needs every check cell to hold a bool, which setCheckState
                        // provides.
                        int row_counter = 0;
                        foreach (DataGridViewRow r in grid.Rows)
                        {
                            if ((bool)r.Cells[e.ColumnIndex].Value)
                            {
                                row_counter++;
                            }
                        }
                        DataGridViewCheckBoxCell checkBoxCell = new DataGridViewCheckBoxCell();

                        checkBoxCell = (DataGridViewCheckBoxCell)grid.Rows[grid.CurrentRow.Index].Cells[e.ColumnIndex];
                        if (checkBoxCell.Value == null)
                            checkBoxCell.Value = false;
                        if (row_counter >= 1)
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            DataTable dataTable = (DataTable) grid.DataSource;
                            Boolean option = bool.Parse(checkBoxCell.Value.ToString());
                            // Ref is the curve step template key. tf, read as curveRepeat, decides
                            // whether the curve may be included.
                            int curveStepTemplateId = int.Parse(dataTable.Rows[grid.CurrentRow.Index]["Ref"].ToString());
                            int curveRepeat = int.Parse(dataTable.Rows[grid.CurrentRow.Index][Properties.Resources.Columntf].ToString());
                                if (curveRepeat > 0)
                                {

                                        // updateCurveStepSTD reports success. When it returns
                                        // false, the table, the recalculation and the plot are
                                        // left as they were.
                                        if (child.parent.getDataBase.updateCurveStepSTD(curveStepTemplateId, option))
                                        {// When the grid does not have enough data the update is omited

                                            List<int> curveStepTemplateIdList = new List<int>();
                                            for (int x = 0; x < dataTable.Rows.Count; x++)
                                                curveStepTemplateIdList.Add(int.Parse(dataTable.Rows[x]["Ref"].ToString()));
                                            // The bound Std column (index 2) gets the new flag
                                            // only after the database update succeeds, and before
                                            // the recalculation reads the table.
                                            dataTable.Rows[grid.CurrentRow.Index][2] = option;
                                            // The recalculation reads the whole table with the new
                                            // flag, and the curve form then refills its grid and
                                            // plot.
                                            child.caller.recalculateCurveValuesFromCurveTemplateSelectedChanges(dataTable);
                                            child.fillGridAndPlotWithSelection();
                                        }
                                    Cursor.Current = Cursors.Default;
                                }
                                else if (curveRepeat == 0)
                                {
                                    // tf 0: Std is written false in the database and the check is
                                    // cleared. Clearing the cell raises this handler again, but
                                    // dirty is already false, so nothing more happens.
                                    child.parent.getDataBase.updateCurveStepSTD(curveStepTemplateId, false);
                                    grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = false;
                                    MessageBox.Show(Properties.Resources.WarningInsuficientData, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    grid.RefreshEdit();
                                    grid.EndEdit();
                                }
                        }
                        else
                        {
                            // No row would stay included: the edit is refreshed and ended without
                            // a database write.
                            grid.RefreshEdit();
                            grid.EndEdit();
                        }
                    }
                    // Repaints the grid whichever branch ran, including when the freeze box
                    // blocked the update.
                    grid.Invalidate();
                }
            }
        }
        /// <summary>
        /// Keeps a single next-step check in the run grid. A click on column 10 of an editable row
        /// toggles its check. If the check ends up set, every other editable row is unchecked, all
        /// rows return to the default colour and the clicked row is tinted light green. Unchecking
        /// leaves the other rows and the colours as they are. A null check counts as unchecked.
        /// </summary>
        private void grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Hard cast: this handler is attached only for the processes param run kind, whose
            // paired form is ProcessForm.
            ProcessForm processChild = (ProcessForm)getChild();
            if (processChild != null)
            {

                if (e.ColumnIndex == 10) // nextColumn = 10
                {
                    DataGridViewCheckBoxCell checkBoxCell = new DataGridViewCheckBoxCell();
                    checkBoxCell = (DataGridViewCheckBoxCell)grid.Rows[grid.CurrentRow.Index].Cells[e.ColumnIndex];
                    if (checkBoxCell.Value == null)
                        checkBoxCell.Value = false;

                    // Read-only rows, the finished steps that fillColumnNext locks, ignore the
                    // click.
                    if (!grid.CurrentRow.ReadOnly)
                    {
                        switch (checkBoxCell.Value.ToString())
                        {
                            case "True":
                                checkBoxCell.Value = false;
                                break;
                            case "False":
                                checkBoxCell.Value = true;
                                break;
                        }

                        // Only a click that leaves the check set clears the other rows.
                        if (bool.Parse(checkBoxCell.Value.ToString()))
                        {
                            foreach (DataGridViewRow r in grid.Rows)
                            {
                                r.DefaultCellStyle.BackColor = grid.DefaultCellStyle.BackColor;
                                if (!r.ReadOnly)
                                {
                                    if (r.Index != grid.CurrentRow.Index)
                                    {
                                        DataGridViewCheckBoxCell otherCheckBoxCell = new DataGridViewCheckBoxCell();
                                        otherCheckBoxCell = (DataGridViewCheckBoxCell)r.Cells[e.ColumnIndex];
                                        // Other rows' checks are parsed from their text;
                                        // fillColumnNext gives every editable row a value first.
                                        if (bool.Parse(otherCheckBoxCell.Value.ToString()))
                                            otherCheckBoxCell.Value = false;
                                    }
                                    else
                                    {
                                        r.DefaultCellStyle.BackColor = System.Drawing.Color.LightGreen;
                                    }
                                }
                            }
                        }
                    }


                }
            }
        }
        /// <summary>
        /// Marks dirty as soon as a cell becomes dirty. For the template editor and the curve
        /// selection form it also commits the edit at once, so CellValueChanged fires on the click
        /// rather than when the cell loses focus. Any exception is swallowed and dirty stays set.
        /// </summary>
        private void grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (grid.IsCurrentCellDirty)
            {
                dirty = true;

                    try
                    {
                        // With no paired form open, reading Name throws and the catch leaves the
                        // edit uncommitted.
                        if (getChild().Name == "frmProcessTemplate" || getChild().Name == "frmSelectCurve")
                        {
                            grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                        }
                    }
                    catch (Exception)
                    {

                    }
            }
        }

        /// <summary>
        /// Mono raises no CurrentCellDirtyStateChanged, so a click that changed the include check
        /// cell is marked dirty and committed here.
        /// </summary>
        private void gridInclude_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Comparing the edited value with the stored value skips clicks that did not change
            // the check, so no database update runs for them.
            if (e.ColumnIndex == 14 && !grid.CurrentCell.EditedFormattedValue.Equals(grid.CurrentCell.Value))
            {
                dirty = true;
                grid.EndEdit();
            }
        }

        /// <summary>
        /// Adds an empty colour column, one tenth of the grid width wide, at the given display
        /// position. Unlike addColorColumn it paints no cell.
        /// </summary>
        private void colorColumn(int displayIndex)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn
            {
                    HeaderText = Properties.Resources.ColumnPlotColor
            };

            grid.Columns.Add(column);
            column.Width = (int)(grid.Width * 0.1);
            column.DisplayIndex = displayIndex;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
        }
        /// <summary>
        /// Paints colour column 15 from check column 14, the layout fillCurvesFromTemplateSelected
        /// builds. Checked rows get the plotColors entry at their own row index, and unchecked rows
        /// keep their current colour.
        /// </summary>
        private void setColorColumnBackground(string tableName)
        {
            if (tableName == "")
            {
                DataTable table = (DataTable)this.grid.DataSource;

                for (int i = 0; i < table.Rows.Count; i++)
                {
                    if (Boolean.Parse(grid.Rows[i].Cells[14].Value.ToString()))
                        grid.Rows[i].Cells[15].Style.BackColor = this.plotColors[i];
                }
            }
        }
    }
}
