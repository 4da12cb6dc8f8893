// Card definition index (TwilightCardDefinitions); the card's instance id is 100 + this
public enum ECard
{
    NONE = 0,
    THECHINACARD = 6,
    WARSAWPACTFORMED = 16,
    OLYMPICGAMES = 20,
    SUMMIT = 45,
    SOUTHAFRICANUNREST = 53,
    CHERNOBYL = 94,
    WARGAMES = 100,
    NUMCARDS = 147,
}
