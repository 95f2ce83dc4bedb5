/*
 * GameController's members for the remaining views: the currency icon of a price and the
 * contest details that the requirement-not-met panel opens.
 */
public partial class GameController
{
    /// <summary>
    /// NGUI sprite name of a currency's icon, the names the ads offer panel uses ("coin", "gem",
    /// "ticket"); keys get "key".
    /// </summary>
    public string GetCurrencySpriteName(CurrencyType currencyType)
    {
        switch (currencyType)
        {
            case CurrencyType.CURRENCY_COIN:
            case CurrencyType.Coin:
                return "coin";
            case CurrencyType.CURRENCY_GEM:
            case CurrencyType.Gem:
                return "gem";
            case CurrencyType.CURRENCY_TICKET:
                return "ticket";
            case CurrencyType.CURRENCY_KEY:
                return "key";
        }
        return string.Empty;
    }

    /// <summary>Opens the details of the active contest from the status bar's contest indicator.</summary>
    public void ShowContestIndicatorPanel()
    {
        StatusBarViewModel.ContestIndicatorViewModel.ShowContestDetailsCommand.Execute(null);
    }
}
