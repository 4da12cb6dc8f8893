global using EHints = GameOptions.OptionHint;
