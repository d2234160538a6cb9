using System.Reflection;
using Game.Gameplay.Heat;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GameFlow.Example
{
    /// <summary>
    /// Does Unity's part for one level: builds its objects as the level's scene would, sets their
    /// [SerializeField] fields as scene loading does, and sends Awake, Update and OnDestroy.
    /// </summary>
    public sealed class Level
    {
        public readonly PlayerHeatBootstrap Heat = new() { name = "PlayerHeat" };
        public readonly GameFlowUI UI = new() { name = "GameFlowUI" };
        public readonly GameFlowBootstrap Flow = new() { name = "GameFlow" };
        public readonly FlammableHeatSource[] Sources = { new() { name = "Source1" }, new() { name = "Source2" }, new() { name = "Source3" } };
        public readonly Slider HeatSlider = new();
        public readonly Text HeatLabel = new(), ProgressLabel = new(), StatusLabel = new(), ResultLabel = new();
        public readonly GameObject ResultPanel = new();
        public readonly Button RestartButton = new();

        public Level()
        {
            Set(Heat, "_maxHeat", 100f);
            Set(Heat, "_drainRate", 10f);
            Set(UI, "_heatSlider", HeatSlider);
            Set(UI, "_heatLabel", HeatLabel);
            Set(UI, "_progressLabel", ProgressLabel);
            Set(UI, "_statusLabel", StatusLabel);
            Set(UI, "_resultPanel", ResultPanel);
            Set(UI, "_resultLabel", ResultLabel);
            Set(UI, "_restartButton", RestartButton);
            Set(Flow, "_playerHeat", Heat);
            Set(Flow, "_ui", UI);
            Set(Flow, "_requiredSources", Sources);
        }

        /// <summary>Sets a [SerializeField] field, as Unity's scene loading does.</summary>
        public static void Set(MonoBehaviour script, string field, object value) =>
            script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

        public void Awake() => Send("Awake", false);

        /// <summary>One frame that lasts the given real seconds.</summary>
        public void Update(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            // Unity sends Update to enabled scripts only.
            Send("Update", true);
        }

        public void OnDestroy() => Send("OnDestroy", false);

        private void Send(string message, bool enabledOnly)
        {
            foreach (MonoBehaviour script in new MonoBehaviour[] { Heat, UI, Flow })
            {
                if (enabledOnly && !script.enabled) continue;
                script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(script, null);
            }
        }
    }
}
