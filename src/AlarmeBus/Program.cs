/*
 * Reads optional command-line switches into static defaults for the bus time and the two alert
 * lead times, then runs the tray application. Main parses the arguments before the form is built,
 * because the frmBus constructor copies these statics into its controls. StartUp then either
 * starts the countdown at once (with "-start") or shows the settings window.
 */
using System;
using System.Windows.Forms;

namespace TaldaRex.AlarmeBus
{
    static class Program
    {
        /// <summary>
        /// Default bus time of 16:18, overridden by -H: and -M:, and read once by the frmBus
        /// constructor.
        /// </summary>
        public static int Heure = 16;
        public static int Minutes = 18;

        /// <summary>
        /// Lead times in minutes for the first and second alerts, overridden by -D1: and -D2:.
        /// </summary>
        public static decimal Délai1 = 15;
        public static decimal Délai2 = 10;

        private static bool autostart = false;

        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main(string[] Args)
        {
            CheckArgs(Args);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new StartUp(autostart));
        }

        static void CheckArgs(string[] Args)
        {
            if (Args.Length > 0)
            {
                foreach (var Arg in Args)
                {
                    // Only the letter of each prefix is case-insensitive; for example, "-h:7"
                    // parses "7" into Heure. A value that fails to parse sets the field to 0,
                    // because TryParse always writes its out argument. "-start" must match
                    // exactly.
                    if (Arg.StartsWith("-H:") || Arg.StartsWith("-h:"))
                        int.TryParse(Arg.Substring(3), out Heure);

                    else if (Arg.StartsWith("-M:") || Arg.StartsWith("-m:"))
                        int.TryParse(Arg.Substring(3), out Minutes);

                    else if (Arg.StartsWith("-D1:") || Arg.StartsWith("-d1:"))
                        decimal.TryParse(Arg.Substring(4), out Délai1);

                    else if (Arg.StartsWith("-D2:") || Arg.StartsWith("-d2:"))
                        decimal.TryParse(Arg.Substring(4), out Délai2);

                    else if (Arg.Equals("-start"))
                         autostart = true;
                }
            }
        }
    }

    class StartUp : ApplicationContext
    {
        internal StartUp(bool AutoStart)
        {
            frmBus frm = new frmBus();

            // Ties the message loop to the form's disposal, since the form hides itself instead of
            // closing while its timer runs.
            frm.Disposed += delegate //Quitter l'application si le form est fermé.
            {
                ExitThread();
            };

            // With auto-start, the settings window stays hidden and only the tray icon appears.
            if (AutoStart)
                frm.Démarrer();
            else
                frm.Show();
        }
    }
}
