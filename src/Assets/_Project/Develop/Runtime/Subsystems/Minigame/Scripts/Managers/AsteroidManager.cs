/*
 * Runs the minigame's asteroid field. Init reads the oc103 entity records into MiniGame entries,
 * groups their codes by spawning rate, measures the visible world band and subscribes to tap,
 * comet and destroy events. Update rolls spawn chances every 1.5 seconds and spawns prefabs just
 * past the right edge under an Asteroids or Comets parent. It also slides the Asteroids children
 * left and pulls a captured self asteroid toward the ship trigger. Taps are raycast into the scene
 * and forwarded as touch events, while destroy events hide the object, spawn a blast and request a
 * reward. Init must run before Update, and Destroy tears down the objects, lists and
 * subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AsteroidManager : IEventListener {
    private const string COMET1 = "o1536";
    private const string COMET2 = "o1537";
    private const string COMET3 = "o1676";
    bool m_IsInitialized;
    GameObject m_ptrAsteroids;
    GameObject m_ptrComets;
    /// <summary>
    /// Multiplier applied on top of each record's speed when MoveAsteroids slides items left.
    /// </summary>
    int m_iAsteroidSpeedOffset = 5;
    Vector3 MultiTouchPos;
    Vector3 m_v3CometInitialPos;
    /// <summary>
    /// Spawned items are scaled by screen width over 420, so an 840 pixel wide screen doubles them;
    /// this is skipped on iPad resolutions.
    /// </summary>
    float scaleValue;
    System.Random sysRand;
    /// <summary>
    /// World-space limits of the play band, filled in Init from screen points; GetPosition and the
    /// spawn code read them.
    /// </summary>
    private float CameraYMax;
    private float CameraYMin;
    private float CameraXMax;
    private float CameraXMin;

    List<MiniGame> m_structMinigame;

    public AsteroidManager() {
    }

    /// <summary>
    /// Counts children removed past the left edge in MoveAsteroids; it is static, so neither Init
    /// nor Destroy resets it.
    /// </summary>
    public static int m_iDestroyedPirateCount = 0;
    static AsteroidManager m_instance;

    /// <summary>
    /// Creates the shared instance on first call; it does nothing useful until Init has been called
    /// on it.
    /// </summary>
    public static AsteroidManager SharedInstance() {
        if (m_instance == null) {
            m_instance = new AsteroidManager();
        }
        return m_instance;
    }

    public bool IsInitialized() {
        return m_IsInitialized;
    }

    public void Init() {
        // YMax sits 12% below the top of the screen and YMin 5% above the bottom, both as world Y;
        // at 1000 pixels high these are pixel rows 880 and 50.
        this.CameraYMax = CurrentObject.GetWorldPosForScreenPoint(new Vector3(0.0f, (float)Camera.main.pixelHeight - ((float)Camera.main.pixelHeight * 0.12f), 0.0f)).y;
        this.CameraYMin = CurrentObject.GetWorldPosForScreenPoint(new Vector3(0, Camera.main.pixelHeight * 0.05f, 0)).y;
        this.CameraXMax = CurrentObject.GetWorldPosForScreenPoint(new Vector3(Camera.main.pixelWidth, 0.0f, 0.0f)).x;
        m_IsInitialized = true;
        sysRand = new System.Random();
        m_ptrAsteroids = new GameObject("Asteroids");
        m_ptrComets = new GameObject("Comets");
        // Each key of this group's entities table names one record, which is fetched below under
        // the combined code oc103-key.
        Hashtable hashRecord = (MainDriver.g_hashEntityGroups["oc103"] as Hashtable)["entities"] as Hashtable;

        // The lists must exist before InitializeAsteroidList runs, because it only appends to
        // them.
        m_structMinigame = new List<MiniGame>();
        m_pszSpawningRateList = new List<int>();
        m_pszNoOfItemsOfSpawningRate = new List <int>();
        m_pszAsteroidCode = new List<string>();
        m_pszInitialValue = new List<int>();

        foreach (string key in hashRecord.Keys) {             
            Hashtable hashEntityObject = HashTableRetrieval.GetHashTableFromStringCode("oc103" + "-" + key);
            MiniGame structMiniGame = new MiniGame(hashEntityObject);
            m_structMinigame.Add(structMiniGame);
        }

        scaleValue = Screen.width / 420f;

        InitializeAsteroidList();

        SetScreenPosition();
        // Events are registered last, so no callback arrives before the lists and parent objects
        // exist.
        RegisterEvents();
    }

    private void SetScreenPosition()
    {
        // Publishes the screen edges in world space to shared Const fields; left and down both
        // come from the bottom-left screen corner.
        Const.g_v3OutOfScreenRight = CurrentObject.GetWorldPosForScreenPoint(new Vector3(Camera.main.pixelWidth, 0, 0));
        Const.g_v3OutOfScreenLeft = CurrentObject.GetWorldPosForScreenPoint(new Vector3(0.0f, 0.0f, 0.0f));
        Const.g_v3OutOfScreenUp = CurrentObject.GetWorldPosForScreenPoint(new Vector3(0.0f, Camera.main.pixelHeight, 0.0f));
        Const.g_v3OutOfScreenDown = CurrentObject.GetWorldPosForScreenPoint(new Vector3(0.0f, 0.0f, 0.0f));
    }


    /// <summary>
    /// The lists are set to null, so Update must not run again until Init has rebuilt them.
    /// </summary>
    public void Destroy() {
        GameObject.Destroy(m_ptrAsteroids);
        GameObject.Destroy(m_ptrComets);
        GameObject.Destroy(m_ptrSelfAsteroid);

        UnRegisterEvents();

        m_pszAsteroidCode = null;
        sysRand = null;
        m_structMinigame = null;
        m_pszNoOfItemsOfSpawningRate = null;
        m_pszSpawningRateList = null;
        m_pszInitialValue = null;
        m_IsInitialized = false;
    }

    public void Update() {

        // Spawn rolls happen at most once per 1.5 seconds; the timer field starts at zero, so the
        // first Update rolls at once.
        if (Time.time > m_fGenerateTime_Asteroids) {
            m_fGenerateTime_Asteroids = Time.time + 1.5f;

            GenerateAsteroids();
        }

        MoveAsteroids();
        SelfAsteroidMovement();
    }

    int maxSpawnningRate;
    /// <summary>
    /// Parallel lists built by InitializeAsteroidList: entry i of the rate and initial value lists
    /// describes group i, and its codes follow those of groups 0 to i-1. The count list holds one
    /// entry per rate from max down to 1, with non-empty groups' counts packed at the front and
    /// zeros after.
    /// </summary>
    List<string> m_pszAsteroidCode;
    List<Int32> m_pszNoOfItemsOfSpawningRate;
    List<Int32> m_pszSpawningRateList;
    List<Int32> m_pszInitialValue;
    private int m_iNoOfTouch;
    private int m_iPrevObjectInstaceId;
    private GameObject m_ptrTouchedReward;
    private Transform m_trSavedDestroyingAsteroid;
    private float m_fGenerateTime_Asteroids;
    private float m_fDilithiumGeneratingTime;
    private float m_fPowerGeneratingTime;
    private float m_fResearchGeneratingTime;
    private GameObject m_ptrSelfAsteroid;

    /// <summary>
    /// Walks rates from the highest down to 1 and gathers the codes of records with each rate, so
    /// records with rate 0 or below are never spawned. For example, rates 3, 3, 1 give codes a, b,
    /// c, rate list 3, 1, counts 2, 1, 0, and one stored roll per rate.
    /// </summary>
    private void InitializeAsteroidList() {

        maxSpawnningRate = 0;

        int iIndexOfGroup = 0;
        int iPrevSpawnRate = 0;

        foreach (MiniGame structMiniGame in m_structMinigame) {
            if (maxSpawnningRate < structMiniGame.spawningRate) {
                maxSpawnningRate = structMiniGame.spawningRate;
            }
        }

        int iIndex = maxSpawnningRate;

        for (int i = maxSpawnningRate; i > 0; i--) {
            int iNoOfItems = 0;

            m_pszNoOfItemsOfSpawningRate.Add(0);

            for (int j = 0; j < m_structMinigame.Count; j++) {
                if (m_structMinigame[j].spawningRate == iIndex) {
                    iNoOfItems++;
                    m_pszNoOfItemsOfSpawningRate[iIndexOfGroup] = iNoOfItems;
                    m_pszAsteroidCode.Add(m_structMinigame[j].code);
                    // A rate and its target roll are added only for the first record of that rate,
                    // which keeps the rate list aligned with group indices.
                    if (iPrevSpawnRate != iIndex) {
                        iPrevSpawnRate = iIndex;
                        m_pszSpawningRateList.Add(iIndex);
                        m_pszInitialValue.Add(SelectRandomValue(iIndex));
                    }
                }
            }

            if (m_pszNoOfItemsOfSpawningRate[iIndexOfGroup] > 0) {
                iIndexOfGroup++;
            }

            iIndex--;
        }
    }

    /// <summary>
    /// Returns the hit points of the first record with this code, or 0 when no record matches.
    /// </summary>
    public int GetAsteroidTouchCount(string asteroidCode) {
        foreach (MiniGame structMiniGame in m_structMinigame) {
            if (structMiniGame.code == asteroidCode) {
                return structMiniGame.hitPoint;
            }
        }
        return 0;
    }

    private int GetAsteroidSpeed(string asteroidCode) {
        foreach (MiniGame structMiniGame in m_structMinigame) {
            if (structMiniGame.code == asteroidCode) {
                return structMiniGame.speed;
            }
        }
        return 0;
    }

    /// <summary>
    /// The record's object type doubles as the prefab name under the Asteroids resource folder;
    /// empty when no record matches.
    /// </summary>
    private string GetAsteroidName(string asteroidCode) {
        int index = m_structMinigame.FindIndex(x => x.code == asteroidCode);
        if (index >= 0 && index < m_structMinigame.Count) {
            return m_structMinigame[index].objectType;
        }

        return string.Empty;
    }


    /// <summary>
    /// A group spawns when a fresh roll equals the value fixed at Init, giving each group a
    /// one-in-range chance per 1.5 second tick.
    /// </summary>
    private void GenerateAsteroids() {
        for (int i = 0; i < m_pszSpawningRateList.Count; i++) {
            int iSpawnnningRate = m_pszSpawningRateList[i];

            // Randomly Select the %age by iSpawnnningRate value
            if (SelectRandomValue(iSpawnnningRate) == m_pszInitialValue[i]) {
                // spawn the object of that spawning Rate (on behalf of min and max )
                SpawnAsteroidOfSpawnrateType(iSpawnnningRate, i);
            }
        }
    }

    /// <summary>
    /// Next excludes its upper bound, so the roll lies in 1 to n-1 with n = (max - rate + 2) * 3.
    /// With max 3, rate 3 rolls 1 to 5 and rate 1 rolls 1 to 11, so higher rates spawn more often.
    /// </summary>
    private int SelectRandomValue(int spawnRate) {
        int iProbability = (maxSpawnningRate - spawnRate + 2) * 3;

        int iValue = sysRand.Next(1, iProbability);

        return iValue;
    }

    /// <summary>
    /// Finds group curIndex's slice of the code list by summing the earlier counts, then picks one
    /// code uniformly; counts 2, 1 with curIndex 1 give iMin 2 and iMax 3, so index 2.
    /// </summary>
    private void SpawnAsteroidOfSpawnrateType(int spawnRate, int curIndex) {
        int iMin = 0;

        for (int i = 0; i < curIndex; i++) {
            iMin += m_pszNoOfItemsOfSpawningRate[i];
        }

        int iMax = iMin + m_pszNoOfItemsOfSpawningRate[curIndex];

        int iRandomIndex = sysRand.Next(iMin, iMax);

        string pszAsteroidCode = m_pszAsteroidCode[iRandomIndex];

        string objectName = GetAsteroidName(pszAsteroidCode);

        // A rare item spawns only while the MiniGameManager flag allows and then clears it, so no
        // further rare spawns follow while it stays false; the variant is rare1 to rare11.
        if(objectName == "rare")
        {
            if (!MiniGameManager.CanGenerateLithium)
            {
                return;
            }

            objectName += sysRand.Next(1, 12);
            MiniGameManager.CanGenerateLithium = false;
        }
        else if(objectName == "comet")
        {
            // Comets pick comet1 or comet2, since the upper bound 3 is excluded.
            objectName += sysRand.Next(1, 3);
        }

        // Any exception while creating or placing the item is logged and that spawn is skipped.
        try
        {
            GameObject item = GameObject.Instantiate(Resources.Load("MiniGame/Prefabs/Asteroids/" + objectName)) as GameObject;

            // Comets go under the Comets parent, which MoveAsteroids does not walk, and play an
            // approach sound.
            if (objectName.Contains("comet"))
            {
                item.transform.parent = m_ptrComets.transform;
                SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_Comet_Approaching, 1.0f, false, 1, -1);
            }
            else
            {
                item.transform.parent = m_ptrAsteroids.transform;
            }


            item.transform.position = GetPosition();
            if (!ScreenResolution.g_bIsiPadResolution)
            {
                item.transform.localScale = Vector3.one * scaleValue;
            }

            // The item is renamed to its record code, which later lookups of speed and reward
            // depend on.
            item.name = pszAsteroidCode;
        }
        catch(Exception e)
        {
            Debug.Log("Exception in SpawnAsteroidOfSpawnrateType " + e);
        }
    }

    /// <summary>
    /// Spawns 50 units beyond the right edge, at a height kept 70 units inside the band measured in
    /// Init.
    /// </summary>
    private Vector3 GetPosition() {
        float yPos = UnityEngine.Random.Range((this.CameraYMin + 70), (this.CameraYMax - 70));
        Vector3 pos = new Vector3(this.CameraXMax + 50, yPos, 0);
        return pos;
    }

    private string GetPathType(string asteroidCode) {
        foreach (MiniGame structMiniGame in m_structMinigame) {
            if (structMiniGame.code == asteroidCode) {
                return structMiniGame.pathType;
            }
        }
        return string.Empty;
    }

    private void MoveAsteroids() {
        // Destroy is deferred to the end of the frame, so the child count does not shift while
        // this loop runs.
        float leftX = CurrentObject.GetWorldPosForScreenPoint(new Vector3(0.0f, 0.0f, 0.0f)).x - 500f;

        for (int i = 0; i < m_ptrAsteroids.transform.childCount; i++) {
            Transform childTransform = m_ptrAsteroids.transform.GetChild(i);

            // An item is removed once it is 500 units past the left screen edge, shifted by half
            // its scale; blasts are children here too and are removed the same way.
            if (childTransform.position.x < leftX + childTransform.localScale.x / 2) {
                GameObject.Destroy(childTransform.gameObject);

                m_iDestroyedPirateCount++;
            }
            else {
                if (childTransform.name.Contains("Pirate") && childTransform.GetComponent<SpriteRenderer>().enabled) {
                    // The speed is the record's speed times the offset per second, so speed 10
                    // moves 50 units a second, and an unknown code gives 0 and leaves the item
                    // still.
                    childTransform.Translate(Vector3.left * (float)GetAsteroidSpeed(childTransform.name) * (float)m_iAsteroidSpeedOffset * Time.deltaTime, Space.World);
                }
                else {
                    childTransform.Translate(Vector3.left * (float)GetAsteroidSpeed(childTransform.name) * (float)m_iAsteroidSpeedOffset * Time.deltaTime, Space.World);
                }
            }
        }
    }

    /// <summary>
    /// Returns the recurring income of the first cost entry of the matching record, falling back to
    /// the first record's when no code matches.
    /// </summary>
    private Cost RewardSelection(string asteroidCode) {
        foreach (MiniGame structMiniGame in m_structMinigame) {
            if (structMiniGame.code == asteroidCode) {
                MiniGame.MiniGameCost structMiniGameCost = structMiniGame.miniGamecost[0];
                return structMiniGameCost.recurringIncome;
            }
        }
        return m_structMinigame[0].miniGamecost[0].recurringIncome;
    }

    /// <summary>
    /// A repeat of the last handled transform is ignored, so back-to-back destroy events for one
    /// object give one blast and one reward.
    /// </summary>
    void OnDestroyingPerticularAsteroid(Transform destroyingObject)
    {
        if (m_trSavedDestroyingAsteroid == destroyingObject)
        {
            return;
        }

        m_trSavedDestroyingAsteroid = destroyingObject;

        // Plain asteroids, comets and pirates are hidden and made untouchable rather than
        // destroyed here; a comet also destroys its parent after one second.
        if (destroyingObject.tag != "SelfAsteroid" && destroyingObject.tag != "Comet" && destroyingObject.tag != "Pirate") {
            destroyingObject.collider.enabled = false;
            destroyingObject.GetComponent<SpriteRenderer>().enabled = false;

            GenerateAsteroidBlast(destroyingObject.position);
        }
        else if (destroyingObject.tag == "SelfAsteroid") {
            // A self asteroid is kept so SelfAsteroidMovement can pull it toward the ship.
            m_ptrSelfAsteroid = destroyingObject.gameObject;
        }
        else if (destroyingObject.tag == "Comet") {
            destroyingObject.collider.enabled = false;
            destroyingObject.GetComponent<SpriteRenderer>().enabled = false;
            GameObject.Destroy(destroyingObject.parent.gameObject, 1.0f);

            GenerateCometBlast(destroyingObject.position);
        }
        else if (destroyingObject.tag == "Pirate") {
            destroyingObject.collider.enabled = false;
            destroyingObject.GetComponent<SpriteRenderer>().enabled = false;

            GeneratePirateBlast(destroyingObject.position);
        }


        // Every tag except SelfAsteroid raises a reward event.
        if (destroyingObject.tag != "SelfAsteroid") {
            GeneratePower(destroyingObject.gameObject);
        }
    }


    private void GeneratePirateBlast(Vector3 pos) {
        Vector3 siblingPos = new Vector3(pos.x, pos.y, 0.0f);

        GameObject blast = Utility.instantiateGameObjectFormBundle(null, "MiniGame/Prefabs/Blast/PirateBlast");
        blast.transform.position = siblingPos;
        blast.transform.parent = m_ptrAsteroids.transform;
    }

    private void GenerateCometBlast(Vector3 pos) {
        Vector3 siblingPos = new Vector3(pos.x, pos.y, 0.0f);

        GameObject blast = Utility.instantiateGameObjectFormBundle(null, "MiniGame/Prefabs/Blast/CometBlast");
        blast.transform.position = siblingPos;
        blast.transform.parent = m_ptrAsteroids.transform;
    }

    private void GenerateAsteroidBlast(Vector3 pos) {
        // Asteroid blasts sit at z -2, unlike comet and pirate blasts at z 0, and all blasts are
        // parented under Asteroids so they drift left with it.
        Vector3 siblingPos = new Vector3(pos.x, pos.y, -2.0f);

        GameObject blast = Utility.instantiateGameObjectFormBundle(null, "MiniGame/Prefabs/Blast/AsteroidBlast");
        blast.transform.position = siblingPos;
        blast.transform.parent = m_ptrAsteroids.transform;
    }

    void SelfAsteroidMovement()
    {
        if (m_ptrSelfAsteroid == null)
        {
            return;
        }

        if (m_ptrSelfAsteroid != null)
        {
            // Moves at 500 units a second toward the ship trigger, every frame, until the object
            // is destroyed or the reference changes.
            m_ptrSelfAsteroid.transform.position = Vector3.MoveTowards(m_ptrSelfAsteroid.transform.position, Const.g_ptrSpaceShipTrigger.transform.position, Time.deltaTime * 500.0f);
        }
    }

    private void GeneratePower(GameObject touchedObject) {

        if (touchedObject)
        {
            Hashtable hashTable = new Hashtable();
            // The reward is looked up by the object's name, which spawning set to its record code.
            hashTable.Add("RewardDetails", RewardSelection(touchedObject.name));
            hashTable.Add("hitobjectpos", touchedObject.transform.position);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_GENERATE_REWARD, hashTable);
        }
    }

    public void RegisterEvents() {
        EventHandler.SharedInstance().AddListener(EventId.EVENT_MULTITOUCH_TAP, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_COMET_COLLIDED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_DESTROY_ASTEROID, this);
    }

    public void UnRegisterEvents() {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_MULTITOUCH_TAP, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_COMET_COLLIDED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_DESTROY_ASTEROID, this);
    }

    public void Event_Handler_Callback(EventId type, object data) {
        switch (type) {
            case EventId.EVENT_MULTITOUCH_TAP:
                // The tap point becomes a world point and the ray starts at z -2000 along +z for
                // 2000 units, so it reaches colliders up to about z 0.
                Vector3 pos = Camera.main.ScreenToWorldPoint((Vector2)data);
                pos.z = -2000f;
                RaycastHit hit;
                if (Physics.Raycast(pos, Vector3.forward, out hit, 2000))
                {
                    GameObject go = hit.transform.gameObject;
                    // Taps on tiles are ignored entirely.
                    if(go.name.Contains("Tile"))
                    {
                        return;
                    }

                    // Other objects raise a touched event and count the tap, Reward objects raise
                    // a reward event, and DestroyingReward objects and the ship trigger are
                    // ignored.
                    if (go.tag != "Reward" && go.tag != "DestroyingReward" && !go.name.Contains("SpaceShipTrigger"))
                    {
                        if (go.tag != "Reward" && !go.name.Contains("SpaceShipTrigger")) {
                            Const.g_ptrTouchedAsteroid = go;
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASTEROID_TOUCHED, go.transform);
                        }

                        if (go.tag == "Comet") {
                            go.GetComponent<Comet>().SetNoOfTap();
                        }
                        else if (go.GetComponent<Asteroid>() != null) {
                            go.GetComponent<Asteroid>().SetNoOfTap();
                        }
                    }
                    else if (go.tag == "Reward") {
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_REWARD_TOUCHED, go);
                    }
                }
                break;
            case EventId.EVENT_COMET_COLLIDED:
                // Expects a Hashtable holding a Vector3 under Pos; any other payload throws.
                Hashtable hashCometTouch = data as Hashtable;
                GenerateCometBlast((Vector3)hashCometTouch["Pos"]);
                break;

            case EventId.EVENT_DESTROY_ASTEROID:
                // The cast throws if the payload is not a Transform.
                Transform destroyingObject = (Transform)data;
                OnDestroyingPerticularAsteroid(destroyingObject);
                break;
        }
    }
}
