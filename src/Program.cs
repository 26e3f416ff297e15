using System;
using System.Threading;
using System.Windows.Forms;
using MacroDeck.Windows.UI;

namespace MacroDeck.Windows
{
    public static class Program
    {
        /// <summary>
        /// The UI thread's context; background work posts UI updates and key presses through it.
        /// </summary>
        public static SynchronizationContext? MainSyncContext { get; set; }

        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            MainSyncContext = SynchronizationContext.Current;
            Application.Run(new TrayApplication());
        }
    }
}
