using System;
using System.Windows.Forms;
namespace DemoApp
{
    /// <summary>
    /// DemoApp.exe: shows the rate grid form.
    /// </summary>
    public static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(new RateGridForm());
        }
    }
}
