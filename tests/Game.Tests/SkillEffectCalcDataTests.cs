// The battle's rules on the skill effect types its calculation switches on (README, "Where each job's
// screen stops").
using System;
using UnityEngine;
using Xunit;

public class SkillEffectCalcDataTests : IDisposable
{
	public SkillEffectCalcDataTests() { EngineLoop.Reset(); }
	public void Dispose() { EngineLoop.Reset(); }

	static SkillEffectCalcData Effect(eSkillEffect type, int[] opt)
	{
		return new SkillEffectCalcData(1, 0, 0, (int)type, 1, 100, opt, 0, -1);
	}

	[Fact]
	public void DamageOverTimeRollsOnItsOwnChanceSlotAndTicksItsCount()
	{
		// Opt[0] = 0 never hits, Opt[4] = 10000 always hits; Opt[3] = 3 ticks.
		int[] opt = { 0, 0, 0, 3, 10000 };
		Assert.True(Effect(eSkillEffect.DmgOfTime, opt).CheckExecSplEffect());
		Assert.False(Effect(eSkillEffect.Paralyze, opt).CheckExecSplEffect());

		SkillEffectCalcData dot = Effect(eSkillEffect.DmgOfTime, opt);
		Assert.True(dot.CheckLoop(2, false));
		Assert.False(dot.CheckLoop(3, false));
		Assert.True(Effect(eSkillEffect.Regenerate, opt).CheckLoop(2, false));
		Assert.False(Effect(eSkillEffect.Attack, opt).CheckLoop(0, false));
	}

	[Fact]
	public void ComboHitRepeatsUntilItsTotalHitCount()
	{
		// Opt[2] = 4 hits in all: the first two come outside the loop.
		SkillEffectCalcData combo = Effect(eSkillEffect.ComboHit, new[] { 100, 0, 4, 0, 0 });
		Assert.True(combo.CheckLoop(1, false));
		Assert.False(combo.CheckLoop(2, false));
	}
}
