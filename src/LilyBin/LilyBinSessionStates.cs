/*
 * Steps of a LilyBin upload session, which ends in Completed or Error.
 */
namespace LilyBin
{
    public enum LilyBinSessionStates
    {
        Initial,
        UploadRequestSent,
        DownloadFilesSent,
        Completed,
        Error
    }
}
