/*
 * Checks the rules under the game flow's jobs: what Awake does when references are missing, which
 * required sources count toward the goal, that the result is decided once and stops the flow, and
 * how the heat display clamps and rounds. Each test changes serialized fields through Level.Set
 * before Awake and reads the outcome from the level's UI objects.
 */
using System;
using System.IO;
using Game.Gameplay.Heat;
using Game.GameFlow.Example;
using UnityEngine;
using Xunit;

namespace Game.GameFlow.Tests
{
    /// <summary>The rules and error paths that the game flow's jobs rest on.</summary>
    public class GameFlowRuleTests
    {
        [Fact]
        public void MissingReferencesAreLoggedAndDisableTheScript()
        {
            var noHeat = new Level();
            var noUI = new Level();
            Level.Set(noHeat.Flow, "_playerHeat", null);
            Level.Set(noUI.Flow, "_ui", null);
            Level.Set(noHeat.UI, "_restartButton", null);
            // Debug writes to the console, so standard output is swapped for a StringWriter around
            // the Awake calls to capture the logged messages, then put back.
            var stdout = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            noHeat.Awake();
            noUI.Awake();
            Console.SetOut(stdout);

            Assert.False(noHeat.Flow.enabled);
            Assert.False(noUI.Flow.enabled);
            Assert.False(noHeat.UI.enabled);
            Assert.Contains("Не назначены PlayerHeat или UI", log.ToString());
            Assert.Contains("Не все ссылки UI назначены", log.ToString());

            // With every UI reference nulled, the display calls below have no assertion: the test
            // fails only if one of them throws.
            foreach (var field in new[] { "_heatSlider", "_heatLabel", "_progressLabel", "_statusLabel", "_resultPanel", "_resultLabel" })
            {
                Level.Set(noHeat.UI, field, null);
            }
            noHeat.UI.SetHeat(1f, 1f);
            noHeat.UI.SetProgress(1, 1);
            noHeat.UI.ShowBonfireLocked(1);
            noHeat.UI.ShowAllSourcesIgnited();
            noHeat.UI.ShowResult(true, true);
        }

        [Fact]
        public void ObjectiveCountsDistinctRequiredSourcesOnly()
        {
            var level = new Level();
            var sources = level.Sources;
            // The duplicate and the null leave two distinct required sources. sources[1] is lit
            // before Awake, which gives 1/2. Lighting it again does nothing, and sources[2] is not
            // required, so progress stays 1/2.
            Level.Set(level.Flow, "_requiredSources", new[] { sources[0], sources[0], null, sources[1] });
            sources[1].Ignite();
            level.Awake();
            Assert.Equal("Зажжено: 1/2", level.ProgressLabel.text);

            sources[1].Ignite();
            sources[2].Ignite();
            Assert.Equal("Зажжено: 1/2", level.ProgressLabel.text);
            Assert.False(level.Flow.IsGoalUnlocked);

            var empty = new Level();
            Level.Set(empty.Flow, "_requiredSources", new FlammableHeatSource[0]);
            empty.Awake();
            Assert.False(empty.Flow.IsGoalUnlocked);
            Assert.False(empty.Flow.TryCompleteLevel());
        }

        [Fact]
        public void ResultIsDecidedOnceAndStopsTime()
        {
            var won = new Level();
            won.Awake();
            won.Update(1f);
            foreach (var source in won.Sources) source.Ignite();
            won.Flow.TryCompleteLevel();
            Assert.False(won.Flow.TryCompleteLevel());
            // Time runs again here, so ten frames would drain the full 100 heat if that drain
            // still reached the display. The label must still read 90/100 and the state must stay
            // Won.
            Time.timeScale = 1f;
            for (int frame = 0; frame < 10; frame++) won.Update(1f);
            Assert.Equal(GameFlowState.Won, won.Flow.State);
            Assert.Equal("Жар: 90/100", won.HeatLabel.text);
            Assert.Equal("КОСТЁР ЗАЖЖЁН", won.ResultLabel.text);

            var lost = new Level();
            lost.Awake();
            for (int frame = 0; frame < 10; frame++) lost.Update(1f);
            lost.Sources[0].Ignite();
            Assert.Equal("Зажжено: 0/3", lost.ProgressLabel.text);

            var paused = new Level();
            paused.Awake();
            // The scale is zeroed after Awake, since Awake resets it. deltaTime is then 0, so
            // PlayerHeatBootstrap.Update returns before any loss.
            Time.timeScale = 0f;
            paused.Update(1f);
            Assert.Equal(100f, paused.Heat.CurrentHeat);
        }

        [Fact]
        public void HeatDisplayKeepsSliderRangeAndRoundsLabel()
        {
            var level = new Level();
            level.Awake();
            level.HeatSlider.minValue = -1f;

            // A zero maximum is expected to give a slider range of 0 to 1, with the stale -1
            // minimum reset. The value 42.6 is expected to round to 43.
            level.UI.SetHeat(0f, 0f);
            Assert.Equal(0f, level.HeatSlider.minValue);
            Assert.Equal(1f, level.HeatSlider.maxValue);
            Assert.Equal("Жар: 0/0", level.HeatLabel.text);
            level.UI.SetHeat(42.6f, 100f);
            Assert.Equal("Жар: 43/100", level.HeatLabel.text);
        }
    }
}
