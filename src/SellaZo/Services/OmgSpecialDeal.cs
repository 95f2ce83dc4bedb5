/*
 * A special deal as the deal service runs it: the deal's row, its contents, the player's record of
 * it (read through UserDataService), its seasonal window, the quest that triggers it, the chance
 * of entering a session's draw and how long it stays up once shown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;

namespace SellaZo.Services
{
    public class OmgSpecialDeal : MvxNotifyPropertyChanged
    {
        private readonly UserDataService _userDataService;

        public OmgSpecialDeal(UserDataService userDataService, SpecialDeal specialDeal, IList<SpecialDealContent> contents)
        {
            _userDataService = userDataService;
            SpecialDealInfo = specialDeal;
            Contents = contents ?? new List<SpecialDealContent>();
            SeasonalStartTime = ParseTime(specialDeal.SeasonalStartTimeStr);
            SeasonalEndTime = ParseTime(specialDeal.SeasonalEndTimeStr);
        }

        public event Action OnClosed;

        public SpecialDeal SpecialDealInfo { get; private set; }
        public IList<SpecialDealContent> Contents { get; private set; }

        public int SpecialDealId { get { return SpecialDealInfo.SpecialDealId; } }

        public UserSpecialDeal UserSpecialDeal
        {
            get { return _userDataService.GetUserSpecialDeal(SpecialDealId); }
        }

        public bool IsSeasonalDeal { get { return SpecialDealInfo.DealType == SpecialDeal.SeasonalDeal; } }

        /// <summary>DateTime.MinValue when the sheet gives no time.</summary>
        public DateTime SeasonalStartTime { get; private set; }
        public DateTime SeasonalEndTime { get; private set; }

        public int TriggerQuestId { get { return SpecialDealInfo.TriggerQuestId; } }

        /// <summary>Chance (0..1) of entering a session's draw: the sheet's VariableP.</summary>
        public float InsertChance { get { return SpecialDealInfo.VariableP; } }

        /// <summary>How long the deal stays up once shown: the sheet's VariableT, in hours.</summary>
        public int TotalCountdownSeconds { get { return SpecialDealInfo.VariableT * 3600; } }

        /// <summary>How many showings the deal gets: the sheet's VariableN.</summary>
        public int VariableN { get { return SpecialDealInfo.VariableN; } }

        public void InvokeOnClosed()
        {
            Action handler = OnClosed;
            if (handler != null)
            {
                handler();
            }
        }

        private static DateTime ParseTime(string text)
        {
            DateTime time;
            if (!string.IsNullOrEmpty(text) && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                return time;
            }
            return DateTime.MinValue;
        }
    }
}
