/*
 * Holds chunk records in four parallel arrays indexed together and filled from 0 up to ChunksSize.
 * Add appends at the end until the capacity given to the constructor is reached. DelAccount drops
 * one account's records and compacts the rest, keeping their order.
 */
namespace E_Storage{
    /// <summary>
    /// Przechowuje chunki plikow: ktory wpis DirectoryStorage, w ktorym mailu ktorego konta
    /// </summary>
    public class ChunkStorage{

        private int ChSize;
        private int MaxCh;
        public int[] Plik;
        public int[] Konto;
        public int[] MailNumber;
        public int[] Chunk;

        public ChunkStorage(int MaxSize){
            Plik = new int[MaxSize];
            Konto = new int[MaxSize];
            MailNumber = new int[MaxSize];
            Chunk = new int[MaxSize];
            ChSize = 0;
            MaxCh = MaxSize;
        }

        public int ChunksSize{
            get { return this.ChSize; }
        }

        public void Add(int plik, int konto, int mailnum, int chunk){
            // Once MaxSize records are stored, further records are dropped without any signal.
            if (ChSize < MaxCh)
            {
                Plik[ChSize] = plik;
                Konto[ChSize] = konto;
                MailNumber[ChSize] = mailnum;
                Chunk[ChSize] = chunk;
                ChSize++;
            }
        }

        public void DelAccount(int konto){
            // j is the write position. For example, accounts [1,2,1,3] with konto 1 become [2,3]
            // and ChSize 2; slots from j on keep stale values.
            int j = 0;
            for (int i = 0; i < ChSize; i++)
            {
                if (Konto[i] != konto)
                {
                    Plik[j] = Plik[i];
                    Konto[j] = Konto[i];
                    MailNumber[j] = MailNumber[i];
                    Chunk[j] = Chunk[i];
                    j++;
                }
            }
            ChSize = j;
        }
    }
}
