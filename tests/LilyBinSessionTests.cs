/*
 * These tests drive LilyBinSession against the local engraving server that Frames starts, stepping
 * frames until the session reaches Completed or Error. The session's callbacks record each state
 * reached, each error message and each finish. Two tests swap in their own URLs: one uses a
 * download listener that the test controls, the other a port where nothing listens.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LilyBin;
using Xunit;

public class LilyBinSessionTests
{
    /// <summary>
    /// The \layout and \midi blocks make the engraver produce both a PDF and a MIDI file.
    /// </summary>
    const string Score = "\\score { { c'4 d' e' f' } \\layout { } \\midi { } }";

    readonly List<LilyBinSessionStates> states = new List<LilyBinSessionStates>();
    readonly List<string> errors = new List<string>();
    int finished;

    public LilyBinSessionTests()
    {
        Frames.StartServer();
    }

    /// <summary>
    /// Handlers are installed on the given session or on a new one. Only the target state is
    /// recorded, so Initial never appears in states.
    /// </summary>
    LilyBinSession Session(LilyBinSession session = null)
    {
        session = session ?? new LilyBinSession();
        session.OnStateChanged = (s, from, to) => states.Add(to);
        session.OnFinished = s => finished++;
        session.OnError = (s, error) => errors.Add(error);
        return session;
    }

    static void Ended(LilyBinSession session) =>
        Frames.Until(() => session.State == LilyBinSessionStates.Completed || session.State == LilyBinSessionStates.Error);

    [Fact]
    public void UploadEngravesAndDownloadsPdfAndMidi()
    {
        LilyBinSession session = Session();
        session.Upload(Score);
        Ended(session);

        Assert.Equal(LilyBinSessionStates.Completed, session.State);
        // "%PDF" and "MThd" are the opening bytes of a PDF file and of a standard MIDI file.
        Assert.StartsWith("%PDF", Encoding.ASCII.GetString(session.PDF, 0, 4));
        Assert.StartsWith("MThd", Encoding.ASCII.GetString(session.MIDI, 0, 4));
        Assert.Equal(new[] { LilyBinSessionStates.UploadRequestSent, LilyBinSessionStates.DownloadFilesSent, LilyBinSessionStates.Completed }, states);
        Assert.Equal(1, finished);
    }

    [Fact]
    public void SecondUploadKeepsTheSessionsId()
    {
        LilyBinSession session = Session();
        session.Upload(Score);
        Ended(session);
        string id = session.UploadResult.id;

        // The second upload starts on the same session. A third call while it runs must throw
        // exactly System.Exception, because Assert.Throws does not accept subclasses.
        session.Upload(Score.Replace("c'4", "g'4"));
        Assert.Throws<Exception>(() => session.Upload(Score));
        Ended(session);
        Assert.Equal(LilyBinSessionStates.Completed, session.State);
        Assert.Equal(id, session.UploadResult.id);
        Assert.Equal(2, finished);
    }

    [Fact]
    public void CodeThatCannotBeEngravedEndsInError()
    {
        // Both the empty code and an unclosed score give no files, and each ends in Error without
        // finishing.
        foreach (string code in new[] { string.Empty, "\\score { { c'4 d'" })
        {
            LilyBinSession session = Session();
            session.Upload(code);
            Ended(session);
            Assert.Equal(LilyBinSessionStates.Error, session.State);
        }
        Assert.Equal(new[] { "Either no PDF and MIDI files are available!", "Either no PDF and MIDI files are available!" }, errors);
        Assert.Equal(0, finished);
    }

    [Fact]
    public void ScoreWithoutMidiFinishesWithThePdfAlone()
    {
        LilyBinSession session = Session();
        // Without a \score block holding \midi, only a PDF is engraved, so the upload reports no
        // MIDI and the session's MIDI stays null.
        session.Upload("{ c'4 d' e' f' }");
        Ended(session);

        Assert.Equal(LilyBinSessionStates.Completed, session.State);
        Assert.False(session.UploadResult.files.midi);
        Assert.Null(session.MIDI);
        Assert.StartsWith("%PDF", Encoding.ASCII.GetString(session.PDF, 0, 4));
    }

    [Fact]
    public void NewUploadAfterAFailedDownloadDropsTheEarlierUploadsOtherDownload()
    {
        // Downloads from here: every PDF is missing, and the MIDI answers only once released.
        int port = Frames.FreePort();
        HttpListener files = new HttpListener();
        files.Prefixes.Add($"http://127.0.0.1:{port}/");
        files.Start();
        ManualResetEventSlim release = new ManualResetEventSlim();
        Task.Run(() =>
        {
            while (true)
            {
                HttpListenerContext context = files.GetContext();
                // Each request is answered on its own task, so a held MIDI download never delays
                // the 404 answer for the PDF.
                Task.Run(() =>
                {
                    bool midi = context.Request.Url.AbsolutePath.EndsWith(".midi");
                    if (midi)
                        release.Wait();
                    context.Response.StatusCode = midi ? 200 : 404;
                    context.Response.Close();
                });
            }
        });

        // Uploads go to the generator named by LILYBIN_GENERATOR_URL and downloads to the listener
        // above. The first upload ends in Error when its PDF is missing, while its MIDI download
        // still hangs. After the second upload, that old MIDI reply is released, and the 300 ms
        // sleep lets it arrive before the frames resume. The assertions then show that it adds no
        // third round, no completion and no extra error.
        LilyBinSession session = Session(new LilyBinSession(Environment.GetEnvironmentVariable("LILYBIN_GENERATOR_URL"), $"http://127.0.0.1:{port}/"));
        session.Upload(Score);
        Ended(session);
        session.Upload(Score);
        release.Set();
        Thread.Sleep(300);
        Ended(session);
        files.Stop();

        Assert.Equal(new[] { LilyBinSessionStates.UploadRequestSent, LilyBinSessionStates.DownloadFilesSent, LilyBinSessionStates.Error,
            LilyBinSessionStates.UploadRequestSent, LilyBinSessionStates.DownloadFilesSent, LilyBinSessionStates.Error }, states);
        Assert.Equal(2, errors.Count);
        Assert.All(errors, error => Assert.StartsWith("OnDownloadPDFFinished", error));
    }

    [Fact]
    public void ServerThatIsNotThereEndsInError()
    {
        // FreePort gives a port on which nothing listens, so the upload request itself fails.
        string server = "http://127.0.0.1:" + Frames.FreePort();
        LilyBinSession session = Session(new LilyBinSession(server + "/prepare_preview/stable", server + "/scores/"));
        session.Upload(Score);
        Ended(session);

        Assert.Equal(LilyBinSessionStates.Error, session.State);
        Assert.StartsWith("OnUploadRequestFinished - Request Finished with Error!", Assert.Single(errors));
    }
}
