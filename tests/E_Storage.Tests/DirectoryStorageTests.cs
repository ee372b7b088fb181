/*
 * xUnit tests for DirectoryStorage, each on a fresh instance, checked through its public parallel
 * arrays and chunk store. Slot 0 acts as the root: it mounts to "", new entries start at index 1,
 * and DirectorySize counts slot 0 too. Searches and AddDirRet use 0 both for the root and for "not
 * found" or "not added".
 */
using System;
using System.Linq;
using System.IO;
using E_Storage;
using Xunit;

public class DirectoryStorageTests{

    [Fact]
    public void AddDir_ByNameByIndexAndRet_NoSecondOfOneName(){
        DirectoryStorage ds = new DirectoryStorage(10);
        ds.AddDir("a", "", 1);
        ds.AddDir("b", "a", 1);
        ds.AddDir("b", "", 1);
        // Slot 0 counts in DirectorySize, so a at 1 and b under a at 2 give 3; the third call,
        // with parent name "", adds nothing.
        Assert.Equal(3, ds.DirectorySize);
        Assert.Equal(1, ds.Skojarzenie[2]);
        ds.AddDir("b", 0, 1);
        // A repeated name under the same parent is not added again, so only the first of these two
        // calls creates entry 3.
        ds.AddDir("b", 0, 1);
        Assert.Equal(4, ds.DirectorySize);
        Assert.Equal(atr.katalog, ds.AtrPlk[3]);
        Assert.Equal(3, ds.AddDirRet("b", 0, 1));
        Assert.Equal(4, ds.AddDirRet("c", 3, 2));
        Assert.Equal(2, ds.Konto[4]);
    }

    [Fact]
    public void CreateFromPath_ReusesExistingAndSkipsEmpty(){
        DirectoryStorage ds = new DirectoryStorage(10);
        // Both / and \ split the path, so a, b and c land at 1, 2 and 3.
        int c = ds.CreateFromPath("a/b\\c", 1);
        Assert.Equal(3, c);
        // Leading, doubled and trailing separators are skipped and a and b are reused, so only d
        // is new, at 4 under b.
        Assert.Equal(4, ds.CreateFromPath("/a//b\\d/", 1));
        Assert.Equal(5, ds.DirectorySize);
        Assert.Equal(2, ds.Skojarzenie[4]);
    }

    [Fact]
    public void MountPath_GivesPathAndRootEmpty(){
        DirectoryStorage ds = new DirectoryStorage(10);
        Assert.Equal("a/b/c", ds.MountPath(ds.CreateFromPath("a/b/c", 1)));
        Assert.Equal("", ds.MountPath(0));
    }

    [Fact]
    public void AddChFile_RecordsChunksOnOneEntry_NotOnDirectory(){
        DirectoryStorage ds = new DirectoryStorage(10);
        int dir = ds.AddDirRet("f", 0, 1);
        ds.AddChFile("f", 300, dir, 1, 7, 0);
        ds.AddChFile("f", 300, dir, 1, 8, 1);
        ds.AddChFile("g", 50, 0, 2, 9, 0);
        // Entry 1 is directory f at the root; a file f there gets its own entry 4 and leaves the
        // directory untouched.
        ds.AddChFile("f", 20, 0, 2, 10, 0);
        Assert.Equal(5, ds.DirectorySize);
        // The second chunk of f under dir reuses entry 2, which keeps size 300 and mail 7 from the
        // first call.
        Assert.Equal(atr.plikNiepelny, ds.AtrPlk[2]);
        Assert.Equal(300, ds.Dlugosc[2]);
        Assert.Equal(7, ds.MailNumber[2]);
        Assert.Equal(atr.katalog, ds.AtrPlk[1]);
        Assert.Equal(atr.plikNiepelny, ds.AtrPlk[4]);
        Assert.Equal(4, ds.chunki.ChunksSize);
        Assert.Equal(new[] { 2, 2, 3, 4 }, ds.chunki.Plik.Take(4));
        Assert.Equal(new[] { 1, 1, 2, 2 }, ds.chunki.Konto.Take(4));
        Assert.Equal(new[] { 7, 8, 9, 10 }, ds.chunki.MailNumber.Take(4));
        Assert.Equal(new[] { 0, 1, 0, 0 }, ds.chunki.Chunk.Take(4));
    }

    [Fact]
    public void SearchDir_AndSearchInDir_GiveIndexOrZero(){
        DirectoryStorage ds = new DirectoryStorage(10);
        ds.CreateFromPath("a/b", 1);
        int b2 = ds.AddDirRet("b", 0, 1);
        // SearchDir returns the lowest index with that name anywhere, while SearchInDir matches
        // only children of the given parent.
        Assert.Equal(2, ds.SearchDir("b"));
        Assert.Equal(b2, ds.SearchInDir("b", 0));
        Assert.Equal(0, ds.SearchInDir("b", 2));
        Assert.Equal(0, ds.SearchDir("x"));
    }

    [Fact]
    public void Remove_ClearsEntry_AndSlotIsTakenBeforeCountGrows(){
        DirectoryStorage ds = new DirectoryStorage(10);
        ds.CreateFromPath("a/b/c", 3);
        ds.Remove(2);
        Assert.Equal(atr.skasowany, ds.AtrPlk[2]);
        Assert.Equal("", ds.NazwaPliku[2]);
        Assert.Equal(0, ds.Konto[2]);
        Assert.Equal(0, ds.Skojarzenie[2]);
        // The cleared slot 2 is reused for the new file instead of growing the table.
        ds.AddChFile("p", 5, 1, 3, 4, 0);
        Assert.Equal(atr.plikNiepelny, ds.AtrPlk[2]);
        Assert.Equal(2, ds.chunki.Plik[0]);
        ds.Remove(2);
        ds.AddDir("d", 1, 3);
        Assert.Equal("d", ds.NazwaPliku[2]);
        Assert.Equal(atr.katalog, ds.AtrPlk[2]);
        ds.Remove(2);
        Assert.Equal(2, ds.AddDirRet("e", 1, 3));
        Assert.Equal(4, ds.DirectorySize);
    }

    [Fact]
    public void FullStorage_AddsNothing(){
        DirectoryStorage ds = new DirectoryStorage(2);
        Assert.Equal(1, ds.AddDirRet("a", 0, 1));
        ds.AddDir("b", "", 1);
        ds.AddDir("c", 0, 1);
        ds.AddChFile("p", 5, 0, 1, 1, 0);
        // Capacity 2 is the root plus a, so every later add is ignored: AddDirRet returns 0 and no
        // chunk is recorded without a file entry.
        Assert.Equal(0, ds.AddDirRet("d", 0, 1));
        Assert.Equal(2, ds.DirectorySize);
        Assert.Equal(0, ds.chunki.ChunksSize);
        DirectoryStorage pliki = new DirectoryStorage(2);
        // These are 2049 calls on one file entry; the chunk store stops at 2048 regardless of the
        // directory capacity of 2.
        for (int i = 0; i <= 2048; i++)
            pliki.AddChFile("p", 5, 0, 1, i, i);
        Assert.Equal(2048, pliki.chunki.ChunksSize);
    }

    [Fact]
    public void DeletewithAccount_RemovesOnlyThatAccountsFilesAndChunks(){
        DirectoryStorage ds = new DirectoryStorage(10);
        int dir = ds.AddDirRet("d", 0, 1);
        ds.AddChFile("f", 300, dir, 1, 7, 0);
        ds.AddChFile("f", 300, dir, 1, 8, 1);
        ds.AddChFile("g", 50, dir, 2, 9, 0);
        Assert.Equal(3, ds.chunki.ChunksSize);
        ds.DeletewithAccount(1);
        // Directory d of account 1 stays; only that account's file entry and chunks go, and the
        // account 2 chunk moves down to index 0.
        Assert.Equal(atr.katalog, ds.AtrPlk[1]);
        Assert.Equal(atr.skasowany, ds.AtrPlk[2]);
        Assert.Equal(atr.plikNiepelny, ds.AtrPlk[3]);
        Assert.Equal(1, ds.chunki.ChunksSize);
        Assert.Equal(3, ds.chunki.Plik[0]);
        Assert.Equal(2, ds.chunki.Konto[0]);
        Assert.Equal(9, ds.chunki.MailNumber[0]);
    }

    /// <summary>
    /// Compares the first DirectorySize values of each entry array; chunk records are not compared.
    /// </summary>
    static void AssertSame(DirectoryStorage a, DirectoryStorage b){
        Assert.Equal(a.DirectorySize, b.DirectorySize);
        int n = a.DirectorySize;
        Assert.Equal(a.NazwaPliku.Take(n), b.NazwaPliku.Take(n));
        Assert.Equal(a.Skojarzenie.Take(n), b.Skojarzenie.Take(n));
        Assert.Equal(a.Konto.Take(n), b.Konto.Take(n));
        Assert.Equal(a.Dlugosc.Take(n), b.Dlugosc.Take(n));
        Assert.Equal(a.AtrPlk.Take(n), b.AtrPlk.Take(n));
        Assert.Equal(a.MailNumber.Take(n), b.MailNumber.Take(n));
    }

    [Fact]
    public void SaveLoad_GivesSameEntries_AndGrows(){
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
        try
        {
            DirectoryStorage ds = new DirectoryStorage(10);
            int dir = ds.CreateFromPath("a/b", 1);
            ds.AddChFile("f", 300, dir, 2, 7, 0);
            ds.Save(file);
            DirectoryStorage loaded = new DirectoryStorage(10);
            loaded.Load(file);
            AssertSame(ds, loaded);
            DirectoryStorage small = new DirectoryStorage(2);
            // Loading four entries into capacity 2 still gives the same entries, and the next add
            // lands at 5, so the load makes room beyond 2.
            small.Load(file);
            AssertSame(ds, small);
            small.AddDir("c", 0, 1);
            Assert.Equal(5, small.DirectorySize);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void Load_MissingFile_ChangesNothing(){
        DirectoryStorage ds = new DirectoryStorage(10);
        ds.CreateFromPath("a", 1);
        // Loading a file that does not exist leaves the existing entries in place.
        ds.Load(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin"));
        Assert.Equal(2, ds.DirectorySize);
        Assert.Equal("a", ds.NazwaPliku[1]);
    }
}
