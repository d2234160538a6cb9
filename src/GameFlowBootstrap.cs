/*
 * Runs one level's win and loss flow. Awake subscribes to the player's heat events and the UI's
 * restart request, registers each distinct non-null required flammable source, counts those
 * already lit, and fills in the HUD. Each new ignition of a required source raises the count; the
 * ignition that lights the last one unlocks the goal and raises GoalAvailabilityChanged. A win
 * comes only through TryCompleteLevel and a loss only when heat runs out. Either one sets State
 * and sets time scale to zero, and restarting reloads the active scene.
 */
using System.Collections.Generic;
using Game.Gameplay.Heat;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.GameFlow
{
    public sealed class GameFlowBootstrap : MonoBehaviour
    {
        [Header("Dependencies")]
        [SerializeField] private PlayerHeatBootstrap _playerHeat;
        [SerializeField] private GameFlowUI _ui;

        [Header("Level Objective")]
        [SerializeField] private FlammableHeatSource[] _requiredSources;

        private readonly HashSet<FlammableHeatSource> _requiredSourceSet = new();
        private readonly HashSet<FlammableHeatSource> _ignitedSources = new();

        public GameFlowState State { get; private set; }
        public int IgnitedRequiredCount => _ignitedSources.Count;
        public int RequiredCount => _requiredSourceSet.Count;
        /// <summary>
        /// Max clamps at zero. For example, 3 required and 1 ignited leaves 2.
        /// </summary>
        public int RemainingRequiredCount => Mathf.Max(0, RequiredCount - IgnitedRequiredCount);
        /// <summary>
        /// An empty objective never unlocks, so a level with no required sources cannot be won
        /// through TryCompleteLevel.
        /// </summary>
        public bool IsGoalUnlocked => RequiredCount > 0 && RemainingRequiredCount == 0;

        public event System.Action<bool> GoalAvailabilityChanged;

        private void Awake()
        {
            // Missing references disable the component before any subscription, so Awake does
            // nothing else.
            if (_playerHeat == null || _ui == null)
            {
                Debug.LogError("[Game Flow] Не назначены PlayerHeat или UI. Запустите Tools > Game Flow > Setup.", this);
                enabled = false;
                return;
            }

            // Time.timeScale is global, so a zero left by a previous finished game is cleared
            // here.
            Time.timeScale = 1f;
            _playerHeat.HeatChanged += HandleHeatChanged;
            _playerHeat.HeatDepleted += HandleHeatDepleted;
            _ui.RestartRequested += RestartLevel;

            // Registration comes before the UI updates below so that sources lit at startup are
            // already counted.
            RegisterRequiredSources();

            _ui.SetHeat(_playerHeat.CurrentHeat, _playerHeat.MaxHeat);
            UpdateProgressUI();
            _ui.ShowResult(false, false);
            if (IsGoalUnlocked) _ui.ShowAllSourcesIgnited();
            if (RequiredCount == 0)
            {
                Debug.LogError("[Game Flow] Не назначены обязательные горючие объекты. Добавьте их в Tools > Game Flow > Setup.", this);
            }

            // Reports the starting availability, which is true only if every required source was
            // already lit.
            GoalAvailabilityChanged?.Invoke(IsGoalUnlocked);
        }

        private void OnDestroy()
        {
            if (_playerHeat != null)
            {
                _playerHeat.HeatChanged -= HandleHeatChanged;
                _playerHeat.HeatDepleted -= HandleHeatDepleted;
            }

            if (_ui != null) _ui.RestartRequested -= RestartLevel;
            // Only set members were subscribed, so unsubscribing from the set matches the
            // subscriptions exactly.
            foreach (var source in _requiredSourceSet)
            {
                if (source != null) source.Ignited -= HandleRequiredSourceIgnited;
            }

            Time.timeScale = 1f;
        }

        /// <summary>
        /// Returns true only on the change to Won. While sources remain it shows the remaining
        /// count and returns false, and after the game has ended it returns false.
        /// </summary>
        public bool TryCompleteLevel()
        {
            if (State != GameFlowState.Playing) return false;

            if (!IsGoalUnlocked)
            {
                int remaining = RemainingRequiredCount;
                _ui.ShowBonfireLocked(remaining);
                Debug.Log($"[BONFIRE] Костёр пока не активен. Осталось зажечь объектов: {remaining}.", this);
                return false;
            }

            State = GameFlowState.Won;
            FinishGame(true);
            return true;
        }

        private void RegisterRequiredSources()
        {
            if (_requiredSources == null) return;
            foreach (var source in _requiredSources)
            {
                if (source == null)
                {
                    Debug.LogWarning("[Game Flow] В списке обязательных объектов есть пустая ссылка.", this);
                    continue;
                }

                // A false result from Add marks a repeated reference, and skipping it keeps one
                // subscription per source.
                if (!_requiredSourceSet.Add(source))
                {
                    Debug.LogWarning($"[Game Flow] Источник {source.name} добавлен в цель несколько раз. Повтор пропущен.", source);
                    continue;
                }

                source.Ignited += HandleRequiredSourceIgnited;
                // A source lit before registration is counted here, because otherwise counting
                // only happens in the ignition handler.
                if (source.IsIgnited) _ignitedSources.Add(source);
            }
        }

        private void HandleRequiredSourceIgnited(FlammableHeatSource source)
        {
            // Ignitions after a win or loss are ignored, and Add rejects a source that is already
            // counted.
            if (State != GameFlowState.Playing || !_requiredSourceSet.Contains(source)) return;
            if (!_ignitedSources.Add(source)) return;

            Debug.Log($"[Game Flow] Обязательный объект зажжён: {IgnitedRequiredCount}/{RequiredCount}.", source);
            UpdateProgressUI();

            // The unlock message and event fire only on the ignition that brings the remaining
            // count to zero.
            if (!IsGoalUnlocked) return;
            _ui.ShowAllSourcesIgnited();
            Debug.Log("[Game Flow] Все обязательные объекты зажжены. Финальный костёр доступен.", this);
            GoalAvailabilityChanged?.Invoke(true);
        }

        private void UpdateProgressUI()
        {
            _ui.SetProgress(IgnitedRequiredCount, RequiredCount);
        }

        private void HandleHeatChanged(float current, float max)
        {
            // Heat changes after the game ends no longer update the HUD.
            if (State == GameFlowState.Playing) _ui.SetHeat(current, max);
        }

        private void HandleHeatDepleted()
        {
            // Ignores depletion after a win or after an earlier loss, so the result cannot flip.
            if (State != GameFlowState.Playing) return;
            State = GameFlowState.Lost;
            FinishGame(false);
        }

        private void FinishGame(bool won)
        {
            _ui.ShowResult(true, won);
            // A time scale of zero pauses the game until RestartLevel sets it back to 1.
            Time.timeScale = 0f;
        }

        private void RestartLevel()
        {
            Time.timeScale = 1f;
            // Reloading by build index rebuilds all level state, and the time scale is reset first
            // so the new scene runs.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
