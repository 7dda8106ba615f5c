/*
 * Shows the outcome rows of a send (Index, ResultCode, Error) above the payment rows they refer to.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace GarvaRix
{
    public class FormError : Form
    {
        private DataGridView dataGridViewErrors;

        private DataGridView dataGridViewPayments;

        private Button buttonOK;

        /// <summary>
        /// Binds both tables directly with no copying. Any later change to them shows in the grids
        /// while the form is open.
        /// </summary>
        public FormError(DataTable errors, DataTable payments)
        {
            this.InitializeComponent();

            dataGridViewErrors.DataSource = errors;

            dataGridViewPayments.DataSource = payments;
        }

        /// <summary>
        /// Docking is laid out from the last control added to the first, so the Bottom button and
        /// then the Top grid take their space first. The Fill grid, added first, gets only what
        /// remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridViewErrors = new DataGridView();
            this.dataGridViewPayments = new DataGridView();
            this.buttonOK = new Button();
            this.SuspendLayout();
            this.dataGridViewErrors.Dock = DockStyle.Top;
            this.dataGridViewErrors.Height = 150;
            this.dataGridViewErrors.ReadOnly = true;
            this.dataGridViewErrors.Name = "dataGridViewErrors";
            this.dataGridViewPayments.Dock = DockStyle.Fill;
            this.dataGridViewPayments.ReadOnly = true;
            this.dataGridViewPayments.Name = "dataGridViewPayments";
            this.buttonOK.Dock = DockStyle.Bottom;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = "&OK";
            this.buttonOK.DialogResult = DialogResult.OK;
            this.AcceptButton = this.buttonOK;
            this.ClientSize = new Size(700, 400);
            this.Controls.Add(this.dataGridViewPayments);
            this.Controls.Add(this.dataGridViewErrors);
            this.Controls.Add(this.buttonOK);
            this.Name = "FormError";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "შეცდომა / Error";
            this.ResumeLayout(false);
        }
    }
}
