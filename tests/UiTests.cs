/*
 * Builds small scenes through Engine.SceneBuilder and drives single components frame by frame with
 * Engine.Step and Engine.SetMouse. The tests cover a button's sprites and event, a store button
 * that reacts only in its equip state, a sliding grid paged by drags with taps passed through to
 * its buttons, and helpers that place, scale, sort, float, slide and shake objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UiTests
{
	// A scene made as the editor would: fields are set before Awake.
	static void Scene(Action build)
	{
		Engine.Reset();
		// The builder runs inside LoadScene, so the captured locals are set by the time Scene
		// returns.
		Engine.SceneBuilder = name => build();
		Engine.LoadScene("UI");
	}

	/// <summary>
	/// Only the size differs between calls, and Assert.Same compares references, so each call gives
	/// a distinct sprite that tells the states apart.
	/// </summary>
	static Sprite Sprite(int size) { return UnityEngine.Sprite.Create(new Texture2D(size, size), new Rect(0, 0, size, size), Vector2.zero); }

	/// <summary>
	/// Gives the object a 100-pixel sprite renderer before adding T, and hands back both the
	/// component and its object.
	/// </summary>
	static T Make<T>(string name, out GameObject o) where T : Component
	{
		o = new GameObject(name);
		o.AddComponent<SpriteRenderer>().sprite = Sprite(100);
		return o.AddComponent<T>();
	}

	[Fact]
	public void AButtonRaisesItsEventOnReleaseAndShowsItsStates()
	{
		GameObject o = null;
		ButtonScript button = null;
		Scene(() => button = Make<ButtonScript>("button", out o));
		button.buttonDefaultSprite = Sprite(1);
		button.buttonOverSprite = Sprite(2);
		button.buttonToggledSprite = Sprite(3);
		button.ButtonToggledOverSprite = Sprite(4);
		button.EventArgs = new ButtonPressEventArgs(7);
		List<int> pressed = new List<int>();
		button.ButtonPressEvent += (sender, args) => pressed.Add(args.N);
		SpriteRenderer shown = o.GetComponent<SpriteRenderer>();

		o.SendMessage("OnMouseDown", null);
		Assert.Same(button.buttonOverSprite, shown.sprite);
		Assert.Empty(pressed);
		// Pressing only shows the hover sprite; the event fires on release, after which the
		// default sprite returns.
		o.SendMessage("OnMouseUp", null);
		Assert.Equal(new[] { 7 }, pressed);
		Assert.Same(button.buttonDefaultSprite, shown.sprite);

		o.SendMessage("OnMouseDown", null);
		o.SendMessage("OnMouseExit", null);
		o.SendMessage("OnMouseUp", null);
		// Leaving the button between press and release cancels it, so the count stays at one.
		Assert.Single(pressed);

		button.ButtonStatus = ButtonStatus.BUTTONSTATUS_BUTTONTOGGLED;
		Assert.Same(button.buttonToggledSprite, shown.sprite);
		o.SendMessage("OnMouseDown", null);
		Assert.Same(button.ButtonToggledOverSprite, shown.sprite);
		o.SendMessage("OnMouseUp", null);
		Assert.Same(button.buttonToggledSprite, shown.sprite);
		Assert.Equal(2, pressed.Count);
	}

	[Fact]
	public void OnlyAStoreButtonInTheEquipStateReacts()
	{
		GameObject o = null;
		StoreButtonScript button = null;
		Scene(() => button = Make<StoreButtonScript>("store", out o));
		button.buttonDefaultSprite = Sprite(1);
		button.buttonOverSprite = Sprite(2);
		button.equipSprite = Sprite(3);
		button.equipPressedSprite = Sprite(4);
		button.equippedSprite = Sprite(5);
		int pressed = 0;
		button.ButtonPressEvent += (sender, args) => pressed++;
		SpriteRenderer shown = o.GetComponent<SpriteRenderer>();

		button.SetNotOwned();
		o.SendMessage("OnMouseDown", null);
		o.SendMessage("OnMouseUp", null);
		Assert.Same(button.buttonDefaultSprite, shown.sprite);
		Assert.Equal(0, pressed);

		button.SetEquip();
		Assert.Same(button.equipSprite, shown.sprite);
		o.SendMessage("OnMouseDown", null);
		Assert.Same(button.equipPressedSprite, shown.sprite);
		o.SendMessage("OnMouseUp", null);
		Assert.Equal(1, pressed);
		Assert.Same(button.equipSprite, shown.sprite);
		o.SendMessage("OnMouseDown", null);
		o.SendMessage("OnMouseExit", null);
		o.SendMessage("OnMouseUp", null);
		Assert.Equal(1, pressed);

		button.SetEquipped();
		o.SendMessage("OnMouseDown", null);
		o.SendMessage("OnMouseUp", null);
		Assert.Same(button.equippedSprite, shown.sprite);
		Assert.Equal(StoreButtonType.EQUIPPED, button.StoreButtonType);
		Assert.Equal(1, pressed);
	}

	/// <summary>
	/// Sets the pointer, then steps the given number of 0.02-second frames with the pointer held
	/// there.
	/// </summary>
	static void Mouse(float x, float y, bool held, int frames = 1)
	{
		Engine.SetMouse(x, y, held);
		for (int i = 0; i < frames; i++) Engine.Step(0.02f);
	}

	[Fact]
	public void ADragTurnsTheGridsPageEitherWayAndATapPressesAButton()
	{
		SlidingMenuGrid grid = null;
		GameObject[] items = new GameObject[10];
		Scene(() =>
		{
			GameObject camera = new GameObject("Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().orthographic = true;
			camera.transform.localPosition = new Vector3(0, 0, -10);
			grid = new GameObject("Grid").AddComponent<SlidingMenuGrid>();
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = new GameObject("level" + i);
				items[i].AddComponent<ButtonScript>().EventArgs = new ButtonPressEventArgs(i);
				items[i].AddComponent<BoxCollider2D>();
			}
		});
		grid.Initialize(items, true, 2, 2, Vector2.zero, new Vector2(2, 2), new Vector2(10, 0), 0);
		// Four items to a page, filled row by row two units apart: item 2 opens the second row at
		// y = -2, and item 5, second on page 1, sits at x = 10, one page offset on.
		Assert.Equal(new Vector3(-2, 0, 0), items[0].transform.localPosition);
		Assert.Equal(new Vector3(-2, -2, 0), items[2].transform.localPosition);
		Assert.Equal(new Vector3(10, 0, 0), items[5].transform.localPosition);
		Assert.Equal(8, items[9].layer);

		// 48 pixels to a unit: a 5-unit drag to the left turns to the next page.
		Mouse(400, 240, true);
		Mouse(160, 240, true);
		Assert.True(grid.IsMoving);
		Mouse(160, 240, false, 20);
		Assert.Equal(1, grid.CurrentPage);
		Assert.Equal(-10, grid.transform.localPosition.x, 3);
		Mouse(100, 240, true);
		Mouse(110, 240, true);
		Mouse(110, 240, false, 5);
		// A 10-pixel drag, about a fifth of a unit, is too short to turn the page.
		Assert.Equal(1, grid.CurrentPage);
		Mouse(100, 240, true);
		Mouse(400, 240, true);
		Mouse(400, 240, false, 20);
		Assert.Equal(0, grid.CurrentPage);
		Assert.Equal(0, grid.transform.localPosition.x, 3);

		int pressed = -1;
		foreach (GameObject item in items) item.GetComponent<ButtonScript>().ButtonPressEvent += (sender, args) => pressed = args.N;
		// 96 pixels left of centre is 2 units, where item 0 sits on page 0, so the tap presses it.
		Mouse(400 - 96, 240, true);
		Mouse(400 - 96, 240, false, 3);
		Assert.Equal(0, pressed);

		// The last page holds one full row, and a press made while the grid slides there is no tap.
		Mouse(400, 240, true);
		Mouse(160, 240, true);
		Mouse(160, 240, false, 20);
		Mouse(400, 240, true);
		Mouse(160, 240, true);
		Mouse(160, 240, false);
		// This press lands while the second drag is still sliding the grid from page 1 to page 2,
		// so it presses nothing and pressed keeps 0.
		Mouse(400 - 96, 240, true, 20);
		Mouse(400 - 96, 240, false, 3);
		Assert.Equal(2, grid.CurrentPage);
		Assert.Equal(-20, grid.transform.localPosition.x, 3);
		Assert.Equal(0, pressed);

		// Laid out vertically from page 1, a 240-pixel downward drag moves to page 2, and item 8,
		// about 20 units up in the grid, comes within the 10-unit-high view.
		grid.Initialize(items, false, 2, 2, Vector2.zero, new Vector2(2, 2), new Vector2(0, 10), 1);
		Mouse(400, 400, true);
		Mouse(400, 160, true);
		Mouse(400, 160, false, 20);
		Assert.Equal(-20, grid.transform.localPosition.y, 3);
		Assert.InRange(items[8].transform.position.y, -5f, 5f);
	}

	[Fact]
	public void HelpersSnapStretchSortFloatSlideAndShake()
	{
		SnapToSideScript left = null, right = null;
		StretchToFitScript background = null;
		SortingOrder sorted = null;
		TimerScript label = null, banner = null;
		MainCameraScript shaker = null;
		GameObject o;
		Scene(() =>
		{
			left = Make<SnapToSideScript>("left", out o);
			left.distance = 0.5f;
			right = Make<SnapToSideScript>("right", out o);
			right.side = SnapSide.Right;
			background = Make<StretchToFitScript>("background", out o);
			sorted = Make<SortingOrder>("sorted", out o);
			sorted.sortingOrder = 4;
			label = Make<TimerScript>("label", out o);
			label.isFloating = true;
			label.timerAction = TimerActionType.TIMERACTION_HIDE;
			banner = Make<TimerScript>("banner", out o);
			shaker = new GameObject("camera").AddComponent<MainCameraScript>();
		});
		Engine.Step(0.02f);
		// 800 x 480 pixels: the screen is 10 units high and 16.67 wide.
		Assert.Equal(-8.333f + 0.5f + 0.5f, left.transform.localPosition.x, 3);
		// The 100-pixel sprite spans one unit, so each edge is kept half a unit in, plus the 0.5
		// distance on the left.
		Assert.Equal(8.333f - 0.5f, right.transform.localPosition.x, 3);
		Assert.Equal(16.667f, background.transform.localScale.x, 3);
		Assert.Equal(10, background.transform.localScale.y, 3);
		Assert.Equal(4, sorted.renderer.sortingOrder);

		banner.Restart();
		shaker.DoShake();
		for (int i = 0; i < 30; i++) Engine.Step(0.02f);
		// At 0.6 seconds the label has floated up and the camera is still shaken.
		Assert.True(label.transform.localPosition.y > 0.5f);
		Assert.NotEqual(1f, shaker.transform.localRotation.w);
		for (int i = 0; i < 30; i++) Engine.Step(0.02f);
		// By 1.2 seconds the label has faded out and been hidden.
		Assert.False(label.gameObject.activeSelf);
		Assert.True(label.renderer.material.color.a < 0.01f);
		for (int i = 0; i < 100; i++) Engine.Step(0.02f);
		// At 3.2 seconds the banner is at x = -5 and the shake has settled; at 8.2 seconds the
		// banner reaches 0.
		Assert.Equal(-5, banner.transform.localPosition.x, 2);
		Assert.Equal(Quaternion.identity.w, shaker.transform.localRotation.w);
		for (int i = 0; i < 250; i++) Engine.Step(0.02f);
		Assert.Equal(0, banner.transform.localPosition.x, 2);
	}
}
