using Cirrious.CrossCore;
using EvdaFen.Services.Iap;
using SellaZo.Services;
using Xunit;

// Purchases through the store stand-in, which only a test sets to answer paid.
public partial class UserDataTests
{
    [Fact]
    public void APaidPurchaseGrantsThePackageOrTheDealAndItsVipPointsAndAnUnpaidOneNothing()
    {
        StartGame();
        var iap = Mvx.Resolve<OmgIapService>();
        iap.PrepareForIap(data);
        int coins = data.UserData.UserCoin, gems = data.UserData.UserGem;
        bool? answer = null;

        iap.Purchase("cash_1", (paid, package) => answer = paid);
        Assert.False(answer);
        Assert.Equal(coins, data.UserData.UserCoin);

        IapService.Paid = true;
        try
        {
            iap.Purchase("cash_1", (paid, package) => answer = paid);
            Assert.True(answer);
            Assert.Equal(coins + 1000, data.UserData.UserCoin);
            // The deal: 500 coins, 20 gems, the Party Dress and 10 VIP points, which reach VIP 1.
            iap.Purchase("deal_party_starter", (paid, package) => answer = paid);
            Assert.Equal(coins + 1500, data.UserData.UserCoin);
            Assert.Equal(gems + 20, data.UserData.UserGem);
            Assert.True(data.HasUserUnlockItem(data.GetProduct(2010)));
            Assert.Equal(1, data.GetVIP_LevelConfigByPoint(data.UserData.UserVIP_Pt).VipLevel);
            // With VIP 1's 5% bonus, 10 gems come as 11.
            iap.Purchase("gem_1", (paid, package) => answer = paid);
            Assert.Equal(gems + 31, data.UserData.UserGem);
        }
        finally
        {
            IapService.Paid = false;
        }
    }
}
