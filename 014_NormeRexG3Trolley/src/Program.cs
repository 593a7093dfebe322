/*
 * Entry point: gives Velopack's startup handling the first turn, then creates the WPF App and runs
 * it on an STA thread.
 */
using Microsoft.Win32;
using Velopack;
using App = NormeRex.G3.Trolley.App;

namespace NormeRex.G3.Trolley;

static class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        VelopackApp.Build().Run();
        var app = new App();
        app.InitializeComponent();
        app.Run();
    }
}
