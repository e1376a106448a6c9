/*
 * Checks both singleton families on the stub engine: the generic Singleton<T> with its config
 * variant, and the static Singleton helpers with SingletonSetup. The nested Audio, GameConfig,
 * Game and Sound types are minimal subjects for these checks. LoadOtherScene stands in for a scene
 * change by swapping the stub's scene builder for a no-op during SceneManager.LoadScene and
 * restoring it in finally. Each test can then check which objects survive a load without
 * rebuilding the host scene.
 */
using System;
using System.IO;
using GARDEREL.Utility.Interface;
using GARDEREL.Utility.Singleton.New;
using GARDEREL.Utility.Singleton.Old;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Framework
{
    // F10 the new (Singleton<I>, SingletonConfig) and old (Singleton.Get, KeepAlive, SingletonBehaviour,
    // SingletonSetup) singletons.
    public class SingletonTests : FrameworkTest
    {
        public class Audio : Singleton<Audio>
        {
        }

        public class GameConfig : SingletonConfig<GameConfig>
        {
            /// <summary>
            /// 3 is the value Game gets when no config file is found in Resources.
            /// </summary>
            public int Lives = 3;
        }

        public class Game : Singleton<Game, GameConfig>
        {
        }

        public class Sound : MonoBehaviour, ISingleton
        {
        }

        // this loads a scene, as SceneManager does, with an empty scene in place of the host's.
        static void LoadOtherScene()
        {
            Action<int> builder = StubEngine.SceneBuilder;
            StubEngine.SceneBuilder = index => { };
            try
            {
                // The index only reaches the empty builder, which ignores it.
                SceneManager.LoadScene(1);
            }
            finally
            {
                // Restoring in finally keeps the host's builder in place for later tests even if
                // the load throws.
                StubEngine.SceneBuilder = builder;
            }
        }

        [Fact]
        public void NewSingletonKeepsTheFirstInstanceAcrossScenes()
        {
            Assert.Null(Audio.Instance);
            Audio first = Make<Audio>(a => a.DontDestroyOnLoad = true);
            // A second Audio is destroyed within a frame, and the first one stays the instance and
            // survives the scene load.
            Audio second = new GameObject("Audio 2").AddComponent<Audio>();
            Frames(1);

            Assert.True(second == null);
            Assert.Same(first, Audio.Instance);
            LoadOtherScene();
            Assert.True(first != null);
            Assert.Same(first, Audio.Instance);
        }

        [Fact]
        public void NewSingletonTakesItsConfigFromResourcesOrADefault()
        {
            Assert.Equal(3, new GameObject("Game").AddComponent<Game>().config.Lives);

            // Clearing the world drops the first Game, so the next one is a fresh instance that
            // looks up its config again.
            StubEngine.ClearWorld();
            string data = Path.Combine(Path.GetTempPath(), "framework-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(data, "Resources"));
            File.WriteAllText(Path.Combine(data, "Resources", "GameConfig.json"),
                "{\"$type\": \"" + typeof(GameConfig).FullName + "\", \"Lives\": 5}");
            // Pointing dataPath at the temporary folder makes its Resources folder the one
            // searched.
            Application.dataPath = data;
            Assert.Equal(5, new GameObject("Game").AddComponent<Game>().config.Lives);
            Directory.Delete(data, true);
        }

        [Fact]
        public void OldSingletonFindsOrCreatesOneAndKeepsItAlive()
        {
            Assert.Null(Singleton.Get<Sound>());
            var root = new GameObject("Managers");
            GameObject hidden = Child("Sound", root.transform);
            hidden.SetActive(false);
            Sound found = hidden.AddComponent<Sound>();
            // Get finds the component even though its object is inactive.
            Assert.Same(found, Singleton.Get<Sound>());

            // a destroyed one is looked up again, and made anew when asked
            UnityEngine.Object.Destroy(root);
            Frames(1);
            // Passing true lets Get create a new Sound once no existing one is left; later calls
            // return that same one.
            Sound made = Singleton.Get<Sound>(true);
            Assert.True(made != null);
            Assert.Same(made, Singleton.Get<Sound>());

            Sound other = new GameObject("Sound 2").AddComponent<Sound>();
            Assert.True(Singleton.KeepAlive(made));
            // KeepAlive accepts the current instance and refuses a second one, which is then
            // destroyed by the next frame.
            Assert.False(Singleton.KeepAlive(other));
            Frames(1);
            Assert.True(other == null);
            LoadOtherScene();
            Assert.True(made != null);
        }

        [Fact]
        public void SingletonSetupMakesItsObjectsOnce()
        {
            var assets = new GameObject("Assets");
            assets.SetActive(false);
            GameObject template = Child("Sound Manager", assets.transform);
            template.AddComponent<Sound>();
            // Both setups list the same template, but only the first has ParentToSelf set.
            SingletonSetup setup = Make<SingletonSetup>(s => { s.ParentToSelf = true; s.InitializeObjects.Add(template); });
            SingletonSetup again = Make<SingletonSetup>(s => s.InitializeObjects.Add(template));
            Frames(1);

            Sound[] made = UnityEngine.Object.FindObjectsOfType<Sound>();
            // A single Sound exists: the second setup made no copy and was itself destroyed.
            Assert.Single(made);
            // The copy keeps the template's name, with no suffix added.
            Assert.Equal("Sound Manager", made[0].name);
            Assert.Same(setup.transform, made[0].transform.parent);
            Assert.True(again == null);
            Assert.Same(setup, SingletonSetup.Instance);
            LoadOtherScene();
            Assert.True(made[0] != null);
        }
    }
}
