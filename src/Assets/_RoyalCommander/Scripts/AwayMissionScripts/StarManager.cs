/*
 * The constructor measures the main camera's view at DEPTH, or uses a 1024 by 768 box when there
 * is no camera, and places STAR_COUNT stars under one "Stars" parent. The class is not a
 * MonoBehaviour, so its owner must call Update every frame. Destroy removes the parent, and every
 * star goes with it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The starfield behind the planetary dialogue and the mini game: stars spread over the main camera's view that drift
// to the left each frame and come back in on the right.
public class StarManager
{
	private const int   STAR_COUNT = 60;
	private const float DEPTH      = 50.0f;
	private const float SPEED      = 650.0f;

	private GameObject m_ptrStars;
	private List<Transform> m_pszStars = new List<Transform>();
	private float xMin;
	private float xMax;
	private float yMin;
	private float yMax;

	public StarManager()
	{
		m_ptrStars = new GameObject("Stars");
		Camera camera = Camera.main;
		Vector3 bottomLeft = camera != null ? camera.ScreenToWorldPoint(new Vector3(0f, 0f, DEPTH)) : new Vector3(-512f, -384f, DEPTH);
		Vector3 topRight = camera != null ? camera.ScreenToWorldPoint(new Vector3(camera.pixelWidth, camera.pixelHeight, DEPTH)) : new Vector3(512f, 384f, DEPTH);
		xMin = bottomLeft.x;
		yMin = bottomLeft.y;
		xMax = topRight.x;
		yMax = topRight.y;

		for (int iter = 1; iter <= STAR_COUNT; iter++)
		{
			// iter % 8 runs 1 to 7 and then 0, so all eight prefabs are used; a missing prefab
			// gives an empty object of that name.
			string starPath = "MiniGame/Prefabs/Stars/Star_0_" + (iter % 8);
			Object prefab = Resources.Load(starPath);
			GameObject star = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject(starPath);
			star.transform.parent = m_ptrStars.transform;
			// The stars sit one unit behind the plane the bounds were measured on.
			star.transform.position = new Vector3(Random.Range(xMin, xMax), Random.Range(yMin, yMax), DEPTH + 1);
			m_pszStars.Add(star.transform);
		}
	}

	public void Update()
	{
		if (m_ptrStars == null)
		{
			return;
		}
		foreach (Transform star in m_pszStars)
		{
			if (star == null)
			{
				continue;
			}
			Vector3 pos = star.position;
			// SPEED is in world units per second: at 60 fps a star moves about 10.8 units a frame.
			pos.x -= SPEED * Time.deltaTime;
			if (pos.x < xMin)
			{
				// A star re-enters up to 100 units past the right edge at a new height, so wrapped
				// stars do not line up in a column.
				pos.x = xMax + Random.Range(0f, 100f);
				pos.y = Random.Range(yMin, yMax);
			}
			star.position = pos;
		}
	}

	public void Destroy()
	{
		m_pszStars.Clear();
		if (m_ptrStars != null)
		{
			GameObject.Destroy(m_ptrStars);
			m_ptrStars = null;
		}
	}
}
