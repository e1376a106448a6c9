using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GARDEREL.Utility.Customisation;
using UnityEngine;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// A1: ContentManager downloads the manifest's assets of its client and version, then opens scene 1 or calls back.
    /// </summary>
    public class ContentTests : AppTest
    {
        [Fact]
        public void LoadScreenDownloadsTheContentThenOpensScene1()
        {
            // Without a callback the full start-up runs, so reaching ScreenManager means scene 1
            // was opened after the download.
            StartApp();
            Assert.True(ScreenManager.instance != null);
            // The manifest's folder is kept under persistent data: the puzzle json sits at the
            // root, and the logo sits under images.
            Assert.True(File.Exists(Path.Combine(dataFolder, "puzzleData_gfheu.json")));
            Assert.True(File.Exists(Path.Combine(dataFolder, "images", "logo.png")));
            // Single fails unless exactly one bundle loaded, and the bundle takes its name from
            // the last URL segment, so it matches the asset name.
            Assert.Equal("lookbundle", ContentManager.instance.assetBundles.Single().name);
            var look = (ImagesWithKeysScriptableObject)Resources.Load("ImagesWithKeys");
            Assert.Equal("Look", look.CurrentGroup);
            Assert.Equal("Look", look.GroupImagesWithKeys.Single().GroupName);
            Assert.True(ContentManager.instance.GetImage("lookLogo") != null);
        }

        [Fact]
        public void WithACallbackOnlyTheClientsAssetsLoadAndNoSceneOpens()
        {
            // SceneBuilder is swapped for a recorder, so any scene the content load opens shows up
            // in the list.
            var scenes = new List<int>();
            StubEngine.SceneBuilder = scenes.Add;
            // A result of 1 means the callback came exactly once; the DEMO client gets the logo
            // but not the puzzle json.
            Assert.Equal(1, Load(server.Url + "/", "DEMO"));
            Assert.Empty(scenes);
            Assert.True(File.Exists(Path.Combine(dataFolder, "images", "logo.png")));
            Assert.False(File.Exists(Path.Combine(dataFolder, "puzzleData_gfheu.json")));
        }

        [Fact]
        public void ACacheOfTodayAndThisVersionDownloadsNothing()
        {
            // A record of today for version 1.0 with an empty asset list.
            Cache(DateTime.Now.ToString("yyyy-MM-dd"), "[]");
            Assert.Equal(1, Load(server.Url + "/", "GARDEREL"));
            // Only the cache file remains in the folder, so nothing was downloaded.
            Assert.Equal(new[] { "cachedData.json" }, Directory.GetFileSystemEntries(dataFolder).Select(Path.GetFileName));
        }

        [Fact]
        public void AnOlderCacheDownloadsOnlyTheChangedAsset()
        {
            // The puzzle json is at version 0 in the cache, and the other two assets are at
            // version 1.
            Cache("2000-01-01", "[{\"name\":\"puzzleData_gfheu\",\"type\":\"json\",\"folder\":\"\",\"version\":0},"
                + "{\"name\":\"logo\",\"type\":\"png\",\"folder\":\"images/\",\"version\":1},"
                + "{\"name\":\"lookbundle\",\"type\":\"assetbundle\",\"folder\":\"bundles/\",\"version\":1}]");
            Assert.Equal(1, Load(server.Url + "/", "GARDEREL"));
            Assert.True(File.Exists(Path.Combine(dataFolder, "puzzleData_gfheu.json")));
            // Only the asset whose cached version differs is fetched: no images folder and no
            // bundle.
            Assert.False(Directory.Exists(Path.Combine(dataFolder, "images")));
            Assert.Empty(ContentManager.instance.assetBundles);

            // with every asset up to date nothing is downloaded, and the load is done all the same
            Cache("2000-01-01", "[{\"name\":\"puzzleData_gfheu\",\"version\":1},{\"name\":\"logo\",\"version\":1},{\"name\":\"lookbundle\",\"version\":1}]");
            Assert.Equal(1, Load(server.Url + "/", "GARDEREL"));
        }

        [Fact]
        public void AFailedBundleStillCountsAJsonLandsInItsFolderAndAnUnknownVersionLoadsNothing()
        {
            // The site folder plays the server and the app folder plays persistent data, both
            // inside dataFolder so Dispose removes them.
            string site = Path.Combine(dataFolder, "site"), app = Path.Combine(dataFolder, "app");
            Directory.CreateDirectory(Path.Combine(site, "data"));
            File.WriteAllText(Path.Combine(site, "data", "p.json"), "{}");
            File.WriteAllText(Path.Combine(site, "assetbundledata.json"), "{\"clients\":[{\"clientName\":\"X\",\"versions\":[{\"versionNumber\":\"1.0\",\"assets\":["
                + "{\"name\":\"p\",\"type\":\"json\",\"folder\":\"data/\"},{\"name\":\"gone\",\"type\":\"assetbundle\",\"folder\":\"\"}]},{\"versionNumber\":\"0.9\",\"assets\":[]}]},"
                + "{\"clientName\":\"Y\",\"versions\":[{\"versionNumber\":\"0.9\",\"assets\":[]}]}]}");
            // The bundle "gone" has no file, yet the callback still comes once and Load's pending
            // count still ends at zero.
            Assert.Equal(1, Load("file://" + site + "/", "X", app));
            // Of client X's two versions, the assets of 1.0 were used, and the json kept its data/
            // folder.
            Assert.True(File.Exists(Path.Combine(app, "data", "p.json")));
            // Client Y lists only version 0.9, and its load still ends in one callback.
            Assert.Equal(1, Load("file://" + site + "/", "Y", app));
        }

        [Fact]
        public void AnAssetPathEscapingPersistentDataIsNotWritten()
        {
            // the site is two folders deep, so "../" leads to a source (a/evil.png) other than the target (evil.png).
            string site = Path.Combine(dataFolder, "a", "b");
            // With persistent data at dataFolder/data, the folder "../" would put the file at
            // dataFolder/evil.png, which the assert checks stays absent.
            Directory.CreateDirectory(site);
            File.WriteAllText(Path.Combine(dataFolder, "a", "evil.png"), "x");
            File.WriteAllText(Path.Combine(site, "assetbundledata.json"), "{\"clients\":[{\"clientName\":\"X\",\"versions\":[{\"versionNumber\":\"1.0\","
                + "\"versionDate\":\"2026-01-01\",\"assets\":[{\"name\":\"evil\",\"type\":\"png\",\"folder\":\"../\",\"version\":1}]}]}]}");
            Assert.Equal(1, Load("file://" + site + "/", "X", Path.Combine(dataFolder, "data")));
            Assert.False(File.Exists(Path.Combine(dataFolder, "evil.png")));
        }

        // this writes the cached version record of app version 1.0 with that date and assets.
        private void Cache(string date, string assets)
        {
            Directory.CreateDirectory(dataFolder);
            // The assets text is pasted in as it is, so it must already be a JSON array.
            File.WriteAllText(Path.Combine(dataFolder, "cachedData.json"), "{\"versionNumber\":\"1.0\",\"versionDate\":\"" + date + "\",\"assets\":" + assets + "}");
        }

        // this runs a ContentManager on a plain object until its callback came, and returns how often it came.
        private int Load(string url, string client, string persistent = null)
        {
            // Persistent data defaults to the test's folder; dataPath points at the source folder.
            Application.persistentDataPath = persistent ?? dataFolder;
            Application.dataPath = HostSession.FindSourceFolder();
            Directory.CreateDirectory(Application.persistentDataPath);
            // Clearing the world first keeps objects from an earlier load out of this run.
            StubEngine.ClearWorld();
            ContentManager content = new GameObject("Content").AddComponent<ContentManager>();
            content.url = url;
            int calls = 0;
            content.GetContentFromServer(client, () => calls++);
            Stopwatch clock = Stopwatch.StartNew();
            // Frames run until the first callback or 20 seconds; the short sleep leaves time for
            // the background fetches.
            while (calls == 0 && clock.Elapsed.TotalSeconds < 20)
            {
                StubEngine.RunFrame(HostSession.FrameStep);
                Thread.Sleep(2);
            }
            // Five extra frames give a second callback a chance to come, so a count above 1 would
            // show.
            for (int i = 0; i < 5; i++)
                StubEngine.RunFrame(HostSession.FrameStep);
            Assert.Equal(0, content.amountOfAssetsStillToLoad);
            return calls;
        }
    }
}
