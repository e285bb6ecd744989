/*
 * Shows a borderless, centered logo splash form and, when ddbbConnection is called, checks that
 * the database can be opened and brings its schema up to date. The constructor builds the layout
 * and shows the window at once, so the splash stays visible while callers run ddbbConnection and
 * tryQCRDeviceConnection. ddbbConnection ends the process if no connection can be made. Otherwise
 * it closes an unfinished last step, adds missing columns to t_StepTemplate, t_Steps and
 * t_TimerMethod by looking for one marker column per group, creates t_TimerMethod if it is absent,
 * and finally runs the sampling-rate revision while its flag is 0.
 */
using System;

using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using AlmeNia.Properties; //PARA ADMINITRAR LAS CULTURAS I, E Y ESPAÑOL  !!!

namespace AlmeNia
{
    public class SplashAlmeNia : Form
    {
        /// <summary>
        /// Stays null until ddbbConnection runs; every database step in that method goes through
        /// this one instance.
        /// </summary>
        ddbbGestor gestorDDBB;

        private System.ComponentModel.IContainer components = null;
        internal System.Windows.Forms.TableLayoutPanel MainLayoutPanel;


        public SplashAlmeNia()
        {
            

            InitializeComponent();
            // Showing the form here makes the splash visible as soon as it is constructed, before
            // any database or device check starts.
            this.Show();
        }

        public void ddbbConnection()
        {

            gestorDDBB = new ddbbGestor();


            // Environment.Exit ends the whole process, so nothing after this block runs without a
            // working connection.
            if (!(gestorDDBB.tryAConnection()))
            {
                MessageBox.Show(Resources.NoDataBase, Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Environment.Exit(0);
                return;
            }


            // Kept as an object because it is reused later to seed t_TimerMethod, where it is
            // compared with the first step id.
            object lastStepID;
            int numberOfDataInStepId = 0;
            bool isEnd = false;

            // Finds the step that owns the t_Value row with the largest DataId; a null result, as
            // with an empty table, skips the recovery block.
            lastStepID = gestorDDBB.selection("SELECT StepId FROM t_Value WHERE DataId = (SELECT MAX(DataId) AS lastId FROM t_Value)");
            if (lastStepID != null)
            {
                // Only positive step ids are handled; for example "7" parses to 7 and continues,
                // while 0 is skipped.
                if (int.Parse(lastStepID.ToString()) > 0)
                {
                    int stepId = int.Parse(lastStepID.ToString());
                    // The casts require selection to return a boxed int for the count and a boxed
                    // bool for isEnd.
                    numberOfDataInStepId = (int)(gestorDDBB.selection("SELECT Count(*) AS TotalRows FROM t_Value WHERE StepId =" + stepId));
                    isEnd = (bool)(gestorDDBB.selection("SELECT isEnd FROM t_Steps WHERE StepId =" + stepId));
                    if (!isEnd)
                    {
                        // The step is marked ended whatever its row count; only short steps also
                        // lose their data.
                        gestorDDBB.executeNonQuery("UPDATE t_Steps SET isEnd=true WHERE StepId =" + stepId);
                        // For example 30 stored values resets t50 and P and deletes the rows,
                        // while 31 or more keeps them.
                        if (numberOfDataInStepId < 31)
                        {
                            gestorDDBB.executeNonQuery("UPDATE t_Steps SET t50=0, P=0 WHERE StepId=" + stepId);
                            gestorDDBB.executeNonQuery("DELETE * FROM t_Value WHERE StepId=" + stepId);
                        }
                    }
                }
            }

            DataTable dbSchemaTable;
            dbSchemaTable = gestorDDBB.getTableSchema("t_StepTemplate");
            // Each schema row describes one table column, and its "ColumnName" cell holds that
            // column's name.
            DataColumn columnSchema = dbSchemaTable.Columns["ColumnName"];
            bool hasColumn = false;
            foreach (DataRow fieldRow in dbSchemaTable.Rows)
            {
                if (fieldRow[columnSchema].ToString() == "Mean")
                {
                    hasColumn = true;
                    break;
                }
                
            }

            dbSchemaTable.Clear();
            columnSchema = null;

            // Mean acts as the marker for both columns: StandardDeviation is added only when Mean
            // was missing and adding it succeeded.
            if (!hasColumn)
            {
                if (gestorDDBB.alterTable("ALTER TABLE t_StepTemplate ADD COLUMN Mean DOUBLE DEFAULT 0 NOT NULL;"))
                {
                    if (gestorDDBB.alterTable("ALTER TABLE t_StepTemplate ADD COLUMN StandardDeviation DOUBLE DEFAULT 0 NOT NULL;"))
                    {

                        // Sets both values only on rows whose Mean is null.
                        gestorDDBB.executeNonQuery("UPDATE t_StepTemplate SET Mean = 0, StandardDeviation = 0  WHERE IsNull( Mean) ;");

                    }
                }
            }

            hasColumn = false;
            dbSchemaTable = gestorDDBB.getTableSchema("t_StepTemplate");
            columnSchema = dbSchemaTable.Columns["ColumnName"];
            foreach (DataRow fieldRow in dbSchemaTable.Rows)
            {
                if (fieldRow[columnSchema].ToString() == "triggerLevel")
                {
                    hasColumn = true;
                    break;
                }

            }

            dbSchemaTable.Clear();
            columnSchema = null;


            // triggerLevel marks four columns; each ALTER runs only if the previous one succeeded,
            // so a failure leaves the later columns out.
            if (!hasColumn)
            {
                if (gestorDDBB.alterTable("ALTER TABLE t_StepTemplate ADD COLUMN triggerLevel INTEGER DEFAULT 150 NOT NULL;"))
                {
                    if (gestorDDBB.alterTable("ALTER TABLE t_StepTemplate ADD COLUMN sampleRate INTEGER DEFAULT 100 NOT NULL;"))
                    {
                        if (gestorDDBB.alterTable("ALTER TABLE t_StepTemplate ADD COLUMN runningDataNumber INTEGER DEFAULT 0 NOT NULL;"))
                        {
                            if (gestorDDBB.alterTable("ALTER TABLE t_StepTemplate ADD COLUMN dataExcluded INTEGER DEFAULT 10 NOT NULL;"))
                            {

                                // A row is backfilled only when all four new columns are null.
                                gestorDDBB.executeNonQuery("UPDATE t_StepTemplate SET triggerLevel = 150, sampleRate = 100, runningDataNumber = 0, dataExcluded = 10  WHERE IsNull(triggerLevel) AND IsNull(sampleRate) AND IsNull(runningDataNumber)  AND IsNull(dataExcluded);");
                            }
                        }
                    }
                }
            }
            hasColumn = false;
            dbSchemaTable.Clear();
            columnSchema = null;
            // The t_Steps schema is read once here and reused by the checks for triggerLevel,
            // Vini, Regression, t99 and the tf data type.
            dbSchemaTable = gestorDDBB.getTableSchema("t_Steps");
            columnSchema = dbSchemaTable.Columns["ColumnName"];
            DataColumn columnSchemaDataType = dbSchemaTable.Columns["DataType"];
            foreach (DataRow fieldRow in dbSchemaTable.Rows)
            {
                if (fieldRow[columnSchema].ToString() == "triggerLevel")
                {
                    hasColumn = true;
                    break;
                }

            }
            // Unlike the template chain, samplingRate is still attempted when adding triggerLevel
            // fails.
            if (!hasColumn)
            {
                if (gestorDDBB.alterTable("ALTER TABLE t_Steps ADD COLUMN triggerLevel INT DEFAULT 150 NOT NULL;"))
                {
                    gestorDDBB.executeNonQuery("UPDATE t_Steps SET triggerLevel = 150 WHERE IsNull(triggerLevel)");
                }

                if (gestorDDBB.alterTable("ALTER TABLE t_Steps ADD COLUMN samplingRate INT DEFAULT 100 NOT NULL;"))
                {
                    gestorDDBB.executeNonQuery("UPDATE t_Steps SET samplingRate = 100 WHERE IsNull(samplingRate)");
                }

            }
            hasColumn = false;
            foreach (DataRow fieldRow in dbSchemaTable.Rows)
            {
                if (fieldRow[columnSchema].ToString() == "Vini")
                {
                    hasColumn = true;
                    break;
                }

            }
            // Vini is the marker for both Vini and Vfinal; each one is added and backfilled
            // independently.
            if (!hasColumn)
            {
                if (gestorDDBB.alterTable("ALTER TABLE t_Steps ADD COLUMN Vini INT DEFAULT 0 NOT NULL;"))
                {
                    gestorDDBB.executeNonQuery("UPDATE t_Steps SET Vini = 0 WHERE IsNull(Vini)");
                }

                if (gestorDDBB.alterTable("ALTER TABLE t_Steps ADD COLUMN Vfinal INT DEFAULT 0 NOT NULL;"))
                {
                    gestorDDBB.executeNonQuery("UPDATE t_Steps SET Vfinal = 0 WHERE IsNull(Vfinal)");
                }

            }
            hasColumn = false;
            foreach (DataRow fieldRow in dbSchemaTable.Rows)
            {
                if (fieldRow[columnSchema].ToString() == "Regression")
                {
                    hasColumn = true;
                    break;
                }

            }
            if (!hasColumn)
            {
                if (gestorDDBB.alterTable("ALTER TABLE t_Steps ADD COLUMN Regression DOUBLE DEFAULT 0.00 NOT NULL;"))
                {
                    gestorDDBB.executeNonQuery("UPDATE t_Steps SET Regression = 0.0  WHERE IsNull(Regression) ;");
                }

            }
            hasColumn = false;
            foreach (DataRow fieldRow in dbSchemaTable.Rows)
            {
                if (fieldRow[columnSchema].ToString() == "t99")
                {
                    hasColumn = true;
                    break;
                }

            }
            if (!hasColumn)
            {

                if (gestorDDBB.alterTable("ALTER TABLE t_Steps ADD COLUMN t99 INTEGER DEFAULT 0 NOT NULL;"))
                {
                    gestorDDBB.executeNonQuery("UPDATE t_Steps SET t99 = 0 WHERE IsNull(t99) ;");
                }

            }

            // Widens tf to LONG only when the schema reports it as System.Int16; for example, a
            // value of 40000 exceeds the Int16 maximum of 32767.
            foreach (DataRow fieldRow in dbSchemaTable.Rows)
            {
                if (fieldRow[columnSchema].ToString() == "tf" && fieldRow[columnSchemaDataType].ToString()=="System.Int16")
                {
                    gestorDDBB.alterTable("ALTER TABLE t_Steps ALTER COLUMN tf LONG;");
                        break;
                }
               }
                dbSchemaTable.Clear();
                columnSchema = null;
                hasColumn = false;
            dbSchemaTable= gestorDDBB.getTableSchema("t_TimerMethod");
            // getTableSchema reports a missing table through the TableName "NotFound"; that is the
            // only case in which the table is created and seeded.
            if (dbSchemaTable.TableName=="NotFound")
            {
                gestorDDBB.executeNonQuery("CREATE TABLE t_TimerMethod (isThread BYTE);");
                object firstStepID = gestorDDBB.selection("SELECT StepId FROM t_Value WHERE DataId = (SELECT MIN(DataId) AS firstId FROM t_Value)");
                // Seed value: if value rows span several steps (first step 3, last step 7, or
                // the other way round), isThread is 0. A single step gives 1, and so does an
                // empty t_Value.
                if (lastStepID != null && firstStepID != null)
                {
                    // Both ids must be boxed ints for these casts to succeed.
                    if ((int)lastStepID != (int)firstStepID)
                    {
                        gestorDDBB.executeNonQuery("INSERT INTO t_TimerMethod (isThread) VALUES (0);");
                    }
                    else
                    {
                        if ((int)lastStepID == (int)firstStepID)
                        {
                            gestorDDBB.executeNonQuery("INSERT INTO t_TimerMethod (isThread) VALUES (1);");
                        }
                    }
                }
                else
                {
                    gestorDDBB.executeNonQuery("INSERT INTO t_TimerMethod (isThread) VALUES (1);");
                }
            }
             
           
            hasColumn = false;
            dbSchemaTable.Clear();
            columnSchema = null;
            // The schema is read again so that a t_TimerMethod created just above, which has only
            // isThread, is also checked for the flag column.
            dbSchemaTable = gestorDDBB.getTableSchema("t_TimerMethod");
            columnSchema = dbSchemaTable.Columns["ColumnName"];
            foreach (DataRow fieldRow in dbSchemaTable.Rows)
            {
                if (fieldRow[columnSchema].ToString() == "samplingRateRevisionDone")
                {
                    hasColumn = true;
                    break;
                }

            }
            if (!hasColumn)
            {
                if (gestorDDBB.alterTable("ALTER TABLE t_TimerMethod ADD COLUMN samplingRateRevisionDone INTEGER DEFAULT 0 NOT NULL;"))
                {
                    gestorDDBB.executeNonQuery("UPDATE t_TimerMethod SET samplingRateRevisionDone = 0 WHERE IsNull(samplingRateRevisionDone) ;");
                }
            }
            hasColumn = false;
            dbSchemaTable.Clear();
            columnSchema = null;
            // Runs the revision while the flag is 0; this method only reads the flag and never
            // writes a nonzero value.
            if ((int)(gestorDDBB.selection("SELECT samplingRateRevisionDone FROM t_TimerMethod")) == 0)
            {
                gestorDDBB.samplingRateRevision();
            }
        }


        /// <summary>
        /// A missing device only shows an informational message; unlike a missing database, startup
        /// continues.
        /// </summary>
        public void tryQCRDeviceConnection()
        {
            if (!new usbMMDevice().CheckIfPresentAndGetUSBDevicePath())
                MessageBox.Show(Resources.NoDevicePresent, Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A single 480-pixel column with three percentage rows, over the logo drawn as a zoomed
        /// background, fills the 480x267 client area.
        /// </summary>
        private void InitializeComponent()
        {
            this.MainLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // MainLayoutPanel
            // 
            this.MainLayoutPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.MainLayoutPanel.BackgroundImage = Resources.LogoR;
            this.MainLayoutPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.MainLayoutPanel.ColumnCount = 1;
            this.MainLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 480F));
            this.MainLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.MainLayoutPanel.Name = "MainLayoutPanel";
            this.MainLayoutPanel.RowCount = 3;
            this.MainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.68231F));
            this.MainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 76.09384F));
            this.MainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.22384F));
            this.MainLayoutPanel.Size = new System.Drawing.Size(480, 267);
            this.MainLayoutPanel.TabIndex = 1;
            // 
            // SplashAlmeNia
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(480, 267);
            this.Controls.Add(this.MainLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SplashAlmeNia";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SplashAlmeNia";
            this.ResumeLayout(false);
        }
       
    }
}
