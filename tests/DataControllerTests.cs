using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DataControllerTests
{
	[Fact]
	public void BestScoreIsKeptAndReadBackAfterPrefsReload()
	{
		Host.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		DataController data = new GameObject("DataController").AddComponent<DataController>();
		data.SetScorePref(3, 120);
		data.SetScorePref(3, 80);
		Host.ReloadPrefs();
		Assert.Equal(120, data.GetScorePref(3));
		Assert.Equal(0, data.GetScorePref(4));
	}
}
