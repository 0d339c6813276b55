// The engine's part for the three screens: builds a screen's objects as its scene would hold them,
// sets the scripts' public fields, calls Awake, and turns typed commands into clicks and entries.
using System;
using System.Collections.Generic;
using BestHTTP;
using Paroxe.PdfRenderer;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each object is kept in creation order, so Describe lists parents before their children and Find
/// returns the first object with a given name.
/// </summary>
public class Screen
{
    public readonly List<GameObject> objects = new List<GameObject>();
    /// <summary>
    /// Maps a command word to its action; registering the same word again replaces the earlier
    /// action, since the indexer is used and not Add.
    /// </summary>
    readonly Dictionary<string, Action<string>> commands = new Dictionary<string, Action<string>>();

    /// <summary>
    /// An unknown name gives null. Awake is sent only after the whole screen is built, so every
    /// script sees its public fields already set. The message goes to every component that has an
    /// Awake method, not only to the scripts.
    /// </summary>
    public static Screen Build(string name)
    {
        Screen screen = new Screen();
        switch (name)
        {
            case "main": screen.BuildMain(); break;
            case "lilybin": screen.BuildLilyBin(); break;
            case "midi": screen.BuildMidi(); break;
            default: return null;
        }
        foreach (GameObject o in screen.objects.ToArray())
            o.SendMessage("Awake");
        return screen;
    }

    /// <summary>One frame of the engine's loop: coroutines, then the finished HTTP requests.</summary>
    public static void Frame()
    {
        // Coroutines resume before this frame's HTTP callbacks. A coroutine started inside a
        // callback runs at once up to its first yield, but it resumes no earlier than the next
        // frame.
        MonoBehaviour.RunFrame();
        HTTPManager.OnUpdate();
    }

    /// <summary>
    /// Gives null when no object has that name.
    /// </summary>
    public GameObject Find(string name) => objects.Find(o => o.name == name);

    /// <summary>Runs one typed command: a click, an entry, or one of every screen's own.</summary>
    public void Run(string line)
    {
        // The limit of 2 keeps inner spaces in the argument: "name Ann Lee" gives the word "name"
        // and the argument "Ann Lee". A blank line becomes a single empty word and falls through
        // every branch without output.
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : string.Empty;
        // Built-in words are checked before the table, so a registered command named "screen",
        // "offline" or "online" would never be reached.
        if (words[0] == "screen")
            Console.WriteLine(Describe());
        else if (words[0] == "offline" || words[0] == "online")
            Application.internetReachability = words[0] == "offline" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        else if (commands.TryGetValue(words[0], out Action<string> command))
            command(argument);
        else if (words[0] != string.Empty)
            Console.WriteLine("Commands: screen, wait <seconds>, offline, online, " + string.Join(", ", commands.Keys));
    }

    /// <summary>
    /// Gives one line per object. For example, the play button of the main screen reads
    /// "ButtonPlay: shown, can be pressed" and its label reads "PlayText: shown \"&gt;\"". An
    /// object under a hidden parent reads hidden, because activeInHierarchy is used.
    /// </summary>
    public string Describe()
    {
        List<string> lines = new List<string>();
        foreach (GameObject o in objects)
        {
            string line = o.name + ": " + (o.activeInHierarchy ? "shown" : "hidden");
            // A Text component wins over an InputField. With neither, no quoted text is appended.
            string text = o.GetComponent<Text>()?.text ?? o.GetComponent<InputField>()?.text;
            if (text != null)
                line += " \"" + text + "\"";
            if (o.GetComponent<Button>() != null)
                line += o.GetComponent<Button>().interactable ? ", can be pressed" : ", can't be pressed";
            if (o.GetComponent<MidiSelectionUIDeviceButton>() != null)
                line += o.GetComponent<MidiSelectionUIDeviceButton>().connected ? ", connected" : ", disconnected";
            lines.Add(line);
        }
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// Every object is recorded in objects. A parent only links the transform, and an object made
    /// inactive also hides all of its children.
    /// </summary>
    GameObject Add(string name, GameObject parent = null, bool active = true)
    {
        GameObject o = new GameObject(name);
        if (parent != null)
            o.transform.SetParent(parent.transform);
        o.SetActive(active);
        objects.Add(o);
        return o;
    }

    GameObject AddButton(string name, GameObject parent = null)
    {
        GameObject o = Add(name, parent);
        o.AddComponent<Button>();
        return o;
    }

    /// <summary>A click reaches its handler only while the object is shown and can be pressed.</summary>
    void Click(string command, GameObject target, Action handler)
    {
        commands[command] = argument =>
        {
            if (target.activeInHierarchy && target.GetComponent<Button>().interactable)
                handler();
            else
                Console.WriteLine(target.name + " can't be pressed now");
        };
    }

    /// <summary>Types the argument into a shown field, then hands on to the end of the edit.</summary>
    void Entry(string command, GameObject field, Action endEdit)
    {
        commands[command] = argument =>
        {
            if (!field.activeInHierarchy)
            {
                Console.WriteLine(field.name + " is hidden now");
                return;
            }
            field.GetComponent<InputField>().text = argument;
            endEdit();
        };
    }

    /// <summary>
    /// GenerateQuestion, CanvasGenerateWait, CanvasInfo and Zooms start hidden. The yes and no
    /// buttons are children of GenerateQuestion, so they answer with "can't be pressed now" until
    /// the script shows that parent.
    /// </summary>
    void BuildMain()
    {
        MainScript main = Add("MainScript").AddComponent<MainScript>();
        main.Viewer = Add("Viewer");
        main.Viewer.AddComponent<PDFViewer>();
        main.InputField = Add("InputField");
        main.InputField.AddComponent<InputField>();
        main.GenerateQuestion = Add("GenerateQuestion", active: false);
        GameObject yes = AddButton("ButtonYes", main.GenerateQuestion);
        GameObject no = AddButton("ButtonNo", main.GenerateQuestion);
        main.CanvasGenerateWait = Add("CanvasGenerateWait", active: false);
        main.GenerateWaitText = Add("GenerateWaitText", main.CanvasGenerateWait);
        main.GenerateWaitText.AddComponent<Text>();
        main.CanvasInfo = Add("CanvasInfo", active: false);
        main.ButtonPlay = AddButton("ButtonPlay");
        main.PlayText = Add("PlayText", main.ButtonPlay);
        main.PlayText.AddComponent<Text>().text = ">";
        main.ButtonSend = AddButton("ButtonSend");
        main.ButtonGenerate = AddButton("ButtonGenerate");
        main.GenerateText1 = Add("GenerateText1", main.ButtonGenerate);
        main.GenerateText1.AddComponent<Text>();
        main.GenerateText2 = Add("GenerateText2", main.ButtonGenerate);
        main.GenerateText2.AddComponent<Text>();
        main.ButtonInfo = AddButton("ButtonInfo");
        main.MIDIobject = Add("MIDIobject");
        main.MIDIobject.AddComponent<MidiSeqKaraokeScript>();
        main.Zooms = Add("Zooms", active: false);
        GameObject exit = AddButton("ButtonExit");

        Entry("name", main.InputField, main.UsernameUpdate);
        Click("generate", main.ButtonGenerate, main.WantToUpload);
        Click("yes", yes, main.UploadScore);
        Click("no", no, main.DontUploadScore);
        Click("play", main.ButtonPlay, main.PlayStop);
        Click("send", main.ButtonSend, main.EmailScore);
        Click("info", main.ButtonInfo, main.InfoButton);
        Click("exit", exit, main.ApplicationExit);
    }

    /// <summary>
    /// The code entry has an empty end-of-edit action, so typed code only sits in the field until
    /// another command acts on it.
    /// </summary>
    void BuildLilyBin()
    {
        LilyBinDemo demo = Add("LilyBinDemo").AddComponent<LilyBinDemo>();
        demo.editorPanel = Add("editorPanel");
        GameObject field = Add("scoreInputField", demo.editorPanel);
        demo.scoreInputField = field.AddComponent<InputField>();
        GameObject upload = AddButton("ButtonUpload", demo.editorPanel);
        demo.statusPanel = Add("statusPanel");
        demo.statusText = Add("statusText", demo.statusPanel).AddComponent<Text>();
        GameObject ok = AddButton("statusOk", demo.statusPanel);
        // The field holds the Button component, while the click command targets its object.
        demo.statusOk = ok.GetComponent<Button>();

        Entry("code", field, () => { });
        Click("upload", upload, demo.UploadScore);
        Click("ok", ok, demo.StatusPanel_OkButton);
    }

    /// <summary>
    /// One button is made per Device value. For a value X this gives the object "DeviceX", its
    /// child "DeviceXText" with the text "MIDI X", and the command word "x".
    /// </summary>
    void BuildMidi()
    {
        MidiSelectionUI selection = Add("MidiSelectionUI").AddComponent<MidiSelectionUI>();
        foreach (MidiSelectionUIDeviceButton.Device device in Enum.GetValues<MidiSelectionUIDeviceButton.Device>())
        {
            GameObject o = AddButton("Device" + device);
            MidiSelectionUIDeviceButton button = o.AddComponent<MidiSelectionUIDeviceButton>();
            button.midiSelectionUI = selection;
            button.device = device;
            button.text = Add("Device" + device + "Text", o).AddComponent<Text>();
            button.text.text = "MIDI " + device;
            button.image = o.AddComponent<Image>();
            Click(device.ToString().ToLower(), o, button.OnClick);
        }
    }
}
