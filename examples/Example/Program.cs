/*
 * Builds dokumenty/2026, stores two chunks of one file under it, and prints the path and every
 * chunk record. It then saves the storage and loads it into a new instance.
 */
using System;
using E_Storage;

class Program{
    static void Main(string[] args){
        DirectoryStorage ds = new DirectoryStorage(256);
        int dir = ds.CreateFromPath("dokumenty/2026", 1);
        ds.AddChFile("raport.pdf", 150000, dir, 1, 41, 0);
        ds.AddChFile("raport.pdf", 150000, dir, 1, 42, 1);
        Console.WriteLine("katalog: " + ds.MountPath(dir));
        for (int i = 0; i < ds.chunki.ChunksSize; i++)
            Console.WriteLine("chunk " + ds.chunki.Chunk[i] + " pliku " + ds.NazwaPliku[ds.chunki.Plik[i]]
                + ": konto " + ds.chunki.Konto[i] + ", mail " + ds.chunki.MailNumber[i]);
        // The program needs a first command-line argument: the file written here and read back
        // below.
        ds.Save(args[0]);
        DirectoryStorage wczytany = new DirectoryStorage(256);
        wczytany.Load(args[0]);
        Console.WriteLine("wczytano wpisow: " + wczytany.DirectorySize);
    }
}
