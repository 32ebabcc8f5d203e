/*
 * Draws a circle of the given radius around the local origin with the LineRenderer, rebuilt every
 * frame.
 */
using UnityEngine;

public class DrawRadar : MonoBehaviour {
	private int Size;
	public float ThetaScale = 0.01f;
	public float radius =3f;
	private LineRenderer LineDrawer;
	private float Theta;

	// Use this for initialization
	void Start () {
		LineDrawer = GetComponent<LineRenderer>();
		LineDrawer.sortingOrder = 5;
	}
	
	// Update is called once per frame
	void Update () {
		Theta = 0f;
		// ThetaScale 0.01 gives 101 points; the angle steps before each use, so the last point
		// repeats the first and closes the loop.
		Size = (int)((1f / ThetaScale) + 1f);
		LineDrawer.SetVertexCount(Size);
		for(int i=0;i<Size;i++)
		{
			Theta += (2.0f * Mathf.PI * ThetaScale);
			float x =  radius* Mathf.Cos(Theta);
			float y = radius* Mathf.Sin(Theta);
			LineDrawer.SetPosition(i, new Vector3(x, y, 0));
		}
	}
}
