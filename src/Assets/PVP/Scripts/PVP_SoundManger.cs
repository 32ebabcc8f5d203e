/*
 * Lazily created singleton that plays PvP sound effects and background loops from an asset bundle
 * fetched through the shared BundleDownloader. The constructor requests the bundle, and the
 * download callback stores it and starts the music, so clips are looked up by name only after that
 * callback has run. Every play path first checks the global SoundManager's effects or music
 * switch, and the music methods set up and toggle two AudioSources owned by the PvP UI.
 */
using UnityEngine;

public class PVP_SoundManger 
{
    public AssetBundle soundBundle;
	
	public PVP_SoundManger()
	{
		// Requests the bundle at construction time; Loadsounds runs as the completion callback.
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_SOUNDS, new BundleDownloader.callback(Loadsounds));
	}
	
	/// <summary>
	/// SharedInstance
	/// 
	/// </summary> returns the same instance when the funtion is called
	
	public static PVP_SoundManger instance = null;
	
	/// <summary>
	/// Creates the instance on first call, so the first caller also starts the bundle download.
	/// </summary>
	public static PVP_SoundManger GetsharedInstance()
	{
		if(instance == null)
		{
			
			instance = new PVP_SoundManger();
		}
		
		return instance;
	}
	
	
     void Loadsounds()
	{
		// Reads the stored bundle directly from the downloader's table at a fixed index rather
		// than taking it from the callback.
		int bundleId = 29;
		soundBundle = BundleDownloader.GetSharedInstance().m_bundles[bundleId];

		// Play background music
		SetbackgroundMusic();
	}
	
	public void PlayAudioClip(string name)
	{
		if(!SoundManager.SharedInstance.isSFXEnable)
		{	
			return;
		}
		// With no bundle yet, this retries the lookup and skips this clip even if the retry
		// succeeds.
		if(soundBundle==null)
		{
			Loadsounds();
			return;
		}
		
		// A missing or non-audio asset yields null through the cast and is logged instead of
		// played.
		AudioClip obj = soundBundle.Load(name) as AudioClip;
		
		if(obj != null)
		{
			AudioSource.PlayClipAtPoint(obj,Vector3.zero);
		}
		else
		{
			Debug.Log("this is null ="+name);
		}
	}
	
	/// <summary>
	/// Returns null when effects are off, the bundle is not yet held, or the name does not resolve
	/// to a clip.
	/// </summary>
	public AudioClip GetaudioFromBundle(string name)
	{
		if(!SoundManager.SharedInstance.isSFXEnable)
		{	
			return null;
		}
		if(soundBundle==null)
		{
			Loadsounds();
			return null;
			
		}
		
		AudioClip obj = soundBundle.Load(name) as AudioClip;
		
		if(obj != null)
		{
			return obj;
		}
		else
			
		{
			Debug.Log("this is null ="+name);
			return null;
		}
	}
	
	
	public void PlayAudioClip(AudioClip clip)
	{
		if(!SoundManager.SharedInstance.isSFXEnable)
		{	
			return;
		}
		
		if(clip!=null)
		{
			AudioSource.PlayClipAtPoint(clip,Vector3.zero);
		}
		
	}
	
	public void SetbackgroundMusic()
	{

		
		if(!SoundManager.SharedInstance.isMusicEnable)
		{	
			return;
		}
		
		// Requests the bundle again; Loadsounds calls back into this method once it arrives.
		if(soundBundle==null)
		{
			BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_SOUNDS, new BundleDownloader.callback(Loadsounds));
			
			return;
		}
		
		AudioClip obj = soundBundle.Load("PvP_BattleMusicLoop") as AudioClip;
		if(obj != null)
		{
			// The battle loop is only assigned and set to loop here; it is not started.
			PVP_UIController.GetSharedInstance().m_BattleScreenPanel.GetComponent<AudioSource>().clip = obj;
			PVP_UIController.GetSharedInstance().m_BattleScreenPanel.GetComponent<AudioSource>().loop =true;
		}
		obj = soundBundle.Load("Misc_ArenaLoop (1)") as AudioClip;
		if(obj != null)
		{
			// The radar loop is assigned, looped and started immediately.
			PVP_UIController.GetSharedInstance().m_ptrGameUI.transform.FindChild("RadarAnimation").GetComponent<AudioSource>().clip = obj;
			PVP_UIController.GetSharedInstance().m_ptrGameUI.transform.FindChild("RadarAnimation").GetComponent<AudioSource>().loop =true;
			PVP_UIController.GetSharedInstance().m_ptrGameUI.transform.FindChild("RadarAnimation").GetComponent<AudioSource>().Play();
			
		}
		
		
		
	}
	
	public void SetMusicOff()
	{
		PVP_UIController.GetSharedInstance().m_BattleScreenPanel.GetComponent<AudioSource>().enabled = false;
		PVP_UIController.GetSharedInstance().m_ptrGameUI.transform.FindChild("RadarAnimation").GetComponent<AudioSource>().enabled = false;
		
	}
	
	public void SetMusicOn()
	{
		PVP_UIController.GetSharedInstance().m_BattleScreenPanel.GetComponent<AudioSource>().enabled = true;
		PVP_UIController.GetSharedInstance().m_ptrGameUI.transform.FindChild("RadarAnimation").GetComponent<AudioSource>().enabled = true;
	}
	
	/// <summary>
	/// Brings both music sources in line with the global music switch by enabling or disabling
	/// them.
	/// </summary>
	public void CheckMusicStatus()
	{
		if(SoundManager.SharedInstance.isMusicEnable)
			SetMusicOn();
		else
		{
			SetMusicOff();
		}
	}
}
