using System.Linq;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace SydaTia.Tests
{
	/// <summary>
	/// One short test for each job of the game, run from the start.
	/// </summary>
	public class JobTests : GameTest
	{
		[Fact]
		public void StartShowsTheGameAndBlobsFallAndProgressReloads()
		{
			StartGame();
			Assert.True(IsOpen("GamingPanel"));
			Assert.Equal("1000", Label("GamingPanel/m_TxtCoin"));
			Assert.Equal("0", Label("GamingPanel/m_TxtDiamond"));
			Assert.Equal("1", Label("GamingPanel/m_TxtGradeCount"));
			Assert.Equal("100", Label("GamingPanel/m_BtnBuyPlane/m_TxtPrice"));
			var blob = GameplayMgr.S.trsRootEntity.GetComponentsInChildren<EnermyBase>().First();
			float y = blob.transform.position.y;
			Engine.Run(1);
			Assert.True(blob.transform.position.y < y);

			PlayerInfoMgr.AddCoins(234);
			Restart();
			Assert.Equal("1234", Label("GamingPanel/m_TxtCoin"));
		}
	}
}
