using UnityEngine;

/// <summary>
/// When enabled, pushes every affected body with an impulse explosion. Then it records the first
/// body's local transform every physics step, and when disabled turns that into a legacy Animation
/// clip that replays the motion.
/// </summary>
public class ExpressForce : MonoBehaviour
{
    public float force = 10f;
    public float upForce = 2f;
    public float radius = 1f;
    public AnimationClip clip;

    float startTime;

    public Rigidbody[] affected;

    private void OnEnable()
    {
        // A new clip and new curves on each enable, timed from this run's start; the first body
        // is freed from the last replay.
        clip = new AnimationClip();
        clip.legacy = true;
        startTime = 0f;
        curveX = new AnimationCurve(); curveY = new AnimationCurve(); curveZ = new AnimationCurve();
        curveRX = new AnimationCurve(); curveRY = new AnimationCurve(); curveRZ = new AnimationCurve(); curveRW = new AnimationCurve();
        affected[0].isKinematic = false;

        foreach (Rigidbody rigid in affected)
        {
            rigid.AddExplosionForce(force, transform.position, radius, upForce, ForceMode.Impulse);
        }
    }

    public AnimationCurve curveX = new AnimationCurve();
    public AnimationCurve curveY = new AnimationCurve();
    public AnimationCurve curveZ = new AnimationCurve();

    public AnimationCurve curveRX = new AnimationCurve();
    public AnimationCurve curveRY = new AnimationCurve();
    public AnimationCurve curveRZ = new AnimationCurve();
    public AnimationCurve curveRW = new AnimationCurve();
    private void FixedUpdate()
    {
        // startTime of 0 means "not started", so it is set lazily on the first physics step.
        if (startTime == 0f) startTime = Time.realtimeSinceStartup;
        // Times use real time, so a changed Time.timeScale makes the recorded clip play at a
        // different speed from the original motion.
        Keyframe key = new Keyframe(Time.realtimeSinceStartup - startTime, 0f, 0f, 0f);
        key.value = affected[0].transform.localPosition.x;
        curveX.AddKey(key);
        key.value = affected[0].transform.localPosition.y;
        curveY.AddKey(key);
        key.value = affected[0].transform.localPosition.z;
        curveZ.AddKey(key);

        // The raw quaternion components are recorded, one curve per component, so the clip rebinds
        // all four of localRotation.
        key.value = affected[0].transform.localRotation.x;
        curveRX.AddKey(key);
        key.value = affected[0].transform.localRotation.y;
        curveRY.AddKey(key);
        key.value = affected[0].transform.localRotation.z;
        curveRZ.AddKey(key);
        key.value = affected[0].transform.localRotation.w;
        curveRW.AddKey(key);
    }

    private void OnDisable()
    {
        clip.SetCurve(string.Empty, typeof(Transform), "localPosition.x", curveX);
        clip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", curveY);
        clip.SetCurve(string.Empty, typeof(Transform), "localPosition.z", curveZ);

        clip.SetCurve(string.Empty, typeof(Transform), "localRotation.x", curveRX);
        clip.SetCurve(string.Empty, typeof(Transform), "localRotation.y", curveRY);
        clip.SetCurve(string.Empty, typeof(Transform), "localRotation.z", curveRZ);
        clip.SetCurve(string.Empty, typeof(Transform), "localRotation.w", curveRW);

        // SetCurve on a clip created at run time needs a legacy clip and the legacy Animation
        // component, which is why one is added here (once).
        if (!affected[0].GetComponent<Animation>()) affected[0].gameObject.AddComponent<Animation>();
        affected[0].GetComponent<Animation>().AddClip(clip, "anim");

        // The Rigidbody is made kinematic so physics stops fighting the animation playback.
        affected[0].isKinematic = true;
        affected[0].GetComponent<Animation>().Play("anim");
    }
}
