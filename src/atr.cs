namespace E_Storage{
    /// <summary>
    /// Atrybut wpisu w DirectoryStorage, brak to pusty wpis
    /// </summary>
    public enum atr{
        /// <summary>
        /// As the first member, zeroed arrays read as empty entries.
        /// </summary>
        brak,
        katalog,
        plik,
        plikNiepelny,
        skasowany
    }
}
