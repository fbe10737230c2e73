using System;
using System.Threading.Tasks;
using System.Threading;

namespace Rendez_Vous_prolungato
{
    /// <summary>
    /// Metti and Togli must both run NumValori times, or the side with more iterations blocks
    /// forever on Wait.
    /// </summary>
    class Program
    {

        /// <summary>
        /// Starts at 1 so Metti can fill first; the two counts together never exceed one, which
        /// makes the slot strictly alternate.
        /// </summary>
        static SemaphoreSlim bufferVuoto = new SemaphoreSlim(1); //buffer vuoto o pieno
        static SemaphoreSlim bufferPieno = new SemaphoreSlim(0);
        const int NumValori = 10; //Numero di valori da scambiare tramite il buffer
        static int buffer; //Il buffer

        /* la funzione principale del programma. main richiama due funzioni, Metti e Togli */


        static void Main(string[] args)
        {
            //Buffer e pieno e processo che vuole mettere un nuovo elemento al suo interno devono aspettare la 
            //Conferma del processo che vuole togliere l'elemento
            Parallel.Invoke(() => Metti(), () => Togli());
        }

        /*  Nella procedura Metti:
         * Prima viene generato un numero randomico pari,
         * Poi viene atteso che Togli abbia 
         * eliminato il numero presente nel buffer
         * Infine, il nuovo numero viene inserito nel buffer.  
        */
        static void Metti()
        {
            // The fixed seed repeats the same number sequence on every run.
            Random r = new Random(2018);
            for (int n = 0; n < NumValori; n++)
            {
                int val;
                do
                {
                    // Next(100) returns 0 to 99, and odd draws are discarded and redrawn.
                    val = r.Next(100);
                } while (val % 2 != 0); //Genero un numero pari
                bufferVuoto.Wait();
                //Attendo che ci sia posto nel buffer
                System.Threading.Thread.Sleep(100); //mi metto in attesa temporanea
                // Metti writes only after Togli's release, so an unread value is never
                // overwritten.
                buffer = val;
                Console.WriteLine("La procedura Metti ha inserito nel buffer il numero {0}", buffer);
                bufferPieno.Release();
            }
        }

        /*La procedura Togli:
         * Prima attende che il buffer sia pieno
         * (Ciò dipende dall'esecuzione di Metti)
         * Poi lo svuota, 
         * Infine Genera un Messaggio per confermare l'avvenuta rimozione
         * del contenuto del bufer.
         */
        static void Togli()
        {
            for (int n = 0; n < NumValori; n++)
            {
                bufferPieno.Wait();
                // mi metto in attesa dell'elemento giusto 
                System.Threading.Thread.Sleep(50); //mi metto in attesa temporaneamente
                // The value is read before releasing bufferVuoto, while Metti cannot yet write.
                Console.WriteLine("La procedura Togli ha estratto dal buffer il numero {0}", buffer);
                bufferVuoto.Release();
            }
        }
    }
}
