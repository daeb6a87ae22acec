/*
 * On Steam, registers the rank achievement names and unlocks rank achievements each time
 * ServerConnector reports player data. The unlock is derived from the player's rank title.
 */
using CommunityExpressNS;
using WeltaVan;

public class SteamAchievements
{
  CommunityExpressNS.Achievements Achievements;
  public SteamAchievements()
  {
    Achievements = Platforms.PC.Steam.UserAchievements;
    Achievements.InitializeAchievementList(AcheivementList);

    ServerConnector.PlayerDataReceived.AddObserver(delegate (Chess2.Networking.PlayerData playerData) { UnlockRankAchivements(playerData.Rank); });
  }

  static string[] AcheivementList = new string[]
	{
	"ACH_PAWN_RANK",
	"ACH_PAWN_PLUS_RANK",
	"ACH_KNIGHT_RANK",
	"ACH_KNIGHT_PLUS_RANK",
	"ACH_BISHOP_RANK",
	"ACH_BISHOP_PLUS_RANK",
	"ACH_ROOK_RANK",
	"ACH_ROOK_PLUS_RANK",
	"ACH_QUEEN_RANK",
	"ACH_QUEEN_PLUS_RANK",
	"ACH_KING_RANK",
	"ACH_KING_PLUS_RANK",
	"ACH_MASTER_RANK",
	"ACH_GRANDMASTER_RANK",
	};

  void UnlockRankAchivements(Chess2.Networking.Ranking rank)
  {
    // Rank level 1 unlocks nothing.
    if (rank.Level == 1) return;
    var title = rank.Title();
    // Each value Sequences.Count yields for (int)title + 1 is cast back to a category, and its
    // name forms "ACH_<name>_RANK". A category named KNIGHT_PLUS would give
    // "ACH_KNIGHT_PLUS_RANK", which must match an entry in AcheivementList.
    foreach (int item in Sequences.Count((int)title + 1))
    {
      title = (Chess2.Networking.Ranking.Category)item;
      string achievementName = "ACH_{0}_RANK".FormatX(title.ToString());
      Achievements.UnlockAchievement(achievementName, true);
    }
  }
}
