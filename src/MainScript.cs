/*
 * Drives the main screen of a score-generating app. A button press builds a Ricercare and sends
 * its LilyPond text through a LilyBin session. The session's callbacks then save the returned PDF
 * and MIDI under the persistent data path, load them into the PDF viewer and MIDI player, and
 * re-enable the buttons. Buttons are switched off while a generation or e-mail runs and switched
 * back on by the finishing callback or coroutine, so Play and Send stay disabled until the first
 * generation finishes. The static LilyPondScore keeps the last generated text for the e-mail
 * attachment, and Iamplaying carries playback state between PlayStop and UploadScore.
 */
using LilyBin;
using MusicBrain;
using Paroxe.PdfRenderer;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MainScript : MonoBehaviour
{
    /// <summary>
    /// Last LilyPond source built by ComposeScore; it is empty until then, and EmailScoreFinal
    /// attaches whatever it holds.
    /// </summary>
    public static string LilyPondScore = string.Empty;

    public GameObject Viewer;

    public static string username;
    public GameObject InputField;

    public GameObject GenerateQuestion;
    public GameObject CanvasGenerateWait;
    public GameObject GenerateWaitText;
    public GameObject CanvasInfo;
    public GameObject ButtonPlay;
    public GameObject PlayText;
    public GameObject ButtonSend;
    public GameObject ButtonGenerate;
    public GameObject ButtonInfo;
    public GameObject GenerateText1;
    public GameObject GenerateText2;
    public GameObject MIDIobject;
    public GameObject Zooms;

    /// <summary>
    /// Tracks whether PlayStop last started playback; only PlayStop and UploadScore change it.
    /// </summary>
    bool Iamplaying = false;

    /// <summary>
    /// Letter pool for the blinking Generate labels; ButtonAnimation picks only from its first 20
    /// characters.
    /// </summary>
    string thealphabet = "qwertyuiopasdfghjklzxcvbnm";

    /// <summary>
    /// One session, created with the STABLE setting, is reused for every generation.
    /// </summary>
    private LilyBinSession lilyBinSession = new LilyBinSession(LilyBinSession.STABLE);

    #region MAIN MENU SCREEN

    void Awake()
    {
        // The callbacks are attached here, before UploadScore can start any upload, so every
        // result and state change reaches this script.
        Zooms.SetActive(true);

        // LilyBin init
        lilyBinSession.OnFinished = LilyBin_OnFinished;
        lilyBinSession.OnError = LilyBin_OnError;
        lilyBinSession.OnStateChanged = LilyBin_OnStateChanged;

        // Buttons interactable off until the first attempt of generation
        ButtonPlay.GetComponent<Button>().interactable = false;
        ButtonSend.GetComponent<Button>().interactable = false;

        // Generate button blink
        StartCoroutine(ButtonAnimation());

        // Username definition
        if (!PlayerPrefs.HasKey("UserName")) PlayerPrefs.SetString("UserName", "Anonymous");
        // The line above stores "Anonymous" on a first run, so the key always exists when it is
        // read here and into the input field.
        username = PlayerPrefs.GetString("UserName");
        InputField.GetComponent<InputField>().text = PlayerPrefs.GetString("UserName");
    }

    /// <summary>
    /// The name is saved to PlayerPrefs first and then read back, so the static field always
    /// matches what is stored.
    /// </summary>
    public void UsernameUpdate()
    {
        PlayerPrefs.SetString("UserName", InputField.GetComponent<InputField>().text);
        username = PlayerPrefs.GetString("UserName");
    }

    /// <summary>
    /// Runs for the life of the object: every half second one of the two labels gets a random
    /// letter, so each label changes once a second. Integer Random.Range excludes its upper bound,
    /// so indices 0 to 19 are used.
    /// </summary>
    IEnumerator ButtonAnimation()
    {
        while (true)
        {

            yield return new WaitForSeconds(0.5f);
            GenerateText1.GetComponent<Text>().text = thealphabet.Substring(UnityEngine.Random.Range(0, 20), 1);
            yield return new WaitForSeconds(0.5f);
            GenerateText2.GetComponent<Text>().text = thealphabet.Substring(UnityEngine.Random.Range(0, 20), 1);
        }
    }

    public void EmailScore()
    {

        StartCoroutine(EmailScoreFinal());

    }

    /// <summary>
    /// All four buttons are disabled and the wait panel is shown before the mail is built, and the
    /// yield lets the panel draw first. Both branches end in the same two-second pause, then
    /// re-enable the buttons and hide the panel.
    /// </summary>
    IEnumerator EmailScoreFinal()
    {
        // disable some buttons
        ButtonPlay.GetComponent<Button>().interactable = false;
        ButtonSend.GetComponent<Button>().interactable = false;
        ButtonInfo.GetComponent<Button>().interactable = false;
        ButtonGenerate.GetComponent<Button>().interactable = false;

        // switch to panel
        CanvasGenerateWait.SetActive(true);
        GenerateWaitText.GetComponent<Text>().text = "Wait!";

        yield return 0;

        UT.MailMessage mail = new UT.MailMessage()
        .SetSubject("A new Ricercare!")
        .SetBody(String.Empty)
        .SetBodyHtml(true);

        mail.AddTo("scores@composer.example");
        mail.AddAttachment(Application.persistentDataPath + "/PdfGEN.pdf");
        // The PDF is attached from the file written by LilyBin_OnFinished, while the LilyPond text
        // is attached from memory under the name TxtGEN.txt.
        mail.AddAttachment(LilyPondScore, "TxtGEN.txt");

        yield return new WaitForSeconds(0.5f);
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {

            Debug.Log("<color=green>Email sent!!</color>");
            yield return new WaitForSeconds(1f);

            UT.Mail.Compose(mail, "Send a new Ricercare!");

            yield return new WaitForSeconds(0.5f);

            GenerateWaitText.GetComponent<Text>().text = "Thanks!";

        }
        else
        {
            yield return new WaitForSeconds(1.5f);
            CanvasInfo.SetActive(false);
            CanvasGenerateWait.SetActive(true);
            Debug.Log("<color=red>Error: Email NOT sent!!</color>");
            GenerateWaitText.GetComponent<Text>().text = "There is no Network Connection!";

        }

        yield return new WaitForSeconds(2f);
        // enable some buttons
        ButtonPlay.GetComponent<Button>().interactable = true;
        ButtonSend.GetComponent<Button>().interactable = true;
        ButtonInfo.GetComponent<Button>().interactable = true;
        ButtonGenerate.GetComponent<Button>().interactable = true;
        // remove panel
        CanvasGenerateWait.SetActive(false);

    }

    /// <summary>
    /// Reachability is checked before asking whether to generate. When offline, the wait panel
    /// shows a message and Generate and Info are enabled, but this method does not hide the panel.
    /// </summary>
    public void WantToUpload()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {

            CanvasInfo.SetActive(false);
            GenerateQuestion.SetActive(true);
        }
        else
        {
            CanvasInfo.SetActive(false);
            CanvasGenerateWait.SetActive(true);
            GenerateWaitText.GetComponent<Text>().text = "There is no Network Connection!";

            // enable some buttons
            ButtonGenerate.GetComponent<Button>().interactable = true;
            ButtonInfo.GetComponent<Button>().interactable = true;


        }
    }

    /// <summary>
    /// When the flag is false this starts the MIDI player and shows the stop glyph; otherwise it
    /// stops the player and shows '&gt;'. The flag flips after either branch.
    /// </summary>
    public void PlayStop()
    {
        if (Iamplaying == false)
        {
            MIDIobject.GetComponent<MidiSeqKaraokeScript>().Play(false);
            PlayText.GetComponent<Text>().text = "\u25A0";
        }
        else
        {
            MIDIobject.GetComponent<MidiSeqKaraokeScript>().Stop();
            PlayText.GetComponent<Text>().text = ">";
        }
        Iamplaying = !Iamplaying;
    }

    /// <summary>
    /// Starts a generation. Playback is stopped, the flag ends up false, the question is replaced
    /// by the wait panel, and ComposeScore starts. The buttons are disabled in the same frame,
    /// because the coroutine yields before uploading. The finishing or error callback turns
    /// Generate and Info back on.
    /// </summary>
    public void UploadScore()
    {
        if (Iamplaying == true)
        {
            MIDIobject.GetComponent<MidiSeqKaraokeScript>().Stop();
            PlayText.GetComponent<Text>().text = ">";
            Iamplaying = !Iamplaying;
        }

        MIDIobject.GetComponent<MidiSeqKaraokeScript>().Stop();
        PlayText.GetComponent<Text>().text = ">";

        GenerateQuestion.SetActive(false);
        CanvasGenerateWait.SetActive(true);

        StartCoroutine(ComposeScore());

        // disable some buttons
        ButtonPlay.GetComponent<Button>().interactable = false;
        ButtonSend.GetComponent<Button>().interactable = false;
        ButtonGenerate.GetComponent<Button>().interactable = false;
        ButtonInfo.GetComponent<Button>().interactable = false;
    }

    public void DontUploadScore()
    {
        GenerateQuestion.SetActive(false);
    }

    /// <summary>
    /// Toggles the info panel and always closes the generate question.
    /// </summary>
    public void InfoButton()
    {
        if (!CanvasInfo.activeSelf)
        {
            CanvasInfo.SetActive(true);
        }
        else
        {
            CanvasInfo.SetActive(false);
        }
        GenerateQuestion.SetActive(false);
    }

    public void ApplicationExit()
    {
        Application.Quit();
    }

    #endregion

    #region ROUTINES FOR SCORE GENERATION

    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    /// <summary>
    /// Each file type reported in the upload result is handled on its own: an existing file is
    /// deleted, the new bytes are written, and they are loaded into the viewer or MIDI player. The
    /// wait panel is hidden only when a PDF came back.
    /// </summary>
    void LilyBin_OnFinished(LilyBinSession session)
    {
        Debug.Log("Finished uploading and downloading!");
        Debug.Log(string.Format("Session ID: <color=green>{0}</color>", session.UploadResult.id));
        if (session.UploadResult.files.pdf == true)
        {
            if (File.Exists(Application.persistentDataPath + "/PdfGEN.pdf"))
            {
                File.Delete(Application.persistentDataPath + "/PdfGEN.pdf");
                Debug.Log("PdfGEN.pdf <color=orange>deleted</color>");
            }
            File.WriteAllBytes(Application.persistentDataPath + "/PdfGEN.pdf", session.PDF);
            Debug.Log("PdfGEN.pdf <color=orange>written</color>");

            // put the new file into the pdf viewer
            Viewer.GetComponent<PDFViewer>().LoadDocumentWithBuffer(session.PDF, string.Empty, 0);
            Debug.Log("PdfGEN.pdf <color=orange>loaded</color> into pdf viewer");

            // remove panel
            CanvasGenerateWait.SetActive(false);

        }

        if (session.UploadResult.files.midi == true)
        {
            if (File.Exists(Application.persistentDataPath + "/MidiGEN.mid"))
            {
                File.Delete(Application.persistentDataPath + "/MidiGEN.mid");
                Debug.Log("MidiGEN.mid <color=yellow>deleted</color>");
            }
            File.WriteAllBytes(Application.persistentDataPath + "/MidiGEN.mid", session.MIDI);
            Debug.Log("MidiGEN.mid <color=yellow>written</color>");

            // put the new file into the midi player
            AudioClip audioclip = new AudioClip();
            // The same empty AudioClip is passed for both clip arguments of Initialize.
            MIDIobject.GetComponent<MidiSeqKaraokeScript>().Initialize(session.MIDI, audioclip, audioclip);
            Debug.Log("MidiGEN.mid <color=yellow>loaded</color> into midi player");

        }

        // Generate and Info come back at once, while Play and Send follow one second later through
        // WaitForButtons.
        StartCoroutine(WaitForButtons());

        // enable some buttons
        ButtonGenerate.GetComponent<Button>().interactable = true;
        ButtonInfo.GetComponent<Button>().interactable = true;

    }

    IEnumerator WaitForButtons()
    {
        yield return new WaitForSeconds(1f);
        ButtonPlay.GetComponent<Button>().interactable = true;
        ButtonSend.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// The wait panel stays up showing the error text. Only Generate and Info are re-enabled, so
    /// Play and Send stay disabled from UploadScore.
    /// </summary>
    void LilyBin_OnError(LilyBinSession session, string error)
    {
        Debug.Log(string.Format("Error uploading or downloading: <color=red>{0}</color>", error));

        GenerateWaitText.GetComponent<Text>().text = "Network Connection Lost!";

        // enable some buttons
        ButtonGenerate.GetComponent<Button>().interactable = true;
        ButtonInfo.GetComponent<Button>().interactable = true;

    }

    void LilyBin_OnStateChanged(LilyBinSession session, LilyBinSessionStates oldState, LilyBinSessionStates newState)
    {

        Debug.Log(string.Format("Session's state changed from <color=green>{0}</color> to <color=green>{1}</color>", oldState.ToString(), newState.ToString()));

        // States are matched by their names as strings, so renaming these enum members would stop
        // the text updates without any error. Other states leave the text unchanged.
        if (newState.ToString() == "UploadRequestSent")
        {
            GenerateWaitText.GetComponent<Text>().text = "...composing...";
        }
        else if (newState.ToString() == "DownloadFilesSent")
        {
            GenerateWaitText.GetComponent<Text>().text = "...engraving...";
        }

    }

    /// <summary>
    /// Builds the Ricercare synchronously and stores its LilyPond text in the static field for the
    /// later e-mail. It then waits one second, so the reasoning text stays up at least that long,
    /// and starts the upload, whose progress arrives through the callbacks wired in Awake.
    /// </summary>
    IEnumerator ComposeScore()
    {
        GenerateWaitText.GetComponent<Text>().text = "...reasoning...";

        Ricercare ricercare = new Ricercare();
        LilyPondScore = ricercare.lilypond;

        yield return new WaitForSeconds(1f);
        lilyBinSession.Upload(LilyPondScore);
    }

    #endregion
}
