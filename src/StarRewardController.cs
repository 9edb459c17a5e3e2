/*
 * Builds three legacy clips at start, each moving this UI element's anchored position along a
 * randomized three-key path from a fixed start to the shared end point (-327, 891), and plays one
 * by name on request. The paths are randomized once per instance, so repeated plays of a clip
 * follow the same path until the object is recreated. Awake must find the Animation component
 * before Start adds the clips, and the play methods work only after Start has run.
 */
using UnityEngine;

public class StarRewardController : MonoBehaviour
{
    private Animation _animation;
    private string _clipName = "MoveStar";

    void Awake()
    {
        // Needs an Animation component on the same GameObject; without one this is null and the
        // clip setup in Start throws.
        _animation = GetComponent<Animation>();
    }

    // Start is called before the first frame update
    void Start()
    {
        MoveRewardedVideo();
        MoveFromDailyCheckin();
        InitMoveGiftCode();
    }

    public void MoveRewardedVideo()
    {
        AnimationClip moveStarAnimation = new AnimationClip();
        moveStarAnimation.name = "MoveStar";
        // The legacy Animation component plays only clips marked legacy, so without this flag Play
        // would not run the clip.
        moveStarAnimation.legacy = true;

        // Clip length is 0.8 to 1.5 seconds; since it is at least 0.8, the middle key at 0.4 s
        // always comes before the last one.
        float time = UnityEngine.Random.RandomRange(0.8f, 1.5f);

        // Position - X
        Keyframe[] keysPosX;
        AnimationCurve curvePosX;
        keysPosX = new Keyframe[3];
        keysPosX[0] = new Keyframe(0.0f, 91.0f);
        // Example: if the random value is 20, x goes from 91 to 20 at 0.4 s and on to -327 at the
        // end, with the curve smoothing between keys.
        keysPosX[1] = new Keyframe(.4f, UnityEngine.Random.RandomRange(-50f, 50f));
        keysPosX[2] = new Keyframe(time, -327f);
        curvePosX = new AnimationCurve(keysPosX);
        // An empty path targets the RectTransform on this same object and drives only the x of its
        // anchored position.
        moveStarAnimation.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.x", curvePosX);

        // Position - Y
        Keyframe[] keysPosY = new Keyframe[3];
        keysPosY[0] = new Keyframe(0.0f, 2.0f);
        keysPosY[1] = new Keyframe(.4f, UnityEngine.Random.RandomRange(0f, -100f));
        keysPosY[2] = new Keyframe(time, 891.0f);
        AnimationCurve curvePosY = new AnimationCurve(keysPosY);
        moveStarAnimation.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.y", curvePosY);

        // The clip is stored under its own name, which MoveStar plays by the same literal, so
        // renaming one without the other breaks playback.
        _animation.AddClip(moveStarAnimation, moveStarAnimation.name);
    }

    public void MoveFromDailyCheckin()
    {
        AnimationClip moveStarAnimation = new AnimationClip();
        moveStarAnimation.name = "MoveCheckin";
        moveStarAnimation.legacy = true;

        float time = UnityEngine.Random.RandomRange(0.8f, 1.5f);

        // Position - X
        Keyframe[] keysPosX;
        AnimationCurve curvePosX;
        keysPosX = new Keyframe[3];
        keysPosX[0] = new Keyframe(0.0f, -141.0f);
        keysPosX[1] = new Keyframe(.4f, UnityEngine.Random.RandomRange(-300f, -100f));
        keysPosX[2] = new Keyframe(time, -327f);
        curvePosX = new AnimationCurve(keysPosX);
        moveStarAnimation.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.x", curvePosX);

        // Position - Y
        Keyframe[] keysPosY = new Keyframe[3];
        keysPosY[0] = new Keyframe(0.0f, 767.0f);
        keysPosY[1] = new Keyframe(.4f, UnityEngine.Random.RandomRange(600f, 700f));
        keysPosY[2] = new Keyframe(time, 891.0f);
        AnimationCurve curvePosY = new AnimationCurve(keysPosY);
        moveStarAnimation.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.y", curvePosY);

        _animation.AddClip(moveStarAnimation, moveStarAnimation.name);
    }

    public void InitMoveGiftCode()
    {
        AnimationClip moveStarGiftCode = new AnimationClip();
        moveStarGiftCode.name = "MoveGiftCode";
        moveStarGiftCode.legacy = true;

        float time = UnityEngine.Random.RandomRange(0.8f, 1.5f);

        // Position - X
        Keyframe[] keysPosX;
        AnimationCurve curvePosX;
        keysPosX = new Keyframe[3];
        keysPosX[0] = new Keyframe(0.0f, 180f);
        keysPosX[1] = new Keyframe(.4f, UnityEngine.Random.RandomRange(-100f, 100f));
        keysPosX[2] = new Keyframe(time, -327f);
        curvePosX = new AnimationCurve(keysPosX);
        moveStarGiftCode.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.x", curvePosX);

        // Position - Y
        Keyframe[] keysPosY = new Keyframe[3];
        keysPosY[0] = new Keyframe(0.0f, 140f);
        keysPosY[1] = new Keyframe(.4f, UnityEngine.Random.RandomRange(60f, 160f));
        keysPosY[2] = new Keyframe(time, 891.0f);
        AnimationCurve curvePosY = new AnimationCurve(keysPosY);
        moveStarGiftCode.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.y", curvePosY);

        _animation.AddClip(moveStarGiftCode, moveStarGiftCode.name);
    }

    /// <summary>
    /// Plays whichever clip was added under this name; called before Start, no such clip exists
    /// yet.
    /// </summary>
    public void MoveStar()
    {
        _animation.Play("MoveStar");
    }

    public void MoveCheckin()
    {
        _animation.Play("MoveCheckin");
    }

    public void MoveGiftCode()
    {
        _animation.Play("MoveGiftCode");
    }
}
