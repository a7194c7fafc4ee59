// Each job run from the loaded scene with the start's commands, as the host program joins them.
// The scripts' static fields and the scene are the process's own, so these tests, in one class,
// run one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    GameSceneHammer game;
    readonly string loaded;

    public GameTests()
    {
        // LANG is process-wide, so it is reset before each load; otherwise the Korean value set in
        // the first fact would carry into later tests and blank their texts.
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        // effOn and isPause are static, so values left by an earlier test, such as effOn set false
        // in the combo fact, would otherwise carry over into the next scene load.
        GameSceneHammer.effOn = true;
        GameSceneHammer.isPause = false;
        loaded = Run(() => game = HammerScene.Load());
    }

    /// <summary>
    /// Swaps Console.Out for a StringWriter so everything printed during act comes back as one
    /// string; the finally block restores the previous writer even when act throws, so a failed
    /// assertion inside does not leave the console redirected.
    /// </summary>
    static string Run(Action act)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// Commands run in order through HammerScene.Run and their output is joined, so a pair like
    /// "send X", "wait 5" is judged as one string.
    /// </summary>
    static string Run(params string[] commands)
    {
        return Run(() => Array.ForEach(commands, command => HammerScene.Run(command)));
    }

    /// <summary>
    /// Matches the whole name, clone suffix included, so counts such as three hearts or one plank
    /// reflect only the objects alive at that moment.
    /// </summary>
    static Transform[] All(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).ToArray();
    }

    static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    /// <summary>
    /// Joins each option button's sprite name in button order; the options and setter facts read
    /// these six names to see which switches are on and which are off.
    /// </summary>
    string Sprites()
    {
        return string.Join(" ", game.optionButtons.Select(b => b.image.sprite.name));
    }

    /// <summary>
    /// Waits for a nail of that kind coming up under Char, then has the host swing.
    /// </summary>
    static string SwingAt<T>() where T : Component
    {
        // Polls in 0.02-second steps until some T lies with x strictly between -0.45 and 0.3 and y
        // above -3.8; the check comes before each wait, so a nail already in that window is struck
        // at once.
        for (int i = 0; !UnityEngine.Object.FindObjectsOfType<T>().Any(n => n.transform.position.x > -0.45f && n.transform.position.x < 0.3f && n.transform.position.y > -3.8f); i++)
        {
            // 3600 steps of 0.02 s caps the wait at 72 seconds of game time, failing the test
            // rather than looping forever when no such nail arrives.
            Assert.True(i < 3600);
            Run("wait 0.02");
        }
        // The extra 0.3 s lets sounds and host calls that the strike causes land in the returned
        // output.
        return Run("send Swing", "wait 0.3");
    }

    [Fact]
    public void SceneStartPlaysMusicTellsTheHostAndSpeaksEnglishUnlessKorean()
    {
        Assert.Contains("music: bgmSound starts", loaded);
        Assert.Contains("host: loadedScene()", loaded);
        Assert.Equal(new[] { "Start", "Options", "Quit" }, game.mainTexts.Select(t => t.text));
        // Reloading after changing LANG shows that the language is read at load time, and the
        // first text comes out empty under ko_KR.
        Environment.SetEnvironmentVariable("LANG", "ko_KR.UTF-8");
        Run(() => game = HammerScene.Load());
        Assert.Equal("", game.mainTexts[0].text);
    }

    [Fact]
    public void StartButtonAsksTheHostWithTheDeviceOnAndStartsAtOnceWithItOff()
    {
        // With the device flag on, Start only asks the host through buttonClick(0); five seconds
        // later the menu is still up and no plank has spawned.
        Assert.Contains("host: buttonClick(0)", Run("send onStartButtonClick", "wait 5"));
        Assert.True(Shown("mainCanvas"));
        Assert.Empty(All("w_note(Clone)"));
        // GameStart is the reply the host would send, so sending it directly begins the round.
        Run("send GameStart");
        Assert.True(Shown("playText"));
        Run(() => game = HammerScene.Load());
        // Once the device flag is off, Start begins play without calling the host.
        Assert.DoesNotContain("buttonClick", Run("send onDeviceNoButtonClick", "send onStartButtonClick"));
        Assert.True(Shown("playText"));
    }

    [Fact]
    public void RoundCountsDownThenSendsPlanksWithNailsThatRideRightAndGo()
    {
        Run("send GameStart");
        Assert.False(Shown("mainCanvas"));
        // Hearts sit 0.5 apart from x = -8; the bent-nail fact shows the rightmost one is the
        // first to go.
        Assert.Equal(new[] { -8f, -7.5f, -7f }, All("heart(Clone)").Select(h => h.position.x));
        // At 2.9 s the ready popup is up and no plank exists; by 3.1 s the popup is gone and goPop
        // plays Go_Go, so the first plank appears before 3.2 s.
        Run("wait 2.9");
        Assert.True(Shown("readyPop(Clone)"));
        Assert.Empty(All("w_note(Clone)"));
        Run("wait 0.2");
        Assert.False(Shown("readyPop(Clone)"));
        Assert.Equal("Go_Go", game.goPop.GetComponent<Animator>().state);
        Run("wait 0.1");
        Transform plank = All("w_note(Clone)").Single();
        Transform[] nails = All("nail_(Clone)").Concat(All("nail_fail(Clone)")).ToArray();
        Assert.InRange(nails.Length, 4, 6);
        // Every nail, good or bent, is parented to the plank, so the nails ride along with it.
        Assert.All(nails, nail => Assert.Equal(plank, nail.parent));
        Assert.Equal("Work 1 / 15", game.playText.text);
        float x = nails[0].position.x;
        Run("wait 1");
        // Over one second a nail moves about 3.2 units right; the 3.15 to 3.25 window allows for
        // wait-step error.
        Assert.InRange(nails[0].position.x - x, 3.15f, 3.25f);
        Run("wait 5");
        // A destroyed Unity object compares as false, so these asserts check that the plank and
        // its nails are gone six seconds later and the count has moved to 2.
        Assert.False(plank);
        Assert.False(nails[0]);
        Assert.Equal("Work 2 / 15", game.playText.text);
    }

    [Fact]
    public void GoodNailStruckScoresAndCombosUpToTenThenTheComboLapses()
    {
        // Space makes the character swing even when no nail lies under it.
        Run("send GameStart", "wait 3.2", "key Space");
        Assert.Equal("Swing", game.char_anim.state);
        string hit = SwingAt<nail_trueHammer>();
        Assert.Contains("sound: popSound", hit);
        Assert.Equal(100, GameSceneHammer.now_score);
        Assert.Equal(1, GameSceneHammer.now_Combo);
        // After the 0.3 s wait inside SwingAt, Combo_time is expected between 1.19 and 1.5, and
        // the combo bar's x scale is 0.1 times it; for example, 1.2 gives 0.12.
        Assert.InRange(GameSceneHammer.Combo_time, 1.19f, 1.5f);
        Assert.Equal(0.1f * GameSceneHammer.Combo_time, game.Combo_Set.transform.localScale.x, 4);
        Assert.Contains(All("nail_(Clone)"), nail => Math.Abs(nail.position.y + 4.4f) < 0.001f);
        Assert.NotEmpty(All("Star(Clone)"));
        // Forcing the combo to 10 with a long timer tests the cap: another good strike leaves it
        // at 10 and records max_Combo 10, and effOn false keeps the strike silent.
        GameSceneHammer.now_Combo = 10;
        GameSceneHammer.Combo_time = 100;
        GameSceneHammer.effOn = false;
        Assert.DoesNotContain("sound:", SwingAt<nail_trueHammer>());
        Assert.Equal(10, GameSceneHammer.now_Combo);
        Assert.Equal(10, GameSceneHammer.max_Combo);
        // The test expects the combo to lapse 1.5 s after that strike despite the 100 set earlier,
        // and the bar then shrinks to zero width.
        Run("wait 1.5");
        Assert.Equal(0, GameSceneHammer.now_Combo);
        Assert.Equal(0, game.Combo_Set.transform.localScale.x);
    }

    [Fact]
    public void BentNailStruckCostsALifeAHeartAndTheCombo()
    {
        Run("send GameStart", "wait 3.2");
        // Presetting combo 4 with a long timer means the drop to 0 can only come from the
        // bent-nail strike.
        GameSceneHammer.now_Combo = 4;
        GameSceneHammer.Combo_time = 100;
        Assert.Contains("sound: missSound", SwingAt<nail_failHammer>());
        Assert.Equal(2, GameSceneHammer.now_life);
        Assert.Equal(0, GameSceneHammer.now_Combo);
        Assert.Equal(new[] { -8f, -7.5f }, All("heart(Clone)").Select(h => h.position.x));
        // The poph popup takes the place of the removed rightmost heart at x = -7.
        Assert.Equal(-7f, All("poph(Clone)").Single().position.x);
    }

    [Fact]
    public void LastLifeLostEndsTheRoundOnTheFailBoardWithItsSums()
    {
        Run("send GameStart", "wait 3.2");
        // One good strike, then three bent ones, takes life from 3 to 0; the sums become 1 star
        // worth 100, a combo of 1 worth 100, and 200 in total.
        SwingAt<nail_trueHammer>();
        SwingAt<nail_failHammer>();
        SwingAt<nail_failHammer>();
        string end = SwingAt<nail_failHammer>();
        Assert.Contains("host: gameStop()", end);
        Assert.Contains("music: bgmSound stops", end);
        Assert.Empty(All("heart(Clone)"));
        Assert.True(Shown("fail(Clone)"));
        // Showing the result brings it to z 0; leaving to the menu moves it back to -100, as the
        // next fact checks.
        Assert.Equal(0, game.result.transform.position.z);
        Text[] sums = { game.starCount, game.starScore, game.comboCount, game.comboScore, game.totalScore };
        Assert.Equal(new[] { "1", "100", "1", "100", "200" }, sums.Select(t => t.text));
    }

    [Fact]
    public void FifteenPlanksClearTheRoundSoonerThanEvenlyPaced()
    {
        Run("send GameStart");
        // With no swings at all, the clear board is expected within 50 seconds, not the fail
        // board, and the counter reads 0 / 15 afterwards.
        string end = Run("wait 50");
        Assert.True(Shown("clear(Clone)"));
        Assert.Contains("host: gameStop()", end);
        Assert.False(Shown("playText"));
        Assert.Equal("Work 0 / 15", game.playText.text);
    }

    [Fact]
    public void EscapeOrATapOnTheBoardLeavesTheResultForTheMenu()
    {
        Run("send GameStart", "wait 3.2");
        // Zeroing now_life ends the round on the next step.
        GameSceneHammer.now_life = 0;
        // A tap near the corner leaves the fail board up; the later centre tap dismisses it and
        // restarts the menu music.
        Run("wait 0.1", "tap 1270 710");
        Assert.True(Shown("fail(Clone)"));
        Assert.Contains("music: bgmSound starts", Run("tap 640 360"));
        Assert.True(Shown("mainCanvas"));
        Assert.False(Shown("fail(Clone)"));
        Assert.False(Shown("starCount"));
        Assert.Equal(-100, game.result.transform.position.z);
        Run("send GameStart", "wait 3.2");
        GameSceneHammer.now_life = 0;
        Run("wait 0.1", "key Escape");
        Assert.True(Shown("mainCanvas"));
    }

    [Fact]
    public void EscapeInPlayPausesToTheExitDialog()
    {
        Run("send GameStart", "wait 3.5");
        // By 3.5 s exactly one plank exists, and pausing must freeze its x position.
        Transform plank = All("w_note(Clone)").Single();
        Assert.Contains("host: gameStop()", Run("key Escape"));
        float x = plank.position.x;
        Run("wait 1");
        Assert.Equal(x, plank.position.x);
        Assert.True(Shown("exitCanvas"));
        Run("send onExitNoButtonClick", "wait 0.5");
        Assert.True(plank.position.x > x);
        Assert.False(Shown("exitCanvas"));
        // The first Escape opens the dialog and the second closes it and resumes, so the plank
        // moves again and no dialog remains.
        Run("key Escape", "key Escape");
        x = plank.position.x;
        Run("wait 0.5");
        Assert.True(plank.position.x > x);
        Assert.False(Shown("exitCanvas"));
        Run("key Escape");
        // Confirming exit reports buttonClick(3), both in play and from the menu.
        Assert.Contains("host: buttonClick(3)", Run("send onExitYesButtonClick"));
    }

    [Fact]
    public void ExitDialogFromTheMenu()
    {
        Run("key Escape");
        Assert.True(Shown("exitCanvas"));
        Run("send onExitNoButtonClick");
        Assert.False(Shown("exitCanvas"));
        Assert.True(Shown("mainCanvas"));
        Run("send onExitButtonClick");
        Assert.Contains("host: buttonClick(3)", Run("send onExitYesButtonClick"));
    }

    [Fact]
    public void OptionsSwitchFlagsAndSpritesAndTellTheHostOnlyOnAChange()
    {
        Run("send onOptionButtonClick");
        Assert.True(Shown("optionCanvas"));
        // Pressing Yes on a switch that is already on prints nothing, and a repeated No reports
        // only once, so the host hears only changes.
        Assert.Equal("", Run("send onEffectYesButtonClick", "send onSoundYesButtonClick", "send onDeviceYesButtonClick"));
        Assert.Equal("host: setEffectSound(false)\n", Run("send onEffectNoButtonClick", "send onEffectNoButtonClick"));
        Assert.Equal("music: bgmSound stops\nhost: setBackgroundMusic(false)\n", Run("send onSoundNoButtonClick"));
        Assert.Equal("host: setDeviceOn(false)\n", Run("send onDeviceNoButtonClick"));
        // Buttons come in on/off pairs for effect, sound and device; a switched-off pair shows
        // sprites 1 2 and a switched-on pair shows 0 1, so after effect and sound return on the
        // device pair is still 1 2.
        Assert.Equal("1 2 1 2 1 2", Sprites());
        // btSound plays only once effects are back on.
        Assert.Equal("sound: btSound\nhost: setEffectSound(true)\n", Run("send onEffectYesButtonClick"));
        Assert.Contains("music: bgmSound starts", Run("send onSoundYesButtonClick"));
        Assert.Equal("0 1 0 1 1 2", Sprites());
        Run("key Escape");
        Assert.False(Shown("optionCanvas"));
    }

    [Fact]
    public void HelpOpensAndEscapeClosesIt()
    {
        Run("send onHelpButtonClick");
        Assert.True(Shown("helpCanvas"));
        Run("key Escape");
        Assert.False(Shown("helpCanvas"));
    }

    [Fact]
    public void HostSettersTakeTrueOrOtherTextAndReportNothingBack()
    {
        // Only the exact lower-case "true" counts as on: "TRUE" switches the device off, which
        // shows up as the last pair 1 2, and none of these setters reports back to the host.
        string said = Run("send SetEffectSound no", "send SetBackgroundMusic off", "send SetDeviceOn TRUE");
        Assert.DoesNotContain("host:", said);
        Assert.Contains("music: bgmSound stops", said);
        Assert.False(GameSceneHammer.effOn);
        Assert.Equal("1 2 1 2 1 2", Sprites());
        said = Run("send SetEffectSound true", "send SetBackgroundMusic true", "send SetDeviceOn true");
        Assert.DoesNotContain("host:", said);
        Assert.Contains("music: bgmSound starts", said);
        Assert.True(GameSceneHammer.effOn);
        Assert.Equal("0 1 0 1 0 1", Sprites());
    }

    [Fact]
    public void TapInPlaySpawnsBurstsSpreadEvenlyInAnyColourWhoseStarsFadeAndGo()
    {
        Run("send GameStart");
        for (int i = 0; i < 6; i++)
        {
            // Each centre tap spawns one burst at the origin, so six taps give six bursts.
            Run("tap 640 360");
        }
        Run("wait 0.02");
        StarsPop[] bursts = UnityEngine.Object.FindObjectsOfType<StarsPop>();
        Assert.Equal(6, bursts.Length);
        Assert.All(bursts, burst => Assert.Equal(new Vector3(), burst.transform.position));
        double[] angles = bursts.Last().Stars.Select(s => Math.Atan2(s.transform.position.y, s.transform.position.x) * 180 / Math.PI).OrderBy(a => a).ToArray();
        for (int i = 1; i < angles.Length; i++)
        {
            // With n stars, neighbouring angles differ by 360/n within 2 degrees; for example, 8
            // stars are 45 degrees apart.
            Assert.InRange(angles[i] - angles[i - 1], 360.0 / angles.Length - 2, 360.0 / angles.Length + 2);
        }
        Color[] colours = All("Star(Clone)").Select(s => s.GetComponent<Renderer>().material.color).ToArray();
        // Each colour has its strongest channel at full, at least one is blue, and alpha starts
        // between 0.8 and 1; three seconds later every star is gone.
        Assert.All(colours, c => Assert.Equal(1, Math.Max(c.r, Math.Max(c.g, c.b))));
        Assert.Contains(colours, c => c.b == 1);
        Assert.All(colours, c => Assert.InRange(c.a, 0.8f, 1));
        Run("wait 3");
        Assert.Empty(All("Star(Clone)"));
    }

    [Fact]
    public void QuitCallsApplicationQuitAndTellsTheHost()
    {
        // Quit both calls Application.Quit and tells the host through applicationQuit().
        string said = Run("quit");
        Assert.Contains("application: quit", said);
        Assert.Contains("host: applicationQuit()", said);
    }
}
