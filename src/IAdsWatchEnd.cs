/// <summary>
/// Two callbacks, one for a granted reward and one for closing the video.
/// </summary>
public interface IAdsWatchEnd{

    void OnRewared();

    void OnCloseVideo();
}
