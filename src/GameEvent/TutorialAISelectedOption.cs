/*
 * The option the tutorial opponent chose.
 */
namespace GameEvent {
	public struct TutorialAISelectedOption {
		public ushort selection_hint;
		public int selection_id;
	};
}
