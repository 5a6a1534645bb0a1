/*
 * Plays both levels through text commands and checks the results on the scene: menu buttons, ball
 * throws under gravity, blades driven by mouse and fingers, scoring and grenades, floor counting,
 * game-over buttons, background textures and the object pool. Pixels map to world units as (pixel
 * - 400) / 50 across and (pixel - 300) / 50 up, so clicks land on known boxes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class JobTests
{
	[Fact]
	public void MenuPlayLoadsTheGameQuitQuitsAndItemsSpin()
	{
		Begin(0);
		var play = GameObject.Find("Play").transform;
		var turned = play.eulerAngles.y;
		// Pixel (250, 300) is world (-3, 0), the Play box, and 30 frames give the level change
		// time to happen.
		Assert.Contains("sound: blast", Run("down 250 300", "up", "wait 30"));
		Assert.True(play.eulerAngles.y > turned);
		Assert.Equal(1, Application.loadedLevel);

		Begin(0);
		// Pixel 550 is world x 3, the Quit box.
		Assert.Contains("sound: explosion", Run("down 550 300", "up", "wait 30"));
		Assert.True(Driver.quit);
	}

	[Fact]
	public void EverySecondABallIsThrownUpAndFallsBack()
	{
		var instantiator = Begin(1);
		// 50 frames of 0.02 s make one second of play, enough for the first throw.
		Run("wait 50");
		var ball = Driver.scene.Single(g => g.activeSelf && g.rigidbody != null).rigidbody;
		Assert.InRange(ball.transform.position.x, -6, 6);
		Assert.InRange(ball.velocity.y, 8, 11);
		Assert.NotEqual(0, ball.angularVelocity.z);
		// 60 more frames take about 9.81 × 1.2 ≈ 11.8 off the vertical speed, more than the throw
		// gave, so the ball is falling.
		Run("wait 60");
		Assert.True(ball.velocity.y < 0);
	}

	[Fact]
	public void MouseDownDragAndUpDriveTheBlade()
	{
		var blade = Begin(0).LeadDestroyers[0];
		// Pixel y 450 gives (450 - 300) / 50 = 3.
		Run("down 400 450");
		Assert.True(blade.isActive && blade.GetComponent<TrailRenderer>().enabled);
		Assert.Equal(3, blade.transform.position.y);
		Run("wait 20");
		// Pixel x 500 gives (500 - 400) / 50 = 2.
		Assert.Contains("sound: swipe", Run("move 500 450"));
		Assert.Equal(2, blade.transform.position.x);
		Run("up");
		Assert.False(blade.isActive || blade.GetComponent<TrailRenderer>().enabled);
		blade.ResetPosition(new Vector3(-2, 1, 0));
		Run("wait 1");
		Assert.Equal(-2, blade.transform.position.x);
	}

	[Fact]
	public void EachFingerDrivesItsOwnBlade()
	{
		var blades = Begin(0, touch: true).LeadDestroyers;
		// Finger 0 moves to x 450, which is world x 1; finger 1 at y 150 is world y -3.
		Run("touch 0 400 450", "touch 1 200 150", "touch 0 450 450");
		Assert.Equal(new[] { 0, 1 }, blades.Select(b => b.lastFingerID));
		Assert.True(blades[0].isActive);
		Assert.Equal(1, blades[0].transform.position.x);
		Assert.Equal(-3, blades[1].transform.position.y);
		Run("lift 0");
		Assert.Equal(-1, blades[0].lastFingerID);
		Assert.False(blades[0].isActive || blades[0].GetComponent<TrailRenderer>().enabled);
	}

	// The blade and its three spheres all meet the ball in one frame: it counts once.
	[Theory]
	[InlineData("Football", 10)]
	[InlineData("Basketball", 10)]
	[InlineData("Rugbyball", 15)]
	[InlineData("Tennisball", 20)]
	[InlineData("Beachball", 5)]
	public void ASlicedBallScoresItsPointsOnce(string tag, int points)
	{
		// The ball at (0, 3) is exactly where pixel (400, 450) puts the blade.
		var ball = Ball(Begin(1), tag, 0, 3);
		var printed = Run("down 400 450");
		Assert.Equal(points, LeadDestroyer.score);
		Assert.Equal("SCORE: " + points, Text("ScoreText"));
		// Splitting on the sound line gives one more piece than there are occurrences.
		Assert.Equal(1, printed.Split("sound: blast").Length - 1);
		Assert.False(ball.activeSelf);
		// An active object without a collider at the ball's height is a blast particle copy.
		Assert.Contains(Driver.scene, g => g.activeSelf && g.collider == null && g.transform.position.y == ball.transform.position.y);
	}

	[Fact]
	public void ASlicedGrenadeExplodesAndEndsTheGame()
	{
		var instantiator = Begin(1);
		Ball(instantiator, "Grenade", 0, 3);
		Assert.Contains("sound: explosion", Run("down 400 450"));
		Assert.Equal(0, LeadDestroyer.score);
		Assert.True(instantiator.gameOver);
	}

	[Fact]
	public void ThreeBallsOnTheFloorEndTheGameButGrenadesDoNotCount()
	{
		var instantiator = Begin(1);
		// A ball 1 high at y -8.2 spans -8.7 to -7.7 and overlaps the floor's top at -8.5.
		Ball(instantiator, "Football", 0, -8.2f);
		Run("wait 1");
		Assert.Equal("Ball : 2", Text("FallenText"));
		var grenade = Ball(instantiator, "Grenade", 2, -8.2f);
		Run("wait 1");
		Assert.Equal("Ball : 2", Text("FallenText"));
		Assert.False(grenade.activeSelf);
		Ball(instantiator, "Beachball", -2, -8.2f);
		Ball(instantiator, "Rugbyball", 4, -8.2f);
		Run("wait 1");
		Assert.Equal("Ball : 0", Text("FallenText"));
		Assert.True(instantiator.gameOver);
	}

	[Fact]
	public void GameOverShowsRetryThatRestartsAndQuitThatGoesToTheMenu()
	{
		var instantiator = Begin(1);
		LeadDestroyer.score = 30;
		instantiator.gameOver = true;
		Assert.Contains("sound: game over", Run("wait 1"));
		Assert.True(instantiator.gameOverText.enabled && instantiator.retry.activeSelf && instantiator.quit.activeSelf);
		// Pixel 250 hits Retry, which reloads level 1 and resets the score.
		Run("down 250 300", "up", "wait 30");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(0, LeadDestroyer.score);
		Assert.Equal("SCORE: 0", Text("ScoreText"));

		GameObject.Find("Ball Instantiator").GetComponent<BallInstantiator>().gameOver = true;
		// Pixel 550 hits Quit, which goes back to the menu.
		Run("wait 1", "down 550 300", "up", "wait 30");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void TheBackgroundFollowsTheScoreByFifties()
	{
		Begin(1);
		var background = GameObject.Find("Background");
		var textures = background.GetComponent<textureChanger>().textures;
		LeadDestroyer.score = 60;
		Run("wait 1");
		Assert.Same(textures[1], background.renderer.material.mainTexture);
		// With three textures, a score of 150 brings back the first one, so the choice wraps
		// around.
		LeadDestroyer.score = 150;
		Run("wait 1");
		Assert.Same(textures[0], background.renderer.material.mainTexture);
	}

	[Fact]
	public void ThePoolMakesCopiesNamedByInstanceIdAndHandsThemOut()
	{
		// Clearing the scene first leaves only the pool's copies in it.
		Driver.scene.Clear();
		var prefab = Driver.Prefab(new GameObject("ball")).transform;
		var pool = new PoolingManager();
		pool.AddObjects(new[] { prefab }, new[] { 2 });
		Assert.All(Driver.scene, g => Assert.False(g.activeSelf));
		Assert.All(Driver.scene, g => Assert.Equal(g.transform.GetInstanceID().ToString(), g.name));
		var handedOut = new[] { pool.Instantiate(prefab), pool.Instantiate(prefab) };
		Assert.Equal(Driver.scene.Select(g => g.transform).OrderBy(t => t.name), handedOut.OrderBy(t => t.name));
		Assert.True(handedOut.All(t => t.gameObject.activeSelf));
		// A third request goes past the two pooled copies, so a new one is made.
		var made = pool.Instantiate(prefab);
		Assert.Equal(3, Driver.scene.Count);
		pool.Destroy(made);
		Assert.False(made.gameObject.activeSelf);
		// The destroyed copy returns to the pool and is handed out again.
		Assert.Same(made, pool.Instantiate(prefab));
	}
}
