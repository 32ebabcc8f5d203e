/*
 * Drives a screenshot gallery with two views of the same pictures: a draggable grid of small
 * images and a horizontal strip of large ones, both found under the Gallery panel of the NGUI
 * camera. Picture names ("SavedScreen" plus an id) arrive through EVENT_ADD_GALLERY_IMAGE and are
 * kept in a list whose order decides which picture is next or previous and which number the
 * "n/total" title shows. A tap on a small picture opens the strip scrolled to it, and Update reads
 * the strip's scroll offset each frame to store the current picture name in a static field that
 * the share buttons read. Deletion takes two steps: OnClickDelete raycasts the screen centre and
 * asks for confirmation, and the confirming event shifts each following picture into its
 * predecessor's slot in both views before removing the name and announcing the deleted id.
 * Initialize registers the event listeners and OnDestroy removes them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;



public class GalleryScreenAction : MonoBehaviour, IEventListener {

    /// <summary>
    /// These select which view GetScreenshot, GetNextImage and GetPreviousImage search; any other
    /// string makes them return null.
    /// </summary>
    private const string LARGE = "large";
    private const string SMALL = "small";

    /// <summary>
    /// The small view is the DraggablePanel itself, while largeImages is the GridView inside
    /// DraggablePanel_Horizontal, so the large view's scrolling is read and set on largeImages'
    /// parent.
    /// </summary>
    private GameObject smallImages;
    private GameObject largeImages;
    private UILabel m_lblGallery = null;
    private bool m_bIsInialized = false;
    /// <summary>
    /// Names in the order they were added; this order, not sibling order, defines next, previous
    /// and the displayed index.
    /// </summary>
    private List<string> m_pszImageNameList = null;
    /// <summary>
    /// Name picked by OnClickDelete, held until the confirmation popup answers.
    /// </summary>
    private string m_strTempScreenShotName = null;
    private UILabel m_lblNoItemsFound = null;

    private void Start() {
        Initialize();
    }

    public void Initialize() {

        // Repeat calls return here, so the name list is created and the listeners registered only
        // once per instance.
        if (m_bIsInialized) {
            return;
        }
        m_bIsInialized = true;

        m_pszImageNameList = new List<string>();
        // Both views are looked up under the NGUI camera's first child rather than under this
        // object, so those paths must exist when Initialize runs.
        smallImages = UIController.camera_nui.transform.GetChild(0).transform.FindChild("Gallery/CenterAnchor/DraggablePanel").gameObject;
        largeImages = UIController.camera_nui.transform.GetChild(0).transform.FindChild("Gallery/CenterAnchor/DraggablePanel_Horizontal/GridView").gameObject;

        m_lblGallery = transform.FindChild("TopAnchor/TopPanel03/TextGallery").GetComponent<UILabel>();
        m_lblNoItemsFound = transform.FindChild("CenterAnchor/lbl_NoItemsFound").GetComponent<UILabel>();
        m_lblNoItemsFound.enabled = false;

        RegisterEvents();
        // The HUD flag is static, so each new gallery starts with it cleared.
        m_bIsHudVisible = false;

    }

    /// <summary>
    /// Scrolls the strip to centre the picture with SocialConnect.m_currentImageId: the panel
    /// target x is the negative of the picture's local x, so a picture at x 2000 gives a target of
    /// -2000. Nothing moves unless the panel already has a SpringPanel.
    /// </summary>
    void OnSmallImageClicked() {
        Vector3 _pos = largeImages.transform.parent.localPosition;
        Transform _GwText = largeImages.transform.FindChild("SavedScreen" + SocialConnect.m_currentImageId);
        _pos.x = -_GwText.localPosition.x;
        if (largeImages.transform.parent.GetComponent<SpringPanel>() != null){
            largeImages.transform.parent.GetComponent<SpringPanel>().target = _pos;
            largeImages.transform.parent.GetComponent<SpringPanel>().enabled = true;
        }
    }

    // Returns the name of the image currently shown in the large view.
    public static string GetCurrentImageName(){
        return currentImageName;
    }
    // Update is called once per frame
    void Update() {

        // The title shows "GALLERY" in the grid view and a position count in the strip view; with
        // neither active it is left as it was.
        if (smallImages.activeSelf) {
            m_lblGallery.text = "GALLERY";
        }else if (largeImages.activeSelf) {
            // The picture number comes from the scroll offset shifted by half a cell: with
            // cellWidth 1000 and the panel at x -2000, the offset is |-2000 - 500| = 2500, 2500 /
            // 1000 = 2, so picture 3 is shown; at x 0 it gives 1.
            int screenShotOffSet = Mathf.RoundToInt(Mathf.Abs(largeImages.transform.parent.localPosition.x - (((int)largeImages.GetComponent<UIGrid>().cellWidth) / 2)));
            int currentScreenShotId = (screenShotOffSet / (int)largeImages.GetComponent<UIGrid>().cellWidth) + 1;

            int totalScreenShots = transform.FindChild("CenterAnchor/DraggablePanel").childCount;
            m_lblGallery.text = currentScreenShotId + "/" + totalScreenShots;

            // The static name is only updated when the list has that many entries; otherwise the
            // previous name stays.
            if (m_pszImageNameList.Count >= currentScreenShotId){
                currentImageName = m_pszImageNameList[currentScreenShotId-1];
            }
        }
    }

    void OnDestroy() {
        m_pszImageNameList = null;
        // Removing the listeners here stops the EventHandler from calling back into a destroyed
        // object.
        UnRegisterEvents();
    }

    /// <summary>
    /// After a fresh screenshot, exit returns to the screen in prevUiState (only the exploration
    /// map and main menu raise an event); otherwise the menu event is raised. The gallery then
    /// destroys itself and asks SocialConnect to drop the gallery textures.
    /// </summary>
    public void OnClickExit() {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1f, false, 1, -1);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1f, false, 1, -1);
        if (SocialConnect.m_bScreenshotTaken)
        {
            SocialConnect.m_bScreenshotTaken = false;

            switch (GalleryScreenAction.prevUiState)
            {
                case UIController.EUIState.ExplorationMap:
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
                    break;
                
                case UIController.EUIState.MainMenu:
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
                    break;
            }
        }
        else
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENU_CLICK);
        }
        Destroy(gameObject);
        SocialConnect.SharedInstance().removeGalleryTextures();
    }

    public void OnEnable()
    {
        // NGUI's EventDelegate resolves the method by this name string, so renaming OnClickExit
        // would leave the device back button without a handler.
        EventDelegate ExitFunction = new EventDelegate(this, "OnClickExit");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ExitFunction);
    }

    /// <summary>
    /// Returns from the strip to the grid, shows the HUD anchors again and raises
    /// EVENT_GALLERY_CLICK.
    /// </summary>
    public void OnClickBack() {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
        hideHudPanel(true);
        m_bIsHudVisible = false;
        UIController.camera_nui.transform.GetChild(0).transform.FindChild("Gallery/CenterAnchor/DraggablePanel").gameObject.SetActive(true);
        UIController.camera_nui.transform.GetChild(0).transform.FindChild("Gallery/CenterAnchor/DraggablePanel_Horizontal").gameObject.SetActive(false);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_GALLERY_CLICK);
    }

    public List<string> GetScreenShotList() {
        return m_pszImageNameList;
    }

    /// <summary>
    /// Nothing happens when no SavedScreen collider is at the screen centre; otherwise the popup
    /// leads to EVENT_SCREENSHOT_DELETE_YES or EVENT_SCREENSHOT_DELETE_NO.
    /// </summary>
    public void OnClickDelete() {
        m_strTempScreenShotName = GetImageName();
        if (m_strTempScreenShotName == null) {
            return;
        }
        UIController.GetSharedInstance().GetPopupSharedInstance().LaunchScreenShotDeletionConfirmation();
    }

    /// <summary>
    /// Casts a ray along +z from the world point under the screen centre, started half a unit back,
    /// and returns the hit collider's name if it contains "SavedScreen". It also stores the id in
    /// m_iDeletingImageId: "SavedScreen7" has its only 'n' at the end of the prefix, so splitting
    /// on 'n' leaves "7" as the second part.
    /// </summary>
    private string GetImageName() {
        string imgName = null;
        RaycastHit hit;
        Vector2 screenPos = new Vector2(Screen.width / 2, Screen.height / 2);
        Vector3 R_startPosition = UIController.camera_nui.ScreenToWorldPoint(screenPos);
        R_startPosition.z -= 0.5f;
        if (Physics.Raycast(R_startPosition, Vector3.forward, out hit, Mathf.Infinity)) {
            if (hit.collider.name.Contains("SavedScreen")) {
                string version = hit.collider.name;
                string[] fileName = version.Split('n');
                m_iDeletingImageId = int.Parse(fileName[1]);
                imgName = hit.collider.name;
            }
        }
        return imgName;
    }

    public void DeleteGalleryImageProcess(string imageName) {
        // Both reorders must run before Remove, because GetNextImage walks the list starting from
        // the deleted name. The announced id is the one GetImageName stored.
        ReOrderSmallImages(imageName);
        ReOrderLargeImages(imageName);
        m_pszImageNameList.Remove(imageName);

        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DELETE_GALLERY_IMAGE, m_iDeletingImageId);
    }

    /// <summary>
    /// Moves each later picture into the slot of the one before it, so with pictures at x 0, 1000
    /// and 2000 and the first deleted, the others end at 0 and 1000; count records how many moved.
    /// </summary>
    private void ReOrderLargeImages(string imageName) {

        GameObject currentImageObj = GetScreenshot(imageName, LARGE).gameObject;
        Transform prevScreenShot = currentImageObj.transform;
        Transform currentScreenShot = GetNextImage(currentImageObj.name, LARGE);

        Vector3 temp = currentImageObj.transform.localPosition;
        Vector3 temp2;
        int count = 0;
        while(currentScreenShot != null) {
            Debug.Log("In while loop 29");
            temp2 = currentScreenShot.localPosition;
            currentScreenShot.localPosition = temp;
            temp = temp2;

            prevScreenShot = currentScreenShot;
            currentScreenShot = GetNextImage(prevScreenShot.name, LARGE);
            count++;
        }

        // Destroy takes effect at the end of the frame, so childCount below still includes the
        // deleted picture: a count of 1 means the only picture was removed and the view goes back
        // to the grid.
        Destroy(currentImageObj);
        if (largeImages.transform.childCount >= 0){
            Vector3 newPos = largeImages.transform.localPosition;
            newPos.x = 0;
            largeImages.transform.localPosition = newPos;

            if (largeImages.transform.childCount == 1){
                OnClickBack();
            }

            // When exactly one picture followed the deleted one, the spring target moves by one
            // cellWidth along x, for example from -1000 to 0 with cellWidth 1000.
            if (count == 1 && largeImages.transform.childCount > 0 && largeImages.transform.parent.GetComponent<SpringPanel>() != null){
                Vector3 _currPos = largeImages.transform.parent.GetComponent<SpringPanel>().target;
                _currPos.x += largeImages.GetComponent<UIGrid>().cellWidth;
                largeImages.transform.parent.GetComponent<SpringPanel>().target = _currPos;
                largeImages.transform.parent.GetComponent<SpringPanel>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Same slot shift as the strip, after which the grid panel's offset and clip range are reset.
    /// </summary>
    private void ReOrderSmallImages( string imageName) {
        GameObject t_screenShotObject = GetScreenshot(imageName, SMALL).gameObject;
        Transform prevScreenShot = t_screenShotObject.transform;
        Transform currentScreenShot = GetNextImage(t_screenShotObject.name, SMALL);

        Vector3 temp = t_screenShotObject.transform.localPosition;
        Vector3 temp2;
        while(currentScreenShot != null) {
            Debug.Log("In while loop 30");
            temp2 = currentScreenShot.localPosition;
            currentScreenShot.localPosition = temp;
            temp = temp2;

            prevScreenShot = currentScreenShot;
            currentScreenShot = GetNextImage(prevScreenShot.name, SMALL);
        }
        Destroy(t_screenShotObject);

        smallImages.transform.localPosition = new Vector3(1f, 1f, 1f);

        // Readjust the clip range so the draggable panel will scroll.
        smallImages.GetComponent<UIPanel>().clipRange = new Vector4(0f, -10f, 1400f, 670f);
    }

    /// <summary>
    /// Returns the view's child named by the list entry just before curImageName. imageName trails
    /// the loop and stops updating once the match is found; since a match also needs a previous
    /// name, the first entry or an unknown name gives null. With A, B, C and C asked, the result is
    /// B's child.
    /// </summary>
    public Transform GetPreviousImage(string curImageName, string imageType) {
        Transform prevImage = null;
        string imageName = null;

        bool curImageFound = false;
        foreach(String imgName in m_pszImageNameList) {
            if(curImageName == imgName && imageName != null) {
                curImageFound = true;
            }
            if(!curImageFound) {
                imageName = imgName;
            }
        }

        if(curImageFound) {
            if(imageType == LARGE) {
                prevImage = largeImages.transform.FindChild(imageName);
            } else if(imageType == SMALL) {
                prevImage = smallImages.transform.FindChild(imageName);
            }
        }
        return prevImage;
    }

    /// <summary>
    /// Returns the view's child named by the entry right after curImageName; an unknown name gives
    /// null, and the reorder loops step along until this returns null.
    /// </summary>
    private Transform GetNextImage(string curImageName, string imageType) {
        Transform currentImage = null;
        string imageName = null;

        bool imageFound = false;
        foreach(String imgName in m_pszImageNameList) {
            if(imageFound) {
                imageName = imgName;
                break;
            }
            if(imgName == curImageName) {
                imageFound = true;
            }
        }

        if(imageFound) {
            if(imageType == LARGE) {
                currentImage = largeImages.transform.FindChild(imageName);
            } else if(imageType == SMALL) {
                currentImage = smallImages.transform.FindChild(imageName);
            }
        }
        return currentImage;
    }

    /// <summary>
    /// Lookup is by child name only, so the views' children must be named like the list entries.
    /// </summary>
    public Transform GetScreenshot(string imageName, string imageType) {
        Transform currentScreenShotObj = null;
        if(imageType == LARGE) {
            currentScreenShotObj = largeImages.transform.FindChild(imageName);
        } else if(imageType == SMALL) {
            currentScreenShotObj = smallImages.transform.FindChild(imageName);
        }

        return currentScreenShotObj;
    }

    public void OnClickFBshare() {

        // The id comes from the static current name when set, else from the id GetImageName last
        // stored, and is sent under the key "imageId"; the sound only plays with SFX enabled.
        int index = currentImageName != null ? ImageIdOf(currentImageName) : m_iDeletingImageId;
        Hashtable data = new Hashtable();
        data.Add("imageId", index);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FB_POST_IMAGE, data);
        if (SoundManager.SharedInstance.isSFXEnable)
        {
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
        }
    }

    public void OnClickTWshare() {
        // Same id choice and payload as the Facebook share, but the confirm sound is always
        // requested here.
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
        int index = currentImageName != null ? ImageIdOf(currentImageName) : m_iDeletingImageId;
        Hashtable data = new Hashtable();
        data.Add("imageId", index);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TWITTER_POST_IMAGE, data);
    }

    // A picture's id, from its name ("SavedScreen" and the id).
    static int ImageIdOf(string imageName) {
        return int.Parse(imageName.Substring("SavedScreen".Length));
    }

    /// <summary>
    /// Written only by GetImageName; 0 until a picture has been hit.
    /// </summary>
    private int m_iDeletingImageId = 0;
    /// <summary>
    /// Static and set from outside; OnClickExit reads it only after a screenshot.
    /// </summary>
    public static UIController.EUIState prevUiState;
    private static bool m_bIsHudVisible;
    /// <summary>
    /// Static, so it outlives the gallery object; Update writes it and the share buttons read it.
    /// </summary>
    private static string currentImageName = null;

    /// <summary>
    /// When isVisible is true, the HUD anchors flip: hidden if the flag says shown, shown
    /// otherwise. Then the delete label and collider follow isVisible, the two top panels swap and
    /// the title is set to gallery.
    /// </summary>
    public static void ShowPanel(bool isVisible, string gallery) {
        if (isVisible) {
            if (m_bIsHudVisible) {
                hideHudPanel(false);
            }
            else {
                hideHudPanel(true);
            }
        }
        GameObject panel = UIController.camera_nui.transform.GetChild(0).transform.FindChild("Gallery").gameObject;
        panel.transform.FindChild("BottomAnchor/BottomPanel07/Text_Delete").GetComponent<UILabel>().enabled = isVisible;
        panel.transform.FindChild("BottomAnchor/BottomPanel07").GetComponent<BoxCollider>().enabled = isVisible;
        panel.transform.FindChild("TopAnchor/TopPanel07").gameObject.SetActive(isVisible);
        panel.transform.FindChild("TopAnchor/TopPanel06").gameObject.SetActive(!isVisible);
        panel.transform.FindChild("TopAnchor/TopPanel03/TextGallery").GetComponent<UILabel>().text = gallery;
    }

    /// <summary>
    /// A true argument activates the bottom, top and left anchors and false deactivates them; the
    /// static flag records the new state.
    /// </summary>
    public static void hideHudPanel(bool isVisible) {
        m_bIsHudVisible = isVisible;
        GameObject panel = UIController.camera_nui.transform.GetChild(0).transform.FindChild("Gallery").gameObject;
        panel.transform.FindChild("BottomAnchor").gameObject.SetActive(isVisible);
        panel.transform.FindChild("TopAnchor").gameObject.SetActive(isVisible);
        panel.transform.FindChild("LeftAnchor").gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// Each listener added here is removed in UnRegisterEvents, and Initialize calls this once per
    /// instance.
    /// </summary>
    public void RegisterEvents() {
        EventHandler.SharedInstance().AddListener(EventId.EVENT_ADD_GALLERY_IMAGE, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_SCREENSHOT_CLICKED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_SCREENSHOT_DELETE_YES, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_SCREENSHOT_DELETE_NO, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_NO_IMAGES_AVAILABLE, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
    }

    public void UnRegisterEvents() {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ADD_GALLERY_IMAGE, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SCREENSHOT_CLICKED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SCREENSHOT_DELETE_YES, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SCREENSHOT_DELETE_NO, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_NO_IMAGES_AVAILABLE, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
    }

    public void Event_Handler_Callback(EventId type, object data) {
        switch (type) {
            case EventId.EVENT_ADD_GALLERY_IMAGE:
                Initialize();
                 // data must be an int id; the new name goes to the end of the list.
                 m_pszImageNameList.Add("SavedScreen" + (int)data);
                m_lblNoItemsFound.enabled = false;

                 break;

            case EventId.EVENT_SCREENSHOT_CLICKED:
                OnSmallImageClicked();
                 break;

            // A tap on a small picture (found by a raycast at the touch) opens it full size, as Back closes it.
            case EventId.EVENT_FIRST:
                RaycastHit hit;
                // data must be a Vector2 screen point, and only direct children of the small grid
                // count as hits.
                if (smallImages.activeInHierarchy && Physics.Raycast(UIController.camera_nui.ScreenPointToRay((Vector2)data), out hit, Mathf.Infinity)
                    && hit.collider.transform.parent == smallImages.transform) {
                    SocialConnect.m_currentImageId = ImageIdOf(hit.collider.name);
                    smallImages.SetActive(false);
                    largeImages.transform.parent.gameObject.SetActive(true);
                    // Repositioning first lays out the strip, so OnSmallImageClicked, run for
                    // EVENT_SCREENSHOT_CLICKED, reads settled positions.
                    largeImages.GetComponent<UIGrid>().Reposition();
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SCREENSHOT_CLICKED);
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_GALLERY_FULL_IMAGE_SCREEN);
                }
                break;

            case EventId.EVENT_SCREENSHOT_DELETE_YES:
                // Deletes the name stored by OnClickDelete; the empty label then shows only if no
                // names remain.
                DeleteGalleryImageProcess(m_strTempScreenShotName);
                if (m_pszImageNameList.Count == 0) {
                    m_lblNoItemsFound.enabled = true;
                }
                else {
                    m_lblNoItemsFound.enabled = false;
                }
                break;

            case EventId.EVENT_SCREENSHOT_DELETE_NO:
                // Clears the pending name when the deletion is declined.
                m_strTempScreenShotName = null;
                break;

            case EventId.EVENT_NO_IMAGES_AVAILABLE:
                if (m_pszImageNameList.Count == 0) {
                    m_lblNoItemsFound.enabled = true;
                }
                else {
                    m_lblNoItemsFound.enabled = false;
                }
                break;
        }
    }

}
