/*
 * Builds a fresh Level in each test, drives it through Awake, Update and the calls other scripts
 * make, then checks the labels, slider, result panel, Time.timeScale and the flow's events. Each
 * level has 100 max heat and drains 10 per scaled second, so one Update(1f) at time scale 1 costs
 * 10 heat.
 */
using System;
using Game.GameFlow;
using Game.GameFlow.Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Time and SceneManager are static, as in Unity.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.GameFlow.Tests
{
    /// <summary>One test for each job of the level's game flow, through the level as the example builds it.</summary>
    public class GameFlowJobTests
    {
        [Fact]
        public void LevelStartShowsFullHeatNoProgressHiddenResultAndLockedGoal()
        {
            // One source is lit and the time scale is zeroed before Awake, to check that Awake
            // counts sources already lit and sets time back to 1. The listener is attached first
            // so that it catches the availability Awake reports.
            var level = new Level();
            level.Sources[0].Ignite();
            bool? goalAvailable = null;
            level.Flow.GoalAvailabilityChanged += available => goalAvailable = available;
            Time.timeScale = 0f;

            level.Awake();

            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("Жар: 100/100", level.HeatLabel.text);
            Assert.Equal("Зажжено: 1/3", level.ProgressLabel.text);
            Assert.False(level.ResultPanel.activeSelf);
            Assert.False(goalAvailable);
        }

        [Fact]
        public void HeatFallsWithTimeAndLevelIsLostWhenItRunsOut()
        {
            var level = new Level();
            level.Awake();

            // One 1-second frame drains 10 of 100, so the label and slider read 90. Nine more
            // frames make ten, which reaches exactly 0 and loses the level.
            level.Update(1f);
            Assert.Equal("Жар: 90/100", level.HeatLabel.text);
            Assert.Equal(90f, level.HeatSlider.value);

            for (int frame = 0; frame < 9; frame++) level.Update(1f);
            Assert.True(level.ResultPanel.activeSelf);
            Assert.Equal("ИСКРА ПОГАСЛА", level.ResultLabel.text);
            Assert.Equal(0f, Time.timeScale);
        }

        [Fact]
        public void LightingRequiredSourcesMovesProgressAndUnlocksGoal()
        {
            var level = new Level();
            level.Awake();
            // This listener is attached after Awake, so it sees only later changes: it stays null
            // through two of the three ignitions and turns true at the third.
            bool? goalAvailable = null;
            level.Flow.GoalAvailabilityChanged += available => goalAvailable = available;

            level.Sources[0].Ignite();
            Assert.Equal("Зажжено: 1/3", level.ProgressLabel.text);
            level.Sources[1].Ignite();
            Assert.Null(goalAvailable);
            level.Sources[2].Ignite();

            Assert.Equal("Зажжено: 3/3", level.ProgressLabel.text);
            Assert.StartsWith("Все объекты зажжены!", level.StatusLabel.text);
            Assert.True(goalAvailable);
        }

        [Fact]
        public void BonfireStaysLockedUntilAllSourcesAreLitThenWins()
        {
            var level = new Level();
            level.Awake();
            level.Sources[0].Ignite();

            // With one of three sources lit, completion is refused and the status names the 2
            // still to light.
            Assert.False(level.Flow.TryCompleteLevel());
            Assert.Equal("Костёр не активен. Осталось зажечь: 2", level.StatusLabel.text);

            level.Sources[1].Ignite();
            level.Sources[2].Ignite();
            Assert.True(level.Flow.TryCompleteLevel());
            Assert.True(level.ResultPanel.activeSelf);
            Assert.Equal("КОСТЁР ЗАЖЖЁН", level.ResultLabel.text);
            Assert.Equal(0f, Time.timeScale);
        }

        [Fact]
        public void RestartButtonResumesTimeAndLoadsActiveSceneAgain()
        {
            var level = new Level();
            level.Awake();
            foreach (var source in level.Sources) source.Ignite();
            level.Flow.TryCompleteLevel();
            // Loading scene 2 makes it the active scene, so the restart must load build index 2
            // again. The listener is removed afterwards because SceneManager's event is static and
            // would outlive this test.
            SceneManager.LoadScene(2);
            int? loaded = null;
            Action<int> load = index => loaded = index;
            SceneManager.sceneLoadRequested += load;
            level.RestartButton.onClick.Invoke();
            SceneManager.sceneLoadRequested -= load;

            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(2, loaded);
        }
    }
}
