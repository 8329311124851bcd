/*
 * Checks visual effect components one at a time in scenes built by hand: an animation that plays
 * by itself, the double rainbow sweep, camera cross-fades, post-effects turned on at wake, and a
 * rotation that ignores the parent. Each test builds its object with Make or SceneBuilder.Build
 * and starts it. It then advances time with Seconds or Engine.RunFrames and checks active, enabled
 * or transform state at chosen moments, so the timings in the asserts bracket each effect's
 * length.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class EffectsTests : World
	{
		[Fact]
		public void AutoAnimationPlayerReplaysOnEnableAndHidesWhenTheClipEnds()
		{
			AutoAnimationPlayer player = null;
			Host.SceneBuilder.Build(() =>
			{
				// The clip is given inside the Build callback, and the first assert shows it
				// already playing when Build returns.
				GameObject go = Host.SceneBuilder.Root("Sparkle", typeof(Animation), typeof(AutoAnimationPlayer));
				go.animation.clip = new AnimationClip { name = "sparkle", length = 0.5f };
				player = go.GetComponent<AutoAnimationPlayer>();
			});
			Assert.True(player.animation.IsPlaying("sparkle"));
			// The clip lasts 0.5 s, so 0.4 s is just before its end and 0.6 s in total is just
			// after: the object is still shown at the first check and hidden at the second.
			Seconds(0.4f);
			Assert.True(player.gameObject.activeSelf);
			Seconds(0.2f);
			Assert.False(player.gameObject.activeSelf);
			NoErrors();
		}

		[Fact]
		public void DoubleRainbowSweepsBothCloudsThenHides()
		{
			// Two entries are asked for in each array, keyed by name, to match the indices 0 and 1
			// read below.
			DoubleRainbow rainbow = Make<DoubleRainbow>("DoubleRainbow", new Dictionary<string, int> { { "RainbowRenderer", 2 }, { "CloudAnimation", 2 } });
			rainbow.Animate();
			Assert.True(rainbow.CloudAnimation[0].gameObject.activeSelf);
			Assert.True(rainbow.CloudAnimation[0].isPlaying);
			// At 0.5 s the second cloud has started and the first rainbow's texture offset is
			// still near zero. By 1.5 s the offset has slid below -0.45 and the first cloud is
			// hidden, and by 1.9 s the whole rainbow is off.
			Seconds(0.5f);
			Assert.True(rainbow.CloudAnimation[1].isPlaying);
			float offset = rainbow.RainbowRenderer[0].material.GetTextureOffset("_MainTex").x;
			Assert.InRange(offset, -0.1f, 0.1f);
			Seconds(1.0f);
			Assert.False(rainbow.CloudAnimation[0].gameObject.activeSelf);
			Assert.True(rainbow.RainbowRenderer[0].material.GetTextureOffset("_MainTex").x < -0.45f);
			Seconds(0.4f);
			Assert.False(rainbow.gameObject.activeSelf);
			NoErrors();
		}

		[Fact]
		public void CameraFadeCrossFadeEndsWithTheFirstCameraDisabled()
		{
			CameraFade fade = Make<CameraFade>("CameraFade");
			Camera first = new GameObject("First").AddComponent<Camera>();
			Camera second = new GameObject("Second").AddComponent<Camera>();
			fade.CrossFade(first, second, 0.5f);
			// During the fade the first camera renders to a texture. At 0.3 s of a 0.5 s fade both
			// it and the fade are still on; at 0.6 s the texture is released and only the second
			// camera is enabled.
			Assert.NotNull(first.targetTexture);
			Seconds(0.3f);
			Assert.True(first.enabled && fade.enabled);
			Seconds(0.3f);
			Assert.False(first.enabled);
			Assert.True(second.enabled);
			Assert.False(fade.enabled);
			Assert.Null(first.targetTexture);
			NoErrors();
		}

		[Fact]
		public void CameraFadeStopFadingEndsTheFadeAndANewOneRunsItsFullTime()
		{
			CameraFade fade = Make<CameraFade>("CameraFade");
			Camera first = new GameObject("First").AddComponent<Camera>();
			Camera second = new GameObject("Second").AddComponent<Camera>();
			fade.CrossFade(first, second, 1f);
			Seconds(0.2f);
			// Stopping 0.2 s into a 1 s fade leaves the same end state as a fade that ran to its
			// end.
			fade.StopFading(first);
			Assert.False(first.enabled);
			Assert.True(second.enabled);
			Assert.False(fade.enabled);
			Assert.Null(first.targetTexture);
			// The stopped fade neither speeds up nor ends the next one.
			fade.CrossFade(first, second, 1f);
			// After the restart, 0.7 s is short of the new 1 s and 1.2 s is past it; these checks
			// fail if time from the stopped fade carried over.
			Seconds(0.7f);
			Assert.True(first.enabled && fade.enabled);
			Assert.NotNull(first.targetTexture);
			Seconds(0.5f);
			Assert.False(first.enabled);
			NoErrors();
		}

		[Fact]
		public void EnablePostEffectsTurnsItsEffectsOnWhenItWakes()
		{
			EnablePostEffects effects = null;
			Host.SceneBuilder.Build(() =>
			{
				GameObject go = Host.SceneBuilder.Root("PostEffects", typeof(EnablePostEffects));
				effects = go.GetComponent<EnablePostEffects>();
				CameraFade effect = go.AddComponent<CameraFade>();
				// The effect starts disabled inside the build, so the enabled check after Build
				// shows that EnablePostEffects turned it on when it woke.
				effect.enabled = false;
				effects.effects = new MonoBehaviour[] { effect };
			});
			Assert.True(effects.effects[0].enabled);
		}

		[Fact]
		public void ConstantWorldRotationUndoesTheParentsRotation()
		{
			ConstantWorldRotation child = Make<ConstantWorldRotation>("Label");
			GameObject parent = new GameObject("Spinner");
			child.transform.parent = parent.transform;
			// The parent turns 90 degrees about z after the child is attached. One frame later the
			// child's world angles show z back at 0 and y at 180.
			parent.transform.eulerAngles = new Vector3(0, 0, 90);
			Engine.RunFrames(1);
			Vector3 world = child.transform.eulerAngles;
			Assert.Equal(180f, world.y, 2);
			Assert.Equal(0f, world.z, 2);
		}
	}
}
