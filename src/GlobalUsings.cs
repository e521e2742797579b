// StatsManager is the Steam stats manager under its platform-neutral name.
global using StatsManager = StatsManagerSteam;
