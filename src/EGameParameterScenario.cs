global using EGameParameterScenario = GameEvent.ScenarioType;
