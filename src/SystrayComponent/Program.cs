/*
 * Runs a SystrayApplicationContext as the message loop on the STA main thread.
 */
using System;
using System.Windows.Forms;

namespace SystrayComponent
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new SystrayApplicationContext());
        }
    }
}
