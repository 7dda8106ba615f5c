/*
 * Collects bank credentials and a statement period, loads request data from a file in the folder
 * given as the second command-line argument, and passes both to a Communication object that
 * performs the exchange. The constructor sets up the endpoint, the data containers and the
 * progress subscription. Load then reads the file and restores saved settings, and the OK button
 * starts the send. Communication reports back through TBCConnectionEvent, and the handler either
 * closes the form or shows an error. The period choice and the user name are kept in a per-user
 * registry key. FormAlreadyActivated blocks writes to that key while controls are being set up.
 */
using System;
using System.Data;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;
using GarvaRix.Properties;
using System.ComponentModel;
using System.Drawing;
using JalriZo;


namespace GarvaRix
{
    public class FormCommunication : Form
    {

        /// <summary>
        /// Service endpoint. The constructor's default is replaced by the BankServiceUrl app
        /// setting when that setting is non-empty, and the value goes to both SendAndReceive and
        /// the password-change dialog.
        /// </summary>
        private string UrlStr;

        /// <summary>
        /// Filled by ReadData during Load. Its first table's first row feeds the header label, and
        /// the whole set is handed to SendAndReceive and FormCommand.
        /// </summary>
        private DataSet DataSetForImport;

        /// <summary>
        /// These three tables, named Record, Balance and Rate, are created empty and only passed to
        /// SendAndReceive; this form never reads them back.
        /// </summary>
        private DataTable DataTableForStatement;

        private DataTable DataTableForAccountBalance;

        private DataTable DataTableForCurrencyRate;


        private GetSourceXML MyGetSourceXML;

        private Communication MyCommunication;


        /// <summary>
        /// Gate for registry writes. SavePeriod and SetPeriod return at once while it is false, so
        /// control changes made during Load, or by SetPeriod itself, don't store half-set values.
        /// </summary>
        private bool FormAlreadyActivated;

        /// <summary>
        /// Folder taken from the second command-line argument. The request file is read from it,
        /// and it is passed on to SendAndReceive.
        /// </summary>
        private string ResultFilePath;

        /// <summary>
        /// Combo index kept as a string, "0" to "6"; SetPeriod switches on it and SavePeriod stores
        /// it.
        /// </summary>
        private string LastPeriodType;

        /// <summary>
        /// Period bounds are kept as strings. The constructor writes them in the current culture's
        /// format, SavePeriod rewrites them as yyyy-MM-dd, and buttonOK parses both with
        /// DateTime.Parse.
        /// </summary>
        private string DateFrom;

        private string DateTo;


        private string[] args;

        /// <summary>
        /// Code returned by ReadData, which stays 0 when the argument count is wrong. A value above
        /// 0 enables the form, exactly 1 turns on period validation in OK, and above 2 hides the
        /// period controls.
        /// </summary>
        private int Ret;


        private IContainer components = null;

        private PictureBox pictureBox1;

        private Label labelWait;

        private Label labelMessage;

        private Button buttonOK;

        private Timer timerWait;

        private Label labelUser;

        private TextBox textBoxUser;

        private Label labelPassword;

        private TextBox textBoxPassword;

        private Label labelDGPass;

        private TextBox textBoxDGPass;

        private Button buttonCancel;

        private ComboBox comboBoxPeriod;

        private Label labelPeriod;

        private DateTimePicker dateTimePickerTo;

        private DateTimePicker dateTimePickerFrom;

        private Label labelDateTo;

        private Label labelDateFrom;

        private Label labelCommand;

        private Button buttonChangePassword;

        private ToolTip toolTip1;

        private CheckBox checkBoxSaveUser;

        public FormCommunication(string[] args_)
        {
            UrlStr = "https://dbi.tbconline.ge/dbi/dbiService";
            string ServiceUrl = System.Configuration.ConfigurationManager.AppSettings["BankServiceUrl"];
            if (!string.IsNullOrEmpty(ServiceUrl)) UrlStr = ServiceUrl;

            DataSetForImport = new DataSet();

            DataTableForStatement = new DataTable("Record");

            DataTableForAccountBalance = new DataTable("Balance");

            DataTableForCurrencyRate = new DataTable("Rate");


            MyGetSourceXML = new GetSourceXML();

            MyCommunication = new Communication();


            FormAlreadyActivated = false;


            ResultFilePath = "";


            LastPeriodType = "1";

            DateFrom = DateTime.Now.Date.ToString();

            DateTo = DateTime.Now.Date.ToString();


            Ret = 0;


            args = args_;

            this.InitializeComponent();

            // Subscribed once here; TBCConnectionProgress decides from the reported code whether
            // to close or show an error.
            MyCommunication.TBCConnectionEvent += TBCConnectionProgress;
        }


        private void FormCommunication_Load(object sender, EventArgs e)
        {
            // Set info
            Assembly hExe = Assembly.GetExecutingAssembly();
            FileVersionInfo ver = FileVersionInfo.GetVersionInfo(hExe.Location);
            string sVer = ver.ProductVersion;
            Text = Text.Trim() + " (v " + sVer + ")";
            // Set info

            textBoxUser.Text = "";

            textBoxPassword.Text = "";

            textBoxDGPass.Text = "";

            labelWait.Visible = false;

            labelMessage.Visible = false;


            // Exactly two arguments are expected, and only the second is used, as the folder
            // holding the request file.
            if (args.Length == 2)
            {
                ResultFilePath = args[1];


                // The file path is the folder plus a backslash and a fixed file name. ReadData
                // fills the data set by ref, and a result of 0 or less shows its Errordescription
                // instead.
                Ret = MyGetSourceXML.ReadData(ResultFilePath + "\\DorvotroBank.xml", ref DataSetForImport);

                if (Ret > 0)
                {
                    // CreateSubKey opens the key and creates it on first run, so the GetValue
                    // defaults below apply when nothing has been saved yet.
                    RegistryKey MyBankUserRegistryKeyBankUser = Registry.CurrentUser.CreateSubKey(@"Software\GarvaRix");

                    checkBoxSaveUser.Checked = bool.Parse(MyBankUserRegistryKeyBankUser.GetValue("SaveUser", "False").ToString());
                    // The saved name is restored only when the flag is set, even though SavePeriod
                    // always writes the current name.
                    if (checkBoxSaveUser.Checked == true) textBoxUser.Text = MyBankUserRegistryKeyBankUser.GetValue("SavedUser", "").ToString();

                    // Needs at least one table with a row holding Command and StatementAccount
                    // columns; otherwise the indexing throws.
                    labelCommand.Text = DataSetForImport.Tables[0].Rows[0]["Command"].ToString() + " " + DataSetForImport.Tables[0].Rows[0]["StatementAccount"].ToString();

                    if (Ret > 2)
                    {
                        labelDateFrom.Visible = false;

                        labelDateTo.Visible = false;

                        labelPeriod.Visible = false;


                        dateTimePickerFrom.Visible = false;

                        comboBoxPeriod.Visible = false;

                        dateTimePickerTo.Visible = false;

                        MyBankUserRegistryKeyBankUser.Close();
                    }
                    else
                    {
                        // When nothing is stored, the defaults are index 2 and a range from three
                        // days ago to today.
                        LastPeriodType = MyBankUserRegistryKeyBankUser.GetValue("LastPeriodType", 2).ToString();
                        DateFrom = MyBankUserRegistryKeyBankUser.GetValue("DateFrom", DateTime.Now.AddDays(-3).Date.ToString("yyyy-MM-dd")).ToString();
                        DateTo = MyBankUserRegistryKeyBankUser.GetValue("DateTo", DateTime.Now.Date.ToString("yyyy-MM-dd")).ToString();

                        MyBankUserRegistryKeyBankUser.Close();


                        // These assignments fire the change handlers, but the gate is still false,
                        // so those handlers only update LastPeriodType and save nothing. A stored
                        // index outside 0..6 makes SelectedIndex throw.
                        comboBoxPeriod.SelectedIndex = int.Parse(LastPeriodType);

                        dateTimePickerFrom.Value = DateTime.Parse(DateFrom);

                        dateTimePickerTo.Value = DateTime.Parse(DateTo);


                        // The gate opens only now, so SetPeriod can apply the preset and
                        // SavePeriod can store the result. Index 6 matches no preset, so the
                        // stored dates are kept.
                        FormAlreadyActivated = true;

                        SetPeriod();

                        SavePeriod();
                    }
                }
                else
                {
                    // The file did not load, so both buttons are hidden and only the window's
                    // close box remains.
                    buttonOK.Visible = false;

                    buttonCancel.Visible = false;

                    labelWait.Visible = false;

                    labelMessage.Visible = true;
                    labelMessage.Text = MyGetSourceXML.Errordescription;
                }
            }
            else
            {
                buttonOK.Visible = false;

                buttonCancel.Visible = false;

                labelWait.Visible = false;

                labelMessage.Visible = true;
                labelMessage.Text = "მცდარია პროგრამის გამოძახების პარამეტრი! "+"\n"+"Invalid program command prompt!";
            }


            // Settings are saved only when a file was loaded, so an error screen keeps the stored ones.
            FormAlreadyActivated = Ret > 0;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Only when Ret is 1 is the period checked. From later than To stops here with a
            // message, while equal dates pass.
            if (Ret == 1)
            {
                labelMessage.Text = "";

                if (DateTime.Parse(DateFrom) > DateTime.Parse(DateTo))
                {
                    labelMessage.Visible = true;
                    labelMessage.Text = "შეცდომა პერიოდში!" + "\r\n" + "Invalid period!";

                    return;
                }
                else
                {
                    labelMessage.Visible = false;
                }
            }



            // The timer animates labelWait every 500 ms, and disabling OK prevents a second send
            // while this call runs.
            timerWait.Start();


            labelWait.Visible = true;

            labelMessage.Visible = false;
            labelMessage.Text = "";

            buttonOK.Enabled = false;


            Cursor.Current = Cursors.WaitCursor;

            // Both dates are parsed again from their strings. Any return value is ignored, because
            // the form reacts to the progress event instead.
            MyCommunication.SendAndReceive(textBoxUser.Text, textBoxPassword.Text, textBoxDGPass.Text, UrlStr,
                                         DataSetForImport, DateTime.Parse(DateFrom), DateTime.Parse(DateTo), ResultFilePath, DataTableForStatement, DataTableForAccountBalance, DataTableForCurrencyRate);


            buttonOK.Enabled = true;

            timerWait.Stop();
        }

        private void timerWait_Tick(object sender, EventArgs e)
        {
            // Cycles three frames, three dots to one to two and back to three. Any other text in
            // the label stops the cycle.
            if (labelWait.Text == "მოითმინეთ ...\r\nWait ...")
            {
                labelWait.Text = "მოითმინეთ .\r\nWait .";
            }
            else if (labelWait.Text == "მოითმინეთ .\r\nWait .")
            {
                labelWait.Text = "მოითმინეთ ..\r\nWait ..";
            }
            else if (labelWait.Text == "მოითმინეთ ..\r\nWait ..")
            {
                labelWait.Text = "მოითმინეთ ...\r\nWait ...";
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // Opens FormCommand without blocking, sharing the loaded data set.
            FormCommand MyFormCommand = new FormCommand(DataSetForImport);
            MyFormCommand.Show();
        }


        /// <summary>
        /// Copies the current control values into the fields, then writes five values to the
        /// registry key. The user name is stored whether or not the checkbox is set; Load applies
        /// the flag when reading it back.
        /// </summary>
        private void SavePeriod()
        {
            if (FormAlreadyActivated == false) return;

            LastPeriodType = comboBoxPeriod.SelectedIndex.ToString();

            DateFrom = dateTimePickerFrom.Value.Date.ToString("yyyy-MM-dd");

            DateTo = dateTimePickerTo.Value.Date.ToString("yyyy-MM-dd");


            RegistryKey MyBankUserRegistryKeyBankUser = Registry.CurrentUser.CreateSubKey(@"Software\GarvaRix");

            MyBankUserRegistryKeyBankUser.SetValue("LastPeriodType", LastPeriodType);

            MyBankUserRegistryKeyBankUser.SetValue("DateFrom", DateFrom);

            MyBankUserRegistryKeyBankUser.SetValue("DateTo", DateTo);


            MyBankUserRegistryKeyBankUser.SetValue("SaveUser", checkBoxSaveUser.Checked.ToString());
            MyBankUserRegistryKeyBankUser.SetValue("SavedUser", textBoxUser.Text);


            MyBankUserRegistryKeyBankUser.Close();
        }

        /// <summary>
        /// Clears the gate while it moves the pickers, so their ValueChanged handlers don't save
        /// midway; callers run SavePeriod afterwards. For example, index 3 sets From to seven days
        /// before today and To to today. Index 5 uses AddMonths, so on the 31st after a 30-day
        /// month From lands on the 30th.
        /// </summary>
        private void SetPeriod()
        {
            if (FormAlreadyActivated == false) return;

            FormAlreadyActivated = false;


            switch (LastPeriodType)
            {
                case "0":
                    dateTimePickerFrom.Value = DateTime.Now.Date.AddDays(-1);
                    dateTimePickerTo.Value = DateTime.Now.Date;
                    break;
                case "1":
                    dateTimePickerFrom.Value = DateTime.Now.Date.AddDays(-2);
                    dateTimePickerTo.Value = DateTime.Now.Date;
                    break;
                case "2":
                    dateTimePickerFrom.Value = DateTime.Now.Date.AddDays(-3);
                    dateTimePickerTo.Value = DateTime.Now.Date;
                    break;
                case "3":
                    dateTimePickerFrom.Value = DateTime.Now.Date.AddDays(-7);
                    dateTimePickerTo.Value = DateTime.Now.Date;
                    break;
                case "4":
                    dateTimePickerFrom.Value = DateTime.Now.Date.AddDays(-14);
                    dateTimePickerTo.Value = DateTime.Now.Date;
                    break;
                case "5":
                    dateTimePickerFrom.Value = DateTime.Now.Date.AddMonths(-1);
                    dateTimePickerTo.Value = DateTime.Now.Date;
                    break;
            }


            FormAlreadyActivated = true;
        }


        /// <summary>
        /// A manual date change is saved at once, unless the gate is closed.
        /// </summary>
        private void dateTimePickerFrom_ValueChanged(object sender, EventArgs e)
        {
            SavePeriod();
        }

        private void dateTimePickerTo_ValueChanged(object sender, EventArgs e)
        {
            SavePeriod();
        }


        /// <summary>
        /// Code 0 closes the form, and FormClosed then saves the settings. Code 1 replaces the wait
        /// label with the error text and shows Cancel again. Any other code is ignored.
        /// </summary>
        private void TBCConnectionProgress(object sender, TBCConnectionArgs e)
        {
            switch (e.RetCode)
            {
                case 0:
                    Close();
                    break;
                case 1:
                    labelWait.Visible = false;
                    labelMessage.Visible = true;
                    labelMessage.Text = e.ErrorDescription;

                    buttonCancel.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// The index is stored first because SetPeriod switches on LastPeriodType, not on the combo
        /// itself.
        /// </summary>
        private void comboBoxPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {

            LastPeriodType = comboBoxPeriod.SelectedIndex.ToString();
            SetPeriod();
            SavePeriod();
        }

        private void buttonChangePassword_Click(object sender, EventArgs e)
        {
            // Passes the credentials as currently typed, plus the endpoint; ShowDialog blocks this
            // form until the dialog closes.
            FormChangePassword MyFormChangePassword = new FormChangePassword(textBoxUser.Text, textBoxPassword.Text,
                                                                             textBoxDGPass.Text, UrlStr);
            MyFormChangePassword.ShowDialog();
        }

        /// <summary>
        /// Toggling saves immediately, so the flag survives even if no exchange is run.
        /// </summary>
        private void checkBoxSaveUser_CheckedChanged(object sender, EventArgs e)
        {
            SavePeriod();
        }

        /// <summary>
        /// Final save. When Ret is above 2 the gate is open, so the hidden pickers' values are
        /// stored as well.
        /// </summary>
        private void FormCommunication_FormClosed(object sender, FormClosedEventArgs e)
        {
            SavePeriod();
        }


        /// <summary>
        /// components owns the timer and tooltip, so disposing it releases them along with the
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout and event wiring. The period items are ordered so that index 0..5 match
        /// SetPeriod's presets and index 6 leaves the dates manual. Load and FormClosed are hooked
        /// here, which drives the restore and the final save.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormCommunication));
            this.labelWait = new Label();
            this.labelMessage = new Label();
            this.buttonOK = new Button();
            this.timerWait = new Timer(this.components);
            this.labelUser = new Label();
            this.textBoxUser = new TextBox();
            this.labelPassword = new Label();
            this.textBoxPassword = new TextBox();
            this.labelDGPass = new Label();
            this.textBoxDGPass = new TextBox();
            this.buttonCancel = new Button();
            this.comboBoxPeriod = new ComboBox();
            this.labelPeriod = new Label();
            this.dateTimePickerTo = new DateTimePicker();
            this.dateTimePickerFrom = new DateTimePicker();
            this.labelDateTo = new Label();
            this.labelDateFrom = new Label();
            this.labelCommand = new Label();
            this.toolTip1 = new ToolTip(this.components);
            this.checkBoxSaveUser = new CheckBox();
            this.buttonChangePassword = new Button();
            this.pictureBox1 = new PictureBox();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            //
            // labelWait
            //
            this.labelWait.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelWait.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelWait.Location = new Point(10, 175);
            this.labelWait.Name = "labelWait";
            this.labelWait.Size = new Size(109, 39);
            this.labelWait.TabIndex = 2;
            this.labelWait.Text = "მოითმინეთ ...\r\nWait ...";
            //
            // labelMessage
            //
            this.labelMessage.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.labelMessage.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelMessage.ForeColor = Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelMessage.Location = new Point(12, 174);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(262, 44);
            this.labelMessage.TabIndex = 3;
            this.labelMessage.Visible = false;
            //
            // buttonOK
            //
            this.buttonOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonOK.Location = new Point(196, 181);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(78, 28);
            this.buttonOK.TabIndex = 8;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            //
            // timerWait
            //
            this.timerWait.Interval = 500;
            this.timerWait.Tick += new EventHandler(this.timerWait_Tick);
            //
            // labelUser
            //
            this.labelUser.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.labelUser.AutoSize = true;
            this.labelUser.Location = new Point(110, 31);
            this.labelUser.Name = "labelUser";
            this.labelUser.Size = new Size(106, 13);
            this.labelUser.TabIndex = 5;
            this.labelUser.Text = "მომხმარებელი / User";
            //
            // textBoxUser
            //
            this.textBoxUser.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.textBoxUser.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxUser.Location = new Point(234, 27);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new Size(93, 20);
            this.textBoxUser.TabIndex = 0;
            this.textBoxUser.Text = "U0000000";
            //
            // labelPassword
            //
            this.labelPassword.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new Point(115, 54);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new Size(101, 13);
            this.labelPassword.TabIndex = 7;
            this.labelPassword.Text = "პაროლი / Password";
            //
            // textBoxPassword
            //
            this.textBoxPassword.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.textBoxPassword.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxPassword.Location = new Point(234, 50);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new Size(93, 20);
            this.textBoxPassword.TabIndex = 2;
            this.textBoxPassword.Text = "<password>";
            //
            // labelDGPass
            //
            this.labelDGPass.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.labelDGPass.AutoSize = true;
            this.labelDGPass.Location = new Point(112, 77);
            this.labelDGPass.Name = "labelDGPass";
            this.labelDGPass.Size = new Size(104, 13);
            this.labelDGPass.TabIndex = 9;
            this.labelDGPass.Text = "დიჯიპასი / DG Pass";
            //
            // textBoxDGPass
            //
            this.textBoxDGPass.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.textBoxDGPass.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxDGPass.Location = new Point(234, 73);
            this.textBoxDGPass.Name = "textBoxDGPass";
            this.textBoxDGPass.Size = new Size(124, 20);
            this.textBoxDGPass.TabIndex = 4;
            this.textBoxDGPass.Text = "<dgpass>";
            //
            // buttonCancel
            //
            this.buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonCancel.Location = new Point(280, 181);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(78, 28);
            this.buttonCancel.TabIndex = 9;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            //
            // comboBoxPeriod
            //
            this.comboBoxPeriod.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.comboBoxPeriod.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxPeriod.FormattingEnabled = true;
            this.comboBoxPeriod.Items.AddRange(new object[] {
            "1 დღე/Day",
            "2 დღე/Day",
            "3 დღე/Day",
            "1 კვირა/Week",
            "2 კვირა/Week",
            "თვე/Month",
            "პერიოდი/Period"});
            this.comboBoxPeriod.Location = new Point(237, 148);
            this.comboBoxPeriod.Name = "comboBoxPeriod";
            this.comboBoxPeriod.Size = new Size(121, 23);
            this.comboBoxPeriod.TabIndex = 7;
            this.comboBoxPeriod.SelectedIndexChanged += new EventHandler(this.comboBoxPeriod_SelectedIndexChanged);
            //
            // labelPeriod
            //
            this.labelPeriod.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.labelPeriod.AutoSize = true;
            this.labelPeriod.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelPeriod.Location = new Point(149, 152);
            this.labelPeriod.Name = "labelPeriod";
            this.labelPeriod.Size = new Size(67, 15);
            this.labelPeriod.TabIndex = 15;
            this.labelPeriod.Text = "ბოლო / Last";
            this.labelPeriod.TextAlign = ContentAlignment.TopRight;
            //
            // dateTimePickerTo
            //
            this.dateTimePickerTo.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.dateTimePickerTo.CustomFormat = "dd.MM.yyyy";
            this.dateTimePickerTo.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.dateTimePickerTo.Format = DateTimePickerFormat.Custom;
            this.dateTimePickerTo.Location = new Point(237, 122);
            this.dateTimePickerTo.Name = "dateTimePickerTo";
            this.dateTimePickerTo.Size = new Size(121, 21);
            this.dateTimePickerTo.TabIndex = 6;
            this.dateTimePickerTo.ValueChanged += new EventHandler(this.dateTimePickerTo_ValueChanged);
            //
            // dateTimePickerFrom
            //
            this.dateTimePickerFrom.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.dateTimePickerFrom.CustomFormat = "dd.MM.yyyy";
            this.dateTimePickerFrom.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.dateTimePickerFrom.Format = DateTimePickerFormat.Custom;
            this.dateTimePickerFrom.Location = new Point(237, 99);
            this.dateTimePickerFrom.Name = "dateTimePickerFrom";
            this.dateTimePickerFrom.Size = new Size(121, 21);
            this.dateTimePickerFrom.TabIndex = 5;
            this.dateTimePickerFrom.ValueChanged += new EventHandler(this.dateTimePickerFrom_ValueChanged);
            //
            // labelDateTo
            //
            this.labelDateTo.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.labelDateTo.AutoSize = true;
            this.labelDateTo.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelDateTo.Location = new Point(17, 125);
            this.labelDateTo.Name = "labelDateTo";
            this.labelDateTo.Size = new Size(199, 15);
            this.labelDateTo.TabIndex = 14;
            this.labelDateTo.Text = "თარიღის ჩათვლით / Date to (inclusive)";
            this.labelDateTo.TextAlign = ContentAlignment.TopRight;
            //
            // labelDateFrom
            //
            this.labelDateFrom.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.labelDateFrom.AutoSize = true;
            this.labelDateFrom.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelDateFrom.Location = new Point(92, 102);
            this.labelDateFrom.Name = "labelDateFrom";
            this.labelDateFrom.Size = new Size(124, 15);
            this.labelDateFrom.TabIndex = 13;
            this.labelDateFrom.Text = "თარიღიდან / Date from";
            this.labelDateFrom.TextAlign = ContentAlignment.TopRight;
            //
            // labelCommand
            //
            this.labelCommand.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.labelCommand.BackColor = Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(174)))), ((int)(((byte)(250)))));
            this.labelCommand.ForeColor = Color.White;
            this.labelCommand.Location = new Point(1, 2);
            this.labelCommand.MinimumSize = new Size(331, 18);
            this.labelCommand.Name = "labelCommand";
            this.labelCommand.Size = new Size(364, 18);
            this.labelCommand.TabIndex = 16;
            this.labelCommand.TextAlign = ContentAlignment.MiddleCenter;
            //
            // checkBoxSaveUser
            //
            this.checkBoxSaveUser.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.checkBoxSaveUser.AutoSize = true;
            this.checkBoxSaveUser.Location = new Point(337, 29);
            this.checkBoxSaveUser.Name = "checkBoxSaveUser";
            this.checkBoxSaveUser.Size = new Size(15, 14);
            this.checkBoxSaveUser.TabIndex = 1;
            this.toolTip1.SetToolTip(this.checkBoxSaveUser, "შევინახო მომხმარებელი / Save user");
            this.checkBoxSaveUser.UseVisualStyleBackColor = true;
            this.checkBoxSaveUser.CheckedChanged += new EventHandler(this.checkBoxSaveUser_CheckedChanged);
            //
            // buttonChangePassword
            //
            this.buttonChangePassword.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.buttonChangePassword.Image = Resources.change_password_iconTBC;
            this.buttonChangePassword.Location = new Point(331, 50);
            this.buttonChangePassword.Name = "buttonChangePassword";
            this.buttonChangePassword.Size = new Size(27, 23);
            this.buttonChangePassword.TabIndex = 3;
            this.toolTip1.SetToolTip(this.buttonChangePassword, "შევცვალოთ პაროლი / Change password");
            this.buttonChangePassword.UseVisualStyleBackColor = true;
            this.buttonChangePassword.Click += new EventHandler(this.buttonChangePassword_Click);
            //
            // pictureBox1
            //
            this.pictureBox1.BackgroundImageLayout = ImageLayout.None;
            this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new Point(13, 31);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(66, 67);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new EventHandler(this.pictureBox1_Click);
            //
            // FormCommunication
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(367, 223);
            this.Controls.Add(this.checkBoxSaveUser);
            this.Controls.Add(this.buttonChangePassword);
            this.Controls.Add(this.labelCommand);
            this.Controls.Add(this.comboBoxPeriod);
            this.Controls.Add(this.labelPeriod);
            this.Controls.Add(this.dateTimePickerTo);
            this.Controls.Add(this.dateTimePickerFrom);
            this.Controls.Add(this.labelDateTo);
            this.Controls.Add(this.labelDateFrom);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.textBoxDGPass);
            this.Controls.Add(this.labelDGPass);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxUser);
            this.Controls.Add(this.labelUser);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelWait);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelMessage);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new Size(812, 502);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(364, 261);
            this.Name = "FormCommunication";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "DORVOTRO Communicator";
            this.FormClosed += new FormClosedEventHandler(this.FormCommunication_FormClosed);
            this.Load += new EventHandler(this.FormCommunication_Load);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
