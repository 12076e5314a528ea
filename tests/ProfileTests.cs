using System.IO;
using UnityEngine.UI;
using Xunit;

public class ProfileTests : Harness
{
	// Job 1: with no profile the new-profile window opens without cancel; a typed name + OK makes the current profile.
	[Fact]
	public void CreatedProfileIsOnDiskAndReadBackAsCurrent()
	{
		Assert.True(Find("menu/NewProfileWindow").activeSelf);
		Assert.False(Find("menu/NewProfileWindow/cancel").activeSelf);

		Assert.Equal("", Run("type menu/NewProfileWindow/ProfileNameField Alice", "click menu/NewProfileWindow/OK"));

		string folder = Assert.Single(Directory.GetDirectories(SaveLoadManager.m_Path));
		Assert.Equal(new[] { "Alice", "current" }, File.ReadAllLines(Path.Combine(folder, "profile")));
		Assert.False(Find("menu/NewProfileWindow").activeSelf);
		Assert.Equal("Alice", Get<Text>("menu/profile_name").text);

		ProfileManager profiles = SaveLoadManager.GetProfileManager();
		profiles.ReadProfileInfo();
		Assert.Equal("Alice", profiles.GetCurrentProfile().name);
		Assert.Equal(folder, profiles.GetCurrentProfile().folderName);
	}
}
