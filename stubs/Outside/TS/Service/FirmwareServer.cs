// Stand-in for the maker's firmware server (not published): answers from its own table of
// releases, one per product type; the host fills the table.
using System.Collections.Generic;

namespace TS.Service
{
    public class FirmwareServer
    {
        private readonly Dictionary<string, FirmwareRelease> _Releases = new Dictionary<string, FirmwareRelease>();

        public void Publish(string productType, FirmwareRelease release)
        {
            lock (_Releases)
            {
                _Releases[productType] = release;
            }
        }

        /// <summary>
        /// The release for the product type, or null when the server has none.
        /// </summary>
        public FirmwareRelease Find(string productType)
        {
            lock (_Releases)
            {
                FirmwareRelease release;
                return productType != null && _Releases.TryGetValue(productType, out release) ? release : null;
            }
        }
    }
}
