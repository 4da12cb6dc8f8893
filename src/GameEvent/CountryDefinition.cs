/*
 * Static definition of a country: id, stability and battleground value.
 */
namespace GameEvent {
	public struct CountryDefinition {
		public int id;
		public int stability;
		public int battleground;
	};
}
