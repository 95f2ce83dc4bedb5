/// <summary>
/// Currency of a cost or a reward. The CURRENCY_* names are also passed on as text (ToString).
/// Coin and Gem are what the element view models of the daily special and the contest winner
/// items show next to a price; they are separate members, so a CURRENCY_* name never reads back as
/// Coin or Gem.
/// </summary>
public enum CurrencyType
{
	CURRENCY_COIN,
	CURRENCY_GEM,
	CURRENCY_TICKET,
	CURRENCY_KEY,
	Coin,
	Gem,
}
