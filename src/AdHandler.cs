/*
 * Subscribes once to the ad-shown event and, while a level is playing, disables and hides the
 * banner ad whenever one appears.
 */
using UnityEngine;

public class AdHandler {
	
	public static bool initialised = false;
	
	public static void init(bool force = false){
	
		if(!initialised || force){
			initialised = true;
			AdmobAdAgent.OnAdShown+= adShown;
		}
	}
	
	public static void adShown(){
	
		if(LevelManager.playing){
			AdmobAd.Instance().DisableAd();
			AdmobAd.Instance().HideBannerAd();
		}
		
		
	}
	

	
	public static bool willAdvertShow{
		get{
			return !Persistent.disableAds;
		}
	}
	
	
	
}
