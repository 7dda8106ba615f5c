/*
 * Asks for a new password twice and changes it at the bank through the movement service, with the
 * user, password and DG Pass of the main window in the security header; the outcome is shown below.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarvaRix
{
    /// <summary>
    /// Dialog that keeps the credentials it was opened with and uses them to authenticate a
    /// password change at the URL it was given.
    /// </summary>
    public class FormChangePassword : Form
    {
        /// <summary>
        /// Set once in the constructor and read again on each OK click; none of the four fields
        /// change after construction.
        /// </summary>
        private string User;

        private string Password;

        private string DGPass;

        private string UrlStr;

        private Label labelNewPassword;

        private TextBox textBoxNewPassword;

        private Label labelRepeatPassword;

        private TextBox textBoxRepeatPassword;

        private Button buttonOK;

        private Label labelResult;

        public FormChangePassword(string User_, string Password_, string DGPass_, string UrlStr_)
        {
            User = User_;

            Password = Password_;

            DGPass = DGPass_;

            UrlStr = UrlStr_;

            this.InitializeComponent();
        }

        /// <summary>
        /// Checks both entries first, then builds a fresh MovementService proxy and sends the new
        /// password. The outcome is written to labelResult and the dialog stays open, so the user
        /// can retry.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // An empty first entry is rejected before any network call. If both boxes are empty
            // they also count as equal, so this test is what stops that case. For example,
            // "secret9" against "secret8" ends here.
            if (textBoxNewPassword.Text == "" || textBoxNewPassword.Text != textBoxRepeatPassword.Text)
            {
                labelResult.Text = "პაროლები არ ემთხვევა!\r\nPasswords do not match!";
                return;
            }

            // The proxy and its header are built anew on each click from the stored fields, so
            // nothing from an earlier attempt carries over.
            MovementService.MovementService myMovementService = new MovementService.MovementService();
            myMovementService.secHeader = new MovementService.Security();
            myMovementService.secHeader.UsernameToken = new MovementService.UsernameToken();
            myMovementService.secHeader.UsernameToken.Username = User;
            myMovementService.secHeader.UsernameToken.Password = Password;
            // The DG Pass code travels in the Nonce element of the UsernameToken.
            myMovementService.secHeader.UsernameToken.Nonce = DGPass;
            myMovementService.Url = UrlStr;
            try
            {
                // ServicePointManager.SecurityProtocol is process-wide, so this also limits later
                // connections made anywhere in the process to TLS 1.2.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                myMovementService.ChangePassword(textBoxNewPassword.Text);
                // This is reached only when ChangePassword returns without throwing.
                labelResult.Text = "პაროლი შეიცვალა\r\nPassword changed";
            }
            catch (Exception ex)
            {
                // SOAP faults, HTTP and network errors all end here, and their message replaces
                // any earlier result text.
                labelResult.Text = ex.Message;
            }
        }

        private void InitializeComponent()
        {
            this.labelNewPassword = new Label();
            this.textBoxNewPassword = new TextBox();
            this.labelRepeatPassword = new Label();
            this.textBoxRepeatPassword = new TextBox();
            this.buttonOK = new Button();
            this.labelResult = new Label();
            this.SuspendLayout();
            this.labelNewPassword.AutoSize = true;
            this.labelNewPassword.Location = new Point(12, 15);
            this.labelNewPassword.Text = "ახალი პაროლი / New password";
            this.textBoxNewPassword.Location = new Point(220, 12);
            this.textBoxNewPassword.Size = new Size(124, 20);
            this.textBoxNewPassword.Name = "textBoxNewPassword";
            this.textBoxNewPassword.PasswordChar = '*';
            this.labelRepeatPassword.AutoSize = true;
            this.labelRepeatPassword.Location = new Point(12, 41);
            this.labelRepeatPassword.Text = "გაიმეორეთ / Repeat password";
            this.textBoxRepeatPassword.Location = new Point(220, 38);
            this.textBoxRepeatPassword.Size = new Size(124, 20);
            this.textBoxRepeatPassword.Name = "textBoxRepeatPassword";
            this.textBoxRepeatPassword.PasswordChar = '*';
            this.buttonOK.Location = new Point(266, 66);
            this.buttonOK.Size = new Size(78, 28);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = "&OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            this.labelResult.Location = new Point(12, 100);
            this.labelResult.Size = new Size(332, 44);
            this.labelResult.Name = "labelResult";
            this.labelResult.ForeColor = Color.FromArgb(192, 0, 0);
            this.AcceptButton = this.buttonOK;
            this.ClientSize = new Size(356, 150);
            this.Controls.Add(this.labelNewPassword);
            this.Controls.Add(this.textBoxNewPassword);
            this.Controls.Add(this.labelRepeatPassword);
            this.Controls.Add(this.textBoxRepeatPassword);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelResult);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "FormChangePassword";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "პაროლის შეცვლა / Change password";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
