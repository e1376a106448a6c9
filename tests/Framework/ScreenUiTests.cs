/*
 * Exercises the screen UI components on the stub engine. Each test builds a canvas or scene graph
 * with the FrameworkTest helpers and activates it. It then drives the graph with clicks, pointer
 * events or elapsed frames, and asserts on the resulting open states, texts and layout. Dialog,
 * Button and Nav are builders shared by the tests; every test calls them before Activate. The list
 * tests check positions worked out from item sizes, and the organisor test depends on the
 * Application edit-mode flags it sets itself.
 */
using GARDEREL.Tech.ScreenControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Framework
{
    // F3 ScreenDialog, F4 button responses, F5 ScreenList with its demo, F6 ScreenEditorOrganisor.
    public class ScreenUiTests : FrameworkTest
    {
        // this is the dialog as a scene holds it: icon, header and body texts inside frames, a button
        // row, and a button prefab (an asset: kept under an inactive holder, so it is not in play).
        static ScreenDialog Dialog(ScreenSwitchControl control)
        {
            // The dialog is added on layer 1, apart from the layer-0 screens the other tests use.
            ScreenDialog dialog = AddScreen<ScreenDialog>(control, "Dialog", 1);
            dialog.ImageIcon = Child("Icon", dialog).AddComponent<Image>();
            // The Text sits inside a "Header" frame object because the test below expects the
            // whole frame, not just the text, to switch off when no header is given.
            dialog.TextHeader = Child("Text", Child("Header", dialog).transform).AddComponent<Text>();
            dialog.TextBody = Child("Text", Child("Body", dialog).transform).AddComponent<Text>();
            dialog.ButtonParent = Child("Buttons", dialog).AddComponent<RectTransform>();
            var assets = new GameObject("Assets");
            assets.SetActive(false);
            GameObject prefab = Child("Button", assets.transform);
            // The 200 by 60 size is what the first test expects the button's face to take when
            // MaxSize stays at 0.
            prefab.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 60);
            GameObject face = Child("Face", prefab.transform);
            face.AddComponent<RectTransform>();
            dialog.ButtonPrefab = prefab.AddComponent<ScreenDialogButton>();
            // The label lives under Face, so it is two levels below the prefab root, matching the
            // nesting the first test reads back.
            dialog.ButtonPrefab.ButtonText = Child("Label", face.transform).AddComponent<Text>();
            // This response is what makes a click on a pooled button run its option's callback and
            // close the dialog, as the first test checks.
            prefab.AddComponent<ScreenDialogButtonResponse>();
            return dialog;
        }

        static T Button<T>(Component screen, string name) where T : ScreenButtonResponse
        {
            return Child(name, screen).AddComponent<T>();
        }

        /// <summary>
        /// The back mode defaults to the enum's zero value, so plain next, open and close buttons
        /// need not name one.
        /// </summary>
        static ScreenButtonR_Navigation Nav(Component screen, NavigationType type, PreviousNavigationType back = 0)
        {
            // The object name is built from both enum values, so each button under a screen gets a
            // name that describes what it does.
            var button = Button<ScreenButtonR_Navigation>(screen, type + " " + back);
            button.Navigation = type;
            button.PreviousNavigation = back;
            return button;
        }

        [Fact]
        public void DialogShowsItsContentAndAButtonClosesItWithItsCallback()
        {
            ScreenSwitchControl control = Canvas();
            ScreenDialog dialog = Dialog(control);
            Activate(control);
            var icon = new Sprite { name = "warning" };
            string chosen = null;

            // The call takes no dialog reference; the assertions below read its results from the
            // one dialog built above.
            ScreenDialog.OpenDialog(icon, "Leave?", "Your progress is lost.",
                new ScreenDialogOption { Text = "Yes", Callback = () => chosen = "yes" },
                new ScreenDialogOption { Text = "No", Callback = () => chosen = "no" });

            Assert.True(dialog.IsOpen);
            Assert.True(dialog.ImageIcon.enabled && dialog.ImageIcon.sprite == icon);
            Assert.Equal("Leave?", dialog.TextHeader.text);
            Assert.Equal("Your progress is lost.", dialog.TextBody.text);
            Transform row = dialog.ButtonParent;
            // Options map to buttons in order, so the second option, "No", is child 1 of the row.
            Assert.Equal("No", row.GetChild(1).GetComponent<ScreenDialogButton>().ButtonText.text);
            // with MaxSize left at 0, the button's face fills the button
            Assert.Equal(new Vector2(200, 60), row.GetChild(1).GetChild(0).GetComponent<RectTransform>().sizeDelta);
            // Clicking the "No" button sets chosen through its callback, and the same click also
            // closes the dialog.
            Click(row.GetChild(1));
            Assert.Equal("no", chosen);
            Assert.False(dialog.IsOpen);

            // the buttons are pooled: a dialog without options gets one default button, the other hides
            ScreenDialog.OpenDialog("Saved.");
            Assert.True(dialog.IsOpen);
            // No icon is passed here, so the image is expected to be disabled rather than show the
            // previous sprite.
            Assert.False(dialog.ImageIcon.enabled);
            Assert.False(dialog.TextHeader.transform.parent.gameObject.activeSelf);
            // Still two children: the pooled buttons are kept and reused, not destroyed and
            // rebuilt.
            Assert.Equal(2, row.childCount);
            // "Ok" is the label of the default button that an option-less dialog gets.
            Assert.Equal("Ok", row.GetChild(0).GetComponent<ScreenDialogButton>().ButtonText.text);
            Assert.False(row.GetChild(1).gameObject.activeSelf);
            Click(row.GetChild(0));
            Assert.False(dialog.IsOpen);
        }

        [Fact]
        public void NavigationButtonsOpenCloseGoToTheNextAndBackOnARelease()
        {
            ScreenSwitchControl control = Canvas();
            ScreenBase first = AddScreen(control, "First", 0);
            ScreenBase dialog = AddScreen(control, "Dialog", 1);
            ScreenBase second = AddScreen(control, "Second", 0);
            var open = Nav(second, NavigationType.openTarget);
            open.Target = dialog;
            var next = Nav(first, NavigationType.next);
            var last = Nav(second, NavigationType.next);
            var back = Nav(second, NavigationType.previous);
            var globalBack = Nav(second, NavigationType.previous, PreviousNavigationType.global);
            var dialogBack = Nav(dialog, NavigationType.previous, PreviousNavigationType.targetLayer);
            var close = Nav(dialog, NavigationType.close);
            Activate(control);
            first.Open();

            var left = new PointerEventData { button = PointerEventData.InputButton.Left };
            next.Button.OnPointerDown(left);
            next.Button.OnPointerUp(new PointerEventData { button = PointerEventData.InputButton.Right });
            Assert.True(first.IsOpen);
            next.Button.OnPointerUp(left);
            Assert.True(second.IsOpen && !first.IsOpen);
            // Previous on second returns to first, the screen opened before it.
            Click(back);
            Assert.True(first.IsOpen && !second.IsOpen);
            Click(next);
            Click(open);
            // dialogBack uses targetLayer: second and first share layer 0, so stepping back there
            // reopens first while the layer-1 dialog stays open.
            Click(dialogBack);
            Assert.True(first.IsOpen && !second.IsOpen && dialog.IsOpen);
            Click(close);
            Assert.False(dialog.IsOpen);

            // global previous goes back to the entry before the open screen, on any layer
            Click(next);
            Click(globalBack);
            Assert.True(first.IsOpen && !second.IsOpen);

            // the last screen of its layer has no next, so its next button opens nothing
            Click(next);
            Click(last);
            Assert.True(second.IsOpen);
        }

        [Fact]
        public void QuitUrlAndDialogButtonsDoTheirPart()
        {
            ScreenSwitchControl control = Canvas();
            ScreenBase home = AddScreen(control, "Home", 0);
            ScreenDialog dialog = Dialog(control);
            var url = Button<ScreenButtonR_URL>(home, "Site");
            url.URL = "https://example.org/help";
            var quit = Button<ScreenButtonR_Quit>(home, "Quit");
            // This button carries only a header and a body; the test checks that the body reaches
            // the shared dialog.
            var ask = Button<ButtonR_OpenDialog>(home, "Ask");
            ask.Header = "Help";
            ask.Body = "Read the manual.";
            Activate(control);
            home.Open();

            Click(url);
            Click(quit);
            Click(ask);

            // The stub Application records opened URLs and quit requests, so the test can read
            // them back here.
            Assert.Equal(new[] { "https://example.org/help" }, Application.OpenedURLs);
            Assert.True(Application.QuitRequested);
            Assert.True(dialog.IsOpen);
            Assert.Equal("Read the manual.", dialog.TextBody.text);
        }

        // this is a list item prefab of the given height, with its icon and texts.
        static DemoListItem ItemPrefab(GameObject assets, float height)
        {
            GameObject go = Child("Item", assets.transform);
            // The height set here is what the list uses to stack items: 50 for prefab A and 80 for
            // prefab B in the test below.
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(300, height);
            DemoListItem item = go.AddComponent<DemoListItem>();
            item.IconImage = Child("Icon", go.transform).AddComponent<Image>();
            item.NameText = Child("Name", go.transform).AddComponent<Text>();
            item.ScoreText = Child("Score", go.transform).AddComponent<Text>();
            return item;
        }

        [Fact]
        public void DemoListFillsTheListAndExpandedItemsPushTheOthers()
        {
            var assets = new GameObject("Assets");
            // The inactive holder keeps the item prefabs out of play, so only the clones the
            // filler makes show up in the list.
            assets.SetActive(false);
            var scene = new GameObject("Scores");
            // The scene starts inactive so that the filler's prefabs and data, and the list's
            // content rect, are all set before anything starts.
            scene.SetActive(false);
            DemoListFiller filler = scene.AddComponent<DemoListFiller>();
            filler.prefabA = ItemPrefab(assets, 50);
            filler.prefabB = ItemPrefab(assets, 80);
            filler.dataItems.Add(new DemoListItemData { name = "Ann", score = 12 });
            filler.dataItems.Add(new DemoListItemData { name = "Bob", score = 7, useB = true });
            filler.dataItems.Add(new DemoListItemData { name = "Cy", score = 3 });
            ScreenList list = Child("List", scene.transform).AddComponent<ScreenList>();
            list.ScrollViewContents = Child("Content", list).AddComponent<RectTransform>();
            scene.SetActive(true);

            // Ann (50 high) sits at 0, Bob uses prefab B (80 high) at -50, and Cy follows at -130;
            // the content height is 50 + 80 + 50 = 180.
            Assert.Equal(new[] { 0f, -50f, -130f }, list.items.ConvertAll(i => i.anchoredPosition.y));
            Assert.Equal(180f, list.ScrollViewContents.sizeDelta.y);
            DemoListItem bob = list.items[1].GetComponent<DemoListItem>();
            Assert.Equal(("Bob", "7"), (bob.NameText.text, bob.ScoreText.text));

            // Expanding animates the item's height over frames, so after two frames it is only
            // part way, within 51 to 99.
            list.items[0].GetComponent<DemoListItem>().ToggleExpand();
            Frames(2);
            Assert.InRange(list.items[0].sizeDelta.y, 51f, 99f);
            Frames(2);
            // After four frames Ann is fully expanded to 100, which pushes Bob to -100 and the
            // content to 100 + 80 + 50 = 230.
            Assert.Equal(100f, list.items[0].sizeDelta.y);
            Assert.Equal(-100f, list.items[1].anchoredPosition.y);
            Assert.Equal(230f, list.ScrollViewContents.sizeDelta.y);
        }

        [Fact]
        public void ListInsertsRemovesClearsAndDropsDestroyedItems()
        {
            var scene = new GameObject("Scene");
            ScreenList list = scene.AddComponent<ScreenList>();
            list.ScrollViewContents = Child("Content", list).AddComponent<RectTransform>();
            // Direction right lays the items out along x, so only their widths count toward
            // positions and content size.
            list.Direction = ScreenList.ListDirection.right;
            RectTransform Item(float width)
            {
                var rect = new GameObject("Item").AddComponent<RectTransform>();
                rect.sizeDelta = new Vector2(width, 10);
                return rect;
            }
            RectTransform a = list.AddListItem(Item(30));
            RectTransform b = list.AddListItem(Item(40));
            // Inserting at index 1 puts c between a and b, giving x positions 0, 30 and 30 + 20 =
            // 50, and a total width of 90.
            RectTransform c = list.AddListItem(Item(20), 1);

            Assert.Same(list.ScrollViewContents, c.parent);
            Assert.Equal(new[] { a, c, b }, list.items);
            Assert.Equal(new[] { 0f, 30f, 50f }, list.items.ConvertAll(i => i.anchoredPosition.x));
            Assert.Equal(90f, list.ScrollViewContents.sizeDelta.x);
            // Removing c closes the gap: b moves back to 30 and the width drops to 30 + 40 = 70.
            list.RemoveListItem(c);
            Assert.Equal(30f, b.anchoredPosition.x);
            Assert.Equal(70f, list.ScrollViewContents.sizeDelta.x);

            // Destroying a directly, not through the list, is picked up once frames pass: the dead
            // entry is dropped and b moves to 0.
            Object.Destroy(a.gameObject);
            Frames(2);
            Assert.Equal(new[] { b }, list.items);
            Assert.Equal(0f, b.anchoredPosition.x);
            Assert.Equal(40f, list.ScrollViewContents.sizeDelta.x);

            list.ClearList();
            Frames(1);
            Assert.Empty(list.items);
            // Unity-style equality makes a destroyed object compare equal to null, so this shows
            // ClearList destroyed b as well as dropping it.
            Assert.True(b == null);
            Assert.Equal(0f, list.ScrollViewContents.sizeDelta.x);
        }

        [Fact]
        public void OrganisorKeepsOneActiveScreenPerLayerInEditMode()
        {
            ScreenSwitchControl control = Canvas();
            ScreenBase a = AddScreen(control, "A", 0);
            ScreenBase b = AddScreen(control, "B", 0);
            ScreenBase dialog = AddScreen(control, "Dialog", 1);
            var organisor = control.gameObject.AddComponent<ScreenEditorOrganisor>();
            organisor.organise = true;
            Activate(control);
            // These flags put the stub in edit mode, which is when the organisor's rule applies.
            Application.isEditor = true;
            Application.isPlaying = false;

            // the developer switches screens on in the hierarchy, one after another
            a.gameObject.SetActive(true);
            // a and the dialog are on different layers, so both may be active at once.
            dialog.gameObject.SetActive(true);
            Frames(1);
            // Switching b on, on a's layer, makes the organisor turn a off by the next frame.
            b.gameObject.SetActive(true);
            Frames(1);
            Assert.False(a.gameObject.activeSelf);
            Assert.True(b.gameObject.activeSelf && dialog.gameObject.activeSelf);

            // in play mode the screen switching owns the screens, and the organisor stays out
            Application.isPlaying = true;
            // With isPlaying true, switching a on is left alone, so a and b are both active on
            // layer 0.
            a.gameObject.SetActive(true);
            Frames(1);
            Assert.True(a.gameObject.activeSelf && b.gameObject.activeSelf);
        }
    }
}
