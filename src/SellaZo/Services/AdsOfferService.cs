/*
 * Holds the state of one rewarded ad offer: the offer type, the currency reward type, the reward
 * text and amount, show and close times, and progress flags. The offer type picks a sprite file
 * name, which is turned into a path under "ads_offer/". ResourcesManager checks that path and
 * loads the image when it is missing. Only EnabledAdsOffer raises a property-changed notification
 * for bound views. ResetOffer clears the offer and tells the main menu view model to show the time
 * left until the next offer.
 */
using Cirrious.MvvmCross.ViewModels;
using UnityEngine;

using System.IO;
using System;
using EvdaFen.IO;

namespace SellaZo.Services
{
    public class AdsOfferService : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// RewardImageName maps each value to a sprite; None has no case of its own and falls back
        /// to ProfitIncreaseSprite.
        /// </summary>
        public enum OfferType
        {
            None,
            SpeedupSlot,
            Gems,
            Tickets,
            Cash,
            BoostUpTips,
            BoostUpSale,
            ProfitIncrease,
            SpecialDiscount,
        }

        /// <summary>
        /// Chooses which path and existence check CheckAndDownloadImage uses.
        /// </summary>
        public enum ImageType
        {
            Icon = 0,
            RewardImage = 1,
        }

        public enum CurrencyRewardType
        {
            None,
            Gems,
            Tickets,
            Cash,
        }

        public int AdsOfferTimeInterval = 1;
        public int AdsOfferShowDuration = 2;

        public float LastShowAdsOfferTime;
        public float LastCloseAdsOfferTime;

        public string RewardName;
        public string Description;
        public int RewardAmount;

        public const string OfferIcon = "offer_icon.png";
        public const string GemsSprite = "more_gems.png";
        public const string CashSprite = "more_coins.png";
        public const string TicketSprite = "more_tickets.png";
        public const string BoostUpTipsSprite = "more_tips.png";
        public const string SpeedupSlotSprite = "speedup_slots.png";
        public const string BoostUpSaleSprite = "speedup_selling.png";
        public const string ProfitIncreaseSprite = "ui_Offer_dailogue2.png";
        public const string SpecialDiscountSprite = "ui_Offer_dailogue3.png";

        UserDataService _userDataService;

        float _runTime, _lastRunTime;

        public bool GeneratingAdsOffer;
        public bool GettingAdsReward;

        bool _ShowAdsOffer;
        /// <summary>
        /// Setting this raises RaisePropertyChanged so bound views update. The NextOfferType and
        /// RewardType setters below only store the value and notify no one.
        /// </summary>
        public bool EnabledAdsOffer
        {
            get { return _ShowAdsOffer; }
            set
            {
                _ShowAdsOffer = value;
                RaisePropertyChanged(() => EnabledAdsOffer);
            }
        }

        OfferType _NextOfferType;
        public OfferType NextOfferType
        {
            get { return _NextOfferType; }
            set
            {
                _NextOfferType = value;
            }
        }

        CurrencyRewardType _RewardType;
        public CurrencyRewardType RewardType
        {
            get { return _RewardType; }
            set
            {
                _RewardType = value;
            }
        }

        /// <summary>
        /// Example: Tickets gives "more_tickets.png", so RewardImagePath becomes
        /// "ads_offer/more_tickets.png". Any value without a branch, None included, gives
        /// ProfitIncreaseSprite.
        /// </summary>
        public string RewardImageName
        {
            get
            {
                if (NextOfferType == OfferType.SpeedupSlot)
                {
                    return SpeedupSlotSprite;
                }
                else if (NextOfferType == OfferType.ProfitIncrease)
                {
                    return ProfitIncreaseSprite;
                }
                else if (NextOfferType == OfferType.SpecialDiscount)
                {
                    return SpecialDiscountSprite;
                }
                else if (NextOfferType == OfferType.Gems)
                {
                    return GemsSprite;
                }
                else if (NextOfferType == OfferType.Cash)
                {
                    return CashSprite;
                }
                else if (NextOfferType == OfferType.Tickets)
                {
                    return TicketSprite;
                }
                else if (NextOfferType == OfferType.BoostUpSale)
                {
                    return BoostUpSaleSprite;
                }
                else if (NextOfferType == OfferType.BoostUpTips)
                {
                    return BoostUpTipsSprite;
                }
                else
                {
                    return ProfitIncreaseSprite;
                }
            }
        }

        /// <summary>
        /// The icon path does not depend on the offer type, so every offer shares
        /// "ads_offer/offer_icon.png".
        /// </summary>
        public string IconPath
        {
            get
            {
                return string.Format("ads_offer/{0}", OfferIcon);
            }
        }

        public string RewardImagePath
        {
            get
            {
                return string.Format("ads_offer/{0}", RewardImageName);
            }
        }

        public bool IsRewardImageDownloaded()
        {
            return ResourcesManager.Instance.Exists(RewardImagePath);
        }

        public bool IsIconDownloaded()
        {
            return ResourcesManager.Instance.Exists(IconPath);
        }

        /// <summary>
        /// cb is invoked only from the load-complete handler. When the image already exists, the
        /// method returns without calling cb. An ImageType outside the two handled values leaves
        /// imagePath empty and exist false, so an empty path is passed to Load.
        /// </summary>
        public void CheckAndDownloadImage(System.Action cb, ImageType type)
        {
            var exist = false;
            string imagePath = string.Empty;

            if (type == ImageType.RewardImage)
            {
                imagePath = RewardImagePath;
                exist = IsRewardImageDownloaded();
            }
            else if (type == ImageType.Icon)
            {
                imagePath = IconPath;
                exist = IsIconDownloaded();
            }

            GameController.Instance.Log("File exist: " + exist);

            if (!exist)
            {
                // The loaded stream is ignored here. Completion only logs and fires cb. The
                // progress handler logs the name with its progress and total.
                ResourcesManager.Instance.Load(imagePath, new System.Action<Stream>((sm) =>
                {
                    GameController.Instance.Log("finish downloading");
                    cb.Invoke();
                }), new System.Action<string, long, long>((str, progress, totalProgress) =>
                {
                    GameController.Instance.Log("downloading " + str + " " + progress + "/" + totalProgress);
                }));
            }
        }

        /// <summary>
        /// EnabledAdsOffer is set through its property, so a change notification fires during
        /// construction. The other assignments match the defaults C# already gives these fields.
        /// </summary>
        public AdsOfferService()
        {
            EnabledAdsOffer = false;
            NextOfferType = OfferType.None;
            RewardType = CurrencyRewardType.None;

            RewardName = string.Empty;
            RewardAmount = 0;
            Description = string.Empty;

            LastCloseAdsOfferTime = 0;
            LastShowAdsOfferTime = 0;

            GeneratingAdsOffer = false;
            GettingAdsReward = false;
        }

        /// <summary>
        /// Only the enabled flag, offer type, reward type and amount are cleared. RewardName,
        /// Description, the show and close times and the Generating and Getting flags keep their
        /// values. The last line needs GameController.Instance and its MainMenuViewModel to exist
        /// when this is called.
        /// </summary>
        public void ResetOffer()
        {
            EnabledAdsOffer = false;
            NextOfferType = OfferType.None;
            RewardType = CurrencyRewardType.None;
            RewardAmount = 0;
            GameController.Instance.MainMenuViewModel.ShowNextAdsOfferRemainingTime = true;
        }
    }

}
