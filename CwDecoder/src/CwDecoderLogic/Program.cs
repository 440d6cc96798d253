/*
 * Starts the application on an STA thread with visual styles turned on and runs BaseForm until it
 * closes.
 */
using System;
using System.Windows.Forms;

using CwDecoderLogic;

namespace CwDecoderLogic
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new BaseForm());
        }
    }
}
