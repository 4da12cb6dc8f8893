global using eHintID = GameOptions.OptionHint;
