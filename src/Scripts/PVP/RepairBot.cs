/*
 * Makes a bot wander: it glides from its local position to a random point in the StartRangle to
 * EndRange box, glows while resting for one to three seconds, then starts the next glide.
 */
using UnityEngine;
using System.Collections;

public class RepairBot : MonoBehaviour {
    #region RepairBot 1
    public bool moving = false;

    public GameObject Bot1;
    public GameObject glow_1;
    public Vector3 StartRangle;
    public Vector3 EndRange;
    public float MoveSpeed = 1;
    #endregion

    void OnEnable()
    {
        // OnEnable and Start both reset and restart the wander; StopAllCoroutines and clearing
        // moving leave only the latest glide running.
        Bot1 = gameObject;
        glow_1 = Bot1.transform.FindChild("GLow").gameObject;
        glow_1.SetActive(false);
        StopAllCoroutines();
        moving = false;
        StartCoroutine(MoveFromToBot1(Bot1.transform.localPosition, new Vector3(Random.Range(StartRangle.x, EndRange.x), Random.Range(StartRangle.y, EndRange.y), 0), Random.Range(0.5f, 1.5f)));
    }
    void Start()
    {
        Bot1 = gameObject;
        glow_1 = Bot1.transform.FindChild("GLow").gameObject;
        glow_1.SetActive(false);
        StopAllCoroutines();
        moving = false;
        StartCoroutine(MoveFromToBot1(Bot1.transform.localPosition, new Vector3(Random.Range(StartRangle.x, EndRange.x), Random.Range(StartRangle.y, EndRange.y), 0), Random.Range(0.5f, 1.5f)));
    }

    IEnumerator MoveFromToBot1(Vector3 pointA, Vector3 pointB, float time)
    {
        // A call made while another glide is running does nothing.
        if (!moving)
        {
            moving = true;
            float t = 0.0f;

            while (t < 1.0f)
            {
                // t grows by frame time divided by the duration, so a 1-second glide at 60 frames
                // per second takes about 60 frames.
                t += Time.deltaTime / time;
                Bot1.transform.localPosition = Vector3.Lerp(pointA, pointB, t);
                yield return 0;
            }
            moving = false;
            glow_1.SetActive(true);
            // The integer overload of Random.Range excludes its maximum, so the rest lasts 1, 2 or
            // 3 seconds.
            yield return new WaitForSeconds(Random.Range(1, 4));
            StartCoroutine(MoveFromToBot1(Bot1.transform.localPosition, new Vector3(Random.Range(StartRangle.x, EndRange.x), Random.Range(StartRangle.y, EndRange.y), 0), Random.Range(0.5f, 1.5f)));
            glow_1.SetActive(false);
        }
    }
}
