/*
 * Slides the logo sprite in from startTransform's position to where it sat at Awake, after a
 * delay, playing the attached AudioSource as the slide starts. When the slide finishes and
 * logoShake is set, the parent object is rocked about z with a looping eased rotation tween.
 * CancelTween stops the slide and puts the sprite back at its resting position.
 */
using UnityEngine;
using Holoville.HOTween;

public class LogoAnimator : MonoBehaviour {

    public GameObject sprite;
    public GameObject parentGO;
    public Transform startTransform;
    public float delay;
    public float animationDuration;

    public bool logoShake;
    public float shakeAmount;
    public float shakeDuration;
    public int numberOfShakes;

    private float timer;

    private Tweener bikeTween;

    private Vector3 startPos;

    private void Awake()
    {
        // The resting position is recorded before the From tween is built, so CancelTween has a
        // place to restore the sprite to.
        startPos = new Vector3(sprite.transform.position.x, sprite.transform.position.y, sprite.transform.position.z);
        SetTween();
    }

    private void SetTween()
    {
        TweenParms bikeParms = new TweenParms();

        bikeParms.Prop("position", startTransform.position);
        bikeParms.Delay(delay);
        bikeParms.AutoKill(true);
        bikeParms.Ease(EaseType.Linear);

        bikeParms.OnStart(PlaySFX);
        bikeParms.OnComplete(OnComplete);

        bikeTween = HOTween.From(sprite.gameObject.transform, animationDuration, bikeParms);
    }

    public void PlaySFX()
    {
        GetComponent<AudioSource>().Play();
    }

    public void OnComplete()
    {
        if (!logoShake)
            return;

        //Shake is additive, so unshake first.
        parentGO.transform.Rotate(new Vector3(0, 0, -shakeAmount));

        TweenParms shakeParms = new TweenParms();

        shakeParms.Prop("localRotation", new Vector3(0, 0, shakeAmount));
        // numberOfShakes sets how many times the rotation to shakeAmount repeats.
        shakeParms.Loops(numberOfShakes);
        shakeParms.Ease(EaseType.EaseInOutQuad);

        HOTween.To(parentGO.transform, shakeDuration, shakeParms);
    }

    public void CancelTween()
    {
        if (bikeTween == null)
            return;

        bikeTween.Kill();
        sprite.transform.position = startPos;
    }
}
