// Stand-in for the maker's TS.Service.ManagerEncaps.BookManager (not published): keeps each device's books (name and
// bytes) in memory; import reads a local file, export writes one.
using System;
using System.Collections.Generic;
using System.IO;
using TS.Foundation.Data.Book;
using TS.Foundation.Message.Book;

namespace TS.Service.ManagerEncaps
{
    public class BookManager
    {
        private readonly Dictionary<string, Dictionary<string, byte[]>> _devices = new Dictionary<string, Dictionary<string, byte[]>>();

        public Action<BookProgressMessage> ActionBookProgress { get; set; }

        public event Action<BookQueryMessage> ActionBookQuery;

        /// <summary>Each call handles one book at once, so there is nothing to cancel.</summary>
        public void CancelOperation()
        {
        }

        public int GetBookInfo(string deviceId)
        {
            foreach (KeyValuePair<string, byte[]> book in DeviceStore.Of(_devices, deviceId))
            {
                ActionBookQuery?.Invoke(new BookQueryMessage { BookInfo = new BookInfoWrapper { Name = book.Key, Size = book.Value.Length } });
            }
            return 0;
        }

        public int GetBookSize(string deviceId, ref BookInfoWrapper book)
        {
            if (!DeviceStore.Of(_devices, deviceId).TryGetValue(book.Name, out byte[] data))
            {
                return 100000;
            }
            book.Size = data.Length;
            return 0;
        }

        public int ImportBook(string deviceId, string bookPath)
        {
            DeviceStore.Of(_devices, deviceId)[Path.GetFileName(bookPath)] = File.ReadAllBytes(bookPath);
            ActionBookProgress?.Invoke(new BookProgressMessage { Current = 1, Total = 1 });
            return 0;
        }

        /// <summary>Writes the book to localPath, or into it under the book's name when localPath is a folder.</summary>
        public int ExportBook(string deviceId, ref BookInfoWrapper book, string localPath)
        {
            if (!DeviceStore.Of(_devices, deviceId).TryGetValue(book.Name, out byte[] data))
            {
                return 100000;
            }
            File.WriteAllBytes(Directory.Exists(localPath) ? Path.Combine(localPath, book.Name) : localPath, data);
            ActionBookProgress?.Invoke(new BookProgressMessage { Current = 1, Total = 1 });
            return 0;
        }

        public int DeleteBook(string deviceId, ref BookInfoWrapper book)
        {
            return DeviceStore.Of(_devices, deviceId).Remove(book.Name) ? 0 : 100000;
        }
    }
}
