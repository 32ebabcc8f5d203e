/*
 * A singleton plain class, not a component, so it destroys objects through Object.Destroy. It
 * swaps a number label for a "Text Blink" prefab instance that shows the given text under the
 * current parent. setParentObject must run before any play method, because removeParentObject
 * iterates that parent. Each parent passed in is also recorded, so DestroyBlinkingAnimations can
 * later clear blink copies under all of them.
 */
using UnityEngine;
using System.Collections;

public class TextBlink
{
	GameObject			g_TextBlinkGameObject;
	Transform 			g_parentObject;
	ArrayList parentsArrayList;
	public
	TextBlink()
	{
		parentsArrayList = new ArrayList();
	}
	
	static TextBlink m_instance=null;
	public static TextBlink getSharedInstance()
	{
		if(m_instance==null)
		{
			m_instance = new TextBlink();
		}
		return m_instance;
	}
	
	public void setParentObject( Transform parentObject)
	{
		g_parentObject = parentObject;
		// Every call appends, so the same parent can appear in the list more than once.
		parentsArrayList.Add(g_parentObject);
	}
	public void removeParentObject()
	{
		foreach(Transform t in g_parentObject)
		{			
			// Matches the name Unity gives an instantiated copy of the "Text Blink" prefab, so
			// only blink copies are destroyed.
			if(t.name=="Text Blink(Clone)")
			{
				Object.Destroy(t.gameObject);
			}
		}
	}
	public Transform getParentObject()
	{
		return g_parentObject;
	}

	public void playBlinkAnimationForRoomStore(string costString, UILabel numericLabel)
	{	
		// Any earlier blink under the current parent is removed first, so each parent shows at
		// most one.
		removeParentObject();
		g_TextBlinkGameObject = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Text Blink").gameObject;
		g_TextBlinkGameObject.transform.parent=getParentObject();			
		
		Vector3 pos = numericLabel.transform.position;
		Vector3 scale = numericLabel.transform.localScale;
		// The label's world position is negated for the root's local position and used unnegated
		// for the inner text, with the root scaled to 0.7.
		g_TextBlinkGameObject.transform.localPosition=new Vector3(pos.x*-1, pos.y*-1,0f);
		g_TextBlinkGameObject.transform.localScale=new Vector3(0.7f,0.7f, 1f);
		UILabel label = g_TextBlinkGameObject.transform.FindChild("Text").GetComponent<UILabel>();
		label.transform.localPosition=pos;
		label.transform.localScale = scale;
		label.text=costString;
		// The original label is blanked so only the blinking copy shows the text.
		numericLabel.text = string.Empty;

	}

	public void playBlinkAnimation(string costString, UILabel numericLabel)
	{	
		removeParentObject();
		g_TextBlinkGameObject = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Text Blink").gameObject;
		g_TextBlinkGameObject.transform.parent=getParentObject();			
		
		g_TextBlinkGameObject.transform.localPosition=new Vector3(0f, 0f,0f);
		g_TextBlinkGameObject.transform.localScale=new Vector3(1f,1f, 1f);
		UILabel label = g_TextBlinkGameObject.transform.FindChild("Text").GetComponent<UILabel>();		
		label.transform.localPosition=numericLabel.transform.localPosition;
		label.transform.localScale = numericLabel.transform.localScale;
		// Copies the label's font size; playBlinkAnimationWithFontSize takes the size as an
		// argument instead.
		label.fontSize=numericLabel.fontSize;
		label.text=costString;
		numericLabel.text = string.Empty;		
	}

	public void playBlinkAnimationWithFontSize(int _fontSize, string costString, UILabel numericLabel)
	{	
		removeParentObject();
		g_TextBlinkGameObject = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Text Blink").gameObject;
		g_TextBlinkGameObject.transform.parent=getParentObject();			
		
		g_TextBlinkGameObject.transform.localPosition=new Vector3(0f, 0f,0f);
		g_TextBlinkGameObject.transform.localScale=new Vector3(1f,1f, 1f);
		UILabel label = g_TextBlinkGameObject.transform.FindChild("Text").GetComponent<UILabel>();	
		label.fontSize=_fontSize;
		label.transform.localPosition=numericLabel.transform.localPosition;
		label.transform.localScale = numericLabel.transform.localScale;
		label.text=costString;
		numericLabel.text = string.Empty;		
	}

	public void stopBlinkAnimation()
	{
		removeTextBlinkObject();
	}
	
	public void removeTextBlinkObject()
	{
		// Only the most recently created blink object is tracked here; blinks under other parents
		// are left alone.
		if(g_TextBlinkGameObject!=null)
		{
			Object.Destroy(g_TextBlinkGameObject);
			g_TextBlinkGameObject=null;
		}
	}
	
	public void DestroyBlinkingAnimations(GameObject parent = null)
	{
		// Destroys one blink copy under each recorded parent and drops that entry. The i-- keeps
		// the entry that shifts into slot i from being skipped. Parents without a blink copy stay
		// in the list.
		for(int i=0;i<parentsArrayList.Count;i++)
		{
			Transform parentTransform = parentsArrayList[i] as Transform;
			if(parentTransform!=null)
			{
				if(parentTransform.FindChild("Text Blink(Clone)")!=null)
				{
					Object.Destroy(parentTransform.FindChild("Text Blink(Clone)").gameObject);
					parentsArrayList.RemoveAt(i);
					i--;
				}
			}
		}
	}
	
	public void onDestroy()
	{
		
	}

}
