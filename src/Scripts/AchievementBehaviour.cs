using UnityEngine;

public class AchievementBehaviour : MonoBehaviour {
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void OnAnimationDone()
    {
        // Only raises the completion event; anything waiting on the achievement animation listens
        // for it.
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ACHIEVEMENT_ANIMATION_COMPLETED);
    }
}
