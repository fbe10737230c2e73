/*
 * Two tasks run in parallel, each filling its own array with seeded random values below 1000. They
 * then meet at a rendezvous made of two semaphores: each task releases its own semaphore and waits
 * on the other's, so neither reads the other's array before it is filled. Afterwards one task
 * prints the minimum over both arrays and the other prints their mean.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Rendez_Vous {
  class Program {

    private const int Lunghezza = 100;
    private static int[] V = new int[Lunghezza];
    private static int[] W = new int[Lunghezza];

    /// <summary>
    /// Both start at count zero, so each Wait blocks until the matching Release has happened.
    /// </summary>
    private static SemaphoreSlim mutex1 = new SemaphoreSlim(0);
    private static SemaphoreSlim mutex2 = new SemaphoreSlim(0);

    static void Main(string[] args) {
      // Returns only after both tasks have finished.
      Parallel.Invoke(Attivita1, Attivita2);
    }

    private static void Attivita1() {
      Random rnd = new Random(2018);
      for (int i = 0; i < Lunghezza; ++i)
        V[i] = rnd.Next(1000);
      // Sblocca il secondo processo
      mutex1.Release();
      // Attiende che il secondo processo termini l'inizializzazione di W
      mutex2.Wait();
      int MinV = V.Min();
      int MinW = W.Min();
      Console.WriteLine($"Valore minimo contenuto in V,W: {Math.Min(MinV, MinW)}");
    }
    private static void Attivita2() {
      Random rnd = new Random(2019);
      for (int i = 0; i < Lunghezza; ++i)
        W[i] = rnd.Next(1000);
      // Sblocca il primo processo
      mutex2.Release();
      // Attiende che il primo processo termini l'inizializzazione di V
      mutex1.Wait();
      int SumV = V.Sum();
      int SumW = W.Sum();
      // The cast comes before the division so the result is not truncated; the divisor is 200.
      double Media = (double)(SumV + SumW) / (V.Length + W.Length);
      Console.WriteLine($"Media degli elementi contenuti in V,W: {Media:N2}");
    }
  }
}
