/*
 * Tests the hangar's ammo upgrade and the exit question. A helper writes a money amount into a
 * fresh save, restarts from it, opens the hangar and selects the ammo stat. The tests then check
 * the money, price, level and buy button labels, and restart again to see what was stored. The
 * exit tests answer the dialog with its two options and check whether Application.HasQuit is set.
 */
using PreviewLabs;
using UnityEngine;
using Xunit;

public class HangarTests
{
    static string StartWithMoney(string money)
    {
        string save = TestGame.NewSaveFolder();
        TestGame.Start(save);
        // The amount is parsed as a decimal, so "1200" becomes 1200m.
        DataSettings.i.SetHangarMoney(decimal.Parse(money));
        // The second Start loads the save that now holds this money.
        TestGame.Start(save);
        TestGame.ToMenu();
        // Selecting the ammo stat shows its price, level and buy button.
        TestGame.Run("click UIMenu_Bottom/HangarToggle", "wait 1", "click UIHangar/Stats/AmmoStat", "wait 0.1");
        return save;
    }

    [Fact]
    public void ABuyIsPaidAndSaved()
    {
        string save = StartWithMoney("1200");
        Assert.Equal("1,200", TestGame.Find<UILabel>("UIHangar/MoneyLabel").text);
        // The first ammo level is expected to cost 500 here.
        Assert.Equal("500", TestGame.Find<UILabel>("UIHangar/Stats/AmmoStat/PriceLabel").text);
        Assert.True(Engine.Find("UIHangar/Stats/AmmoStat/BuyButton").activeInHierarchy);

        TestGame.Run("click UIHangar/Stats/AmmoStat/BuyButton");
        // 1200 - 500 leaves 700.
        Assert.Equal("700", TestGame.Find<UILabel>("UIHangar/MoneyLabel").text);
        Assert.Equal("1", TestGame.Find<UILabel>("UIHangar/Stats/AmmoStat/LevelLabel").text);

        TestGame.Start(save);
        Assert.Equal(700m, DataHangar.i.Money);
        Assert.Equal(1, DataHangar.i.AmmoDamageLevel);
        // A single ammo purchase raises both the damage level and the speed level to 1.
        Assert.Equal(1, DataHangar.i.AmmoSpeedLevel);
    }

    [Fact]
    public void AnUpgradeTooDearHasNoBuyButton()
    {
        // 499 is one short of the 500 price.
        StartWithMoney("499");
        Assert.False(Engine.Find("UIHangar/Stats/AmmoStat/BuyButton").activeInHierarchy);
        // Clicking the hidden button neither spends money nor raises the level.
        TestGame.Run("click UIHangar/Stats/AmmoStat/BuyButton");
        Assert.Equal(499m, DataHangar.i.Money);
        Assert.Equal(0, DataHangar.i.AmmoDamageLevel);
    }

    [Fact]
    public void TheExitQuestionGoesBackOrQuits()
    {
        TestGame.Start();
        TestGame.ToMenu();
        TestGame.Run("click UIMenu_Bottom/ExitToggle", "wait 0.5");
        Assert.True(UIDialog.IsShowing);
        Assert.Equal("Do you want to leave the game?", TestGame.Find<UILabel>("UIDialog/Message").text);

        TestGame.Run("click UIDialog/FirstOption", "wait 0.5");
        Assert.False(UIDialog.IsShowing);
        // The first option answers "stay": the dialog closes, the exit toggle is unchecked and the
        // game does not quit.
        Assert.False(UIMenu_Bottom.UI.ExitToggle.isChecked);
        Assert.False(Application.HasQuit);

        // An answer whose callback asks a follow-up question leaves that one on show.
        DataDialog.DialogResponseType followUp = DataDialog.DialogResponseType.None;
        // The second question is asked from inside the first question's callback.
        DataDialog.i.MakeQuestion("Q1", "First", "A", "B", first => DataDialog.i.MakeQuestion("Q2", "Second", "A", "B", second => followUp = second));
        TestGame.Run("click UIDialog/FirstOption", "wait 0.5");
        Assert.True(UIDialog.IsShowing);
        Assert.Equal("Second", TestGame.Find<UILabel>("UIDialog/Message").text);
        TestGame.Run("click UIDialog/SecondOption", "wait 0.5");
        Assert.Equal(DataDialog.DialogResponseType.Second, followUp);
        Assert.False(UIDialog.IsShowing);

        // The second option of the exit question quits the game.
        TestGame.Run("click UIMenu_Bottom/ExitToggle", "wait 0.5", "click UIDialog/SecondOption", "wait 0.5");
        Assert.True(Application.HasQuit);
    }
}
