/*
 * Holds the per-avatar state of a partial class that listens for events: animated sprite parts,
 * tile references for position and pathing, timers, stationing and VIP flags, and quick-task
 * progress. One constructor turns a hyphenated code string into a role and an entity code, then
 * chains to another constructor of the class. The static fields are shared by every instance, so
 * all avatars read and write the same list and the same generation reference.
 */
#define USE_LOCALIZED_STRINGS

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Avatar : IEventListener {

    private const float IDLE_TIME = 2.0f;
    private OTAnimatingSprite[] m_OTHead;
    private OTAnimatingSprite[] m_OTBody;
    private OTAnimatingSprite[] m_OTLeg;
    private OTSpriteAtlasCocos2D m_OTContainer;
    private OTAnimation m_OTAnimation;
    private OTSpriteAtlasCocos2D m_OTContainerBody;
    private OTAnimation m_OTAnimationBody;
    private GameObject m_ptrGameObject;

    private E_AVATAR_STATES m_eCurrentAvatarState;

    private EAvatarRole m_eAvatarRole;
    public EAvatarGender m_eAvatarGender;

    private Tile m_ptrCurrentOccupiedTile;

    private Tile m_ptrTargetTile;
    private Tile m_ptrOriginTile;
    private Tile m_ptrPreviousTargetTile;


    private int m_OriginTileUniqueIdentifier;
    private int m_TargetTileUniqueIdentifier;
    private PathFinder m_ptrPathFinder;
    private Hashtable m_hashAvatarData;
    /// <summary>
    /// Static and public, so one Generation reference serves all avatars and can be assigned from
    /// outside the class.
    /// </summary>
    public static Generation m_generation;

    private bool m_IsAssigned;

#region stationing
    private bool m_IsSick;
    private AvatarInfo m_AvatarInfo;
    private OfficerInfo m_OfficerInfo;
    private CrewInfo m_CrewInfo;
    private Vector2 m_v2RoomHotspotDestination;
    private HotSpots m_CurrentTargetHotspot;
    private Timer m_HotSpotTimer;


    private Timer m_ptrIAvatarTimer;
    private bool m_IsInChallenge;    // If official is assigned to a challenge
    private bool m_IsActive;
    private List<EAvatarStateHolder> m_AvatarStateHolderList;   // A record for pausing and unpausing avatars when a challenge is in effect


    // VIP System
    private bool m_bIsVIP;
    private bool m_bIsVIPStoryComplete;
    private bool m_bIsVIPStoryRunning;

    public Timer m_ptrHealtimer;
    public Timer m_ptrOfficerHealtimer;

    //Curing
    public bool m_bIshealing;
    public bool m_bFadeIn;
    public bool m_bFadeOut;
    private float m_zDepth;
    private int quickTaskNeedTime;

    private Tile m_ptrPreoccupiedtile;


    // Assigned Avatar to a crew unit
    private int m_CrewUniqueId;

    // Used to check for skills achievement in ShopZoomCameraWindow
    public static Avatar m_AvatarForSkillAchievementCheck;
    public STColor m_HeadColor;
    public STColor m_BodyColor;

    private Boolean isDefaultAlien = false;
    private Boolean loadFromBundle = false;

#endregion

#region quicktasks
    private EAvatarMoveState m_eAvatarQuickTaskState;
    private GameObject m_ptrIRewards;
    private Cost m_QuickTaskCostReward;
    private GameObject m_ptrILoaderRing;
    private GameObject m_ptrISpeechBubble;
    private bool m_bIsLoaderRingCompleted;
    private QuickTasksInfo m_ptrIQuickTask;
    private Timer m_ptrIQuickTaskRingTimer;

    private Tile m_ptrIQuickTaskTile;
    private string m_QuickTaskTileCode;
    private Room m_ptrIRoom;
    private bool m_bIsResetted;
    private bool m_bAvatarMovingToTargetTile;
    
    private Transform m_ptrNextTileDoor;
    /// <summary>
    /// Static, so a single list is shared by all Avatar instances instead of one list per avatar.
    /// </summary>
    private static List<Avatar> AssignedofficersList = new List<Avatar>();
#endregion  

    private bool markForDestroy = false;

    /// <summary>
    /// Splits the code on '-' and trims each part: "oc24-abc" gives role AVATAR_OFFICER_24 and
    /// entity code "abc". Prefixes other than oc110, oc24 and oc100 fall through to
    /// AVATAR_OFFICER_FEMALE, and parts after the second are ignored. The code needs at least one
    /// '-', because a code without one has no index 1 and throws IndexOutOfRangeException.
    /// </summary>
    public Avatar( string hashTableCode, Tile startTile = null, bool addToList = true ) :
        this(
            startTile         : startTile,
            avatarRole       : hashTableCode.Split('-')[0].Trim() == "oc110" ? EAvatarRole.AVATAR_OFFICER_MALE :
            hashTableCode.Split('-')[0].Trim() == "oc24" ? EAvatarRole.AVATAR_OFFICER_24 :
            hashTableCode.Split('-')[0].Trim()== "oc100" ? EAvatarRole.AVATAR_OFFICE_ALIEN : EAvatarRole.AVATAR_OFFICER_FEMALE,
            entityCode     : hashTableCode.Split('-')[1].Trim(),
            addToList         : addToList
        ){}
}
