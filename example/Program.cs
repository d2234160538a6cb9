using System;
using Game.GameFlow;
using Game.GameFlow.Example;
using UnityEngine;
using UnityEngine.SceneManagement;

// Plays Unity's part for one level, and the game's other scripts' part through their public calls.
var level = new Level();
SceneManager.sceneLoadRequested += index =>
{
    // The scene loads again: the old level is destroyed and a fresh one wakes.
    level.OnDestroy();
    level = new Level();
    level.Awake();
};

level.Awake();
Print("Уровень загружен");
level.Update(1f);
Print("Прошла секунда");
level.Flow.TryCompleteLevel();
Print("Игрок у костра");
foreach (var source in level.Sources)
{
    source.Ignite();
    Print($"Зажжён {source.name}");
}
level.Flow.TryCompleteLevel();
Print("Игрок у костра");
level.RestartButton.onClick.Invoke();
Print("Нажата кнопка «Заново»");
for (int frame = 0; frame < 100 && level.Flow.State == GameFlowState.Playing; frame++) level.Update(1f);
Print("Жар на исходе");

void Print(string step)
{
    Console.WriteLine($"=== {step}");
    Console.WriteLine($"    {level.HeatLabel.text} | {level.ProgressLabel.text} | статус: {level.StatusLabel.text}");
    Console.WriteLine($"    итог: {(level.ResultPanel.activeSelf ? level.ResultLabel.text : "скрыт")} | Time.timeScale {Time.timeScale}");
}
