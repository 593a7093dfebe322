/*
 * Runs the Velopack startup hooks before creating, initializing and running the WPF application.
 */
using System;
using Velopack;

namespace ZENSANIA.DatabaseManager
{
    internal static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            VelopackApp.Build().Run();
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
