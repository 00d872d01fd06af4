/// <summary>
/// Holds string constants naming achievement and leaderboard identifiers, which other code reads by
/// field name.
/// </summary>
public static class GooglePlayGamesConstantModelAndroid
{
	/// <summary>
	/// Const values are compiled into each caller, so editing one requires rebuilding the code that
	/// uses it.
	/// </summary>
	public const string achievement_evento_teste_incremental = "YOUR_ACHIEVEMENT_ID_INCREMENTAL";
	public const string leaderboard_pontos = "YOUR_LEADERBOARD_ID_POINTS";
	public const string achievement_evento_teste_booleano = "YOUR_ACHIEVEMENT_ID_BOOLEAN";
	public const string achievement_evento_teste_4 = "YOUR_ACHIEVEMENT_ID_4";
	public const string achievement_evento_teste_5 = "YOUR_ACHIEVEMENT_ID_5";
	public const string achievement_evento_teste_3 = "YOUR_ACHIEVEMENT_ID_3";
}
