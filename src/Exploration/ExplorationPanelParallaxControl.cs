/*
 * Makes two background panels follow a draggable scroll view at reduced speed for a parallax
 * effect. Their sprites are loaded from Resources when the object is enabled and released when it
 * is disabled. Awake finds the three panels by child path, and Update then copies a scaled-down
 * scroll position onto both backgrounds every frame. showSector recenters the scroll view on one
 * page, and EnableBg and DisableBg show or hide the backgrounds.
 */
using UnityEngine;

public class ExplorationPanelParallaxControl :MonoBehaviour
{
    #region Private members

    private UIScrollView m_ExplorationPanel;
    private GameObject m_StarsBgPanel;
    private GameObject m_SunBgPanel; 

    #endregion
    
    #region Private methods
    private void Awake()
    {
        m_ExplorationPanel = transform.FindChild("Anchor - BottomLeft/DraggablePanel").GetComponent<UIScrollView>();
        m_StarsBgPanel = transform.FindChild("Anchor - BottomLeft/StarsDraggablePanel").gameObject;
        m_SunBgPanel = transform.FindChild("Anchor - BottomLeft/SunDraggablePanel").gameObject;
    }
 
    private void Update ()
    {
        // Move BG pannel according to exploration main panel position
        Vector3 starsPanelPosition = m_ExplorationPanel.transform.localPosition / 2500f;
        // The divisors set the parallax rates: a scroll offset of -5000 on x puts the stars at -2
        // and the sun at about -1.54, so the sun layer drifts more slowly.
        Vector3 sunPanelPosition = m_ExplorationPanel.transform.localPosition / 3250f;

        m_StarsBgPanel.transform.position = starsPanelPosition;
        m_SunBgPanel.transform.position = sunPanelPosition;

    } 

    #endregion
    #region Public methods

    /// <summary>
    /// pageNumber is a zero-based child index under the scroll view's first child, which must carry
    /// a UICenterOnChild; an index outside its children makes GetChild fail.
    /// </summary>
    public void showSector(int pageNumber)
    {
        if (m_ExplorationPanel != null)
        {
            Debug.Log(pageNumber);
            UICenterOnChild childContent = m_ExplorationPanel.transform.GetChild(0).GetComponent<UICenterOnChild>();
            childContent.RecenterOnChild(childContent.transform.GetChild(pageNumber).gameObject);
        }
    }

    public void DisableBg()
    {
        m_StarsBgPanel.gameObject.SetActive(false);
        m_SunBgPanel.gameObject.SetActive(false);
    }

    public void EnableBg()
    {
        m_StarsBgPanel.gameObject.SetActive(true);
        m_SunBgPanel.gameObject.SetActive(true);
    }

    public void OnEnable()
    {
        loadSunandStarsBG();
        // Each time the object is enabled, Sector 1 is set to twice its size.
        m_StarsBgPanel.transform.FindChild("GridView/Sector 1").transform.localScale = new Vector3(2f,2f,2f);
    }
    public void OnDisable()
    {
        unLoadSunandStarsBG();
    }

    public void loadSunandStarsBG()
    {
        // Fills sectors 1 to 4, since the bound 5 is exclusive.
        for (int i = 1; i < 5; i++)
        {
            m_StarsBgPanel.transform.FindChild("GridView/Sector " + i).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Exploration/Images/Unlocked Sectors/Sector " + i);
        }
        m_SunBgPanel.transform.FindChild("SunBG").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Exploration/Images/exploration_sun");
    }


    public void unLoadSunandStarsBG()
    {
        for (int i = 1; i < 5; i++)
        {
            // Each texture is unloaded before its sprite reference is cleared. This relies on
            // loadSunandStarsBG having assigned the sprites, because a null sprite would fail
            // here.
            Resources.UnloadAsset(m_StarsBgPanel.transform.FindChild("GridView/Sector " + i).GetComponent<SpriteRenderer>().sprite.texture);
            m_StarsBgPanel.transform.FindChild("GridView/Sector " + i).GetComponent<SpriteRenderer>().sprite = null;
        }
        Resources.UnloadAsset(m_SunBgPanel.transform.FindChild("SunBG").GetComponent<SpriteRenderer>().sprite.texture);
        m_SunBgPanel.transform.FindChild("SunBG").GetComponent<SpriteRenderer>().sprite = null;
    }

    #endregion
}
