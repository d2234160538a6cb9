using UnityEngine;

namespace Game.Gameplay.Heat
{
    /// <summary>
    /// A burnable object that is lit once.
    /// </summary>
    public sealed class FlammableHeatSource : MonoBehaviour
    {
        public bool IsIgnited { get; private set; }

        public event System.Action<FlammableHeatSource> Ignited;

        public void Ignite()
        {
            // Lighting it again does nothing.
            if (IsIgnited) return;
            IsIgnited = true;
            Ignited?.Invoke(this);
        }
    }
}
