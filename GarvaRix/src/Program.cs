/*
 * Starts the communicator window; the second argument is the folder that holds DorvotroBank.xml.
 */
using System;
using System.Windows.Forms;

namespace GarvaRix
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new FormCommunication(args));
        }
    }
}
