/*
 * Builds one scene in code and walks it through a few steps, printing the result of each. Hidden
 * prefabs for a dialog button and a list item sit under an inactive "Assets" object. A canvas
 * holds a ScreenSwitchControl with two layer-0 screens and a layer-1 dialog. The shared static
 * control must be set before AddScreen runs, because every screen is parented under its object.
 * Show runs one frame after each step, then prints the open screens from the navigation stack.
 */
using System;
using System.IO;
using GARDEREL.Tech.ScreenControl;
using GARDEREL.Utility.Customisation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// this builds one scene in code, as a scene of the app holds it, runs its frames and prints what happens.
/// </summary>
public static class Program
{
    static ScreenSwitchControl control;

    public static void Main()
    {
        // this points Resources at src/, which holds the TextsWithKeys asset.
        for (DirectoryInfo folder = new DirectoryInfo(AppContext.BaseDirectory); !Directory.Exists(Application.dataPath + "/Resources"); folder = folder.Parent)
            Application.dataPath = Path.Combine(folder.FullName, "src");

        // this holds the scene's prefabs: the dialog's button and the list's item.
        GameObject assets = new GameObject("Assets");
        // this stays inactive, so the prefabs built under it stay inactive in the hierarchy.
        assets.SetActive(false);
        GameObject buttonPrefab = Child("Button", assets);
        buttonPrefab.AddComponent<RectTransform>();
        Child("Face", buttonPrefab).AddComponent<RectTransform>();
        ScreenDialogButton dialogButton = buttonPrefab.AddComponent<ScreenDialogButton>();
        // child 0 of the button is Face, so the label text sits under Face.
        dialogButton.ButtonText = Child("Label", buttonPrefab.transform.GetChild(0).gameObject).AddComponent<Text>();
        buttonPrefab.AddComponent<ScreenDialogButtonResponse>();
        GameObject itemPrefab = Child("Item", assets);
        itemPrefab.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 50);
        DemoListItem item = itemPrefab.AddComponent<DemoListItem>();
        item.IconImage = Child("Icon", itemPrefab).AddComponent<Image>();
        item.NameText = Child("Name", itemPrefab).AddComponent<Text>();
        item.ScoreText = Child("Score", itemPrefab).AddComponent<Text>();

        // this is the canvas: two screens on layer 0 and a dialog on layer 1.
        GameObject canvas = new GameObject("Canvas");
        // the canvas stays inactive until every field below is filled, so its components wake with
        // their references set.
        canvas.SetActive(false);
        control = canvas.AddComponent<ScreenSwitchControl>();
        ScreenBase home = AddScreen<ScreenBase>("Home", 0);
        GARDEREL_Text title = Child("Title", home.gameObject).AddComponent<GARDEREL_Text>();
        title.Key = "category.textName";
        ScreenBase scores = AddScreen<ScreenBase>("Scores", 0);
        DemoListFiller filler = Child("ScoreList", scores.gameObject).AddComponent<DemoListFiller>();
        // both prefabs are the same item, so every row uses one layout.
        filler.prefabA = item;
        filler.prefabB = item;
        filler.dataItems.Add(new DemoListItemData { name = "Ann", score = 12 });
        filler.dataItems.Add(new DemoListItemData { name = "Bob", score = 7 });
        ScreenList list = Child("List", filler.gameObject).AddComponent<ScreenList>();
        list.ScrollViewContents = Child("Content", list.gameObject).AddComponent<RectTransform>();
        ScreenDialog dialog = AddScreen<ScreenDialog>("Dialog", 1);
        dialog.ImageIcon = Child("Icon", dialog.gameObject).AddComponent<Image>();
        dialog.TextHeader = Child("Text", Child("Header", dialog.gameObject)).AddComponent<Text>();
        dialog.TextBody = Child("Text", Child("Body", dialog.gameObject)).AddComponent<Text>();
        dialog.ButtonParent = Child("Buttons", dialog.gameObject).AddComponent<RectTransform>();
        dialog.ButtonPrefab = dialogButton;
        canvas.SetActive(true);

        home.Open();
        Show("open Home");
        Console.WriteLine("  Title (key " + title.Key + "): " + title.text);
        scores.Open();
        Show("open Scores");
        ShowList(list);
        // the cast to ScreenBase picks that overload for a null argument.
        control.OpenPreviousScreen((ScreenBase)null);
        Show("go back");
        ScreenDialog.OpenDialog("Scores", "Add a score?",
            new ScreenDialogOption { Text = "Yes", Callback = () => Console.WriteLine("  callback: Yes") },
            new ScreenDialogOption { Text = "No", Callback = () => Console.WriteLine("  callback: No") });
        Show("open the dialog");
        Console.WriteLine("  " + dialog.TextHeader.text + ": " + dialog.TextBody.text);
        PointerEventData left = new PointerEventData { button = PointerEventData.InputButton.Left };
        // Yes was passed first to OpenDialog, so this takes the first button under ButtonParent as
        // Yes.
        ScreenButton yes = dialog.ButtonParent.GetChild(0).GetComponent<ScreenButton>();
        // a left down followed by a left up is what the button responses read as a click.
        yes.OnPointerDown(left);
        yes.OnPointerUp(left);
        Show("press Yes");

        // the new item is instantiated straight under the list's contents, filled, then
        // registered, and one frame lets the list place it before it is printed.
        DemoListItem added = UnityEngine.Object.Instantiate(item, list.ScrollViewContents);
        added.InitItem(new DemoListItemData { name = "Cy", score = 3 });
        list.AddListItem(added.UiTransform);
        StubEngine.RunFrame(0.1f);
        Console.WriteLine("add Cy to the list");
        ShowList(list);
    }

    /// <summary>
    /// the screen is made under control's object, so control must already be set.
    /// </summary>
    static T AddScreen<T>(string name, int layer) where T : ScreenBase
    {
        T screen = Child(name, control.gameObject).AddComponent<T>();
        screen.Layer = layer;
        return screen;
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// this runs a frame and prints the screens that are open.
    /// </summary>
    static void Show(string step)
    {
        StubEngine.RunFrame(0.1f);
        // this prints only the screens on the navigation stack that report IsOpen, in stack order.
        Console.WriteLine(step + " -> open: " + string.Join(", ", control.NavigationStack.Stack.FindAll(s => s.IsOpen).ConvertAll(s => s.name)));
    }

    static void ShowList(ScreenList list)
    {
        foreach (RectTransform entry in list.items)
        {
            DemoListItem listed = entry.GetComponent<DemoListItem>();
            // the y position is negated so that rows lower in the list print as larger distances
            // from the top.
            Console.WriteLine("  " + listed.NameText.text + " " + listed.ScoreText.text + " at " + -entry.anchoredPosition.y + " from the top");
        }
    }
}
