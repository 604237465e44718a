/*
 * Each test sets WYUPDATE_EXIT_CODE, runs UpdateCheck.CheckUpdate through Player.Play and checks
 * the resulting UpdateState. Two tests then call ExcuteUpdate and check whether quitting was
 * allowed and the host quit. The constructor and Dispose set and restore the static updater path
 * shared by every test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class UpdateTests : IDisposable
{
	public UpdateTests()
	{
		Scene.Load();
		// The tests run in the test host's folder: the updater stand-in is the one beside the tests.
		UpdateCheck._updatorName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wyUpdate.exe");
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("WYUPDATE_EXIT_CODE", null);
		// Restores the static default, since AMissingUpdaterIsNoticed overwrites it and the value
		// outlives each test instance.
		UpdateCheck._updatorName = "wyUpdate.exe";
	}

	static UpdateCheck Check(string exitCode)
	{
		Environment.SetEnvironmentVariable("WYUPDATE_EXIT_CODE", exitCode);
		UpdateCheck check = UpdateCheck.Instance;
		Player.Play(check, check.CheckUpdate());
		return check;
	}

	[Fact]
	public void AnAvailableUpdateIsStartedAndTheProgramQuits()
	{
		UpdateCheck check = Check("2");
		Assert.Equal(UpdateCheck.UpdateCondition.UpdateAvailable, check.UpdateState);

		check.ExcuteUpdate();

		Assert.True(GUIMainBase.Instance.allowQuitting);
		Assert.True(EngineHost.HasQuit);
	}

	[Fact]
	public void AMissingUpdaterIsNoticed()
	{
		// Replaces the path set in the constructor before Check runs.
		UpdateCheck._updatorName = "missing.exe";

		Assert.Equal(UpdateCheck.UpdateCondition.NotExistUpdator, Check("2").UpdateState);
	}

	[Fact]
	public void WithNoUpdateNothingStartsAndTheProgramGoesOn()
	{
		UpdateCheck check = Check("0");
		Assert.Equal(UpdateCheck.UpdateCondition.NoUpdate, check.UpdateState);

		check.ExcuteUpdate();

		Assert.False(GUIMainBase.Instance.allowQuitting);
		Assert.False(EngineHost.HasQuit);
	}
}
