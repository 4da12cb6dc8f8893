global using EGHint = GameOptions.OptionHint;
