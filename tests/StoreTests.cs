/*
 * Checks the video reward button: it shows only after an interval, pays 30 coins once however
 * often the claim is tapped, and after a skipped ad pays nothing and closes by itself. A second
 * test opens the coin and gem store menus from the HUD and from the buy-more boxes, and checks
 * that Restore Purchases leaves coins and gems as they were.
 */
using TorriRo;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class StoreTests
{
	const string Panel = "Panel(Hud)/Popups/VideoRewardPanel";

	[Fact]
	public void VideoButtonShowsAfterItsIntervalAndItsRewardIsClaimedOnce()
	{
		PlayerLoop loop = Farm.Start(Farm.NewFolder());
		// 115 s in half-second steps, still before the button shows; ten more seconds bring it.
		loop.Wait(115, 0.5f);
		Assert.Null(GameObject.Find("Panel(Hud)/VideoButton"));
		loop.Wait(10);
		loop.Tap("Panel(Hud)/VideoButton");
		Assert.Null(GameObject.Find("Panel(Hud)/VideoButton"));
		Assert.Equal("x30", Farm.Text(Panel + "/Amount"));
		int coins = LevelUpSystem.Instance().coinsAmount;
		Vector3 claim = PlayerLoop.ScreenPoint(Panel + "/ClaimButton");
		loop.Tap(claim.x, claim.y);
		// A second tap on the same point must add nothing: the coins rise by 30 only once.
		loop.Tap(claim.x, claim.y);
		loop.Wait(1.5f);
		Assert.Equal(coins + 30, LevelUpSystem.Instance().coinsAmount);
		Assert.Null(GameObject.Find(Panel));

		loop.Wait(115, 0.5f);
		Assert.Null(GameObject.Find("Panel(Hud)/VideoButton"));
		loop.Wait(10);
		Assert.NotNull(GameObject.Find("Panel(Hud)/VideoButton"));

		// A skipped ad pays nothing: no claim button, and the panel closes on its own.
		coins = LevelUpSystem.Instance().coinsAmount;
		// Reports a skipped ad straight to the ad manager, without a video.
		Object.FindObjectOfType<UnityAdManager>().ShowedVideoAdWithResult(UnityEngine.Advertisements.ShowResult.Skipped);
		Assert.NotNull(GameObject.Find(Panel + "/CannotClaim"));
		Assert.Null(GameObject.Find(Panel + "/ClaimButton"));
		loop.Wait(2.5f);
		Assert.Null(GameObject.Find(Panel));
		Assert.Equal(coins, LevelUpSystem.Instance().coinsAmount);
		// After a skipped ad the button comes back within 125 s.
		loop.Wait(125, 0.5f);
		Assert.NotNull(GameObject.Find("Panel(Hud)/VideoButton"));
		Farm.NoExceptions();
	}

	[Fact]
	public void StoreMenusOpenFromTheHudAndFromBuyMoreBoxesAndRestoreChangesNothing()
	{
		PlayerLoop loop = Farm.Start(Farm.NewFolder());
		loop.Wait(1);
		// The price is set only while the coin menu opens, then cleared, so Price0 keeps it and
		// Price1 stays empty.
		InAppUnity.Instance.prices["coins_small"] = "$0.99";
		loop.Tap("Panel(Hud)/Buttons/CoinButton");
		InAppUnity.Instance.prices.Clear();
		// The menu's opening keeps where the purchase began.
		Assert.Equal("Main Menu", AnalayticManager.lastTransactionLocationCoins);
		Assert.Equal("$0.99", Farm.Text("Panel(Hud)/Menus/IAPCoinMenu/Price0"));
		Assert.Equal("", Farm.Text("Panel(Hud)/Menus/IAPCoinMenu/Price1"));
		loop.Tap("Panel(Hud)/Buttons/GemButton");
		Assert.NotNull(GameObject.Find("Panel(Hud)/Menus/IAPGemsMenu"));
		Assert.Null(GameObject.Find("Panel(Hud)/Menus/IAPCoinMenu"));

		LevelUpSystem levels = LevelUpSystem.Instance();
		int coins = levels.coinsAmount, gems = levels.diamondsAmount;
		// Asking for one coin more than held; No leaves the gem menu open.
		levels.ShowCoinsBox(coins + 1);
		loop.Answer(false);
		Assert.NotNull(GameObject.Find("Panel(Hud)/Menus/IAPGemsMenu"));
		// ShowCoinsBox returns false when coins are short and shows the buy-more box, whose Yes
		// opens the coin menu.
		Assert.False(levels.ShowCoinsBox(coins + 1));
		Assert.Equal("Would You Like to Buy More?", AVMsgBox.Current.text);
		loop.Answer(true);
		Assert.NotNull(GameObject.Find("Panel(Hud)/Menus/IAPCoinMenu"));
		// The gem box behaves the same and its Yes opens the gem menu.
		Assert.False(levels.ShowDiamondsBox(gems + 1));
		loop.Answer(true);
		Assert.NotNull(GameObject.Find("Panel(Hud)/Menus/IAPGemsMenu"));

		loop.Tap("Panel(Hud)/Buttons/OptionsButton");
		loop.Tap("Panel(Hud)/Menus/OptionsMenu/RestorePurchases");
		loop.Wait(1);
		Assert.Equal(coins, levels.coinsAmount);
		Assert.Equal(gems, levels.diamondsAmount);
		Farm.NoExceptions();
	}
}
