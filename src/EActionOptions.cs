global using EActionOptions = GameOptions.OptionHint;
