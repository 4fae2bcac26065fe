/*
 * Tests drive the bus alarm through reflection and WinForms automation: they build the non-public
 * StartUp context, fetch the single open frmBus, read private fields such as the timer and tray
 * icon, and click its buttons and menu items. Each test starts its own context, and Dispose quits
 * every alarm still open through its own menu, so the next test again finds exactly one window.
 * The argument test saves Program's static fields first and restores them afterwards, because
 * CheckArgs writes them.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace TaldaRex.AlarmeBus.Tests
{
    public class AlarmeBusTests : IDisposable
    {
        /// <summary>
        /// These flags cover public and non-public, instance and static members, so the same set
        /// reaches the form's private fields, Program's static fields and methods, and the StartUp
        /// constructor.
        /// </summary>
        private const BindingFlags Membres = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        private static readonly Type Programme = typeof(frmBus).Assembly.GetType("TaldaRex.AlarmeBus.Program");

        private static ApplicationContext StartUp(bool AutoStart)
        {
            Type type = typeof(frmBus).Assembly.GetType("TaldaRex.AlarmeBus.StartUp");
            // Passing Membres lets Activator find a non-public constructor taking the single bool.
            return (ApplicationContext)Activator.CreateInstance(type, Membres, null, new object[] { AutoStart }, null);
        }

        private static frmBus Fenêtre()
        {
            // Single throws when no frmBus or more than one is open, so each test depends on
            // Dispose having closed earlier windows.
            return Application.OpenForms.OfType<frmBus>().Single();
        }

        private static T Champ<T>(frmBus frm, string nom)
        {
            return (T)typeof(frmBus).GetField(nom, Membres).GetValue(frm);
        }

        private static void Cliquer(frmBus frm, string bouton)
        {
            ((Button)frm.Controls[bouton]).PerformClick();
        }

        public void Dispose()
        {
            //Chaque fenêtre de l'alarme se quitte par son propre menu.
            ToolStrip mnuBus;
            // Each strip is disposed after its quit click so that the next lookup does not return
            // it again; the loop ends once the lookup finds no strip.
            while ((mnuBus = ToolStripManager.FindToolStrip("mnuBus")) != null)
            {
                mnuBus.Items["mnuQuitter"].PerformClick();
                mnuBus.Dispose();
            }
        }

        [Fact]
        public void LesArgumentsPréremplissentLaFenêtre()
        {
            string[] noms = { "Heure", "Minutes", "Délai1", "Délai2", "autostart" };
            // The current values are captured before CheckArgs overwrites them, so the finally
            // block can put them back for the other tests.
            object[] valeurs = noms.Select(nom => Programme.GetField(nom, Membres).GetValue(null)).ToArray();
            try
            {
                // The string array is wrapped in an object array so reflection passes it as the
                // one parameter instead of spreading it; "-H:7" and "-M:5" must show up in the
                // picker as 07:05.
                Programme.GetMethod("CheckArgs", Membres).Invoke(null, new object[] { new[] { "-H:7", "-M:5", "-D1:20", "-D2:3", "-start" } });

                // The form is built only after CheckArgs has run, since the asserts expect the new
                // form to show the parsed values.
                using (frmBus frm = new frmBus())
                {
                    Assert.Equal("07:05", ((DateTimePicker)frm.Controls["dtHeure"]).Value.ToString("HH:mm"));
                    Assert.Equal(20, ((NumericUpDown)frm.Controls["nupDélai1"]).Value);
                    Assert.Equal(3, ((NumericUpDown)frm.Controls["nupDélai2"]).Value);
                }
                Assert.True((bool)Programme.GetField("autostart", Membres).GetValue(null));
            }
            finally
            {
                for (int i = 0; i < noms.Length; i++)
                    Programme.GetField(noms[i], Membres).SetValue(null, valeurs[i]);
            }
        }

        [Fact]
        public void OKDémarreLAlarmeEtCacheLaFenêtre()
        {
            StartUp(false);
            frmBus frm = Fenêtre();
            Cliquer(frm, "cmdOK");

            Assert.True(Champ<Timer>(frm, "tmrBus").Enabled);
            Assert.True(Champ<NotifyIcon>(frm, "niBus").Visible);
            Assert.False(frm.Visible);
            Assert.False(frm.IsDisposed);
        }

        [Fact]
        public void LeMinuteurSuitLesÉtapesJusquAuBus()
        {
            //Heure locale vers midi, pour que toutes les étapes tombent le même jour.
            string tz = Environment.GetEnvironmentVariable("TZ");
            // This puts local time near noon. For example, at 20h UTC the zone becomes Etc/GMT+8,
            // which means UTC-8, so local time is 12h. At exactly 12h UTC the empty third format
            // section gives plain "Etc/GMT".
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (DateTime.UtcNow.Hour - 12).ToString("+0;-0;"));
            // Without clearing the cache, DateTime.Now would keep the old zone.
            TimeZoneInfo.ClearCachedData();
            try
            {
                StartUp(false);
                frmBus frm = Fenêtre();
                NotifyIcon niBus = Champ<NotifyIcon>(frm, "niBus");
                Func<int, DateTime> Étape = minutes =>
                {
                    // This waits out the last seconds of a minute, so the minute does not roll
                    // over between computing the time and Démarrer; otherwise 65 minutes could
                    // show as 1h04.
                    while (DateTime.Now.Second >= 58)
                        System.Threading.Thread.Sleep(500);
                    DateTime maintenant = DateTime.Now;
                    // Seconds are dropped and the offset is added to the current minute, so the
                    // step targets a whole minute.
                    DateTime heure = maintenant.Date.AddHours(maintenant.Hour).AddMinutes(maintenant.Minute + minutes);
                    ((DateTimePicker)frm.Controls["dtHeure"]).Value = heure;
                    ((NumericUpDown)frm.Controls["nupDélai1"]).Value = 20;
                    ((NumericUpDown)frm.Controls["nupDélai2"]).Value = 10;
                    frm.Démarrer();
                    return heure;
                };

                // With 20 and 10 set by Étape, 65 minutes expects an Info balloon, 15 minutes a
                // Warning and 5 minutes an Error.
                DateTime bus = Étape(65);
                Assert.Equal("Le bus arrive à " + bus.ToString("HH'h'mm") + ".", niBus.BalloonTipTitle);
                Assert.Equal("Encore 1h05 ...", niBus.BalloonTipText);
                Assert.Equal(ToolTipIcon.Info, niBus.BalloonTipIcon);

                Étape(15);
                Assert.Equal("Encore 15 minutes ...", niBus.BalloonTipText);
                Assert.Equal(ToolTipIcon.Warning, niBus.BalloonTipIcon);

                Étape(5);
                Assert.Equal("Plus que 5 minutes !", niBus.BalloonTipText);
                Assert.Equal(ToolTipIcon.Error, niBus.BalloonTipIcon);

                Étape(0);
                Assert.Equal("C'est l'heure !", niBus.BalloonTipText);

                // A time one minute in the past must be moved to the next day while the timer
                // keeps running.
                bus = Étape(-1);
                Assert.Equal("Le bus arrivera demain à " + bus.ToString("HH'h'mm") + ".", niBus.BalloonTipTitle);
                DateTimePicker dtHeure = (DateTimePicker)frm.Controls["dtHeure"];
                Assert.Equal(bus.AddDays(1), dtHeure.Value);
                Assert.True(Champ<Timer>(frm, "tmrBus").Enabled);

                //Une heure plus tardive choisie ensuite vaut pour aujourd'hui.
                dtHeure.Value = dtHeure.Value.AddMinutes(16);
                // For example, at 12:00 the bus was 11:59, so the picker holds tomorrow 11:59;
                // adding 16 minutes gives tomorrow 12:15, and the title must read 12h15 for today.
                frm.Démarrer();
                Assert.Equal("Le bus arrive à " + bus.AddMinutes(16).ToString("HH'h'mm") + ".", niBus.BalloonTipTitle);
            }
            finally
            {
                // TZ is restored even when an assert fails; a null value unsets the variable
                // again.
                Environment.SetEnvironmentVariable("TZ", tz);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void AutoStartDémarreLAlarmeSansMontrerLaFenêtre()
        {
            StartUp(true);

            // With autostart no window is created until Configurer is clicked, yet the timer is
            // already running.
            Assert.Empty(Application.OpenForms.OfType<frmBus>());

            ToolStripManager.FindToolStrip("mnuBus").Items["mnuConfigurer"].PerformClick();
            frmBus frm = Fenêtre();
            Assert.True(Champ<Timer>(frm, "tmrBus").Enabled);
            Assert.True(Champ<NotifyIcon>(frm, "niBus").Visible);
        }

        [Fact]
        public void AnnulerFermeLApplicationSaufSiLAlarmeTourne()
        {
            bool fini = false;
            // ThreadExit shows that Cancel ends the whole context when no alarm is running.
            StartUp(false).ThreadExit += delegate { fini = true; };
            frmBus frm = Fenêtre();
            Cliquer(frm, "cmdCancel");
            Assert.True(frm.IsDisposed);
            Assert.True(fini);

            StartUp(false);
            frm = Fenêtre();
            // Once the alarm is started, Cancel only hides the window.
            frm.Démarrer();
            Cliquer(frm, "cmdCancel");
            Assert.False(frm.IsDisposed);
            Assert.False(frm.Visible);
        }

        [Fact]
        public void LeMenuConfigureEtQuitte()
        {
            StartUp(true);
            ToolStrip mnuBus = ToolStripManager.FindToolStrip("mnuBus");

            mnuBus.Items["mnuConfigurer"].PerformClick();
            frmBus frm = Fenêtre();
            Assert.True(frm.Visible);

            mnuBus.Items["mnuQuitter"].PerformClick();
            Assert.False(Champ<Timer>(frm, "tmrBus").Enabled);
            Assert.False(Champ<NotifyIcon>(frm, "niBus").Visible);
            Assert.True(frm.IsDisposed);
        }

        [Fact]
        public void AProposMontreLeNomEtLaVersion()
        {
            StartUp(true);
            ToolStrip mnuBus = ToolStripManager.FindToolStrip("mnuBus");
            string titre = null, libellé = null;
            Form propriétaire = null;
            EventHandler fermer = null;
            // The handler is declared first so it can remove itself. It runs on Idle during the
            // dialog's message loop, reads the dialog, then closes it so that PerformClick
            // returns.
            fermer = delegate
            {
                frmAbout about = Application.OpenForms.OfType<frmAbout>().SingleOrDefault();
                if (about == null)
                    return;
                Application.Idle -= fermer;
                titre = about.Text;
                libellé = about.Controls["lblApplication"].Text;
                propriétaire = about.Owner;
                about.Close();
            };
            Application.Idle += fermer;

            mnuBus.Items["mnuAbout"].PerformClick();

            Assert.Equal("À propos de AlarmeBus 1.0", titre);
            Assert.Equal("AlarmeBus     1.0 (build 1)", libellé);
            Assert.Same(Fenêtre(), propriétaire);
            Assert.False(propriétaire.Visible);
        }
    }
}
