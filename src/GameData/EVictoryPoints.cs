/*
 * Scoring thresholds: PRONE is the highest region score state (0 none, 1 presence, 2 domination, 3 control)
 * that is not yet domination; CONTROL_3RD the victory points of a full Southeast Asia scoring.
 */
namespace GameData {
	public enum EVictoryPoints {
		PRONE = 1,
		CONTROL_3RD = 8,
	};
}
