using System;
using System.Windows.Forms;
using Xunit;
using Xunit.Abstractions;
namespace ValsaTro.Tests
{
    public class DebugTmp
    {
        ITestOutputHelper o; public DebugTmp(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Max()
        {
            App.Settings();
            frmMain main = App.Start();
            o.WriteLine("before " + main.WindowState + " " + main.Bounds);
            App.Call(main, "btnMaximize_Click", null, EventArgs.Empty);
            o.WriteLine("immediately " + main.WindowState + " " + main.Bounds + " " + App.Get(main, "btnExit").GetType());
            for (int i = 0; i < 10; i++) { App.Pump(() => false, 200); o.WriteLine(i + " " + main.WindowState + " " + main.Bounds); }
            App.Call(main, "btnMaximize_Click", null, EventArgs.Empty);
            o.WriteLine("second immediately " + main.WindowState + " " + main.Bounds + " " + ((Control)App.Get(main, "btnExit")).Top);
            for (int i = 0; i < 5; i++) { App.Pump(() => false, 200); o.WriteLine(i + " " + main.WindowState + " " + main.Bounds); }
            App.Close(main);
        }
    }
}
