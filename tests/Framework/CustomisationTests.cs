/*
 * Checks that GARDEREL_Image and GARDEREL_Text components share their look through keyed entries
 * in the ImagesWithKeys and TextsWithKeys resource assets. SaveCurrentValue stores a component's
 * sprite, text and colour under its Key, and a component made later with that key takes the look
 * as it wakes, unless UseLocalValuesNotKeys keeps its own fields. Changes pushed through the
 * assets reach components that are already alive, such as switching the current group or calling
 * ValuesGotChanged.
 */
using System.Collections.Generic;
using System.Linq;
using GARDEREL.Utility.Customisation;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    // F7 customisation: GARDEREL_Image and GARDEREL_Text against the ImagesWithKeys and TextsWithKeys
    // assets in src/Resources.
    public class CustomisationTests : FrameworkTest
    {
        static readonly Color Red = new Color(1, 0, 0, 1);
        static readonly Color Blue = new Color(0, 0, 1, 1);

        [Fact]
        public void ImagesAndTextsTakeTheirLookByKeyAndFollowChanges()
        {
            var images = (ImagesWithKeysScriptableObject)Resources.Load("ImagesWithKeys");
            var texts = (TextsWithKeysScriptableObject)Resources.Load("TextsWithKeys");
            var logo = new Sprite { name = "logo" };
            // These first two components only write the look. With UseLocalValuesNotKeys set, they
            // keep the sprite, text and colour given here, and SaveCurrentValue stores them under
            // menu.logo and menu.title.
            Make<GARDEREL_Image>(i => { i.Key = "menu.logo"; i.UseLocalValuesNotKeys = true; i.sprite = logo; i.color = Red; })
                .SaveCurrentValue();
            Make<GARDEREL_Text>(t => { t.Key = "menu.title"; t.UseLocalValuesNotKeys = true; t.text = "Welcome"; t.color = Red; })
                .SaveCurrentValue();

            // These two have no local values, so as they wake they take the look just saved under
            // the same keys.
            GARDEREL_Image image = Make<GARDEREL_Image>(i => i.Key = "menu.logo");
            GARDEREL_Text text = Make<GARDEREL_Text>(t => t.Key = "menu.title");
            Assert.Same(logo, image.sprite);
            Assert.Equal(Red, image.color);
            Assert.Equal("Welcome", text.text);
            Assert.Equal(Red, text.color);

            // another look group takes over when it becomes the current one
            images.GroupImagesWithKeys = images.GroupImagesWithKeys.Append(new GroupImageWithKeyModel
            {
                GroupName = "Dark",
                ImagesWithKeys = new[] { new ImageWithKeyModel { Key = "menu.logo", ColorToUse = Blue } },
            }).ToArray();
            images.CurrentGroup = "Dark";
            images.GroupNameGotChanged();
            // The Dark entry for menu.logo sets only a colour. Switching to it leaves the image
            // with no sprite and a blue colour.
            Assert.Null(image.sprite);
            Assert.Equal(Blue, image.color);

            // Editing the text entry alone does not reach the live component; ValuesGotChanged
            // pushes the new value to it.
            texts.GetModelUsingKey("menu.title").TextValue = "Hello";
            texts.ValuesGotChanged();
            Assert.Equal("Hello", text.text);
        }

        [Fact]
        public void KeyedLookKeepsLocalValuesAndTheDefaultEntry()
        {
            var images = (ImagesWithKeysScriptableObject)Resources.Load("ImagesWithKeys");
            // The default entry's colour is kept here so the test can show later that the save
            // aimed at that entry left it unchanged.
            Color placeholder = images.GetPlaceholderEntry().ColorToUse;
            GARDEREL_Image saver = Make<GARDEREL_Image>(i => { i.Key = "menu.logo"; i.color = Red; });
            saver.SaveCurrentValue();
            GARDEREL_Image local = Make<GARDEREL_Image>(i => { i.Key = "menu.logo"; i.UseLocalValuesNotKeys = true; });
            GARDEREL_Image missing = Make<GARDEREL_Image>(i => { i.Key = "menu.none"; i.color = Blue; });
            // The local component keeps white, its own starting colour, instead of the red saved
            // under menu.logo. A key with no entry leaves the blue that was set.
            Assert.Equal(Color.white, local.color);
            Assert.Equal(Blue, missing.color);

            // a saved change reaches every user of that key at once
            GARDEREL_Image user = Make<GARDEREL_Image>(i => i.Key = "menu.logo");
            saver.color = Blue;
            saver.SaveCurrentValue();
            Assert.Equal(Blue, user.color);
            Assert.Equal(Color.white, local.color);

            // the default entry cannot be overwritten, and a group that is missing stores nothing;
            // each asset warns under its own label
            var warnings = new List<string>();
            // Each message is cut at the first " ||", so only the label before it is compared.
            Application.LogCallback record = (condition, stackTrace, type) => warnings.Add(condition.Split(" ||")[0]);
            Application.logMessageReceived += record;
            Make<GARDEREL_Text>(t => t.Key = TextsWithKeysScriptableObject.TEXT_PLACEHOLDER_KEY).SaveCurrentValue();
            GARDEREL_Image other = Make<GARDEREL_Image>(i => i.Key = ImagesWithKeysScriptableObject.IMAGE_PLACEHOLDER_KEY);
            other.color = Blue;
            other.SaveCurrentValue();
            Assert.Equal(placeholder, images.GetPlaceholderEntry().ColorToUse);
            // With the current group named "Missing", saving menu.other finds no group. After the
            // group is set back, menu.other is still absent, so nothing was stored.
            images.CurrentGroup = "Missing";
            saver.Key = "menu.other";
            saver.SaveCurrentValue();
            Application.logMessageReceived -= record;
            images.CurrentGroup = ImagesWithKeysScriptableObject.FIRST_GROUP_NAME;
            Assert.Equal(new[] { "TEXTS KEYS", "IMAGES KEYS", "IMAGES KEYS" }, warnings);
            Assert.Null(images.GetModelUsingKey("menu.other"));

            // loaded in the editor outside play mode, local values stay as they were set
            Application.isEditor = true;
            Application.isPlaying = false;
            var logo = new Sprite { name = "logo" };
            GARDEREL_Image edited = Make<GARDEREL_Image>(i => { i.UseLocalValuesNotKeys = true; i.sprite = logo; i.color = Red; });
            GARDEREL_Text title = Make<GARDEREL_Text>(t => { t.UseLocalValuesNotKeys = true; t.text = "Welcome"; t.color = Red; });
            // A frame runs before the checks, so the test covers the first update as well as the
            // wake.
            Frames(1);
            Assert.Same(logo, edited.sprite);
            Assert.Equal((Red, "Welcome", Red), (edited.color, title.text, title.color));
        }
    }
}
