/*
 * Checks the trap objects of the room 4 prefab over simulated time. They animate, fire and hurt
 * while room 4 is current, then reset and freeze once the hero stands in room 3. The falling
 * stones, the moving platform, the one-sided platform and the shake are also checked against their
 * timings. Each test enters the game with Play.InGame and reads parts by path under room4(Clone).
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TrapTests
{
	/// <summary>
	/// Looks up a child of the instantiated room 4; a missing path throws when .transform is read
	/// on null.
	/// </summary>
	static Transform Part(string path) => GameObject.Find("room4(Clone)/" + path).transform;

	[Fact]
	public void TrapsRunWhileTheirRoomIsCurrentAndStopWhenTheHeroLeaves()
	{
		var hero = Play.InGame(4, 0.1f);
		var saw = Part("saw");
		var fire = Part("fire/fire_particle").GetComponent<ParticleSystem>();
		var thornBase = Part("flexThorn/base");
		var platform = Part("flexGroup/platform1");
		var pillarBody = Part("pillar/body");
		var rotate = Part("rotatePlatform");
		Host.Run(0.3f);
		// At 0.3 s the fire is large and the saw, thorn, pillar and rotating platform have all
		// moved; a second later the fire drops back to 0.3.
		Assert.Equal(0.6f, fire.main.startSize.constantMax);
		Assert.True(saw.localPosition.x > 0.4f);
		Assert.True(saw.localEulerAngles.z > 0);
		Assert.True(thornBase.localScale.y > 50);
		Assert.True(pillarBody.localScale.y > 1);
		Assert.Equal(90, rotate.localEulerAngles.z, 0);
		Host.Run(1);
		Assert.Equal(0.3f, fire.main.startSize.constantMax);
		Assert.Equal(1, platform.localScale.x, 1);
		var arrow = Part("arrows/arrow(Clone)");
		Assert.Contains("shot", arrow.GetComponent<Animator>().triggers);
		// The fired arrow clone must bring HP down to 2 within 2 s.
		Assert.True(Play.Until(() => UserInfo.getIns().GetHP() == 2, 2));
		Assert.True(arrow.position.x < hero.transform.position.x + 0.5f);
		Assert.NotNull(Part("stones/stone(Clone)"));

		// Moving the hero to room 3 resets each trap to its rest pose and removes the arrow
		// clones; the saw then stays still for a further second.
		Play.Stand(hero, 3, 0);
		Host.Run(0.2f);
		Assert.Equal(3, Play.CurrentRoom());
		Assert.DoesNotContain(Object.FindObjectsOfType<Arrow>(), a => a.name == "arrow(Clone)");
		Assert.Equal(0, saw.localPosition.x);
		Assert.Equal((50f, 0f, 0f), (thornBase.localScale.y, platform.localScale.x, rotate.localEulerAngles.z));
		float x = saw.localPosition.x;
		Host.Run(1);
		Assert.Equal(x, saw.localPosition.x);
		Assert.DoesNotContain(Object.FindObjectsOfType<Arrow>(), a => a.name == "arrow(Clone)");
	}

	[Fact]
	public void StonesFallOnTheGroundAndKeepComingFromALinkedRoom()
	{
		// Room 4 parts are read while the hero is in room 3, so the stones run from this linked
		// room.
		Play.InGame(3, 0.1f);
		var stone = Part("stones/stone(Clone)");
		float y = stone.position.y;
		// The stone waits at least 0.4 s, then lands at y −2.55 with one looping landing sound,
		// and 3 s later there are two stones.
		Host.Run(0.4f);
		Assert.Equal(y, stone.position.y);
		Host.Run(2);
		Assert.Equal(-2.55f, stone.position.y, 2);
		Assert.NotNull(Object.FindObjectsOfType<AudioSource>().SingleOrDefault(a => a.name == "barrierStoneLand" && a.loop));
		Host.Run(3);
		Assert.Equal(2, Part("stones").Cast<Transform>().Count(t => t.name == "stone(Clone)"));
	}

	[Fact]
	public void MovingPlatformBouncesAndCarriesTheHero()
	{
		var hero = Play.InGame(4, 0.1f);
		var mover = Part("movePlatform");
		float min = 0, max = 0;
		// Over 400 frames the recorded extremes must show the full −2 to 2 travel range.
		for (int i = 0; i < 400; i++)
		{
			Host.Frame();
			min = Mathf.Min(min, mover.localPosition.x);
			max = Mathf.Max(max, mover.localPosition.x);
		}
		Assert.Equal(-2, min, 2);
		Assert.Equal(2, max, 2);

		// Placed 0.7 above the platform, the hero's horizontal offset from it must stay the same
		// to one decimal while it moves.
		hero.transform.position = mover.position + new Vector3(0, 0.7f);
		Host.Run(0.2f);
		float dx = hero.transform.position.x - mover.position.x;
		Host.Run(0.5f);
		Assert.Equal(dx, hero.transform.position.x - mover.position.x, 1);
	}

	[Fact]
	public void OneSidedPlatformTurnsUnderTheHeroAndShakeSettles()
	{
		var hero = Play.InGame(4, 0.1f);
		var platform = Part("oneSidePlatform");
		hero.transform.position = platform.position + new Vector3(0, 0.7f);
		// The collider shrinks to zero while the platform turns, then comes back with the image
		// rotation returned to 0.
		Host.Run(1.2f);
		Assert.Equal(Vector2.zero, platform.GetComponent<BoxCollider2D>().size);
		Host.Run(1.5f);
		Assert.NotEqual(Vector2.zero, platform.GetComponent<BoxCollider2D>().size);
		Assert.Equal(0, platform.Find("img").localEulerAngles.z, 1);

		var rock = Part("shakeRock");
		var start = rock.localPosition;
		// A 0.5 s shake displaces the rock on the next frame and returns it exactly to its start
		// after 0.6 s.
		rock.GetComponent<Shake>().shake(0.5f, 0.2f);
		Host.Frame();
		Assert.NotEqual(start, rock.localPosition);
		Host.Run(0.6f);
		Assert.Equal(start, rock.localPosition);
	}
}
