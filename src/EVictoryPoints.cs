global using EVictoryPoints = GameData.EVictoryPoints;
