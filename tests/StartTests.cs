using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void J1_Boot_reaches_main_menu() {
		GameRun.Start();
		Engine.Run(5f);
		string _screen = GameRun.Do("screen");
		System.Console.WriteLine(_screen);
		Assert.True(GameSystem.Instance.m_isDataLoaded);
		Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}
}
