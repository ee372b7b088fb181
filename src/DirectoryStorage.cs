/*
 * Keeps a virtual directory tree of directories and files in parallel arrays indexed by entry
 * number. Each entry holds a name, its parent's index, an account, a length, an atr status and a
 * mail number. Entry 0 is the root, which the constructor creates, and parent chains end there.
 * Directories are added by name and parent index or built from a path. AddChFile registers files
 * one chunk at a time, passing each chunk with the file's index to the ChunkStorage in chunki.
 * Removed entries are only marked deleted and their slots reused, and Save and Load use one fixed
 * binary record layout.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace E_Storage{
    /// <summary>
    /// Działa podobnie do ChunkStorage ale w tym przypadku mamy do czynienia z wirtualnym systemem plików
    /// </summary>
    public class DirectoryStorage{

		/// <summary>
		/// Created with 2048. AddChFile passes entry indexes into it, and DeletewithAccount clears
		/// an account there too.
		/// </summary>
		public ChunkStorage chunki;

		/// <summary>
		/// Number of slots in use, deleted ones included, since Remove never lowers it. New entries
		/// are appended at this index.
		/// </summary>
		private	int DirSize;
		/// <summary>
		/// Capacity of the arrays. Adding stops silently once DirSize reaches it, and only Load
		/// raises it.
		/// </summary>
		private	int MaxDir;
		public string[] NazwaPliku;
        public int[] Konto;
        public int[] Dlugosc;
        /// <summary>
        /// Index of the parent entry, where 0 means the root. The root is its own parent.
        /// </summary>
        public int[] Skojarzenie;
        public	int[] PartNum;
        /// <summary>
        /// Slots never filled stay atr.brak, and atr.skasowany marks a slot free for reuse.
        /// </summary>
        public atr[] AtrPlk;
        public int[] ChunksNumber;
        public int[] MailNumber;
        public int CurrentDir;

        /// <summary>
        /// All arrays get MaxSize slots. The last call creates the root at index 0: with no entries
        /// yet, SearchDir("") returns 0, so the root's parent is itself.
        /// </summary>
        public DirectoryStorage(int MaxSize){
            chunki = new ChunkStorage(2048);
            NazwaPliku = new string[MaxSize];
            Skojarzenie = new int[MaxSize];
            Konto = new int[MaxSize];
            Dlugosc = new int[MaxSize];
            PartNum = new int[MaxSize];
            AtrPlk = new atr[MaxSize];
            ChunksNumber = new int[MaxSize];
            MailNumber = new int[MaxSize];
            DirSize = 0;
            MaxDir = MaxSize;
            for (int i = 0; i < MaxDir; i++){
                AtrPlk[i] = atr.brak;
                Konto[i] = 0;
                PartNum[i] = 0;
                ChunksNumber[i] = 0;
                MailNumber[i] = 0;
            }
            AddDir("", "", 0);
        }

        /// <summary>
        /// Counts deleted slots too, so it is the number of used indexes, not of live entries.
        /// </summary>
        public int DirectorySize{
            get { return this.DirSize; }
        }

        public void AddDir(string name, string dir, int _konto){
            // The duplicate check ignores the parent, so a name already used by any directory
            // anywhere is not added again. This overload also never reuses deleted slots.
            if (DirSize > 0)
            {
                for (int i = 0; i < DirSize; i++)
                {
                    if (NazwaPliku[i] == name && AtrPlk[i] == atr.katalog)
                        return;
                }
            }
            if (DirSize < MaxDir)
            {
                // SearchDir returns the first entry of any kind with that name, or 0 when there is
                // none. An unknown parent name therefore puts the directory under the root.
                int _dir = SearchDir(dir);
                NazwaPliku[DirSize] = name;
                Skojarzenie[DirSize] = _dir;
                Konto[DirSize] = _konto;
                Dlugosc[DirSize] = 0;
                PartNum[DirSize] = 0;
                AtrPlk[DirSize] = atr.katalog;
                ChunksNumber[DirSize] = 0;
                MailNumber[DirSize] = 0;
                DirSize++;
            }
        }

        public void AddDir(string name, int dir, int _konto)
        {
            if (DirSize > 0)
            {
                for (int i = 0; i < DirSize; i++)
                {
                    if (NazwaPliku[i] == name && Skojarzenie[i] == dir && AtrPlk[i] == atr.katalog)
                        return;
                }
                // Reuses the first deleted slot before growing the table, so DirSize rises only
                // when no freed slot exists.
                for (int i = 0; i < DirSize; i++)
                {
                    if (AtrPlk[i] == atr.skasowany)
                    {
                        NazwaPliku[i] = name;
                        Skojarzenie[i] = dir;
                        Konto[i] = _konto;
                        Dlugosc[i] = 0;
                        PartNum[i] = 0;
                        AtrPlk[i] = atr.katalog;
                        ChunksNumber[i] = 0;
                        MailNumber[i] = 0;
                        return;
                    }
                }
            }
            if (DirSize < MaxDir)
            {
                NazwaPliku[DirSize] = name;
                Skojarzenie[DirSize] = dir;
                Konto[DirSize] = _konto;
                Dlugosc[DirSize] = 0;
                PartNum[DirSize] = 0;
                AtrPlk[DirSize] = atr.katalog;
                ChunksNumber[DirSize] = 0;
                MailNumber[DirSize] = 0;
                DirSize++;
            }
        }

        /// <summary>
        /// Works like the index-based AddDir, but returns the index of the existing directory, the
        /// reused slot or the new entry.
        /// </summary>
        public int AddDirRet(string name, int dir, int _konto){
            if (DirSize > 0)
            {
                for (int i = 0; i < DirSize; i++)
                {
                    if (NazwaPliku[i] == name && Skojarzenie[i] == dir && AtrPlk[i] == atr.katalog)
                        return i;
                }
                for (int i = 0; i < DirSize; i++)
                {
                    if (AtrPlk[i] == atr.skasowany)
                    {
                        NazwaPliku[i] = name;
                        Skojarzenie[i] = dir;
                        Konto[i] = _konto;
                        Dlugosc[i] = 0;
                        PartNum[i] = 0;
                        AtrPlk[i] = atr.katalog;
                        ChunksNumber[i] = 0;
                        MailNumber[i] = 0;
                        return i;
                    }
                }
            }
            if (DirSize < MaxDir)
            {
                NazwaPliku[DirSize] = name;
                Skojarzenie[DirSize] = dir;
                Konto[DirSize] = _konto;
                Dlugosc[DirSize] = 0;
                PartNum[DirSize] = 0;
                AtrPlk[DirSize] = atr.katalog;
                ChunksNumber[DirSize] = 0;
                MailNumber[DirSize] = 0;
                int j = DirSize;
                DirSize++;
                return j;
            }
            // When the table is full the result is 0, the root index, so CreateFromPath continues
            // under the root.
            return 0;
        }

        /// <summary>
        /// Walks parent links up to the root, prepending each name. Example: with 1 "a" under 0 and
        /// 2 "b" under 1, MountPath(2) builds "b", then "a/b", then stops at 0. The root, or a
        /// chain longer than 256 steps, gives "".
        /// </summary>
        public string MountPath(int lastDir){
            string path = "";
            int i = lastDir;
            if (lastDir > 0)
            {
                for (int j = 0; j < 256; j++)
                {
                    if (i == 0)
                        return path;
                    if (path != "")
                        path = "/" + path;
                    path = NazwaPliku[i] + path;
                    i = Skojarzenie[i];
                }
            }
            return "";
        }

        /// <summary>
        /// Creates missing directories along the path and returns the index of the last one.
        /// Backslashes count as slashes and empty segments are skipped, so "a\\b/" yields a under
        /// the root and b under a. An empty path returns 0.
        /// </summary>
        public int CreateFromPath(string path, int numkont)
        {
            int dir = 0;
            string ścieżka = path.Replace("\\", "/");
            string[] fullpath = ścieżka.Split('/');
            foreach (string str in fullpath)
            {
                if (str != "" && str != "/")
                {
                    dir = AddDirRet(str, dir, numkont);
                }
            }
            return dir;
        }

		/// <summary>
		/// A file of this name already in dir, whether complete or incomplete, only gets the chunk
		/// added for its index. Otherwise a new atr.plikNiepelny entry takes length and mailnum
		/// from this call and then receives the chunk.
		/// </summary>
		public void AddChFile(string name, int length, int dir, int konto, int mailnum, int chunk){
            if (DirSize > 0)
            {
                for (int i = 0; i < DirSize; i++)
                {
                    // A directory of the same name in dir fails the status check, so a separate
                    // file entry is created beside it.
                    if (NazwaPliku[i] == name && Skojarzenie[i] == dir)
                    {
                        if (AtrPlk[i] == atr.plik || AtrPlk[i] == atr.plikNiepelny)
                        {
                            chunki.Add(i, konto, mailnum, chunk);
                            return;
                        }
                    }
                }
                for (int i = 0; i < DirSize; i++)
                {
                    if (AtrPlk[i] == atr.skasowany)
                    {
                        NazwaPliku[i] = name;
                        Skojarzenie[i] = dir;
                        Konto[i] = konto;
                        Dlugosc[i] = length;
                        PartNum[i] = 0;
                        AtrPlk[i] = atr.plikNiepelny;
                        ChunksNumber[i] = 0;
                        MailNumber[i] = mailnum;
                        chunki.Add(i, konto, mailnum, chunk);
                        return;
                    }

                }
            }
            // When the table is full, neither the entry nor the chunk is recorded.
            if (DirSize < MaxDir)
            {
                NazwaPliku[DirSize] = name;
                Skojarzenie[DirSize] = dir;
                Konto[DirSize] = konto;
                Dlugosc[DirSize] = length;
                PartNum[DirSize] = 0;
                AtrPlk[DirSize] = atr.plikNiepelny;
                ChunksNumber[DirSize] = 0;
                MailNumber[DirSize] = mailnum;
                chunki.Add(DirSize, konto, mailnum, chunk);
                DirSize++;
            }
		}
		/// <summary>
		/// Matches by name alone, with any status and any parent. A miss returns 0, which looks the
		/// same as a match on the root.
		/// </summary>
		public int SearchDir(string DirName)       {
			for (int i= 0;  i < DirSize; i++) {
                if (NazwaPliku[i] == DirName)
                    return i;
			}
			return 0;
		}
		
        /// <summary>
        /// Like SearchDir but limited to children of skojarz, and a miss also returns 0.
        /// </summary>
        public int SearchInDir(string DirName, int skojarz){
            for (int i = 0; i < DirSize; i++)
            {
                if (NazwaPliku[i] == DirName && Skojarzenie[i] == skojarz)
                    return i;
            }
            return 0;
        }
        /// <summary>
        /// Reads an Int32 count, then for each entry a length-prefixed UTF-16 name and seven Int32
        /// values, in Save's order. A missing file or a count of 0 or less leaves the table
        /// unchanged.
        /// </summary>
        public void Load(string fileName)
        {
            if (File.Exists(fileName))
            {
                Stream plik = File.Open(fileName, FileMode.Open);
                BinaryReader reader = new BinaryReader(plik, new UnicodeEncoding());
                int v = reader.ReadInt32();
                if (v > 0)
                {
                    DirSize = v;
                    // Too many entries replace all arrays with count + 255 slots; 1000 entries
                    // give MaxDir 1255.
                    if (DirSize > MaxDir)
                    {
                        MaxDir = DirSize + 255;
                        NazwaPliku = new string[MaxDir];
                        Skojarzenie = new int[MaxDir];
                        Konto = new int[MaxDir];
                        Dlugosc = new int[MaxDir];
                        PartNum = new int[MaxDir];
                        AtrPlk = new atr[MaxDir];
                        ChunksNumber = new int[MaxDir];
                        MailNumber = new int[MaxDir];
                    }
                    for (int q = 0; q < v; q++)
                    {
                        NazwaPliku[q] = reader.ReadString();
                        Skojarzenie[q] = reader.ReadInt32();
                        Konto[q] = reader.ReadInt32();
                        Dlugosc[q] = reader.ReadInt32();
                        PartNum[q] = reader.ReadInt32();
                        AtrPlk[q] = (atr)reader.ReadInt32();
                        ChunksNumber[q] = reader.ReadInt32();
                        MailNumber[q] = reader.ReadInt32();
                    }
                }
                plik.Close();
            }
        }

        /// <summary>
        /// Removes every non-directory entry of the account, keeping directories, then clears the
        /// account from chunki.
        /// </summary>
        public void DeletewithAccount(int konto){
            if (DirSize > 0)
            {
                for (int i = 0; i < DirSize; i++)
                {
                    if (Konto[i] == konto && AtrPlk[i]!=atr.katalog)
                    {
                        this.Remove(i);
                    }
                }
            }
            chunki.DelAccount(konto);
        }

        /// <summary>
        /// Blanks the slot without shrinking DirSize, so other indexes stay valid and the adding
        /// methods can reuse the slot.
        /// </summary>
        public void Remove(int numplk){
            if (DirSize >= numplk && DirSize > 0)
            {
                this.AtrPlk[numplk] = atr.skasowany;
                this.NazwaPliku[numplk] = "";
                this.Skojarzenie[numplk] = 0;
                this.Konto[numplk] = 0;
                this.Dlugosc[numplk] = 0;
                this.PartNum[numplk] = 0;
                this.ChunksNumber[numplk] = 0;
                this.MailNumber[numplk] = 0;
            }
        }
		
		
		/// <summary>
		/// Overwrites or creates the file, then writes DirSize and every entry, deleted ones
		/// included, in Load's layout. chunki is not written here.
		/// </summary>
		public void Save(string fileName)       {
            Stream plik;
            if (File.Exists(fileName))
            {
                plik = File.Open(fileName, FileMode.Truncate);
            }
            else
            {
                plik = File.Open(fileName, FileMode.CreateNew);
            }
            BinaryWriter writer = new BinaryWriter(plik, new UnicodeEncoding());
            writer.Write(this.DirSize);


            for (int q = 0; q < this.DirSize; q++)
            {
                writer.Write(this.NazwaPliku[q]);
                writer.Write(this.Skojarzenie[q]);
                writer.Write(this.Konto[q]);
                writer.Write(this.Dlugosc[q]);
                writer.Write(this.PartNum[q]);
                writer.Write((int)this.AtrPlk[q]);
                writer.Write(this.ChunksNumber[q]);
                writer.Write(this.MailNumber[q]);
            }
            plik.Close();
		}
		
		
	}

}
