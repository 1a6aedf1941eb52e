// The engine stand-in's player loop, through the game's own components as the loop runs them: the company
// logo, and two effect scripts that scene objects hold (README, "Where each job's screen stops").
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets a fresh instance from xUnit, so the constructor and Dispose reset the shared
/// static loop before and after it. A test sets the time per frame, builds a GameObject with the
/// game's component, runs a counted number of frames and checks that component's state on either
/// side of the frame where it should change.
/// </summary>
public class EngineTests : IDisposable
{
	public EngineTests() { EngineLoop.Reset(); }
	public void Dispose() { EngineLoop.Reset(); }

	[Fact]
	public void CompanyLogoEndsOnlyAfterMoreThanOneSecond()
	{
		// At 0.25 s a frame, four frames reach exactly one second, which is not yet the end; the
		// fifth, at 1.25 s, passes it.
		EngineLoop.FrameStep = 0.25f;
		GameObject go = new GameObject("Logo");
		CompanyLogo logo = go.AddComponent<CompanyLogo>();
		logo.LogoLayout = EngineLoop.NewPrefab("LogoLayout");

		EngineLoop.RunFrames(4);
		Assert.False(logo.IsEnd());
		Assert.Equal(new Vector3(0f, 0f, -0.5f), go.transform.Find("LogoLayout(Clone)").position);
		EngineLoop.Frame();
		Assert.True(logo.IsEnd());
	}

	[Fact]
	public void TimedParticleEffectDestroysItsObjectWhenItsTimeRunsOutAndDamageEnablesIt()
	{
		EngineLoop.FrameStep = 0.5f;
		GameObject go = new GameObject("Effect");
		ParticleEmitter emitter = go.AddComponent<ParticleEmitter>();
		TimedParticleEffect effect = go.AddComponent<TimedParticleEffect>();
		// While disabled the effect is not updated, so ten frames (five seconds) leave its time at
		// 3.
		effect.enabled = false;
		EngineLoop.RunFrames(10);
		Assert.Equal(3f, effect.time);

		go.SendMessage("ApplyDamage");
		Assert.True(effect.enabled);
		// Five frames at 0.5 s make 2.5 of its 3 seconds: emission has stopped, but the object
		// still exists.
		EngineLoop.RunFrames(5);
		Assert.False(emitter.emit);
		Assert.False(go == null);
		// The sixth frame brings the total to 3 s and destroys the object, which Unity's
		// overloaded equality then reports as null.
		EngineLoop.Frame();
		Assert.True(go == null);
	}

	[Fact]
	public void AnimUVMovesTheNamedMaterialsOffsetByTimeTimesSpeed()
	{
		EngineLoop.FrameStep = 0.5f;
		GameObject go = new GameObject("Water");
		// The object stays inactive while the arrays are filled, so the component is set up before
		// the loop first runs it.
		go.SetActive(false);
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.materials = new[] { new Material((Shader)null) { name = "Sea" }, new Material((Shader)null) { name = "Sky" } };
		AnimUV uv = go.AddComponent<AnimUV>();
		uv.materialName = new[] { "Sky", "Cloud" };
		uv.propertyName = new[] { "_MainTex", "_MainTex" };
		uv.scrollSpeedX = new[] { 0.5f, 1f };
		uv.scrollSpeedY = new[] { 0.25f, 1f };
		go.SetActive(true);

		// Three frames at 0.5 s make 1.5 s, so "Sky" moves by (1.5×0.5, 1.5×0.25) = (0.75, 0.375).
		// "Cloud" matches no material, and "Sea" is not named, so it keeps no offset.
		EngineLoop.RunFrames(3);
		Material[] m = renderer.materials;
		Assert.Equal(new Dictionary<string, Vector2> { { "_MainTex", new Vector2(0.75f, 0.375f) } }, Offsets(m[1]));
		Assert.Empty(Offsets(m[0]));
	}

	// The engine stand-in's material keeps its texture offsets by property name.
	static Dictionary<string, Vector2> Offsets(Material m)
	{
		return (Dictionary<string, Vector2>)typeof(Material).GetField("m_Offsets", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m);
	}
}
