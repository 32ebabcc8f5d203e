/*
 * Lays out a row of card objects by keeping one x offset per card in Gap and tweening each card to
 * that offset. CloseDeck packs the offsets at CardsDensity spacing. SwipeLeft and SwipeRight move
 * a focus index one card at a time, shifting the focused card and its neighbours by 80 and parking
 * later cards past 320 before each retween. ShowDeckCards alternates those two sweeps on
 * successive calls, and swipe events arrive through Event_Handler_Callback. Each Awake destroys
 * any earlier instance's GameObject and takes over the static reference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardsStackView : MonoBehaviour,IEventListener {
    /// <summary>
    /// Focus index into Gap and Cards; starts at 0, SwipeLeft raises it to at most Cards.Count, and
    /// SwipeRight lowers it only while it is above 2.
    /// </summary>
    private int currentobject;
    public static CardsStackView CardsStackView_Instance;
    private Transform M_trans;
    private bool toggle;

    /// <summary>
    /// Target x per card, indexed like Cards; it must hold at least Cards.Count entries because
    /// every tween reads Gap[i] for each card.
    /// </summary>
    public List<float> Gap = new List<float>();
    private List<GameObject> Cards = new List<GameObject>();

    /// <summary>
    /// Spacing of packed cards: CloseDeck and the swipe resets put card j at j * CardsDensity.
    /// </summary>
    public float CardsDensity = 1f;

    /// <summary>
    /// Viewport height threshold: only swipes below this screen fraction are considered (0.2 is the
    /// bottom fifth).
    /// </summary>
    public float testvalue = 0.2f;
    void Awake() {

        RegisterEvents();

       M_trans = transform;

        // The newer instance wins: the older one's GameObject is destroyed and the static
        // reference points here.
        if (CardsStackView_Instance != null)
        {
            Destroy(CardsStackView_Instance.gameObject);
            CardsStackView_Instance = this;
        }
        else
        {
            CardsStackView_Instance = this;
        }
        CloseDeck();
    }

    [ContextMenu("AddStack")]
    public void AddStack() {

       
    }


    /// <summary>
    /// Tweens every card to (Gap[i], 0, 0) over Duration seconds; the swipe methods call it after
    /// each step's Gap update.
    /// </summary>
    private void MoveCards(float Duration = 1.5f)
    {
        for (int i = 0; i < Cards.Count; i++)
        {
            TweenPosition.Begin(Cards[i], Duration, new Vector3(Gap[i], 0, 0));
        }
    }

    [ContextMenu("move")]
    public void CloseDeck()
    {
        for (int i = 0; i < Gap.Count; i++)
        {
            // Discards any swipe displacement, e.g. with CardsDensity 1 the offsets become 0, 1,
            // 2, ...
            Gap[i] = (i) * CardsDensity;
        }

        for (int i = 0; i < Cards.Count; i++)
        {
            TweenPosition.Begin(Cards[i], 0.5f, new Vector3(Gap[i], 0, 0));
        }
    }
    
    public void RegisterEvents()
    {

    }
    
    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_SWIPE, (IEventListener)this);
    }
  
    public void Event_Handler_Callback(EventId type, object data)
    {
        switch (type)
        {
            case EventId.EVENT_TOUCH_SWIPE:
                {
                    if (!gameObject.activeInHierarchy)
                    {
                        return;
                    }
                    Hashtable args = data as Hashtable;

                    // Viewport coordinates run from 0 to 1, which is why testvalue is a fraction;
                    // data must be a Hashtable whose values unbox as exactly Vector2, float and
                    // int.
                    Vector2 touchpoint = Camera.main.ScreenToViewportPoint((Vector2)args["touchPoint"]);
                    float swipemagnitude = (float)args["swipeMagnitude"];
                    // Stronger swipes count as more cards: 50 gives 1, 58 gives 2, 65 gives 3,
                    // because the second test overrides the first.
                    int numberofcardstomove = 1;
                    if (swipemagnitude > 55)
                    {
                        numberofcardstomove = 2;
                    }
                    if (swipemagnitude > 60)
                    {
                        numberofcardstomove = 3;
                    }
                    if (touchpoint.y < this.testvalue)
                    {
                        SwipeDirection direction = (SwipeDirection)(int)args["swipeDirection"];
                        switch (direction)
                        {
                            case SwipeDirection.SWIPE_RIGHT:
                                break;
                            case SwipeDirection.SWIPE_LEFT:
                                break;
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Advances the focus up to numberofcards times, stopping once it reaches Cards.Count. Each
    /// step subtracts 80 from the new focus, from the card before it (unless that is index 0) and
    /// from the card after it, on top of their current offsets. Earlier cards are repacked at j *
    /// CardsDensity and later ones set to 320 + j * CardsDensity. Example with CardsDensity 1, six
    /// offsets and focus 1 to 2: Gap[1..3] each lose 80, Gap[0] = 0, Gap[4] = 324, Gap[5] = 325.
    /// </summary>
    private void SwipeLeft(int numberofcards) {

            // Each step's tween takes twice as long as the one before: 0.1, 0.2, 0.4 seconds.
            float Duration = 0.1f;

        for (int i = 0; i < numberofcards; i++)
        {
            if (currentobject < Cards.Count)
            {

                currentobject = currentobject + 1;
                for (int j = 0; j < Gap.Count; j++)
                {
                    if (j == currentobject)
                    {
                        Gap[currentobject] -= 80;

                    }
                    if (j != 0)
                    {
                        if (j == currentobject - 1)
                        {
                            Gap[j] -= 80;
                        }
                    }
                    if (j < Gap.Count)
                    {
                        if (j == currentobject + 1)
                        {
                            Gap[currentobject + 1] -= 80;
                        }
                    }
                    if (j < currentobject)
                    {
                        if ((j != currentobject) && (j != currentobject - 1) && (j != currentobject + 1))
                        {
                            Gap[j] = (j) * CardsDensity;
                        }
                    }
                    if (j > currentobject)
                    {
                        if ((j != currentobject) && (j != currentobject - 1) && (j != currentobject + 1))
                        {
                            Gap[j] = 320 + j * CardsDensity;
                        }
                    }
                }
                MoveCards(Duration);
                Duration *= 2;
            }
        }
    }
    /// <summary>
    /// Mirror of SwipeLeft: moves the focus back one card per step while it is above 2, adding 80
    /// to the new focus and its two neighbours and repacking the rest the same way.
    /// </summary>
    private void SwipeRight(int numberofcards) {
        float Duration = 0.1f;
        for (int i = 0; i < numberofcards; i++)
        {
            if (currentobject > 2)
            {

                currentobject = currentobject - 1;
                for (int j = 0; j < Gap.Count; j++)
                {
                    if (j == currentobject)
                    {
                        Gap[currentobject] += 80;

                    }
                    if (j != 0)
                    {
                        if (j == currentobject - 1)
                        {
                            Gap[currentobject - 1] += 80;
                        }
                    }
                    if (j < Gap.Count)
                    {
                        if (j == currentobject + 1)
                        {
                            Gap[currentobject + 1] += 80;
                        }
                    }
                    if (j < currentobject)
                    {
                        if ((j != currentobject) && (j != currentobject - 1) && (j != currentobject + 1))
                        {
                            Gap[j] = (j) * CardsDensity;
                        }
                    }
                    if (j > currentobject)
                    {
                        if ((j != currentobject) && (j != currentobject - 1) && (j != currentobject + 1))
                        {
                            Gap[j] = 320 + j * CardsDensity;
                        }
                    }

                }
                MoveCards(Duration);
                Duration *= 2;
                

            }
        }
    }
    
    /// <summary>
    /// Alternates direction, starting with SwipeRight. Example with five cards from focus 0: the
    /// first call does nothing because the focus is not above 2; the second sweeps left five steps
    /// to focus 5; the third asks for five right steps but stops after three, at focus 2.
    /// </summary>
    public void ShowDeckCards()
    {
        if (toggle)
        {
            SwipeLeft(Cards.Count - currentobject);
        }
        else
        {
            SwipeRight(currentobject);
        }
        toggle = !toggle;
       
    }
}
