/*
 * Shows a quick-task notification that alternates between a speech bubble and an image bubble on a
 * random timer. Initialize(QuickTasksInfo) caches the ImageBubble and SpeechBubble children and
 * the OTSprite inside the image bubble. For task code "o2001" it runs a looping frame animation;
 * for other tasks it starts the timer cycle with a random speech line. Each SetNotificationType
 * call creates a TimerController timer, and when EVENT_TIMER_DESTROYED carries that same timer,
 * the bubble flips mode. FormatString splits the speech into lines, and the line count sets the
 * bubble height.
 */
using UnityEngine;

public class NotificationBehaviour : MonoBehaviour, IEventListener
{
	private const float MINI_REPAIR_IMAGE_CHANGE_TIME = 1.0f;
	private const float IMAGE_BLINK_RATE = 1.0f;
	private const float BUBBLE_SIZE_OFFSET_Y = 0.2f;
	private const int MINIREPAIR_IMAGE_COUNT = 12;
	private const int MAXLINE_CHARS = 12;
	
	private GameObject m_ptrImageBubble;
	private GameObject m_ptrSpeechBubble;
	private Timer m_ptrIBubbleChangingTimer;
	
	private OTSprite m_SpriteImage;
	
	private QuickTasksInfo m_QuickTask;
	
	private int m_iCounter;
	
	private ENotificationType m_eSavedNotificationType = ENotificationType.None;
	private int m_iNoOfLines;
	
	private Vector3 bubbleInitialSize = Vector3.zero;

	// Use this for initialization
	public void Initialize(string speech)
	{
		m_ptrImageBubble = transform.FindChild("ImageBubble").gameObject;
		
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnDestroy()
	{
		m_QuickTask = null;
		
		if (m_ptrIBubbleChangingTimer != null)
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_REMOVE_TIMER, m_ptrIBubbleChangingTimer);
			m_ptrIBubbleChangingTimer = null;
		}
		
		UnRegisterEvents ();
	}
	
	// Use this for initialization
	public void Initialize(QuickTasksInfo quickTaskDetails = null)
	{
		m_ptrImageBubble = transform.FindChild("ImageBubble").gameObject;
		m_ptrSpeechBubble = transform.FindChild("SpeechBubble").gameObject;
		
		m_SpriteImage = m_ptrImageBubble.transform.GetChild(0).GetComponent<OTSprite>();
		m_QuickTask = quickTaskDetails;
		
		// The "o2001" task gets an animation instead of text: the bubble's SpriteRenderer is
		// hidden, and MiniRepairAnimation advances the sprite from frame 1 every second. No swap
		// timer is started on this path, so this bubble never alternates.
		if (quickTaskDetails != null && m_SpriteImage != null && quickTaskDetails.code == "o2001")
		{
			m_ptrImageBubble.GetComponent<SpriteRenderer>().enabled = false;
			m_ptrImageBubble.GetComponent<SpriteRenderer>().sortingLayerName= "Foreground";
			
			m_SpriteImage.frameIndex = 1;
			m_SpriteImage.renderer.sortingLayerName= "UI";
			
			InvokeRepeating("MiniRepairAnimation",0.01f,MINI_REPAIR_IMAGE_CHANGE_TIME);
		}
		else if (quickTaskDetails != null && m_SpriteImage != null)
		{
			m_ptrImageBubble.GetComponent<SpriteRenderer>().sortingLayerName= "Foreground";
			m_SpriteImage.frameName = quickTaskDetails.code + "_1";
			m_SpriteImage.renderer.sortingLayerName= "UI";
			
			SetNotificationType();
			
			FormatString(quickTaskDetails.speech[Random.Range(0,quickTaskDetails.speech.Length)]);
			
			SetSpeechBubbleBoxSize();
		}
		
		RegisterEvents ();
	}
	
	private void SetSpeechBubbleBoxSize()
	{
		
		Transform bubblePieces = m_ptrSpeechBubble.transform.FindChild("BubbleBoxPieces");
		if(bubbleInitialSize == Vector3.zero )
			bubbleInitialSize = bubblePieces.localScale;
		
		Vector3 bubbleScale = bubbleInitialSize;
		
		// Example: an original scale of (1, 1, 1) with 3 lines gives y = 1 + 2 * 0.2 = 1.4 and x =
		// 1.05. The original scale is cached on the first call, so repeated calls do not compound.
		bubbleScale.y = bubbleScale.y + (m_iNoOfLines-1)* BUBBLE_SIZE_OFFSET_Y;
		bubbleScale.x *= 1.05f;
		
		bubblePieces.localScale = bubbleScale;
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 seestarScale = new Vector3(0.4f,0.4f,1.0f);
		// A negative parent x scale flips this object to -0.4, so the combined scale stays
		// positive and the bubble is not mirrored.
		if (transform.parent.localScale.x < 0.0f)
		{
			seestarScale.x = -0.4f;
		}
		transform.localScale = seestarScale;
		
	}
	
	void SetNotificationType()
	{
		// Every call first schedules the next swap with a GetRandomTime duration. Then None or
		// ImageBox switches to SpeechBox (stopping ImageBlink), and SpeechBox switches to ImageBox
		// (starting ImageBlink).
		m_ptrIBubbleChangingTimer = TimerController.SharedInstance().AddTimer(GetRandomTime(),Const.NOTIFICATION_TYPE.NONE,null);
		
		if (m_eSavedNotificationType == ENotificationType.None)
		{
			m_eSavedNotificationType = ENotificationType.SpeechBox;
			m_ptrImageBubble.SetActive(false);
			m_ptrSpeechBubble.SetActive(true);
			
			if (m_QuickTask != null)
			{
				FormatString(m_QuickTask.speech[Random.Range(0,m_QuickTask.speech.Length)]);
				SetSpeechBubbleBoxSize();
			}
		}
		else if (m_eSavedNotificationType != ENotificationType.SpeechBox)
		{
			m_eSavedNotificationType = ENotificationType.SpeechBox;
			m_ptrImageBubble.SetActive(false);
			
			CancelInvoke("ImageBlink");
			
			m_ptrSpeechBubble.SetActive(true);
			
			if (m_QuickTask != null)
			{
				FormatString(m_QuickTask.speech[Random.Range(0,m_QuickTask.speech.Length)]);
				SetSpeechBubbleBoxSize();
			}
		}
		else if (m_eSavedNotificationType != ENotificationType.ImageBox)
		{
			m_eSavedNotificationType = ENotificationType.ImageBox;
			m_ptrSpeechBubble.SetActive(false);
			m_ptrImageBubble.SetActive(true);

			InvokeRepeating("ImageBlink",0.1f,IMAGE_BLINK_RATE);
		}
	}
	
	void MiniRepairAnimation()
	{
		// Frames cycle from 1 to 12: a counter of 0 gives 1, 11 gives 12, and 12 wraps back to 1.
		int imageNumber = (m_iCounter % MINIREPAIR_IMAGE_COUNT) + 1;
		m_SpriteImage.frameIndex = imageNumber;
		m_iCounter++;
	}
	
	void ImageBlink()
	{
		// Even counts show the sprite and odd counts hide it. The counter is never reset, so its
		// parity carries over between image phases.
		if (m_iCounter % 2 == 0)
		{
			m_SpriteImage.gameObject.SetActive(true);
		}
		else
		{
			m_SpriteImage.gameObject.SetActive(false);
		}
		
		m_iCounter++;
	}
	
	int GetRandomTime()
	{
		// Random.Range(0,100) returns 0 to 99, so the result is 5 to 19; for example, 97 % 15 = 7
		// gives 12. Remainders 0 to 9 occur seven times each and 10 to 14 six times each.
		int returnTime = (Random.Range(0,100) % 15) + 5;
		return returnTime;
	}
	
	void FormatString(string text)
	{      
		TextMesh notificationText =  m_ptrSpeechBubble.transform.FindChild ("Message").GetComponent<TextMesh>();
		notificationText.renderer.sortingLayerName= "UI";
        
        m_iNoOfLines = 1;
	
        
        int charCount = 0;
		// The first word opens line one without being counted, and each later word adds its length
		// plus one to charCount. For "Open the red pipe now": "the" brings the count to 4, "red"
		// to 8, and "pipe" to 13, which exceeds 12. So "pipe" starts a new line, and charCount
		// resets to 0 without counting "pipe". Then "now" brings it to 4, giving "Open the red\n
		// pipe now" with 2 lines.
		string[] s = text.Split(' ');
		string output = string.Empty;
		
		for (int ictr = 0; ictr < s.Length; ictr++)
		{
			string word = s[ictr].Trim();
			if (ictr == 0)
			{
				output = s[0];
				notificationText.text = output;
			}

			if (ictr > 0)
			{
				charCount += word.Length + 1;
				if (charCount <= MAXLINE_CHARS)
				{
					output = output + " " + word;
				}
				else
				{
					charCount = 0;
					output = output + "\n " + word;
					m_iNoOfLines = m_iNoOfLines + 1;
				}
				
				notificationText.text = output;
			}
		}

	}
	
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED,this);
	}
	
	// Unregister for the events here.
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED,this);
	}
	
	// Handle the callback events here.
	public void Event_Handler_Callback(EventId type,object data)
	{
		switch (type)
		{
			case EventId.EVENT_TIMER_DESTROYED :
			{
				
				// Only the timer this bubble created triggers a swap; the field is cleared first
				// because SetNotificationType stores the new timer in it.
				if (m_ptrIBubbleChangingTimer != null && (Timer)data == m_ptrIBubbleChangingTimer)
				{
					m_ptrIBubbleChangingTimer = null;
					
					SetNotificationType();
				}
				
				break;
			}
		}
	}
}
