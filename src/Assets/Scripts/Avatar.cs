/*
 * Keeps one avatar's per-instance state and builds its sprite visuals: quick-task bookkeeping, VIP
 * story flags, tile placement, beam and door animations, and loading head and body sprite
 * containers from the AVATARS_NEW asset bundle. SetCurrentTile moves the avatar onto a tile and
 * resets its PathFinder, while GetNextTileDoor and CheckAndPlayNextDoorAnim read that PathFinder's
 * solved path to open doors as the avatar nears them. LoadHeadsFromBundle is a coroutine that
 * waits for the bundle, then for each role and avatar kind reuses or creates an OT container and
 * animation, binds them to child sprites, and finally releases the bundle if no episode, away
 * mission, red alert or challenge is current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 

public partial class Avatar : IEventListener
{
    /// <summary>
    /// Static, so one copy of each code table is shared by every Avatar instance; the entries are
    /// asset codes kept as opaque strings.
    /// </summary>
    static string[] hairColors = new string[] { "o136", "o137", "o138", "o139", "o140", "o141" };
    static string[] headColors = new string[] { "o142", "o143", "o144", "o145" };

    /// <summary>
    /// The list keeps each entry at most once: Contains uses QuickTasksInfo's equality, so adding
    /// an entry already present leaves the list unchanged.
    /// </summary>
    public void AddSelectedQuickTask(QuickTasksInfo selectedQuickTaskCode)
    {
        if (!m_pszUsedQuickTaskList.Contains(selectedQuickTaskCode))
        {
            m_pszUsedQuickTaskList.Add(selectedQuickTaskCode);
        }
    }

    /// <summary>
    /// Returns the avatar's own list, not a copy, so a caller that adds or removes entries changes
    /// what AddSelectedQuickTask later checks against.
    /// </summary>
    public List<QuickTasksInfo> PrevSelectedQuickTaskList()
    {
        return m_pszUsedQuickTaskList;
    }

    public void SetReset(bool flag)
    {
        m_bIsResetted = flag;
    }

    public bool GetReset()
    {
        return m_bIsResetted;
    }

    /// <summary>
    /// Marks the avatar as VIP and clears both story flags, so after this call the VIP story reads
    /// as neither running nor complete until SetIsVIPStoryRunning or SetIsVIPStoryComplete changes
    /// them.
    /// </summary>
    public void SetVIP(bool flag)
    {
        m_bIsVIP = true;
        m_bIsVIPStoryComplete = false;
        m_bIsVIPStoryRunning = false;
    }

    public void SetIsVIPStoryComplete(bool flag)
    {
        m_bIsVIPStoryComplete = flag;
    }

    public bool GetVip()
    {
        return m_bIsVIP;
    }

    /// <summary>
    /// Derives an id from the origin tile's grid code, which must contain "room,tile" after its
    /// first space. For a code "A 3,7" the substring is "3,7", so iRoom is 3, iRoomTile is 7 and
    /// the id is 20 * 3 + 7 = 67. If the code has no space, IndexOf gives -1 and the whole code is
    /// parsed; non-numeric parts make int.Parse throw FormatException. Ids stay distinct only while
    /// tile numbers within a room are below 20.
    /// </summary>
    public void UpdateCrewUniqueId()
    {
        GridInfo gridInfo = GridInfo.GetGridInfoFromTile(GetOriginTile());
        string sSubString = gridInfo.code.Substring(gridInfo.code.IndexOf(' ') + 1);
        int iRoom = int.Parse(sSubString.Split(',')[0]);
        int iRoomTile = int.Parse(sSubString.Split(',')[1]);
        m_CrewUniqueId = 20 * iRoom + iRoomTile;
    }

    public int GetCrewUniqueId()
    {
        return m_CrewUniqueId;
    }

    public Tile GetPreviousTargetTile()
    {
        return m_ptrPreviousTargetTile;
    }

    public void SetPreviousTargetTile(Tile tile)
    {
        m_ptrPreviousTargetTile = tile;
    }

    /// <summary>
    /// Has two modes. With _TeleportToTile the avatar is snapped onto the tile, re-parented and its
    /// path cleared; without it only the tile reference, name, layer and path start change, leaving
    /// the transform where it is. Both modes end in ENTERED_ROOM with state NONE, and both release
    /// the origin tile's crew assignment when the new tile is not the origin.
    /// </summary>
    public void SetCurrentTile(Tile _Target, bool _TeleportToTile = true)
    {
        //Used while startup to position every avatar as crew gets placed
        if (_TeleportToTile)
        {
            // Runs before the tile reference is replaced, so the avatar is taken out of the
            // previous tile's list; the current tile must already be non-null here.
            m_ptrCurrentOccupiedTile.m_AvatarsWalkingList.Remove(this);
            m_ptrCurrentOccupiedTile = _Target;
            Vector3 v3TempPosition = m_ptrCurrentOccupiedTile.getPosition();
            // An officer standing on its own origin tile keeps its stored depth m_zDepth; every
            // other placement uses the fixed depth -15.
            if (m_OfficerInfo != null && m_ptrCurrentOccupiedTile == m_ptrOriginTile)
            {
                v3TempPosition.z = m_zDepth;
            }
            else
            {
                v3TempPosition.z = -15.0f;
            }

            m_ptrGameObject.transform.position = v3TempPosition;
            m_ptrGameObject.name = m_hashAvatarData["label"].ToString();

            ChangeAvatarLayer(m_ptrGameObject.transform, LayerMask.NameToLayer("Player"));
            // Parents the avatar under the "Avatars" child of the map root so it moves and is
            // grouped with the rest of the map.
            m_ptrGameObject.transform.parent = Map.g_sMapRootObject.transform.FindChild("Avatars");

            // The PathFinder component is looked up once and cached for later calls.
            if (m_ptrPathFinder == null)
            {
                m_ptrPathFinder = m_ptrGameObject.GetComponent<PathFinder>();
            }

            // The path starts from the new tile, and both the solved path and the end are cleared
            // so no route from before the teleport is followed afterward.
            m_ptrPathFinder.start = m_ptrCurrentOccupiedTile.getTileGameObject();
            if (m_ptrPathFinder.solvedPath != null)
            {
                m_ptrPathFinder.solvedPath.Clear();
            }

            m_ptrPathFinder.end = null;

            // The avatar arrives on the target instantly, so it is also removed from the target
            // tile's walking list.
            _Target.m_AvatarsWalkingList.Remove(this);

            //Second time the crew enter to the same room.
            currentMoveTypeState = EMoveType.ENTERED_ROOM;
            // When the target tile has no room game object, MoveInRoom runs and the avatar is then
            // placed at m_v2RoomHotspotDestination, keeping the z depth set above.
            if (_Target.GetRoomGameObject() == null)
            {
                MoveInRoom();
                m_ptrGameObject.transform.position =
                    new Vector3(m_v2RoomHotspotDestination.x, m_v2RoomHotspotDestination.y,
                        m_ptrGameObject.transform.position.z);
            }

            SetState(E_AVATAR_STATES.NONE);
        }
        else
        {
            // Non-teleport path: nothing is removed from any tile list and the transform and
            // parent are left unchanged.
            m_ptrCurrentOccupiedTile = _Target;
            m_ptrGameObject.name = m_hashAvatarData["label"].ToString();

            ChangeAvatarLayer(m_ptrGameObject.transform, LayerMask.NameToLayer("Player"));

            if (m_ptrPathFinder == null)
            {
                m_ptrPathFinder = m_ptrGameObject.GetComponent<PathFinder>();
            }

            m_ptrPathFinder.start = m_ptrCurrentOccupiedTile.getTileGameObject();

            currentMoveTypeState = EMoveType.ENTERED_ROOM;

            SetState(E_AVATAR_STATES.NONE);
        }

        // Runs after either mode: any move off the origin tile clears that tile's assigned crew,
        // so the origin no longer holds this avatar.
        if (m_ptrCurrentOccupiedTile != GetOriginTile())
        {
            GetOriginTile().setAssignedCrew(null);
        }
    }

    public void SetCurrentOccupiedTile(Tile _tile)
    {
        m_ptrCurrentOccupiedTile = _tile;
    }

    /// <summary>
    /// Returns early when a child named "BeamAnimation" exists, so at most one beam is attached.
    /// The beam prefab is loaded with a null bundle id, drawn on the "Character" sorting layer,
    /// offset by (-1, -2) and scaled to 0.4 relative to the avatar.
    /// </summary>
    private void PlayBeamAnimation()
    {
        if (m_ptrGameObject.transform.FindChild("BeamAnimation") != null)
        {
            return;
        }

        GameObject beamAnimationObj = Utility.instantiateGameObjectFormBundle(null, "Avatars/Animation/BeamAnimation");
        beamAnimationObj.name = "BeamAnimation";
        beamAnimationObj.layer = m_ptrGameObject.layer;
        beamAnimationObj.GetComponent<SpriteRenderer>().sortingLayerName = "Character";
        beamAnimationObj.transform.parent = m_ptrGameObject.transform;
        beamAnimationObj.transform.localPosition = new Vector3(-1, -2, 0);
        beamAnimationObj.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
    }

    /// <summary>
    /// VIP variant: instead of a prefab it clones the avatar's first child sprite and plays the
    /// loop named after the container's name plus a fixed frame suffix. Position and size are
    /// copied from the original sprite so the clone overlays it exactly.
    /// </summary>
    private void PlayBeamAnimationForVIP()
    {
        if (m_ptrGameObject.transform.FindChild("BeamAnimation") != null)
        {
            return;
        }

        GameObject animatingSprite = Object.Instantiate(m_ptrGameObject.transform.GetChild(0).gameObject) as GameObject;
        animatingSprite.name = "BeamAnimation";
        animatingSprite.layer = m_ptrGameObject.layer;
        animatingSprite.GetComponent<MeshRenderer>().sortingLayerName = "Character";
        animatingSprite.transform.parent = m_ptrGameObject.transform;
        animatingSprite.GetComponent<OTAnimatingSprite>().PlayLoop(m_OTContainer.name + "_o644_0");
        animatingSprite.GetComponent<OTAnimatingSprite>().alpha = 1f;
        animatingSprite.GetComponent<OTAnimatingSprite>().position =
            m_ptrGameObject.transform.GetChild(0).GetComponent<OTAnimatingSprite>().position;
        animatingSprite.GetComponent<OTAnimatingSprite>().size =
            m_ptrGameObject.transform.GetChild(0).GetComponent<OTAnimatingSprite>().size;
    }

    /// <summary>
    /// Both play methods name their object "BeamAnimation", so this one lookup removes whichever
    /// variant is attached and does nothing when none is.
    /// </summary>
    private void StopBeamAnimation()
    {
        Transform beamAnimationObj = m_ptrGameObject.transform.FindChild("BeamAnimation");
        if (beamAnimationObj != null)
        {
            Object.Destroy(beamAnimationObj.gameObject);
        }
    }

    public bool GetIsVIPStoryComplete()
    {
        return m_bIsVIPStoryComplete;
    }

    public bool GetIsVIPStoryRunning()
    {
        return m_bIsVIPStoryRunning;
    }

    public void SetIsVIPStoryRunning(bool isRunning)
    {
        m_bIsVIPStoryRunning = isRunning;
    }

    /// <summary>
    /// The loader-ring completion flag is stored apart from the ring object set by SetLoaderRing.
    /// </summary>
    public void SetIsLoadingCompleted(bool isCompleted)
    {
        m_bIsLoaderRingCompleted = isCompleted;
    }

    public bool GetIsLoadingCompleted()
    {
        return m_bIsLoaderRingCompleted;
    }

    public void SetSpeechBubble(GameObject speechBubble)
    {
        m_ptrISpeechBubble = speechBubble;
    }

    public GameObject GetSpeechBubble()
    {
        return m_ptrISpeechBubble;
    }

    public void SetLoaderRing(GameObject loaderRing)
    {
        m_ptrILoaderRing = loaderRing;
    }

    public GameObject GetLoaderRing()
    {
        return m_ptrILoaderRing;
    }

    /// <summary>
    /// The reward object and its cost are stored together, so GetRewards and GetQuickTaskCostReward
    /// always describe the same quick-task reward.
    /// </summary>
    public void SetRewards(GameObject rewards, Cost costReward)
    {
        m_ptrIRewards = rewards;
        m_QuickTaskCostReward = costReward;
    }

    public GameObject GetRewards()
    {
        return m_ptrIRewards;
    }

    public Cost GetQuickTaskCostReward()
    {
        return m_QuickTaskCostReward;
    }

    /// <summary>
    /// Besides storing the tile, caches a code built from the tile's room as "category-room"; for
    /// category "A" and room code "B" it is "A-B". A null tile stores an empty code. A non-null
    /// tile must have a current room with room info, or building the code throws.
    /// </summary>
    public void SetQuickTaskTile(Tile quickTaskTile)
    {
        m_ptrIQuickTaskTile = quickTaskTile;

        if (quickTaskTile != null)
        {
            m_QuickTaskTileCode = quickTaskTile.m_ptrICurrentRoom.m_ptrIRoomInfo.roomCategoryCode + "-" +
                                 quickTaskTile.m_ptrICurrentRoom.m_ptrIRoomInfo.roomCode;
        }
        else
        {
            m_QuickTaskTileCode = string.Empty;
        }
    }

    public Tile GetQuickTaskTile()
    {
        return m_ptrIQuickTaskTile;
    }

    public string GetQuickTaskTileCode()
    {
        return m_QuickTaskTileCode;
    }

    /// <summary>
    /// Reads through the stored quick-task tile, so calling this before SetQuickTaskTile, or after
    /// it was set to null, throws NullReferenceException.
    /// </summary>
    public Room GetQuickTaskRoom()
    {
        return (m_ptrIQuickTaskTile).m_ptrICurrentRoom;
    }

    public Timer GetAvatarTimer()
    {
        return m_ptrIAvatarTimer;
    }

    public void SetQuickTaskRingTimer(Timer timer)
    {
        m_ptrIQuickTaskRingTimer = timer;
    }

    public Timer GetQuickTaskRingTimer()
    {
        return m_ptrIQuickTaskRingTimer;
    }

    public void SetQuickTask(QuickTasksInfo quickTask)
    {
        m_ptrIQuickTask = quickTask;
    }

    public QuickTasksInfo GetQuickTask()
    {
        return m_ptrIQuickTask;
    }

    public void SetAvatarQuickTaskState(EAvatarMoveState state)
    {
        m_eAvatarQuickTaskState = state;
    }

    public EAvatarMoveState GetAvatarQuickTaskState()
    {
        return m_eAvatarQuickTaskState;
    }

    /// <summary>
    /// Picks the tile whose door the avatar walks toward next, or null when it is not moving toward
    /// a target. With more than one path entry the first is used; with exactly one, the path end is
    /// used; an empty path yields null. If that tile lies left of the avatar, the current tile is
    /// used instead, so a leftward walk opens the door of the tile being left. The door is the
    /// child named "Door1(Clone)", and null is returned when the tile has none.
    /// </summary>
    private Transform GetNextTileDoor()
    {
        if (!m_bAvatarMovingToTargetTile)
            return null;
        GameObject Tile = null;
        if (m_ptrPathFinder.solvedPath.Count > 1)
        {
            Tile = m_ptrPathFinder.solvedPath[0].gameObject;
            if ((Tile.transform.position.x) < (m_ptrGameObject.transform.position.x))
            {
                Tile = GetCurrentOccupiedTile().getTileGameObject();
            }
        }
        else if (m_ptrPathFinder.solvedPath.Count == 1)
        {
            Tile = m_ptrPathFinder.end;
            if ((Tile.transform.position.x) < (m_ptrGameObject.transform.position.x))
            {
                Tile = GetCurrentOccupiedTile().getTileGameObject();
            }
        }

        if (Tile != null)
        {
            Transform Door = Tile.transform.FindChild("Door1(Clone)");
            return Door;
        }

        return null;
    }

    /// <summary>
    /// Plays the door animation once the avatar's horizontal distance to the door is at most a
    /// quarter of the door's world x scale. For a door at x 100 with lossyScale.x 8 the threshold
    /// is 2, so an avatar at x 101.5 triggers it and one at x 103 does not. The door object must
    /// carry a DoorAnim component.
    /// </summary>
    void CheckAndPlayNextDoorAnim()
    {
        m_ptrNextTileDoor = GetNextTileDoor();
        if (m_ptrNextTileDoor != null)
        {
            float m_CharDist_From_Door = Mathf.Abs(m_ptrNextTileDoor.position.x - m_ptrGameObject.transform.position.x);
            if (m_CharDist_From_Door <= ((m_ptrNextTileDoor.lossyScale.x / 2) / 2))
            {
                m_ptrNextTileDoor.GetComponent<DoorAnim>().PlayDoorAnim();
                // Clearing the field after playing means a later call must find the door again
                // through GetNextTileDoor.
                m_ptrNextTileDoor = null;
            }
        }
    }
    
    /// <summary>
    /// Coroutine that does nothing when loadFromBundle is false; otherwise it requests the
    /// AVATARS_NEW bundle and yields one frame at a time until getBundle returns it. Each branch
    /// below reuses a container or animation already registered with OT under the same name before
    /// creating one, so avatars sharing a code share these assets.
    /// </summary>
    public IEnumerator LoadHeadsFromBundle()
    {
        if (!loadFromBundle)
            yield break;
        
        BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.AVATARS_NEW, null);
        while (BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.AVATARS_NEW) == null)
        {
            yield return null;
        }

        // Roles other than OFFICER and ALIEN load nothing but still reach the one-second wait and
        // the bundle release at the end.
        switch (m_eAvatarRole)
        {
            case EAvatarRole.OFFICER:
            {
                // Human officers get their head atlas from the prefab
                // "Avatars/AvatarContainers/<code>_prefab"; OT runtime creation mode is switched
                // on while the objects are built.
                if (m_OfficerInfo.avatarInfo.GetType() == typeof(AvatarHumanInfo))
                {
                    OT.RuntimeCreationMode(true);

                    GameObject officerHeadContainerObject = null;

                    officerHeadContainerObject = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.AVATARS_NEW, "Avatars/AvatarContainers/" + ((AvatarHumanInfo) m_OfficerInfo.avatarInfo).code + "_prefab");

                    if (officerHeadContainerObject != null)
                    {
                        m_OTContainer = officerHeadContainerObject.GetComponent<OTSpriteAtlasCocos2D>();
                    }

                    if (officerHeadContainerObject != null)
                    {
                        // The container is parented under "OT/Containers", and the sprite under
                        // the avatar's "Head" child is pointed at it even before the container is
                        // ready.
                        officerHeadContainerObject.transform.parent = GameObject.Find("OT/Containers").transform;
                        OTAnimatingSprite headObj =
                            m_ptrGameObject.transform.FindChild("Head").GetChild(0).GetComponent<OTAnimatingSprite>();

                        Debug.Log(headObj);

                        headObj.spriteContainer = m_OTContainer;

                        // The head animation is built only from a ready container: the shared
                        // "officer_head" animation is cloned, renamed to the officer's code and
                        // its framesets retargeted to this container.
                        if (m_OTContainer.isReady)
                        {
                            GameObject officerHeadAnimationObject =
                                Object.Instantiate(GameObject.Find("OT/Animations/officer_head")) as GameObject;
                            officerHeadAnimationObject.transform.parent = GameObject.Find("OT/Animations").transform;
                            m_OTAnimation = officerHeadAnimationObject.GetComponent<OTAnimation>();
                            m_OTAnimation.name = ((AvatarHumanInfo) m_OfficerInfo.avatarInfo).code;
                            for (int iFrameSet = 0; iFrameSet < m_OTAnimation.framesets.Length; iFrameSet++)
                            {
                                OTAnimationFrameset currentFrameset = m_OTAnimation.framesets[iFrameSet];
                                currentFrameset.container = m_OTContainer;
                                for (int iFrame = 0; iFrame < currentFrameset.frameNames.Length; iFrame++)
                                {
                                    string currentFrameName = currentFrameset.frameNames[iFrame];
                                    // Swaps the text before the first underscore for the officer's
                                    // code, so "head_idle_0" with code "X" becomes "X_idle_0".
                                    // Replace changes every occurrence of that prefix in the name,
                                    // not only the first.
                                    currentFrameName = currentFrameName.Replace(currentFrameName.Split('_')[0],
                                        ((AvatarHumanInfo) m_OfficerInfo.avatarInfo).code);
                                    currentFrameset.frameNames[iFrame] = currentFrameName;
                                }
                            }

                            headObj.animation = m_OTAnimation;

                            // The sprite needs a MeshRenderer to draw, so one is added when
                            // absent, then given the "transparent" OT material carrying the
                            // container's texture.
                            if (headObj.GetComponent<MeshRenderer>() == null)
                            {
                                headObj.gameObject.AddComponent<MeshRenderer>();
                            }

                            headObj.GetComponent<MeshRenderer>().material = OT.GetMaterial("transparent");
                            headObj.GetComponent<MeshRenderer>().material.mainTexture = m_OTContainer.texture;
                        }

                        OT.RuntimeCreationMode(false);
                    }
                }
                else
                {
                    // A non-human officer is treated as VIP. Its container is looked up by the
                    // alien info code first, then by the officer code, loading the matching prefab
                    // from the bundle when only the prefab exists; containerName records which
                    // code was used, to name the container and find its "_animation" prefab.
                    m_bIsVIP = true;
                    AvatarAlienInfo info = m_OfficerInfo.avatarInfo as AvatarAlienInfo;
                    m_OTContainer = OT.ContainerByName(info.code) as OTSpriteAtlasCocos2D;

                    string containerName = string.Empty;

                    if (m_OTContainer == null)
                    {
                        GameObject bodyContainer = null;
                        if (BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.AVATARS_NEW)
                            .Contains(info.code + "_prefab"))
                        {
                            containerName = info.code;

                            bodyContainer =
                                Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.AVATARS_NEW,
                                    "Avatars/AvatarContainers/" + info.code + "_prefab");
                            m_OTContainer =
                                bodyContainer
                                    .GetComponent<
                                        OTSpriteAtlasCocos2D>();
                        }
                        else
                        {
                            containerName = m_OfficerInfo.code;
                            m_OTContainer = OT.ContainerByName(m_OfficerInfo.code) as OTSpriteAtlasCocos2D;
                            if (m_OTContainer == null)
                            {

                                if (BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.AVATARS_NEW)
                                        .Contains(m_OfficerInfo.code + "_prefab"))
                                {
                                    bodyContainer =
                                        Utility.instantiateGameObjectFormBundle(
                                            BundleDownloader.BUNDLEID.AVATARS_NEW,
                                            "Avatars/AvatarContainers/" + m_OfficerInfo.code + "_prefab");
                                    m_OTContainer =
                                        bodyContainer
                                            .GetComponent<
                                                OTSpriteAtlasCocos2D>();
                                }
                            }
                        }

                        if (bodyContainer != null)
                        {
                            bodyContainer.transform.parent = GameObject.Find("OT/Containers").transform;
                            m_OTContainer.name = containerName;
                        }
                    }

                    // Nothing is bound while the container is missing or not yet ready; the sprite
                    // keeps whatever it had.
                    if (m_OTContainer != null && m_OTContainer.isReady)
                    {
                        m_OTAnimation = OT.AnimationByName(info.code);

                        if (m_OTAnimation == null)
                        {
                            // A missing animation comes from the bundle prefab
                            // "<containerName>_animation", and every frameset is pointed at this
                            // avatar's container before playback at 4 frames per second.
                            GameObject bodyAnimation =
                                Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.AVATARS_NEW,
                                    "Avatars/AvatarContainers/" + containerName + "_animation");
                            m_OTAnimation = bodyAnimation.GetComponent<OTAnimation>();

                            bodyAnimation.transform.parent = GameObject.Find("OT/Animations").transform;

                            m_OTAnimation.name = containerName;

                            for (int i = 0; i < m_OTAnimation.framesets.Length; i++)
                            {
                                m_OTAnimation.framesets[i].container = m_OTContainer;
                            }

                            m_OTAnimation.fps = 4;
                        }

                        GameObject avatarImage = m_ptrGameObject.transform.GetChild(0).gameObject;
                        avatarImage.GetComponent<OTAnimatingSprite>().spriteContainer = m_OTContainer;
                        avatarImage.GetComponent<OTAnimatingSprite>().animation = m_OTAnimation;

                        // A 30 by 40 by 1 trigger collider is added to the avatar object.
                        m_ptrGameObject.AddComponent<BoxCollider>().isTrigger = true;
                        m_ptrGameObject.GetComponent<BoxCollider>().size = new Vector3(30.0f, 40.0f, 1.0f);

                        SetState(E_AVATAR_STATES.NONE);

                        // ForceUpdate applies the new container and animation before sizing. The
                        // size comes from a fixed frame named after the container and is divided
                        // by 2.5, so a frame of 100 by 150 gives 40 by 60 for both the sprite size
                        // and its local scale.
                        avatarImage.GetComponent<OTAnimatingSprite>().ForceUpdate();
                        OTContainer.Frame frame =
                            m_OTContainer.FrameByName(m_OTContainer.name + "_o637_0");
                        avatarImage.GetComponent<OTAnimatingSprite>().size =
                            new Vector2(frame.size.x / 2.5f, frame.size.y / 2.5f);

                        avatarImage.transform.localScale = new Vector3(frame.size.x / 2.5f, frame.size.y / 2.5f, 1);
                        
                    }
                }
            }
                break;
            case EAvatarRole.ALIEN:
            {
                // Humanoid aliens are drawn from two sprites: a body whose atlas is keyed by the
                // uniform code and a head keyed by the head code; they are loaded separately and
                // bound to the "Body" and "Head" children.
                if (((AvatarAlienInfo) m_AvatarInfo).isHumanoid)
                {
                    AvatarAlienInfo info = m_AvatarInfo as AvatarAlienInfo;

                    if (info.uniformCode != null)
                    {
                        m_OTContainerBody = OT.ContainerByName(info.uniformCode.code) as OTSpriteAtlasCocos2D;

                        if (m_OTContainerBody == null)
                        {
                            GameObject bodyContainer = null;

                            // The uniform code is remapped before the bundle lookup, and the new
                            // value is written into info.uniformCode itself, so it persists on the
                            // shared info object after this call.
                            if (info.uniformCode.code == "o1359")
                            {
                                info.uniformCode.code = "o1358";
                            }

                            // Here the prefab name has no "Avatars/AvatarContainers/" folder
                            // prefix, unlike the officer branches; only the code plus "_prefab" is
                            // used.
                            if (BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.AVATARS_NEW)
                                .Contains(info.uniformCode.code + "_prefab"))
                            {
                                bodyContainer =
                                    Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.AVATARS_NEW,
                                        info.uniformCode.code + "_prefab");
                                m_OTContainerBody =
                                    bodyContainer
                                        .GetComponent<
                                            OTSpriteAtlasCocos2D>();
                            }

                            if (bodyContainer != null)
                            {
                                bodyContainer.transform.parent = GameObject.Find("OT/Containers").transform;
                                m_OTContainerBody.name = info.uniformCode.code;
                            }
                        }

                        if (m_OTContainerBody != null && m_OTContainerBody.isReady)
                        {
                            // When no animation is registered under the uniform code one is built
                            // from the atlas: each frame whose name ends in "_0" starts a frameset
                            // that runs to the frame before the next start, or to the last frame.
                            // For frames a_0, a_1, a_2, b_0, b_1 the starts are 0 and 3, giving
                            // frameset a_0 over frames 0 to 2 and b_0 over 3 to 4. Frames before
                            // the first "_0" belong to no frameset.
                            m_OTAnimationBody = OT.AnimationByName(info.uniformCode.code);
                            if (m_OTAnimationBody == null)
                            {
                                GameObject bodyAnimation = new GameObject();
                                m_OTAnimationBody = bodyAnimation.AddComponent<OTAnimation>();
                                bodyAnimation.transform.parent = GameObject.Find("OT/Animations").transform;
                                m_OTAnimationBody.name = info.uniformCode.code;

                                List<int> frameNumbers = new List<int>();
                                for (int i = 0; i < m_OTContainerBody.frameCount; i++)
                                {
                                    if (m_OTContainerBody.GetFrame(i).name.EndsWith("_0"))
                                    {
                                        frameNumbers.Add(i);
                                    }
                                }

                                m_OTAnimationBody.framesets = new OTAnimationFrameset[frameNumbers.Count];
                                for (int i = 0; i < m_OTAnimationBody.framesets.Length; i++)
                                {
                                    OTAnimationFrameset currentFrameset = new OTAnimationFrameset();
                                    currentFrameset.container = m_OTContainerBody;
                                    currentFrameset.name = m_OTContainerBody.GetFrame(frameNumbers[i]).name;
                                    currentFrameset.startFrame = frameNumbers[i];
                                    currentFrameset.endFrame = (i + 1 != m_OTAnimationBody.framesets.Length
                                        ? frameNumbers[i + 1] - 1
                                        : m_OTContainerBody.frameCount - 1);
                                    m_OTAnimationBody.framesets[i] = currentFrameset;
                                }

                                m_OTAnimationBody.fps = 4;
                            }
                        }

                        // The head code defaults to the avatar's code; a non-blank headCode is
                        // split on '-' and its second part used, so "H-abc-d" gives "abc". A
                        // non-blank headCode with no hyphen throws IndexOutOfRangeException, and a
                        // null headCode throws at Trim.
                        string headcode = m_AvatarInfo.code;
                        if (((AvatarAlienInfo) m_AvatarInfo).headCode.Trim().Length > 0)
                        {
                            headcode = ((AvatarAlienInfo) m_AvatarInfo).headCode.Split('-')[1];
                            Debug.Log(headcode);
                        }

                        // The head atlas follows the same steps as the body: reuse by name, else
                        // load "<headcode>_prefab" when the bundle has it, then build "_0"
                        // framesets at 4 frames per second.
                        m_OTContainer = OT.ContainerByName(headcode) as OTSpriteAtlasCocos2D;

                        if (m_OTContainer == null)
                        {
                            GameObject headContainer = null;

                            if (BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.AVATARS_NEW)
                                .Contains(headcode + "_prefab"))
                            {
                                headContainer =
                                    Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.AVATARS_NEW,
                                        headcode + "_prefab");
                                m_OTContainer =
                                    headContainer
                                        .GetComponent<
                                            OTSpriteAtlasCocos2D>();
                            }

                            if (headContainer != null)
                            {
                                headContainer.transform.parent = GameObject.Find("OT/Containers").transform;
                                m_OTContainer.name = headcode;
                            }
                        }

                        if (m_OTContainer != null && m_OTContainer.isReady)
                        {
                            m_OTAnimation = OT.AnimationByName(headcode);

                            if (m_OTAnimation == null)
                            {
                                GameObject headAnimation = new GameObject();
                                m_OTAnimation = headAnimation.AddComponent<OTAnimation>();
                                headAnimation.transform.parent = GameObject.Find("OT/Animations").transform;
                                m_OTAnimation.name = headcode;

                                List<int> frameNumbers = new List<int>();
                                for (int i = 0; i < m_OTContainer.frameCount; i++)
                                {
                                    if (m_OTContainer.GetFrame(i).name.EndsWith("_0"))
                                    {
                                        frameNumbers.Add(i);
                                    }
                                }

                                m_OTAnimation.framesets = new OTAnimationFrameset[frameNumbers.Count];
                                for (int i = 0; i < m_OTAnimation.framesets.Length; i++)
                                {
                                    OTAnimationFrameset currentFrameset = new OTAnimationFrameset();
                                    currentFrameset.container = m_OTContainer;
                                    currentFrameset.name = m_OTContainer.GetFrame(frameNumbers[i]).name;
                                    currentFrameset.startFrame = frameNumbers[i];
                                    currentFrameset.endFrame = (i + 1 != m_OTAnimation.framesets.Length
                                        ? frameNumbers[i + 1] - 1
                                        : m_OTContainer.frameCount - 1);
                                    m_OTAnimation.framesets[i] = currentFrameset;
                                }

                                m_OTAnimation.fps = 4;
                            }
                        }

                        // Head and body are bound even when a container was not ready, so a sprite
                        // can receive a null container or animation. Both sprites are stopped,
                        // leaving nothing playing until a state change starts them.
                        m_ptrGameObject.transform.FindChild("Head").GetChild(0).GetComponent<OTAnimatingSprite>()
                            .spriteContainer = m_OTContainer;
                        m_ptrGameObject.transform.FindChild("Head").GetChild(0).GetComponent<OTAnimatingSprite>()
                            .animation = m_OTAnimation;

                        m_ptrGameObject.transform.FindChild("Body").GetChild(0).GetComponent<OTAnimatingSprite>()
                            .spriteContainer = m_OTContainerBody;
                        m_ptrGameObject.transform.FindChild("Body").GetChild(0).GetComponent<OTAnimatingSprite>()
                            .animation = m_OTAnimationBody;

                        m_ptrGameObject.transform.FindChild("Head").GetChild(0).GetComponent<OTAnimatingSprite>()
                            .Stop();
                        m_ptrGameObject.transform.FindChild("Body").GetChild(0).GetComponent<OTAnimatingSprite>()
                            .Stop();
                    }
                }
                else
                {
                    // Non-humanoid aliens use a single sprite, the avatar's first child. Without a
                    // bundle prefab for the code, the default atlas is loaded from Resources and
                    // isDefaultAlien is set, so the container is named with the default code
                    // rather than the alien's.
                    GameObject avatarImage = m_ptrGameObject.transform.GetChild(0).gameObject;

                    AvatarAlienInfo info = m_AvatarInfo as AvatarAlienInfo;
                    m_OTContainer = OT.ContainerByName(info.code) as OTSpriteAtlasCocos2D;

                    if (m_OTContainer == null)
                    {
                        GameObject bodyContainer = null;
                        if (BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.AVATARS_NEW)
                            .Contains(info.code + "_prefab"))
                        {
                            bodyContainer =
                                Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.AVATARS_NEW,
                                    info.code + "_prefab");
                            m_OTContainer =
                                bodyContainer
                                    .GetComponent<
                                        OTSpriteAtlasCocos2D>();
                        }
                        else
                        {
                            GameObject resource =
                                Resources.Load<GameObject>("Avatars/AliensContainers/o1410_prefab");
                            isDefaultAlien = true;
                            if (resource != null)
                            {
                                bodyContainer = GameObject.Instantiate(resource) as GameObject;
                                m_OTContainer = bodyContainer.GetComponent<OTSpriteAtlasCocos2D>();
                            }
                        }

                        bodyContainer.transform.parent = GameObject.Find("OT/Containers").transform;
                        // Naming the container registers it under that code, so later avatars with
                        // the same code find it through OT.ContainerByName instead of loading
                        // again.
                        m_OTContainer.name = isDefaultAlien ? "o1410" : info.code;
                    }

                    if (m_OTContainer.isReady)
                    {
                        // The animation is looked up by the container's name, which matches the
                        // name given when the animation is built below.
                        m_OTAnimation = OT.AnimationByName(m_OTContainer.name);

                        if (m_OTAnimation == null)
                        {
                            GameObject bodyAnimation = new GameObject();
                            m_OTAnimation = bodyAnimation.AddComponent<OTAnimation>();
                            bodyAnimation.transform.parent = GameObject.Find("OT/Animations").transform;
                            m_OTAnimation.name = m_OTContainer.name;

                            List<int> frameNumbers = new List<int>();
                            for (int i = 0; i < m_OTContainer.frameCount; i++)
                            {
                                if (m_OTContainer.GetFrame(i).name.EndsWith("_0"))
                                {
                                    frameNumbers.Add(i);
                                }
                            }

                            m_OTAnimation.framesets = new OTAnimationFrameset[frameNumbers.Count];
                            for (int i = 0; i < m_OTAnimation.framesets.Length; i++)
                            {
                                OTAnimationFrameset currentFrameset = new OTAnimationFrameset();
                                currentFrameset.container = m_OTContainer;
                                currentFrameset.name = m_OTContainer.GetFrame(frameNumbers[i]).name;
                                currentFrameset.startFrame = frameNumbers[i];
                                currentFrameset.endFrame = (i + 1 != m_OTAnimation.framesets.Length
                                    ? frameNumbers[i + 1] - 1
                                    : m_OTContainer.frameCount - 1);
                                // Framesets whose name contains the fixed code "o654" play back
                                // and forth instead of looping from the start.
                                if (currentFrameset.name.Contains("o654"))
                                {
                                    currentFrameset.pingPong = true;
                                }

                                m_OTAnimation.framesets[i] = currentFrameset;
                            }

                            m_OTAnimation.fps = 4;
                        }

                        avatarImage.GetComponent<OTAnimatingSprite>().spriteContainer = m_OTContainer;
                        avatarImage.GetComponent<OTAnimatingSprite>().animation = m_OTAnimation;

                        // Same 30 by 40 by 1 trigger collider as the VIP officer branch.
                        m_ptrGameObject.AddComponent<BoxCollider>().isTrigger = true;
                        m_ptrGameObject.GetComponent<BoxCollider>().size = new Vector3(30.0f, 40.0f, 1.0f);

                        SetState(E_AVATAR_STATES.NONE);

                        // Sizing uses the sprite's current frame after ForceUpdate, divided by
                        // 2.5: a 50 by 80 frame gives 20 by 32 for both size and local scale.
                        avatarImage.GetComponent<OTAnimatingSprite>().ForceUpdate();
                        avatarImage.GetComponent<OTAnimatingSprite>().size =
                            new Vector2(
                                avatarImage.GetComponent<OTAnimatingSprite>().CurrentFrame().size.x /
                                2.5f,
                                avatarImage.GetComponent<OTAnimatingSprite>().CurrentFrame().size.y /
                                2.5f);

                        avatarImage.transform.localScale =
                            new Vector3(
                                avatarImage.GetComponent<OTAnimatingSprite>().CurrentFrame().size.x /
                                2.5f,
                                avatarImage.GetComponent<OTAnimatingSprite>().CurrentFrame().size.y /
                                2.5f, 1);
                    }
                }
            }
                break;
        }

        // After a one-second wait the bundle is released, but only when no episode, away mission,
        // red alert or challenge is current; otherwise it stays loaded for them.
        yield return new WaitForSeconds(1);
        if (EpisodeControl.SharedInstance().GetCurrentEpisode() == null &&
            AwayMissionControl.SharedInstance().GetCurrentAwayMission() == null &&
            RedAlertControl.SharedInstance().GetCurrentRedAlert() == null &&
            ChallengeControl.SharedInstance().GetCurrentChallenge() == null)
        {
            BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.AVATARS_NEW, false);
        }
    }
}
