/*
 * Reads and writes the program's one Access database through OLE DB. It covers logins and users,
 * device couples, process templates and their step templates, lots, recorded steps with their
 * curve points, audit entries and global parameters. Every method shares one set of connection,
 * command, reader and transaction fields, so each operation opens through openDDBB_Reader,
 * openDDBB_NQ or openDDBB_NQ_W, then uses myDataReader or myTrans, and must end with the matching
 * close call before the next operation begins. Errors are caught inside nearly every method and
 * shown in a message box, and the method then returns whatever default or partial result it had
 * built. Many writes run inside a transaction that is committed only after the user confirms a
 * dialog. Times are stored as whole seconds counted from 1970-01-01, and step template tf values
 * are stored at ten times the value shown on screen.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Threading;

namespace AlmeNia
{
    /// <summary>
    /// The class holds no business data of its own, only the shared ADO.NET objects and the step
    /// and couple pair used by the template search predicates. Every method overwrites the same
    /// fields, so two operations on one instance cannot overlap. samplingRateRevision is the one
    /// place where a nested update runs, and it saves and restores myConnection around that update.
    /// </summary>
    public class ddbbGestor
    {

        /// <summary>
        /// Clase encargada de la comunicación con la base de datos
        /// </summary>
        OleDbConnection myConnection;
        /// <summary>
        /// The command of the current operation. The close methods close its Connection. Parameters
        /// are bound by position, because OLE DB matches each ? marker by order and ignores the
        /// names given to AddWithValue.
        /// </summary>
        OleDbCommand myCommand;
        /// <summary>
        /// The reader of the current query. It is set by openDDBB_Reader, or by callers that run
        /// ExecuteReader on a command opened with openDDBB_NQ_W. closeDDBB_Reader closes it.
        /// </summary>
        OleDbDataReader myDataReader;
        /// <summary>
        /// The transaction started by openDDBB_NQ. Each caller commits or rolls it back itself
        /// before calling closeDDBB_NQ. Work still pending when the connection closes is rolled
        /// back, as OleDbConnection.Close does for pending transactions.
        /// </summary>
        OleDbTransaction myTrans;
        /// <summary>
        /// Jet 4.0 connection string. The data source is an .mdb file under an Almenia\QCR folder
        /// beneath the machine's common documents folder, and that path is resolved once, when the
        /// object is created.
        /// </summary>
        private string txtdbConnection = @"Provider=Microsoft.Jet.OLEDB.4.0;Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER ;Data Source=" + Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + @"\Almenia\QCR\AlmeniaDDBBv2.mdb";
        /// <summary>
        /// Holds the DataSource of the connection most recently created by the connection methods.
        /// </summary>
        String dataBase;

        //variables globales
        OleDbDataAdapter OleDbDataAdapter;
        /// <summary>
        /// The step number that findStepTemplate and findStepTemplateByStep compare against.
        /// updateStepProcessCouple and addAProcessStep set it just before calling FindIndex,
        /// because a Predicate delegate takes only the list element as its argument.
        /// </summary>
        short step;
        /// <summary>
        /// The couple id that findStepTemplate compares with the first couple of each step
        /// template. It starts at -1 and is set together with step.
        /// </summary>
        int couple=-1;


        /// <summary>
        /// Constructor ddbbGestor
        /// </summary>
        public ddbbGestor()
        {
            // Starts with an empty data source name. No connection exists until one of the open
            // methods runs.
            dataBase = "";
        }

        /// <summary>
        /// Metodo que verifica que la connexión es postible.
        /// </summary>
        /// <returns></returns>
        public bool tryAConnection()
        {
            // Opens and closes a connection, and tries a second time if the first attempt throws.
            // It reports whether either attempt opened. The connection is closed after both
            // attempts, so the method only tests whether the database file can be reached.
            bool hasOpened = true;
            try
            {
                myConnection = new OleDbConnection(txtdbConnection);
                dataBase = myConnection.DataSource;
                myConnection.Open();
               
                hasOpened = true;
            }
            catch (Exception)
            {
                hasOpened = false;
            }
            finally
            {
                // Close also runs when Open threw. Closing a connection that never opened does
                // nothing.
                myConnection.Close();
            }

            // A second attempt with the same connection string. Its outcome replaces that of the
            // first attempt.
            if (!hasOpened)
            {
                try
                {
                    myConnection = new OleDbConnection(txtdbConnection);
                    dataBase = myConnection.DataSource;
                    myConnection.Open();
                    hasOpened = true;

                }
                catch (Exception)
                {
                    hasOpened = false;
                }
                finally
                {
                    myConnection.Close();
                }
            }


            // True when either attempt opened the connection, false when both threw.
            return hasOpened;

        }

        /// <summary>
        /// Mètodo de conexión
        /// </summary>
        private void setAConnection()
        {
            // On success the connection is left open for the caller's command. A failed first
            // attempt closes it and tries once more. A second failure is swallowed, so callers
            // learn of it only when their command runs on a closed connection and throws
            // InvalidOperationException, which their own catch blocks then show.
            bool hasOpened = true;
            try
            {
                myConnection = new OleDbConnection(txtdbConnection);
                dataBase = myConnection.DataSource;
                myConnection.Open();
            }
            catch (Exception)
            {
                hasOpened = false;
            }
            finally
            {
                // Only a failed attempt closes the connection here. A successful one has to stay
                // open for the command that follows.
                if (!hasOpened)
                {
                    myConnection.Close();
                }
            }


            if (!hasOpened)
            {
                
                try
                {
                    myConnection = new OleDbConnection(txtdbConnection);
                    dataBase = myConnection.DataSource;
                    myConnection.Open();
                    hasOpened = true;

                }
                catch (Exception)
                {
                    
                }
                finally
                {
                    if (!hasOpened)
                    {
                        myConnection.Close();
                    }
                }
            }

        }

        #region Métodos de acceso a datos

        /// <summary>
        /// Mètodo per obrir una connexió i llegir nomès dades.
        /// </summary>
        /// <param name="query">
        /// Sístema query de sqloledb.
        /// </param>
        public void openDDBB_Reader(String query)
        {
            // Opens the connection. If both open attempts failed, the ExecuteReader below throws
            // because the connection is closed.
            setAConnection();
            myCommand = new OleDbCommand(query, myConnection);
            // The reader stays bound to the open connection. The caller must call closeDDBB_Reader
            // afterwards and must not start another operation before then, or myConnection,
            // myCommand and myDataReader are overwritten.
            myDataReader = myCommand.ExecuteReader();
        }

        /// <summary>
        /// Mètodo per obrir una connexió NON-QUERY amb transaccions.
        /// </summary>
        /// <param name="noQuery">
        /// Sístema noQuery de sqloledb. S'utilitza per insertar, eliminar i actualitzar.
        /// </param>
        public void openDDBB_NQ(String noQuery)
        {
            // Opens a connection for an insert, update or delete that runs in a local transaction.
            setAConnection();
            myCommand = new OleDbCommand(noQuery, myConnection);
            // The transaction is assigned to the command before it executes, because a command on
            // a connection with a pending local transaction must be enlisted in that transaction.
            // The caller commits or rolls back through myTrans.
            myTrans = myConnection.BeginTransaction();
            myCommand.Transaction = myTrans;
        }

        /// <summary>
        /// Mètodo per obrir una connexió NON-QUERY sense transaccions.
        /// </summary>
        /// <param name="noQuery">
        /// Sístema noQuery de sqloledb. S'utilitza per insertar, eliminar i actualitzar.
        /// </param>
        public void openDDBB_NQ_W(String noQuery)
        {
            // No transaction is started. Callers use this for parameterised SELECTs: they add ?
            // parameters, call ExecuteReader themselves and close with closeDDBB_Reader.
            setAConnection();
            myCommand = new OleDbCommand(noQuery, myConnection);

        }

        /// <summary>
        /// Mètodo per tancar la connexió i lectura de dades.
        /// </summary>
        public void closeDDBB_Reader()
        {
            // Closes the connection, the command's connection and the reader, in that order; each
            // close is harmless on an object that is already closed. A reader must have been
            // assigned at least once on this instance before this is called.
            myConnection.Close();
            myCommand.Connection.Close();
            myDataReader.Close();

        }

        /// <summary>
        /// Mètodo per tancar la connexió NON-QUERY per 
        /// </summary>
        public void closeDDBB_NQ()
        {
            // Does not touch myTrans. Commit or roll back before calling this, because the close
            // discards pending changes.
            myConnection.Close();
            myCommand.Connection.Close();
        }

        /// <summary>
        /// Mètodo per tancar una connexió Non-query sense transaccions
        /// </summary>
        public void closeDDBB_NQ_W()
        {
            // Closes the connection of an operation opened with openDDBB_NQ_W. No transaction is
            // involved.
            myConnection.Close();
            myCommand.Connection.Close();
        }

        #endregion

        #region Métodos de base de datos

        //Mètodes per a la revisió de condicions de la base de dades
        
        /// <summary>
        /// Mètode que revisa els timmings de divubuixada de les corbes
        /// </summary>
        public void samplingRateRevision()
        {
          
            // Works in two passes. The first collects the ids of steps whose samplingRate is still
            // 100. The second measures, for each such step, the spacing of its recorded x values
            // and rewrites samplingRate through updateSamplingRate.
            string query = "";
            
            List<int> steps = new List<int>();
            
            try
            {
                // Every step is read, and the filtering is done in code by the test below.
                query = "SELECT t_Steps.StepId, t_Steps.samplingRate FROM t_Steps";
                this.openDDBB_Reader(query);

                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        // Only a stored rate of exactly 100 marks a step for revision. Steps with
                        // any other rate are left alone.
                        if (myDataReader.GetInt32(1) == 100)
                        {
                            steps.Add(myDataReader.GetInt32(0));
                        }
                    }

                    
                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);

            }
            finally
            {
                // Closed in finally, so the second pass starts with no reader open even when the
                // first query failed.
                this.closeDDBB_Reader();
            }

            // With no step at 100, nothing else runs, including the done flag update further down.
            if (steps.Count > 0)
            {

                foreach (int reference in steps)
                {

                    try
                    {
                        int register = 0;
                        double first = 0;
                        double second = 0;

                        // Points are read in DataId order, so register counts positions along the
                        // curve: index 4 is the fifth point and index 5 the sixth.
                        query = "SELECT xValue FROM t_Value WHERE t_Value.StepId = " + reference + " ORDER BY DataId";
                        this.openDDBB_Reader(query);
                        if (myDataReader.HasRows)
                        {

                            while (myDataReader.Read())
                            {
                                // Only the fifth and sixth x values are used to measure the
                                // interval.
                                if (register == 4)
                                {
                                    first = (float)myDataReader.GetDouble(0);

                                }
                                else if (register == 5)
                                {
                                    second = myDataReader.GetDouble(0);
                                    // dif is the gap between the fifth and sixth x values times
                                    // 1000, truncated toward zero. For x values 2.0 and 2.25 it is
                                    // 250, which lies inside the 160 to 36000 window and which
                                    // updateSamplingRate maps to 300.
                                    int dif = (int)((second - first) * 1000);
                                    if ((dif > 160) && (dif < 36000))
                                    {
                                        // The update opens its own connection in myConnection; the
                                        // reader's is put back so that it is closed below.
                                        OleDbConnection readerConnection = myConnection;
                                        this.updateSamplingRate(reference, dif);
                                        myConnection = readerConnection;
                                    }
                                   
                                }
                                else if (register > 5)
                                {
                                    // Reading stops after the sixth point, since later points are
                                    // not needed.
                                    break;

                                }

                                // Counts the points read so far for the current step.
                                register++;


                            }
                        }

                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, Properties.Resources.AlmeNia, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);

                    }
                    finally
                    {
                        // The finally closes this step's reader. Because of the restore just
                        // above, it closes the reader's connection and not the update's.
                        this.closeDDBB_Reader();
                    }

                    try
                    {

                        // Sets the revision flag on every t_TimerMethod row. This update sits
                        // inside the per-step loop, so it runs once for each step collected in the
                        // first pass.
                        query = "UPDATE t_TimerMethod SET samplingRateRevisionDone = 1";
                        this.openDDBB_NQ(query);
                        myCommand.ExecuteNonQuery();
                        myTrans.Commit();

                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, null);

                    }
                    finally
                    {
                        this.closeDDBB_NQ();
                    }
                }
            }


        }
        /// <summary>
        /// Mètode qye actualitza el timmin de la grafica
        /// </summary>
        /// <param name="reference">
        /// id de la corba que s'ha de modificar
        /// </param>
        /// <param name="dif">
        /// el timmin de la gràfica
        /// </param>
        private void updateSamplingRate(int reference, int dif)
        {
         
            // Maps the measured gap onto one of six nominal rates, using intervals whose bounds
            // are excluded. A gap that falls between bands, such as 500 or 5000, returns without
            // touching the database.
            int samplingRate = 0;
            // A gap of 200, for example, selects 200, and 9500 selects 10000.
            if ((dif > 160) && (dif < 240))
            {
                samplingRate = 200;
            }
            else if ((dif > 240) && (dif < 360))
            {
                samplingRate = 300;
            }
            else if ((dif > 800) && (dif < 1200))
            {
                samplingRate = 1000;
            }
            else if ((dif > 2400) && (dif < 3600))
            {
                samplingRate = 3000;
            }
            else if ((dif > 8000) && (dif < 12000))
            {
                samplingRate = 10000;
            }
            else if ((dif > 24000) && (dif < 36000))
            {
                samplingRate = 30000;
            }
            else
            {
                // No band matched, so the stored rate stays as it is.
                return;
            }

            try
            {
                // Parameters are bound in order, so samplingRate has to be added before StepId to
                // match the two ? markers.
                string query = "UPDATE t_Steps SET samplingRate = ? WHERE StepId = ?";
                this.openDDBB_NQ(query);
                myCommand.Parameters.AddWithValue("samplingRate", samplingRate);
                myCommand.Parameters.AddWithValue("StepId", reference);
                myCommand.ExecuteNonQuery();
                myTrans.Commit();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);

            }
            finally
            {
                // Closes the update's connection. samplingRateRevision then restores its own
                // reader connection into myConnection.
                this.closeDDBB_NQ();
            }
        }
                
        //Mètodes de tractament i accés general 

        /// <summary>
        /// Mètode que transforma el timestamp entrat per el corresponent valor de data.
        /// </summary>
        /// <param name="timestamp">
        /// TimeStamp a transformar
        /// </param>
        /// <returns>
        /// Un string amb la data corresponent
        /// </returns>
        internal string timeStampToDate(long timestamp)
        {
            // Treats the value as whole seconds after 1970-01-01 00:00, with no time zone
            // conversion. 86400 becomes 1970-01-02.
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            epoch = epoch.AddSeconds(timestamp);

            // Uses the current culture's short date pattern, with no time part.
            return epoch.ToShortDateString();
        }

        /// <summary>
        /// Mètode que transforma el timestamp entrat per el corresponent valor de data i hora.
        /// </summary>
        /// <param name="timestamp">
        /// TimeStamp a transformar
        /// </param>
        /// <returns>
        /// El string de la data convertida
        /// </returns>
        internal String timeStampToDateTime(long timestamp)
        {
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            epoch = epoch.AddSeconds(timestamp);
            // The culture is rebuilt from the current thread culture's name. ToString with a
            // format provider uses the general date and time pattern, so the output holds both
            // date and time.
            CultureInfo ci = new CultureInfo(Thread.CurrentThread.CurrentCulture.Name);
            return epoch.ToString(ci);

        }

        /// <summary>
        /// Converts seconds from 1970-01-01 into display text.
        /// </summary>
        internal String timeStampToDateTime_yyyymmdd(long timestamp)
        {
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            epoch = epoch.AddSeconds(timestamp);
            string format = "yyyyMMdd";
            string format1 = epoch.ToString(format);

            // Returns the short date, one space and the short time, in the current culture. For 0
            // that is midnight of 1970-01-01.
            return epoch.ToShortDateString() + " " + epoch.ToShortTimeString();


        }

        /// <summary>
        /// Reverse of the conversions above. Every caller passes DateTime.Now, so the stored value
        /// counts local time, not UTC.
        /// </summary>
        internal long DateTimeToTimeStamp(DateTime ptime)
        {
            // The subtraction ignores DateTime.Kind, and the cast drops any fraction of a second:
            // 10.9 seconds after the epoch is stored as 10.
            TimeSpan epoch = ptime - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return (long)epoch.TotalSeconds;
        }

        /// <summary>
        /// Mètode que executa les comandes llegides per la ddbb
        /// </summary>
        /// <param name="query">Query de sql a executar</param>
        /// <returns>El resultat de l'operació</returns>
        internal Boolean executeNonQuery(String query)
        {
            // Runs one statement in its own committed transaction and returns false when any step
            // throws.
            bool result = true;
            try
            {
                openDDBB_NQ(query);
                myCommand.ExecuteNonQuery();
                myTrans.Commit();
                // The connection is closed here after the commit and again in finally. A second
                // close on a closed connection has no effect.
                closeDDBB_NQ();

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);
                result = false;
            }
            finally
            {
                closeDDBB_NQ();
            }
            return result;
        }

        #endregion

        #region Métodos de alteración

        /// <summary>
        /// Mètode per obtenir l'esquema d'una taula de la ddbb
        /// </summary>
        /// <param name="tableName">Nom de la taula</param>
        /// <returns>L'esquema de la taula</returns>
        internal DataTable getTableSchema(String tableName)
        {
            // Returns the column schema of a table without reading rows. It gives null on a
            // general failure, an empty table named NotFound for one specific OLE DB error code,
            // and otherwise the GetSchemaTable result with one row per column.
            DataTable tableSchema = null;

            try
            {

                myConnection = new OleDbConnection(txtdbConnection);
                // The table name is joined into the SQL text, so it must be a valid Jet table name
                // exactly as written.
                myCommand = new OleDbCommand("SELECT * FROM " + tableName, myConnection);
                myCommand.Connection.Open();
                // SchemaOnly asks the provider for column information only. The reader is not
                // closed here, only the connection.
                myDataReader = myCommand.ExecuteReader(CommandBehavior.SchemaOnly);
                tableSchema = myDataReader.GetSchemaTable();
                
            }
            catch (OleDbException e)
            {
                // OleDbException codes other than this one leave the result null and show no
                // message.
                if (e.ErrorCode.ToString().Equals("-2147467259"))
                {
                    // Callers can tell this case from other failures by the table name NotFound.
                    tableSchema = new DataTable("NotFound");
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);
            }
            finally
            {
                myConnection.Close();
                myCommand.Connection.Close();
            }
            return tableSchema;
        }

        /// <summary>
        /// Método para alterar una tabla en concreto de la ddbb
        /// </summary>
        /// <param name="query">Query con la acción a tomar</param>
        /// <returns>Boolean con el resultado de la operación</returns>
        internal Boolean alterTable(String query)
        {

            // Returns false on any failure and shows no message. The statement runs without a
            // transaction, so a successful change is applied at once.
            bool result = true;

            try
            {
                setAConnection();
                myCommand = new OleDbCommand(query, myConnection);
                // Meant for statements that return no rows, such as ALTER TABLE text built by the
                // caller.
                myCommand.ExecuteNonQuery();


            }
            catch (Exception)
            {
                result = false;

            }
            finally
            {
                myConnection.Close();
                myCommand.Connection.Close();
            }
            return result;
        }

        #endregion

        #region Métodos de login

        /// <summary>
        /// Mètode que verifica l'accés de l'usuari a l'aplicació.
        /// </summary>
        /// <param name="username">Nom d'usuari</param>
        /// <param name="password">Password</param>
        /// <param name="userRef">Referència de l'usuari</param>
        /// <param name="isAdm">Indica si es un usuari administrador o no</param>
        /// <returns>
        /// True si l'usuari pot accedir. False si no.
        /// </returns>
        public Boolean verifyLogin(string username, string password, ref int userRef, ref Boolean isAdm)
        {
            // Matches an active user by name and password through positional parameters. Null
            // arguments are sent as empty strings. When several rows match, the reference and the
            // admin flag come from the last row read.
            String query = null;
            Boolean trobat = false;
            try
            {
                // Both values are bound as parameters, so quotes in a name or password are
                // compared as text and do not change the SQL.
                query = "SELECT * FROM t_User WHERE UserName = ? AND PassW = ? AND Active=1 ; ";
                this.openDDBB_NQ_W(query);
                myCommand.Parameters.AddWithValue("UserName", username ?? "");
                myCommand.Parameters.AddWithValue("PassW", password ?? "");
                myDataReader = myCommand.ExecuteReader();

                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        // Depends on the t_User column order: column 0 is read as the user
                        // reference and column 3 as the admin flag.
                        userRef = myDataReader.GetInt32(0);
                        isAdm = myDataReader.GetBoolean(3);
                    }
                }
                // HasRows still reports correctly after the rows have been read, so the result is
                // true exactly when at least one row matched.
                trobat = myDataReader.HasRows;

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                MessageBox.Show(e.StackTrace);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            // False also when the query threw. In that case the error text and the stack trace are
            // shown first, in two message boxes.
            return trobat;
        }     

        #endregion

        #region Métodos de llistats

        /// <summary>
        /// Mètode que retorna les taules () demanades per un dataset.
        /// </summary>
        /// <param name="noQuery">
        /// Sístema query de sqloledb.
        /// </param>
        /// <param name="table">
        /// Taula del dataset a omplir.
        /// </param>
        /// <param name="dataSet">
        /// DataSet on colocará la llista.
        /// </param>
        internal void populateList(string noQuery, string table, ref DataSet dataSet)
        {

            // Adds the query's rows to the named table of the caller's DataSet. Fill creates that
            // table with the query's columns when it does not exist yet.
            try
            {

                setAConnection();
                myCommand = new OleDbCommand(noQuery, myConnection);
                OleDbDataAdapter = new OleDbDataAdapter(myCommand);
                // Fill reads every row before returning, so nothing is left to read when the
                // connection is closed below.
                OleDbDataAdapter.Fill(dataSet, table);

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);

            }
            finally
            {
                // Closes the connection directly rather than through closeDDBB_Reader, since no
                // reader of this class was opened.
                myCommand.Cancel();
                myConnection.Close();
            }


        }
        
        /// <summary>
        /// Mètode que retorna la informàció de la taula de lots lligada o un procès.
        /// </summary>
        /// <param name="query">
        /// Query de SQL que permet l'obtenció de les dades
        /// </param>
        /// <param name="dataTable">
        /// Taula dels resultats.
        /// </param>
        internal void populateLotsList(string query, ref DataTable dataTable)
        {

            // The open happens before the try block, so a failure to run the query goes to the
            // caller instead of being shown here.
            this.openDDBB_Reader(query);

            DataRow row = null;
            try
            {

                // The query must return, in order, an Int32 id, a lot text and an Int32 timestamp.
                if (myDataReader.HasRows)
                {

                    while (myDataReader.Read())
                    {
                        row = dataTable.NewRow();
                        row[0] = myDataReader.GetInt32(0);
                        // Column 1 joins the lot text and the short date of the seconds value: a
                        // lot L1 at 86400 seconds shows as L1 followed by a comma, a space and
                        // 1970-01-02.
                        row[1] = myDataReader.GetString(1) + ", " + this.timeStampToDate(myDataReader.GetInt32(2));
                        dataTable.Rows.Add(row);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                MessageBox.Show(e.StackTrace);
            }
            finally
            {
                // Closes only the connection. The reader is left in place for the next open to
                // replace.
                myCommand.Cancel();
                myConnection.Close();
            }

        }

        /// <summary>
        /// Popula una llista de passos per treballar en online
        /// </summary>
        /// <param name="query">La query</param>
        /// <param name="dataTable">La taula on s'inserirà</param>
        internal void populateStepsList(string query, ref DataTable dataTable)
        {
            // As in populateLotsList, the open sits outside the try block, so query failures go to
            // the caller.
            this.openDDBB_Reader(query);

            DataRow row = null;
            try
            {

                if (myDataReader.HasRows)
                {

                    while (myDataReader.Read())
                    {

                        row = dataTable.NewRow();
                        row[0] = myDataReader.GetInt32(0);
                        // Builds a label such as Step 2: followed by two texts separated by a
                        // comma. The step number is read as Int16 from column 2, and the texts
                        // from columns 1 and 3.
                        row[1] ="Step " +  myDataReader.GetInt16(2).ToString() + ": " +  myDataReader.GetString(1) + ", " + myDataReader.GetString(3);
                        dataTable.Rows.Add(row);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                MessageBox.Show(e.StackTrace);
            }
            finally
            {
                myCommand.Cancel();
                myConnection.Close();
            }
        }

        /// <summary>
        /// Mètode que retorna el llistat d'usuaris
        /// </summary>
        /// <param name="t">
        /// La taula on anirà aquesta informació
        /// </param>
        /// <returns>
        /// La taula de tots els usuaris
        /// </returns>
        public DataTable getUsers(DataTable t)
        {
            string query = null;
            DataRow dr = null;
            try
            {
                // Only active users are listed. deleteUser disables a user by setting Active to 0.
                query = "SELECT UserName, PassW, IsAdm, UserRef FROM t_User WHERE Active=1";

                this.openDDBB_Reader(query);

                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        // Target columns are fixed by position: 0 reference, 1 name, 2 password, 3
                        // the Yes or No admin text. The caller's table must have at least four
                        // columns in that order.
                        dr = t.NewRow();
                        dr[1] = myDataReader.GetString(0);
                        dr[2] = myDataReader.GetString(1);

                        // Stores the admin flag as the text Yes or No rather than as a boolean.
                        if (myDataReader.GetBoolean(2))
                        {
                            dr[3] = "Yes";
                        }
                        else
                        {
                            dr[3] = "No";
                        }
                        dr[0] = myDataReader.GetInt32(3);
                        t.Rows.Add(dr);
                    }



                }
                else
                {
                    // An empty result only shows a notice. The caller still receives its table,
                    // unchanged.
                    MessageBox.Show(Properties.Resources.NoCoincidencesFound, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                }
                // A return inside try still runs finally, so the reader is closed before the
                // caller gets the table.
                return t;

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                MessageBox.Show(e.StackTrace);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return t;
        }

        /// <summary>
        /// Mètode que retorna el llistat de sessions
        /// </summary>
        /// <param name="t">
        /// La taula on anirà aquesta informació
        /// </param>
        /// <returns>
        /// La taula de tots els processos tancats
        /// </returns>
        public DataTable getProcessesV1(DataTable t)
        {
            string query = null;
            DataRow dr = null;
            try
            {
                // Lists finished processes, those with isProcessEnd true, joined with their
                // template and user, newest start first.
                query = "SELECT t_Process.ProcessId, t_ProcessTemplate.ProductName, t_Process.Lot, t_ProcessTemplate.Steps, t_User.UserName, t_Process.ProcessStart, t_Process.ProcessEnd ";
                query += " FROM t_Process, t_ProcessTemplate, t_User ";
                // The joins drop any process whose template or user row is missing.
                query += " WHERE t_Process.isProcessEnd=true AND t_Process.TemplateId = t_ProcessTemplate.TemplateId AND t_Process.UserRef = t_User.UserRef ORDER BY t_Process.ProcessStart DESC;";


                this.openDDBB_Reader(query);

                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        dr = t.NewRow();
                        // Column order in the caller's table: id, product, lot, step count, user
                        // name, formatted start, formatted end, raw start, raw end.
                        dr[0] = myDataReader.GetInt32(0);

                        dr[1] = myDataReader.GetString(1);
                        dr[2] = myDataReader.GetString(2);
                        dr[3] = myDataReader.GetInt16(3);
                        dr[4] = myDataReader.GetString(4);
                        // Columns 5 and 6 hold formatted date and time text. Columns 7 and 8 keep
                        // the raw second counts of the same two timestamps.
                        dr[5] = timeStampToDateTime(myDataReader.GetInt32(5));
                        dr[6] = timeStampToDateTime(myDataReader.GetInt32(6));
                        dr[7] = myDataReader.GetInt32(5);
                        dr[8] = myDataReader.GetInt32(6);

                        t.Rows.Add(dr);

                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                MessageBox.Show(e.StackTrace);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return t;
        }

        /// <summary>
        /// Mètode que retorna el llistat de sessions per utilitzar
        /// </summary>
        /// <param name="t">
        /// La taula on anirà aquesta informació
        /// </param>
        /// <returns>
        /// La taula de tots els processos tancats
        /// </returns>
        public DataTable getProcessesForANewOne(DataTable t)
        {
            string query = null;
            DataRow dr = null;
            try
            {
                // One row per template, joined with the user who last modified it, ordered by
                // product name. A template whose LastUserMod matches no user does not appear.
                query = "SELECT t_ProcessTemplate.TemplateId, t_ProcessTemplate.ProductName,  t_ProcessTemplate.Steps,  t_User.UserName, t_ProcessTemplate.LastDateMod, t_ProcessTemplate.LastUserMod FROM t_User, t_ProcessTemplate WHERE t_User.UserRef= t_ProcessTemplate.LastUserMod ORDER BY ProductName";

                this.openDDBB_Reader(query);

                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        dr = t.NewRow();
                        dr[0] = myDataReader.GetInt32(0);

                        dr[1] = myDataReader.GetString(1);
                        dr[2] = myDataReader.GetInt16(2);
                        dr[3] = myDataReader.GetString(3);
                        // If reading the modification time as Int32 raises InvalidCastException,
                        // column 4 falls back to the current local date and time.
                        try
                        {
                            dr[4] = timeStampToDateTime(myDataReader.GetInt32(4));

                        }
                        catch (InvalidCastException)
                        {
                            dr[4] = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                        }
                        // Column 5 holds the id of the last modifying user and column 6 the raw
                        // modification seconds.
                        dr[5] = myDataReader.GetInt32(5);
                        dr[6] = myDataReader.GetInt32(4);

                        t.Rows.Add(dr);

                    }
                }
                return t;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                MessageBox.Show(e.StackTrace);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return t;
        }

        /// <summary>
        /// Mètde que carrega la llista de lots assiciats a un plantilla determinada
        /// </summary>
        /// <param name="pp">
        /// Els paràmetres del procès
        /// </param>
        /// <returns>La taula d'aquesta infromació</returns>
        public DataTable getActiveLots(ProcessParameters pp)
        {
            // Builds a new two-column table, id and lot text, of the open lots (isProcessEnd
            // false) for the template in pp.
            DataTable t = new DataTable();
            t.Columns.Add("ProcessId", System.Type.GetType("System.Int32"));
            t.Columns.Add("lotName", System.Type.GetType("System.String"));
           

            DataRow dr = null;
            String query = "";
            try
            {
                // The template id is written into the SQL text, and the lots are sorted by name.
                query = "SELECT ProcessId, Lot"
                + " FROM t_Process"
                + " WHERE TemplateId =" + pp.getProcessTemplate.templateId + " AND isProcessEnd=false ORDER BY Lot";
                

                this.openDDBB_Reader(query);

                if (myDataReader.HasRows)
                {
                    // A blank entry with id -1 is added first, but only when at least one lot
                    // exists. With no lots the table stays empty.
                    dr = t.NewRow();
                    dr[0] = -1;
                    dr[1] = "";
                    t.Rows.Add(dr);
                    while (myDataReader.Read())
                    {
                        dr = t.NewRow();
                        dr[0] = myDataReader.GetInt32(0);
                        dr[1] = myDataReader.GetString(1);
                        t.Rows.Add(dr);

                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return t;
        }
        
        /// <summary>
        /// Mètode que retorna la quantitat de registres existeixen de tot un camp
        /// </summary>
        /// <param name="c_name">
        /// Nom de la columna a contar
        /// </param>
        /// <param name="t_name">
        /// Nom de la taula
        /// </param>
        /// <returns>
        /// Els registres existents de tota una columna
        /// </returns>
        public int countRows(string c_name, string t_name)
        {
            // Counts by reading every row rather than with COUNT, so the time taken grows with the
            // table. The column and table names go into the SQL text as given.
            string query = null;
            int conta = 0;

            try
            {
                query = "SELECT " + c_name + " FROM " + t_name;
                this.openDDBB_Reader(query);


                // With no rows the loop does not run and 0 is returned. A failed query also
                // returns 0, after the message.
                while (myDataReader.Read())
                {
                    conta++;

                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return conta;
        }

        /// <summary>
        /// Mètodes de selecció
        /// </summary>
        /// <param name="c_name">Columna a comparar</param>
        /// <param name="t_name">Taula</param>
        /// <param name="user">Valor a comparar</param>
        /// <returns></returns>
        public int countRows(string c_name, string t_name, string user)
        {
            string query = null;
            int conta = 0;
            try
            {
                // The column and table names go into the SQL text. The compared value is bound as
                // a parameter, and a null value is compared as an empty string.
                query = "SELECT * FROM " + t_name + " WHERE " + c_name + " = ? ;";
                this.openDDBB_NQ_W(query);
                // OLE DB binds the value to the single ? by position. The parameter name given
                // here plays no part in matching.
                myCommand.Parameters.AddWithValue(c_name, user ?? "");
                myDataReader = myCommand.ExecuteReader();


                while (myDataReader.Read())
                {
                    conta++;

                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return conta;

        }
       
        /// <summary>
        /// Mètode sobrecarregat per comptar les referències que existeixen en una taula
        /// </summary>
        /// <param name="user">
        /// La referència de la taula
        /// </param>
        /// <param name="c_name">
        /// Nom de la columna
        /// </param>
        /// <param name="t_name">
        /// Nom de la taula
        /// </param>
        /// <returns>
        /// Els registres de que hi ha en la taula amb lla referència establerta
        /// </returns>
        public int countRows(int user, string c_name, string t_name)
        {
            string query = null;
            int conta = 0;
            try
            {
                // The integer is written straight into the SQL text, so a value such as 7 gives a
                // WHERE clause comparing the column with 7.
                query = "SELECT * FROM " + t_name + " WHERE " + c_name + " = " + user + " ;";
                this.openDDBB_Reader(query);


                while (myDataReader.Read())
                {
                    conta++;

                }
                return conta;

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return conta;

        }
        
        #endregion

        #region Métodos de Selección
       
        /// <summary>
        /// Mètode que, de forma genèrica, recupera informació concreta de la ddbb
        /// </summary>
        /// <param name="query">Consulta SQL a realitzar</param>
        /// <returns>El objecte amb el resultat</returns>
        public object selection(String query)
        {
            // Returns the first column of the first row, or null when there are no rows. Any error
            // also returns null, after the message.
            object result = null;
            try
            {

                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {
                    myDataReader.Read();
                    // Only the first row is read, whatever the query returns.
                    result = myDataReader.GetValue(0);
                }
                else
                {
                    // Returning here still runs finally, so the reader is closed.
                    return null;
                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return result;

        }

        /// <summary>
        /// Mètode que recull una consulta de la ddbb segons una serie de columnes
        /// </summary>
        /// <param name="query">Quèry a realitzar</param>
        /// <param name="searchColumnsNumber">Columnes a buscar</param>
        /// <returns>Una llista amb els objectes demanats</returns>
        internal List<object> selection(string query, int searchColumnsNumber)
        {
            // Flattens the result row by row. With 2 rows and searchColumnsNumber 3, the list
            // holds six values: the first row's three columns, then the second row's.
            List<object> res = new List<object>();
            try
            {

                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        // searchColumnsNumber must not be larger than the query's column count, or
                        // GetValue throws and the list keeps only the values added before the
                        // error.
                        for (int i = 0; i < searchColumnsNumber; i++)
                        {
                            res.Add(myDataReader.GetValue(i));
                        }
                    }
                }
             
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }

            return res;
        }

        /// <summary>
        /// Mètode que de forma genèrica, recupent informació concreta de la ddbb segons uns parámetres d'entrà.
        /// </summary>
        /// <param name="table">Taula sobre la que es treballa</param>
        /// <param name="col">Columna a llegir</param>
        /// <param name="condition">Columna de condició de la taula</param>
        /// <param name="resInt">Valor numèric de la condició</param>
        /// <param name="resStr">Valor string de la condició</param>
        /// <returns>Objecte amb el resultat</returns>
        public object selection(string table, string col, string condition, int resInt, string resStr)
        {
            // resInt chooses the branch. Any non-zero value runs the numeric lookup and returns a
            // boxed Int32, or 0 when nothing matches. resInt 0 with resStr not equal to the empty
            // string runs the text lookup and returns a string. Anything else returns the empty
            // string.
            String query = "";
            String result = "";
            try
            {
                if (resInt != 0)
                {
                    // Sorting the selected column in descending order makes the first row the
                    // largest value for that key. For RegID and a user reference, that is the
                    // user's highest RegID.
                    query = "SELECT " + col + " FROM " + table + " WHERE " + condition + " = " + resInt + " ORDER BY " + col + " DESC";
                    this.openDDBB_Reader(query);

                    if (myDataReader.HasRows)
                    {
                        myDataReader.Read();
                        return myDataReader.GetInt32(0);
                    }

                    else
                    {
                        return 0;
                    }
                }
                // A null resStr also passes this test, and is then bound as an empty string.
                if (resStr != "")
                {
                    // The compared text is bound as a parameter, while the column, table and
                    // condition names go into the SQL text.
                    query = "SELECT " + col + " FROM " + table + " WHERE " + condition + " = ?";
                    this.openDDBB_NQ_W(query);
                    myCommand.Parameters.AddWithValue(condition, resStr ?? "");
                    myDataReader = myCommand.ExecuteReader();
                    if (myDataReader.HasRows)
                    {
                        myDataReader.Read();
                        result = myDataReader.GetString(0);
                        return result;

                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            // Reached when the text lookup finds no row, when both branches are skipped, or after
            // an error. The result is then the empty string.
            return result;
        }
        
        #endregion

        /// <summary>
        /// Mètode que retorna un string amb el nom d'usuari i la data que s'ha eleminat un procés entre que indiquin
        /// </summary>
        /// <param name="datei">Data d'inici</param>
        /// <param name="datee">Data de fi</param>
        /// <returns>Un string amb la informació demanada</returns>
        public String getAuditBetweenDates(int datei, int datee)
        {
            string query = "";
            string result = "";
            try
            {
                // Both bounds are seconds since 1970-01-01, and BETWEEN includes both ends. Each
                // log row is joined to its user by UserId.
                query = "SELECT t_Logs.DateLog, t_Logs.Message, t_Logs.LogId, t_User.UserName"
                                 + " FROM t_Logs, t_User"
                                 + " WHERE DateLog BETWEEN " + datei + " AND " + datee + " AND t_Logs.UserId = t_User.UserRef ORDER BY t_Logs.LogId";

                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        // Each log line is date and time, user name and message, separated by tabs
                        // and ended by a newline, in LogId order.
                        result += this.timeStampToDateTime(myDataReader.GetInt32(0)) + "\t";
                        result += myDataReader.GetString(3) + "\t";
                        result += myDataReader.GetString(1) + "\n";
                    }

                }
                else
                {
                    // When no rows match, the text names both bounds formatted as date and time.
                    result = "No entries found between " + this.timeStampToDateTime(datei) + " and " + this.timeStampToDateTime(datee);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return result;

        }

        /// <summary>
        /// Mètode que retorna una taula amb tota la informació dels passos d'un procés.
        /// </summary>
        /// <param name="param">
        /// Paràmetres del procés
        /// </param>
        /// <param name="dt">
        /// La taula on es deixarà aquesta informació
        /// </param>
        /// <returns>
        /// La taula amb el resultat
        /// </returns>
        public DataTable getStepSummaryProcess(ProcessParameters param, DataTable dt)
        {
            // Fills dt with one summary row per recorded step of the process and appends a
            // matching StepCurveData to param's list. It then adds template averages, and finally
            // the curve points of every step.
            List<StepCurveData> stepCurveData = param.getStepCurveData;
            DataRow dr = null;
            string query = "";
            ArrayList templateIds = new ArrayList();
            try
            {
                // Joins steps to their step template, process and couple. The couple's AlmeNia
                // text is column 8 and the step template's TemplateId column 9.
                query = "SELECT t_Steps.StepId, t_StepTemplate.CoupleId, t_StepTemplate.StepNumber, t_StepTemplate.StepName, t_Steps.t50, t_Steps.P, t_StepTemplate.tf, t_Steps.TemplateStepId, t_Couples.AlmeNia, t_StepTemplate.TemplateId,t_StepTemplate.triggerLevel, t_Steps.samplingRate, t_StepTemplate.runningDataNumber, t_StepTemplate.dataExcluded, t_Steps.Vini, t_Steps.Vfinal, t_Steps.Regression, t_Steps.t99 ";
                // The process id is written into the SQL text twice: once to pick the process and
                // once to limit the steps to it.
                query += "FROM t_Steps, t_StepTemplate, t_Process, t_Couples WHERE t_Process.ProcessId=" + param.getSetIdAlmeNiaProcess + " AND t_StepTemplate.TemplateId=";
                query += "t_Process.TemplateId  AND t_Steps.TemplateStepId=t_StepTemplate.TemplateStepId AND t_Steps.ProcessId = " + param.getSetIdAlmeNiaProcess + " AND t_StepTemplate.CoupleId=t_Couples.coupleId ORDER BY StepNumber";

                this.openDDBB_Reader(query);

                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        StepCurveData scd = new StepCurveData();
                        dr = dt.NewRow();
                        dr[0] = myDataReader.GetInt32(0);
                        scd.getSetStepId = myDataReader.GetInt32(0);
                        dr[1] = myDataReader.GetInt32(1);
                        dr[2] = myDataReader.GetInt16(2);
                        dr[3] = myDataReader.GetString(3);
                        scd.getSetWash = myDataReader.GetInt16(2);
                        // Template ids are kept in read order, so the statistics loop below can
                        // use them at the same index as the rows.
                        templateIds.Add(myDataReader.GetInt32(9));
                        dr[4] = myDataReader.GetString(8); //model name
                        // Columns 5 and 6 hold 0 until the template means are filled in after the
                        // reader closes. Columns 7 and 8 carry this step's own t50 and P.
                        dr[5] = 0; //t50
                        dr[6] = 0; //P
                        // t50 is rounded to one decimal and P to two: 12.46 shows as 12.5, and a P
                        // of 0.876 as 0.88.
                        dr[7] = Math.Round(myDataReader.GetDouble(4), 1); //t50
                        scd.getSett50 = (float)Math.Round(myDataReader.GetDouble(4), 1);
                        dr[8] = (float)Math.Round(myDataReader.GetDouble(5), 2); //P
                        // A NaN regression is stored as 0. Other values are rounded to four
                        // decimals, so 0.98765 becomes 0.9877.
                        dr[9] = float.IsNaN((float)Math.Round(myDataReader.GetDouble(16), 4)) ? 0 : (float)Math.Round(myDataReader.GetDouble(16), 4);
                        dr[11] = true; //Estat std

                        scd.getSetP = (float)Math.Round(myDataReader.GetDouble(5), 2);
                        scd.getSettf = myDataReader.GetInt32(6);
                        scd.getSetStepTemplateId = myDataReader.GetInt32(7);
                        scd.getSetStepTriggerLevel = myDataReader.GetInt32(10);
                        scd.getSetStepSamplingInterval = myDataReader.GetInt32(11);
                        scd.getSetStepRunnigAverageFactor = myDataReader.GetInt32(12);
                        scd.getSetStepExcludedData = myDataReader.GetInt32(13);
                        scd.getSetMaximum = myDataReader.GetInt32(14);
                        scd.getSetMinimum = myDataReader.GetInt32(15);

                        scd.getSetRegression = float.IsNaN((float)Math.Round(myDataReader.GetDouble(16), 4)) ? 0 : (float)Math.Round(myDataReader.GetDouble(16), 4);
                        scd.getSetT99 = myDataReader.GetInt32(17);


                        dt.Rows.Add(dr);
                        stepCurveData.Add(scd);
                    }

                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            // Index i walks the list, dt and templateIds together. The rows line up only when both
            // the list and dt were empty before this call.
            for (int i = 0; i < stepCurveData.Count; i++)
            {
                int modelRef = (int)dt.Rows[i][1];
                short stepNum = (short)dt.Rows[i][2];

                // The statistics open their own reader, which is why they run only after the
                // summary reader has been closed.
                ArrayList aList = this.calculateCurveParametersStatistics(modelRef, stepNum, (int)templateIds[i]);
                // Only the mean t50 and the mean P are used. The third entry, the mean tf, is not
                // read here.
                dt.Rows[i][5] = float.Parse(aList[0].ToString());
                dt.Rows[i][6] = float.Parse(aList[1].ToString());

            }
            // Each step's points are loaded with a separate query, one step at a time.
            for (int i = 0; i < stepCurveData.Count; i++)
            {
                StepCurveData scdata = stepCurveData[i];
                try
                {
                    // Points are appended to the step's own list in DataId order, as (x, y) PointF
                    // pairs narrowed to float.
                    query = "SELECT xValue, yValue, DataId FROM t_Value WHERE StepId=" + scdata.getSetStepId + " ORDER BY DataId";
                    this.openDDBB_Reader(query);

                    if (myDataReader.HasRows)
                    {
                        while (myDataReader.Read())
                        {

                            scdata.getCurveValues.Add(new PointF((float)myDataReader.GetDouble(0), (float)myDataReader.GetDouble(1)));


                        }
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                finally
                {
                    this.closeDDBB_Reader();
                }
            }
            return dt;
        }
        public DataTable getAProcess(ProcessParameters param, DataTable dt)
        {


            // Builds the table for one process. It holds rows for steps already recorded, then
            // template means, then placeholder rows for template steps not yet recorded, and keeps
            // param's StepCurveData list in step with dt.
            List<StepCurveData> stepCurveData = param.getStepCurveData;
            DataTable steps = new DataTable();
            steps.Columns.Add("stepNumber", System.Type.GetType("System.Int16"));
            steps.Columns.Add("stepName", System.Type.GetType("System.String"));
            DataRow dr = null;
            string query = "";
            int washesCount = 0;
            try
            {
                // Unlike getStepSummaryProcess, the template id comes from param rather than from
                // the process row. The step template's own sampleRate, freeze flag and isEnd are
                // also read.
                query = "SELECT t_Steps.StepId, t_StepTemplate.CoupleId, t_StepTemplate.StepNumber, t_StepTemplate.StepName, t_Steps.t50, t_Steps.P, t_StepTemplate.tf, t_StepTemplate.isFreez, t_Steps.TemplateStepId, t_Steps.isEnd, t_StepTemplate.triggerLevel, t_StepTemplate.sampleRate, t_StepTemplate.runningDataNumber, t_StepTemplate.dataExcluded ";
                query += "FROM t_Steps, t_StepTemplate, t_Process WHERE t_Process.ProcessId=" + param.getSetIdAlmeNiaProcess + " AND t_StepTemplate.TemplateId=";
                query += param.getProcessTemplate.templateId + " AND t_Steps.TemplateStepId=t_StepTemplate.TemplateStepId AND t_Steps.ProcessId = " + param.getSetIdAlmeNiaProcess + " ORDER BY StepNumber";

                this.openDDBB_Reader(query);

                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        StepCurveData scd = new StepCurveData();
                        dr = dt.NewRow();
                        // Columns: 0 step id, 1 couple id as text, 2 false, 3 step number, 4 step
                        // name, 5 -1, 6 and 7 template means, 8 t50, 9 P, 11 tf, 12 freeze flag.
                        dr[0] = myDataReader.GetInt32(0);
                        scd.getSetStepId = myDataReader.GetInt32(0);
                        // The couple id is stored as text. The statistics loop later parses it
                        // back into an int.
                        dr[1] = myDataReader.GetInt32(1).ToString();
                        dr[2] = false;
                        dr[3] = myDataReader.GetInt16(2);
                        scd.getSetWash = myDataReader.GetInt16(2);
                        dr[4] = myDataReader.GetString(3);
                        dr[5] = -1;
                        dr[6] = 0;
                        dr[7] = 0;

                        dr[8] = Math.Round(myDataReader.GetDouble(4), 1);
                        scd.getSett50 = (float)Math.Round(myDataReader.GetDouble(4), 1);
                        dr[9] = Math.Round(myDataReader.GetDouble(5), 2);
                        scd.getSetP = (float)Math.Round(myDataReader.GetDouble(5), 2);
                        dr[11] = myDataReader.GetInt32(6);
                        dr[12] = myDataReader.GetBoolean(7);

                        scd.getSetStepTemplateId = myDataReader.GetInt32(8);
                        scd.getSetIsEnd = myDataReader.GetBoolean(9);
                        scd.getSetStepTriggerLevel = myDataReader.GetInt32(10);
                        scd.getSetStepSamplingInterval = myDataReader.GetInt32(11);
                        scd.getSetStepRunnigAverageFactor = myDataReader.GetInt32(12);
                        scd.getSetStepExcludedData = myDataReader.GetInt32(13);

                        dt.Rows.Add(dr);
                        stepCurveData.Add(scd);
                        // washesCount ends as the number of steps already recorded for this
                        // process.
                        washesCount++;
                    }

                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }

            // Runs once per recorded row. Placeholder rows are added only after this loop.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Parses the couple id back from column 1 and uses the step number kept on the
                // StepCurveData at the same index.
                ArrayList aList = this.calculateCurveParametersStatistics(int.Parse(dt.Rows[i][1].ToString()), (short)stepCurveData[i].getSetWash, param.getProcessTemplate.templateId);
                dt.Rows[i][6] = float.Parse(aList[0].ToString());
                dt.Rows[i][7] = float.Parse(aList[1].ToString());

            }
            try
            {
                // Reads the template's distinct step numbers and names. When nothing has been
                // recorded yet, each one also becomes a StepCurveData carrying only its number and
                // name.
                query = "SELECT DISTINCT StepNumber, StepName FROM t_StepTemplate WHERE TemplateId= " + param.getProcessTemplate.templateId + " ORDER BY StepNumber";

                this.openDDBB_Reader(query);

                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        dr = steps.NewRow();
                        dr[0] = myDataReader.GetInt16(0);
                        dr[1] = myDataReader.GetString(1);
                        steps.Rows.Add(dr);
                        // The placeholder StepCurveData entries are made only for a process with
                        // no recorded steps.
                        if (washesCount == 0)
                        {

                            StepCurveData scd = new StepCurveData();
                            scd.getSetWash = myDataReader.GetInt16(0);
                            scd.getSetWashName = myDataReader.GetString(1);
                            stepCurveData.Add(scd);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            
            // No step has been recorded yet, so one placeholder row is added for each step number
            // from 1 to the template's step count, each matched by number to a StepCurveData added
            // above.
            if (washesCount == 0)
            {
                StepCurveData aux = null;
                for (int i = 1; i <= param.getProcessTemplate.steps; i++)
                {
                    // Every number from 1 to steps must exist among the template's step numbers,
                    // since Find returns null for a number that is missing.
                    aux = stepCurveData.Find(scd_aux => scd_aux.getSetWash == i);
                    dr = dt.NewRow();
                    dr[0] = -1;
                    aux.getSetStepId = -1;
                    dr[1] = "-1";
                    dr[2] = false;
                    dr[3] = aux.getSetWash;
                    dr[4] = aux.getSetWashName;
                    dr[5] = -1;
                    dr[6] = 0;
                    dr[7] = 0;
                    dr[8] = 0;
                    aux.getSett50 = 0;
                    dr[9] = 0;
                    aux.getSetP = 0;
                    dr[11] = 0;
                    dr[12] = false;
                    dt.Rows.Add(dr);
                }

            }
            else if (washesCount < param.getProcessTemplate.steps)
            {
                // Some steps are recorded, so rows are added for the remaining template positions
                // using the i-th distinct step. Recorded steps are taken to be the lowest-numbered
                // ones: with 4 template steps and 2 recorded, the third and fourth entries of the
                // step list are added.
                for (int i = washesCount; i < param.getProcessTemplate.steps; i++)
                {
                    dr = dt.NewRow();
                    dr[0] = -1;
                  
                    dr[1] = "-1";
                    dr[2] = false;
                    // The steps table is indexed by position, so it must hold at least as many
                    // rows as the template's step count.
                    dr[3] = steps.Rows[i]["stepNumber"];
                    dr[4] = steps.Rows[i]["stepName"];
                    dr[5] = -1;
                    dr[6] = 0;
                    dr[7] = 0;
                    dr[8] = 0;
                    dr[9] = 0;
                    dr[11] = 0;
                    dr[12] = false;

                    dt.Rows.Add(dr);
                    
                    // Each placeholder StepCurveData gets step id -1, the template step number and
                    // zero t50 and P.
                    StepCurveData aux = new StepCurveData();
                    stepCurveData.Add(aux);
                    aux.getSetStepId = -1;
                    aux.getSetWash = int.Parse(steps.Rows[i]["stepNumber"].ToString());
                    aux.getSett50 = 0;
                    aux.getSetP = 0;

                }


            }



            return dt;
        }

        /// <summary>
        /// Mètode que indica si un dispositiu inserit és d'un model requerit o no
        /// </summary>
        /// <param name="deviceModelRef">
        /// El model a comparar
        /// </param>
        /// <param name="candidatesRef">
        /// Llistat de models candidats per una templatre i step determinat
        /// </param>
        /// <returns>el identificador del model trobat o -1 si no es correspón a cap model</returns>
        public int isDeviceInsertedARequiredOne(string deviceModelRef, ArrayList candidatesRef)
        {

            // Builds an OR list of the candidate couple ids. It then returns the id of the first
            // candidate whose QCR text equals deviceModelRef, or -1.
            int result = -1;
            string query = "";
            string conditio = "";
            try
            {
                for (int i = 0; i < candidatesRef.Count; i++)
                {
                    int coupleId = int.Parse(candidatesRef[i].ToString());
                    if (i < candidatesRef.Count - 1)
                    {
                        // For candidates 3 and 5 the condition becomes coupleId = 3 OR coupleId =
                        // 5. An empty list leaves nothing after WHERE, so the query fails, the
                        // error is shown and -1 is returned.
                        conditio += " coupleId = " + coupleId + " OR ";
                    }
                    else if (i == candidatesRef.Count - 1)
                    {
                        conditio += " coupleId = " + coupleId;
                    }
                }
                // Each candidate is parsed from its text form, so the list may hold ints or
                // numeric strings.
                query = "SELECT coupleId, AlmeNia, QCR FROM t_Couples WHERE" + conditio;

                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        // The comparison uses string equality, so case and spaces must match
                        // exactly.
                        string res = myDataReader.GetString(2);
                        if (res == deviceModelRef)
                        {
                            result = myDataReader.GetInt32(0);
                            break;
                        }

                    }

                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            finally
            {
                this.closeDDBB_Reader();
            }
            return result;

        }

        /// <summary>
        /// Mètode que retorna l'identificació de la QCR utilitzada en un procès i la seva identificació a la base de dades
        /// </summary>
        /// <param name="devId">
        /// Identificador de la QCR
        /// </param>
        /// <param name="coupleRequiredRef">
        /// La referència del model que s'agafarà (-1 és qualsevol)
        /// </param>
        /// <param name="coupleId">
        /// String on ficar la referència del model de la QCR
        /// </param>
        /// <param name="coupleName">
        /// STring on ficar el nom del model existent a la ddbb
        /// </param>
        public void getQCRIdAndName(string devId, int coupleRequiredRef, ref int coupleId, ref string coupleName)
        {
            string query = "";

            try
            {
                // A coupleRequiredRef of -1 accepts any couple with this QCR. Any other value also
                // requires the couple id to match.
                if (coupleRequiredRef == -1)
                {
                    query = "SELECT coupleId, AlmeNia, QCR FROM t_Couples WHERE QCR=?";
                }
                else
                {
                    // The device id is bound as a parameter, while the required couple id is
                    // written into the SQL text.
                    query = "SELECT coupleId, AlmeNia, QCR FROM t_Couples WHERE QCR=? AND coupleId=" + coupleRequiredRef;

                }

                this.openDDBB_NQ_W(query);
                myCommand.Parameters.AddWithValue("QCR", devId ?? "");
                myDataReader = myCommand.ExecuteReader();
                if (myDataReader.HasRows)
                {
                    // The names of all matching rows are joined, each with a leading space, and
                    // the device id is appended. Rows A and B for device X give " A B X".
                    coupleName = null;
                    while (myDataReader.Read())
                    {

                        coupleId = myDataReader.GetInt32(0);
                        // coupleId is overwritten on each row, so it ends as the id of the last
                        // row read.
                        coupleName = coupleName + " " + myDataReader.GetString(1);
                    }

                    coupleName = coupleName + " " + devId;

                }
                else
                {
                    // Without a match, the outputs are -1 and the resource text for an unknown
                    // model.
                    coupleId = -1;
                    coupleName = Properties.Resources.txtQCRModelUn;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            finally
            {
                this.closeDDBB_Reader();
            }

        }

        public DataTable getCurvesFromSelectedTemplate(int templRef, short stepNum, int coupleRef, DataTable dt)
        {
            DataRow dr = null;
            string query = "";

            ArrayList coupleIds = new ArrayList();

            string condicio = "";
            try
            {
                // First collects every couple that shares an AlmeNia value with coupleRef, so
                // curves from all couples of the same model are returned.
                query = "SELECT coupleId FROM t_Couples WHERE AlmeNia In (Select AlmeNia FROM t_Couples where coupleId = " + coupleRef + ")";
       
                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        coupleIds.Add(myDataReader.GetInt32(0));
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }

            // The couple ids become an OR filter on the step template's CoupleId.
            if (coupleIds.Count == 0)
            {
                // With no couple found, the filter compares CoupleId with -1, so only a couple
                // stored with that id could match.
                condicio = "t_StepTemplate.CoupleId = -1";
            }
            else
            {
                // For ids 3 and 8 the filter reads t_StepTemplate.CoupleId =3 OR
                // t_StepTemplate.CoupleId =8, wrapped in parentheses by the query below.
                for (int i = 0; i < coupleIds.Count; i++)
                {
                    if (i < coupleIds.Count - 1)
                    {
                        condicio += " t_StepTemplate.CoupleId =" + coupleIds[i] + " OR ";
                    }
                    else 
                    {
                        condicio += " t_StepTemplate.CoupleId =" + coupleIds[i];
                    }
                }
            }

            try
            {
                // Returns every recorded step for this template and step number whose step
                // template uses one of those couples, ordered by the isTemplate flag.
                query = "SELECT t_Steps.StepId, t_Process.ProcessId, t_Steps.isTemplate, t_Process.Lot, "
                                                                + " t_Process.ProcessStart, t_Steps.t50, t_Steps.P, t_Steps.tf, t_StepTemplate.isFreez, t_StepTemplate.TemplateStepId, t_Steps.Vini, t_Steps.Vfinal, t_Steps.Regression, t_Steps.t99, t_StepTemplate.tf "
                                                                + " FROM t_Process, t_Steps, t_StepTemplate"
                                                                + " WHERE  t_StepTemplate.TemplateId=" + templRef + " AND t_StepTemplate.StepNumber=" + stepNum + " AND (" + condicio + ")"
                                                                + " AND t_Steps.TemplateStepId=t_StepTemplate.TemplateStepId AND t_Steps.ProcessId=t_Process.ProcessId"
                                                                + " AND t_Process.TemplateId=t_StepTemplate.TemplateId ORDER BY t_Steps.isTemplate";


                this.openDDBB_Reader(query);

                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {

                        dr = dt.NewRow();
                        dr[0] = myDataReader.GetInt32(0);
                        dr[1] = myDataReader.GetInt32(1);
                        dr[2] = myDataReader.GetBoolean(2);
                        dr[3] = myDataReader.GetString(3);
                        dr[4] = this.timeStampToDateTime(myDataReader.GetInt32(4));

                        dr[5] = Math.Round(myDataReader.GetDouble(5), 1);
                        dr[6] = Math.Round(myDataReader.GetDouble(6), 2);
                        // Column 7 is the template's tf divided by ten, so a stored 150 becomes
                        // 15.0.
                        dr[7] = myDataReader.GetInt32(14) * 0.1;
                        dr[8] = myDataReader.GetBoolean(8);
                        dr[9] = myDataReader.GetInt32(9);
                        dr[10] = myDataReader.GetInt32(10);
                        dr[11] = myDataReader.GetInt32(11);
                        // A NaN regression becomes 0. Other values are rounded to four decimals.
                        dr[12] = double.IsNaN(myDataReader.GetDouble(12)) ? 0 : Math.Round(myDataReader.GetDouble(12), 4);
                        dr[13] = myDataReader.GetInt32(13);

                        dt.Rows.Add(dr);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("GESTOR: L 1441 " + e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return dt;
        }

        /// <summary>
        /// Mètode que retorna el llistat complert de parelles AlmeNia-QCR
        /// </summary>
        /// <returns>
        /// La taula de la informació
        /// </returns>
        internal DataTable getCouplesAlmeniaADM(DataTable dt)
        {
            // Copies id, AlmeNia and QCR by position from SELECT *, so t_Couples must keep that
            // column order.
            DataRow dr = null;
            string query = "";

            try
            {
                query = "SELECT * FROM t_Couples;";

                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {

                        dr = dt.NewRow();
                        // The caller's table must have at least three columns, to take id, AlmeNia
                        // and QCR.
                        dr[0] = myDataReader.GetInt32(0);
                        dr[1] = myDataReader.GetString(1);
                        dr[2] = myDataReader.GetString(2);

                        dt.Rows.Add(dr);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return dt;

        }

        /// <summary>
        /// Mètode que retorna el llistat complert de parelles AlmeNia-QCR
        /// </summary>
        /// <returns>
        /// La taula de la informació
        /// </returns>
        internal DataTable getCouplesAlmeniaQCRForStep(ProcessParameters param, short step)
        {
            // Returns one row per device model used in this template step. Column 0 is the
            // comma-joined, sorted couple ids and column 1 the model text.
            DataTable dt = new DataTable();
            dt.Columns.Add("coupleId", System.Type.GetType("System.String"));
            dt.Columns.Add("coupleName", System.Type.GetType("System.String"));
            // Using the id list text as primary key means two rows cannot share the same id
            // string.
            dt.PrimaryKey = new DataColumn[] { dt.Columns["coupleId"] };
           

            DataRow dr = null;
            String query = "";
            Dictionary<string, ArrayList> coupleList = new Dictionary<string, ArrayList>();
            
            try
            {
                // The first pass groups the couples set up for this step by their AlmeNia text.
                query = "SELECT t_Couples.coupleId, t_Couples.AlmeNia FROM t_StepTemplate, t_Couples WHERE t_StepTemplate.TemplateId="+param.getProcessTemplate.templateId+" AND t_StepTemplate.StepNumber="+step+" AND t_StepTemplate.CoupleId = t_Couples.coupleId";
                
                
                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        // The first couple of a model starts a new list, and later ones are
                        // appended to it.
                        if (!coupleList.ContainsKey(myDataReader.GetString(1)))
                        {
                            ArrayList lista = new ArrayList();
                            lista.Add(myDataReader.GetInt32(0));
                            coupleList.Add(myDataReader.GetString(1), lista);
                        }
                        else
                        {
                            coupleList[myDataReader.GetString(1)].Add(myDataReader.GetInt32(0));
                        }
                    }


                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }

            try
            {
                // The second pass adds every other couple whose AlmeNia text is already a key,
                // unless its id is already in some group. A step set up with couple 3 of model M,
                // plus couples 7 and 9 also of model M, gives the row 3,7,9 with name M.
                query = "SELECT coupleId, AlmeNia FROM t_Couples";


                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        if (coupleList.ContainsKey(myDataReader.GetString(1)))
                        {
                            bool trobat = false;
                            // The search covers every group, not only the one for this model,
                            // before deciding whether the id is new.
                            foreach (KeyValuePair<string, ArrayList> par in coupleList)
                            {
                                ArrayList al = par.Value;
                                foreach (int aux in al)
                                {
                                    if (aux == myDataReader.GetInt32(0))
                                    {
                                        trobat = true;
                                    }
                                }

                            }

                            if (!trobat)
                            {
                                coupleList[myDataReader.GetString(1)].Add(myDataReader.GetInt32(0));
                            }
                        }

                    }

                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }

            // arrayToString sorts each id list in place before joining it.
            foreach (KeyValuePair<string, ArrayList> par in coupleList)
            {

                dr = dt.NewRow();
                dr[0] = this.arrayToString(par.Value);
                dr[1] = par.Key;
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Mètode que retorna el llistat complert de parelles AlmeNia-QCR
        /// </summary>
        /// <returns>
        /// La taula de la informació
        /// </returns>
        internal DataTable getCouplesAlmeniaQCR()
        {
            // Groups every couple by AlmeNia text into id lists.
            DataTable dt = new DataTable();
            dt.Columns.Add("coupleId", System.Type.GetType("System.String"));
            dt.Columns.Add("coupleName", System.Type.GetType("System.String"));
           

            DataRow dr = null;
            String query = "";
            try
            {
                // The dictionary key is the model text. Its value collects every couple id that
                // carries that text.
                Dictionary<string, ArrayList> coupleList = new Dictionary<string, ArrayList>();
                query = "SELECT * FROM t_Couples";


                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        if (!coupleList.ContainsKey(myDataReader.GetString(1)))
                        {
                            ArrayList lista = new ArrayList();
                            lista.Add(myDataReader.GetInt32(0));
                            coupleList.Add(myDataReader.GetString(1), lista);
                        }
                        else
                        {
                            coupleList[myDataReader.GetString(1)].Add(myDataReader.GetInt32(0));
                        }
                    }
                    // A placeholder row with id -1 and an empty name is added first, and only when
                    // t_Couples has rows.
                    dr = dt.NewRow();
                    dr[0] = "-1";
                    dr[1] = "";
                    dt.Rows.Add(dr);
                    foreach (KeyValuePair<string, ArrayList> par in coupleList)
                    {
                        dr = dt.NewRow();
                        dr[0] = this.arrayToString(par.Value);
                        dr[1] = par.Key;
                        dt.Rows.Add(dr);
                    }

                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return dt;
        }

        /// <summary>
        /// Mètode que, donat una referència en un model concret d'un dispositiu, retorna els seus valors t50 i P de mitjana.
        /// </summary>
        /// <param name="couple">
        /// La referència a recercar
        /// </param>
        /// <param name="stepNum">
        /// El valor del step a recercar
        /// </param>
        /// <param name="templateID">
        /// La templateID del procès
        /// </param>
        /// <returns>
        /// Retorna una array amb el valor de les referencies
        /// </returns>
        internal ArrayList calculateCurveParametersStatistics(int couple, short stepNum, int templateID)
        {

            //obtenim els valors de t50 i P
            ArrayList aList = new ArrayList();
            // Returns three entries: mean t50 rounded to one decimal, mean P rounded to two, and
            // mean tf using integer division. They are taken over the standard curves (isTemplate
            // true) of every step template for this template and step number whose couple shares
            // an AlmeNia value with couple.
            ArrayList aux = new ArrayList();
            string query = "";

            float sumaT50 = 0;
            float sumaP = 0;
            int sumaTf = 0;
            int curvesCount = 0;
            try
            {


                // The first query finds the matching step template ids. When none match, three
                // zeros are returned.
                query = "SELECT t_StepTemplate.TemplateStepId FROM t_StepTemplate, t_Couples WHERE t_StepTemplate.TemplateId =" + templateID;
                query += " AND t_StepTemplate.StepNumber=" + stepNum + " And  t_StepTemplate.CoupleId = t_Couples.coupleId";
                // The subquery finds the model text of the given couple, so every couple of that
                // model is included.
                query += " AND t_Couples.AlmeNia In (Select t_Couples.AlmeNia from t_Couples where t_Couples.coupleId = " + couple + ")";
                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        //Aqui tenim totes les referencies per np1 que coincideixen almenia
                        aux.Add(myDataReader.GetInt32(0));

                    }

                }
                else
                {
                    // Three zeros keep the result the same shape as a successful one.
                    aList.Add(0);
                    aList.Add(0);
                    aList.Add(0);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }

            // The second query runs only when at least one step template id was found.
            if (aux.Count > 0)
            {
                try
                {
                    // For ids 4 and 9 the condition reads ( t_Steps.TemplateStepId =4 OR
                    // t_Steps.TemplateStepId =9).
                    string condicio = " (";
                    for (int i = 0; i < aux.Count; i++)
                    {
                        if (i < aux.Count - 1)
                        {
                            condicio += " t_Steps.TemplateStepId =" + aux[i] + " OR ";
                        }
                        else
                        {
                            condicio += " t_Steps.TemplateStepId =" + aux[i] + ") ";
                        }
                    }
                    // Only curves flagged as standard count toward the averages.
                    query = "SELECT t_Steps.t50, t_Steps.P, t_Steps.tf FROM t_Steps WHERE " + condicio;
                    query += " AND t_Steps.isTemplate =true";
                    this.openDDBB_Reader(query);
                    if (myDataReader.HasRows)
                    {
                        while (myDataReader.Read())
                        {
                            // Curves whose t50 or P is not above zero are left out of both the
                            // sums and the count.
                            if (myDataReader.GetDouble(0) > 0 && myDataReader.GetDouble(1) > 0)
                            {
                                sumaT50 += (float)myDataReader.GetDouble(0);
                                sumaP += (float)myDataReader.GetDouble(1);
                                sumaTf += myDataReader.GetInt32(2);
                                curvesCount++;
                            }
                       }
                      
                        // Example: t50 10.0 and 12.0, P 0.6 and 0.8, tf 100 and 105 give 11.0, 0.7
                        // and 102, the last because 205 / 2 truncates. With no usable curve the
                        // sums stay 0, and zeros are returned.
                        if (curvesCount > 0)
                        {
                            sumaT50 = sumaT50 / curvesCount;
                            sumaP = sumaP / curvesCount;
                            sumaTf = sumaTf / curvesCount;
                        }
                        // The t50 and P entries are doubles after rounding, while the tf entry is
                        // an int. Callers read each entry through ToString and parse it.
                        aList.Add(Math.Round(sumaT50, 1));
                        aList.Add(Math.Round(sumaP, 2));
                        aList.Add(sumaTf);
                    }
                    else
                    {
                        aList.Add(0);
                        aList.Add(0);
                        aList.Add(0);
                    }

                }
                catch (Exception e)
                {
                    MessageBox.Show("GESTOR L 1724: " + e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                finally
                {
                    this.closeDDBB_Reader();
                }
            }

            return aList;
        }

        /// <summary>
        /// Mètode que retorna la mitja dels valor T50 i P d'una taula concreta.
        /// </summary>
        /// <param name="templateS">
        /// El id de l'step a comprovar.
        /// </param>
        /// <returns>
        /// La mitja de t50 i P
        /// </returns>
        internal ArrayList calculateCurveParametersStatistics(int templateS)
        {

            //obtenim els valors de t50 i P
            ArrayList aList = new ArrayList();
            // Uses the same averaging as the overload above, but limited to the standard curves of
            // one step template id.
            string query = "";
            try
            {
                float sumaT50 = 0;
                float sumaP = 0;
                int sumaTf = 0;
                int curvesCount = 0;
                // The step template id is written into the SQL text.
                query = "SELECT t_Steps.t50, t_Steps.P, t_Steps.tf FROM t_Steps WHERE t_Steps.TemplateStepId =" + templateS;
                query += " AND t_Steps.isTemplate =true";

                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {

                    while (myDataReader.Read())
                    {


                        if (myDataReader.GetDouble(0) > 0 && myDataReader.GetDouble(1) > 0)
                        {
                            sumaT50 += (float)myDataReader.GetDouble(0);
                            sumaP += (float)myDataReader.GetDouble(1);
                            sumaTf += myDataReader.GetInt32(2);
                            curvesCount++;
                        }
                    }
                    if (curvesCount > 0)
                    {
                        sumaT50 = sumaT50 / curvesCount;
                        sumaP = sumaP / curvesCount;
                        sumaTf = sumaTf / curvesCount;
                    }
                    aList.Add(Math.Round(sumaT50, 1));
                    aList.Add(Math.Round(sumaP, 2));
                    aList.Add(sumaTf);
                }
                else
                {
                    aList.Add(0);
                    aList.Add(0);
                    aList.Add(0);
                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }


            return aList;


        }

        /// <summary>
        /// Mètode que retorna la llista de plantilles.
        /// </summary>
        /// <param name="param">
        /// Paràmetres del procès
        /// </param>
        /// <returns></returns>
        private List<StepTemplate> listOfStepTemplates(ProcessParameters param)
        {

            // Clears the step template list held by param and refills it in place, so the returned
            // list is the same object the caller already holds. Each entry carries one couple id,
            // as an Int32, in almeniaId.
            List<StepTemplate> stepTemplateList = new List<StepTemplate>();
            try
            {
                List<StepTemplate> stl = param.getProcessTemplate.stepTemplateList;
                if (stl.Count > 0)
                {
                    // Clearing the shared list also empties it for every other holder of the same
                    // object.
                    stl.Clear();
                }
                string query = "";
                query = "SELECT TemplateStepId, StepNumber, CoupleId, StepName, tf, isFreez, triggerLevel, sampleRate, runningDataNumber, dataExcluded FROM t_StepTemplate "
                + " WHERE TemplateId=" + param.getProcessTemplate.templateId + " ORDER BY StepNumber;";


                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        StepTemplate st = new StepTemplate();
                        st.stepId = myDataReader.GetInt32(0);
                        // almeniaId receives a boxed Int32 here. findStepTemplate later casts
                        // element 0 back to int.
                        st.almeniaId.Add(myDataReader.GetInt32(2));
                        st.stepNumber = myDataReader.GetInt16(1);
                        st.stepName = myDataReader.GetString(3);
                        // tf is kept in stored units here, without the division by ten applied in
                        // getAllFromASelectedProcessTemplate.
                        st.tf = myDataReader.GetInt32(4);
                        st.isFreez = myDataReader.GetBoolean(5);
                        st.triggerLevel = myDataReader.GetInt32(6);
                        st.samplingRate = myDataReader.GetInt32(7);
                        st.runingAverage = myDataReader.GetInt32(8);
                        st.dataExcluded = myDataReader.GetInt32(9);

                        stl.Add(st);
                    }
                }
                // On an error the list holds the entries read before the failure.
                stepTemplateList = stl;

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }

            return stepTemplateList;
        }

        /// <summary>
        /// Mètode que extreu els passos d'un procès
        /// </summary>
        /// <param name="param">
        /// Els paràmetres del procès seleccionat
        /// </param>
        internal void getStepTemplateFromASelectedTemplate(ProcessParameters param)
        {
            // Reloads param's step templates and turns each into a devices entry, with its model
            // text looked up by couple id. It groups entries of the same step and model, adds step
            // templates for any other couples of the same model that the template lacks, and then
            // reloads the list.
            List<StepTemplate> stepTemplateList = this.listOfStepTemplates(param);

            // One devices entry per step template, each starting with a single couple id.
            List<devices> deviceList = new List<devices>();

           

            foreach (StepTemplate st in stepTemplateList)
            {
                devices device = new devices();
                device.coupleId = new ArrayList();
                device.coupleId.Add(st.almeniaId[0]);
                // Runs one extra query per step template. selection returns null when the couple
                // id has no t_Couples row, and the cast then gives a null model name.
                device.modelName = (string)this.selection("SELECT AlmeNia FROM t_Couples WHERE coupleId = " + st.almeniaId[0]);
                device.stepName = st.stepName;
                device.stepNumber = (short)st.stepNumber;
                device.tf = st.tf;
                device.dataExcluded = st.dataExcluded;
                device.runningAverage = st.runingAverage;
                device.triggerLevel = st.triggerLevel;
                device.samplingRate = st.samplingRate;
                device.templateStepId = st.stepId;

                deviceList.Add(device);

            }

            // Groups are keyed by step number. Each group holds the entries of that step that
            // findModel reported as sharing a model.
            Dictionary<short, List<devices>> coincidenceDeviceList = new Dictionary<short, List<devices>>();
            if (deviceList.Count > 0)
            {
                for (int i = 0; i < deviceList.Count; i++)
                {

                    devices aux = deviceList[i];
                    short stepNumber = aux.stepNumber;
                    // The first entry seen for a step number opens a group. Later entries for the
                    // same step number are added only when they are not already marked as
                    // repeated.
                    if (!coincidenceDeviceList.ContainsKey(stepNumber))
                    {
                        // findModel marks every unmarked entry of this step and model as repeated,
                        // and gives them one shared list of their couple ids.
                        bool isRepeated = this.findModel(deviceList[i].modelName, deviceList, stepNumber);

                        if (isRepeated && !aux.isRepeated)
                        {

                            aux = deviceList[i];
                            // The entry's t50 and P are set from the template means of its first
                            // couple.
                            ArrayList aList = this.calculateCurveParametersStatistics((int)aux.coupleId[0], aux.stepNumber, param.getProcessTemplate.templateId);
                            aux.t50 = float.Parse(aList[0].ToString());
                            aux.p = float.Parse(aList[1].ToString());
                            aux.isRepeated = isRepeated;

                            List<devices> aux2 = new List<devices>();
                            aux2.Add(aux);
                            coincidenceDeviceList.Add(stepNumber, aux2);

                        }
                    }
                    else
                    {
                        // Later entries of a step whose model differs from the first also go
                        // through findModel, and then join the same step group.
                        bool isRepeated = this.findModel(deviceList[i].modelName, deviceList, stepNumber);
                        if (!aux.isRepeated)
                        {
                            if (isRepeated)
                            {
                                aux = deviceList[i];
                                ArrayList aList = this.calculateCurveParametersStatistics((int)aux.coupleId[0], aux.stepNumber, param.getProcessTemplate.templateId);
                                aux.t50 = float.Parse(aList[0].ToString());
                                aux.p = float.Parse(aList[1].ToString());
                                aux.isRepeated = isRepeated;
                                coincidenceDeviceList[stepNumber].Add(aux);
                            }
                        }
                    }
                }
            }

            // With no groups, nothing is inserted and the list is not reloaded a second time.
            if (coincidenceDeviceList.Count > 0)
            {
                foreach (KeyValuePair<short, List<devices>> par in coincidenceDeviceList)
                {
                    List<devices> stepDevices = par.Value;

                    foreach (devices dls in stepDevices)
                    {
                        // getSameModelDevices lists every couple with the same AlmeNia text. Each
                        // id not yet in the entry's list gets a new step template row copied from
                        // this entry.
                        ArrayList aux = this.getSameModelDevices((int)dls.coupleId[0]);
                        if (aux.Count > dls.coupleId.Count)
                        {
                            foreach (object aux2 in aux)
                            {
                                // The new id is added to the entry's list right after insertion,
                                // so it is not inserted twice.
                                if (dls.coupleId.IndexOf(aux2) == -1)
                                {
                                    this.createANewStepTemplate(dls, param.getProcessTemplate.templateId, (int)aux2);
                                    dls.coupleId.Add(aux2);
                                }
                            }
                        }
                    }

                }
                
                // Reloads param's list so it includes the rows just inserted. The returned list is
                // the same object that param already holds.
                this.listOfStepTemplates(param);



            }

        }

        /// <summary>
        /// Mètode que indica si un model es troba o no en una llista per a un determinat stepNumber
        /// </summary>
        /// <param name="modelName">
        /// Nom del model
        /// </param>
        /// <param name="devList">
        /// Llistat a comprobar
        /// </param>
        /// <param name="stepNumber">
        /// stepnumber a buscar
        /// </param>
        /// <returns></returns>
        private bool findModel(string modelName, List<devices> devList, short stepNumber)
        {
            // Collects coupleId[0] of every entry with this step number and model that is not yet
            // marked. It then marks those entries and gives each the same collected list. It
            // returns true when at least one entry was marked.
            bool result = false;
            ArrayList models = new ArrayList();
            // The first pass only gathers ids. Marking waits for the second pass, so every
            // unmarked entry still counts in the first.
            foreach (devices d in devList)
            {
                if (stepNumber == d.stepNumber && d.modelName == modelName)
                {
                    if (!d.isRepeated)
                    {
                        models.Add(d.coupleId[0]);
                    }
                }
            }
            // The second pass marks the same entries the first pass collected from.
            for (int i = 0; i < devList.Count; i++)
            {

                devices d = devList[i];
                if (stepNumber == d.stepNumber && d.modelName == modelName)
                {
                    if (!d.isRepeated)
                    {
                        d.isRepeated = true;
                        // All marked entries share one ArrayList instance, so an id added through
                        // one of them is seen by all.
                        d.coupleId = models;
                        // Writing the entry back keeps the change whether devices is a value type
                        // or a reference type.
                        devList[i] = d;
                        result = true;
                    }
                }

            }

            // False when every matching entry was already marked, or when none matched.
            return result;
        }

        /// <summary>
        /// Mètode que transforma un array list de dades numèriques en un string.
        /// </summary>
        /// <param name="candidates">
        /// ArrayList amb la informació de tots els números enters separats per comes.
        /// </param>
        /// <returns>
        /// Un string amb el resultat de l'operació
        /// </returns>
        public string arrayToString(ArrayList candidates)
        {
            // Sorts the caller's list in place, then joins the items with commas and no spaces.
            // [7, 3, 5] becomes 3,5,7, and an empty list gives the empty string. The elements must
            // be comparable with one another, as the Int32 ids passed here are.
            candidates.Sort();
            string result = "";
            for (int i = 0; i < candidates.Count; i++)
            {
                if (i < candidates.Count - 1)
                {
                    result += candidates[i] + ",";
                }
                else if (i == candidates.Count - 1)
                {
                    result += candidates[i];
                }
            }
            return result;
        }

        /// <summary>
        /// Mètode que transforma unes dadesse parades per comes en un string en
        /// </summary>
        /// <param name="candidates">
        /// String de l'informació
        /// </param>
        /// <returns>
        /// Un ArrayList amb les dades
        /// </returns>
        public ArrayList stringToArray(string candidates)
        {
            // Turns comma-separated text back into a sorted list of strings.
            ArrayList result = new ArrayList();
            String[] separador = { "," };
            // Splits on commas and keeps empty pieces, so an empty input gives one empty string.
            // The pieces stay strings and are sorted as text, so 9,10 comes back as 10 then 9.
            result.AddRange(candidates.Split(separador, StringSplitOptions.None));
            result.Sort();
            return result;
        }
        /// <summary>
        /// Mètode que retorna tota la informació de la plantilla del procès
        /// </summary>
        /// <param name="ref">
        /// La referencia de la plantilla
        /// </param>
        /// <param name="t">
        /// Taula d'informació
        /// </param>
        /// <returns>
        /// La taula de informació final
        /// </returns>
        public DataTable getAllFromASelectedProcessTemplate(int @ref, DataTable t)
        {
            // Builds the per-step device rows for template @ref in the caller's table t.
            string query = null;

            DataRow dr = null;
            try
            {
                // Reads every step template of template @ref with its model text. It groups those
                // of the same step and model as getStepTemplateFromASelectedTemplate does, creates
                // missing step templates for other couples of the same model, and writes one row
                // per group entry into t.
                query = "SELECT t_StepTemplate.TemplateStepId, t_StepTemplate.StepNumber, "
                     + "t_StepTemplate.CoupleId, t_StepTemplate.StepName, "
                     + "t_StepTemplate.tf, t_Couples.AlmeNia, t_StepTemplate.triggerLevel, t_StepTemplate.sampleRate, "
                     + " t_StepTemplate.isFreez, t_StepTemplate.runningDataNumber, t_StepTemplate.dataExcluded FROM t_StepTemplate, t_Couples "

                     + " WHERE t_StepTemplate.TemplateId=" + @ref
                     + "  And  t_StepTemplate.CoupleId = t_Couples.coupleId  ORDER BY t_StepTemplate.StepNumber";




                this.openDDBB_Reader(query);

                // Start values for t50 and P before any means are known.
                float t50 = 0;
                float p = 0;

                List<devices> deviceList = new List<devices>();
                Dictionary<short, List<devices>> coincidenceDeviceList = new Dictionary<short, List<devices>>();

                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {

                        devices d;
                        d = new devices();
                        d.coupleId = new ArrayList();

                        d.templateStepId = myDataReader.GetInt32(0);

                        d.stepNumber = myDataReader.GetInt16(1);
                        d.coupleId.Add(myDataReader.GetInt32(2));
                        d.modelName = myDataReader.GetString(5);
                        d.stepName = myDataReader.GetString(3);

                        // The stored tf is divided by ten and truncated, so 125 becomes 12.
                        d.tf = (int)(myDataReader.GetInt32(4) * 0.1);
                        d.triggerLevel = myDataReader.GetInt32(6);
                        d.samplingRate = myDataReader.GetInt32(7);
                        d.isFreez = myDataReader.GetBoolean(8);
                        d.runningAverage = myDataReader.GetInt32(9);
                        d.dataExcluded = myDataReader.GetInt32(10);

                        // t50 and P start at 0, and are replaced by template means only for
                        // entries that enter a group.
                        d.p = p;
                        d.t50 = t50;
                        d.isRepeated = false;

                        deviceList.Add(d);

                    }



                }
                // Uses the same grouping pass as getStepTemplateFromASelectedTemplate, with @ref
                // as the template id.
                if (deviceList.Count > 0)
                {
                    for (int i = 0; i < deviceList.Count; i++)
                    {
                        devices aux = deviceList[i];
                        short stepNumber = aux.stepNumber;
                        if (!coincidenceDeviceList.ContainsKey(stepNumber))
                        {
                            bool isRepeated = this.findModel(deviceList[i].modelName, deviceList, stepNumber);

                            if (isRepeated && !aux.isRepeated)
                            {

                                aux = deviceList[i];
                                ArrayList aList = this.calculateCurveParametersStatistics((int)aux.coupleId[0], aux.stepNumber, @ref);
                                aux.t50 = float.Parse(aList[0].ToString());
                                aux.p = float.Parse(aList[1].ToString());
                                aux.isRepeated = isRepeated;

                                List<devices> aux2 = new List<devices>();
                                aux2.Add(aux);
                                coincidenceDeviceList.Add(stepNumber, aux2);

                            }
                        }
                        else
                        {
                            bool isRepeated = this.findModel(deviceList[i].modelName, deviceList, stepNumber);
                            if (!aux.isRepeated)
                            {
                                if (isRepeated)
                                {
                                    aux = deviceList[i];
                                    ArrayList aList = this.calculateCurveParametersStatistics((int)aux.coupleId[0], aux.stepNumber, @ref);
                                    aux.t50 = float.Parse(aList[0].ToString());
                                    aux.p = float.Parse(aList[1].ToString());
                                    aux.isRepeated = isRepeated;
                                    coincidenceDeviceList[stepNumber].Add(aux);
                                }

                            }
                        }
                    }



                }

                // Rows reach t only through the groups, so an entry that never enters a group gets
                // no row.
                if (coincidenceDeviceList.Count > 0)
                {
                    foreach (KeyValuePair<short, List<devices>> par in coincidenceDeviceList)
                    {
                        List<devices> stepDevices = par.Value;

                        foreach (devices dls in stepDevices)
                        {
                            // Lists every couple of the same model as the entry's first couple.
                            ArrayList aux = this.getSameModelDevices((int)dls.coupleId[0]);
                            if (aux.Count > dls.coupleId.Count)
                            {
                                foreach (object aux2 in aux)
                                {
                                    if (dls.coupleId.IndexOf(aux2) == -1)
                                    {
                                        // createANewStepTemplate multiplies tf by ten again, so a
                                        // stored 125 is copied as 120.
                                        this.createANewStepTemplate(dls, @ref, (int)aux2);
                                        dls.coupleId.Add(aux2);
                                    }
                                }
                            }
                        }

                    }


                    // A second pass over the groups writes the rows, after all inserts are done.
                    foreach (KeyValuePair<short, List<devices>> par in coincidenceDeviceList)
                    {
                        List<devices> stepDevices = par.Value;

                        foreach (devices d in stepDevices)
                        {
                            dr = t.NewRow();
                            // Columns: 0 step template id, 1 sorted comma-joined couple ids, 2
                            // step number, 3 name, 4 t50, 5 P, 6 and 7 tf, 8 sampling rate, 9
                            // trigger level.
                            dr[0] = d.templateStepId;
                            dr[1] = this.arrayToString(d.coupleId);
                            dr[2] = d.stepNumber;
                            dr[3] = d.stepName;
                            dr[4] = d.t50;
                            dr[5] = d.p;
                            // Columns 6 and 7 both start with the template tf. Only column 6 is
                            // changed by the pass below.
                            dr[6] = d.tf;
                            dr[7] = d.tf;
                            dr[8] = d.samplingRate;
                            dr[9] = d.triggerLevel;
                            t.Rows.Add(dr);
                        }

                    }
                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }

            // After the reader is closed, rows whose tf is 0 get the mean tf of the standard
            // curves divided by ten, so a mean of 150 gives 15.
            for (int i = 0; i < t.Rows.Count; i++)
            {
                // stringToArray sorts the ids as text, so for 9,10 the first candidate is 10.
                ArrayList coupleCandidates = this.stringToArray(t.Rows[i][1].ToString());
                // The first candidate in text order selects the model used for the statistics.
                int modelCandidate = int.Parse(coupleCandidates[0].ToString());
                ArrayList statistics = this.calculateCurveParametersStatistics(modelCandidate, short.Parse(t.Rows[i][2].ToString()), @ref);

                // Only a zero tf is replaced. A tf already set on the template stays.
                if (int.Parse(t.Rows[i][7].ToString()) == 0)
                {
                    t.Rows[i][6] = (int)(int.Parse(statistics[2].ToString()) * 0.1);
                }
            }



            return t;


        }

        /// <summary>
        /// Mètode que crea un nou step en StepTemplate per treballar en el procès
        /// </summary>
        /// <param name="dev">derindre step</param>
        private void createANewStepTemplate(devices dev, int templateId, int coupleId)
        {

            try
            {
                // Copies a step template for another couple, binding the ten values by position in
                // the order of the column list.
                string query = "INSERT INTO t_StepTemplate (TemplateId, CoupleId, StepName, StepNumber, tf, triggerLevel, sampleRate, runningDataNumber, dataExcluded, isFreez ) VALUES ( ?,?,?,?,?,?,?,?,?,?)";
                this.openDDBB_NQ(query);
                myCommand.Parameters.AddWithValue("TemplateId", templateId);
                myCommand.Parameters.AddWithValue("CoupleId", coupleId);
                myCommand.Parameters.AddWithValue("StepName", dev.stepName);
                myCommand.Parameters.AddWithValue("StepNumber", dev.stepNumber);
                // tf is multiplied by ten to return to stored units.
                myCommand.Parameters.AddWithValue("tf", dev.tf * 10);
                myCommand.Parameters.AddWithValue("triggerLevel", dev.triggerLevel);
                myCommand.Parameters.AddWithValue("sampleRate", dev.samplingRate);
                myCommand.Parameters.AddWithValue("runningDataNumber", dev.runningAverage);
                myCommand.Parameters.AddWithValue("dataExcluded", dev.dataExcluded);
                myCommand.Parameters.AddWithValue("isFreez", dev.isFreez);
                myCommand.ExecuteNonQuery();

                myTrans.Commit();
                // Closes after the commit here. On an error the finally still closes the
                // connection, which rolls back the uncommitted insert.
                this.closeDDBB_NQ();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                // closeDDBB_Reader also closes whatever reader myDataReader last held.
                this.closeDDBB_Reader();
            }


        }

        /// <summary>
        /// Mètode que retorna tots aquells dispositius amb un mateix model
        /// </summary>
        /// <param name="coupleRef">
        /// Mètode que retorna tots els dispositius amb el mateix model d'un altre amb una referència entrada.
        /// </param>
        /// <returns></returns>
        public ArrayList getSameModelDevices(int coupleRef)
        {
            // Finds all couples that share the model of one couple.
            ArrayList result = new ArrayList();
            string query = "";


            try
            {
                // Returns every couple id whose AlmeNia text equals that of coupleRef, including
                // coupleRef itself. An unknown id gives an empty list.
                query = "SELECT coupleId FROM t_Couples WHERE AlmeNia In (Select AlmeNia FROM t_Couples where coupleId = " + coupleRef + ")";



                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        //Aqui tenim totes les referencies per np1 que coincideixen almenia
                        result.Add(myDataReader.GetInt32(0));
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }

            return result;
        }

        /// <summary>
        /// Mètode que retorna tots els steps de les plantilles que existeixen
        /// </summary>
        /// <param name="templateIdentification">
        /// La id de la template step
        /// </param>
        /// <param name="coupleList">
        /// La llista de models que pot haber
        /// </param>
        /// <returns>
        /// Una llista amb les referencies encertades
        /// </returns>
        internal List<int> getStepsIdentificationsFromTemplateStepId(int templateIdentification, ArrayList coupleList)
        {
            // Finds the finished steps that share the step number, template and couples of one
            // step template and have stored points.
            String query = "";
            List<int> stepsTemplates = new List<int>();
           

            List<int> results = new List<int>();

            string condicio = "";
            short stepNumber = 0;
            int templateId = 0;

            List<int> result = new List<int>();
          
            // The OR list carries its own closing parenthesis. For ids 3 and 5 it is CoupleId = 3
            // OR CoupleId = 5), which closes the ( added to each query.
            for (int i = 0; i < coupleList.Count; i++)
            {
                int coupleId = int.Parse(coupleList[i].ToString());
                condicio += (i < coupleList.Count - 1) ? "CoupleId = " + coupleId + " OR " : "CoupleId = " + coupleId + ")";
            }

            try
            {
                // Looks up the step number and template of templateIdentification. If it is not
                // found among those couples, both stay 0.
                query = "SELECT StepNumber, TemplateId FROM t_StepTemplate WHERE TemplateStepId = " + templateIdentification;
                // Limits the lookup to step templates bound to one of the given couples.
                query += " AND ( " + condicio;

                this.openDDBB_Reader(query);

                if (myDataReader.HasRows)
                {
                    myDataReader.Read();
                    stepNumber = myDataReader.GetInt16(0);
                    templateId = myDataReader.GetInt32(1);
                }


            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }

            try
            {
                // Selects the finished steps (isEnd true) of that template and step number for the
                // same couples, in StepId order.
                query = "SELECT t_Steps.StepId FROM t_Steps, t_StepTemplate WHERE t_StepTemplate.StepNumber = " + stepNumber;
                query += " AND t_StepTemplate.TemplateId = " + templateId + " AND  t_Steps.TemplateStepId = t_StepTemplate.TemplateStepId ";

                // The same closing parenthesis in condicio ends this group too.
                query += " AND t_Steps.isEnd=true AND ( " + condicio;

                query += "  ORDER BY StepId ";



                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {

                        stepsTemplates.Add(myDataReader.GetInt32(0));
                    }
                }


            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }

            try
            {
                // Runs one count query per candidate step.
                for (int i = 0; i < stepsTemplates.Count; i++)
                {
                    // Keeps only the steps with at least one stored value. Each count query opens
                    // and closes its own reader.
                    query = "SELECT Count(*) AS TotalRows FROM t_Value WHERE StepId =" + stepsTemplates[i];
                    this.openDDBB_Reader(query);

                    if (myDataReader.HasRows)
                    {
                        if (myDataReader.Read())
                        {
                            // COUNT(*) always returns one row, so a step without points reads 0
                            // and is left out.
                            if (myDataReader.GetInt32(0) > 0)
                            {
                                result.Add(stepsTemplates[i]);
                            }
                        }
                    }
                    this.closeDDBB_Reader();
                }


            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                // The filtered list replaces the unfiltered one. If a count query failed, it holds
                // only the steps checked before the failure.
                stepsTemplates = result;
                this.closeDDBB_Reader();
            }

            return stepsTemplates;
        }
        
        /// <summary>
        /// Mètode que retorna tota la informació d'una curba seleccionada per un step concret.
        /// </summary>
        /// <param name="param">
        /// Paràmetres del procès
        /// </param>
        /// <returns></returns>
        internal bool getCurveFromStepId(ProcessParameters param)
        {
            // Loads the values and points of one recorded step into the last curve of param.
            String query = "";
            bool result = true;
            // Works on the last StepCurveData in param's list, which must not be empty. Its step
            // id chooses the row, and its point list receives the curve.
            StepCurveData scd = param.getStepCurveData[param.getStepCurveData.Count - 1];

            try
            {
                // The step must belong to the process in param and have a step template, or no row
                // comes back and the curve's fields stay unchanged.
                query = "SELECT t_Steps.t50, t_Steps.P,t_StepTemplate.tf, t_Process.ProcessStart, t_Steps.triggerLevel, t_Steps.samplingRate, t_Steps.Vini, t_Steps.Vfinal, t_Steps.Regression, t_Steps.t99, t_Steps.TemplateStepId FROM t_Steps, t_Process, t_StepTemplate WHERE t_Steps.StepId=" + scd.getSetStepId + " AND t_Process.ProcessId=" + param.getSetIdAlmeNiaProcess + " AND t_Process.ProcessId = t_Steps.ProcessId AND t_Steps.TemplateStepId = t_StepTemplate.TemplateStepId";

                this.openDDBB_Reader(query);


                if (myDataReader.HasRows)
                {
                    myDataReader.Read();
                    // Negative t50 and P are stored as 0.
                    scd.getSett50 = (float)myDataReader.GetDouble(0) < 0 ? 0 : (float)myDataReader.GetDouble(0);
                    scd.getSetP = (float)myDataReader.GetDouble(1) < 0 ? 0 : (float)myDataReader.GetDouble(1);
                    scd.getSettf = myDataReader.GetInt32(2);

                    scd.getSetStepTriggerLevel = myDataReader.GetInt32(4);
                    scd.getSetStepSamplingInterval = myDataReader.GetInt32(5);
                    scd.getSetMaximum = myDataReader.GetInt32(6);
                    scd.getSetMinimum = myDataReader.GetInt32(7);
                    // A NaN regression becomes 0. Other values are rounded to four decimals.
                    scd.getSetRegression = float.IsNaN((float)myDataReader.GetDouble(8)) ? 0 : (float)Math.Round(myDataReader.GetDouble(8), 4);
                    
                    // The process start time, in seconds, is copied onto param.
                    param.getSetIniProcess = myDataReader.GetInt32(3);
                    scd.getSetT99 = myDataReader.GetInt32(9);
                    scd.getSetStepTemplateId = myDataReader.GetInt32(10);
                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }

            try
            {
                // Points are appended to any points the curve already holds.
                query = "SELECT xValue, yValue, DataId FROM t_Value WHERE StepId=" + scd.getSetStepId + " ORDER BY DataId";
                this.openDDBB_Reader(query);

                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        
                        PointF p = new PointF();
                        p.X = (float)myDataReader.GetDouble(0);
                        p.Y = (float)myDataReader.GetDouble(1);
                        scd.getCurveValues.Add(p);


                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            // The result is always true. Failures show up only as messages.
            return result;


        }

        /// <summary>
        /// Mètode que nomès recupera curves d'un llistat concret de steps el mínim
        /// </summary>
        /// <param name="references">La llista de steps</param>
        /// <param name="param">Els parçametres de tot el procès</param>
        /// <returns>True si tot ha anat correctament i False si alguna cosa no ha sortit bé</returns>
        public bool getCurvesFromTemplateStepAndCoupleSelectedWithoutConditions(int[] references, ProcessParameters param)
        {
            // Replaces param's curve list with one entry per step id found. It reads fewer fields
            // than getCurvesFromTemplateStepAndCoupleSelected, then loads each entry's points.
            string query = "";

            List<StepCurveData> stepCurveList = param.getStepCurveData;

            // The shared list is emptied before loading, so the caller's earlier curves are gone.
            if (stepCurveList.Count > 0)
            {
                stepCurveList.Clear();
            }

            
            // Runs one query per reference, each with its own reader.
            for (int i = 0; i < references.Length; i++)
            {
                try
                {
                    // Only t50, P, tf, the standard flag and the sampling rate are read.
                    query = "SELECT t50, P, tf, isTemplate, samplingRate FROM t_Steps WHERE StepId=" + references[i];
                    
                    this.openDDBB_Reader(query);

                    if (myDataReader.HasRows)
                    {

                        myDataReader.Read();
                        StepCurveData scdAux = new StepCurveData();
                        scdAux.getSett50 = (float)myDataReader.GetDouble(0);
                        scdAux.getSetP = (float)myDataReader.GetDouble(1);
                        scdAux.getSettf = myDataReader.GetInt32(2);
                        scdAux.getSetIsSTD = myDataReader.GetBoolean(3);

                        scdAux.getSetStepSamplingInterval = myDataReader.GetInt32(4);


                        // getSetWash holds the step id here, and the point query below uses it as
                        // StepId. Ids with no row are skipped, so list positions can differ from
                        // positions in references.
                        scdAux.getSetWash = references[i];
                        stepCurveList.Add(scdAux);

                    }

                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                finally
                {
                    this.closeDDBB_Reader();
                }

            }
            // Points are loaded only for the entries actually added above.
            for (int i = 0; i < stepCurveList.Count; i++)
            {
                try
                {
                    query = "SELECT xValue, yValue, DataId FROM t_Value WHERE StepId=" + stepCurveList[i].getSetWash + " ORDER BY DataId";
                    this.openDDBB_Reader(query);

                    if (myDataReader.HasRows)
                    {
                        while (myDataReader.Read())
                        {
                            
                            PointF p = new PointF();
                            p.X = (float)myDataReader.GetDouble(0);
                            p.Y = (float)myDataReader.GetDouble(1);
                            stepCurveList[i].getCurveValues.Add(p);


                        }
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                finally
                {
                    this.closeDDBB_Reader();
                }
            }
            // The result is always true, even when some references failed to load.
            return true;
        }

        /// <summary>
        /// Mètode que retorna tota la informació d'una curba seleccionada per un step concret.
        /// </summary>
        /// <param name="param">
        /// Paràmetres del procès
        /// </param>
        /// <returns></returns>
        public bool getCurvesFromTemplateStepAndCoupleSelected(int[] references, ProcessParameters param)
        {
           
            // Loads full curve values and points for each step id in references into param's list.
            string query = "";
            
            List<StepCurveData> stepCurveList = param.getStepCurveData;

            if (stepCurveList.Count > 0)
            {
                stepCurveList.Clear();
            }

            for (int i =0; i<references.Length; i++)
            {
                try
                {
                    // Also reads the trigger level, Vini, Vfinal, regression and t99 of each step
                    // id.
                    query = "SELECT t50, P, tf, isTemplate, triggerLevel, samplingRate, Vini, Vfinal, Regression, t99 FROM t_Steps WHERE StepId=" + references[i];

                    this.openDDBB_Reader(query);

                    if (myDataReader.HasRows)
                    {
                        
                        myDataReader.Read();
                        StepCurveData scdAux = new StepCurveData();
                        scdAux.getSett50 = (float)myDataReader.GetDouble(0);
                        scdAux.getSetP = (float)myDataReader.GetDouble(1);
                        scdAux.getSettf = myDataReader.GetInt32(2);
                        scdAux.getSetIsSTD = myDataReader.GetBoolean(3);

                        // Vini goes into getSetMaximum and Vfinal into getSetMinimum.
                        scdAux.getSetStepSamplingInterval = myDataReader.GetInt32(5);
                        scdAux.getSetStepTriggerLevel = myDataReader.GetInt32(4);
                        scdAux.getSetMaximum = myDataReader.GetInt32(6);
                        scdAux.getSetMinimum = myDataReader.GetInt32(7);

                        scdAux.getSetRegression = float.IsNaN((float)myDataReader.GetDouble(8)) ? 0 : (float)Math.Round(myDataReader.GetDouble(8), 4);

                        scdAux.getSetT99 = myDataReader.GetInt32(9);
                        // As in the lighter loader, getSetWash carries the step id that the point
                        // query uses.
                        scdAux.getSetWash = references[i];
                        stepCurveList.Add(scdAux);

                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                finally
                {
                    this.closeDDBB_Reader();
                }

            }
            // Each entry's points come from a separate query, in DataId order.
            for (int i = 0; i < stepCurveList.Count; i++)
            {
                try
                {
                    query = "SELECT xValue, yValue, DataId FROM t_Value WHERE StepId=" + stepCurveList[i].getSetWash + " ORDER BY DataId";
                    this.openDDBB_Reader(query);

                    if (myDataReader.HasRows)
                    {
                        while (myDataReader.Read())
                        {
                           
                            PointF p = new PointF();
                            p.X = (float)myDataReader.GetDouble(0);
                            p.Y = (float)myDataReader.GetDouble(1);
                            stepCurveList[i].getCurveValues.Add(p);


                        }
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                finally
                {
                    this.closeDDBB_Reader();
                }
            }
            return true;

        }

        public ComboBox getTemplateCouplesUsed(int tempRef, int nWash, ComboBox cmb)
        {
            // Groups the couples of one template step by model text. It binds the ComboBox to the
            // id lists and names, with a first item of -1 shown as -. With no rows, the ComboBox
            // is left unbound.
            string query = "";
            DataTable dt = new DataTable();
            dt.Columns.Add("coupleId", System.Type.GetType("System.String"));
            dt.Columns.Add("coupleName", System.Type.GetType("System.String"));
            

            DataRow dr = null;
            try
            {
                Dictionary<string, ArrayList> coupleList = new Dictionary<string, ArrayList>();
                // Template and step number are written into the SQL text, and rows are sorted by
                // model text.
                query = "SELECT t_Couples.coupleId, t_Couples.AlmeNia FROM t_Couples, t_StepTemplate WHERE t_StepTemplate.TemplateId=" + tempRef + " AND t_StepTemplate.StepNumber=" + nWash + " AND t_StepTemplate.CoupleId= t_Couples.coupleId ORDER BY t_Couples.AlmeNia";

                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        if (!coupleList.ContainsKey(myDataReader.GetString(1)))
                        {
                            ArrayList lista = new ArrayList();
                            lista.Add(myDataReader.GetInt32(0));
                            coupleList.Add(myDataReader.GetString(1), lista);
                        }
                        else
                        {
                            coupleList[myDataReader.GetString(1)].Add(myDataReader.GetInt32(0));
                        }
                    }
                    // The int -1 is stored in a string column, so the value becomes the text -1.
                    dr = dt.NewRow();
                    dr[0] = -1;
                    dr[1] = "-";
                    dt.Rows.Add(dr);
                    foreach (KeyValuePair<string, ArrayList> par in coupleList)
                    {
                        dr = dt.NewRow();
                        dr[0] = this.arrayToString(par.Value);
                        dr[1] = par.Key;
                        dt.Rows.Add(dr);
                    }

                    // DataSource is set before DisplayMember and ValueMember, and SelectedIndex 0
                    // selects the placeholder.
                    cmb.DataSource = dt;
                    cmb.DisplayMember = "coupleName";
                    cmb.ValueMember = "coupleId";
                    cmb.SelectedIndex = 0;
                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return cmb;
        }

        /// <summary>
        /// Mètode que ens dda per finalitzat el pross tancart.
        /// </summary>
        /// <param name="ref">
        /// La referencia a modificar
        /// </param>
        public void finalizeLotSteps(int @ref)
        {

            // Closes a process by setting its end flag and end time.
            string query = null;

            try
            {
                // Marks the process finished and stamps ProcessEnd with the current local time in
                // seconds. The id is written into the SQL text.
                query = "UPDATE t_Process SET isProcessEnd=true, ProcessEnd=" + this.DateTimeToTimeStamp(DateTime.Now) + " WHERE ProcessId =" + @ref;
                this.openDDBB_NQ(query);
                myCommand.ExecuteNonQuery();
                myTrans.Commit();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);

            }
            finally
            {
                this.closeDDBB_NQ();
            }
        }

        /// <summary>
        /// Metode que modifica el template step en qüestió
        /// </summary>
        /// <param name="templateIndex">La id del stepTemplate</param>
        /// <param name="tfValue">El valor de tf</param>
        public void setStepTemplateTf(int templateIndex, int tfValue)
        {
            // Writes a new tf for one step template.
            string query = "";

            try
            {
                // tfValue is stored as given, without the factor of ten applied elsewhere in this
                // class.
                query = "UPDATE t_StepTemplate SET tf = ? WHERE TemplateStepId = ?";
                this.openDDBB_NQ(query);

                myCommand.Parameters.AddWithValue("tf", tfValue);
                myCommand.Parameters.AddWithValue("TemplateStepId", templateIndex);

                myCommand.ExecuteNonQuery();
                myTrans.Commit();

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);

            }
            finally
            {
                this.closeDDBB_NQ();
            }
        }

        /// <summary>
        /// Mètode que finalitza uan corba donada
        /// </summary>
        /// <param name="stepCurveData">La curva a pasar a la base de dades</param>
        public void finalizeStepCurve(StepCurveData stepCurveData, bool inSTD)
        {
            // Writes the results of a finished curve to its step row.
            string query = null;

            bool isStd = true;
            try
            {
                // Writes every result of a finished curve and sets isEnd to true. Positional
                // parameters must follow the order of the SET list, so names such as tiggerLevel
                // have no effect.
                query = "UPDATE t_Steps SET isTemplate= ?,  t50= ?, P= ?, tf= ?, t99= ?, triggerLevel= ?, samplingRate= ?, Vini= ?, Vfinal= ?, isEnd = ?, Regression = ?  WHERE StepId = ?";
                this.openDDBB_NQ(query);

                // A zero t50 or P always stores the curve as non-standard. When both are positive,
                // inSTD decides. Any other combination keeps the starting value, true.
                if (stepCurveData.getSett50 == 0 || stepCurveData.getSetP == 0)
                {
                    isStd = false;
                }
                else if (stepCurveData.getSett50 > 0 && stepCurveData.getSetP > 0)
                {
                    isStd = inSTD;
                }
                // isStd is the first parameter, matching isTemplate, the first ? in the statement.
                myCommand.Parameters.AddWithValue("isTemplate", isStd);

                // t50 and P are widened to double before binding.
                myCommand.Parameters.AddWithValue("t50", (double)stepCurveData.getSett50);
                myCommand.Parameters.AddWithValue("P", (double)stepCurveData.getSetP);
                myCommand.Parameters.AddWithValue("tf", stepCurveData.getSettf);
                myCommand.Parameters.AddWithValue("t99", stepCurveData.getSetT99);
                myCommand.Parameters.AddWithValue("tiggerLevel", stepCurveData.getSetStepTriggerLevel);
                myCommand.Parameters.AddWithValue("sampligRate", stepCurveData.getSetStepSamplingInterval);
                myCommand.Parameters.AddWithValue("Vini", stepCurveData.getSetMaximum);
                myCommand.Parameters.AddWithValue("Vfinal", stepCurveData.getSetMinimum);
                // isEnd is always written as true here.
                myCommand.Parameters.AddWithValue("isEnd", true);
                myCommand.Parameters.AddWithValue("Regression", stepCurveData.getSetRegression);
                myCommand.Parameters.AddWithValue("StepId", stepCurveData.getSetStepId);
                myCommand.ExecuteNonQuery();

                myTrans.Commit();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);

            }
            finally
            {
                this.closeDDBB_NQ();
            }
        }
 
        /// <summary>
        /// Posa a totes les referencies seleccionades l'estat seleccionat i redifineix tots els paràmetres de la curva.
        /// </summary>
        /// <param name="dt">
        /// Les referències on s'han de canviar els valors
        /// </param>
        /// <param name="dataExcluded">
        /// La dada dle camp de dataexcluded
        /// </param>
        /// <param name="runningAverageFactor">
        /// El valor del runn
        /// </param>
        public void resetStdStepsCurves(DataTable dt, int dataExcluded, int runningAverageFactor)
        {
            // Saves edited curve rows and their step template settings back to the database.
            string query = null;
            for(int i=0; i<dt.Rows.Count;i++){

                // Each row of dt runs two separate transactions, one on t_Steps and one on its
                // step template, so a failure in one leaves the other applied. Columns are found
                // by name, some of the names through resource strings.
                bool isStd = bool.Parse(dt.Rows[i]["Std"].ToString());
                int stepId = int.Parse(dt.Rows[i]["Ref"].ToString());
                bool isFreez = bool.Parse(dt.Rows[i]["Freez"].ToString());
                int stepTemplateId = int.Parse(dt.Rows[i]["StepTempId"].ToString());
                // Values are parsed from their text form in the current culture, so decimal
                // separators must match that culture.
                float t50 = float.Parse(dt.Rows[i][Properties.Resources.Columnt50].ToString());
                float p = float.Parse(dt.Rows[i][Properties.Resources.ColumnP].ToString());
                int tf = int.Parse(dt.Rows[i][Properties.Resources.Columntf].ToString());
                int max = int.Parse(dt.Rows[i]["Vini"].ToString());
                int min = int.Parse(dt.Rows[i]["Vfinal"].ToString());
                float regression = float.Parse(dt.Rows[i][Properties.Resources.ColumnR].ToString());
                
                // Updates the step row with the values from this table row.
                try
                {
                    query = "UPDATE t_Steps SET isTemplate= ?, t50=?, P=?, tf=?, Vini=?, Vfinal=?, Regression=? WHERE StepId = ?";
                    this.openDDBB_NQ(query);

                    myCommand.Parameters.AddWithValue("isTemplate", isStd);
                    myCommand.Parameters.AddWithValue("t50", t50);
                    myCommand.Parameters.AddWithValue("P", p);
                    // tf in the table is in display units and is multiplied by ten for storage, so
                    // 15 becomes 150.
                    myCommand.Parameters.AddWithValue("tf", tf * 10);
                    myCommand.Parameters.AddWithValue("Vini", max);
                    myCommand.Parameters.AddWithValue("Vfinal", min);
                    myCommand.Parameters.AddWithValue("Regression", regression);

                    myCommand.Parameters.AddWithValue("StepId", stepId);

                    myCommand.ExecuteNonQuery();

                    myTrans.Commit();
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, null);

                }
                finally
                {
                    this.closeDDBB_NQ();
                }

                // Then updates the step template of the same row.
                try
                {
                    query = "UPDATE t_StepTemplate SET isFreez = ?, runningDataNumber = ?, dataExcluded = ? WHERE TemplateStepId = ?";
                    this.openDDBB_NQ(query);

                    myCommand.Parameters.AddWithValue("isFreez", isFreez);
                    // Every row's step template receives the same dataExcluded and running average
                    // factor.
                    myCommand.Parameters.AddWithValue("runningDataNumer", runningAverageFactor);
                    myCommand.Parameters.AddWithValue("dataExcluded", dataExcluded);
                    myCommand.Parameters.AddWithValue("TemplateStepId", stepTemplateId);

                    myCommand.ExecuteNonQuery();

                    myTrans.Commit();

                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, null);

                }
                finally
                {
                    this.closeDDBB_NQ();
                }
                
               
            }
            
           

        }

        public List<PointF> getSomeXPointFromLastStepDone(int stepId)
        {
            // Reads the first x values of one recorded step.
            List<PointF> ponts = new List<PointF>();
            String query = "";
            int i = 0;
            try
            {
                query = "SELECT xValue FROM t_Value WHERE StepId=" + stepId + " ORDER BY DataId";
                this.openDDBB_Reader(query);

                if (myDataReader.HasRows)
                {
                    // Returns up to the first 30 x values in DataId order. Read runs before the
                    // count check, so after the thirtieth point one more row is read and not
                    // added.
                    while (myDataReader.Read() && i<30)
                    {
                        // Each point's X is its position, 0 to 29, and its Y is the stored x
                        // value.
                        ponts.Add(new PointF(i, (float)myDataReader.GetDouble(0)));
                        i++;
                    }


                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }

            return ponts;
        }

        /// <summary>
        /// Mètode que actualitza els valors max i min d'un step concret.
        /// </summary>
        /// <param name="pStepCurveData">
        /// L'step a modificar
        /// </param>
        public void updateStepsViniVfinalValues(StepCurveData pStepCurveData)
        {
            // Stores Vini, Vfinal, regression and t99 for one step.
            string query = null;
            int resAffected = 0;
            try
            {
                query = "UPDATE t_Steps SET Vini = ?, Vfinal = ?, Regression = ?, t99 = ? WHERE StepId = ?";
                this.openDDBB_NQ(query);

                myCommand.Parameters.AddWithValue("Vini", pStepCurveData.getSetMaximum);
                myCommand.Parameters.AddWithValue("Vfinal", pStepCurveData.getSetMinimum);
                myCommand.Parameters.AddWithValue("Regression", pStepCurveData.getSetRegression);
                myCommand.Parameters.AddWithValue("t99", pStepCurveData.getSetT99);
                // The step id comes from getSetWash, as in the curve loaders above.
                myCommand.Parameters.AddWithValue("StepId", pStepCurveData.getSetWash);

                resAffected = myCommand.ExecuteNonQuery();
                // The change is committed only when at least one row was updated, and rolled back
                // otherwise.
                if (resAffected > 0)
                {
                    myTrans.Commit();
                }
                else
                {
                    myTrans.Rollback();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);

            }
            finally
            {
                this.closeDDBB_NQ();
            }
        }



        public void updateStepsViniVfinalValues(int max, int min, int stepId)
        {
            // Same rule as the overload above, with explicit values: commit only when a row
            // changed.
            string query = null;
            int resAffected = 0;
            try
            {
                query = "UPDATE t_Steps SET Vini = ?, Vfinal = ? WHERE StepId = ?";
                this.openDDBB_NQ(query);

                myCommand.Parameters.AddWithValue("Vini", max);
                myCommand.Parameters.AddWithValue("Vfinal", min);
                myCommand.Parameters.AddWithValue("StepId", stepId);

                // For an unknown stepId, zero rows change and the transaction is rolled back.
                resAffected = myCommand.ExecuteNonQuery();
                if (resAffected > 0)
                {
                    myTrans.Commit();
                }
                else
                {
                    myTrans.Rollback();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);

            }
            finally
            {
                this.closeDDBB_NQ();
            }
        }

        internal List<int> getAllTemplatesForTheSameDevice(StepTemplate st, int templateId)
        {
            // Finds every step template of the same step and template bound to one of a set of
            // couples.
            String query = "";
            string condition = "";
            List<int> result = new List<int>();

            // Builds the OR list with the closing parenthesis included. st.almeniaId values are
            // parsed from their text form, so both ints and numeric strings work.
            for(int i=0; i<st.almeniaId.Count; i++){
                int aux = int.Parse(st.almeniaId[i].ToString());
                condition += i < st.almeniaId.Count - 1 ? "CoupleId = " + aux + " OR " : "CoupleId = " + aux + ")";
            }
                  
            try
            {
                // Returns the ids of every step template of this template and step number bound to
                // any of the step template's couples.
                query = "SELECT TemplateStepId FROM t_StepTemplate WHERE StepNumber = "+st.stepNumber+
                        " AND TemplateId = "+ templateId + " AND (" +  condition ;
                
                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {
                    while (myDataReader.Read())
                    {
                        result.Add(myDataReader.GetInt32(0));
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }

            return result;
        }
        /// <summary>
        /// Mètode que actualitza les curves dels steps de la plantilla seleccionada.
        /// </summary>
        /// <param name="param">
        /// Parámetres de l'step
        /// </param>
        /// <param name="stepTemplRef">
        /// La referència de l'step a actualitzar
        /// </param>
        public bool updateStepsCurves(ProcessParameters param, int stepTemplRef)
        {
            string query = null;
            // Copies the freeze flag, excluded count and running average onto the step templates
            // of one device group.
            var res = System.Windows.Forms.DialogResult.None;
            bool freez = false;
            int excluded = -1;
            int average = -1;
            // Nothing is written unless the user confirms. The method returns true either way.
            res = MessageBox.Show(Properties.Resources.QuestionUpdateStdCurves, Properties.Resources.AlmeNia, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                // Uses the step template list already loaded on param.
                List<StepTemplate> stl = param.getProcessTemplate.stepTemplateList;
                // The first curve supplies the excluded count and running average, when there is
                // one.
                StepCurveData firstStep = param.getStepCurveData.Count > 0 ? param.getStepCurveData[0] : null;

                List<int> tList = new List<int>();

                // Searches the step templates for the group of ids containing stepTemplRef and
                // takes isFreez from that step template.
                foreach (StepTemplate aux in stl)
                {
                    bool found = false;
                    // tList is reassigned on each iteration. When no group contains stepTemplRef,
                    // it keeps the ids of the last step template checked, and freez stays false.
                    tList = this.getAllTemplatesForTheSameDevice(aux, param.getProcessTemplate.templateId);
                    foreach (int i in tList)
                    {
                        // found stops further matches within one group from changing freez again.
                        if (i == stepTemplRef && !found)
                        {
                            freez = aux.isFreez;
                            found = true;
                        }
                    }
                    // Leaving the loop keeps the matching group in tList.
                    if (found)
                    {
                        break;
                    }
                }

                // dataExcluded and the running average come from the first curve of param, or stay
                // -1 when param has no curves.
                if (firstStep != null)
                {
                    excluded = firstStep.getSetStepExcludedData;
                    average = firstStep.getSetStepRunnigAverageFactor;
                    
                }

                // Every step template in the group gets the same three values, each in its own
                // transaction.
                foreach(int i in tList){
                    try
                    {
                        query = "UPDATE t_StepTemplate SET isFreez = ?, dataExcluded = ?, runningDataNumber=? WHERE TemplateStepId = ?";
                        this.openDDBB_NQ(query);

                        myCommand.Parameters.AddWithValue("isFreez", freez);
                        myCommand.Parameters.AddWithValue("dataExcluded", excluded);
                        myCommand.Parameters.AddWithValue("runningDataNumber", average);
                        myCommand.Parameters.AddWithValue("TemplateStepId", i);
                        myCommand.ExecuteNonQuery();

                        myTrans.Commit();
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, null);

                    }
                    finally
                    {
                        this.closeDDBB_NQ();
                    }

                }
            }

           

            return true;
        }

        /// <summary>
        /// Mètode que actualitza una plantilla 
        /// </summary>
        /// <param name="param">Els paràmetres del procés amb la plantilla a actualitzar</param>
        /// <returns></returns>
        public bool updateATemplate(ProcessParameters param)
        {
            // Saves a template header, its step templates and its curves in sequence.
            string query = null;
            var res = System.Windows.Forms.DialogResult.None;
            int sqlResult = 0;
            bool result = false;
            try
            {
                // Runs in four phases, each only while result is true. The phases are the template
                // header, kept only if the user confirms and a row changed; tf, trigger and sample
                // rate for existing step templates; new step template rows for step templates
                // whose id is 0; and finally t50, P and related values for each curve in param.
                query = "UPDATE t_ProcessTemplate SET ProductName = ?, LastUserMod = ?, LastDateMod = ?, Steps = ? WHERE TemplateId = ?";
                this.openDDBB_NQ(query);

                myCommand.Parameters.AddWithValue("ProductName", param.getProcessTemplate.productName);
                myCommand.Parameters.AddWithValue("LastUserMod", param.getProcessTemplate.lastUserModId);
                myCommand.Parameters.AddWithValue("LastDateMod", this.DateTimeToTimeStamp(DateTime.Now));
                myCommand.Parameters.AddWithValue("Steps", param.getProcessTemplate.steps);
                myCommand.Parameters.AddWithValue("TemplateId", param.getProcessTemplate.templateId);
                sqlResult = myCommand.ExecuteNonQuery();
                // The header update has already run inside the transaction. The user's answer
                // decides whether it is committed or rolled back.
                res = MessageBox.Show(Properties.Resources.QuestionTemplateModification, Properties.Resources.AlmeNia, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (res == System.Windows.Forms.DialogResult.OK)
                {
                    myTrans.Commit();
                    if (sqlResult == 0)
                    {
                        result = false;
                    }
                    else if (sqlResult > 0)
                    {
                        result = true;
                    }
                }
                else if (res == System.Windows.Forms.DialogResult.Cancel)
                {
                    // Cancel discards the header change, and the later phases are skipped.
                    myTrans.Rollback();
                    result = false;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("GESTOR L 2895: " + e.Message, null);
            }
            finally
            {
                this.closeDDBB_NQ();
            }
            // Updates existing step templates, one device group at a time.
            if (result)
            {
                try
                {
                    

                    
                    // Each step template first collects the ids of all step template rows of its
                    // step and couples.
                    foreach (StepTemplate st in param.getProcessTemplate.stepTemplateList)
                    {
                        
                        String query1 = "";
                        String condition = "";
                        List<int> stepTemplates = new List<int>();
                        // An OR list with its closing parenthesis included, as in
                        // getAllTemplatesForTheSameDevice.
                        for (int i =0;i<st.almeniaId.Count;i++){
                            int aux = int.Parse(st.almeniaId[i].ToString());
                            condition += i < st.almeniaId.Count - 1 ? "CoupleId = " + aux + " OR " : "CoupleId = " + aux + ")";
                        }
                        try
                        {
                            // Limits the search to this template and step number.
                            query1 = "SELECT TemplateStepId FROM t_StepTemplate WHERE StepNumber = " + st.stepNumber +
                                    " AND TemplateId = " + param.getProcessTemplate.templateId + " AND (" + condition;

                            this.openDDBB_Reader(query1);
                            if (myDataReader.HasRows)
                            {
                                while (myDataReader.Read())
                                {
                                    stepTemplates.Add(myDataReader.GetInt32(0));
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        finally
                        {
                            this.closeDDBB_Reader();
                        }


                        //Si té l'id de stepTemplate, modificarà tots els que existeixen
                        if (st.stepId > 0 && stepTemplates.Count>0)
                        {

                            // Each matching step template is updated in its own transaction, and
                            // tf is multiplied by ten for storage.
                            query = "UPDATE t_StepTemplate SET tf = ?, triggerLevel = ?, sampleRate = ? WHERE TemplateStepId = ?";

                            foreach(int i in stepTemplates){
                                this.openDDBB_NQ(query);
                                // st.tf is in display units, so 12 is stored as 120.
                                myCommand.Parameters.AddWithValue("tf", (st.tf * 10));
                                myCommand.Parameters.AddWithValue("triggerLevel", st.triggerLevel);
                                myCommand.Parameters.AddWithValue("sampleRate", st.samplingRate);
                                myCommand.Parameters.AddWithValue("TemplateStepId", i);
                                myCommand.ExecuteNonQuery();
                                myTrans.Commit();
                                this.closeDDBB_NQ();
                            }
                          
                        }
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show("GESTOR L 2944: " + e.Message, null);

                }
                finally
                {
                    this.closeDDBB_NQ();
                }
            }

            //Si el valor de la clàusula és cert, es continua amb l'actualització dels passos que es trobin modificats
            if (result)
            {
                // Inserts rows for step templates that have no id yet.
                try
                {
                    
                    foreach (StepTemplate st in param.getProcessTemplate.stepTemplateList)
                    {
                        foreach (object sId in st.almeniaId)
                        {
                            // Only step templates with id 0 are new. One row is inserted for each
                            // couple id, with tf 0.
                            if (st.stepId == 0)
                            {
                                query = "INSERT INTO t_StepTemplate (TemplateId, CoupleId, StepName, StepNumber, tf, triggerLevel, sampleRate) VALUES ( ?,?,?,?,?,?,?)";
                                this.openDDBB_NQ(query);
                                myCommand.Parameters.AddWithValue("TemplateId", param.getProcessTemplate.templateId);
                                myCommand.Parameters.AddWithValue("CoupleId", sId);
                                myCommand.Parameters.AddWithValue("StepName", st.stepName);
                                myCommand.Parameters.AddWithValue("StepNumber", st.stepNumber);
                                // New step templates start with tf 0.
                                // getAllFromASelectedProcessTemplate later shows a mean tf in its
                                // place.
                                myCommand.Parameters.AddWithValue("tf", 0);
                                myCommand.Parameters.AddWithValue("triggerLevel", st.triggerLevel);
                                myCommand.Parameters.AddWithValue("sampleRate", st.samplingRate);
                                sqlResult = myCommand.ExecuteNonQuery();
                                myTrans.Commit();
                                if (sqlResult == 0)
                                {
                                    result = false;
                                }
                                else if (sqlResult > 0)
                                {
                                    result = true;
                                }
                                if (!result)
                                {
                                    myTrans.Rollback();
                                }
                                this.closeDDBB_NQ();
                            }
                        }

                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show("GESTOR L 3001: " + e.Message, null);

                }
                finally
                {
                    this.closeDDBB_NQ();
                }
            }


            // Writes the curve values of param.
            if (result)
            {
                try
                {
                    // Each curve is written in its own transaction, and t50 and P are bound as
                    // float here.
                    query = "UPDATE t_Steps SET t50 = ? , P = ?, tf = ?, Vini= ?, Vfinal= ?, Regression= ?, t99= ? WHERE StepId = ?";
                    foreach (StepCurveData scd in param.getStepCurveData)
                    {
                        this.openDDBB_NQ(query);
                        myCommand.Parameters.AddWithValue("t50", scd.getSett50);
                        myCommand.Parameters.AddWithValue("P", scd.getSetP);
                        myCommand.Parameters.AddWithValue("tf", scd.getSettf);
                        myCommand.Parameters.AddWithValue("Vini", scd.getSetMaximum);
                        myCommand.Parameters.AddWithValue("Vfinal", scd.getSetMinimum);
                        myCommand.Parameters.AddWithValue("Regression", scd.getSetRegression);
                        myCommand.Parameters.AddWithValue("t99", scd.getSetT99);
                        // The step id is taken from getSetWash.
                        myCommand.Parameters.AddWithValue("StepId", scd.getSetWash);
                        myCommand.ExecuteNonQuery();

                        myTrans.Commit();
                        this.closeDDBB_NQ();


                    }

                }
                catch (Exception e)
                {
                    MessageBox.Show("GESTOR L 3033: " + e.Message, null);

                }
                finally
                {
                    this.closeDDBB_NQ();
                }
            }
            // Reflects the header update and the last insert, if any. Failures in the other phases
            // only show a message.
            return result;
        }
  
        /// <summary>
        /// Mètode que finalitza una corba donada uan
        /// </summary>
        /// <param name="stepData">La curva a pasar a la base de dades</param>
        public bool updateT50AndPAndTfValues(StepCurveData stepData)
        {
            // Writes one curve's t50, P, tf, Vini, Vfinal, regression and t99.
            string query = null;
            bool result = true;
            try
            {
                query = "UPDATE t_Steps SET t50 = ? , P = ?, tf = ?, Vini= ?, Vfinal= ?, Regression= ?, t99= ? WHERE StepId = ?";
                this.openDDBB_NQ(query);
                myCommand.Parameters.AddWithValue("t50", stepData.getSett50);
                myCommand.Parameters.AddWithValue("P", stepData.getSetP);
                myCommand.Parameters.AddWithValue("tf", stepData.getSettf);
                myCommand.Parameters.AddWithValue("Vini", stepData.getSetMaximum);
                myCommand.Parameters.AddWithValue("Vfinal", stepData.getSetMinimum);
                myCommand.Parameters.AddWithValue("Regression", stepData.getSetRegression);
                myCommand.Parameters.AddWithValue("t99", stepData.getSetT99);
                // The step id comes from getSetWash, as in updateATemplate's last phase.
                myCommand.Parameters.AddWithValue("StepId", stepData.getSetWash);
                myCommand.ExecuteNonQuery();

                myTrans.Commit();
                this.closeDDBB_NQ();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);

            }
            finally
            {
                this.closeDDBB_NQ();
            }
            // The result is true even when the update fails, since nothing sets it to false.
            return result;
        }

        /// <summary>
        /// Actualitza el número de dades que es fa el running Average
        /// </summary>
        /// <param name="stepTemplate">The current step template's id</param>
        /// <param name="runningValue">The new running average factor</param>
        /// <returns>ture is all has gone ok, false in other cases</returns>
        public bool updateStepTemplatRunningAverageValue(int stepTemplate, int runningValue)
        {
            // Writes a new running average factor for one step template.
            string query = null;
            bool result = true;
            try
            {
                query = "UPDATE t_StepTemplate SET runningDataNumber = ?  WHERE TemplateStepId = ?";
                this.openDDBB_NQ(query);
                myCommand.Parameters.AddWithValue("runningDataNumber", runningValue);
                myCommand.Parameters.AddWithValue("TemplateStepId", stepTemplate);
                myCommand.ExecuteNonQuery();

                myTrans.Commit();
                this.closeDDBB_NQ();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);

            }
            finally
            {
                this.closeDDBB_NQ();
            }
            // Returns true in every case. Errors are only shown as messages.
            return result;
        }

        /// <summary>
        /// Actualitza el número de dades no conmptabilitzades
        /// </summary>
        /// <param name="stepTemplate">The current step template's id</param>
        /// <param name="excludedValue">The new excluded value</param>
        /// <returns>ture is all has gone ok, false in other cases</returns>
        public bool updateStepTemplateExcludedValues(int stepTemplate, int excludedValue)
        {
            // Writes a new excluded data count for one step template, and returns true in every
            // case.
            string query = null;
            bool result = true;
            try
            {
                query = "UPDATE t_StepTemplate SET dataExcluded = ?  WHERE TemplateStepId = ?";
                this.openDDBB_NQ(query);
                myCommand.Parameters.AddWithValue("dataExcluded", excludedValue);
                myCommand.Parameters.AddWithValue("TemplateStepId", stepTemplate);
                myCommand.ExecuteNonQuery();

                myTrans.Commit();
                this.closeDDBB_NQ();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);

            }
            finally
            {
                this.closeDDBB_NQ();
            }
            return result;
        }
        
        /// <summary>
        /// Actualitza la parella assignada a un step de plantilla
        /// </summary>
        /// <param name="stepTemplate">The current step template's id</param>
        /// <param name="coupleRef">The new couple reference</param>
        /// <returns>ture is all has gone ok, false in other cases</returns>
        public bool updateStepTemplateCoupleValue(int stepTemplate, int coupleRef)
        {
            // Points one step template at another couple. It returns true in every case, and
            // errors are only shown.
            string query = null;
            bool result = true;
            try
            {
                query = "UPDATE t_StepTemplate SET CoupleId = ?  WHERE TemplateStepId = ?";
                this.openDDBB_NQ(query);
                myCommand.Parameters.AddWithValue("CoupleId", coupleRef);
                myCommand.Parameters.AddWithValue("TemplateStepId", stepTemplate);
                myCommand.ExecuteNonQuery();

                myTrans.Commit();
                this.closeDDBB_NQ();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);

            }
            finally
            {
                this.closeDDBB_NQ();
            }
            return result;
        }

        /// <summary>
        /// Mètode que actuolitza els valors d'un usuari concret.
        /// </summary>
        /// <param name="ref">
        /// La referència de l'usuari
        /// </param>
        /// <param name="usern">
        /// El nom d'usuari
        /// </param>
        /// <param name="passw">
        /// El password
        /// </param>
        /// <param name="adm">
        /// Si és adminisrtador o no
        /// </param>
        /// <returns>
        /// True si l'actualització ha estat correcte i false si no.
        /// </returns>
        public bool updateAUser(int @ref, string usern, string passw, bool adm)
        {
            // Updates a user's name, password and admin flag after a duplicate check and a
            // confirmation.
            string query = null;
            var res = System.Windows.Forms.DialogResult.None;
            int lastId = 0;
            int sqlResult = 0;
            bool result = false;
            try
            {
                // userExits ignores this user's own row, so keeping the same name passes. A clash
                // with another active user shows a warning, and the method returns false.
                if (!userExits(usern, @ref))
                {
                    query = "UPDATE t_User SET UserName = ?, PassW = ?, IsAdm = ? WHERE UserRef = ?";
                    this.openDDBB_NQ(query);
                    myCommand.Parameters.AddWithValue("UserName", usern);
                    myCommand.Parameters.AddWithValue("PassW", passw);
                    myCommand.Parameters.AddWithValue("IsAdm", adm);
                    myCommand.Parameters.AddWithValue("UserRef", @ref);
                    // The update runs first and is held in the transaction while the user answers.
                    // OK commits, and Cancel rolls back.
                    sqlResult = myCommand.ExecuteNonQuery();
                    res = MessageBox.Show(Properties.Resources.QuestionUserBeModified + "(" + usern + ")",
                                        Properties.Resources.AlmeNia, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                    // The result is true only for a commit that changed at least one row.
                    if (res == System.Windows.Forms.DialogResult.OK)
                    {
                        myTrans.Commit();
                        if (sqlResult == 0)
                        {
                            result = false;
                        }
                        else if (sqlResult > 0)
                        {
                            result = true;
                        }
                    }
                    else if (res == System.Windows.Forms.DialogResult.Cancel)
                    {
                        myTrans.Rollback();
                        result = false;
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);

            }
            finally
            {
                this.closeDDBB_NQ();
            }

            return result;
        }

        /// <summary>
        /// Mètode que actualitza els valors d'una parella almenia-qcr
        /// </summary>
        /// <param name="ref">
        /// L'identificador de la parella
        /// </param>
        /// <param name="almenia">
        /// Nou valor de l'identificador del dispostiu Almenia
        /// </param>
        /// <param name="qcr">
        /// Nou valor de l'identificador de la QCR.
        /// </param>
        /// <returns>
        /// TRUE si l'actualització s'ha fet correctament i false si no.
        /// </returns>
        public bool updateACouple(int @ref, string almenia, string qcr)
        {
            // Changes the AlmeNia and QCR texts of one couple after a duplicate check and a
            // confirmation.
            string query = null;
            var res = System.Windows.Forms.DialogResult.None;
            int lastId = 0;
            int sqlResult = 0;
            bool result = false;
            try
            {
                // Refuses when a couple with exactly this AlmeNia and QCR pair exists, including
                // the couple being edited, so saving unchanged values returns false.
                if (!coupleExits(almenia, qcr))
                {
                    query = "UPDATE t_Couples SET AlmeNia = ?, QCR = ? WHERE coupleId = ?";
                    this.openDDBB_NQ(query);
                    myCommand.Parameters.AddWithValue("AlmeNia", almenia);
                    myCommand.Parameters.AddWithValue("QCR", qcr);
                    myCommand.Parameters.AddWithValue("coupleId", @ref);

                    sqlResult = myCommand.ExecuteNonQuery();
                    res = MessageBox.Show(Properties.Resources.QuestionUpdateCouple + "(" + almenia + "-" + qcr + ")",
                                                Properties.Resources.AlmeNia, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                    // OK commits and reports whether a row changed. Cancel rolls back and returns
                    // false.
                    if (res == System.Windows.Forms.DialogResult.OK)
                    {
                        myTrans.Commit();
                        if (sqlResult == 0)
                        {
                            result = false;
                        }
                        else if (sqlResult > 0)
                        {
                            result = true;
                        }
                    }
                    else if (res == System.Windows.Forms.DialogResult.Cancel)
                    {
                        myTrans.Rollback();
                        result = false;
                    }
                }
                else
                {
                    // The duplicate case also gives false, after userExits-style warning text from
                    // coupleExits.
                    result = false;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);

            }
            finally
            {
                this.closeDDBB_NQ();
            }
            return result;

        }

        /// <summary>
        /// Mètode que actualitza la taula amb el punt de referencia de l'usuari en qüestió, la plantilla a utilitzar i el lot que s'anirà creant
        /// </summary>
        /// <param name="param">
        /// Els paràmetres del procés
        /// </param>
        /// <param name="ref">
        /// L'step a actualitzar
        /// </param>
        /// <param name="step">
        /// El número de step
        /// </param>
        /// <param name="couple">
        /// La parella utilitzada
        /// </param>
        /// <param name="rowSelected">
        /// La fila seleccionada
        /// </param>
        /// <returns>
        /// The resultat of the operation
        /// </returns>
        public int updateStepProcessCouple(ProcessParameters param, int @ref, short step, int couple, int rowSelected)
        {
            // Stores step and couple for the predicates first, since FindIndex calls them with the
            // list element only.
            this.step = step;
            this.couple = couple;
            // Uses the step template list already loaded on param.
            List<StepTemplate> stl = param.getProcessTemplate.stepTemplateList;
            
            // Looks first for the step template with this step number and this couple as its first
            // couple.
            int trobat = stl.FindIndex(new Predicate<StepTemplate>(this.findStepTemplate));
            
            // If neither search matches, trobat stays -1, and the final index access throws to the
            // caller.
            if (trobat == -1)
            {
             
                // Falls back to the first step template with the same step number, whatever its
                // couple.
                trobat = stl.FindIndex(new Predicate<StepTemplate>(this.findStepTemplateByStep));
            }
            
           
            string query = null;
            int  trigger = 0;
            int  sampling = 0;
            int runningAverage = 0;
            int excluded = 0;
            try
            {
                query = "SELECT t_StepTemplate.triggerLevel, t_StepTemplate.sampleRate, t_StepTemplate.runningDataNumber, t_StepTemplate.dataExcluded ";
                // Reads the chosen step template's trigger level, sampling rate, running average
                // and excluded count.
                query += "FROM  t_StepTemplate WHERE t_StepTemplate.TemplateStepId=" + stl[trobat].stepId;
                this.openDDBB_Reader(query);
                if (myDataReader.HasRows)
                {
                    myDataReader.Read();
                    trigger = myDataReader.GetInt32(0);
                    sampling = myDataReader.GetInt32(1);
                    runningAverage = myDataReader.GetInt32(2);
                    excluded = myDataReader.GetInt32(3);

                    // These values are copied onto the curve at rowSelected, which must be a valid
                    // index into param's curve list.
                    param.getStepCurveData[rowSelected].getSetStepTriggerLevel = trigger;
                    param.getStepCurveData[rowSelected].getSetStepSamplingInterval = sampling;
                    param.getStepCurveData[rowSelected].getSetStepRunnigAverageFactor = runningAverage;
                    param.getStepCurveData[rowSelected].getSetStepExcludedData = excluded;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);

            }
            finally
            {
                this.closeDDBB_Reader();
            }

            try
            {
                // The recorded step is moved to the chosen step template and takes its trigger
                // level and sampling rate. If the read failed, those stay 0.
                query = "UPDATE t_Steps SET TemplateStepId = ?, triggerLevel = ?, samplingRate = ? WHERE StepId = ?";
                this.openDDBB_NQ(query);

                myCommand.Parameters.AddWithValue("TemplateStepId", stl[trobat].stepId);
                myCommand.Parameters.AddWithValue("triggerLevel", trigger);
                myCommand.Parameters.AddWithValue("samplingRate", sampling);
                myCommand.Parameters.AddWithValue("StepId", @ref);

                myCommand.ExecuteNonQuery();
                myTrans.Commit();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);

            }
            finally
            {
                this.closeDDBB_NQ();
            }

            // Returns the id of the chosen step template.
            return stl[trobat].stepId;
        }
        
        /// <summary>
        /// Posa a totes les referencies seleccionades l'estat seleccionat.
        /// </summary>
        /// <param name="ref">
        /// La referència on s'han de canviar els valors
        /// </param>
        /// <param name="isStd">
        /// SI són steps estàndard o no
        /// </param>
        /// <returns>
        /// True si l'actualització s'ha fet correctament i false si no.
        /// </returns>
        public bool updateCurveStepSTD(int @ref,  bool isStd)
        {
            // Sets the standard-curve flag of one step.
            string query = null;
            bool result = true;
            try
            {
                query = "UPDATE t_Steps SET isTemplate = ? WHERE StepId = ?";
                this.openDDBB_NQ(query);

                myCommand.Parameters.AddWithValue("isTemplate", isStd);
                myCommand.Parameters.AddWithValue("StepId", @ref);
                myCommand.ExecuteNonQuery();

                myTrans.Commit();

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null);

            }
            finally
            {
                this.closeDDBB_NQ();
            }
            // Returns true in every case. Errors are only shown as messages.
            return result;
        }
        
        #region Actualitzacions d'usuaris i parelles


        /// <summary>
        /// Mètode que comprova l'existencia d'un usuari concret.
        /// </summary>
        /// <param name="usern">
        /// Nom de l'usuari
        /// </param>
        /// <param name="userRef">
        /// Referència de l'usuari que es modifica, que no es compta (0 per a un usuari nou)
        /// </param>
        /// <returns>
        /// Si ja existeix o no.
        /// </returns>
        private bool userExits(string usern, int userRef)
        {

            // Checks for another active user with the same name.
            string query = null;
            bool result = false;
            try
            {
                // UserRef <> ? leaves out the row being edited. addUser passes 0 for a new user.
                query = "SELECT * FROM t_User WHERE UserName =? AND Active=1 AND UserRef <> ?";
                this.openDDBB_NQ_W(query);
                myCommand.Parameters.AddWithValue("UserName", usern ?? "");
                // A null name is compared as an empty string.
                myCommand.Parameters.AddWithValue("UserRef", userRef);
                myDataReader = myCommand.ExecuteReader();

                // Shows the warning itself, so callers only act on the result.
                if (myDataReader.HasRows)
                {
                    MessageBox.Show(Properties.Resources.WarrnningUserExits, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    result = true;

                }


            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return result;
        }

        /// <summary>
        /// Mètode que afegeix un registre per el control d'auditoria.
        /// </summary>
        /// <param name="message">
        /// Missatge
        /// </param>
        /// <param name="userId">
        /// Id del usuari
        /// </param>
        /// <returns>
        /// True si tot ha anat correcte i false si no
        /// </returns>
        public bool addAudit(string message, int userId)
        {

            // Records an audit entry with the current time and user.
            string query = "";
            try
            {

                query = "INSERT INTO t_Logs (Message, DateLog, UserId ) VALUES (?, ?, ?)";
                this.openDDBB_NQ(query);

                myCommand.Parameters.AddWithValue("Message", message);
                // DateLog is the current local time, in seconds since 1970-01-01.
                myCommand.Parameters.AddWithValue("DateLog", this.DateTimeToTimeStamp(DateTime.Now));
                myCommand.Parameters.AddWithValue("UserId", userId);
                myCommand.ExecuteNonQuery();
                myTrans.Commit();
                // Returning true inside try still runs the close in finally.
                return true;

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_NQ();
            }
            // Reached only when the insert or commit threw.
            return false;



        }

        /// <summary>
        /// Mètode que afegeix un usuari.
        /// </summary>
        /// <param name="usern">
        /// Nom de l'usuari
        /// </param>
        /// <param name="passw">
        /// PassWord de l'usuari
        /// </param>
        /// <returns>
        /// Si la inserció és correcte o no.
        /// </returns>
        public Boolean addUser(string usern, string passw, bool adm)
        {
            // Adds a user after a duplicate check and a confirmation.
            string query = null;
            int lastId = 0;
            int sqlResult = 0;
            var res = System.Windows.Forms.DialogResult.None;
            bool result = false;
            // Skips the insert and returns false when an active user already has this name.
            if (!userExits(usern, 0))
            {
                try
                {
                    query = "INSERT INTO t_User (UserName, PassW, IsAdm ) VALUES (?, ?, ?)";
                    this.openDDBB_NQ(query);
                    myCommand.Parameters.AddWithValue("UserName", usern);
                    myCommand.Parameters.AddWithValue("PassW", passw);
                    myCommand.Parameters.AddWithValue("IsAdm", adm);
                    // The inserted row is held in the transaction until the user answers. Only OK
                    // together with a changed row gives true.
                    sqlResult = myCommand.ExecuteNonQuery();
                    res = MessageBox.Show(Properties.Resources.QuestionUserBeRegister + "(" + usern + ")",
                                            Properties.Resources.AlmeNia, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    // OK commits, and Cancel rolls back the inserted row.
                    if (res == System.Windows.Forms.DialogResult.OK)
                    {
                        myTrans.Commit();
                        if (sqlResult == 0)
                        {
                            result = false;
                        }
                        else if (sqlResult > 0)
                        {
                            result = true;
                        }
                    }
                    else if (res == System.Windows.Forms.DialogResult.Cancel)
                    {
                        myTrans.Rollback();
                        result = false;
                    }

                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                finally
                {
                    this.closeDDBB_NQ();
                }

            }
            return result;
        }

        /// <summary>
        /// Mètode que comprova l'existencia d'una parella lligada
        /// </summary>
        /// <param name="almenia">
        /// identificador del dispositiu
        /// </param>
        /// <param name="qcr">
        /// identificador de la QCR
        /// </param>
        /// <returns>
        /// True si existeix i false si no
        /// </returns>
        public bool coupleExits(string almenia, string qcr)
        {
            // Checks whether a couple with this AlmeNia and QCR pair exists.
            string query = null;
            bool result = false;
            try
            {
                // Requires an exact match on both texts, with nulls compared as empty strings. A
                // warning is shown when a match is found.
                query = "SELECT * FROM t_Couples WHERE AlmeNia =? AND QCR =?";
                this.openDDBB_NQ_W(query);
                myCommand.Parameters.AddWithValue("AlmeNia", almenia ?? "");
                myCommand.Parameters.AddWithValue("QCR", qcr ?? "");
                myDataReader = myCommand.ExecuteReader();

                if (myDataReader.HasRows)
                {
                    MessageBox.Show(Properties.Resources.WarningCoupleExits, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    result = true;

                }


            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return result;
        }

        /// <summary>
        /// Mètode que afegeix una parella almenia-qcr.
        /// </summary>
        /// <param name="almenia">
        /// identificador del dispositiu
        /// </param>
        /// <param name="qcr">
        /// identificador de la QCR
        /// </param>
        /// <returns>
        /// Si la inserció és correcte o no.
        /// </returns>
        public Boolean addCouple(string almenia, string qcr)
        {
            // Adds a couple after a duplicate check and a confirmation.
            string query = null;
            int lastId = 0;
            int sqlResult = 0;
            var res = System.Windows.Forms.DialogResult.None;
            bool result = false;
            // A pair that already exists is not inserted, and the result stays false.
            if (!coupleExits(almenia, qcr))
            {
                try
                {
                    query = "INSERT INTO t_Couples (AlmeNia, QCR ) VALUES (?, ?)";
                    this.openDDBB_NQ(query);
                    myCommand.Parameters.AddWithValue("AlmeNia", almenia);
                    myCommand.Parameters.AddWithValue("QCR", qcr);
                    // The inserted couple stays in the transaction until the user confirms.
                    sqlResult = myCommand.ExecuteNonQuery();
                    res = MessageBox.Show(Properties.Resources.QuestionAddCouple + "(" + almenia + "-" + qcr + ")",
                                            Properties.Resources.AlmeNia, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (res == System.Windows.Forms.DialogResult.OK)
                    {
                        myTrans.Commit();
                        if (sqlResult == 0)
                        {
                            result = false;
                        }
                        else if (sqlResult > 0)
                        {
                            result = true;
                        }
                    }
                    else if (res == System.Windows.Forms.DialogResult.Cancel)
                    {
                        myTrans.Rollback();
                        result = false;
                    }

                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                finally
                {
                    this.closeDDBB_NQ();
                }

            }
            return result;
        }
        
        #endregion

        #region Afegir templates i lots

        /// <summary>
        /// Mètode que afegeix una plantilla
        /// </summary>
        /// <param name="param">Els paràmetres del procés amb la plantilla a afegir</param>
        /// <returns>El resultyat de la operació</returns>
        public bool addATemplate(ProcessParameters param)
        {
            // Adds a template header and its step templates, and stores the new template id on
            // param.
            string query = null;
            int lastId = 0;
            int sqlResult = 0;
            var res = System.Windows.Forms.DialogResult.None;

            bool result = false;

            try
            {
                // Inserts the header and asks for confirmation. It then reads the new TemplateId,
                // stores it on param, and inserts one step template row per step and couple id,
                // with tf 0.
                query = "INSERT INTO t_ProcessTemplate (ProductName, LastUserMod, LastDateMod, Steps ) VALUES (?, ?, ?, ?)";
                this.openDDBB_NQ(query);
                myCommand.Parameters.AddWithValue("ProductName", param.getProcessTemplate.productName);
                myCommand.Parameters.AddWithValue("LastUserMod", param.getSetUserRef);
                myCommand.Parameters.AddWithValue("LastDateMod", this.DateTimeToTimeStamp(DateTime.Now));
                // The step count is stored as a short.
                myCommand.Parameters.AddWithValue("Steps", (short)param.getProcessTemplate.steps);

                sqlResult = myCommand.ExecuteNonQuery();

                // The header row stays uncommitted while the dialog is open.
                res = MessageBox.Show(Properties.Resources.QuestionTemplateBeRegister, Properties.Resources.AlmeNia, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);


                if (res == System.Windows.Forms.DialogResult.OK)
                {
                     myTrans.Commit();
                     if (sqlResult == 0)
                     {
                         result = false;
                     }
                     else if (sqlResult > 0)
                     {
                         result = true;
                     }
                }
                else if (res == System.Windows.Forms.DialogResult.Cancel)
                {
                    myTrans.Rollback();
                    result = false;
                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_NQ();
            }

            // Runs only after a committed header that changed a row.
            if (result)
            {

                try
                {
                    // Last(TemplateId) returns the value from the last row of the table, which is
                    // taken as the id of the header just inserted.
                    query = "SELECT Last(TemplateId) as darrer FROM t_ProcessTemplate";
                    this.openDDBB_Reader(query);

                    if (myDataReader.HasRows)
                    {
                        myDataReader.Read();
                        lastId = myDataReader.GetInt32(0);

                    }

                    // The id is stored on param even when no row was read, in which case it is 0.
                    param.getProcessTemplate.templateId = lastId;
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    result = false;
                }
                finally
                {
                    this.closeDDBB_Reader();
                }

            }


            // Runs only if the header id was read without error.
            if (result)
            {
                try
                {
                    query = "INSERT INTO t_StepTemplate (TemplateId, CoupleId, StepName, StepNumber, tf, triggerLevel, sampleRate ) VALUES ( ?,?,?,?,?,?,?)";


                    // Parsed couple id of the current row.
                    int modelId;
                    
                    foreach (StepTemplate st in param.getProcessTemplate.stepTemplateList)
                    {
                        // The foreach casts each almeniaId element to string, so here the list
                        // must hold strings. Each value is then parsed as an int.
                        foreach (string aux in st.almeniaId)
                        {
                            modelId = int.Parse(aux.ToString());
                            this.openDDBB_NQ(query);
                            myCommand.Parameters.AddWithValue("TemplateId", lastId);
                            myCommand.Parameters.AddWithValue("CoupleId", modelId);
                            myCommand.Parameters.AddWithValue("StepName", st.stepName);
                            myCommand.Parameters.AddWithValue("StepNumber", st.stepNumber);
                            myCommand.Parameters.AddWithValue("tf", 0);
                            myCommand.Parameters.AddWithValue("triggerLevel", st.triggerLevel);
                            myCommand.Parameters.AddWithValue("sampleRate", st.samplingRate);
                            sqlResult = myCommand.ExecuteNonQuery();
                            // Each step template row is committed on its own, so rows inserted
                            // before a failure stay in the table.
                            myTrans.Commit();
                            if (sqlResult == 0)
                            {
                                result = false;
                            }
                            else if (sqlResult > 0)
                            {
                                result = true;
                            }
                            if (!result)
                            {
                                myTrans.Rollback();
                            }
                            this.closeDDBB_NQ();
                        }

                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    result = false;

                }
            }



            // False when the user cancelled, when no header row was added, or when any later step
            // failed.
            return result;
        }


        /// <summary>
        /// Mètode que afegeix al procès
        /// </summary>
        /// <param name="userRef">La referència de l'usuari</param>
        /// <returns>El resultat de l'operació</returns>
        public int addAProcess(int userRef)
        {
            // Creates a process row for a user and returns its RegID.
            string query = null;
            int lastId = 0;
            int sqlResult = 0;
            int r = 0;
            try
            {
                // Inserts a process row that holds only the user reference. The transaction is
                // committed when a row was added and rolled back otherwise.
                query = "INSERT INTO t_Process ( UserRef) VALUES ( ?)";
                this.openDDBB_NQ(query);
                myCommand.Parameters.AddWithValue("UserRef", userRef);
                sqlResult = myCommand.ExecuteNonQuery();
                if (sqlResult == 0)
                {
                    myTrans.Rollback();
                }
                else if (sqlResult > 0)
                {
                    myTrans.Commit();
                }
                this.closeDDBB_NQ();

                if (sqlResult > 0)
                {
                    // Fetches the user's highest RegID through the numeric branch of selection,
                    // which needs a non-zero userRef.
                    r = (int)this.selection("t_Process", "RegID", "UserRef", userRef, null);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            // Returns 0 when nothing was inserted or an error occurred.
            return r;
        }

        /// <summary>
        /// Mètode que afegeix un valor d'un state respecte el seu procés.
        /// </summary>
        /// <param name="processId">
        /// id del procés.
        /// </param>
        /// <param name="pStepData">
        /// dades a inserir.
        /// </param> 
        public void addAProcessData(int processId, StepCurveData pStepData)
        {
            // Stores the newest point of a curve as one t_Value row.
            string query = null;
            int sqlResult = 0;
            // Only the last point of the curve is stored, one row per call. An empty point list
            // makes the index -1, which throws, and the error is shown.
            int positions = pStepData.getCurveValues.Count - 1;
            try
            {
                query = "INSERT INTO t_Value ( ProcessId, StepId, xValue, yValue) VALUES ( ?,?,?,?)";
                this.openDDBB_NQ(query);
                myCommand.Parameters.AddWithValue("ProcessId", processId);
                myCommand.Parameters.AddWithValue("StepId", pStepData.getSetStepId);
                // x and y are bound as float values.
                myCommand.Parameters.AddWithValue("xValue", pStepData.getCurveValues[positions].X);
                myCommand.Parameters.AddWithValue("yValue", pStepData.getCurveValues[positions].Y);
                sqlResult = myCommand.ExecuteNonQuery();
                if (sqlResult == 0)
                {
                    myTrans.Rollback();
                }
                else if (sqlResult > 0)
                {
                    myTrans.Commit();
                }
                this.closeDDBB_NQ();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_NQ();
            }

        }

        /// <summary>
        /// Mètode que verifica l'existencia d'un lot per una plantilla donada
        /// </summary>
        /// <param name="product">
        /// El nom del producte
        /// </param>
        /// <param name="batch">
        /// El lot a comprovar
        /// </param>
        /// <returns>
        /// TRUE si existeix i false si no
        /// </returns>
        public bool existsProductBatch(string product, string batch)
        {
            // Checks for a process with a given product and batch.
            string query = null;
            bool result = false;

            try
            {
                // True when any process row matches both product and batch, with nulls compared as
                // empty strings.
                query = "SELECT * FROM t_Process  WHERE ProductName=? AND BatchName= ?";
                this.openDDBB_NQ_W(query);
                myCommand.Parameters.AddWithValue("ProductName", product ?? "");
                myCommand.Parameters.AddWithValue("BatchName", batch ?? "");
                myDataReader = myCommand.ExecuteReader();
                result = myDataReader.HasRows;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return result;
        }

        /// <summary>
        /// Mètode que retorna el número de registre
        /// </summary>
        /// <param name="product">
        /// producte a cercar
        /// </param>
        /// <param name="batch">
        /// nom del lot
        /// </param>
        /// <returns>el valor del procés</returns>
        public int getNumberProces(string product, string batch)
        {
            // Looks up the RegID of a process by product and batch.
            string query = null;
            int result = 0;

            try
            {
                // Returns the RegID of the first matching row, or 0.
                query = "SELECT RegID FROM t_Process  WHERE ProductName=? AND BatchName= ?";
                this.openDDBB_NQ_W(query);
                myCommand.Parameters.AddWithValue("ProductName", product ?? "");
                myCommand.Parameters.AddWithValue("BatchName", batch ?? "");
                myDataReader = myCommand.ExecuteReader();
                if (myDataReader.HasRows)
                {
                    myDataReader.Read();
                    // Only the first match is used, even if several rows match.
                    result = myDataReader.GetInt32(0);
                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return result;
        }

        /// <summary>
        /// Mètode que comprova si existeix un lot per una plantiallaa donada
        /// </summary>
        /// <param name="idTemplate">
        /// la plantilla
        /// </param>
        /// <param name="lot">
        /// La id del lot
        /// </param>
        /// <returns>
        /// TRUE si existeix i false si no
        /// </returns>
        public bool existsTemplateLot(int idTemplate, string lot)
        {
            // Checks whether a lot name is already used with a template.
            string query = null;
            bool result = false;
            try
            {
                // The template id goes into the SQL text, and the lot name is bound as a
                // parameter.
                query = "SELECT * FROM t_Process  WHERE TemplateId=" + idTemplate + " AND Lot=?";
                this.openDDBB_NQ_W(query);
                myCommand.Parameters.AddWithValue("Lot", lot ?? "");
                myDataReader = myCommand.ExecuteReader();
                result = myDataReader.HasRows;
            }
            catch (Exception)
            {
                // Any failure shows the lot-in-use warning and returns false.
                MessageBox.Show(Properties.Resources.WarningLotNameInUse, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_Reader();
            }
            return result;
        }

        /// <summary>
        /// Mètode que afegeix un nou lot.
        /// </summary>
        /// <param name="param">
        /// Paràmetre del lot a crear
        /// </param>
        /// <returns>
        /// Resultat de l'operació
        /// </returns>
        public bool addALot(ProcessParameters param)
        {

            // Creates a lot as a new process row and stores its id on param.
            string query = null;
            int sqlResult = 0;
            bool result = false;

            ProcessTemplate pt = param.getProcessTemplate;
            try
            {
                // Refuses a lot name that is already used with this template. Otherwise it inserts
                // the process and reads back its id.
                if (!existsTemplateLot(pt.templateId, param.getSetBatchName))
                {
                    query = "INSERT INTO t_Process ( UserRef, ProcessStart, ProcessEnd, Lot, TemplateId) VALUES (?, ?, ?, ?, ?)";
                    this.openDDBB_NQ(query);
                    myCommand.Parameters.AddWithValue("UserRef", param.getSetUserRef);
                    myCommand.Parameters.AddWithValue("ProcessStart", this.DateTimeToTimeStamp(DateTime.Now));
                    // Start and end are both set to the current time when the lot is created.
                    // finalizeLotSteps later sets the real end time.
                    myCommand.Parameters.AddWithValue("ProcessEnd", this.DateTimeToTimeStamp(DateTime.Now));
                    myCommand.Parameters.AddWithValue("Lot", param.getSetBatchName);
                    myCommand.Parameters.AddWithValue("TemplateId", pt.templateId);
                    sqlResult = myCommand.ExecuteNonQuery();
                    if (sqlResult == 0)
                    {
                        myTrans.Rollback();
                        result = false;
                    }
                    else if (sqlResult > 0)
                    {
                        myTrans.Commit();
                        result = true;

                    }
                    this.closeDDBB_NQ();

                    // The id is read back only after a committed insert.
                    if (sqlResult > 0)
                    {

                        try
                        {
                            // Last(ProcessId) is taken as the new process id and stored on param.
                            query = "SELECT Last(ProcessId) as darrer FROM t_Process";
                            this.openDDBB_Reader(query);


                            if (myDataReader.HasRows)
                            {
                                myDataReader.Read();
                                param.getSetIdAlmeNiaProcess = myDataReader.GetInt32(0);
                            }
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            result = false;
                        }
                        finally
                        {
                            this.closeDDBB_Reader();
                        }

                    }
                }
                else
                {
                    // A duplicate lot shows an information message and returns false.
                    result = false;
                    MessageBox.Show(Properties.Resources.InformationDuplicateProductBatch, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                result = false;
            }

            return result;

        }

        #endregion

        /// <summary>
        /// Metode que busca el step corresponent en la taula ProcessTemplate de la referencia actual i 
        /// retorna la referencia en la ddbb de la clau primaria.
        /// </summary>
        /// <returns>
        /// La referencia
        /// </returns>
        private bool findStepTemplate(StepTemplate stemplate)
        {
            // Matches the step number and the first couple id. & evaluates both sides, so
            // almeniaId[0] is cast even when the step number differs, and it must be a boxed int.
            if ((stemplate.stepNumber == step) & ((int)stemplate.almeniaId[0] == couple))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Metode que busca el step corresponent en la taula ProcessTemplate de la referencia actual i 
        /// retorna la referencia en la ddbb de la clau primaria.
        /// </summary>
        /// <returns>
        /// La referencia
        /// </returns>
        private bool findStepTemplateByStep(StepTemplate stemplate)
        {
            // Matches on step number alone. FindIndex returns the first template that matches.
            if ((stemplate.stepNumber == step))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mètode que afegeix un step en la taula de procesos
        /// </summary>
        /// <param name="param">
        /// Els paràmetres del procés
        /// </param>
        /// <param name="step">
        /// Step a añadir
        /// </param>
        /// <param name="couple">
        /// COuple que s'ha utilitzat
        /// </param>
        /// <returns>
        /// La referencia principal de la taula.
        /// </returns>
        public int[] addAProcessStep(ProcessParameters param,  short step, int couple)
        {
            // Sets the predicate fields, then picks the step template the same way
            // updateStepProcessCouple does.
            this.step = step;
            this.couple = couple;

            string query = null;
            int sqlResult = 0;
            int[] clauPrimaria = new int[2];

            // Uses the step template list already loaded on param.
            List<StepTemplate> stl = param.getProcessTemplate.stepTemplateList;
            int trobat = stl.FindIndex(new Predicate<StepTemplate>(this.findStepTemplate));
            if (trobat == -1)
            {
                trobat = stl.FindIndex(new Predicate<StepTemplate>(this.findStepTemplateByStep));
            }

            try
            {
                // Inserts a recorded step linked to the process and to the chosen step template.
                query = "INSERT INTO t_Steps (ProcessId, TemplateStepId) VALUES (?, ?)";
                this.openDDBB_NQ(query);
                myCommand.Parameters.AddWithValue("ProcessId", param.getSetIdAlmeNiaProcess);
                myCommand.Parameters.AddWithValue("TemplateStepId", stl[trobat].stepId);
                sqlResult = myCommand.ExecuteNonQuery();
                if (sqlResult == 0)
                {
                    myTrans.Rollback();
                }
                else if (sqlResult > 0)
                {
                    myTrans.Commit();
                }
                this.closeDDBB_NQ();
                if (sqlResult > 0)
                {
                    // MAX(StepId) is read as the id of the step just inserted.
                    query = "SELECT MAX(StepId) as darrer FROM t_Steps";
                    this.openDDBB_Reader(query);
                    if (myDataReader.HasRows)
                    {
                        myDataReader.Read();

                        clauPrimaria[0] = myDataReader.GetInt32(0);
                        // The array returns the new step id first and the step template id second.
                        // Both stay 0 if the insert added no row or failed.
                        clauPrimaria[1] = stl[trobat].stepId;//la referencia a la ddbb del steptemplate
                    }

                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_NQ();
            }



            // Two entries: the new StepId and the step template it was created from.
            return clauPrimaria;
        }

        /// <summary>
        /// Mètode que esborra el valor en concret d'un Step
        /// </summary>
        /// <param name="processId">
        /// procés actiu
        /// </param>
        /// <param name="stepId">
        /// step actiu
        /// </param>
        public void deleteAProcessData(int processId, int stepId)
        {
           // Deletes the stored points of one step.
           string query = null;
            try
            {
                // Removes every stored point of one step within one process, in one committed
                // transaction.
                query = "DELETE * FROM t_Value WHERE ProcessId = ? AND StepId= ?";
                this.openDDBB_NQ(query);
                myCommand.Parameters.AddWithValue("ProcessId", processId);
                myCommand.Parameters.AddWithValue("StepId", stepId);
                myCommand.ExecuteNonQuery();

                myTrans.Commit();
            }
            catch (OleDbException e)
            {
                // For this error code the user-with-processes message is shown. Other OLE DB
                // errors are silent.
                if (e.ErrorCode.ToString().Equals("-2147467259"))
                {
                    MessageBox.Show(Properties.Resources.UserWithProcesses, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_NQ();
            }
        }

        #region Esborrats

        /// <summary>
        /// Mètode que retorna el valor d'inhabilitar un usuari.
        /// </summary>
        /// <param name="user">
        /// Id dle usuari
        /// </param>
        /// <param name="userN">
        /// Nom de l'usuari
        /// </param>
        /// <returns>
        /// True si tot ha anat correctament i false si no.
        /// </returns>
        public bool deleteUser(int user, string userN)
        {

            // Disables a user after confirmation.
            string query = null;
            int lastId = 0;
            int sqlResult = 0;
            var res = System.Windows.Forms.DialogResult.None;
            bool result = false;

            try
            {
                // Disables the user by setting Active to 0. The row itself stays in t_User.
                query = "UPDATE t_User SET Active = 0 WHERE UserRef = ?";
                this.openDDBB_NQ(query);
                myCommand.Parameters.AddWithValue("UserRef", user);
                sqlResult = myCommand.ExecuteNonQuery();
                // The change stays uncommitted until the user answers.
                res = MessageBox.Show(Properties.Resources.QuestionUserBeRemove + "(" + userN + ")", Properties.Resources.AlmeNia, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                if (res == System.Windows.Forms.DialogResult.OK)
                {
                    myTrans.Commit();
                    if (sqlResult == 0)
                    {
                        result = false;
                    }
                    else if (sqlResult > 0)
                    {
                        result = true;
                    }

                }
                else if (res == System.Windows.Forms.DialogResult.Cancel)
                {
                    myTrans.Rollback();
                    result = false;
                }

            }
            catch (OleDbException e)
            {
                // This error code shows the user-with-processes message and returns false. Other
                // OLE DB errors leave the result false without a message.
                if (e.ErrorCode.ToString().Equals("-2147467259"))
                {
                    MessageBox.Show(Properties.Resources.UserWithProcesses, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    result = false;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_NQ();
            }

            return result;
        }

        /// <summary>
        /// Mètode que esborra un procés concret i les dades lligades respecte a aquest.
        /// </summary>
        /// <param name="ref">
        /// Id de la taula pare
        /// </param>
        /// <returns>
        /// El resultat
        /// </returns>
        public bool deleteProces(int @ref)
        {

            // Deletes a process and its stored values.
            string query = null;
            int lastId = 0;
            int sqlResult = 0;
            var res = System.Windows.Forms.DialogResult.None;
            bool result = false;

            try
            { //esborrem els valors lligats
                // Works in two transactions. The first removes the process's values after
                // confirmation, and the second removes the process row itself without asking
                // again.
                query = "DELETE * FROM t_Value WHERE ProcessID = ?";
                this.openDDBB_NQ(query);
                myCommand.Parameters.AddWithValue("ProcessID", @ref);
                sqlResult = myCommand.ExecuteNonQuery();

                // The value delete has already run and waits for this answer before being
                // committed.
                res = MessageBox.Show(Properties.Resources.QuestionProvessRemov, Properties.Resources.AlmeNia, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                if (res == System.Windows.Forms.DialogResult.OK)
                {
                    myTrans.Commit();
                }
                else if (res == System.Windows.Forms.DialogResult.Cancel)
                {
                    myTrans.Rollback();
                    result = false;
                    // Cancel rolls back the value delete and returns false before the second
                    // delete runs. finally still closes the connection.
                    return result;
                }

            }
            catch (OleDbException e)
            {
                if (e.ErrorCode.ToString().Equals("-2147467259"))
                {
                    MessageBox.Show(Properties.Resources.UserWithProcesses, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    result = false;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_NQ();
            }

            try
            { //eliminem el procès finalment
                // The process row is matched on RegID. The result is true when that delete removed
                // a row.
                query = "DELETE * FROM t_Process WHERE RegID = ?";
                this.openDDBB_NQ(query);
                myCommand.Parameters.AddWithValue("RegID", @ref);
                sqlResult = myCommand.ExecuteNonQuery();
                myTrans.Commit();
                if (sqlResult == 0)
                {
                    result = false;
                }
                else if (sqlResult > 0)
                {
                    result = true;
                }
            }
            catch (OleDbException e)
            {
                if (e.ErrorCode.ToString().Equals("-2147467259"))
                {
                    // This error code leaves result false without a message.
                    result = false;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                this.closeDDBB_NQ();
            }

            return result;
        }

        #endregion

        #region Parametres

        /// <summary>
        /// Reads or writes the global sampling rate and trigger level through the same two ref
        /// arguments.
        /// </summary>
        internal void getUpdateProcessParametes(Boolean isGet, ref int samplingRate, ref int triggerLevel)
        {
            String query = "";
            try
            {
                // When isGet is true, the method reads the values from the first row. When it is
                // false, it writes the current arguments.
                if (isGet)
                {
                    query = "Select * FROM t_ProcessParameters";
                    this.openDDBB_Reader(query);
                    if (myDataReader.HasRows)
                    {
                        myDataReader.Read();
                        // Reads columns 1 and 2 of the first row by position. With no rows, the
                        // ref values keep what the caller passed.
                        samplingRate = myDataReader.GetInt32(1);
                        triggerLevel = myDataReader.GetInt32(2);
                    }
                }
                else
                {
                    // The values are written into the SQL text, and the statement has no WHERE, so
                    // every row of t_ProcessParameters is updated.
                    query = "UPDATE t_ProcessParameters SET samplingRate=" + samplingRate + ", triggerLevel=" + triggerLevel + ";";
                    this.openDDBB_NQ(query);
                    myCommand.ExecuteNonQuery();
                    myTrans.Commit();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                MessageBox.Show(e.StackTrace);
            }
            finally
            {
                // The close call matches the open used by the branch: the reader close for a read,
                // and the transaction close for a write.
                if (isGet)
                {
                    this.closeDDBB_Reader();
                }
                else
                {
                    this.closeDDBB_NQ();
                }
            }
        }

        #endregion

       
    }


}
