using System;
using BestHTTP;
using LitJson;

namespace LilyBin
{
    /// <summary>
    /// Helper class to create the json object sent to the server.
    /// </summary>
    public sealed class Score
    {
        public string code;
        public string id;
        public string version;
    }

    /// <summary>
    /// Helper class for the result of the upload request.
    /// </summary>
    public sealed class UploadResult
    {
        public string stdout;
        public string stderr;
        public string id;
        public Files files;
    }

    /// <summary>
    /// Helper class used by UploadResult class for the result of the upload request.
    /// </summary>
    public sealed class Files
    {
        public bool pdf;
        public bool midi;
    }

    /// <summary>
    /// A session represents on lilypond code at a time. When you starts an upload it sends the last uploaded code to the server again. 
    /// </summary>
    public sealed class LilyBinSession
    { 
        /// <summary>
        /// Only these version strings are predefined. The chosen one is sent as score.version with
        /// every upload.
        /// </summary>
        public const string STABLE = "stable";
        public const string UNSTABLE = "unstable";

        /// <summary>
        /// This event is called when both Upload and its files are succesfully downloaded.
        /// </summary>
        public System.Action<LilyBinSession> OnFinished;

        /// <summary>
        /// This event is called when an error occoured in the upload process.
        /// </summary>
        public System.Action<LilyBinSession, string> OnError;

        /// <summary>
        /// This event is called when the session's state changes.
        /// </summary>
        public System.Action<LilyBinSession, LilyBinSessionStates, LilyBinSessionStates> OnStateChanged;

        /// <summary>
        /// The address where the code will be sent.
        /// </summary>
        private Uri GeneratorUri = new Uri(Environment.GetEnvironmentVariable("LILYBIN_GENERATOR_URL") ?? "https://7icpm9qr6a.execute-api.us-west-2.amazonaws.com/prod/prepare_preview/stable");

        /// <summary>
        /// The prefix to which you have to attach the id downloaded in the json result.
        /// </summary>
        private string DownloadUrl = Environment.GetEnvironmentVariable("LILYBIN_DOWNLOAD_URL") ?? "https://s3-us-west-2.amazonaws.com/lilybin-scores/";

        /// <summary>
        /// The class used to create the json serialize.
        /// </summary>
        private Score score;

        /// <summary>
        /// Contains the result of the last upload requests.
        /// </summary>
        public UploadResult UploadResult { get; private set; }

        /// <summary>
        /// Contains the downloaded data. It's null if the upload's json result's files.pdf field is false.
        /// </summary>
        public byte[] PDF { get; private set; }

        /// <summary>
        /// Contains the downloaded data. It's null if the upload's json result's files.midi field is false.
        /// </summary>
        public byte[] MIDI { get; private set; }

        /// <summary>
        /// Contains the session's current state. You might want listen the OnStateChanged event instead.
        /// </summary>
        public LilyBinSessionStates State { get; private set; }

        /// <summary>
        /// The download requests of the last upload. A reply to any other request belongs to an
        /// earlier upload and is dropped.
        /// </summary>
        private HTTPRequest pdfRequest, midiRequest;


        /// <summary>
        /// Initializes the LilyBinSession with the last stable version
        /// </summary>
        public LilyBinSession(string version = LilyBinSession.STABLE)
        {
            // One Score is reused for every upload, so the id stored from the last result is sent
            // again with the next upload's code.
            score = new Score();
            score.version = version;
            State = LilyBinSessionStates.Initial;
        }

        /// <summary>
        /// Initializes the LilyBinSession with custom API endpoints and generator's version.
        /// </summary>
        public LilyBinSession(string generatorUrl, string downloadUrl, string version = LilyBinSession.STABLE) : this(version)
        {
            // This runs after this(version), so score already exists. The URL must be absolute, or
            // the Uri constructor throws.
            GeneratorUri = new Uri(generatorUrl);
            // Used as a plain prefix. The id and ".pdf" or ".midi" are appended with no separator,
            // so it must end with '/'.
            DownloadUrl = downloadUrl;
        }

        /// <summary>
        /// Sends the code string to the server and downloads its result (if the server sent no result already) if succeeds.
        /// </summary>
        public void Upload(string code)
        {
            // Only these two states reject a call. Initial, Completed and Error all allow a new
            // upload, which discards the previous results.
            if (State == LilyBinSessionStates.UploadRequestSent)
                throw new Exception("Already processing an Upload request!");

            if (State == LilyBinSessionStates.DownloadFilesSent)
                throw new Exception("Already downloading last Upload request's results!");

            // Cleared before sending, so the completion checks in the download callbacks never see
            // data from an earlier upload, whose downloads may still be running after an error.
            PDF = null;
            MIDI = null;
            UploadResult = null;
            pdfRequest = midiRequest = null;
            
            HTTPRequest request = new HTTPRequest(GeneratorUri, HTTPMethods.Post, OnUploadRequestFinished);
            request.DisableCache = true;
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            score.code = code;
            // Serializes code, id and version together. The code is assigned just above, so it
            // always matches this upload.
            request.RawData = System.Text.Encoding.UTF8.GetBytes(JsonMapper.ToJson(score));
            request.Send();
            // Set after Send(). If Send() throws, the session keeps its previous state and can be
            // uploaded again.
            ChangeStateTo(LilyBinSessionStates.UploadRequestSent);
        }

        /// <summary>
        /// Callback for the upload request.
        /// </summary>
        private void OnUploadRequestFinished(HTTPRequest req, HTTPResponse resp)
        {
            // Request states not listed here fall through without raising any event or changing
            // state.
            switch (req.State)
            {
                // The request finished without any problem.
                case HTTPRequestStates.Finished:
                    if (resp.IsSuccess)
                    {
                        // Parse the server's response. The result is an a json format. Something like: { "stdout": "Preparing pdf and midi for uploading...\r\n", "stderr": "", "id": "2QDUDGLTiK8gC", "files": { "pdf": true, "midi": true } }
                        try
                        {
                            // If parsing fails, UploadResult stays null from the reset in Upload,
                            // and the session moves to Error.
                            UploadResult = JsonMapper.ToObject<UploadResult>(resp.DataAsText);
                        }
                        catch (Exception ex)
                        {
                            CallOnError("Couldn't parse Upload request's result. Exception: " + ex.Message + "\n" + ex.StackTrace);
                            break;
                        }

                        // A reply missing the "files" object maps to null. The checks below and
                        // the download callbacks dereference it.
                        if (UploadResult == null || UploadResult.files == null)
                        {
                            CallOnError("No 'Result' or 'Result.files'");
                            return;
                        }

                        // Stored on the shared Score so the next Upload sends this id back to the
                        // server.
                        score.id = UploadResult.id;

                        // Both downloads can run at once. Each callback checks whether the other
                        // expected file has arrived before finishing.
                        if (UploadResult.files.pdf)
                            StartDownloadPDF();

                        if (UploadResult.files.midi)
                            StartDownloadMIDI();

                        // The state is set only after the downloads are started. If neither file
                        // is offered, the session ends in Error and nothing is downloaded.
                        if (!UploadResult.files.pdf && !UploadResult.files.midi)
                            CallOnError("Either no PDF and MIDI files are available!");
                        else
                            ChangeStateTo(LilyBinSessionStates.DownloadFilesSent);
                    }
                    else
                    {
                        // The transport succeeded but the status code was not a success, so the
                        // body is included as the server's message.
                        CallOnError(string.Format("OnUploadRequestFinished - Request Finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}", resp.StatusCode, resp.Message, resp.DataAsText));
                    }
                    break;

                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case HTTPRequestStates.Error:
                    CallOnError("OnUploadRequestFinished - Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                    break;

                // The request aborted, initiated by the user.
                case HTTPRequestStates.Aborted:
                    CallOnError("OnUploadRequestFinished - Request Aborted!");
                    break;

                // Ceonnecting to the server is timed out.
                case HTTPRequestStates.ConnectionTimedOut:
                    CallOnError("OnUploadRequestFinished - Connection Timed Out!");
                    break;

                // The request didn't finished in the given time.
                case HTTPRequestStates.TimedOut:
                    CallOnError("OnUploadRequestFinished - Processing the request Timed Out!");
                    break;
            }
        }

        /// <summary>
        /// Sends the request to download the result's PDF.
        /// </summary>
        private void StartDownloadPDF()
        {
            // Construct the uri from the uploaded result.
            var uri = DownloadUrl + UploadResult.id + ".pdf?t=" + DateTime.UtcNow.ToBinary().ToString();
            // The t parameter makes every URL unique, so no cache returns an earlier file for the
            // same id. For example, id "a" gives DownloadUrl + "a.pdf?t=" followed by a signed
            // 64-bit number from the current time.
            HTTPRequest request = pdfRequest = new HTTPRequest(new Uri(uri), OnDownloadPDFFinished);
            request.DisableCache = true;
            request.Send();
        }

        /// <summary>
        /// Sends the request to download the result's MIDI.
        /// </summary>
        private void StartDownloadMIDI()
        {
            // Same cache-busting query as the PDF request.
            var uri = DownloadUrl + UploadResult.id + ".midi?t=" + DateTime.UtcNow.ToBinary().ToString();
            HTTPRequest request = midiRequest = new HTTPRequest(new Uri(uri), OnDownloadMIDIFinished);
            request.DisableCache = true;
            request.Send();
        }

        /// <summary>
        /// Callback for the PDF Download request.
        /// </summary>
        private void OnDownloadPDFFinished(HTTPRequest req, HTTPResponse resp)
        {
            if (req != pdfRequest)
                return;

            switch (req.State)
            {
                // The request finished without any problem.
                case HTTPRequestStates.Finished:
                    if (resp.IsSuccess)
                    {
                        PDF = resp.Data;

                        // OnFinished fires only from whichever expected download lands last. If
                        // the MIDI download fails, the session reports an error and never
                        // finishes.
                        if (!UploadResult.files.midi || MIDI != null)
                            CallOnFinished();
                    }
                    else
                    {
                        CallOnError(string.Format("OnDownloadPDFFinished - Request Finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}", resp.StatusCode, resp.Message, resp.DataAsText));
                    }
                    break;

                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case HTTPRequestStates.Error:
                    CallOnError("OnDownloadPDFFinished - Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                    break;

                // The request aborted, initiated by the user.
                case HTTPRequestStates.Aborted:
                    CallOnError("OnDownloadPDFFinished - Request Aborted!");
                    break;

                // Ceonnecting to the server is timed out.
                case HTTPRequestStates.ConnectionTimedOut:
                    CallOnError("OnDownloadPDFFinished - Connection Timed Out!");
                    break;

                // The request didn't finished in the given time.
                case HTTPRequestStates.TimedOut:
                    CallOnError("OnDownloadPDFFinished - Processing the request Timed Out!");
                    break;
            }
        }

        /// <summary>
        /// Callback for the MIDI Download request.
        /// </summary>
        private void OnDownloadMIDIFinished(HTTPRequest req, HTTPResponse resp)
        {
            if (req != midiRequest)
                return;

            switch (req.State)
            {
                case HTTPRequestStates.Finished:
                    if (resp.IsSuccess)
                    {
                        MIDI = resp.Data;

                        // Mirror of the PDF check: finish now only if no PDF is expected or it has
                        // already arrived.
                        if (!UploadResult.files.pdf || PDF != null)
                            CallOnFinished();
                    }
                    else
                    {
                        CallOnError(string.Format("OnDownloadMIDIFinished - Request Finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}", resp.StatusCode, resp.Message, resp.DataAsText));
                    }
                    break;

                case HTTPRequestStates.Error:
                    CallOnError("OnDownloadMIDIFinished - Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                    break;

                case HTTPRequestStates.Aborted:
                    CallOnError("OnDownloadMIDIFinished - Request Aborted!");
                    break;

                case HTTPRequestStates.ConnectionTimedOut:
                    CallOnError("OnDownloadMIDIFinished - Connection Timed Out!");
                    break;

                case HTTPRequestStates.TimedOut:
                    CallOnError("OnDownloadMIDIFinished - Processing the request Timed Out!");
                    break;
            }
        }

        /// <summary>
        /// Changes the session's State member and calls the OnStateChanged event if there are any listeners on it.
        /// </summary>
        private void ChangeStateTo(LilyBin.LilyBinSessionStates state)
        {
            // Repeated transitions are suppressed. If both downloads fail, OnError fires twice but
            // OnStateChanged reports Error only once.
            if (State == state)
                return;

            var oldState = State;
            State = state;

            if(OnStateChanged != null)
                OnStateChanged(this, oldState, State);
        }

        /// <summary>
        /// Sets the State member and calls the OnFinished event if there are any listeners on it.
        /// </summary>
        private void CallOnFinished()
        {
            // The state becomes Completed before listeners run, so an OnFinished handler may call
            // Upload again.
            ChangeStateTo(LilyBinSessionStates.Completed);

            if (OnFinished != null)
                OnFinished(this);
        }

        /// <summary>
        /// Sets the State member and calls the OnError event if there are any listeners on it.
        /// </summary>
        private void CallOnError(string error)
        {
            // The state becomes Error before listeners run, so an OnError handler may start a new
            // Upload.
            ChangeStateTo(LilyBinSessionStates.Error);

            if (OnError != null)
                OnError(this, error);
        }
    }
}
