/*
 * Runs three built console programs as separate processes and checks their printed output. Each
 * test calls Esegui, which returns the program's standard output as lines, and then asserts on the
 * content and order of those lines. The checks cover how many times each line appears, a fixed
 * sequence of lines, values recomputed from the same seeds, and strict alternation of paired
 * lines.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class ProgramsTests
    {
        /// <summary>
        /// Starts the built program as its own process, as a user would, and returns its lines.
        /// </summary>
        private static string[] Esegui(string programma)
        {
            // Uses the host named by DOTNET_HOST_PATH when it is set, otherwise "dotnet" from the
            // path, and runs the program's dll from the test output directory.
            var info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet",
                Path.Combine(AppContext.BaseDirectory, programma + ".dll")) { RedirectStandardOutput = true };
            using var processo = Process.Start(info)!;
            // Reads all of stdout before waiting, so a child that fills the pipe does not block
            // while the test waits for it to exit.
            string output = processo.StandardOutput.ReadToEnd();
            Assert.True(processo.WaitForExit(120000));
            Assert.Equal(0, processo.ExitCode);
            // Drops blank lines and strips '\r', so output ending in "\r\n" compares equal to the
            // expected text.
            return output.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
        }

        [Fact]
        public void MutexGruppiProcessi_ClientiEStilistaNonSonoMaiInsiemeNelNegozio()
        {
            string[] righe = Esegui("MutexGruppiProcessi");
            // The space after the id in the prefix keeps client 1 from matching client 10, so each
            // of the 20 clients must have exactly one line for each action.
            foreach (string azione in new[] { "è giunto al negozio.", "è entrato.", "ha acquistato:", "è uscito." })
                for (int id = 0; id < 20; id++)
                    Assert.Single(righe, r => r.StartsWith($"Il cliente n. {id} {azione}"));

            const string Creato = "***** LO STILISTA HA CREATO UN NUOVO ARTICOLO: ";
            string[] creati = righe.Where(r => r.StartsWith(Creato)).Select(r => r.Substring(Creato.Length)).ToArray();
            Assert.Equal(new[] { "Giacca blu", "Camicia bianca", "Cintura verde", "Guanti neri", "Cappotto grigio" }, creati);

            // Tracks the last article created, starting from "Stivali rossi", and whether the
            // designer is working. No client may enter or buy between the "al lavoro" line and the
            // next creation line, and every purchase must name the current article.
            string attuale = "Stivali rossi";
            bool alLavoro = false;
            foreach (string r in righe)
            {
                if (r == "Lo stilista si è messo al lavoro.")
                    alLavoro = true;
                else if (r.StartsWith(Creato))
                    (alLavoro, attuale) = (false, r.Substring(Creato.Length));
                else if (r.Contains(" è entrato.") || r.Contains(" ha acquistato: "))
                {
                    Assert.False(alLavoro, r);
                    if (r.Contains(" ha acquistato: "))
                        Assert.EndsWith(" ha acquistato: " + attuale, r);
                }
            }
        }

        [Fact]
        public void RendezVous_StampaMinimoEMediaDeiDueArray()
        {
            // The same seeds produce the same 100 values in [0, 1000) for each array, so the
            // expected minimum and mean can be computed here.
            Random rnd1 = new Random(2018), rnd2 = new Random(2019);
            int[] v = Enumerable.Range(0, 100).Select(_ => rnd1.Next(1000)).ToArray();
            int[] w = Enumerable.Range(0, 100).Select(_ => rnd2.Next(1000)).ToArray();
            double media = (double)(v.Sum() + w.Sum()) / 200;

            string[] righe = Esegui("RendezVous");
            Assert.Equal(2, righe.Length);
            Assert.Contains($"Valore minimo contenuto in V,W: {Math.Min(v.Min(), w.Min())}", righe);
            Assert.Contains($"Media degli elementi contenuti in V,W: {media:N2}", righe);
        }

        [Fact]
        public void RendezVousprolungato_MettiETogliSiAlternano()
        {
            string[] righe = Esegui("RendezVousprolungato");
            Assert.Equal(20, righe.Length);
            // Lines come in pairs: an even value in [0, 100) is put into the buffer, and the next
            // line must take out that same value.
            for (int i = 0; i < 20; i += 2)
            {
                const string Messo = "La procedura Metti ha inserito nel buffer il numero ";
                Assert.StartsWith(Messo, righe[i]);
                int valore = int.Parse(righe[i].Substring(Messo.Length));
                Assert.True(valore % 2 == 0 && valore >= 0 && valore < 100, righe[i]);
                Assert.Equal($"La procedura Togli ha estratto dal buffer il numero {valore}", righe[i + 1]);
            }
        }
    }
}
