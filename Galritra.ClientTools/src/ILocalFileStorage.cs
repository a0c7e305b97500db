/*
 * Declares storage of items keyed by Guid, with separate lookups for items and metadata.
 */
using System;

namespace Galritra.ClientTools
{
    public interface ILocalFileStorage
    {
        void DeleteItem(Guid key);
        bool Exists(Guid key);
        StorageItem GetItem(Guid key);
        StorageItemMetadata GetMetadata(Guid key);
        void SaveItem(StorageItem item);
    }
}
