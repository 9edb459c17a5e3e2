/*
 * Builds one legacy clip at start that moves this UI element's anchored position from (91, 2)
 * through a random point to (429, 1188), and plays it on request. The path is randomized once, in
 * Start, so every later play repeats it.
 */
using UnityEngine;

public class StarRewardDailyTask : MonoBehaviour
{
    private Animation _animation;
    private string _clipName = "MoveStarDailyTask";

    void Awake()
    {
        _animation = GetComponent<Animation>();
    }

    // Start is called before the first frame update
    void Start()
    {
        AnimationClip moveStarAnimation = new AnimationClip();
        moveStarAnimation.name = _clipName;
        moveStarAnimation.legacy = true;

        // Duration is 0.8 to 1.5 seconds, so it always ends after the middle key at 0.4 s.
        float time = UnityEngine.Random.RandomRange(0.8f, 1.5f);

        // Position - X
        Keyframe[] keysPosX;
        AnimationCurve curvePosX;
        keysPosX = new Keyframe[3];
        keysPosX[0] = new Keyframe(0.0f, 91.0f);
        keysPosX[1] = new Keyframe(.4f, UnityEngine.Random.RandomRange(-100f, 200f));
        keysPosX[2] = new Keyframe(time, 429f);
        curvePosX = new AnimationCurve(keysPosX);
        moveStarAnimation.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.x", curvePosX);

        // Position - Y
        Keyframe[] keysPosY = new Keyframe[3];
        keysPosY[0] = new Keyframe(0.0f, 2.0f);
        keysPosY[1] = new Keyframe(.4f, UnityEngine.Random.RandomRange(-200f, -100f));
        keysPosY[2] = new Keyframe(time, 1188.0f);
        AnimationCurve curvePosY = new AnimationCurve(keysPosY);
        moveStarAnimation.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.y", curvePosY);

        _animation.AddClip(moveStarAnimation, moveStarAnimation.name);
    }

    public void PlayAnimation()
    {
        // Has no clip to play until Start has added it, and Awake must have found the Animation
        // component.
        _animation.Play(_clipName);
    }
}
