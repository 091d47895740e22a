/*
 * Starts the Windows Forms message loop on a single-threaded apartment with helpForm as the main
 * window.
 */
using System;
using System.Windows.Forms;

namespace Bitmap_Compress
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new helpForm());
        }
    }
}
