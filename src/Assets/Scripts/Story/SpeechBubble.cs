using UnityEngine;

// A story character's speech bubble: the message shown in a label on the bubble's object, which the story
// destroys when the scene moves on.
public class SpeechBubble : MonoBehaviour
{
	private string m_strMessage = string.Empty;
	private UILabel m_ptrLabel = null;

	public void addNewMessage(string message, Transform bubble)
	{
		m_strMessage = message ?? string.Empty;
		if (m_ptrLabel == null)
		{
			GameObject text = new GameObject("Text");
			text.transform.parent = bubble;
			text.transform.localPosition = Vector3.zero;
			text.transform.localScale = Vector3.one;
			m_ptrLabel = text.AddComponent<UILabel>();
		}
		m_ptrLabel.text = m_strMessage;
		Debug.Log("[speech] " + (bubble.parent != null ? bubble.parent.name : bubble.name) + ": " + m_strMessage);
	}
}
