global using EIAPContentStatus = EUnlockedContent;
