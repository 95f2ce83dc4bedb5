/*
 * Holds a currency type and amount for a collect popup: Init stores them and plays a sound effect,
 * and disposing invokes the requester's callback with null before base cleanup.
 */
using System;

public class CollectCurrencyViewModel : BaseViewModel
{
    public Params Param;

    public void Init(Params para)
    {
        this.Param = para;

		GameController.Instance.SoundService.PlaySoundEffect("OpenBoxTicketXPFurniture", false);
    }

    protected override void Dispose(bool disposing)
    {
        if (RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(null);
        }
        base.Dispose(disposing);
    }

    public class Params
    {
        public String CurrencyType
        {
            get;
            set;
        }
        public int Amount
        {
            get;
            set;
        }
    }
}
