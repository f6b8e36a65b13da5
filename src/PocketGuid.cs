using System;

namespace BarcodeReader
{
    /// <summary>
    /// Новый Guid (ключ сеанса выгрузки)
    /// </summary>
    static class PocketGuid
    {
        public static Guid NewGuid()
        {
            return Guid.NewGuid();
        }
    }
}
