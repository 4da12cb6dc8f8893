global using EHint = GameOptions.OptionHint;
