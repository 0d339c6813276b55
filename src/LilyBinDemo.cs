/*
 * Unity component that sends the input field's text through a LilyBinSession and reports progress
 * in a status panel. Awake hooks up the session's three callbacks and shows the editor panel.
 * UploadScore swaps to the status panel, clears its text and starts the upload. The callbacks then
 * append state changes and errors to that text. On completion the PDF and MIDI bytes are written
 * under Assets/Resources, and the Ok button returns to the editor.
 */
using System.IO;

using UnityEngine;
using UnityEngine.UI;

using BestHTTP;
using LilyBin;

public class LilyBinDemo : MonoBehaviour
{
    public GameObject editorPanel;
    public InputField scoreInputField;

    public GameObject statusPanel;
    public Text statusText;
    public Button statusOk;

    /// <summary>
    /// One session is reused for every upload from this component and always posts with the stable
    /// generator version.
    /// </summary>
    LilyBinSession lilyBinSession = new LilyBinSession(LilyBinSession.STABLE);

    void Awake()
    {
        // Plain assignment replaces any listener already set on these session fields rather than
        // adding to it.
        lilyBinSession.OnFinished = LilyBin_OnFinished;
        lilyBinSession.OnError = LilyBin_OnError;
        lilyBinSession.OnStateChanged = LilyBin_OnStateChanged;
        
        editorPanel.gameObject.SetActive(true);
        statusPanel.gameObject.SetActive(false);
    }

    public void UploadScore()
    {
        editorPanel.gameObject.SetActive(false);
        statusPanel.gameObject.SetActive(true);
        statusText.text = string.Empty;
        // Upload throws while a previous upload or its downloads are still running; the panel
        // then shows why, and the running upload's messages follow.
        try
        {
            lilyBinSession.Upload(scoreInputField.text);
        }
        catch (System.Exception e)
        {
            statusText.text = e.Message;
        }
    }

    public void StatusPanel_OkButton()
    {
        editorPanel.gameObject.SetActive(true);
        statusPanel.gameObject.SetActive(false);
    }

    void LilyBin_OnFinished(LilyBinSession session)
    {
        statusText.text += "\n\nFinished uploading and downloading!";

        if (!Directory.Exists("Assets/Resources/"))
            Directory.CreateDirectory("Assets/Resources/");

        // Each file is written only when the upload result marks it available, since otherwise its
        // byte array on the session stays null.
        if (session.UploadResult.files.pdf)
        {
            var path = "Assets/Resources/" + session.UploadResult.id + ".pdf";
            File.WriteAllBytes(path, session.PDF);
            statusText.text += "\nPDF saved to " + path;
        }

        if (session.UploadResult.files.midi)
        {
            var path = "Assets/Resources/" + session.UploadResult.id + ".midi";
            File.WriteAllBytes(path, session.MIDI);
            statusText.text += "\nMIDI saved to " + path;
        }
    }

    void LilyBin_OnError(LilyBinSession session, string error)
    {
        statusText.text += string.Format("\n\nError uploading or downloading: <color=red>{0}</color>", error);
    }

    void LilyBin_OnStateChanged(LilyBinSession session, LilyBinSessionStates oldState, LilyBinSessionStates newState)
    {
        // The text accumulates, so each transition adds one more line below the earlier messages.
        statusText.text += string.Format("\nSession's state changed from <color=red>{0}</color> to <color=red>{1}</color>", oldState.ToString(), newState.ToString());
    }
}
