/*
 * Drives the hero with simulated keys and touch buttons and checks walking, stopping, jump height,
 * the double-jump unlock, the fall-speed cap, hurting, dying and reliving. Two helpers support
 * this: Peak measures a jump's rise frame by frame, and Spike makes a trigger on the Hurt layer at
 * the hero's position. YUtil.isHeroCanResponse gates key input, and Play.Fresh resets it to true
 * before each test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class HeroTests
{
	/// <summary>
	/// Builds the path of a button under the on-screen control panel.
	/// </summary>
	static GameObject Ctrl(string name) => GameObject.Find("CanvasNode/UICanvas/controlBtnPanel/" + name);

	[Fact]
	public void KeysAndTouchButtonsMoveAndStopTheHero()
	{
		var hero = Play.InGame(3, 0.5f);
		float x = hero.transform.position.x;
		Host.KeyDown(KeyCode.D);
		Host.Run(0.5f);
		Assert.Equal(HeroState.Walk, hero.getState());
		// The expected distance is moveSpeed times 0.5 s, compared at zero decimal places, so
		// frame stepping and start-up acceleration fit within the rounding.
		Assert.Equal(x + hero.moveSpeed * 0.5f, hero.transform.position.x, 0);
		Host.KeyUp(KeyCode.D);
		Host.Frame();
		Assert.Equal(HeroState.Idle, hero.getState());

		// Enter comes before Down, as with a real touch; leaving Left and entering Right while
		// still pressed switches the walk direction, like a sliding finger.
		PointerInput.Enter(Ctrl("LeftBtn"));
		PointerInput.Down(Ctrl("LeftBtn"));
		Host.Run(0.2f);
		Assert.Equal((MoveDirection.Left, -1), (hero.getDirection(), hero.getFaceDirection()));
		PointerInput.Exit(Ctrl("LeftBtn"));
		PointerInput.Enter(Ctrl("RightBtn"));
		Host.Run(0.2f);
		Assert.Equal(MoveDirection.Right, hero.getDirection());
		PointerInput.Up(Ctrl("RightBtn"));
		Host.Frame();
		Assert.Equal(MoveDirection.None, hero.getDirection());

		PointerInput.Down(Ctrl("JumpBtn"));
		Host.Frame();
		Assert.Equal(HeroState.JumpUp, hero.getState());
		PointerInput.Up(Ctrl("JumpBtn"));
		Assert.True(Play.Until(() => hero.getState() == HeroState.Idle, 2));

		// With input disabled, held walk and jump keys leave the hero idle and still.
		YUtil.isHeroCanResponse = false;
		Host.KeyDown(KeyCode.RightArrow);
		Host.KeyDown(KeyCode.UpArrow);
		Host.Run(0.3f);
		Assert.Equal((HeroState.Idle, MoveDirection.None), (hero.getState(), hero.getDirection()));
	}

	/// <summary>
	/// Holds jump for 21 frames, optionally presses again two frames after release while still in
	/// the air, and tracks the highest y over 120 frames. It returns the rise above the start. The
	/// final release and the 0.5 s run let the hero land, so the next call starts from the ground.
	/// </summary>
	static float Peak(Hero hero, bool secondPress)
	{
		float y0 = hero.transform.position.y, peak = y0;
		Host.KeyDown(KeyCode.UpArrow);
		for (int i = 0; i < 120; i++)
		{
			Host.Frame();
			peak = Mathf.Max(peak, hero.transform.position.y);
			if (i == 20) Host.KeyUp(KeyCode.UpArrow);
			if (i == 22 && secondPress) Host.KeyDown(KeyCode.UpArrow);
		}
		Host.KeyUp(KeyCode.UpArrow);
		Host.Run(0.5f);
		return peak - y0;
	}

	[Fact]
	public void JumpReachesMaxHeightAndDoubleJumpOnlyOnceUnlocked()
	{
		var hero = Play.InGame(3, 0.5f);
		Assert.InRange(Peak(hero, false), hero.jumpMaxHeight - 0.1f, hero.jumpMaxHeight + 0.1f);
		// Without the unlock, the second press adds nothing, so the peak stays within 0.1 of
		// jumpMaxHeight.
		Assert.InRange(Peak(hero, true), hero.jumpMaxHeight - 0.1f, hero.jumpMaxHeight + 0.1f);
		UserInfo.getIns().UnLockDoubleJump();
		// Once double jump is unlocked, the same second press lifts the hero more than 0.5 above
		// jumpMaxHeight.
		Assert.True(Peak(hero, true) > hero.jumpMaxHeight + 0.5f);

		// Raising the hero 30 units gives 120 frames of falling, long enough to reach the speed
		// cap.
		hero.transform.position += new Vector3(0, 30);
		var rb = hero.GetComponent<Rigidbody2D>();
		for (int i = 0; i < 120; i++)
		{
			Host.Frame();
			// FixedUpdate caps the speed; one physics step of gravity comes after it.
			Assert.True(Mathf.Abs(rb.velocity.y) <= hero.maxSpeed + Mathf.Abs(Physics2D.gravity.y * rb.gravityScale) * Time.fixedDeltaTime + 1e-3f);
		}
		Assert.Equal(HeroState.JumpDown, hero.getState());
	}

	/// <summary>
	/// Returns the object so the caller can destroy it; otherwise it would keep hurting the hero.
	/// </summary>
	static GameObject Spike(Hero hero)
	{
		var spike = new GameObject("spike", typeof(BoxCollider2D)) { layer = LayerMask.NameToLayer("Hurt") };
		spike.GetComponent<BoxCollider2D>().isTrigger = true;
		spike.transform.position = hero.transform.position;
		return spike;
	}

	[Fact]
	public void HurtBlinksThrowsOutAndRedrawsHearts()
	{
		var hero = Play.InGame(3, 0.5f);
		var spike = Spike(hero);
		// 0.05 s is enough for one hit, and destroying the spike stops further contact.
		Host.Run(0.05f);
		Object.Destroy(spike);
		// One hit takes HP from 3 to 2, makes the hero invincible and throws him toward negative
		// x.
		Assert.Equal((2, HeroState.Hurt, BuffState.Invincible), (UserInfo.getIns().GetHP(), hero.getState(), hero.getBuffState()));
		Assert.True(hero.GetComponent<Rigidbody2D>().velocity.x < 0);
		Assert.NotNull(GameObject.Find("Main Camera/red_corner_top"));
		var alphas = Enumerable.Range(0, 30).Select(_ => { Host.Frame(); return hero.GetComponent<SpriteRenderer>().color.a; }).Distinct().ToList();
		// Over 30 frames the alpha takes only the values 0 and 1, so the blink toggles rather than
		// fades.
		Assert.Equal(new[] { 0f, 1f }, alphas.OrderBy(a => a));
		var hearts = Object.FindObjectsOfType<UnityEngine.UI.Image>().Where(i => i.name == "item(Clone)").ToList();
		Assert.Equal(new[] { false, false, true }, hearts.Select(h => h.color == new Color(0, 0, 0, 1)));

		// After 2.5 s the invincibility has ended and the blink, alpha and red corner are all
		// cleared.
		Host.Run(2.5f);
		Assert.Equal(BuffState.NoneBuff, hero.getBuffState());
		Assert.Equal(1f, hero.GetComponent<SpriteRenderer>().color.a);
		Assert.Null(GameObject.Find("Main Camera/red_corner_top"));
	}

	[Fact]
	public void DeathOffersReliveAndALifeFruitRestoresTheHero()
	{
		var hero = Play.InGame(3, 0.5f);
		Vector3 safe = hero.transform.position;
		// HP 3 minus 2 leaves 1, so the spike kills the hero.
		UserInfo.getIns().HPChange(-2);
		Spike(hero);
		Host.Run(0.1f);
		Assert.Equal(HeroState.Die, hero.getState());
		Assert.Contains(Umeng.Analytics.events, e => e.name == "Hero_Die" && e.fields["roomId"] == "room3");
		Host.Run(2.1f);
		Assert.Equal("2", Play.Text("CanvasNode/UICanvas/PopupRelive(Clone)/popup/icon_blood/Text"));
		// The spike is removed before reliving so the restored hero is not hit again.
		Object.Destroy(GameObject.Find("spike"));
		Play.Click("CanvasNode/UICanvas/PopupRelive(Clone)/popup/Button_blood");
		// Reliving refills HP to 3 and spends one of the two lives the popup showed, and returns
		// the hero to the x where he stood first.
		Assert.Equal((3, 1), (UserInfo.getIns().GetHP(), UserInfo.getIns().GetLifeNum()));
		Assert.Equal(safe.x, hero.transform.position.x, 1);
		Assert.Equal((HeroState.Idle, BuffState.Invincible), (hero.getState(), hero.getBuffState()));
		Assert.Contains(Umeng.Analytics.events, e => e.name == "Hero_Relive");
	}
}
