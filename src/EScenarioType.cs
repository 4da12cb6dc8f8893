global using EScenarioType = GameEvent.ScenarioType;
