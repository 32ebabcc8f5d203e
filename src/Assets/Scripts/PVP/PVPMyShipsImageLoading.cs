/*
 * Loads a UI texture from an asset bundle when the object becomes visible and releases it when it
 * becomes invisible. Start must run first, since it caches the UITexture and SpriteRenderer that
 * both visibility handlers use. Card images that belong to the currently selected ship's chosen
 * cards are kept loaded.
 */
using UnityEngine;
using System.Collections;

public class PVPMyShipsImageLoading : MonoBehaviour
{

    public bool isVisible;
    /// <summary>
    /// When false, textures are left in place on becoming invisible.
    /// </summary>
    public bool unload = true;

    UITexture image;
    SpriteRenderer _spriterenderer;

    /// <summary>
    /// Asset name inside the bundle; for cards it includes the "_1" suffix, as OnBecameInvisible
    /// compares it with a card code plus "_1".
    /// </summary>
    public string code;
    public BundleDownloader.BUNDLEID BundleID;
    public Texturetype type;

    // Use this for initialization
    void Start()
    {
        image = this.transform.GetComponent<UITexture>();
        _spriterenderer = this.transform.GetComponent<SpriteRenderer>();
        // Cards always use the PVP_CARDSINFO bundle, whatever BundleID was set in the inspector.
        if (type == Texturetype.card)
        {
            BundleID = BundleDownloader.BUNDLEID.PVP_CARDSINFO;
        }
    }

    void OnBecameInvisible()
    {
        isVisible = false;
        // A card that is among the current ship's selected cards keeps its texture, so it does not
        // flash empty when scrolled back.
        if (type == Texturetype.card && DeckCreationMenuAction.CurrentSelectedShip != null)
        {
            for (int i = 0; i < DeckCreationMenuAction.CurrentSelectedShip.selectedcards.Count; i++)
            {
                if (DeckCreationMenuAction.CurrentSelectedShip.selectedcards[i].code + "_1" == code)
                {
                    return;
                }
            }
        }
        if (unload)
        {
            if (image.mainTexture != null)
            {
                Resources.UnloadAsset(image.mainTexture);
            }
            image.mainTexture = null;
            _spriterenderer.sprite = null;
        }
    }

    /// <summary>
    /// Unity runs this handler as a coroutine. It waits frame by frame for the bundle and starts a
    /// load only while no bundle load is in progress. It loads the image only when none is present,
    /// falling back to the "Assets/o1_1" resource.
    /// </summary>
    IEnumerator OnBecameVisible()
    {
        isVisible = true;
        while (BundleDownloader.GetSharedInstance().getBundle(BundleID) == null)
        {
            if (!BundleDownloader.isBundleLoading)
            {
                BundleDownloader.GetSharedInstance().loadBundle(BundleID, null);
            }
            yield return null;
        }

        if (image.mainTexture == null)
        {
            _spriterenderer.sprite = Utility.instantiateGameObjectFormBundle(BundleID, code, 0, 1.0f);
            image.mainTexture = Utility.getTextureFromBundle(BundleID, code);
            if (image.mainTexture == null)
            {
                image.mainTexture = Resources.Load<Texture>("Assets/o1_1");
            }

            // Ships use the same sizing rule as UpdateShipDetails: divide by 0.35, or by 0.30 when
            // the result would be under 160 pixels wide.
            if (type == Texturetype.ship)
            {
                float offset = 0.35f;
                int width = (int)(image.mainTexture.width / offset);
                if (width < 160)
                {
                    offset = 0.30f;
                }
                image.width = (int)(image.mainTexture.width / offset);
                image.height = (int)(image.mainTexture.height / offset);
            }
        }
    }

    public void SetTexture()
    {
    }
}
