/*
 * Main MDI window of the application. It owns the USB device object, the shared process parameters
 * and the database gestor, and other forms reach them through its getters. After construction, a
 * timer opens the login form and a background worker runs the device read/write loop, while
 * WndProc passes device-change notifications to the same device object. Child forms open through
 * openForm, which refuses while a process runs or waits to start and closes children that cannot
 * coexist with the new one. Exit and disposal copy the database file to a backup when no process
 * is active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace AlmeNia
{
    public class ParentForm : Form
    {
        #region attributes
        /// <summary>
        /// Windows WM_DEVICECHANGE message id, matched in WndProc.
        /// </summary>
        private const int WmDeviceChange = 0x0219;

        passwordForm login;  //To process the authentication.
        ProcessParameters parameters;  //To save the process parameters.
        ddbbGestor ddbb;   //To retrieve data from DataBase

        //Forms
        frmProcesses processes;
        frmUserAdm users;
        internal frmInfo frmInfo;
        internal frmHelp frmHelp;
        frmProcessTemplate processMacro;

        private IContainer components;
        private MenuStrip menuStrip;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel toolStripStatusLabel;

        private ToolStripMenuItem fileMenu;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem toolsMenu;
        private ToolTip ToolTip;
        private System.Windows.Forms.Timer loginTimer;
        private BackgroundWorker deviceWorker;
        private ToolStripMenuItem loginToolStripMenuItem;
        private ToolStripMenuItem administratorToolStripMenuItem;
        private ToolStripMenuItem processMonitoringToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem processTemplatesToolStripMenuItem;
        private ToolStripMenuItem auditTrailsToolStripMenuItem;
        private ToolStripMenuItem devicesToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;

        bool IsDevicePresent; ////Establish at the program startup if the device is connected.
        bool IsDeviceAttached;////Establish if the device is attached.
        bool IsDeviceAttachedBroken; ////Establish if the device was attached and was disattached
        /// <summary>
        /// Last sensor value, stored by checkDeviceState for request 55 and exposed through
        /// getReadedValue.
        /// </summary>
        ushort readValue;
        string deviceId;    // String with the id (AlmeNiaT, AlmeNiaS, QualitanceD)
        bool isDataDownload;    //To enable the download mode. The process is stoped in the current loop.
        string[] storageDevices; //To store the information in the different data loggers
        int userKind; //To store the user kind. If it is a regular or a manager

        // To force abort 
        bool isProcessAborted;

        /// <summary>
        /// Single device wrapper used by the connection, the worker loop, device-change messages
        /// and the drive-letter lookup.
        /// </summary>
        private usbMMDevice device;
        #endregion attributes

        public ParentForm()
        {
            // Must run first, because Ini below enables loginTimer and starts deviceWorker, and
            // both are created here.
            InitializeComponent();
            // Created before Ini, since createANewAlmeNiaConnection uses it.
            device = new usbMMDevice();
            Size PrimaryMonitorSize = SystemInformation.PrimaryMonitorSize;
            this.Width = PrimaryMonitorSize.Width;
            // Sizes the window to the primary monitor, 25 pixels short in height; for example, a
            // 1920x1080 monitor gives 1920x1055.
            this.Height = PrimaryMonitorSize.Height - 25;
            parameters = new ProcessParameters();
            ddbb = new ddbbGestor();
            storageDevices = new string[33];
            isDataDownload = false;
            Ini();            
        }

        /// <summary>
        /// To initialize parameters
        /// </summary>
        private void Ini()
        {
            // Starts the 2500 ms timer whose first tick opens the login form.
            loginTimer.Enabled = true;
            IsDevicePresent = false;
            IsDeviceAttached = false;
            IsDeviceAttachedBroken = false;
            readValue = 0;
            // Starts the device worker; a second start while the worker is still busy makes
            // RunWorkerAsync throw InvalidOperationException.
            createANewAlmeNiaConnection();
            isProcessAborted = false;
        }

        private void ParentForm_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// To open a new file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenFile(object sender, EventArgs e)
        {
            // A user reference of 0 means nobody is logged in.
            if (parameters.getSetUserRef == 0)
            {
                MessageBox.Show(Properties.Resources.InfomationLogged, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (parameters.getSetIsProcessRunning)
            {
                MessageBox.Show(Properties.Resources.InformationProcessRunning, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // A new instance each time; openForm disposes any earlier frmProcesses and the
                // forms that cannot share the screen with it.
                processes = new frmProcesses();
                openForm(processes);
            }
        }

        /// <summary>
        /// To exit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExitToolsStripMenuItem_Click(object sender, EventArgs e)
        {
            // Exit is refused while a process runs or while a ProcessForm waits to start a
            // measure.
            bool waitingStartMeasure = isProcessFormWaiting();
            if (!parameters.getSetIsProcessRunning && !waitingStartMeasure)
            {
                // The backup runs before exiting, and Dispose repeats the same check and backup
                // when the form is torn down.
                createDataBaseBackUp();
                Application.Exit();
            }
            else  //A process is going to be executed, with waitingStartMeasure true, or it is detected a current process
            {
                MessageBox.Show(Properties.Resources.InformationProcessRunning, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// To create a login dialog l at the program stratup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void loginTimer_Tick(object sender, EventArgs e)
        {
            // Disabled first so the login form opens only once, about 2.5 s after startup.
            loginTimer.Enabled = false;
            login = new passwordForm();
            openForm(login);
        }

        /// <summary>
        /// To create or update the backup of the data base, in the installation directory
        /// </summary>
        public void createDataBaseBackUp()
        {
            // Copies the database file to a _lastCopy file beside it, overwriting any earlier
            // copy.
            string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            string originalFile = documentsPath + @"\Almenia\QCR\AlmeniaDDBBv2.mdb";
            string destinationFile = documentsPath + @"\Almenia\QCR\AlmeniaDDBBv2_lastCopy.mdb";
            //Test if the path exist
            if (!Directory.Exists(documentsPath + @"\Almenia\QCR"))
            {
                // Without the Almenia\QCR folder, the files next to the executable are used
                // instead.
                originalFile = Application.StartupPath + @"\AlmeniaDDBBv2.mdb";
                destinationFile = Application.StartupPath + @"\AlmeniaDDBBv2_lastCopy.mdb";
            }
            // File.Copy throws, for example FileNotFoundException, when the source is missing; the
            // two callers in this class do not catch it.
            File.Copy(originalFile, destinationFile, true);
        }

        /// <summary>
        /// To create a new connecction with the device
        /// </summary>
        internal void createANewAlmeNiaConnection()
        {
            // Handles are opened only when the device is found, but the worker is started either
            // way.
            IsDevicePresent = device.CheckIfPresentAndGetUSBDevicePath();
            if (IsDevicePresent)
                device.OpenReadWriteHandles(IsDevicePresent);
            deviceWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the device loop stays off the UI thread; the handler
        /// ends when ReadWriteFromDevice returns.
        /// </summary>
        private void deviceWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            device.ReadWriteFromDevice();
        }

        /// <summary>
        /// To update the device connection state
        /// </summary>
        /// <param name="enable"></param>
        internal void changeBackgroundWorkerStatus(bool enable)
        {
            // RunWorkerAsync throws InvalidOperationException while the worker is busy.
            // CancelAsync only raises CancellationPending, which is allowed because
            // WorkerSupportsCancellation is true; it does not stop ReadWriteFromDevice by itself.
            if (enable)
                deviceWorker.RunWorkerAsync();
            else if (!enable)
                deviceWorker.CancelAsync();
        }

        internal void checkDeviceState(uint dataRequired)
        {
            // The request code is written first, then the calling thread sleeps 10 ms before the
            // attached flags and any value or model are read back from the device object.
            device.DataType = dataRequired;
            Thread.Sleep(10);
            IsDeviceAttached = device.GetIsAttached();
            IsDeviceAttachedBroken = device.GetIsAttachedBroken();
            // Request codes other than 55 and 56 refresh only the two attached flags.
            if (dataRequired == 55)   //Get sensor value
            {
                readValue = (ushort)device.GetValue();
            }
            else if (dataRequired == 56)  //Get read ID
            {
                deviceId = device.GetModel();
            }
        }

        #region getters
        /// <summary>
        /// To get the parameters of the process currently stored in the database
        /// </summary>
        internal void getProcessParameters()
        {
            // Defaults passed by reference; they stay 100 and 30 unless getUpdateProcessParametes
            // overwrites them.
            int rate = 100;
            int level = 30;
            ddbb.getUpdateProcessParametes(true, ref rate, ref level);
            parameters.getSetSamplingRate = rate;
            parameters.getSetTriggerLevel = level;
        }

        /// <summary>
        /// To get or  set the value for terminate the process
        /// </summary>
        public bool getSetIsProcessAborted
        {
            get { return isProcessAborted; }
            set { isProcessAborted = value; }
        }

        /// <summary>
        /// To get or set the user kind (regular, admin)
        /// </summary>
        public int getSetUserType
        {
            get { return userKind; }
            set { userKind = value; }
        }

        /// <summary>
        /// To get the value indicating if the device is connected
        /// </summary>
        public bool getIsDevicePresent
        {
            get { return IsDevicePresent; }
        }

        /// <summary>
        /// To get the value indicating if the device is attached
        /// </summary>
        public bool getIsDeviceAttached
        {
            get { return IsDeviceAttached; }
        }

        /// <summary>
        /// /To get the value indicating if the device is connected and removed
        /// </summary>
        public bool getIsDeviceAttachedBroken
        {
            get { return IsDeviceAttachedBroken; }
        }

        /// <summary>
        /// To get the value read from the device.
        /// </summary>
        public UInt16 getReadedValue
        {
            get { return readValue; }
        }

        /// <summary>
        /// To get the device model
        /// </summary>
        public string getDeviceModel
        {
            get { return deviceId; }
        }

        /// <summary>
        /// To get the process parameters
        /// </summary>
        public ProcessParameters getParameters
        {
            get { return parameters; }
        }

        /// <summary>
        /// To get the data base
        /// </summary>
        public ddbbGestor getDataBase
        {
            get { return ddbb; }
        }

        /// <summary>
        /// To get the background worker component
        /// </summary>
        public BackgroundWorker getWorker
        {
            get { return deviceWorker; }
        }

        /// <summary>
        /// To get the users administrator
        /// </summary>
        public frmUserAdm getUsersAdm
        {
            get { return users; }
        }

        /// <summary>
        /// To get or set the data download enabled state
        /// </summary>
        public bool getDataDownload
        {
            get { return isDataDownload; }
            set { isDataDownload = value; }
        }

        /// <summary>
        /// To get the login/logout menu item
        /// </summary>
        public ToolStripMenuItem getStripMenuItem
        {
            get { return loginToolStripMenuItem; }
        }

        /// <summary>
        /// To get the process main menú items
        /// </summary>
        public ToolStripMenuItem[] getMenuProcess
        {
            // Builds a new array on each call: index 0 is the Administration menu and index 1 the
            // Measures menu. Logout hides index 0.
            get { return new ToolStripMenuItem[] { toolsMenu, fileMenu }; }
        }

        /// <summary>
        /// To get or set the open option menú items.
        /// </summary>
        public ToolStripMenuItem getOpenProcess
        {
            get { return openToolStripMenuItem; }
        }

        /// <summary>
        /// To get the users administrator main menú
        /// </summary>
        public ToolStripMenuItem getUserAdm
        {
            get { return administratorToolStripMenuItem; }
        }

        /// <summary>
        /// To get the file menú items
        /// </summary>
        public ToolStripMenuItem[] getFileMenuItems
        {
            // Index 0 is Process Monitoring and index 1 is Retrieve Data.
            get { return new ToolStripMenuItem[] { processMonitoringToolStripMenuItem, openToolStripMenuItem }; }
        }
        #endregion getters

        #region Windows messages
        /// <summary>
        /// To control the windows messgages
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WmDeviceChange)
            {
                //Get the device notify message
                // Device-change event codes. Only 0x8000, 0x8003, 0x8004 and 0x18 are forwarded to
                // the device, and every message still reaches the base handler.
                switch (m.WParam.ToInt32())  //Read the device state change
                {
                    // Query-remove (0x8001) and query-remove-failed (0x8002) pass through without
                    // action.
                    case 0x8001:
                        {
                            break;
                        }
                    case 0x8002:
                        {
                            break;
                        }
                    // 0x8000 is device arrival, 0x8003 remove-pending, 0x8004 remove-complete and
                    // 0x18 a configuration change. Each passes the message id and its code to the
                    // device.
                    case 0x8000:
                        {
                            device.DeviceChanged(WmDeviceChange, 0x8000);
                            break;
                        }
                    case 0x8003:
                        {
                            device.DeviceChanged(WmDeviceChange, 0x8003);
                            break;
                        }
                    case 0x8004:
                        {
                            device.DeviceChanged(WmDeviceChange, 0x8004);
                            break;
                        }
                    case 0x18:
                        {
                            device.DeviceChanged(WmDeviceChange, 0x18);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            base.WndProc(ref m);
        }
        #endregion Windows messages

        /// <summary>
        /// To get the device letter (the current driver which it is conected)
        /// </summary>
        internal void getDeviceLetter()
        {
            // Takes the USB disks in the order returned and keeps the first for which the trimmed
            // name plus Properties.Resources.DataFile exists as a file.
            bool isLetterFound = false;
            string diskLetter = "";
            List<string> USB_Disk_List = device.getUSB_Disk_Letters();
            if (USB_Disk_List.Count > 0)
            {
                foreach (string disk in USB_Disk_List)
                {
                    // Drops the last two characters of each entry, so a five-character entry keeps
                    // its first three; an entry shorter than two characters makes Substring throw.
                    diskLetter = disk.Substring(0, disk.Length - 2);
                    if (File.Exists(diskLetter + Properties.Resources.DataFile))
                    {
                        parameters.getSetDeviceLetter = diskLetter;
                        isLetterFound = true;
                        break;
                    }
                }
            }
            if (!isLetterFound)
            {
                // An empty list or no match leaves the device letter as an empty string.
                parameters.getSetDeviceLetter = "";
            }
        }

        #region Child management

        /// <summary>
        /// To indicate if a current process is open
        /// </summary>
        /// <param name="form"></param>
        internal bool isProcessFormWaiting()
        {
            // Children are found by their Name property, not their type, and the first ProcessForm
            // waiting to start a measure ends the scan.
            bool waitingStartMeasure = false;
            foreach (Form childrenForm in MdiChildren)
            {
                if (childrenForm.Name.Equals("ProcessForm"))
                {
                    ProcessForm processForm = (ProcessForm)childrenForm;
                    if (processForm.isWaittingForStartMeasure)
                    {
                        waitingStartMeasure = true;
                        break;
                    }
                }
            }
            return waitingStartMeasure;
        }

        /// <summary>
        /// To indicate if a form is a current MDI child
        /// </summary>
        /// <param name="form"></param>
        internal bool isACurrentMdiChild(Form form)
        {
            // Matches by Name only, so any instance of the same form counts as open.
            bool result = false;
            foreach (Form currForm in MdiChildren)
            {
                if (currForm.Name.Equals(form.Name))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// To show and manage the mdi forms
        /// </summary>
        /// <param name="form"></param>
        internal void openForm(Form form)
        {
            // MdiChildren returns a new array, so disposing children does not disturb the loops
            // below, which keep iterating the snapshot taken at 585.
            Form[] forms = MdiChildren;
            bool processFormWaiting = false;
            processFormWaiting = isProcessFormWaiting();
            // A waiting ProcessForm shows a message and blocks the opening; a running process
            // blocks it without a message.
            if (processFormWaiting)
            {
                MessageBox.Show(Properties.Resources.InformationProcessRunning, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            if (!parameters.getSetIsProcessRunning && !processFormWaiting)
            {
                forms = MdiChildren;
                bool frmSelectCurveFound = false;
                foreach (Form currForm in forms)
                {
                    // An open child with the same Name is replaced by the new instance.
                    if (currForm.Name.Equals(form.Name))
                    {
                        //frmProcessTemplate is not disposed while frmSelectCurve is open
                        if (form.Name == "frmProcessTemplate")
                        {                        
                            foreach (Form currForm2 in forms)
                            {
                                if (currForm2.Name.Equals("frmSelectCurve"))
                                {
                                    frmSelectCurveFound = true;
                                    break ;
                                }
                            }
                            if (!frmSelectCurveFound)
                            {
                                currForm.Dispose();                            
                            }
                            else
                            {
                                return;
                            }
                        }
                        //Otherwise the previous instance is disposed
                        else
                        {
                            currForm.Dispose();
                        }
                    }
                }
                //frmProcesses must remove frmProcessTemplate, ProcessForm and frmCurveMultiSelection
                if (form.Name.Equals("frmProcesses"))
                {
                    foreach (Form currForm in forms)
                    {
                        // frmSelectCurve is closed together with the template.
                        if (currForm.Name.Equals("frmProcessTemplate"))
                        {
                            foreach (Form currForm2 in forms)
                            {
                                if (currForm2.Name.Equals("frmSelectCurve"))
                                {
                                    currForm2.Dispose();
                                }
                            }
                            currForm.Dispose();
                        }
                        else if (currForm.Name.Equals("ProcessForm")|| currForm.Name.Equals("frmCurveMultiSelection"))
                        {
                            currForm.Dispose();
                        }
                    }
                }
                //frmProcessTemplate must remove frmProcesses and ProcessForm
                else if (form.Name == "frmProcessTemplate")
                {
                    foreach (Form currForm in forms)
                    {
                        if (currForm.Name.Equals("frmProcesses"))
                        {
                            foreach (Form currForm2 in forms)
                            {
                                if (currForm2.Name.Equals("frmCurveMultiSelection"))
                                {
                                    currForm2.Dispose();
                                }
                            }
                            currForm.Dispose();
                        }
                        else if (currForm.Name.Equals("ProcessForm"))
                        {
                            currForm.Dispose();
                        }
                    }

                }
                else if (form.Name.Equals("ProcessForm"))
                {
                    foreach (Form currForm in forms)
                    {
                        if (currForm.Name.Equals("frmProcessTemplate"))
                        {
                            foreach (Form currForm2 in forms)
                            {
                                if (currForm2.Name.Equals("frmSelectCurve"))
                                {
                                    currForm2.Dispose();
                                }
                            }
                            currForm.Dispose();
                        }
                        else if (currForm.Name.Equals("frmProcesses"))
                        {
                            foreach (Form currForm2 in forms)
                            {
                                if (currForm2.Name.Equals("frmCurveMultiSelection"))
                                {
                                    currForm2.Dispose();
                                }
                            }
                            currForm.Dispose();
                        }
                    }
                }
                //Depending on the form, it is shown on the form center or in the left/upper corner
                if (form.Name == "passwordForm" || form.Name == "frmUserAdm" || form.Name == "frmProcessTemplate" || form.Name == "frmAlmeniaQCR")
                {
                    form.StartPosition = FormStartPosition.CenterScreen;
                }
                else
                {
                    // Manual placement takes the position from the form's Location.
                    form.StartPosition = FormStartPosition.Manual;
                }
                // Set before Show so the form opens inside this window as an MDI child.
                form.MdiParent = this;
                form.Show();  
            }
        }
        #endregion Child managment

        #region menú managment
        private void loginToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The same item toggles between Login and Logout by its text.
            if (loginToolStripMenuItem.Text == "Login") //Both have the menu tool strip item on top: for logout the text is changed to login
            {
                // A fresh login form each time, with cleared fields; openForm replaces any
                // passwordForm already open.
                login = new passwordForm();
                login.PasswordTextBox.Text = "";
                login.UsernameTextBox.Text = "";
                login.UsernameTextBox.Focus();
                openForm(login);
            }
            else if (loginToolStripMenuItem.Text == "Logout")
            {
                //Before the logout, it is required to test if all process are finished
                if (!parameters.getSetIsProcessRunning && !isProcessFormWaiting())
                {
                    #region Data cleaning
                    //It is necessary to remove both processes, process and accessory process templates
                    if (parameters.getSetUserName != "")  //This means the user is logged
                    {
                        // Every child is disposed, not only the process forms.
                        foreach (Form childForm in MdiChildren)
                        {
                            childForm.Dispose();
                        }
                        loginToolStripMenuItem.Text = "Login";
                        // The logout is recorded in the audit trail before the user data are
                        // cleared below.
                        ddbb.addAudit("Logout: " + parameters.getSetUserName, parameters.getSetUserRef);
                        // Hides the menus shown to logged-in users; getOpenProcess and
                        // openToolStripMenuItem are the same item.
                        getOpenProcess.Visible = false;
                        getMenuProcess[0].Visible = false;
                        processMonitoringToolStripMenuItem.Visible = false;
                        openToolStripMenuItem.Visible = false;
                        getUserAdm.Visible = false;  //Logout
                        // Resets the parameters, then clears the admin right, user reference and
                        // name, so OpenFile and the admin menu treat the session as logged out.
                        parameters.iniValues();
                        parameters.getSetIsUserAdm = false;
                        parameters.getSetUserRef = 0;
                        parameters.getSetUserName = "";
                        login.UsernameTextBox.Focus();
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.InformationProcessRunning, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    #endregion Data cleaning
                }
            }
        }

        private void administratorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // An admin with no running process opens user administration, an admin during a
            // process gets a message, and with nobody logged in the login message appears. A
            // logged-in non-admin gets no response.
            if (parameters.getSetIsUserAdm && !parameters.getSetIsProcessRunning)
            {
                users = new frmUserAdm();
                openForm(users);
            }
            else if (parameters.getSetIsUserAdm && parameters.getSetIsProcessRunning) //A process is going to be executed, with waitingStartMeasure true, or it is detected a current process)
            {
                MessageBox.Show(Properties.Resources.InformationProcessRunning, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            //Login is required
            else if (getParameters.getSetUserRef == 0)
            {
                MessageBox.Show(Properties.Resources.InfomationLogged, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void processMacroToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void processTemplatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Stored in processMacro; openForm may return without showing it while frmSelectCurve
            // is open.
            processMacro = new frmProcessTemplate();
            openForm(processMacro);
        }

        private void auditTrailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmAudit frm = new frmAudit();
            openForm(frm);
        }

        private void processMonitoringToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // openForm closes any template or process list before showing it.
            ProcessForm form = new ProcessForm();
            openForm(form);
        }
        private void devicesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmAlmeniaQCR form = new frmAlmeniaQCR();
            // openForm centres this form on the screen.
            openForm(form);
        }

        private void processMeasurementToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void procesParametersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmProcessParameters form = new frmProcessParameters();
            openForm(form);

        }
        #endregion menú managment

        /// <summary>
        /// Backs up the database only when no process is running or waiting, otherwise shows a
        /// message; the form and its components are disposed either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Same test as isProcessFormWaiting, but each child is cast directly, and children
            // that are not a ProcessForm are skipped by catching InvalidCastException.
            bool waitingStartMeasure = false;
            foreach (Object childrenForm in MdiChildren)
            {
                try
                {
                    if (((ProcessForm)childrenForm).Name.Equals("ProcessForm"))
                    {
                        ProcessForm processForm = (ProcessForm)childrenForm;
                        if (processForm.isWaittingForStartMeasure)
                        {
                            waitingStartMeasure = true;
                            break;
                        }
                    }
                }
                catch (System.InvalidCastException) { }
            }
            // The backup runs only when no process is running or waiting; otherwise the message is
            // shown and disposal goes on without a backup.
            if (!parameters.getSetIsProcessRunning && !waitingStartMeasure)
            {
                #region backup
                createDataBaseBackUp();
                #endregion backup
            }
            else  //A process is going to be executed, with waitingStartMeasure true, or it is detected a current process
            {
                MessageBox.Show(Properties.Resources.InformationProcessRunning, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // components holds the tooltip and the login timer, which are released only when
            // disposing is true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Called last so the base form and its controls are released after the backup step.
            base.Dispose(disposing);
        }

        #region item generete code
        /// <summary>
        /// Designer layout: the Measures and Administration menus, a status strip, a 2500 ms login
        /// timer and a cancellable device worker, in an MDI container that starts maximized. The
        /// Administration menu, Add/Modify Users, Process Monitoring and Retrieve Data start
        /// hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParentForm));
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.loginToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.processMonitoringToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.administratorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.processTemplatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.devicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.auditTrailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.loginTimer = new System.Windows.Forms.Timer(this.components);
            this.deviceWorker = new System.ComponentModel.BackgroundWorker();
            this.menuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenu,
            this.toolsMenu});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(632, 24);
            this.menuStrip.TabIndex = 0;
            this.menuStrip.Text = "MenuStrip";
            // 
            // fileMenu
            // 
            this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loginToolStripMenuItem,
            this.toolStripSeparator1,
            this.processMonitoringToolStripMenuItem,
            this.openToolStripMenuItem,
            this.toolStripSeparator2,
            this.exitToolStripMenuItem});
            this.fileMenu.ImageTransparentColor = System.Drawing.SystemColors.ActiveBorder;
            this.fileMenu.Name = "fileMenu";
            this.fileMenu.Size = new System.Drawing.Size(63, 20);
            this.fileMenu.Text = "Measures";
            // 
            // loginToolStripMenuItem
            // 
            this.loginToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.loginToolStripMenuItem.Name = "loginToolStripMenuItem";
            this.loginToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L)));
            this.loginToolStripMenuItem.Size = new System.Drawing.Size(222, 22);
            this.loginToolStripMenuItem.Text = "Login";
            this.loginToolStripMenuItem.Click += new System.EventHandler(this.loginToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(219, 6);
            // 
            // processMonitoringToolStripMenuItem
            // 
            this.processMonitoringToolStripMenuItem.Name = "processMonitoringToolStripMenuItem";
            this.processMonitoringToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.M)));
            this.processMonitoringToolStripMenuItem.Size = new System.Drawing.Size(222, 22);
            this.processMonitoringToolStripMenuItem.Text = "Process Monitoring";
            this.processMonitoringToolStripMenuItem.Visible = false;
            this.processMonitoringToolStripMenuItem.Click += new System.EventHandler(this.processMonitoringToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(222, 22);
            this.openToolStripMenuItem.Text = "Retrieve Data";
            this.openToolStripMenuItem.Visible = false;
            this.openToolStripMenuItem.Click += new System.EventHandler(this.OpenFile);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(219, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(222, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolsStripMenuItem_Click);
            // 
            // toolsMenu
            // 
            this.toolsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.administratorToolStripMenuItem,
            this.processTemplatesToolStripMenuItem,
            this.devicesToolStripMenuItem,
            this.toolStripSeparator3,
            this.auditTrailsToolStripMenuItem});
            this.toolsMenu.Name = "toolsMenu";
            this.toolsMenu.Size = new System.Drawing.Size(98, 20);
            this.toolsMenu.Text = "Administration";
            this.toolsMenu.Visible = false;
            // 
            // administratorToolStripMenuItem
            // 
            this.administratorToolStripMenuItem.Name = "administratorToolStripMenuItem";
            this.administratorToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.U)));
            this.administratorToolStripMenuItem.Size = new System.Drawing.Size(234, 22);
            this.administratorToolStripMenuItem.Text = "Add/Modify Users";
            this.administratorToolStripMenuItem.Visible = false;
            this.administratorToolStripMenuItem.Click += new System.EventHandler(this.administratorToolStripMenuItem_Click);
            // 
            // processTemplatesToolStripMenuItem
            // 
            this.processTemplatesToolStripMenuItem.Name = "processTemplatesToolStripMenuItem";
            this.processTemplatesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.processTemplatesToolStripMenuItem.Size = new System.Drawing.Size(234, 22);
            this.processTemplatesToolStripMenuItem.Text = "Add/Modify Processes";
            this.processTemplatesToolStripMenuItem.Click += new System.EventHandler(this.processTemplatesToolStripMenuItem_Click);
            // 
            // devicesToolStripMenuItem
            // 
            this.devicesToolStripMenuItem.Name = "devicesToolStripMenuItem";
            this.devicesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
            this.devicesToolStripMenuItem.Size = new System.Drawing.Size(234, 22);
            this.devicesToolStripMenuItem.Text = "Add/Modify Devices";
            this.devicesToolStripMenuItem.Click += new System.EventHandler(this.devicesToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(231, 6);
            // 
            // auditTrailsToolStripMenuItem
            // 
            this.auditTrailsToolStripMenuItem.Name = "auditTrailsToolStripMenuItem";
            this.auditTrailsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.T)));
            this.auditTrailsToolStripMenuItem.Size = new System.Drawing.Size(234, 22);
            this.auditTrailsToolStripMenuItem.Text = "Audit Trail";
            this.auditTrailsToolStripMenuItem.Click += new System.EventHandler(this.auditTrailsToolStripMenuItem_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 431);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(632, 22);
            this.statusStrip.TabIndex = 2;
            this.statusStrip.Text = "StatusStrip";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(39, 17);
            this.toolStripStatusLabel.Text = "Status";
            // 
            // loginTimer
            // 
            this.loginTimer.Interval = 2500;
            this.loginTimer.Tick += new System.EventHandler(this.loginTimer_Tick);
            // 
            // deviceWorker
            // 
            this.deviceWorker.WorkerSupportsCancellation = true;
            this.deviceWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.deviceWorker_DoWork);
            // 
            // ParentForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(632, 453);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip;
            this.Name = "ParentForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Qualitance";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.ParentForm_Load);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion item generete code

        /// <summary>
        /// Layout of the Windows DEV_BROADCAST_VOLUME header: size, device type, a reserved field,
        /// and a unit mask with one bit per drive letter, bit 0 for A.
        /// </summary>
        public struct DEV_BROADCAST_VOLUME
        {
            public int dbcv_size;
            public int dbcv_devicetype;
            public int dbcv_reserved;
            public int dbcv_unitmask;
        }


    }
}
