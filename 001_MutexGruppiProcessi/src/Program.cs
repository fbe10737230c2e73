/*
 * Simulates a shop where customers share access as a group while a designer needs it alone. Main
 * starts one designer task, then twenty customer tasks 1300 ms apart, and waits for all of them.
 * The first customer inside takes mutex for the whole group and the last one out releases it, so
 * the designer changes moda only when the shop is empty.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MutexGruppiProcessi
{
    class Program
    {
        private static readonly string[] articoli = new string[]
        {
            "Stivali rossi",
            "Giacca blu",
            "Camicia bianca",
            "Cintura verde",
            "Guanti neri",
            "Cappotto grigio",
        };

        private const int NumClienti = 20;

        private const int RitardoCliente = 1300;
        private const int RitardoStilista = 2000;

        private const int DurataAcquistoCliente = 1200;
        private const int DurataLavoroStilista = 2000;

        /// <summary>
        /// Held either by the designer or by the customer group as a whole, and guards moda.
        /// </summary>
        private static SemaphoreSlim mutex = new SemaphoreSlim(1);
        private static int moda = 0;

        /// <summary>
        /// Guards processiGruppoDentro, so the count change and the first/last check on mutex
        /// happen as one step.
        /// </summary>
        private static SemaphoreSlim mutexGruppo = new SemaphoreSlim(1);
        private static int processiGruppoDentro = 0;

        static void Main(string[] args)
        {
            List<Task> taskList = new List<Task>();

            taskList.Add(Task.Factory.StartNew(() => { ElaboraStilista(); }, TaskCreationOptions.LongRunning));

            for (int i = 0; i < NumClienti; i++)
            {
                // Copies the loop variable so each lambda gets its own id rather than the shared
                // counter.
                int idCliente = i;
                Thread.Sleep(RitardoCliente);

                taskList.Add(Task.Factory.StartNew(() => { ElaboraCliente(idCliente); }, TaskCreationOptions.LongRunning));
            }
            Task.WaitAll(taskList.ToArray());
        }

        private static void ElaboraCliente(int id)
        {
            Console.WriteLine($"Il cliente n. {id} è giunto al negozio.");

            mutexGruppo.Wait();
            processiGruppoDentro++;
            // Only the first customer waits on mutex; while it blocks it still holds mutexGruppo,
            // so later arrivals queue behind it.
            if (processiGruppoDentro == 1)
                mutex.Wait();
            Console.WriteLine($"Il cliente n. {id} è entrato. Nel negozio ci sono ora {processiGruppoDentro} clienti.");
            mutexGruppo.Release();

            Thread.Sleep(DurataAcquistoCliente);

            Console.WriteLine($"Il cliente n. {id} ha acquistato: {articoli[moda]}");

            mutexGruppo.Wait();
            processiGruppoDentro--;
            if (processiGruppoDentro == 0)
                mutex.Release();
            Console.WriteLine($"Il cliente n. {id} è uscito. Nel negozio ci sono ora {processiGruppoDentro} clienti.");
            mutexGruppo.Release();
        }

        private static void ElaboraStilista()
        {
            for (int i = 0; i < 5; i++)
            {
                Thread.Sleep(RitardoStilista);
                Console.WriteLine($"Lo stilista desidera creare un nuovo articolo.");
                mutex.Wait();
                Console.WriteLine($"Lo stilista si è messo al lavoro.");
                Thread.Sleep(DurataLavoroStilista);
                moda++;
                // Wraps the index: after the sixth article (index 5) moda becomes 6, equals the
                // length, and resets to 0.
                if (moda == articoli.Length)
                    moda = 0;
                Console.WriteLine($"***** LO STILISTA HA CREATO UN NUOVO ARTICOLO: {articoli[moda]}");
                mutex.Release();
            }
        }
    }
}
