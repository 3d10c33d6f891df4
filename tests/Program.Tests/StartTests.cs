/*
 * Tests the main menu, hangar and hangar shop scenes. Each test sets saved progress through
 * GameSettings, opens a scene with Load, presses buttons through Host, advances time with
 * Engine.Run, and then checks scene objects, GameSettings and the captured output, where a scene
 * load shows as a "[scene] Name" line and a sound as an "[audio] name" line. StartHangarTests
 * keeps Active and SecretCode internal and static so that StartHangarShopTests and
 * StartProgressTests can reuse them. StartProgressTests points Engine.PlayerPrefsPath at a
 * temporary file so that saved values survive Engine.Reset.
 */
using System;
using System.IO;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartMainMenuTests : GameTest
{
    [Fact]
    public void TheFirstEntryPressesStartStartsANewGameAndLoadsTheHangar()
    {
        // Money and a later task are set first so that the test can see the first entry wipe them:
        // money goes back to 0 and the task back to Refill_checkOut.
        GameSettings.SetGameMoney(50);
        GameSettings.TaskIsComplete((int)TaskSequence.Workshop_motor);
        Load("MainMenu");
        Host.Tap("StartButton");
        // The tap plays the button's "Indentation" animation at once, before any scene change.
        Assert.Equal("Indentation", Engine.Find("StartButton").GetComponent<SkeletonAnimation>().state.GetCurrent(0).Animation.Name);
        // The hangar loads between 0.8 s and 1.3 s after the tap, and the first entry also plays
        // n-2.
        Engine.Run(0.8f);
        Assert.DoesNotContain("[scene] Hangar", output.ToString());
        Engine.Run(0.5f);
        Assert.Contains("[audio] n-2", output.ToString());
        Assert.Contains("[scene] Hangar", output.ToString());
        Assert.Equal(0, GameSettings.GetGameMoney());
        Assert.Equal(TaskSequence.Refill_checkOut, GameSettings.GetCurrentTask());
        Assert.False(GameSettings.FirstGameState(firstGame.firstEntry));
    }

    [Fact]
    public void ALaterEntryKeepsTheProgress()
    {
        // Because NewGame has already run, Start counts as a later entry: the 50 stays, the hangar
        // still loads within 1.5 s, and n-2 is not played.
        GameSettings.NewGame();
        GameSettings.SetGameMoney(50);
        Load("MainMenu");
        Host.Tap("StartButton");
        Engine.Run(1.5f);
        Assert.Contains("[scene] Hangar", output.ToString());
        Assert.DoesNotContain("[audio] n-2", output.ToString());
        Assert.Equal(50, GameSettings.GetGameMoney());
    }

    [Fact]
    public void TheTestButtonsResetTheProgressAndTheFirstTimesAndSwitchVibration()
    {
        GameSettings.NewGame();
        GameSettings.SetGameMoney(50);
        GameSettings.FirstGameOver(firstGame.firstCarWash);
        Load("MainMenu");
        var menu = Engine.Find("MainMenuManager").GetComponent<MainMenuManager>();
        // Each click on Vibration2 flips the menu's "flag" member, read by name through Kit.Get,
        // so two clicks bring it back to false.
        Host.Click("Vibration2");
        Assert.True((bool)Kit.Get(menu, "flag"));
        Host.Click("Vibration2");
        Assert.False((bool)Kit.Get(menu, "flag"));
        // CleanAll makes firstCarWash true again, which undoes the FirstGameOver call made before
        // the scene loaded.
        Host.Click("CleanAll");
        Assert.True(GameSettings.FirstGameState(firstGame.firstCarWash));
        Host.Click("TestNewGame");
        Assert.Equal(0, GameSettings.GetGameMoney());
        Assert.Contains("[scene] Hangar", output.ToString());
    }
}

public class StartHangarTests : GameTest
{
    /// <summary>
    /// This checks only the object's own activeSelf, so an object under an inactive parent still
    /// counts as active here.
    /// </summary>
    internal static bool Active(string name)
    {
        return Engine.Find(name).activeSelf;
    }

    /// <summary>
    /// All five taps happen with no time passing in between, so they always fall inside the 2 s
    /// window that the secret-code test checks.
    /// </summary>
    internal static void SecretCode()
    {
        Host.Tap("Secret1");
        Host.Tap("Secret1");
        for (int i = 0; i < 3; i++) Host.Tap("Secret2");
    }

    int Count(string line)
    {
        // Only whole lines equal to the argument are counted, so "[audio] n-50" does not match a
        // longer line that merely starts with it.
        return output.ToString().Split(Environment.NewLine).Count(l => l == line);
    }

    [Fact]
    public void TheCurrentTaskShowsItsQuestWithItsHintsAndOnlyItsHangarLoads()
    {
        Load("Hangar");
        // With no progress set, the current task is the refill, so only its quest is shown.
        Assert.True(Active("RefillQuest"));
        Assert.False(Active("TireServiceQuest"));
        Engine.Run(3);
        // About 3 s after the load, n-50 and then n-52 are logged on consecutive lines.
        Assert.Contains("[audio] n-50" + Environment.NewLine + "[audio] n-52", output.ToString());
        Host.Tap("TireServiceHangar");
        // The count stays at 1, from the Load itself: tapping a hangar that is not the current
        // task loads nothing.
        Assert.Equal(1, Count("[scene] Hangar"));
        Host.Tap("RefillHangar");
        Assert.Equal(1, Count("[scene] Refill"));
    }

    [Fact]
    public void ACompletedTaskGivesTheNextAndFinishStartsAgain()
    {
        Load("Hangar");
        // The call with no argument moves to the next task, which is the tyre service here.
        GameSettings.TaskIsComplete();
        Load("Hangar");
        Assert.True(Active("TireServiceQuest"));
        Assert.False(Active("RefillQuest"));
        // Putting the sequence on Finish makes the next hangar load log the restart and wrap the
        // task back to Refill_checkOut.
        GameSettings.TaskIsComplete((int)TaskSequence.Finish);
        Load("Hangar");
        Assert.Contains("Sequence is ended, starting again", output.ToString());
        Assert.Equal(TaskSequence.Refill_checkOut, GameSettings.GetCurrentTask());
        Assert.True(Active("RefillQuest"));
    }

    [Fact]
    public void ThePremiumGateSkipsTheCarWashUnlessBillingAnswersPaid()
    {
        // While firstCarWash is still set, CarWash_1 shows its quest directly and no premium
        // window appears.
        GameSettings.TaskIsComplete((int)TaskSequence.CarWash_1);
        Load("Hangar");
        Assert.True(Active("CarWashQuest"));
        Assert.False(Active("PremiumWindow"));

        GameSettings.FirstGameOver(firstGame.firstCarWash);
        GameSettings.TaskIsComplete((int)TaskSequence.CarWash_2);
        Load("Hangar");
        // Once firstCarWash is over, CarWash_2 shows the premium window with n-56 in place of the
        // quest.
        Assert.True(Active("PremiumWindow"));
        Assert.False(Active("CarWashQuest"));
        Assert.Contains("[audio] n-56", output.ToString());
        // Buy before BillingManager.Paid is set closes the window and skips the car wash, moving
        // to Workshop_battery. Cancel, below, does the same.
        Host.Click("Buy");
        Assert.False(Active("PremiumWindow"));
        Assert.Equal(TaskSequence.Workshop_battery, GameSettings.GetCurrentTask());
        Assert.True(Active("WorkshopQuest"));

        GameSettings.TaskIsComplete((int)TaskSequence.CarWash_2);
        Load("Hangar");
        Host.Click("Cancel");
        Assert.Equal(TaskSequence.Workshop_battery, GameSettings.GetCurrentTask());

        GameSettings.TaskIsComplete((int)TaskSequence.CarWash_2);
        Load("Hangar");
        // With Paid set, Buy logs the purchase line and keeps CarWash_2 as the current task with
        // its quest.
        BillingManager.Paid = true;
        Host.Click("Buy");
        Assert.Contains("seccess purchase", output.ToString());
        Assert.False(Active("PremiumWindow"));
        Assert.True(Active("CarWashQuest"));
        Assert.Equal(TaskSequence.CarWash_2, GameSettings.GetCurrentTask());
    }

    [Fact]
    public void TheRateMeDialogShowsOnceInsteadOfTheVoice()
    {
        GameSettings.SetRateModuleState(true);
        Load("Hangar");
        Engine.Run(3);
        // On the first load the dialog replaces the voice: one RateMeDialog line and no n-50. The
        // second load logs no new dialog and plays n-50 once.
        Assert.Equal(1, Count("RateMeDialog"));
        Assert.Equal(0, Count("[audio] n-50"));
        Load("Hangar");
        Engine.Run(3);
        Assert.Equal(1, Count("RateMeDialog"));
        Assert.Equal(1, Count("[audio] n-50"));
    }

    [Fact]
    public void TheSecretCodeWithin2SecondsShowsNextAndTheBackButtonGoesToTheMenuSilently()
    {
        Load("Hangar");
        Host.Tap("Secret1");
        Host.Tap("Secret1");
        // The 2.1 s pause splits the code across the 2 s window, so the three Secret2 taps do not
        // show Next.
        Engine.Run(2.1f);
        for (int i = 0; i < 3; i++) Host.Tap("Secret2");
        Assert.False(Active("Next"));
        // Waiting another 2.1 s lets the broken attempt run out before the full code is entered
        // again.
        Engine.Run(2.1f);
        SecretCode();
        Assert.True(Active("Next"));
        Host.Click("Next");
        // Next moves the sequence one task on, from the refill to TireService_0.
        Assert.Equal(TaskSequence.TireService_0, GameSettings.GetCurrentTask());
        Assert.True(Active("TireServiceQuest"));

        // Clicking Back and waiting 3 s adds no n-50; the single one counted comes from the
        // hangar's load. Tapping Back is what loads MainMenu.
        Host.Click("Back");
        Engine.Run(3);
        Assert.Equal(1, Count("[audio] n-50"));
        Host.Tap("Back");
        Assert.Equal(1, Count("[scene] MainMenu"));
    }
}

public class StartHangarShopTests : GameTest
{
    [Fact]
    public void TheNewGameHangarsAreOpenWithQuestsAndLoadAfterTheIntroVoice()
    {
        GameSettings.NewGame();
        GameSettings.SetGameMoney(120);
        Load("HangarShop");
        Assert.Equal("120", Text("Money"));
        // After a new game the refill hangar is unlocked with its quest, while the car wash is
        // still locked and shows no quest.
        Assert.False(StartHangarTests.Active("RefillLock"));
        Assert.True(StartHangarTests.Active("RefillQuest"));
        Assert.True(StartHangarTests.Active("CarWashLock"));
        Assert.False(StartHangarTests.Active("CarWashQuest"));
        Host.Tap("RefillHangar");
        // The Refill scene loads between 1 s and 1.6 s after the tap, and Back is not interactable
        // while the voice plays.
        Engine.Run(1);
        Assert.DoesNotContain("[scene] Refill", output.ToString());
        Assert.False(Engine.Find("Back").GetComponent<Button>().interactable);
        Engine.Run(0.6f);
        Assert.Contains("[scene] Refill", output.ToString());
    }

    [Fact]
    public void BuyOpensAHangarForItsPriceOnlyWithEnoughMoney()
    {
        GameSettings.NewGame();
        GameSettings.SetGameMoney(150);
        Load("HangarShop");
        Host.Tap("WorkshopHangar");
        Assert.True(StartHangarTests.Active("ShopWindow"));
        // The workshop costs 200 and only 150 is held, so Buy leaves the window open, keeps the
        // money and adds no hangar.
        Assert.Equal("200", Text("Price"));
        Host.Click("Buy");
        Assert.True(StartHangarTests.Active("ShopWindow"));
        Assert.Equal(150, GameSettings.GetGameMoney());
        Assert.DoesNotContain("Workshop", GameSettings.GetListHangars());
        Host.Click("Cancel");
        Assert.False(StartHangarTests.Active("ShopWindow"));

        Host.Tap("CarWashHangar");
        // The car wash costs 100: Buy closes the window, and 150 − 100 leaves 50 in both the text
        // and the settings. The hangar is listed and unlocked.
        Assert.Equal("100", Text("Price"));
        Host.Click("Buy");
        Assert.False(StartHangarTests.Active("ShopWindow"));
        Assert.Equal("50", Text("Money"));
        Assert.Equal(50, GameSettings.GetGameMoney());
        Assert.Contains("CarWash", GameSettings.GetListHangars());
        Assert.False(StartHangarTests.Active("CarWashLock"));
        Assert.True(StartHangarTests.Active("CarWashQuest"));
    }
}

public class StartProgressTests : GameTest
{
    [Fact]
    public void TheProgressSurvivesARestart()
    {
        // The Guid makes the file name unique for each run, so runs do not share saved values.
        string path = Path.Combine(Path.GetTempPath(), "StartProgressTests-" + Guid.NewGuid() + ".txt");
        try
        {
            // The path is set before the first Load so that everything saved from here on goes to
            // this file.
            Engine.PlayerPrefsPath = path;
            Load("MainMenu");
            // First entry, then the secret code and Next to move the task on, then 100 money spent
            // on the car wash, which leaves 0.
            Host.Tap("StartButton");
            Engine.Run(1.5f);
            StartHangarTests.SecretCode();
            Host.Click("Next");
            GameSettings.SetGameMoney(100);
            Load("HangarShop");
            Host.Tap("CarWashHangar");
            Host.Click("Buy");

            // After the reset the path must be set again before anything reads settings, or the
            // saved file would not be used.
            Engine.Reset();
            Engine.PlayerPrefsPath = path;
            Assert.False(GameSettings.FirstGameState(firstGame.firstEntry));
            Load("HangarShop");
            Assert.Equal("0", Engine.Find("Money").GetComponent<Text>().text);
            Assert.False(StartHangarTests.Active("CarWashLock"));
            Load("Hangar");
            Assert.True(StartHangarTests.Active("TireServiceQuest"));
        }
        finally
        {
            // The path is cleared and the file deleted even if an assertion fails, so later tests
            // start without this progress.
            Engine.PlayerPrefsPath = null;
            File.Delete(path);
        }
    }
}
