/*
 * Wraps the Prime31 AdMob plugin. A static constructor forwards the plugin's load events to
 * same-named AdsManager events and sends the rewarded-video payout to OmgGameEvents. Before an ad
 * plays, callers pick a reward purpose with OmgGameEvents.showRewardBasedAd, and a target through
 * the matching Set method. When the plugin reports the reward, the stored purpose selects one
 * handler. That handler takes and clears its stored target, then raises a typed event carrying the
 * plugin's type and amount. All of this state is static and shared, so only one pending reward
 * purpose exists at a time.
 */
using Prime31;
using System;

public static class AdsManager
{
	#region AdMob events

	
	/// <summary>
	/// Fired when an ad is received successfully. It will receive banners, interstitials and rewarded videos.
	/// </summary>
	public static event Action receivedAdEvent;
	
	/// <summary>
	/// Fired when an ad fails to receive. It will receive banners, interstitials and rewarded videos.
	/// </summary>
	public static event Action<string> failedToReceiveAdEvent;
	
	/// <summary>
	/// Fired when an interstitial is ready to be shown.
	/// </summary>
	public static event Action interstitialReceivedAdEvent;
	
	/// <summary>
	/// Fired when an interstitial fails to receive an ad.
	/// </summary>
	public static event Action<string> interstitialFailedToReceiveAdEvent;
	
	/// <summary>
	/// Fired when a rewarded video is received and can be shown.
	/// </summary>
	public static event Action rewardBasedAdReceivedEvent;
	
	/// <summary>
	/// Fired when a rewarded video fails to load.
	/// </summary>
	public static event Action<string> rewardBasedAdFailedEvent;
	

	/// <summary>
	/// Runs before the first access to any AdsManager member, for example when
	/// OmgGameEvents.showRewardBasedAd calls AdsManager.showRewardBasedAd. So the forwarding is in
	/// place before any ad is shown. Each lambda reads the AdsManager event at the moment the
	/// plugin fires, so subscribers added later still receive it.
	/// </summary>
	static AdsManager()
	{
		Prime31.AdMob.receivedAdEvent += () => AdsManager.receivedAdEvent.fire();
		Prime31.AdMob.failedToReceiveAdEvent += (error) => AdsManager.failedToReceiveAdEvent.fire(error);

		Prime31.AdMob.interstitialReceivedAdEvent += () => AdsManager.interstitialReceivedAdEvent.fire();
		Prime31.AdMob.interstitialFailedToReceiveAdEvent += (error) => AdsManager.interstitialFailedToReceiveAdEvent.fire(error);

		Prime31.AdMob.rewardBasedAdReceivedEvent += () => AdsManager.rewardBasedAdReceivedEvent.fire();
		Prime31.AdMob.rewardBasedAdFailedEvent += (error) => AdsManager.rewardBasedAdFailedEvent.fire(error);
		// The reward skips the AdsManager events and goes straight to the purpose dispatcher in
		// OmgGameEvents.
		Prime31.AdMob.rewardBasedAdRewardedUserEvent += (type, amount) => OmgGameEvents.rewardBasedAdRewardedUserEventHandler(type, amount);
	}

	public static class OmgGameEvents
	{
		public enum OmgRewardType
		{
			None,
			SpeedupSlot,
			SpeedupSale,
			Boostup,
			UnlockDailyItem,
			CharacterVideo,
			AdsOffer
		}
		
		
		public enum BoostType
		{
			None,
			Tips,
			Sale
		}
		
		
		/// <summary>
		/// Fired when a user receives their reward for watching a video.
		/// </summary>
		public static event Action<string, float> rewardBasedAdRewardedUserEvent;
		
		public static event Action<string, float, SlotElementViewModel> SpeedUpSlotEvent;
		public static event Action<string, float, SellaZo.Services.OmgFurniture> SpeedUpSaleEvent;
		public static event Action<string, float, BoostType> BoostUpEvent;
		public static event Action<string, float, DressupElementViewModel> UnlockDailyItemEvent;
		public static event Action<string, float> CharacterVideoEvent;
		public static event Action<string, float> AdsOfferEvent;

		/// <summary>
		/// Set by showRewardBasedAd and kept after a reward is handled. Only ClearRewardType resets
		/// it, so a later reward with no new show call dispatches to the same purpose.
		/// </summary>
		private static OmgRewardType RewardType = OmgRewardType.None;
		private static BoostType BoostUpType = BoostType.None;
		
		private static SlotElementViewModel SpeedUpSlot = null;
		private static DressupElementViewModel SelectedDressupElementViewModel = null;
		private static SellaZo.Services.OmgFurniture SelectedOmgFurniture = null;

		/// <summary>
		/// When RewardType is None, or a value with no branch below, the reward raises nothing.
		/// </summary>
		public static void rewardBasedAdRewardedUserEventHandler(string type, float amount)
		{
			if (RewardType == OmgRewardType.SpeedupSlot)
			{
				speedUpSlotEventHandler(type, amount);
			}
			else if (RewardType == OmgRewardType.SpeedupSale)
			{
				speedUpSaleEventHandler(type, amount);				
			}
			else if (RewardType == OmgRewardType.Boostup)
			{
				boostUpEventHandler(type, amount);				
			}
			else if (RewardType == OmgRewardType.UnlockDailyItem)
			{
				unlockDailyItemEventHandler(type, amount);
			}
			else if (RewardType == OmgRewardType.CharacterVideo)
			{
				characterVideoEventHandler(type, amount);				
			}
			else if (RewardType == OmgRewardType.AdsOffer)
			{
				adsOfferEventHandler(type, amount);
			}
		}
		
		private static void speedUpSlotEventHandler(string type, float amount)
		{
			// Takes the target and clears it before raising, so one stored slot yields at most one
			// event. A second reward without a new SetSpeedUpSlot call only logs an error.
			SlotElementViewModel slot = SpeedUpSlot;
			SpeedUpSlot = null;
			
			if (slot != null)	
				SpeedUpSlotEvent.fire(type, amount, slot);
			else
				UnityEngine.Debug.LogError("SpeedUpSlot is null!");
		}
		
		private static void speedUpSaleEventHandler(string type, float amount)
		{
			SellaZo.Services.OmgFurniture omgFurniture = SelectedOmgFurniture;
			SelectedOmgFurniture = null;
			
			if (omgFurniture != null)	
				SpeedUpSaleEvent.fire(type, amount, omgFurniture);
			else
				UnityEngine.Debug.LogError("SpeedUpSlot is null!");
		}
		
		private static void boostUpEventHandler(string type, float amount)
		{
			// When no boost kind was stored, nothing fires and nothing is logged. The kind is
			// cleared before firing, the same way the other targets are.
			if (BoostUpType != BoostType.None)
			{
				BoostType boosttype = BoostUpType;
				BoostUpType = BoostType.None;
				BoostUpEvent.fire(type, amount, boosttype);	
			}
		}
		
		private static void unlockDailyItemEventHandler(string type, float amount)
		{
			DressupElementViewModel element = SelectedDressupElementViewModel;
			SelectedDressupElementViewModel = null;
			
			if (element != null)	
				UnlockDailyItemEvent.fire(type, amount, element);
			else
				UnityEngine.Debug.LogError("SelectedDressupElementViewModel is null!");
		}
		
		private static void characterVideoEventHandler(string type, float amount)
		{
			CharacterVideoEvent.fire(type, amount);
		}
		
		private static void adsOfferEventHandler(string type, float amount)
		{
			AdsOfferEvent.fire(type, amount);
		}
		
		public static void ClearRewardType()
		{
			RewardType = OmgRewardType.None;
		}
		
		public static void ClearSelectedDressupElementViewModel()
		{
			SelectedDressupElementViewModel = null;
		}
		
		public static void SetSpeedUpSlot(SlotElementViewModel slot)
		{
			SpeedUpSlot = slot;
		}
		
		public static void SetSelectedDressupElement(DressupElementViewModel element)
		{
			SelectedDressupElementViewModel = element;
		}
		
		public static void SetSelectedOmgFurniture(SellaZo.Services.OmgFurniture element)
		{
			SelectedOmgFurniture = element;
		}

		public static DressupElementViewModel GetSelectedDressupElement()
		{
			return SelectedDressupElementViewModel;
		}

		public static void showRewardBasedAd(OmgRewardType type, BoostType boostupType = BoostType.None)
		{
			RewardType = type;

			// For Boostup with BoostType None, the previously stored kind is kept, not cleared, so
			// an earlier unconsumed boost kind is what gets paid out.
			if (type == OmgRewardType.Boostup)
			{
				if (boostupType != BoostType.None)
				{
					BoostUpType = boostupType;
				}
			}
			// Targets (slot, furniture, dressup element) must be set before the plugin reports the
			// reward; this call does not check them.
			AdsManager.showRewardBasedAd();
		}
	}

	#endregion

	public static void requestRewardBasedAd(string iOSadUnitId, string androidAdUnitId)
	{
		Prime31.AdMob.requestRewardBasedAd(iOSadUnitId, androidAdUnitId);
	}

	/// <summary>
	/// rewarded video show
	/// </summary>
	public static void showRewardBasedAd()
	{
		Prime31.AdMob.showRewardBasedAd();
	}
}
