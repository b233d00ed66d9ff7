/*
 * Shows three ranges on a RangeBar filling a form, the last two overlapping between 55 and 80, and
 * prints each RangeHit the control raises to the console.
 */
using System;
using System.Windows.Forms;

namespace Example {
    static class Program {
        [STAThread]
        static void Main() {
            RangeBar.RangeBar bar = new RangeBar.RangeBar();
            bar.Dock = DockStyle.Fill;
            bar.AddRange(10, 25);
            bar.AddRange(40, 60);
            bar.AddRange(55, 80);
            bar.RangeHit += (sender, e) => Console.WriteLine("HitValue {0:0.##} RangeStart {1} RangeEnd {2}", e.HitValue, e.RangeStart, e.RangeEnd);

            Form form = new Form();
            form.Text = "RangeBar example";
            form.Controls.Add(bar);
            Application.Run(form);
        }
    }
}
