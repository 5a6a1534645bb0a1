/*
 * Checks the high-score flow against the score scripts. Entries sent to add_high.php appear best
 * first on the game-over board, and Send saves the nick to a file and posts the score with the
 * platform. With the server down, the score text names the failure instead.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Play;

public class HighScoreTests
{
	const string Scripts = "http://highscore.example/";

	[Fact]
	public void AtGameOverTheBoardListsTheBestScoresFirst()
	{
		Server(true);
		new WWW(Scripts + "add_high.php?ad=mert&puan=800&cihaz=iphone");
		new WWW(Scripts + "add_high.php?ad=zeynep&puan=900&cihaz=android");
		Begin(1).gameOver = true;
		Run("wait 3");
		// The board rows are the third and fourth items drawn in the last frame, with the device
		// upper-cased.
		Assert.Matches(@"^1- zeynep +ANDROID +900$", GUI.drawn[2]);
		Assert.Matches(@"^2- mert +IPHONE +800$", GUI.drawn[3]);
		Assert.DoesNotContain("deneme", new WWW(Scripts + "get_high.php?count=1000").text);
	}

	[Fact]
	public void SendSavesTheNickAndPostsTheScoreWithThePlatform()
	{
		Server(true);
		var instantiator = Begin(1);
		instantiator.gameOver = true;
		LeadDestroyer.score = 35;
		Run("wait 2", "type Ayse", "click Send", "wait 1");
		Assert.Equal("Score Added!!", instantiator.scoreAddedText.text);
		Assert.Equal("Ayse", File.ReadAllText(Application.persistentDataPath + "/my_file.txt").TrimEnd());
		Assert.Contains($"Ayse,35,{Application.platform};", new WWW(Scripts + "get_high.php?count=1000").text);

		// A new game over shows the saved nick already in the text field, which TextField draws in
		// brackets.
		Begin(1).gameOver = true;
		Run("wait 1");
		Assert.Contains("[Ayse]", GUI.drawn);
	}

	[Fact]
	public void ScoreScriptPostsAScore()
	{
		Server(true);
		var script = new GameObject("Scores").AddComponent<ScoreScriptJS>();
		script.StartCoroutine(script.postScore("deniz", 7, "pc"));
		Assert.Contains("deniz,7,pc;", new WWW(Scripts + "get_high.php?count=1000").text);
	}

	[Fact]
	public void WithTheServerDownTheBoardAndSendSayWhatFailed()
	{
		Server(false);
		var instantiator = Begin(1);
		instantiator.gameOver = true;
		Run("wait 3");
		Assert.Equal("Internet Connection Error!", instantiator.scoreAddedText.text);
		Run("click Send", "wait 1");
		Assert.Equal("Failed..Try Again!", instantiator.scoreAddedText.text);
	}
}
