/*
 * Hides the card pack object when its animation ends and raises
 * EVENT_CARDS_PACK_ANIMITION_COMPLETED through the shared EventHandler. The sprite fields are
 * declared but not used by the code shown.
 */
using UnityEngine;
using System.Collections.Generic;


public class CardsPackAnimation : MonoBehaviour
{
    public string spriteSheetCode = string.Empty;
    private Sprite[] allSprites;
    public float fps = 6;
    private SpriteRenderer baseCard;
    private SpriteRenderer cardLeft;
    private SpriteRenderer cardRight;
    private List<Sprite> circleSprites = new List<Sprite>();
    private SpriteRenderer circle;
    public  bool stopGlowAnimation=false;
    private Sprite[] glowSprites;
    private GameObject glowObject;

    void Start()
    {
    }

    void Update()
    {
    }

    public void AnimationCompleted()
    {
        // The object is hidden before the event fires, so listeners see it inactive.
        this.transform.gameObject.SetActive(false);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CARDS_PACK_ANIMITION_COMPLETED);
    }

    public void OnDestroy()
    {

    }
}
