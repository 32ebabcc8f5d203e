/*
 * Radar sweep animation on the PvP screen. Start caches two LineRenderers, its own and one on the
 * "ring" child, and creates 25 hidden marker clones of cube at growing distances and random
 * angles. It then starts two endless coroutines over the same markers. Each step lights one marker
 * with the glow sprite, draws a circle out to it, plays the scanning sound, and waits speed
 * seconds. Only the first coroutine scatters the markers again after a full cycle.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class BackgroundAnimations : MonoBehaviour {

    public float radius = 0f;//radius to be  made


    public GameObject cube;
    Vector3 startscale;
    public GameObject Radar;
    /// <summary>
    /// Bounds, in degrees, of the random angle for each marker. Random.Range with int arguments
    /// gives an int from minx up to but not including miny.
    /// </summary>
    public int minx = 180;
    public int miny = 270;
    public List<GameObject> Starts = new List<GameObject>();
    int Size;
    LineRenderer LineDrawer;
    LineRenderer LineDrawer2;
    float Theta = 0f;
    public int scaleamount = 1;

    public float speed = 0.5f; // radar  speed
    public float ThetaScale = 0.01f;
    public float RadiusMultiplayer;
    public int testindex = 6;
    public float textdelaytime = 0.1f;


    Sprite dot;
    Sprite glow;

    [ContextMenu("Run")]
    void Start() {
        Radar = this.gameObject;
        startscale = Radar.transform.localScale;
        LineDrawer = Radar.GetComponent<LineRenderer>();
        LineDrawer2 = Radar.transform.FindChild("ring").GetComponent<LineRenderer>();
        // Both lines get sorting order 30 so they draw above other sprites.
        LineDrawer.sortingOrder = 30;
        LineDrawer2.sortingOrder = 30;
        float random = Random.Range(minx, miny);
        Vector3 pos;
        pos = new Vector3(Mathf.Cos(random * Mathf.Deg2Rad), Mathf.Sin(random * Mathf.Deg2Rad), 0);
        Vector3 r = transform.TransformPoint(pos * radius);

        dot = Resources.Load<Sprite>("PVP/Images/radar/dot");
        glow = Resources.Load<Sprite>("PVP/Images/radar/glow");
        CreateStarts();
        // Reparented only after CreateStarts has placed markers using this object's own transform.
        this.transform.parent = PVP_UIController.GetSharedInstance().Radar.transform;
    }

    [ContextMenu("Change pos")]
    void ChangePos() {
        float tempRadius = radius;
        foreach (GameObject g in Starts) {
            float random = Random.Range(minx, miny);
            Vector3 pos;
            pos = new Vector3(Mathf.Cos(random * Mathf.Deg2Rad), Mathf.Sin(random * Mathf.Deg2Rad), 0);
            Vector3 r = Radar.transform.TransformPoint(pos * tempRadius);
            // A fixed z of -2 keeps the markers at the same depth.
            r.z = -2;
            g.transform.position = r;
            // The distance grows by radius for each marker, so marker i sits at (i+1)*radius. With
            // radius 10, that is 10, 20, … 250.
            tempRadius += radius;
        }
    }


    void CreateStarts() {

        float tempRadius = radius;
        for (int i = 0; i < 25; i++) {
            float random = Random.Range(minx, miny);
            Vector3 pos;
            pos = new Vector3(Mathf.Cos(random * Mathf.Deg2Rad), Mathf.Sin(random * Mathf.Deg2Rad), 0);
            Vector3 r = Radar.transform.TransformPoint(pos * tempRadius);


            GameObject g = Instantiate(cube) as GameObject;
            r.z = -2;
            g.transform.position = r;
            Starts.Add(g);
            g.transform.parent = PVP_UIController.GetSharedInstance().Radar.transform;
            // Markers start hidden; the coroutines show them one at a time.
            g.SetActive(false);
            tempRadius += radius;
        }

        StartCoroutine(RunRadarAnimation());
        StartCoroutine(RunRadarAnimation2());
    }


    IEnumerator RunRadarAnimation() {

        int index = 0;
        while (true) {
            Starts[index].GetComponent<SpriteRenderer>().sprite = dot;
            index++;
            // After the increment, the circle radius (index+1)*radius reaches the marker at index,
            // which is lit just below.
            DrawRadar((index + 1) * radius, LineDrawer);

            if (index >= Starts.Count) {
                index = 0;
                foreach (GameObject g in Starts) {
                    g.SetActive(false);
                }
                // After a full cycle all markers are hidden and given new random angles at the
                // same distances.
                ChangePos();
            }
            Starts[index].GetComponent<SpriteRenderer>().sprite = glow;
            PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Scanning");
            Starts[index].SetActive(true);

            yield return new WaitForSeconds(speed);

        }
    }

    IEnumerator RunRadarAnimation2() {

        // Starts 2 seconds later, so this ring trails the first one over the same markers.
        yield return new WaitForSeconds(2f);
        int index = 0;
        while (true) {

            Starts[index].GetComponent<SpriteRenderer>().sprite = dot;
            index++;
            DrawRadar((index + 1) * radius, LineDrawer2);

            // This loop only hides the markers on wrap and leaves repositioning to
            // RunRadarAnimation.
            if (index >= Starts.Count) {
                index = 0;
                foreach (GameObject g in Starts) {
                    g.SetActive(false);
                }
            }
            Starts[index].GetComponent<SpriteRenderer>().sprite = glow;
            PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Scanning");
            Starts[index].SetActive(true);

            yield return new WaitForSeconds(speed);

        }
    }

    void DrawRadar(float radius, LineRenderer line) {

        Theta = 0f;
        // Vertex count is 1/ThetaScale + 1. With ThetaScale 0.01 that gives 101 points, each 3.6°
        // apart.
        Size = (int)((1f / ThetaScale) + 1f);

        line.SetVertexCount(Size);
        for (int i = 0; i < Size; i++) {
            // Theta is advanced before each point, so the first point sits at one step and the
            // last at one step past a full turn, which closes the circle.
            Theta += (2.0f * Mathf.PI * ThetaScale);
            float x = radius * Mathf.Cos(Theta);
            float y = radius * Mathf.Sin(Theta);
            line.SetPosition(i, new Vector3(x, y, 0));
        }
    }
}
