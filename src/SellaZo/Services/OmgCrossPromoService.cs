/*
 * Cross-promotion campaigns with the maker's other apps, which the campaign server would send.
 * There is no server here, so no campaign runs: no quest is a campaign's target, the finish-data
 * check has nothing to wait for and goes straight on, and a reset has nothing to clear.
 */
using System;

namespace SellaZo.Services
{
    public class OmgCrossPromoService
    {
        /// <summary>Quest whose completion ends the running campaign; 0 when none runs.</summary>
        public int FinishTargetQuestId { get; private set; }

        public void CheckHaveFinishData(Action onChecked)
        {
            if (onChecked != null)
                onChecked();
        }

        public void CheckTargetQuestComeIn(QuestService questService)
        {
        }

        public void ResetCrossPromo(Action onReset)
        {
            FinishTargetQuestId = 0;
            if (onReset != null)
                onReset();
        }
    }
}
