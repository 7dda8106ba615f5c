/*
 * Shows the tables of the loaded DorvotroBank.xml, one tab each.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace GarvaRix
{
    public class FormCommand : Form
    {
        private TabControl tabControl1;

        /// <summary>
        /// Adds one tab per table, in the order of the set's Tables collection, and titles each tab
        /// with the table's name. Each grid is bound to the table itself rather than a copy. An
        /// empty DataSet gives a form with no tabs.
        /// </summary>
        public FormCommand(DataSet DataSetForImport)
        {
            this.InitializeComponent();

            foreach (DataTable DT in DataSetForImport.Tables)
            {
                TabPage tabPage = new TabPage(DT.TableName);
                tabPage.Controls.Add(new DataGridView { DataSource = DT, Dock = DockStyle.Fill, ReadOnly = true });
                tabControl1.TabPages.Add(tabPage);
            }
        }

        private void InitializeComponent()
        {
            this.tabControl1 = new TabControl();
            this.SuspendLayout();
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            this.ClientSize = new Size(700, 400);
            this.Controls.Add(this.tabControl1);
            this.Name = "FormCommand";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "DorvotroBank.xml";
            this.ResumeLayout(false);
        }
    }
}
