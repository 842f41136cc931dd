/*
 * Plays the three tutorial steps by dragging across cells and checks the tiles and text after each
 * step, then the return to the main game. It also checks that a wrong third step restarts, that
 * skip works and the timing of the burst effect.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static void Tutorial()
    {
        Play.Start();
        Play.Do("click SettingsButton", "click TutorialButton", "wait 1");
    }

    static int[] Amounts()
    {
        // Empty cells hold null, so they are skipped and only the tiles are counted.
        return BoardManagerForTutorial.instance.BoardItems.Cast<GameObject>().Where(t => t != null)
            .Select(t => t.GetComponent<BoardItem1>().amount).ToArray();
    }

    [Fact]
    public void Tutorial_teaches_three_steps_then_loads_main()
    {
        Tutorial();
        Assert.Equal("Connect two equal numbers", Play.Text("UpperText"));
        Play.Do("drag 0,1 0,2", "wait 2");
        // Joining the two cells leaves 4, 4 and 8, and the text moves on to step 3.
        Assert.Equal(new[] { 4, 4, 8 }, Amounts().OrderBy(a => a));
        Assert.Equal(LocalizationController.instance.GetLocalizedValue("tut_text_3"), Play.Text("UpperText"));
        Play.Do("drag 0,2 0,1 1,1", "wait 2");
        Assert.Equal(Enumerable.Repeat(2, 12), Amounts());
        // The path goes back and forth through all twelve 2s. That ends the tutorial, removes its
        // board manager and leads to a normal 5x5 game.
        Play.Do("drag 0,0 0,1 0,2 0,3 1,3 1,2 1,1 1,0 2,0 2,1 2,2 2,3", "wait 2");
        Assert.True(BoardManagerForTutorial.instance == null);
        Assert.Equal(GameUIManager.Screens.MainMenu, Play.Screen);
        Play.Do("click PlayButton", "wait 1");
        Assert.Equal(25, Play.Amounts().Length);
    }

    [Fact]
    public void Third_step_restarts_on_another_result_and_skip_goes_to_main()
    {
        Tutorial();
        // Joining only two cells on the third step refills the twelve 2s and stays on step 3.
        Play.Do("drag 0,1 0,2", "wait 2", "drag 0,2 0,1 1,1", "wait 2", "drag 0,0 0,1", "wait 2");
        Assert.Equal(3, BoardManagerForTutorial.instance.stepNumber);
        Assert.Equal(Enumerable.Repeat(2, 12), Amounts());
        Play.Do("click SkipButton", "wait 1");
        Assert.NotNull(GameUIManager.instance);
    }

    [Fact]
    public void Burst_spawner_fires_seven_bursts_apart()
    {
        Tutorial();
        GUILayout.Press("Tutorial me");
        var seen = new Dictionary<BurstAnimationController, float>();
        for (int frame = 0; frame < 60 * 4; frame++)
        {
            Engine.Step();
            foreach (var burst in Resources.FindObjectsOfTypeAll<BurstAnimationController>())
                if (!seen.ContainsKey(burst)) seen[burst] = Time.time;
        }
        // Over four seconds exactly seven bursts appear, with about 2.1 seconds from the first to
        // the last. All of them are gone by the end.
        Assert.Equal(7, seen.Count);
        Assert.InRange(seen.Values.Max() - seen.Values.Min(), 2.05f, 2.15f);
        Assert.Empty(Resources.FindObjectsOfTypeAll<BurstAnimationController>());
    }
}
