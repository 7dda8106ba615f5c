/*
 * Asks for a new one-time DG Pass code; DialogResult is OK or Cancel and DGPass holds the code.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GarvaRix
{
    public class FormDGPass : Form
    {
        private Label labelMessage;

        private TextBox textBoxDGPass;

        private Button buttonOK;

        private Button buttonCancel;

        /// <summary>
        /// Reads the text box at the moment of the call, so callers read it after ShowDialog
        /// returns. It returns the typed text even after Cancel, so callers check DialogResult
        /// first.
        /// </summary>
        public string DGPass
        {
            get { return textBoxDGPass.Text; }
        }

        public FormDGPass(string message)
        {
            this.InitializeComponent();

            labelMessage.Text = message;
        }

        /// <summary>
        /// Both buttons set DialogResult, which closes the modal dialog. AcceptButton and
        /// CancelButton map Enter and Esc to the same results.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelMessage = new Label();
            this.textBoxDGPass = new TextBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            this.labelMessage.Location = new Point(12, 9);
            this.labelMessage.Size = new Size(420, 110);
            this.labelMessage.Name = "labelMessage";
            this.textBoxDGPass.Location = new Point(12, 125);
            this.textBoxDGPass.Size = new Size(124, 20);
            this.textBoxDGPass.Name = "textBoxDGPass";
            this.buttonOK.Location = new Point(270, 150);
            this.buttonOK.Size = new Size(78, 28);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = "&OK";
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonCancel.Location = new Point(354, 150);
            this.buttonCancel.Size = new Size(78, 28);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(444, 190);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.textBoxDGPass);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "FormDGPass";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "დიჯიპასი / DG Pass";
            this.ResumeLayout(false);
        }
    }
}
