/*
 * Drives whole screens end to end: it builds a named screen, runs named actions and waits with
 * Frames.Until. It then reads component state, files written to a temporary persistent-data
 * folder, and the last composed mail. The constructor starts the Frames server and points the
 * persistent data path at a fresh folder. Dispose restores the network reachability and working
 * directory that some tests change.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MusicBrain;
using Paroxe.PdfRenderer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own empty folder.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory("screen").FullName;
    readonly string workingFolder = Directory.GetCurrentDirectory();

    public ScreenTests()
    {
        Frames.StartServer();
        // Generated files such as PdfGEN.pdf are then read back from this folder.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
    }

    public void Dispose()
    {
        // Undoes the offline test's NotReachable setting.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Undoes the LilyBin test's change of current directory.
        Directory.SetCurrentDirectory(workingFolder);
    }

    static string TextOf(Screen screen, string name) => screen.Find(name).GetComponent<Text>().text;

    static bool Pressable(Screen screen, string name) => screen.Find(name).GetComponent<Button>().interactable;

    /// <summary>
    /// The first four bytes as ASCII, compared against the "%PDF" and "MThd" file signatures.
    /// </summary>
    static string Head(byte[] data) => Encoding.ASCII.GetString(data, 0, 4);

    [Fact]
    public void MainGeneratesPlaysAndSendsTheScore()
    {
        Screen screen = Screen.Build("main");
        screen.Run("generate");
        screen.Run("yes");
        Frames.Until(() => Pressable(screen, "ButtonSend"), 120);

        byte[] pdf = File.ReadAllBytes(Path.Combine(folder, "PdfGEN.pdf"));
        byte[] midi = File.ReadAllBytes(Path.Combine(folder, "MidiGEN.mid"));
        MidiSeqKaraokeScript player = screen.Find("MIDIobject").GetComponent<MidiSeqKaraokeScript>();
        Assert.Equal("%PDF", Head(pdf));
        Assert.Equal("MThd", Head(midi));
        // The viewer and the MIDI player hold exactly the bytes written to disk.
        Assert.Equal(pdf, screen.Find("Viewer").GetComponent<PDFViewer>().Document);
        Assert.Equal(midi, player.Midi);
        Assert.False(screen.Find("CanvasGenerateWait").activeSelf);
        Assert.All(new[] { "ButtonPlay", "ButtonSend", "ButtonGenerate", "ButtonInfo" }, button => Assert.True(Pressable(screen, button)));

        screen.Run("play");
        // Playing shows a square stop sign; the second press stops playback and shows ">" again.
        Assert.Equal(("\u25A0", true), (TextOf(screen, "PlayText"), player.Playing));
        screen.Run("play");
        Assert.Equal((">", false), (TextOf(screen, "PlayText"), player.Playing));

        screen.Run("send");
        Frames.Until(() => TextOf(screen, "GenerateWaitText") == "Thanks!", 10);
        UT.MailMessage mail = UT.Mail.LastComposed;
        Assert.Equal(new[] { "scores@composer.example" }, mail.To);
        // Attachments come in this order: the PDF, then the LilyPond score as UTF-8 text.
        Assert.Equal(new[] { "PdfGEN.pdf", "TxtGEN.txt" }, mail.Attachments.Select(a => a.Key));
        Assert.Equal(pdf, mail.Attachments[0].Value);
        Assert.Equal(MainScript.LilyPondScore, Encoding.UTF8.GetString(mail.Attachments[1].Value));
    }

    [Fact]
    public void OfflineGenerateSaysThereIsNoNetwork()
    {
        Screen screen = Screen.Build("main");
        // Set before the generate action, so the question dialog is never shown and only the wait
        // canvas reports the missing network.
        Application.internetReachability = NetworkReachability.NotReachable;
        screen.Run("generate");

        Assert.False(screen.Find("GenerateQuestion").activeSelf);
        Assert.True(screen.Find("CanvasGenerateWait").activeSelf);
        Assert.Equal("There is no Network Connection!", TextOf(screen, "GenerateWaitText"));
    }

    [Fact]
    public void TypedNameGoesOnTheTitlePageAndSurvivesARestart()
    {
        Assert.Equal("Anonymous", Screen.Build("main").Find("InputField").GetComponent<InputField>().text);
        Screen.Build("main").Run("name Johann Sebastian Bach the Elder");

        // The title line keeps just the first 20 characters, while the input field restores the
        // whole name on a fresh Build.
        Assert.Contains("\\line { Johann Sebastian Bac \\italic (ghost) }", new Ricercare().lilypond);
        Assert.Equal("Johann Sebastian Bach the Elder", Screen.Build("main").Find("InputField").GetComponent<InputField>().text);
    }

    [Fact]
    public void LilyBinDemoSavesTheEngravedFiles()
    {
        // The saved PDF path is relative, so the current directory must be the temporary folder
        // for the file check to find it.
        Directory.SetCurrentDirectory(folder);
        Screen screen = Screen.Build("lilybin");
        screen.Run("code \\score { { c'4 e' g' c'' } \\layout { } \\midi { } }");
        screen.Run("upload");
        Frames.Until(() => TextOf(screen, "statusText").Contains("Finished"));

        string status = TextOf(screen, "statusText");
        Assert.Contains("from <color=red>Initial</color> to <color=red>UploadRequestSent</color>", status);
        Assert.Contains("from <color=red>DownloadFilesSent</color> to <color=red>Completed</color>", status);
        // The random file name is read back from the status text.
        string path = Regex.Match(status, "PDF saved to (Assets/Resources/[A-Za-z0-9]+\\.pdf)").Groups[1].Value;
        Assert.Equal("%PDF", Head(File.ReadAllBytes(Path.Combine(folder, path))));

        screen.Run("ok");
        // Uploading empty code must end in the error that no PDF or MIDI files are available.
        screen.Run("code");
        screen.Run("upload");
        Frames.Until(() => TextOf(screen, "statusText").Contains("Error"));
        Assert.Contains("Either no PDF and MIDI files are available!", TextOf(screen, "statusText"));
    }

    [Fact]
    public void DeviceButtonConnectsThenDisconnects()
    {
        Screen screen = Screen.Build("midi");
        MidiSelectionUIDeviceButton device = screen.Find("DeviceIN").GetComponent<MidiSelectionUIDeviceButton>();

        screen.Run("in");
        Assert.True(device.connected);
        Color connected = device.image.color;
        // A second press disconnects and changes the button colour, and the OUT device stays
        // untouched throughout.
        screen.Run("in");
        Assert.False(device.connected);
        Assert.NotEqual(connected, device.image.color);
        Assert.False(screen.Find("DeviceOUT").GetComponent<MidiSelectionUIDeviceButton>().connected);
    }
}
