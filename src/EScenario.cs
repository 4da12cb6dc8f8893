global using EScenario = GameEvent.ScenarioType;
