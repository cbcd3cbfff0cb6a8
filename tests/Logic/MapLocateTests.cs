/*
 * Map region lookup, run first against a RegionServer on this machine and then with no server
 * address, so that only the local cache in a fresh temp folder can answer. Points inside both
 * saved boxes resolve to the state's id. Points outside every box come back as unknown, and the
 * results build a tree of country and state. The second test holds a load open on a bare TCP
 * listener to show that StopLoad waits for that load, not for an earlier one that already ended.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CbsRegionServer;
using iCareFone.Logic.MapLocate.Base;
using iCareFone.Logic.MapLocate.Excuter;
using Xunit;
using MapLocator = iCareFone.Logic.MapLocate.MapLocate;

namespace Tests.Logic
{
    public class MapLocateTests
    {
        [Fact]
        public void LoadLocations_FindsRegionsOnTheServerThenInTheLocalCache()
        {
            // A fresh cache folder, so that the cache can hold only what this test's first lookup
            // stores.
            MapNativeCacheExcuter.CacheFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var country = new MapLocationInfo { Id = 1, PlaceType = 1, ParentId = 0, Text = "USA", Bbox = new List<float> { -125, 24, -66, 50 } };
            // The state's box lies inside the country's and it is marked Final. The point (-73.96,
            // 40.78) falls in both boxes and must resolve to the state's id, 2.
            var state = new MapLocationInfo { Id = 2, PlaceType = 2, ParentId = 1, Text = "New York", Bbox = new List<float> { -80, 40, -71, 46 }, Final = 1 };
            var point = new PointF(-73.96f, 40.78f);
            MapLoadResult result;
            using (var server = new RegionServer())
            {
                MapcbsCacheExcuter.ServerAddress = server.Address;
                Assert.Equal(MapOperateStatus.Success, MapcbsCacheExcuter.Instance.SaveData(MapLanguageType.en, new List<MapLocationInfo> { country, state }));

                // Longitude 200 is outside every box, so that point must come back in
                // UnknownPoints.
                result = MapLocator.Instance.LoadLocations(MapLanguageType.en, new List<PointF> { point, new PointF(200, 0) });
                Assert.Equal(2, result.DictPointLocationIds[point]);
                Assert.Equal(new[] { new PointF(200, 0) }, result.UnknownPoints);
            }

            // With no server address, the second lookup can be answered only from the cache the
            // first one filled.
            MapcbsCacheExcuter.ServerAddress = string.Empty;
            result = MapLocator.Instance.LoadLocations(MapLanguageType.en, new List<PointF> { point });
            Assert.Equal(2, result.DictPointLocationIds[point]);
            Assert.Empty(result.NotOperatePoints);

            // The country is the single root child, with New York as its single child.
            MapLocator.MapTreeNode usa = Assert.Single(MapLocator.Instance.ConstructTree(result.DictLocations).Childrens);
            Assert.Equal("New York", Assert.Single(usa.Childrens).Text);
            Assert.Equal(1, usa.ChildrenCount);
        }

        [Fact]
        public void StopLoad_WaitsForTheRunningLoadAfterAnEarlierLoadEnded()
        {
            var points = new List<PointF> { new PointF(-73.96f, 40.78f) };
            MapcbsCacheExcuter.ServerAddress = string.Empty;
            // This load has no server to call, so it ends before the next one starts.
            MapcbsCacheExcuter.Instance.LoadData(MapLanguageType.en, points);

            // Port 0 lets the system pick a free port, which goes into the server address.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            MapcbsCacheExcuter.ServerAddress = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            Task.Run(() => MapcbsCacheExcuter.Instance.LoadData(MapLanguageType.en, points));
            // AcceptTcpClient blocks until the load connects, so the load is running when StopLoad
            // is called.
            using (TcpClient client = listener.AcceptTcpClient())
            {
                listener.Stop();
                // The server hangs up a moment later, which ends the load.
                Task.Delay(300).ContinueWith(t => client.Close());
                Assert.True(MapcbsCacheExcuter.Instance.StopLoad(10000));
            }
            // Resets the static address so that later tests do not try the closed listener.
            MapcbsCacheExcuter.ServerAddress = string.Empty;
        }
    }
}
