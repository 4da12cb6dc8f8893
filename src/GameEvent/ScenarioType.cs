/*
 * Scenario id (GameParameters.scenario); EScenario, EScenarioType and EGameParameterScenario name the same
 * values. Bit n of the scenario unlock flags stands for scenario n.
 */
namespace GameEvent {
	public enum ScenarioType {
		ScenarioStandard = 0,
		ScenarioChineseCivilWar = 1,
		ScenarioLateWar = 2,
		Scenario80s = 3,

		Standard = ScenarioStandard,
		ChineseCivilWar = ScenarioChineseCivilWar,
		LateWar = ScenarioLateWar,
		TurnZero = Scenario80s,

		STANDARD = ScenarioStandard,
		CCW = ScenarioChineseCivilWar,
		LATE_WAR = ScenarioLateWar,
		TURN_ZERO = Scenario80s,

		CHINESECIVILWAR = ScenarioChineseCivilWar,
		LATEWAR = ScenarioLateWar,
		TURNZERO = Scenario80s,

		SCENARIO_MID_WAR = ScenarioChineseCivilWar,	// the scenario that shows the Chinese Civil War country
	};
}
