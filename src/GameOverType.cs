global using GameOverType = GameWorld.EWinReason;
