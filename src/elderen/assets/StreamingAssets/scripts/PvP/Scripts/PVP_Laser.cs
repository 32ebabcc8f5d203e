/*
 * Draws a beam or missile shot as a two-point LineRenderer whose end point advances toward a
 * target transform. The constructor places positions at DEPTH and starts a delayed coroutine on
 * PVP_MainDriver. After waitime, that coroutine builds the line object and sets Start_Fire; only
 * then does Update move the end point through MoveLaserTargetPosition. Rays move at a fixed 19500
 * units per second. Missiles use TRAVEL_SPEED and also pull their origin along once the shot
 * stretches past 800 units. Destroy removes the line at once for missiles and after 0.6 s for
 * rays.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Description		:	Core laser prefab to be used with various weapons
/// </summary>
/// 
public class PVP_Laser : Weapon
{
    #region Constants
    private const float MIN_DISTANCE = 0.5f;
    /// <summary>
    /// Z value applied to origin, target and every moving end point.
    /// </summary>
    private const float DEPTH = -1.0f;
    #endregion	//	Constants

    #region Class Variables
    GameObject m_ptrILineObject;			// Line renderer object to store the laser prefabs
    LineRenderer m_ptrLine;				// Stores the line code for LAser
    bool m_IsRay;						// Determines the weapon is laser or missile
    public Renderer rend;
    public bool Start_Fire = false;
    #endregion	//	Class Variables

    #region Constructor
    /// <summary>
    /// Init with passed value
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="asteroid"></param>
    /// <param name="laserParent"></param>
    public PVP_Laser(Vector3 startPos, Transform asteroid, Transform laserParent, string materialName, bool isRay = true, int width = 110, string image = "beam1", float waitime = 0)
    {
        m_TargetShip = asteroid;
        originPos = new Vector3(startPos.x, startPos.y, DEPTH);
        targetPos = new Vector3(asteroid.position.x, asteroid.position.y, DEPTH);
        m_TargetReachedAnimPlayed = false;
        m_IsRay = isRay;
        // Until the coroutine has run, m_ptrLine and m_ptrILineObject are null. Update does
        // nothing in that time, and SetbulletWidth and DisableLaser need the line to exist.
        PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(Startfire(waitime, laserParent, materialName, width, image));
    }
    #endregion	//	Constructor
    System.Collections.IEnumerator Startfire(float time, Transform parent, string materialName, int widht, string materialimage)
    {
        yield return new WaitForSeconds(time);
        SetLineRendererValues(parent, materialName, widht, materialimage);
        Start_Fire = true;
    }
    #region Splash
    /// <summary>
    /// Set the values to Line Renderer component
    /// </summary>
    /// <param name="parent">Parent</param>
    void SetLineRendererValues(Transform parent, string materialName, int widht, string materialimage)
    {
        m_ptrILineObject = new GameObject("Laser");

        m_ptrILineObject.transform.parent = parent;
        m_ptrILineObject.transform.localPosition = Vector3.zero;

        m_ptrLine = m_ptrILineObject.AddComponent<LineRenderer>();
        Texture temptexture = null;
        // A bundle texture named by image wins when present. Otherwise rays use LaserBeam, and
        // missiles use the missile texture, the "Missile" material and a width of 350.
        if (Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_CARDSFX, materialimage) != null)
        {
            temptexture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_CARDSFX, materialimage);
        }
        else if (m_IsRay)
        {
            temptexture = Resources.Load<Texture>(PVP_MainDriver.GetSharedInstance().ResourcePath + "Images/LaserBeam");

        }
        else
        {
            temptexture = Resources.Load<Texture>(PVP_MainDriver.GetSharedInstance().ResourcePath + "Images/beam/missile png");
            materialName = "Missile";
            widht = 350;
        }
        // The material comes from Resources and is changed in place with SetTexture. Every line
        // sharing that asset therefore shows the texture set last.
        Material m = Resources.Load<Material>(PVP_MainDriver.GetSharedInstance().ResourcePath + "Images/Materials/" + materialName);
        m.SetTexture("_MainTex", temptexture as Texture2D);
        m_ptrLine.material = m;
        Color32 c = new Color32((byte)255, (byte)218, (byte)218, (byte)255);
        m_ptrLine.SetColors(c, c);
        m_ptrLine.SetWidth(widht, widht);
        m_ptrLine.sortingOrder = 2;
        // Both ends start at the origin, so the line begins with zero length and grows from there.
        m_ptrLine.SetPosition(0, originPos);
        m_ptrLine.SetPosition(1, originPos);
        movingPos = originPos;

        rend = m_ptrLine.GetComponent<Renderer>();

        if (m_IsRay)
        {
            // Only rays get an Animator, driven by the Beam controller.
            var clip = Resources.Load(PVP_MainDriver.GetSharedInstance().ResourcePath + "Animation/" + "Beam") as RuntimeAnimatorController;
            Animator animator = m_ptrILineObject.AddComponent<Animator>() as Animator;
            animator.runtimeAnimatorController = clip;
        }
    }
    /// <summary>
    /// re Setting up width x,y
    /// </summary>
    public void SetbulletWidth()
    {
        m_ptrLine.SetWidth(50, 50);
    }
    /// <summary>
    /// Update
    /// </summary>
    public void Update()
    {
        if ((m_ptrILineObject != null) && (Start_Fire))
        {
            MoveLaserTargetPosition();
        }
    }

    /// <summary>
    /// Destroys the game object
    /// </summary>
    public void Destroy()
    {
        if (m_ptrILineObject != null)
        {
            if (!m_IsRay)
            {
                GameObject.Destroy(m_ptrILineObject);
            }
            else
            {
                // Rays stay visible for 0.6 s before removal.
                GameObject.Destroy(m_ptrILineObject, 0.6f);
            }
        }
    }

    /// <summary>
    /// Moves Laser target positionbased on travel speed set
    /// </summary>
    private void MoveLaserTargetPosition()
    {
        movingPos = LaserTargetPosition();
        Vector3 temp = new Vector3(movingPos.x, movingPos.y, DEPTH);

        // The target counts as reached within 1 unit, but the line keeps following the target's
        // position afterwards.
        if (Vector3.Distance(movingPos, targetPos) < 1)
        {
            m_bIsTargetReached = true;
        }
        m_ptrLine.SetPosition(1, temp);

        // Missiles also move their tail and ping-pong the material's alpha cutoff between 0 and
        // 0.5 over time.
        if (!m_IsRay)
        {
            m_ptrLine.SetPosition(0, UpdateOriginPosition());

            float s = Mathf.PingPong(Time.time, .5f);
            rend.material.SetFloat("Alpha cutoff", s);
        }

    }
    public Vector3 UpdateOriginPosition()
    {
        // The origin follows only while the head is more than 800 units ahead of it, and moves at
        // TRAVEL_SPEED.
        if (Vector3.Distance(originPos, movingPos) > 800f)
        {
            var origine = new Vector3(m_TargetShip.position.x, m_TargetShip.position.y, DEPTH);

            originPos = Vector3.MoveTowards(originPos, origine, Time.deltaTime * TRAVEL_SPEED);


        }
        return originPos;

    }

    /// <summary>
    /// Identify and returns the position to where the laser is moving
    /// </summary>
    /// <returns></returns>
    public Vector3 LaserTargetPosition()
    {
        float speed = TRAVEL_SPEED;
        if (m_IsRay)
        {
            // At 60 fps a ray advances about 19500 / 60 = 325 units per frame.
            speed = 19500;
        }
        Vector3 targetPosition = new Vector3(m_TargetShip.position.x, m_TargetShip.position.y, DEPTH);

        // MoveTowards never overshoots. Because the target's current position is read every frame,
        // a moving target is tracked.
        Vector3 movingPos = Vector3.MoveTowards(this.movingPos, targetPosition,
                                                    Time.deltaTime * speed);

        return movingPos;
    }

    public void DisableLaser()
    {
        m_ptrLine.enabled = false;
    }
    #endregion	//	Splash
}
