/// <summary>
/// Where a currency, xp or key amount was earned or spent. UserDataService's Earn*/Spend* methods
/// and GameController.SpendCurrency take it, and its name (ToString) goes into their analytics
/// events.
/// </summary>
public enum TransactionPlace
{
	NONE,
	ADS,
	ASSIST,
	BOOST,
	BOUTIQUE,
	CHALLENGE,
	CHEAT,
	CLEAN_UP,
	CONTEST_VOTE,
	CONTEST_WINNER,
	CONTEST_WINNER_ITEM,
	DAILY_DISCOUNT,
	DAILY_DRESSUP,
	DAILY_NEW_ITEM,
	DAILY_POPUP,
	DESIGN,
	DIRECT_BUY_KEYS,
	DRESSUP,
	EARLY_UNLOCK_DRESS,
	IAP,
	LEVEL_UP,
	MYSTERY_BOX,
	MYSTERY_SET_REWARD,
	ORDER,
	POLL,
	QUEST,
	QUICK_SELL,
	REFRESH_USED_ITEM,
	REGISTER,
	RUSH,
	SLOT,
	SOLD_OUT,
	SPECIAL_DEAL,
	SPEND_GEM,
	UNLOCK_MYSTERY_CONTENT,
}
