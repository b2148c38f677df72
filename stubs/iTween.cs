// Stand-in for iTween, a third-party animation library: a small working replacement of the one call
// that the scripts make.
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float time, elapsed;

    /// <summary>
    /// Puts the object at from and moves it back to where it stood over time seconds of frames. A newer
    /// call on the same object replaces the older.
    /// </summary>
    public static void MoveFrom(GameObject target, Vector3 from, float time)
    {
        var tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        (tween.from, tween.to, tween.time, tween.elapsed) = (from, target.transform.position, time, 0f);
        target.transform.position = from;
    }

    void Update()
    {
        if (elapsed >= time) return;
        elapsed = System.MathF.Min(elapsed + Time.deltaTime, time);
        transform.position = from + (to - from) * (elapsed / time);
    }
}
