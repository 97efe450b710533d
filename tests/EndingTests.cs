// The ending, the reset and the restarts, from saved data near the end, as a person may start it.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test begins with Play.Start on a fresh data folder, so no saved state passes from one test
/// to the next. Saved values are checked by reading PlayerPrefs.txt itself, not through
/// PlayerPrefs.
/// </summary>
public class EndingTests
{
    // A new run on a new data folder whose saved data holds the given "key=value" words.
    static void Start(string strPrefs)
    {
        // Each space-separated word becomes one line of PlayerPrefs.txt, so a value given here
        // cannot contain a space.
        Play.Start(Play.Saved(strPrefs.Split(' ')));
        Play.Wait(1);
    }

    static string Saved(string key)
    {
        // FirstOrDefault takes the first matching line. The "=" in the prefix keeps a key such as
        // "Food1" from matching a line that starts "Food10=".
        string line = File.ReadAllLines(Path.Combine(Host.DataFolder, "PlayerPrefs.txt")).FirstOrDefault(l => l.StartsWith(key + "="));
        // Null means the key has no line at all, which is not the same as a line with an empty
        // value. For "NowLv=12" and key "NowLv", Substring(6) gives "12".
        return line == null ? null : line.Substring(key.Length + 1);
    }

    /// <summary>
    /// GameObject.Find finds only active objects, so this throws when the named button is hidden.
    /// </summary>
    static string[] Args(string name) { return GameObject.Find(name).GetComponent<BtnMng>().strArrArg; }

    // Level 11, one food short of the threshold, two foods on the screen: eating the first starts the ending.
    static void ToEndStart()
    {
        Start("Opening=1 NowLv=11 Exp=2428 Food1=2");
        // The argument is the food's number. The ten seconds that follow cover the walk, the fade
        // and the question screen.
        Play.Send("GameMng", "setFoodEat", "1");
        Play.Wait(10);
    }

    // Presses Next as its button does, from page 2 to page iLast: the button then carries the next page.
    static void Next(int iLast)
    {
        // Page 1 is already shown when an epilogue starts, so the first press asks for page 2.
        // Each call starts again from 2, so Next(8) after Next(7) sends pages 2 to 8 again.
        string[] arg = { "2" };
        for (int i = 2; i <= iLast; i++)
        {
            // Fails when the button's argument skips or repeats a page, for example when it
            // carries "4" while page 3 is due.
            Assert.Equal(i.ToString(), arg[0]);
            Play.Send("GameMng", "nextEpilogue", arg);
            Play.Wait(3);
            // Once the last page hides Next, arg keeps its old value. Next(4) sends "2", "3" and
            // "4", which is three presses.
            if (Play.Active("Next")) arg = Args("Next");
        }
    }

    // 1: the bad end (Yes) to its title; 2: the true end (No, No) to the last level-up, its result closed.
    static void PlayEnding(int iType)
    {
        ToEndStart();
        if (iType == 1)
        {
            Play.Send("GameMng", "ctrlEndingYesNoBtn", "Yes");
            Play.Wait(3);
            Next(8);
            return;
        }
        // The first No carries "1" and brings up the second question. The second press sends
        // whatever the No button now carries, so the helper follows the button's own argument
        // rather than a fixed one.
        Play.Send("GameMng", "ctrlEndingYesNoBtn", "No", "1");
        Play.Wait(3);
        Play.Send("GameMng", "ctrlEndingYesNoBtn", Args("No"));
        Play.Wait(3);
        Next(4);
        // Eight seconds for the level-up result to appear before it is closed.
        Play.Wait(8);
        Play.Send("GameMng", "closeLvUpResult");
    }

    [Fact]
    public void EatingPastTheThresholdAtLevel11WalksFadesClearsTheFoodsAndAsksYesOrNo()
    {
        Start("Opening=1 NowLv=11 Exp=2428 Food1=2");
        Play.Send("GameMng", "setFoodEat", "1");
        // Polls one frame at a time, up to 300 frames (ten seconds), and stops as soon as the fade
        // object exists, so the checks that follow see the moment the walk ends.
        for (int i = 0; i < 300 && !Play.Active("FadeInOut(Clone)"); i++) Play.Wait(1f / 30f);

        Assert.Equal(new Vector3(0, -21, 0), GameObject.Find("Chara11(Clone)").transform.localPosition);
        // One food is still there at the start of the fade; no food is left after the four-second
        // wait.
        Assert.Single(GameObject.FindGameObjectsWithTag("Food"));
        Play.Wait(4);

        Assert.True(Play.Active("EndStart(Clone)") && Play.Active("Yes") && Play.Active("No") && Play.Active("EndStartText1(Clone)"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Food"));
        Assert.False(Play.Active("Chara11(Clone)") || Play.Active("Header(Clone)") || Play.Active("AllNoneActive"));
        // Playing returns the first clip name found among the BGM object's audio sources, so null
        // here means none of them is playing.
        Assert.Null(Play.Playing("BGM"));
        Assert.Equal("0", Saved("Food1"));
        Assert.Equal(0, Host.Errors);
    }

    [Fact]
    public void YesPlaysTheBadEndToItsTitleAndResetButton()
    {
        ToEndStart();
        Play.Send("GameMng", "ctrlEndingYesNoBtn", "Yes");
        // Send flushes before it returns, so Start1 is already written before any frame runs.
        Assert.Equal("Start1", Saved("EndingState"));
        Play.Wait(3);

        Assert.Equal("BGM3", Play.Playing("BGM"));
        Assert.True(Play.Active("BadEpilogue1(Clone)") && Play.Active("Next"));
        Assert.False(Play.Active("Yes") || Play.Active("No") || Play.Active("EndStartText1(Clone)"));
        // Page 6 must be gone once page 7 shows, and the state stays Start1 until the last press.
        Next(7);
        Assert.True(Play.Active("BadEpilogue7(Clone)"));
        Assert.False(Play.Active("BadEpilogue6(Clone)"));
        Assert.Equal("Start1", Saved("EndingState"));

        Next(8);
        Transform ep = GameObject.Find("BadEpilogue7(Clone)").transform;
        // After the last press the page is still BadEpilogue7, but its text sprite is switched off
        // and the title sprite switched on.
        Assert.False(ep.FindChild("ImgText").GetComponent<UISprite>().enabled);
        Assert.True(ep.FindChild("BadEndTitle").GetComponent<UISprite>().enabled);
        Assert.False(Play.Active("Next") || Play.Active("AllNoneActive"));
        Assert.True(Play.Active("Reset"));
        // End1 is written only after the last page, while Start1 came with the answer.
        Assert.Equal("End1", Saved("EndingState"));
        Assert.Equal(0, Host.Errors);
    }

    [Fact]
    public void NoTwicePlaysTheTrueEndAndTheLastLevelUpTo12()
    {
        ToEndStart();
        Play.Send("GameMng", "ctrlEndingYesNoBtn", "No", "1");
        Play.Wait(3);
        Assert.True(Play.Active("EndStartText2(Clone)") && Play.Active("Yes"));
        Assert.False(Play.Active("EndStartText1(Clone)"));
        // The ?? lets both a missing key and an empty value pass after the first No.
        Assert.Equal("", Saved("EndingState") ?? "");

        // Start2 is saved as soon as the second No is handled, before the epilogue shows.
        Play.Send("GameMng", "ctrlEndingYesNoBtn", Args("No"));
        Assert.Equal("Start2", Saved("EndingState"));
        Play.Wait(3);
        Assert.Equal("BGM2", Play.Playing("BGM"));
        Assert.True(Play.Active("TrueEpilogue1(Clone)"));
        Next(3);
        Assert.True(Play.Active("TrueEpilogue3(Clone)"));

        Next(4);
        Play.Wait(8);
        Assert.False(Play.Active("EndStart(Clone)") || Play.Active("TrueEpilogue3(Clone)"));
        Assert.True(Play.Active("TrueEndTitle(Clone)") && Play.Active("Chara12(Clone)"));
        Assert.Equal("levelup_12", GameObject.Find("GrowMongon").GetComponent<UISprite>().spriteName);
        Assert.Equal("12", Saved("NowLv"));
        // Level 12 is saved while the state is still Start2; End2 comes only when the result is
        // closed.
        Assert.Equal("Start2", Saved("EndingState"));

        Play.Send("GameMng", "closeLvUpResult");
        Assert.False(Play.Active("LvUpResult(Clone)"));
        Assert.True(Play.Active("Reset(Clone)"));
        Assert.Equal("End2", Saved("EndingState"));
        Assert.Equal(0, Host.Errors);
    }

    // Each end has its own Reset button; the reset starts the opening, then a game at level 1 with its first foods.
    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void ResetAsksThenClearsTheGameAndStartsTheOpeningAgain(int iType)
    {
        PlayEnding(iType);
        Play.Send("GameMng", "resetGameData");
        Play.Wait(1);
        Assert.True(Play.Active("ResetWindow(Clone)"));
        // Cancelling closes the window and leaves the ending state unchanged.
        Play.Send("GameMng", "closeResetGameData");
        Play.Wait(1);
        Assert.False(Play.Active("ResetWindow(Clone)"));
        Assert.Equal("End" + iType, Saved("EndingState"));

        Play.Send("GameMng", "resetGameData");
        Play.Wait(1);
        Play.Send("GameMng", "execResetGameData");
        Play.Wait(3);
        Assert.False(Play.Active("ResetWindow(Clone)") || Play.Active("EndStart(Clone)") || Play.Active("TrueEndTitle(Clone)") || Play.Active("Reset(Clone)"));
        Assert.True(Play.Active("OP1(Clone)"));
        Assert.Equal("OP", Play.Playing("BGM"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Food"));
        // Saved returns null for a missing key, so EndingState must be present with an empty value
        // for "" to match.
        Assert.Equal(new[] { "1", "0", "0", "" }, new[] { Saved("NowLv"), Saved("Opening"), Saved("Exp"), Saved("EndingState") });

        // Opening pages 2 to 5, two seconds each, end the opening and set up a new game with ten
        // foods.
        for (int i = 2; i <= 5; i++) { Play.Send("GameMng", "setOpNext", i.ToString()); Play.Wait(2); }
        Assert.True(Play.Active("Chara1(Clone)"));
        Assert.Equal(10, GameObject.FindGameObjectsWithTag("Food").Length);
        Assert.Equal(0, Host.Errors);
    }

    // A new run, or a new load of the scene, during or after an ending replays it from its first page
    // (after the true end, at level 11 again).
    [Theory]
    [InlineData("End1", 11, "BadEpilogue", "BGM3", "Start1")]
    [InlineData("End2", 12, "TrueEpilogue", "BGM2", "Start2")]
    public void ANewStartReplaysTheEndingFromItsFirstPage(string strState, int iLv, string strPage, string strBgm, string strNow)
    {
        // For End2 the saved level is 12, while the assertions expect NowLv saved back as 11 once
        // the ending replays.
        Start("Opening=1 NowLv=" + iLv + " Exp=11 EndingState=" + strState);
        Play.Wait(2);
        Assert.True(Play.Active(strPage + "1(Clone)") && Play.Active("Next"));
        Assert.Equal(strBgm, Play.Playing("BGM"));
        Assert.Equal(strNow, Saved("EndingState"));
        Assert.Equal("11", Saved("NowLv"));

        Next(3);
        // Page 3 is reached before the reload, so finding page 1 and not page 3 afterwards shows
        // the ending restarted rather than resumed.
        Application.LoadLevel("Game");
        Play.Wait(3);
        Assert.True(Play.Active(strPage + "1(Clone)"));
        Assert.False(Play.Active(strPage + "3(Clone)"));
        Assert.Equal(0, Host.Errors);
    }

    [Fact]
    public void DateResetClearsAllSavedDataAndReleaseMemoryRemovesThePanels()
    {
        Start("Opening=1 NowLv=5 Exp=100 Money=500 Item=3 Review=1");
        Play.Send("GameMng", "dateReset");
        // The data file is still there but has no lines.
        Assert.Empty(File.ReadAllLines(Path.Combine(Host.DataFolder, "PlayerPrefs.txt")));
        Assert.Contains("All Clear!!!!!!!!", Host.Log);

        Play.Send("GameMng", "releaseMemory");
        // Enumerable.Range(1, 5) covers Panel1 to Panel5.
        Assert.DoesNotContain(Enumerable.Range(1, 5), i => Play.Active("Panel" + i));
        Assert.Equal(0, Host.Errors);

        // Play.Start on the same folder reads the emptied file, so the run begins at the opening
        // again.
        Play.Start(Host.DataFolder);
        Play.Wait(2);
        Assert.True(Play.Active("OP1(Clone)"));
    }
}
