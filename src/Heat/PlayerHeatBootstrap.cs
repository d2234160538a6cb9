using UnityEngine;

namespace Game.Gameplay.Heat
{
    /// <summary>
    /// The player's heat: falls by the drain rate with scaled time, and runs out once.
    /// </summary>
    public sealed class PlayerHeatBootstrap : MonoBehaviour
    {
        [Header("Heat")]
        [SerializeField] private float _maxHeat = 100f;
        [SerializeField] private float _drainRate = 1f;

        /// <summary>
        /// Heat is derived from what has been lost, so it is right before any Awake runs.
        /// </summary>
        private float _lostHeat;

        public float MaxHeat => _maxHeat;
        public float CurrentHeat => Mathf.Max(0f, _maxHeat - _lostHeat);

        public event System.Action<float, float> HeatChanged;
        public event System.Action HeatDepleted;

        private void Update()
        {
            // Heat that has run out stays out, so HeatDepleted is raised once.
            float loss = _drainRate * Time.deltaTime;
            if (CurrentHeat <= 0f || loss <= 0f) return;

            _lostHeat += loss;
            HeatChanged?.Invoke(CurrentHeat, MaxHeat);
            if (CurrentHeat <= 0f) HeatDepleted?.Invoke();
        }
    }
}
