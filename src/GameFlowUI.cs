/*
 * Shows heat, objective progress, status text and the end-of-game panel, and passes restart-button
 * clicks on as RestartRequested. Each public setter checks its own references for null and returns
 * quietly when one is missing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.GameFlow
{
    public sealed class GameFlowUI : MonoBehaviour
    {
        [Header("HUD")]
        [SerializeField] private Slider _heatSlider;
        [SerializeField] private Text _heatLabel;
        [SerializeField] private Text _progressLabel;
        [SerializeField] private Text _statusLabel;

        [Header("Result")]
        [SerializeField] private GameObject _resultPanel;
        [SerializeField] private Text _resultLabel;
        [SerializeField] private Button _restartButton;

        public event System.Action RestartRequested;

        private void Awake()
        {
            // If any reference is missing, the component is disabled and the button listener is
            // never added, so RestartRequested cannot fire.
            if (_heatSlider == null || _heatLabel == null || _progressLabel == null || _statusLabel == null ||
                _resultPanel == null || _resultLabel == null || _restartButton == null)
            {
                Debug.LogError("[Game Flow UI] Не все ссылки UI назначены. Перезапустите Tools > Game Flow > Setup.", this);
                enabled = false;
                return;
            }

            _restartButton.onClick.AddListener(HandleRestartClicked);
        }

        private void OnDestroy()
        {
            if (_restartButton != null) _restartButton.onClick.RemoveListener(HandleRestartClicked);
        }

        public void SetHeat(float current, float max)
        {
            if (_heatSlider == null || _heatLabel == null) return;

            _heatSlider.minValue = 0f;
            // The floor of 1 keeps the maximum above the minimum of 0. For example, a max of 0
            // gives a range of 0 to 1, while the label still shows the raw max.
            _heatSlider.maxValue = Mathf.Max(1f, max);
            _heatSlider.value = current;
            // The "0" format rounds to whole numbers, so 12.6 shows as 13.
            _heatLabel.text = $"Жар: {current:0}/{max:0}";
        }

        public void SetProgress(int ignited, int total)
        {
            if (_progressLabel == null) return;
            _progressLabel.text = $"Зажжено: {ignited}/{total}";
        }

        public void ShowBonfireLocked(int remaining)
        {
            if (_statusLabel != null) _statusLabel.text = $"Костёр не активен. Осталось зажечь: {remaining}";
        }

        public void ShowAllSourcesIgnited()
        {
            if (_statusLabel != null) _statusLabel.text = "Все объекты зажжены! Доберись до финального костра.";
        }

        public void ShowResult(bool visible, bool won)
        {
            if (_resultPanel == null) return;
            _resultPanel.SetActive(visible);
            // The label is written only when the panel is shown, so hiding it leaves the old text
            // in place.
            if (visible && _resultLabel != null) _resultLabel.text = won ? "КОСТЁР ЗАЖЖЁН" : "ИСКРА ПОГАСЛА";
        }

        private void HandleRestartClicked()
        {
            RestartRequested?.Invoke();
        }
    }
}
