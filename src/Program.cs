using System;
namespace BarcodeReader
{
    static class Program
    {
        /// <summary>
        /// Это главная точка входа для приложения.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Runs the message loop until StartFormWND closes, ending the application.
            System.Windows.Forms.Application.Run(new StartFormWND());
        }
    }
}
