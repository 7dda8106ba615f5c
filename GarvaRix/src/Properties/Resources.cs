/*
 * The program's images. change_password_iconTBC is a blank placeholder for the change-password
 * button's icon.
 */
using System.Drawing;

namespace GarvaRix.Properties
{
    internal class Resources
    {
        internal static Bitmap change_password_iconTBC
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
