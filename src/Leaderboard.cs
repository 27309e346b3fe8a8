/*
 * Posts gold plus score as one total to a Google Play Games leaderboard and opens that
 * leaderboard's UI. If the user is not signed in, either call only starts sign-in and drops the
 * request, so the caller has to try again.
 */
using GooglePlayGames;
using UnityEngine;

public class Leaderboard : MonoBehaviour
{
   public void IncludeScoreInLeaderboard(int gold_count, int score)
	{
		if(!PlayGamesPlatform.Instance.localUser.authenticated)
		{
			SignIn();
			return;
		}
		int score_to_post = gold_count + score;
		Social.ReportScore(score_to_post, "YOUR_SCORE_LEADERBOARD_ID", (bool success) => {});
	}
	public void ShowLeaderboard(){
		if(!PlayGamesPlatform.Instance.localUser.authenticated)
		{
			SignIn();
			return;
		}
		PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_SCORE_LEADERBOARD_ID");
	}
	private void SignIn()
	{
		Social.localUser.Authenticate((bool success) =>	{});
	}
}
