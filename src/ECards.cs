// Definition indices of the cards in play that AnnouncePopup_Round shows as icons
public enum ECards
{
    eRedCard_VietnamRevolts = 9,
    eBlueCard_Containment = 25,
    eRedCard_ScarePurge = 31,
    eSpecial_CubanMissileCrisis = 40,
    eBlueCard_NuclearSubs = 41,
    eSpecial_ScarePurge = 42,   // Quagmire: the trap icon, as eSpecial_Trap
    eSpecial_Trap = 44,         // Bear Trap
    eRedCard_WeWillBuryYou = 50,
    eBlueCard_Brezhnev = 51,
    eRedCard_FlowerPower = 59,
    eBlueCard_NORAD = 106,
    eBlueCard_YuriandSamantha = 109,
}
